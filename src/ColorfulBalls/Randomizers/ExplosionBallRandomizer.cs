/*
 * Places an explosion ball one radius beyond a randomly picked border, aimed into the board with a
 * random sideways drift, at a fixed size of 1 and speed of 2.
 */
using ColorfulBalls.Entitites;
using ColorfulBalls.Utils;
using UnityEngine;

namespace ColorfulBalls.Randomizers
{
    [System.Serializable]
    public class ExplosionBallRandomizer
    {
        private readonly float _size = 1f;
        private readonly float _speed = 2f;

        /// <summary>
        /// Just outside a random border, heading into the board. A border only flips a ball that
        /// moves toward it, so the ball comes in first and bounces after.
        /// </summary>
        public void RandomizeExplosionBallOutsideBorders(ExplosionBall ball)
        {
            Vector2 bottomLeft = BoardLimitsHelper.BoardLimits.bottomLeft;
            Vector2 topRight = BoardLimitsHelper.BoardLimits.topRight;
            float radius = _size / 2f;
            // Keeps the entry point a radius inside the border's span: for a board from x -5 to 5
            // and a radius of 0.5, alongX lies between -4.5 and 4.5.
            float alongX = Random.Range(bottomLeft.x + radius, topRight.x - radius);
            float alongY = Random.Range(bottomLeft.y + radius, topRight.y - radius);
            // The direction is not normalised: a drift of 0.5 against the inward 1 gives a length
            // of about 1.12, so the ball moves at about 2.24 and heads up to about 27 degrees off
            // straight in.
            float sideways = Random.Range(-0.5f, 0.5f);

            Vector2 position;
            Vector2 direction;
            // The integer Random.Range excludes its top, so this picks 0 to 3: left, right,
            // bottom, then top.
            switch (Random.Range(0, 4))
            {
                case 0:
                    position = new Vector2(bottomLeft.x - radius, alongY);
                    direction = new Vector2(1f, sideways);
                    break;
                case 1:
                    position = new Vector2(topRight.x + radius, alongY);
                    direction = new Vector2(-1f, sideways);
                    break;
                case 2:
                    position = new Vector2(alongX, bottomLeft.y - radius);
                    direction = new Vector2(sideways, 1f);
                    break;
                default:
                    position = new Vector2(alongX, topRight.y + radius);
                    direction = new Vector2(sideways, -1f);
                    break;
            }

            ball.Init(position, direction, _speed, _size);
        }
    }
}
