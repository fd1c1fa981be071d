// The host's part, standing in for the Unity editor's scene and prefab files: the build order (0 main
// menu, 1 game), every prefab, and the AudioPool prefab under Resources, all built in code.
using System;
using System.Collections.Generic;
using System.Linq;
using ColorfulBalls;
using ColorfulBalls.Board;
using ColorfulBalls.ColorInverter;
using ColorfulBalls.Entitites;
using ColorfulBalls.GUI;
using ColorfulBalls.ObjectPools;
using ColorfulBalls.Randomizers;
using ColorfulBalls.Score;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Register makes the shared prefabs and the one NormalBallRandomizer first, then hands them to
    /// the scene builders through closures, so both scenes use the same normal-ball prefab and
    /// sprite.
    /// </summary>
    public static class Scenes
    {
        private static readonly Color Black = new Color(0f, 0f, 0f);

        public static void Register()
        {
            Engine.AddResource("AudioPool", Engine.Prefab(AudioPoolPrefab));
            // One randomizer instance goes to both InitMainMenu and BoardManager, so its
            // ballSprite dresses the balls in both scenes.
            var ballRandomizer = new NormalBallRandomizer { ballSprite = new Sprite { name = "ball" } };
            GameObject normalBall = Engine.Prefab(NormalBallPrefab);
            // Uses a lambda rather than a method group, because the builder needs the normal-ball
            // prefab made on the line above for its pool.
            GameObject gameManager = Engine.Prefab(() => GameManagerPrefab(normalBall, ballRandomizer));

            // Only builders are registered here. The objects in each scene are made when its
            // builder runs, while the captured prefabs and randomizer stay the ones made above.
            Engine.AddScene(() => MainMenuScene(normalBall, ballRandomizer));
            Engine.AddScene(() => GameScene(gameManager));
        }

        private static void MainMenuScene(GameObject normalBall, NormalBallRandomizer ballRandomizer)
        {
            MainCamera();
            new GameObject("ApplicationSet").AddComponent<ApplicationSet>();
            var initMainMenu = new GameObject("InitMainMenu").AddComponent<InitMainMenu>();
            initMainMenu._normalBall = normalBall;
            initMainMenu._ballRandomizer = ballRandomizer;
            new GameObject("TouchInput").AddComponent<TouchInput>();

            var mainMenu = new GameObject("MainMenu").AddComponent<MainMenu>();
            mainMenu.chillOutModeToggle = ToggleWithSwitch("ChillOutModeToggle");
            mainMenu.colorBlindModeToggle = ToggleWithSwitch("ColorBlindModeToggle");
            // Parented to MainMenu, so Game.Screen prints it as MainMenu/PlayButton. The toggles
            // stay at the root, and while a toggle is off its text prints as, for example,
            // ChillOutModeToggle/Off.
            Text("PlayButton", mainMenu.transform, "Play", Black);
        }

        private static void GameScene(GameObject gameManager)
        {
            MainCamera();
            // Loader receives the prefab's GameManager component. This builder places no instance
            // of that prefab in the scene itself.
            new GameObject("Loader").AddComponent<Loader>().gameManager = gameManager.GetComponent<GameManager>();
            // Game.Run's continue and restart commands take the first AdManager found, so the game
            // scene needs this one.
            new GameObject("AdManager").AddComponent<AdManager>();
            new GameObject("TouchInput").AddComponent<TouchInput>();
        }

        private static void MainCamera()
        {
            // The MainCamera tag is what Camera.main looks for. At z -20 the camera sits in front
            // of the balls at z 0 and -1 and the HUD at z 10.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, 0f, -20f);
            camera.AddComponent<Camera>();
        }

        private static Toggle ToggleWithSwitch(string name)
        {
            var toggleObject = new GameObject(name);
            var toggle = toggleObject.AddComponent<Toggle>();
            var toggleSwitch = toggleObject.AddComponent<ToggleSwitch>();
            // Both texts are children of the toggle object. switchOn starts inactive, so the unset
            // toggle first shows OFF.
            toggleSwitch.switchOn = Text("On", toggleObject.transform, "ON", Black).gameObject;
            toggleSwitch.switchOff = Text("Off", toggleObject.transform, "OFF", Black).gameObject;
            toggleSwitch.switchOn.SetActive(false);
            // The listener drops the new value, so ToggleSwitch.OnValueChanged is called with no
            // argument on every change of isOn.
            toggle.onValueChanged.AddListener(isOn => toggleSwitch.OnValueChanged());
            return toggle;
        }

        private static TextMeshPro Text(string name, Transform parent, string text, Color color)
        {
            var textObject = new GameObject(name);
            // A null parent leaves the text at the root, which is how ShakePopupPrefab uses it.
            textObject.transform.SetParent(parent);
            var textMeshPro = textObject.AddComponent<TextMeshPro>();
            textMeshPro.text = text;
            textMeshPro.color = color;
            return textMeshPro;
        }

        private static GameObject AudioPoolPrefab()
        {
            var audioPool = new GameObject("AudioPool");
            // Adds one entry for each SoundManager.Sound value, with each clip named after its
            // value, so no sound lacks a clip.
            audioPool.AddComponent<AudioPool>().soundAudioClipArray = Enum.GetValues<SoundManager.Sound>()
                .Select(sound => new AudioPool.SoundAudioClip { sound = sound, audioClip = new AudioClip { name = sound.ToString() } })
                .ToArray();
            return audioPool;
        }

        private static GameObject NormalBallPrefab()
        {
            var ball = new GameObject("NormalBall");
            ball.AddComponent<SpriteRenderer>();
            ball.AddComponent<CircleCollider2D>();
            ball.AddComponent<NormalBall>();
            // Shine is a child, so Game.Screen, which lists only root sprites, shows the ball but
            // not its shine.
            new GameObject("Shine").AddComponent<SpriteRenderer>().transform.SetParent(ball.transform);
            return ball;
        }

        /// <summary>
        /// The explosion ball sits in front of the board (z -1), so a click on it comes first.
        /// </summary>
        private static GameObject ExplosionBallPrefab()
        {
            var ball = new GameObject("ExplosionBall");
            ball.transform.position = new Vector3(0f, 0f, -1f);
            var spriteRenderer = ball.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = new Sprite { name = "explosion_ball" };
            // The colour is set before ExplosionBall is added, because its Awake copies the
            // renderer's colour into _color, which InvertColor restores and inverts from.
            spriteRenderer.color = new Color(0.2f, 0.2f, 0.2f);
            ball.AddComponent<CircleCollider2D>();
            ball.AddComponent<ExplosionBall>();
            return ball;
        }

        private static GameObject HudTimeCounterPrefab()
        {
            var hud = new GameObject("HudTimeCounter");
            // At z 10 the HUD sits farther from the camera at -20 than the balls do.
            hud.transform.position = new Vector3(0f, 4.2f, 10f);
            hud.AddComponent<SpriteRenderer>();
            hud.AddComponent<HudTimeCounter>();
            Text("TimeLeftText", hud.transform, "", Color.white);
            return hud;
        }

        /// <summary>
        /// Both popups start disabled and the game menu inactive.
        /// </summary>
        private static GameObject GameUIPrefab()
        {
            // UIManager.Init finds these children by exact name, and Game.Run finds ContinueButton
            // and RestartButton by name, so renaming any of them breaks those lookups.
            var ui = new GameObject("GameUI");
            Text("LevelPopupText", ui.transform, "", Black).enabled = false;
            Text("ScoreText", ui.transform, "0", Black);
            Text("TimePopupText", ui.transform, "", Black).enabled = false;
            Text("ObjectiveExplanationText", ui.transform, "Tap the balls until all of them show the colour of the counter", Black);

            var gameMenu = new GameObject("GameMenu");
            gameMenu.transform.SetParent(ui.transform);
            Text("MenuLevelText", gameMenu.transform, "", Black);
            Text("MenuScoreText", gameMenu.transform, "", Black);
            Text("ContinueButton", gameMenu.transform, "Continue", Black);
            Text("RestartButton", gameMenu.transform, "Restart", Black);
            gameMenu.SetActive(false);
            return ui;
        }

        private static GameObject ShakePopupPrefab()
        {
            return Text("ShakePopup", null, "Shake to invert all colours!", Black).gameObject;
        }

        private static GameObject GameManagerPrefab(GameObject normalBall, NormalBallRandomizer ballRandomizer)
        {
            var gameManager = new GameObject("GameManager") { tag = "GameManager" };
            var objectPooler = gameManager.AddComponent<ObjectPooler>();
            // ObjectPooler hands out objects in turn from queues of these sizes, so asking for 10
            // normal balls from the 8 returns the first two twice.
            objectPooler.pools = new List<ObjectPooler.Pool>
            {
                new ObjectPooler.Pool { tag = "normal_ball", prefab = normalBall, size = 8 },
                new ObjectPooler.Pool { tag = "explosion_ball", prefab = ExplosionBallPrefab(), size = 3 }
            };
            gameManager.AddComponent<GameManager>().objectPooler = objectPooler;

            var boardManager = gameManager.AddComponent<BoardManager>();
            boardManager.ballRandomizer = ballRandomizer;
            boardManager.hudTimeCounter = HudTimeCounterPrefab();
            gameManager.AddComponent<ExplosionBallsManager>()._explosionBallRandomizer = new ExplosionBallRandomizer();
            gameManager.AddComponent<ScoreManager>();
            gameManager.AddComponent<CameraManager>();
            // UIManager.Init instantiates this prefab and looks up its children by name.
            gameManager.AddComponent<UIManager>().gameUI = GameUIPrefab();
            gameManager.AddComponent<InvertColorManager>().ShakePopup = ShakePopupPrefab();
            return gameManager;
        }
    }
}
