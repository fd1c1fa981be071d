using ColorfulBalls.Utils;
using UnityEngine;

namespace ColorfulBalls.Score
{
    /// <summary>
    /// Score, time left, continues left, and the objective colour that every ball must show.
    /// </summary>
    public class ScoreManager : MonoBehaviour
    {
        private readonly int _startingTimeLeft = 10;
        private readonly int _continueTimeLeft = 10;
        private readonly int _startingRestartsLeft = 1;

        private int _score;
        private float _timeLeft;
        private int _restartsLeft;
        private Color _objectiveColor;

        public void Init()
        {
            RestartScoreSystem();
            GetNewObjective();
        }

        /// <summary>
        /// Counts down in game time, so it slows with Time.timeScale, and stops at zero.
        /// </summary>
        private void Update()
        {
            SubtractTime(Time.deltaTime);
        }

        public void RestartScoreSystem()
        {
            _score = 0;
            _timeLeft = _startingTimeLeft;
            _restartsLeft = _startingRestartsLeft;
        }

        /// <summary>
        /// A random colour of the current palette.
        /// </summary>
        public void GetNewObjective()
        {
            Color[] colors = ColorBank.GetCopyOfColorArray();
            _objectiveColor = colors[Random.Range(0, colors.Length)];
        }

        /// <summary>
        /// A toggle: each call flips the objective between its colour and the inverse.
        /// </summary>
        public void InvertColor()
        {
            _objectiveColor = InvertColorUtil.InvertColor(_objectiveColor);
        }

        public Color GetObjectiveColor()
        {
            return _objectiveColor;
        }

        public int GetScore()
        {
            return _score;
        }

        public float GetTimeLeft()
        {
            return _timeLeft;
        }

        public int GetRestartsLeft()
        {
            return _restartsLeft;
        }

        public void AddToScore(int points)
        {
            _score += points;
        }

        public void AddToTimeLeft(int seconds)
        {
            _timeLeft += seconds;
        }

        public void SubtractToTimeLeft(int seconds)
        {
            SubtractTime(seconds);
        }

        public void AddContinueTimeLeft()
        {
            _timeLeft += _continueTimeLeft;
        }

        public void SubtractRestartsLeft(int restarts)
        {
            _restartsLeft -= restarts;
        }

        private void SubtractTime(float seconds)
        {
            _timeLeft = Mathf.Max(_timeLeft - seconds, 0f);
        }
    }
}
