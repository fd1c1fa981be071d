// One test for each thing the game sets out to do, each through the scenes that example/ builds.
using System.Linq;
using ColorfulBalls.Entitites;
using ColorfulBalls.Utils;
using Example;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ColorfulBalls.Tests
{
    /// <summary>
    /// Each test drives the game by text commands to Play and reads the screen back as text. The
    /// lines it checks carry an object's name, its quoted text and a #RRGGBB colour, and each sound
    /// played shows as a "sound" line with its pitch.
    /// </summary>
    public class GameTests
    {
        [Fact]
        public void MenuBallBouncesBehindTheMenuAndAClickStepsItsColour()
        {
            Play.Boot(1);
            NormalBall ball = Object.FindObjectsOfType<NormalBall>().Single();
            // After 30 seconds the menu ball must still be on screen. Half the camera's height is
            // orthographicSize 5. Half its width is 270 pixels × 10/960 units per pixel = 2.8125,
            // hence the bounds of 2.82 and 5.
            Play.Run("wait 30");
            Vector3 position = ball.transform.position;
            Assert.Equal(90f, position.z);
            Assert.InRange(position.x, -2.82f, 2.82f);
            Assert.InRange(position.y, -5f, 5f);

            Color before = ball.GetColor();
            // The click lands where the ball stands. It must change the ball's colour and play its
            // clicked sound on the same screen.
            string screen = Play.At("click", position);
            Assert.NotEqual(before, ball.GetColor());
            Assert.Contains("sound NormalBallClicked", screen);
        }

        [Fact]
        public void MenuTogglesShowOnOffAreSavedAndPlayOpensTheGame()
        {
            Play.Boot(2);
            // Only the chill toggle is switched, so the colour-blind toggle must still read OFF.
            string screen = Play.Run("toggle chill");
            Assert.Contains("ChillOutModeToggle/On \"ON\"", screen);
            Assert.Contains("ColorBlindModeToggle/Off \"OFF\"", screen);

            Assert.StartsWith("scene 1", Play.Run("play"));
            // Starting the game saves the toggles as 1 for on and 0 for off. After escape, the
            // chill toggle still reads ON in the menu.
            Assert.Equal(1, PlayerPrefs.GetInt("chillout_mode"));
            Assert.Equal(0, PlayerPrefs.GetInt("color_blind_mode"));
            Assert.Contains("ChillOutModeToggle/On \"ON\"", Play.Run("escape"));
        }

        [Fact]
        public void GameStartsAtLevelOneWithTheObjectiveOnTheCounter()
        {
            Play.Boot(3);
            string screen = Play.Run("play");
            // The HUD time counter, the level popup and the score text are all drawn in the
            // objective colour. That colour is turned into the same hex form the screen prints, so
            // the three lines can be matched.
            string objective = Game.Hex(Play.Score.GetObjectiveColor());
            Assert.Single(Play.Balls);
            Assert.Contains("sprite HudTimeCounter(Clone) at (0.00, 4.20) size 1.00 " + objective, screen);
            Assert.Contains("LevelPopupText \"Level 1\" " + objective, screen);
            Assert.Contains("ScoreText \"0\" " + objective, screen);
            Assert.Contains("ObjectiveExplanationText", screen);
            Assert.Contains("sound BackgroundTrack pitch 1.00", screen);
            // The countdown starts at ten seconds and still shows 10 after 0.1 s.
            Assert.Contains("TimeLeftText \"10\"", Play.Run("wait 0.1"));
        }

        [Fact]
        public void WinningARoundAddsTimeAndScoreThenTheNextLevelFollows()
        {
            Play.Boot(4);
            Play.Run("play");
            float timeLeft = Play.Score.GetTimeLeft();
            // With the single level-one ball, the popup reads +1, yet the time left grows by
            // almost two seconds. The 1.9 lower bound leaves room for the countdown that runs
            // while the round is won.
            string screen = Play.WinRound();
            Assert.Contains("TimePopupText \"+1\"", screen);
            Assert.Contains("sound Win", screen);
            Assert.InRange(Play.Score.GetTimeLeft() - timeLeft, 1.9f, 2f);

            // The next level must not come within 0.9 s of the win, but must have come by 1.05 s.
            Assert.DoesNotContain("Level 2", Play.Run("wait 0.9"));
            screen = Play.Run("wait 0.15");
            Assert.Contains("LevelPopupText \"Level 2\"", screen);
            Assert.Contains("ScoreText \"1\"", screen);
            // The objective explanation is only on level one.
            Assert.DoesNotContain("ObjectiveExplanationText", screen);
        }

        [Fact]
        public void TimeRunsOutWithTheCameraShakingThenTheGameOverMenuShows()
        {
            Play.Boot(5);
            Play.Run("play");
            // Ten seconds less the 3.1 s waited shows 7.
            Assert.Contains("TimeLeftText \"7\"", Play.Run("wait 3"));
            // After 4.9 s of play, thirty frames of 0.01 s are checked. The camera must leave x =
            // 0 in at least one of them.
            Play.Run("wait 1.9");
            bool shook = false;
            for (int frame = 0; frame < 30; frame++)
            {
                Play.Run("wait 0.01");
                shook |= Camera.main.transform.position.x != 0f;
            }
            Assert.True(shook);

            // On the first loss the game menu shows the level and the score reached, with both
            // continue and restart on offer.
            string screen = Play.WaitForLoss();
            Assert.Contains("GameMenu/MenuLevelText \"Level 1\"", screen);
            Assert.Contains("GameMenu/MenuScoreText \"Score 0\"", screen);
            Assert.Contains("GameMenu/ContinueButton", screen);
            Assert.Contains("GameMenu/RestartButton", screen);
        }

        [Fact]
        public void ContinueKeepsTheBoardAddsTimeAndUsesTheOnlyContinue()
        {
            Play.Boot(6);
            Play.Run("play");
            Play.WaitForLoss();
            NormalBall[] balls = Play.Balls.ToArray();
            Color objective = Play.Score.GetObjectiveColor();

            // Continuing hides the menu and keeps the same ball objects in the same order and the
            // same objective. It only refills the clock to about ten seconds.
            Assert.DoesNotContain("GameMenu", Play.Run("continue"));
            Assert.Equal(balls, Play.Balls);
            Assert.Equal(objective, Play.Score.GetObjectiveColor());
            Assert.InRange(Play.Score.GetTimeLeft(), 9.9f, 10f);

            // After the one continue is used, the next loss offers only restart. Asking for
            // continue then gives a message, not an exception.
            string screen = Play.WaitForLoss();
            Assert.DoesNotContain("ContinueButton", screen);
            Assert.Contains("RestartButton", screen);
            Assert.Equal("no ContinueButton on the screen", Play.Run("continue"));
        }

        [Fact]
        public void RestartGoesBackToLevelOneWithScoreZeroAndANewBoard()
        {
            Play.Boot(7);
            Play.Run("play");
            Play.PlayToLevel(3);
            Play.WaitForLoss();
            Vector3 before = Play.Balls[0].transform.position;

            // Restarting after reaching level 3 resets the level, the score and the clock. It lays
            // out one new ball, whose x differs from the old one.
            string screen = Play.Run("restart");
            Assert.Contains("LevelPopupText \"Level 1\"", screen);
            Assert.Contains("ScoreText \"0\"", screen);
            Assert.DoesNotContain("GameMenu", screen);
            Assert.InRange(Play.Score.GetTimeLeft(), 9.9f, 10f);
            Assert.Single(Play.Balls);
            Assert.NotEqual(before.x, Play.Balls[0].transform.position.x);
        }

        [Fact]
        public void ExplosionBallsComeInAfterTwoSecondsFromLevel33AndAClickCostsThreeSeconds()
        {
            Play.Boot(8);
            Play.Run("play");
            Play.PlayToLevel(33);
            // Each try first checks that no explosion ball shows within 1.9 s, then waits 1.2 s
            // more. If none has come by then, it moves to the next level and Until tries again.
            Play.Until("ExplosionBall", () =>
            {
                Assert.DoesNotContain("ExplosionBall", Play.Run("wait 1.9"));
                string screen = Play.Run("wait 1.2");
                return screen.Contains("ExplosionBall") ? screen : Play.NextLevel();
            });
            ExplosionBall explosionBall = Object.FindObjectsOfType<ExplosionBall>().First();

            float timeLeft = Play.Score.GetTimeLeft();
            string screen = Play.At("click", explosionBall.transform.position);
            // Clicking an explosion ball shows -3 in black and takes three seconds off. The extra
            // 0.02 allows for the frame that passes. The ball itself is switched off.
            Assert.Contains("TimePopupText \"-3\" #000000", screen);
            Assert.Contains("sound ExplosionBallClicked", screen);
            Assert.InRange(timeLeft - Play.Score.GetTimeLeft(), 3f, 3.02f);
            Assert.False(explosionBall.gameObject.activeSelf);
        }

        [Fact]
        public void At25PointsAShakeInvertsAllColoursAtHalfSpeedForThreeSeconds()
        {
            Play.Boot(9);
            Play.Run("play");
            // Levels are won one after another until the shake popup shows, with its sound.
            string screen = Play.Until("ShakePopup", Play.NextLevel);
            Assert.Contains("sound ShakeShakeShake", screen);
            Color objective = Play.Score.GetObjectiveColor();

            // A shake halves the time scale and turns the camera background from white to black.
            // It inverts the objective colour and redraws the HUD counter in the inverted colour.
            screen = Play.Run("shake");
            Assert.Contains("time scale 0.5 | camera #000000", screen);
            Assert.Contains("sound InvertingColor", screen);
            Assert.DoesNotContain("ShakePopup", screen);
            Assert.Equal(InvertColorUtil.InvertColor(objective), Play.Score.GetObjectiveColor());
            Assert.Contains("HudTimeCounter(Clone) at (0.00, 4.20) size 1.00 " + Game.Hex(InvertColorUtil.InvertColor(objective)), screen);

            // At half speed, the three game seconds of inversion take about six seconds of
            // waiting. So the state holds at 5.9 s and is undone by 6.1 s, when the objective is
            // back to its first colour.
            Assert.Contains("time scale 0.5", Play.Run("wait 5.9"));
            Assert.Contains("time scale 1 | camera #FFFFFF", Play.Run("wait 0.2"));
            Assert.Equal(objective, Play.Score.GetObjectiveColor());

            // A shake and a right click in one frame invert once: camera and score stay inverted.
            Play.Until("ShakePopup", Play.NextLevel);
            objective = Play.Score.GetObjectiveColor();
            // The right click is queued with no screen output, so that it falls in the same frame
            // as the shake below.
            Engine.Click(1, Vector3.zero);
            Assert.Contains("time scale 0.5 | camera #000000", Play.Run("shake"));
            // Two inversions would bring back the first colour. Here it must stay inverted once.
            Assert.Equal(InvertColorUtil.InvertColor(objective), Play.Score.GetObjectiveColor());
        }

        [Fact]
        public void ChillModeHasNoCountdownNorScoreAndEscapeGoesBackToTheMenu()
        {
            Play.Boot(10);
            Play.Run("toggle chill");
            Play.Run("play");
            // In chill mode, 30 seconds pass with no time or score text and no game menu. Escape
            // goes back to scene 0.
            string screen = Play.Run("wait 30");
            Assert.DoesNotContain("TimeLeftText", screen);
            Assert.DoesNotContain("ScoreText", screen);
            Assert.DoesNotContain("GameMenu", screen);
            Assert.StartsWith("scene 0", Play.Run("escape"));
        }

        [Fact]
        public void ColourBlindModeUsesItsPaletteInGameOnSpecialLevelsAndInTheMenu()
        {
            // In colour-blind mode, the objective and every ball come from the Color_Blind
            // palette. This holds at level one, on special level 40, and for the menu ball after
            // escape.
            Color[] colourBlind = Play.Palette(ColorBank.ColorSet.Color_Blind);
            Play.Boot(11);
            Play.Run("toggle colorblind");
            Play.Run("toggle chill");
            Play.Run("play");
            Assert.Contains(Play.Score.GetObjectiveColor(), colourBlind);
            Assert.All(Play.Balls, ball => Assert.Contains(ball.GetColor(), colourBlind));

            Assert.Contains("Special level 40", Play.PlayToLevel(40));
            Assert.Contains(Play.Score.GetObjectiveColor(), colourBlind);

            Play.Run("escape");
            Assert.Contains(Object.FindObjectsOfType<NormalBall>().Single().GetColor(), colourBlind);
        }

        [Fact]
        public void ATapStepsABallsColour()
        {
            Play.Boot(12);
            Play.Run("play");
            NormalBall ball = Play.Balls[0];
            Color before = ball.GetColor();
            // A touch tap at the ball's position must step its colour just as a mouse click does.
            string screen = Play.At("tap", ball.transform.position);
            Assert.NotEqual(before, ball.GetColor());
            Assert.Contains("sound NormalBallClicked", screen);
        }

        [Fact]
        public void SoundsComeFromTheAudioPoolAndTheMusicSpeedsUpWithTheLevel()
        {
            Play.Boot(13);
            Assert.Contains("sound BackgroundTrack pitch 1.00", Play.Run("play"));
            // The click sound plays at a pitch from 0.00 to 1.99. The win sound plays at exactly
            // 1.00 or 2.00.
            Assert.Matches("sound NormalBallClicked pitch [01]\\.\\d\\d\nsound Win pitch [12]\\.00", Play.WinRound());
            Play.Run("wait 1.05");

            // The background music is the one looping source.
            AudioSource music = Object.FindObjectsOfType<AudioSource>().First(source => source.loop);
            // The music pitch stays at 1 up to level 10 and is above 1 by level 12.
            Play.PlayToLevel(10);
            Assert.Equal(1f, music.pitch);
            Play.PlayToLevel(12);
            Assert.True(music.pitch > 1f);
        }

        [Fact]
        public void ValidatorsTakeDigitsAndFormatAPhoneNumber()
        {
            string digits = "";
            int pos = 0;
            // The digit validator accepts '7', appends it and moves the caret to 1.
            Assert.Equal('7', new TMP_DigitValidator().Validate(ref digits, ref pos, '7'));
            Assert.Equal(1, pos);
            Assert.Equal("7", digits);

            var phone = new TMP_PhoneNumberValidator();
            string text = "";
            foreach (char digit in "1234567890")
            {
                // The caret carries over as 1 from above. After ten digits the text is formatted
                // with brackets, a space and a dash, and the caret ends at 14, the length of
                // "(123) 456-7890".
                phone.Validate(ref text, ref pos, digit);
            }
            Assert.Equal("(123) 456-7890", text);
            Assert.Equal(14, pos);
        }
    }
}
