using UnityEngine;

namespace ColorfulBalls.Utils
{
    public static class InvertColorUtil
    {
        /// <summary>
        /// Inverts red, green and blue and keeps alpha, so inverting twice gives the colour back.
        /// </summary>
        public static Color InvertColor(Color color)
        {
            return new Color(1f - color.r, 1f - color.g, 1f - color.b, color.a);
        }
    }
}
