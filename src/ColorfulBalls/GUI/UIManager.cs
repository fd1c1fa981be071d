using System.Collections;
using TMPro;
using UnityEngine;

namespace ColorfulBalls.GUI
{
    /// <summary>
    /// The game's texts: the level popup, the score HUD, the how-to-play line, the time popups and
    /// the game-over menu, all found by name in one UI prefab.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public GameObject gameUI;
        private readonly float _popupTime = 1f;

        private TextMeshPro _levelPopupText;
        private TextMeshPro _scoreText;
        private TextMeshPro _timePopupText;
        private GameObject _objectiveExplanation;
        private GameObject _gameMenu;
        private TextMeshPro _gameMenuLevelText;
        private TextMeshPro _gameMenuScoreText;
        private GameObject _continueButton;

        /// <summary>
        /// The prefab starts with both popups disabled and the game menu inactive.
        /// </summary>
        public void Init()
        {
            Transform ui = Instantiate(gameUI).transform;
            _levelPopupText = ui.Find("LevelPopupText").GetComponent<TextMeshPro>();
            _scoreText = ui.Find("ScoreText").GetComponent<TextMeshPro>();
            _timePopupText = ui.Find("TimePopupText").GetComponent<TextMeshPro>();
            _objectiveExplanation = ui.Find("ObjectiveExplanationText").gameObject;

            _gameMenu = ui.Find("GameMenu").gameObject;
            _gameMenuLevelText = _gameMenu.transform.Find("MenuLevelText").GetComponent<TextMeshPro>();
            _gameMenuScoreText = _gameMenu.transform.Find("MenuScoreText").GetComponent<TextMeshPro>();
            _continueButton = _gameMenu.transform.Find("ContinueButton").gameObject;
        }

        public void LevelPopup(string level, Color color, bool specialLevel)
        {
            ShowPopup(_levelPopupText, (specialLevel ? "Special level " : "Level ") + level, color);
        }

        public void UpdatePlayerScoreHud(int score, Color color)
        {
            _scoreText.text = score.ToString();
            _scoreText.color = color;
        }

        public void HideScoreInfo()
        {
            _scoreText.enabled = false;
        }

        /// <summary>
        /// Destroying it again does no harm.
        /// </summary>
        public void DestroyObjectiveExplanation()
        {
            Destroy(_objectiveExplanation);
        }

        public void ShowGameMenu(bool show)
        {
            _gameMenu.SetActive(show);
        }

        /// <summary>
        /// The Continue button shows only when the player can still continue; Restart always shows.
        /// </summary>
        public void ShowGameMenuWithData(bool canContinue, string level, string score, Color color)
        {
            _gameMenuLevelText.text = "Level " + level;
            _gameMenuLevelText.color = color;
            _gameMenuScoreText.text = "Score " + score;
            _gameMenuScoreText.color = color;
            _continueButton.SetActive(canContinue);
            ShowGameMenu(true);
        }

        public void ShowAddedTime(int seconds, Color color)
        {
            ShowPopup(_timePopupText, "+" + seconds, color);
        }

        public void ShowSubtractedTime(int seconds, Color color)
        {
            ShowPopup(_timePopupText, "-" + seconds, color);
        }

        private void ShowPopup(TextMeshPro popup, string text, Color color)
        {
            popup.text = text;
            popup.color = color;
            popup.enabled = true;
            StartCoroutine(HidePopup(popup, text));
        }

        /// <summary>
        /// Hides the popup after a while in game time, unless it shows another text by then.
        /// </summary>
        private IEnumerator HidePopup(TextMeshPro popup, string text)
        {
            yield return new WaitForSeconds(_popupTime);
            if (popup.text == text)
            {
                popup.enabled = false;
            }
        }
    }
}
