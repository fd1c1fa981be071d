// Plays the game through the host's typed commands, as a player would, and reads what the program holds.
using System;
using System.Collections.Generic;
using System.Linq;
using ColorfulBalls;
using ColorfulBalls.Board;
using ColorfulBalls.Score;
using ColorfulBalls.Utils;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ColorfulBalls.Tests
{
    public static class Play
    {
        public static string Boot(int seed)
        {
            UnityEngine.Random.InitState(seed);
            Game.Boot();
            return Game.Screen();
        }

        public static string Run(string command)
        {
            return Game.Run(command);
        }

        public static string At(string command, Vector3 position)
        {
            return Run(FormattableString.Invariant($"{command} {position.x} {position.y}"));
        }

        public static GameObject Loaded => GameObject.FindWithTag("GameManager");
        public static ScoreManager Score => Loaded.GetComponent<ScoreManager>();
        public static BoardManager Board => Loaded.GetComponent<BoardManager>();
        public static List<NormalBall> Balls => Board.GetBallsList();

        public static Color[] Palette(ColorBank.ColorSet colorSet)
        {
            ColorBank.InitColorPalette(colorSet);
            return ColorBank.GetCopyOfColorArray();
        }

        /// <summary>
        /// Clicks balls that do not show the objective colour until the round is won; returns the
        /// screen of the winning click.
        /// </summary>
        public static string WinRound(string command = "click")
        {
            for (int tries = 0; tries < 100; tries++)
            {
                NormalBall ball = Balls.First(b => b.GetColor() != Score.GetObjectiveColor());
                string screen = At(command, ball.transform.position);
                if (screen.Contains("sound Win"))
                {
                    return screen;
                }
            }
            throw new Exception("the round was not won");
        }

        /// <summary>
        /// Repeats the step until the screen shows the text; a hundred steps without it fail.
        /// </summary>
        public static string Until(string text, Func<string> step)
        {
            for (int tries = 0; tries < 100; tries++)
            {
                string screen = step();
                if (screen.Contains(text))
                {
                    return screen;
                }
            }
            throw new Exception("the screen never showed " + text);
        }

        public static string NextLevel()
        {
            WinRound();
            return Run("wait 1.05");
        }

        /// <summary>
        /// Wins rounds until the popup of the given level shows ("Level N" or "Special level N").
        /// </summary>
        public static string PlayToLevel(int level)
        {
            return Until(" " + level + "\" ", NextLevel);
        }

        public static string WaitForLoss()
        {
            return Until("GameMenu/MenuLevelText", () => Run("wait 1"));
        }
    }
}
