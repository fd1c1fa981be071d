using UnityEngine;

namespace ColorfulBalls.Utils
{
    /// <summary>
    /// The world corners of what the camera shows; the balls bounce off these borders.
    /// </summary>
    public static class BoardLimitsHelper
    {
        public static class BoardLimits
        {
            public static Vector2 bottomLeft;
            public static Vector2 topRight;
        }

        /// <summary>
        /// Read once, so a camera shake later on does not move the borders.
        /// </summary>
        public static void InitBorderLimits(Camera camera)
        {
            BoardLimits.bottomLeft = camera.ScreenToWorldPoint(Vector3.zero);
            BoardLimits.topRight = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        }
    }
}
