/*
 * Sets up the main menu: it reads the color-blind setting, sets the board limits from the main
 * camera, loads a palette, starts sound, and spawns one randomised, clickable ball behind the menu
 * buttons.
 */
using ColorfulBalls.Randomizers;
using ColorfulBalls.Utils;
using UnityEngine;

public class InitMainMenu : MonoBehaviour
{
    public GameObject _normalBall;
    private NormalBall _normalBallInstance;
    public NormalBallRandomizer _ballRandomizer;
    private int _randomBallLevel;
    private bool _colorBlindMode;

    void Awake()
    {
        // Any stored value other than 1, including a missing key, leaves color-blind mode off.
        _colorBlindMode = PlayerPrefs.GetInt("color_blind_mode") == 1;
        
        BoardLimitsHelper.InitBorderLimits(Camera.main);
        ColorBank.InitColorPalette(ColorBank.ColorSet.Jazzy);
        
        if (_colorBlindMode)
        {
            // Jazzy is always loaded first; color-blind mode then calls InitColorPalette again
            // with Color_Blind.
            ColorBank.InitColorPalette(ColorBank.ColorSet.Color_Blind);
        }

        SoundManager.Init();
        // The integer Range excludes its maximum, so the level is between 1 and 9.
        _randomBallLevel = Random.Range(1, 10);

        _normalBallInstance = Instantiate(_normalBall).GetComponent<NormalBall>();
        _ballRandomizer.RandomizeBetweenBorders(_normalBallInstance, _randomBallLevel);
        SetBallBehindMenuButtons();
        _normalBallInstance.SetInteractable(true);
    }

    private void SetBallBehindMenuButtons()
    {
        _normalBallInstance.transform.position = new Vector3(transform.position.x, transform.position.y, 90);
    }
}
