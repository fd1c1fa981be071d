// The host's part: runs one typed command a frame (wait runs many) and prints what the screen would
// show: scene, time scale, camera colour, the shown sprites and texts, the sounds since the last command.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Turns one typed line into engine calls, advances the engine and renders the active scene as
    /// text. Boot runs first, since Run and Screen read Camera.main and the engine's loaded scene.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Returned for an unknown command or for arguments that fail a case guard, such as "wait
        /// 0" or "click 1". Quit is handled by the read loop in Program.Main, and Run itself
        /// answers it with this text.
        /// </summary>
        public const string Usage = "usage: wait S | click X Y | tap X Y | rightclick | shake | escape"
            + " | toggle chill | toggle colorblind | play | continue | restart | quit";

        /// <summary>
        /// Reset comes first so the scenes and resources are added to a cleared engine, and
        /// LoadFirstScene comes last, once the scenes it loads from are registered.
        /// </summary>
        public static void Boot()
        {
            Engine.Reset();
            Scenes.Register();
            Engine.LoadFirstScene();
        }

        /// <summary>
        /// Runs one command and returns the screen, or one line that says why nothing ran.
        /// </summary>
        public static string Run(string line)
        {
            // RemoveEmptyEntries absorbs extra spaces. A blank line leaves no words, so the
            // command is empty and falls to the default case.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length == 0 ? "" : words[0];
            // Arguments parse with the invariant culture, so "0.5" reads the same in every locale.
            // A word that does not parse becomes NaN instead of throwing, and the guards reject
            // it: "tap 1 x" gives [1, NaN].
            float[] numbers = words.Skip(1).Select(word => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : float.NaN).ToArray();
            // NaN > 0 is false, so this one check rejects an unparsed, zero or negative wait.
            bool oneNumber = numbers.Length == 1 && numbers[0] > 0;
            bool twoNumbers = numbers.Length == 2 && !float.IsNaN(numbers[0]) && !float.IsNaN(numbers[1]);
            // Looked up once before the switch. It is null in any scene without a MainMenu, which
            // the toggle and play cases report instead of running.
            MainMenu mainMenu = Object.FindObjectsOfType<MainMenu>().FirstOrDefault();

            switch (command)
            {
                case "wait" when oneNumber:
                    // Runs sixty frames a second, rounded and never fewer than one: "wait 0.5"
                    // runs 30 frames, and "wait 0.001" rounds to 0 but still runs 1. This case
                    // returns directly, so no extra frame follows.
                    for (int frame = 0; frame < Math.Max(1, (int)Math.Round(numbers[0] * 60)); frame++)
                    {
                        Engine.Frame();
                    }
                    return Screen();
                case "click" when twoNumbers:
                    Engine.Click(0, ScreenPoint(numbers));
                    break;
                case "tap" when twoNumbers:
                    Engine.Tap(ScreenPoint(numbers));
                    break;
                case "rightclick" when numbers.Length == 0:
                    Engine.Click(1, Vector3.zero);
                    break;
                case "shake" when numbers.Length == 0:
                    Engine.Jolt(new Vector3(0f, 5f, 0f));
                    break;
                case "escape" when numbers.Length == 0:
                    Engine.Hold(KeyCode.Escape);
                    break;
                case "toggle" when words.Length == 2 && (words[1] == "chill" || words[1] == "colorblind"):
                    if (mainMenu == null)
                    {
                        return "no toggle on the screen";
                    }
                    var toggle = words[1] == "chill" ? mainMenu.chillOutModeToggle : mainMenu.colorBlindModeToggle;
                    // Setting isOn, instead of calling the switch directly, lets the toggle's
                    // onValueChanged listeners run; that is how the ToggleSwitch wired in
                    // Scenes.ToggleWithSwitch updates.
                    toggle.isOn = !toggle.isOn;
                    break;
                case "play" when numbers.Length == 0:
                    if (mainMenu == null)
                    {
                        return "no Play button on the screen";
                    }
                    mainMenu.PlayGame();
                    break;
                case "continue" when numbers.Length == 0:
                case "restart" when numbers.Length == 0:
                    string button = command == "continue" ? "ContinueButton" : "RestartButton";
                    // FindObjectsOfType returns only active objects, so this fails while the game
                    // menu is inactive. For Continue it also fails after
                    // UIManager.ShowGameMenuWithData deactivates the button.
                    if (!Object.FindObjectsOfType<TextMeshPro>().Any(text => text.gameObject.name == button))
                    {
                        return "no " + button + " on the screen";
                    }
                    var adManager = Object.FindObjectsOfType<AdManager>().First();
                    if (command == "continue")
                    {
                        adManager.PlayRewardedVideoAd();
                    }
                    else
                    {
                        adManager.PlayInterstitialAd();
                    }
                    break;
                default:
                    return Usage;
            }

            // One frame runs after the command so that its effects are in the returned screen.
            Engine.Frame();
            return Screen();
        }

        /// <summary>
        /// The world point X, Y where the main camera shows it, in screen pixels.
        /// </summary>
        private static Vector3 ScreenPoint(float[] numbers)
        {
            return Camera.main.WorldToScreenPoint(new Vector3(numbers[0], numbers[1], 0f));
        }

        public static string Screen()
        {
            var screen = new StringBuilder();
            screen.AppendLine(Invariant($"scene {Engine.ActiveScene} | time scale {Time.timeScale:0.##} | camera {Hex(Camera.main.backgroundColor)}"));
            foreach (SpriteRenderer sprite in Object.FindObjectsOfType<SpriteRenderer>())
            {
                Transform transform = sprite.transform;
                // Only enabled root sprites are listed, so child sprites such as a ball's Shine
                // never appear.
                if (sprite.enabled && transform.parent == null)
                {
                    screen.AppendLine(Invariant($"sprite {sprite.gameObject.name} at ({transform.position.x:0.00}, {transform.position.y:0.00}) size {transform.localScale.x:0.00} {Hex(sprite.color)}"));
                }
            }
            foreach (TextMeshPro text in Object.FindObjectsOfType<TextMeshPro>().Where(text => text.enabled))
            {
                Transform parent = text.transform.parent;
                screen.AppendLine($"text {(parent == null ? "" : parent.gameObject.name + "/")}{text.gameObject.name} \"{text.text}\" {Hex(text.color)}");
            }
            foreach (string sound in Engine.Sounds)
            {
                screen.AppendLine("sound " + sound);
            }
            // Sounds are drained after listing, so each one appears once, in the first screen
            // after it played.
            Engine.Sounds.Clear();
            return screen.ToString();
        }

        private static string Invariant(FormattableString text)
        {
            return text.ToString(CultureInfo.InvariantCulture);
        }

        public static string Hex(Color color)
        {
            // Each channel is clamped to 0..1, scaled to 255, rounded and written as two hex
            // digits, and alpha is dropped. For example, (0.2, 0.2, 0.2) gives 51 per channel, so
            // #333333.
            return "#" + string.Concat(new[] { color.r, color.g, color.b }.Select(channel => ((int)Math.Round(Math.Clamp(channel, 0f, 1f) * 255)).ToString("X2")));
        }
    }
}
