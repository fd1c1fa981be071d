/*
 * Runs the color-inversion power-up. SubtractPointsToInvert spends down a point budget, and once
 * it reaches zero InvertColor, which reads per-frame input, shows a shake prompt and waits for an
 * accelerometer jolt or a right click. A trigger starts an inversion that flips the camera, score,
 * board and explosion balls and halves Time.timeScale, and a delayed stop flips them back and
 * restores normal speed. InvertNewBoardLayout reapplies the flip to a newly built board while an
 * inversion is still running. Init must be called first, since it wires the managers and creates
 * the hidden prompt.
 */
using ColorfulBalls.Board;
using ColorfulBalls.GUI;
using ColorfulBalls.Score;
using UnityEngine;

namespace ColorfulBalls.ColorInverter
{
    public class InvertColorManager : MonoBehaviour
    {
        private BoardManager boardManager;
        private ExplosionBallsManager explosionBallsManager;
        private ScoreManager scoreManager;
        private CameraManager cameraManager;
        private UIManager uiManager;

        private readonly int _startingPointsLeftToInvert = 25;
        private int _pointsLeftToInvert = 25;
        public GameObject ShakePopup;
        private float _shakeDetectionThreshold = 4f;
        private GameObject shakePopupInstance;
        private bool _colorInverted = false;

        private readonly float _accelerometerUpdateInterval = 1.0f / 60.0f;
        private readonly float _lowPassKernelWidthInSeconds = 1.0f;
        /// <summary>
        /// The factor is (1/60) / 1, about 0.0167, so each call moves the running average about
        /// 1.7% toward the new reading, and the gap from that average isolates sudden jolts.
        /// </summary>
        private float _lowPassFilterFactor;
        private Vector3 _lowPassValue;

        public void Init(CameraManager cameraManagerRef, ScoreManager scoreManagerRef, BoardManager boardManagerRef
        , ExplosionBallsManager explosionBallsManagerRef, UIManager uiManagerRef)
        {
            cameraManager = cameraManagerRef;
            scoreManager = scoreManagerRef;
            boardManager = boardManagerRef;
            explosionBallsManager = explosionBallsManagerRef;
            uiManager = uiManagerRef;

            shakePopupInstance = Instantiate(ShakePopup);
            shakePopupInstance.SetActive(false);
            _colorInverted = false;
            _pointsLeftToInvert = _startingPointsLeftToInvert;

            _lowPassFilterFactor = _accelerometerUpdateInterval / _lowPassKernelWidthInSeconds;
            // Squared in place, 4 to 16, so it can be compared with sqrMagnitude without a square
            // root; this is the same as a delta magnitude of at least 4.
            _shakeDetectionThreshold *= _shakeDetectionThreshold;
            // Seeds the average with the current reading so the first deltas start near zero.
            _lowPassValue = Input.acceleration;
        }

        public bool IsColorInverted()
        {
            return _colorInverted;
        }

        public void InvertColor()
        {
            // The prompt and detection run only when the budget is used up and no inversion is
            // active.
            if (_pointsLeftToInvert <= 0 && !_colorInverted)
            {
                // The sound plays only when the prompt goes from hidden to shown, not on every
                // frame it stays visible.
                if (!shakePopupInstance.activeSelf)
                {
                    SoundManager.PlaySound(SoundManager.Sound.ShakeShakeShake);
                }
                shakePopupInstance.SetActive(true);
                Vector3 acceleration = Input.acceleration;
                _lowPassValue = Vector3.Lerp(_lowPassValue, acceleration, _lowPassFilterFactor);
                Vector3 deltaAcceleration = acceleration - _lowPassValue;
                if (deltaAcceleration.sqrMagnitude >= _shakeDetectionThreshold)
                {
                    shakePopupInstance.SetActive(false);
                    RunInversionOfColor();
                }
                else if (Input.GetMouseButtonDown(1))
                {
                    // The right mouse button gives the same trigger without needing an
                    // accelerometer.
                    shakePopupInstance.SetActive(false);
                    RunInversionOfColor();
                }
            }
        }

        public void InvertNewBoardLayout()
        {
            // Toggles only the score and board entities, not the camera, so the camera keeps the
            // state set by BeginInvert.
            if (_colorInverted)
            {
                scoreManager.InvertColor();
                boardManager.InvertColor(_colorInverted);
                explosionBallsManager.InvertColor(_colorInverted);
                uiManager.UpdatePlayerScoreHud(scoreManager.GetScore(), scoreManager.GetObjectiveColor());
            }
        }

        public void FreeColorInversion()
        {
            // Opens the gate in InvertColor at once on its next call.
            _pointsLeftToInvert = 0;
        }

        public void SubtractPointsToInvert(int points)
        {
            // The budget can go below zero, and the gate's <= 0 check still opens it.
            _pointsLeftToInvert -= points;
        }

        public void RestartPointsLeftToInvert()
        {
            shakePopupInstance.SetActive(false);
            _pointsLeftToInvert = _startingPointsLeftToInvert;
        }

        private void RunInversionOfColor()
        {
            // Invoke with a delay of 0 still runs BeginInvert on a later frame, not immediately.
            // The 3 second delay for StopInvert is scaled by Time.timeScale, so at 0.5 it lasts
            // about 6 real seconds.
            // Spending the points closes the gate at once, so it is queued only once.
            _pointsLeftToInvert = _startingPointsLeftToInvert;
            // Invoke finds methods by their string names, so renaming BeginInvert or StopInvert
            // breaks these calls without a compile error.
            Invoke("BeginInvert", 0);
            Invoke("StopInvert", 3);
        }

        private void BeginInvert()
        {
            SoundManager.PlaySound(SoundManager.Sound.InvertingColor);
            // The flag is set before the board and explosion calls so that they receive true.
            _colorInverted = true;
            Time.timeScale = 0.5f;
            cameraManager.InvertColor();
            scoreManager.InvertColor();
            boardManager.InvertColor(_colorInverted);
            explosionBallsManager.InvertColor(_colorInverted);
            uiManager.UpdatePlayerScoreHud(scoreManager.GetScore(), scoreManager.GetObjectiveColor());
        }

        private void StopInvert()
        {
            _colorInverted = false;
            Time.timeScale = 1;
            cameraManager.InvertColor();
            scoreManager.InvertColor();
            boardManager.InvertColor(_colorInverted);
            explosionBallsManager.InvertColor(_colorInverted);
            // Points subtracted during the inversion are discarded by this reset.
            _pointsLeftToInvert = _startingPointsLeftToInvert;
            uiManager.UpdatePlayerScoreHud(scoreManager.GetScore(), scoreManager.GetObjectiveColor());
        }
    }
}
