using ColorfulBalls.Utils;
using UnityEngine;

namespace ColorfulBalls.Randomizers
{
    /// <summary>
    /// Places a normal ball anywhere on the board, heading a random way, faster on higher levels.
    /// </summary>
    [System.Serializable]
    public class NormalBallRandomizer
    {
        public Sprite ballSprite;

        private readonly float _minSize = 0.9f;
        private readonly float _maxSize = 1.5f;
        private readonly float _startingSpeed = 1f;
        private readonly float _speedPerLevel = 0.05f;
        private readonly float _maxSpeed = 4f;

        /// <summary>
        /// The ball is kept a radius in from every border. Speed grows by 0.05 a level up to 4.
        /// </summary>
        public void RandomizeBetweenBorders(NormalBall ball, int level)
        {
            Vector2 bottomLeft = BoardLimitsHelper.BoardLimits.bottomLeft;
            Vector2 topRight = BoardLimitsHelper.BoardLimits.topRight;
            float size = Random.Range(_minSize, _maxSize);
            float radius = size / 2f;

            var position = new Vector2(Random.Range(bottomLeft.x + radius, topRight.x - radius),
                Random.Range(bottomLeft.y + radius, topRight.y - radius));
            float angle = Random.Range(0f, 2f * Mathf.PI);
            var direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            float speed = Mathf.Min(_startingSpeed + _speedPerLevel * level, _maxSpeed);

            ball.Init(position, direction, speed, size, ballSprite);
        }
    }
}
