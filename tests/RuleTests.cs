// The rules that the game rests on, related cases grouped, through the objects the program made.
using System.Linq;
using ColorfulBalls.Board;
using ColorfulBalls.Entitites;
using ColorfulBalls.Utils;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ColorfulBalls.Tests
{
    /// <summary>
    /// These tests call the board, explosion ball and sound managers and the validators directly.
    /// The game is still booted through Play.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// For a level-one board, (1 - 1) / 2 = 0, so the single ball never starts in the objective
        /// colour. For a level-100 board of 7 balls, at most 3 may.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 1)]
        [InlineData(100, 6, 8)]
        public void BallCountGrowsWithLevelAndFewBallsStartInTheObjectiveColour(int level, int min, int max)
        {
            Play.Boot(20);
            Play.Run("play");
            Color objective = Play.Score.GetObjectiveColor();
            for (int board = 0; board < 20; board++)
            {
                Play.Board.ReloadBoard(objective, level);
                int count = Play.Balls.Count;
                Assert.InRange(count, min, max);
                Assert.True(Play.Balls.Count(ball => ball.GetColor() == objective) <= (count - 1) / 2);
            }
        }

        [Theory]
        [InlineData(32, 0, 0)]
        [InlineData(100, 2, 3)]
        public void ExplosionBallCountFollowsTheLevel(int level, int min, int max)
        {
            Play.Boot(21);
            Play.Run("play");
            var explosionBallsManager = Play.Loaded.GetComponent<ExplosionBallsManager>();
            for (int round = 0; round < 20; round++)
            {
                // The explosion balls are hidden before each layout, so each round counts only
                // what one layout puts on the board.
                explosionBallsManager.HideAllExplosionBalls();
                explosionBallsManager.LayoutExplosionBallOnBoard(level);
                Assert.InRange(Object.FindObjectsOfType<ExplosionBall>().Length, min, max);
            }
        }

        [Fact]
        public void ASpecialLevelHasAnotherPaletteAndFiveMoreSecondsOfBonus()
        {
            // Special level 40 takes its objective from the Sunset or Ocean palette.
            Color[] special = Play.Palette(ColorBank.ColorSet.Sunset).Concat(Play.Palette(ColorBank.ColorSet.Ocean)).ToArray();
            Color[] jazzy = Play.Palette(ColorBank.ColorSet.Jazzy);
            Play.Boot(22);
            Play.Run("play");
            Assert.Contains("Special level 40", Play.PlayToLevel(40));
            Assert.Contains(Play.Score.GetObjectiveColor(), special);

            int balls = Play.Balls.Count;
            // Winning a special level shows one second per ball plus five. Level 41 goes back to
            // the Jazzy palette.
            Assert.Contains("TimePopupText \"+" + (balls + 5) + "\"", Play.WinRound());
            Assert.Contains("LevelPopupText \"Level 41\"", Play.Run("wait 1.05"));
            Assert.Contains(Play.Score.GetObjectiveColor(), jazzy);
        }

        [Fact]
        public void ABoardLaidOutWhileInvertedReturnsToNormalColours()
        {
            Color[] jazzy = Play.Palette(ColorBank.ColorSet.Jazzy);
            Play.Boot(23);
            Play.Run("play");
            Play.Until("ShakePopup", Play.NextLevel);
            // A right click also starts the inversion at half speed.
            Assert.Contains("time scale 0.5", Play.Run("rightclick"));
            Play.WinRound();
            // At half speed, the roughly 1.05 s before the next level takes about 2.1 s. That
            // board is laid out while the inversion is on, so its objective shows as an inverted
            // Jazzy colour.
            Play.Run("wait 2.1");
            Assert.Contains(InvertColorUtil.InvertColor(Play.Score.GetObjectiveColor()), jazzy);

            // Once the inversion ends, the objective, every ball and the HUD counter are plain
            // Jazzy colours again.
            Assert.Contains("time scale 1 | camera #FFFFFF", Play.Run("wait 5"));
            Assert.Contains(Play.Score.GetObjectiveColor(), jazzy);
            Assert.All(Play.Balls, ball => Assert.Contains(ball.GetColor(), jazzy));
            Assert.Equal(Play.Score.GetObjectiveColor(), Object.FindObjectsOfType<HudTimeCounter>().Single().GetComponent<SpriteRenderer>().color);
        }

        [Fact]
        public void TheShakeSoundPlaysAtMostOnceIn1Point2Seconds()
        {
            Play.Boot(24);
            Play.Run("wait 1.3");
            SoundManager.PlaySound(SoundManager.Sound.ShakeShakeShake);
            // The second request in the same instant adds no sound line.
            SoundManager.PlaySound(SoundManager.Sound.ShakeShakeShake);
            Assert.Single(Engine.Sounds);
            Play.Run("wait 1.25");
            SoundManager.PlaySound(SoundManager.Sound.ShakeShakeShake);
            Assert.Single(Engine.Sounds);
        }

        [Fact]
        public void ValidatorsRejectOtherCharactersAndPutBackDeletedSeparators()
        {
            string text = "12";
            int pos = 2;
            // A letter is refused with char 0, and the caret stays at 2.
            Assert.Equal((char)0, new TMP_DigitValidator().Validate(ref text, ref pos, 'a'));
            Assert.Equal(2, pos);

            var phone = new TMP_PhoneNumberValidator();
            text = "(123)";
            // The phone validator also refuses a typed dash.
            Assert.Equal((char)0, phone.Validate(ref text, ref pos, '-'));
            // Typing a digit after "(123)" puts back the space before it. A fourth digit after
            // "456" gets its dash first.
            phone.Validate(ref text, ref pos, '4');
            Assert.Equal("(123) 4", text);
            text = "(123) 456";
            phone.Validate(ref text, ref pos, '7');
            Assert.Equal("(123) 456-7", text);
        }
    }
}
