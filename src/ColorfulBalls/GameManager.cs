/*
 * Runs the round loop of the ball game. It gathers sibling components in Awake and starts them in
 * a fixed order, and every clicked pooled ball reports back through the BallClicked event. A win
 * schedules the next level through WaitAndRestart, and running out of time shows the menu through
 * WaitForMenu. From the menu, ContinueGame or RestartAndPlay both return to PlayAgain. While the
 * _loadingScene or _lostGame flags are set, Update skips all per-frame work.
 */
using ColorfulBalls.Board;
using ColorfulBalls.Score;
using UnityEngine;
using ColorfulBalls.GUI;
using System.Collections;
using UnityEngine.SceneManagement;

namespace ColorfulBalls {
    /* Class attached to Game Manager in game */
    public class GameManager : MonoBehaviour {
        /* For object pooling */
        public ObjectPools.ObjectPooler objectPooler;

        /* Boards */
        private BoardManager boardManager;
        private ExplosionBallsManager explosionBallManager;

        /* Scores */
        private ScoreManager scoreManager;

        /* Add different effects to main camera */
        private CameraManager cameraManager;

        /* For the UI */
        private GUI.UIManager uiManager;

        /* For the color invert */
        private ColorInverter.InvertColorManager invertColorManager;

        /* Detect if game is lost or not */
        private bool _loadingScene = true;
        private bool _lostGame = false;
        
        /* Detect if the level is a special one */
        private bool _specialLevel = false;
        
        /* For chill mode */
        private bool _chillMode;
        
        /* For color blind mode */
        private bool _colorBlindMode;

        /* Current round */
        private int _level = 1;
        
        /// <summary>
        /// All managers are looked up on this same GameObject, so each one must be attached here
        /// before InitGame uses it.
        /// </summary>
        private void Awake() {
            boardManager = GetComponent<BoardManager>();
            explosionBallManager = GetComponent<ExplosionBallsManager>();
            scoreManager = GetComponent<ScoreManager>();
            cameraManager = GetComponent<CameraManager>();
            uiManager = GetComponent<UIManager>();
            invertColorManager = GetComponent<ColorInverter.InvertColorManager>();
            
            // PlayerPrefs.GetInt returns 0 for a missing key, so each mode stays off until the
            // stored value is exactly 1.
            _chillMode = PlayerPrefs.GetInt("chillout_mode") == 1;
            _colorBlindMode = PlayerPrefs.GetInt("color_blind_mode") == 1;

            InitGame();
        }

        private void InitGame() {
            _loadingScene = true;
            
            uiManager.Init();
            cameraManager.Init();
            SoundManager.Init();
            // Border limits are computed from the main camera, so cameraManager.Init must already
            // have run.
            Utils.BoardLimitsHelper.InitBorderLimits(cameraManager.GetMainCamera());
            Utils.ColorBank.InitColorPalette(Utils.ColorBank.ColorSet.Jazzy);
            
            // The default Jazzy palette is loaded first and then replaced here, so color blind
            // mode always wins.
            if (_colorBlindMode) {
                Utils.ColorBank.InitColorPalette(Utils.ColorBank.ColorSet.Color_Blind);
            } 
            
            scoreManager.Init();
            
            // The pooler is initialised before the click handlers are attached and before
            // boardManager.Init, which receives it.
            objectPooler.Init();

            SetOnBallClickedEventForAllBallsInPooler("normal_ball", OnBallClickedCheckWinRound);
            SetOnBallClickedEventForAllBallsInPooler("explosion_ball", OnExplosionBallClickedSubtractPoints);

            // The objective color comes from scoreManager, so scoreManager.Init must precede this
            // call.
            boardManager.Init(scoreManager.GetObjectiveColor(), _level, objectPooler);
            boardManager.SetInteractabilityOnBoardEntities(true);

            explosionBallManager.InitExplosionBallsManager(objectPooler);
            explosionBallManager.SetInteractabilityOnExplosionBalls(true);

            invertColorManager.Init(cameraManager, scoreManager, boardManager, explosionBallManager, uiManager);

            if (_chillMode) {
                SetChillMode();
            }
            
            uiManager.LevelPopup(_level.ToString(), scoreManager.GetObjectiveColor(), false);
            uiManager.UpdatePlayerScoreHud(scoreManager.GetScore(), scoreManager.GetObjectiveColor());
            SoundManager.PlayBackgroundMusic();

            // Only now does Update start its per-frame work.
            _loadingScene = false;
        }
        
