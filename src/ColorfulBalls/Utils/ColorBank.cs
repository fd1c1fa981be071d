using System.Collections.Generic;
using UnityEngine;

namespace ColorfulBalls.Utils
{
    /// <summary>
    /// Holds the current palette, which the balls and the objective take their colours from.
    /// </summary>
    public static class ColorBank
    {
        public enum ColorSet
        {
            Jazzy,
            Color_Blind,
            // Special levels are dressed with set 3 or 4.
            Sunset = 3,
            Ocean = 4
        }

        /// <summary>
        /// Five distinct colours a set. The colour-blind set is the Okabe-Ito palette, whose colours
        /// colour-blind players tell apart.
        /// </summary>
        private static readonly Dictionary<ColorSet, Color[]> _colorSets = new Dictionary<ColorSet, Color[]>
        {
            [ColorSet.Jazzy] = new[]
            {
                new Color(0.96f, 0.26f, 0.47f), new Color(1f, 0.76f, 0.03f), new Color(0.16f, 0.71f, 0.96f),
                new Color(0.4f, 0.85f, 0.3f), new Color(0.58f, 0.36f, 0.94f)
            },
            [ColorSet.Color_Blind] = new[]
            {
                new Color(0.9f, 0.62f, 0f), new Color(0.34f, 0.71f, 0.91f), new Color(0f, 0.62f, 0.45f),
                new Color(0.94f, 0.89f, 0.26f), new Color(0.8f, 0.47f, 0.65f)
            },
            [ColorSet.Sunset] = new[]
            {
                new Color(1f, 0.44f, 0.26f), new Color(1f, 0.8f, 0.36f), new Color(0.85f, 0.2f, 0.42f),
                new Color(0.5f, 0.2f, 0.55f), new Color(0.99f, 0.62f, 0.66f)
            },
            [ColorSet.Ocean] = new[]
            {
                new Color(0f, 0.38f, 0.6f), new Color(0f, 0.72f, 0.76f), new Color(0.6f, 0.88f, 0.92f),
                new Color(0.16f, 0.56f, 0.4f), new Color(0.96f, 0.9f, 0.72f)
            }
        };

        private static Color[] _colorArray;

        public static void InitColorPalette(ColorSet colorSet)
        {
            _colorArray = _colorSets[colorSet];
        }

        /// <summary>
        /// A copy, so a ball can shuffle its own.
        /// </summary>
        public static Color[] GetCopyOfColorArray()
        {
            return (Color[])_colorArray.Clone();
        }
    }
}
