using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public Toggle chillOutModeToggle;
    public Toggle colorBlindModeToggle;

    /// <summary>
    /// The toggles show the saved modes; a missing key reads as 0, so both start off.
    /// </summary>
    void Awake()
    {
        chillOutModeToggle.isOn = PlayerPrefs.GetInt("chillout_mode") == 1;
        colorBlindModeToggle.isOn = PlayerPrefs.GetInt("color_blind_mode") == 1;
    }

    /// <summary>
    /// Saves both modes, 1 for on, and loads the game, the scene after the menu in the build order.
    /// </summary>
    public void PlayGame()
    {
        PlayerPrefs.SetInt("chillout_mode", chillOutModeToggle.isOn ? 1 : 0);
        PlayerPrefs.SetInt("color_blind_mode", colorBlindModeToggle.isOn ? 1 : 0);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