        private void Update() {
            if (_loadingScene) {
                return;
            }

            if (_lostGame) {
                return;
            }
            
            DetectBackToMenuInChillMode();

            // IsGameLost also sets _lostGame, so from the next frame Update returns early and
            // WaitForMenu is started only once per loss.
            if (IsGameLost()) {
                SoundManager.ChangeBackgroundToLostGame();
                StartCoroutine(WaitForMenu());
            }
            
            if (!_chillMode) {
                boardManager.PrintToTimeCounter(scoreManager.GetTimeLeft().ToString("0"));
            }

            // Explosion balls are enabled from level 21 onward, and the current level is passed on
            // each frame.
            if (_level > 20) {
                explosionBallManager.ActivateExplosionBalls(_level);
            }

            invertColorManager.InvertColor();
            ShakeCamera();
            PlayMusic();
        }

        private void ShakeCamera() {
            var timeLeft = scoreManager.GetTimeLeft();
            // Shakes only in the last five seconds and only while the whole seconds are even. For
            // example, 4.3 gives 4 and shakes, while 3.7 gives 3 and does not. Because this runs
            // every frame, a new shake is requested on every frame of an even second.
            if (timeLeft < 5 && (int)timeLeft % 2 == 0) {
                cameraManager.ShakeCamera(0.07f, 0.05f);
            }
        }
        
        private void PlayMusic() {
            if (invertColorManager.IsColorInverted()) {
                SoundManager.ChangeBackgroundToInversionOfColor();
            } else {
                SoundManager.ChangeBackgroundMusicPitch(_level);
            }
        }

        private IEnumerator WaitAndRestart() {
            _loadingScene = true;
            
            if (_level == 1) {
                uiManager.DestroyObjectiveExplanation();
            }

            // The level is raised before the special check, so the check tests the level that is
            // about to be played.
            _level++;

            boardManager.SetInteractabilityOnBoardEntities(false);
            explosionBallManager.SetInteractabilityOnExplosionBalls(false);

            // A special level occurs when the new level is 40, 60, 80 and so on. Level 20 itself
            // is excluded by the > 20 test. Random.Range with ints excludes its maximum, so the
            // palette index is 3 or 4.
            if (!_specialLevel && _level > 20 && _level % 20 == 0) {
                _specialLevel = true;

                if (!_colorBlindMode) {
                    Utils.ColorBank.InitColorPalette((Utils.ColorBank.ColorSet)Random.Range(3, 5));
                }
            } else if (_specialLevel) {
                _specialLevel = false;
                
                if (!_colorBlindMode) {
                    Utils.ColorBank.InitColorPalette(Utils.ColorBank.ColorSet.Jazzy);
                }
            }

            // The one second delay lets the win feedback play before the board reloads.
            yield return new WaitForSeconds(1f);
            PlayAgain(true);
        }
        
        private IEnumerator WaitForMenu() {
            boardManager.SetInteractabilityOnBoardEntities(false);
            explosionBallManager.SetInteractabilityOnExplosionBalls(false);
            
            yield return new WaitForSeconds(1f);
            ShowGameMenu();
        }

        public void ContinueGame() {
            // Each continue uses up one restart. ShowGameMenu hides the continue option once none
            // are left.
            scoreManager.SubtractRestartsLeft(1);
            scoreManager.AddContinueTimeLeft();

            if (_level >= 85) {
                invertColorManager.FreeColorInversion();
            }
            
            SoundManager.PlayBackgroundMusic();
            // The board is kept as it is, so only the popup and interactability are restored.
            PlayAgain(false);
        }
        
        public void RestartAndPlay() {
            _level = 1;
            scoreManager.RestartScoreSystem();
            invertColorManager.RestartPointsLeftToInvert();
            explosionBallManager.HideAllExplosionBalls();
            SoundManager.PlayBackgroundMusic();
            PlayAgain(true);
        }

        public void PlayAgain(bool withReloadedBoard) {
            _loadingScene = true;
            // Clearing _lostGame lets Update check for a loss again.
            _lostGame = false;

            uiManager.ShowGameMenu(false);

            // Only when true are a new objective and a new board layout produced. The HUD and
            // board are given the new objective color, and inversion is then applied to that new
            // layout.
            if (withReloadedBoard) {
                scoreManager.GetNewObjective();
                uiManager.UpdatePlayerScoreHud(scoreManager.GetScore(), scoreManager.GetObjectiveColor());
                boardManager.ReloadBoard(scoreManager.GetObjectiveColor(), _level);
                
                explosionBallManager.PrepareExplosionBalls();
                invertColorManager.InvertNewBoardLayout();
            }
            
            uiManager.LevelPopup(_level.ToString(), scoreManager.GetObjectiveColor(), _specialLevel);
            boardManager.SetInteractabilityOnBoardEntities(true);
            explosionBallManager.SetInteractabilityOnExplosionBalls(true);

            _loadingScene = false;
        }
        
        private void DetectBackToMenuInChillMode() {
            if (_chillMode) {
                if (Input.GetKey(KeyCode.Escape)) {
                    // Loads the scene one build index below the current one.
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1); // Return to the MainMenu
                }
            }
        }

        private void ShowGameMenu() {
            var canContinue = true;
            
            if (scoreManager.GetRestartsLeft() <= 0) {
                canContinue = false;
            }

            var formattedLevel = _level.ToString();
            var formattedScore = scoreManager.GetScore().ToString();
            var objectiveColor = scoreManager.GetObjectiveColor();
            
            uiManager.ShowGameMenuWithData(canContinue, formattedLevel, formattedScore, objectiveColor);
        }
        
        private bool IsGameLost() {
            if (scoreManager.GetTimeLeft() <= 0) {
                _lostGame = true;
            }

            return _lostGame;
        }
        
        /* Set up some defaults for the chill mode */
        private void SetChillMode() {
            // Adding a day of time keeps the timer from reaching zero in practice, so this mode
            // does not end by running out of time.
            scoreManager.AddToTimeLeft(86400); // 1 day
            scoreManager.AddToScore(86400); // 1 day
            boardManager.HideTimeCounter();
            uiManager.HideScoreInfo();
        }

        private void SetOnBallClickedEventForAllBallsInPooler(string tag, System.Action method) {
            // Asks the pool for as many objects as it reports for this tag and subscribes each
            // returned ball. This happens once during InitGame, so handlers are not added twice.
            var howManyBalls = objectPooler.MaxObjectsInPoolWithTag(tag);
            var poolerObjects = objectPooler.SpawnMultipleFromPool(tag, howManyBalls);
            
            for (var i = 0; i < poolerObjects.Count; i++) {
                poolerObjects[i].GetComponent<Ball>().BallClicked += method;
            }
        }
        
        /* This will be triggered when a ball is clicked */
        private void OnBallClickedCheckWinRound() {
            // Runs on every normal ball click, but only acts once the whole board matches the
            // objective color.
            if (boardManager.DoAllBallsMatchWinningColor(scoreManager.GetObjectiveColor())) {
                var balls = boardManager.TotalBallsOnBoard();
                
                // Update time left
                if (!_chillMode) {
                    // Example: 8 balls on a special level give a bonus of 13. The timer then gains
                    // 14 seconds, the score gains 8, and the popup shows 13. In chill mode only
                    // the inversion counter, the sound and the restart apply.
                    var bonus = balls;
                    
                    // Add a bonus if the current level is a special one
                    if (_specialLevel) {
                        bonus += 5;
                    }
                    
                    scoreManager.AddToTimeLeft(bonus + 1); // Plus one to compensate the second wasted while animation
                    
                    scoreManager.AddToScore(balls);
                    uiManager.ShowAddedTime(bonus, scoreManager.GetObjectiveColor());
                }

                // Update color inversion counter
                invertColorManager.SubtractPointsToInvert(balls);

                SoundManager.PlaySoundBetweenPitch(SoundManager.Sound.Win, 1, 2);

                StartCoroutine(WaitAndRestart());
            }
        }
        
        private void OnExplosionBallClickedSubtractPoints() {
            const int cost = 3;
            // Each explosion ball click costs three seconds, even in chill mode.
            scoreManager.SubtractToTimeLeft(cost);
            
            var adjustedColor = new Color(0f, 0f, 0f);
            // The popup is black normally and white while colors are inverted.
            if (invertColorManager.IsColorInverted()) {
                adjustedColor = Color.white;
            }
            
            uiManager.ShowSubtractedTime(cost, adjustedColor);
        }

        private void OnDestroy() {
            DestroyGame();
        }
        
        /// <summary>
        /// Destroys the board entities and then this component, but not its GameObject.
        /// </summary>
        private void DestroyGame() {
            boardManager.DestroyEntities();
            Destroy(this);
        }
    }
}
