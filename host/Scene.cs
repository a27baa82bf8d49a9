/*
 * Builds the game's whole scene in code: camera, background, the controller and manager objects,
 * each screen with its texts and buttons, and the play area with logs, diamonds, knives and
 * effects. Every component's fields are set before PlayerLoop.Load wakes the active objects.
 * Screens are recorded together with their texts so that the show command can print the active
 * ones. Run then turns one typed command into frames of the player loop, injected touches or keys,
 * or button clicks. Frames clears the injected input after each frame, so each input is seen in
 * exactly one frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using dynamicscroll;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the Unity editor would have saved it, with blank placeholder
/// art, and the player's typed commands that run its frames.
/// </summary>
public class Scene
{
    /// <summary>
    /// Each screen made through Screen, with the texts that Text adds to it, kept in order of
    /// creation; show prints them in this order.
    /// </summary>
    readonly List<(string name, GameObject screen, List<TextMeshProUGUI> texts)> screens = new List<(string, GameObject, List<TextMeshProUGUI>)>();

    public static Scene Build()
    {
        // Empties PlayerLoop's object list and its routines first, so a second Build starts from
        // an empty scene.
        PlayerLoop.Reset();
        var scene = new Scene();
        GameObject camera = Obj("Main Camera", null);
        // Camera.main finds the camera by this tag, and only while its object is active.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 30;
        GameObject background = Obj("Background", null);
        background.AddComponent<SpriteRenderer>().sprite = new Sprite();
        background.AddComponent<resizeBG>();

        GameObject controllerObj = Obj("GameController", null);
        GameController gc = controllerObj.AddComponent<GameController>();
        gc._OpeningSound = controllerObj.AddComponent<AudioSource>();
        gc._OpeingSoundClip = gc._OpeningSound.clip = Clip("opening music");
        gc.PlayArea_Clip = Clip("play area music");
        Obj("LevelManager", null).AddComponent<LevelManager>();
        Level_Page_Manager pages = Obj("Level_Page_Manager", null).AddComponent<Level_Page_Manager>();
        ScreenFlowManager flow = Obj("ScreenFlowManager", null).AddComponent<ScreenFlowManager>();
        GameObject audioObj = Obj("Audio_Manager", null);
        Audio_Manager audio = audioObj.AddComponent<Audio_Manager>();
        audio.EffectsSource = audioObj.AddComponent<AudioSource>();
        audio.ButtonClip = Clip("button");
        audio.DaimondClip = Clip("diamond");
        audio.CoinClip = Clip("coin");
        audio.ThrowClip = Clip("throw");
        audio.FailClip = Clip("knife fail");
        audio.LogsDestroyClip = Clip("logs break");
        audio.HitClip = Clip("knife hit");
        Obj("Unity_Ad_Manager", null).AddComponent<Unity_Ad_Manager>();
        Obj("Ad_Manager", null).AddComponent<Ad_Manager>();
        Obj("GPGS_Manager", null).AddComponent<GPGS_Manager>();

        gc.LoadingScreen = scene.Screen("Loading", true);
        gc.loadingText = scene.Text(gc.LoadingScreen, "Loading", true);

        GameObject home = gc.StartBtn = scene.Screen("Home", true);
        Obj("MenuArt", home).AddComponent<mainScreen_Anim>().speed = 1;

        GameObject levels = gc.Levels_page = scene.Screen("Levels", false);
        DynamicScrollRect scroll = levels.AddComponent<DynamicScrollRect>();
        gc.levelScrollRect = scroll;
        levels.AddComponent<scroller>()._Scroll = scroll;
        GameObject content = Obj("Content", levels);
        content.AddComponent<ContentSizeFitter>();
        pages.LevelPref_Parent = content.transform;
        // The level button is made with no parent and then taken out of the running scene by
        // MakePrefab below, so only its copies take part in frames.
        GameObject levelButton = pages.LevelPrefab = Obj("Level", null);
        levelButton.AddComponent<Button>();
        levelButton.AddComponent<Level_Self>();
        Obj("Number", levelButton).AddComponent<TextMeshProUGUI>();
        PlayerLoop.MakePrefab(levelButton);

        GameObject play = scene.Screen("Play", true);
        BuildPlayArea(gc, play);
        gc.scoreText = scene.Text(play, "Score", true);
        gc.Ammo1Text = scene.Text(play, "Knives", true);
        gc.LevelText = scene.Text(play, "Level", true);
        gc.DiamondText = scene.Text(play, "Diamonds", true);
        gc.bonusLevel_Text = scene.Text(play, "Bonus", false);
        gc.bonusLevel_Text.text = "Bonus Level";
        gc._bonusTimer_text = scene.Text(play, "Timer", false);

        GameObject pause = gc.PauseMenu_Obj = scene.Screen("Pause", false);
        // The three controller fields all point to the same completed screen.
        GameObject completed = gc.Level_comp_Obj = gc.Level_Completed = scene.Screen("LevelCompleted", false);
        // The level-completed menu has a GameOver_Manager of its own: its Replay runs there, since
        // the game-over menu is closed then.
        GameOver_Manager completedMenu = completed.AddComponent<GameOver_Manager>();
        completedMenu.LevelText = scene.Text(completed, "Level", true);
        completedMenu.LoadingScreen = gc.LoadingScreen;
        GameObject gameOver = gc.Gameover_Obj = scene.Screen("GameOver", false);
        GameOver_Manager gameOverMenu = gameOver.AddComponent<GameOver_Manager>();
        gameOverMenu.LevelText = gc.GameoverMenu_LevelText = scene.Text(gameOver, "Level", true);
        gameOverMenu.LoadingScreen = gc.LoadingScreen;
        gameOverMenu.ImageCount = Obj("Countdown", gameOver);
        gameOverMenu.ImageCount.SetActive(false);
        gameOverMenu.countText = scene.Text(gameOver, "Count", true);
        // SetParent keeps the world position, and the count text now sits under the inactive
        // Countdown object, so it stays hidden until ImageCount is switched on.
        gameOverMenu.countText.transform.SetParent(gameOverMenu.ImageCount.transform);
        GameObject quit = gc.QuitScreen = scene.Screen("Quit", false);
        GameObject settings = scene.Screen("Settings", false);
        // The toggles are made in the order Sound, Music, Vibration, so that is their order in the
        // Settings array.
        settings.AddComponent<settingsState>().Settings = Array.ConvertAll(new[] { "Sound", "Music", "Vibration" }, n => Obj(n, settings).AddComponent<Toggle>());
        GameObject purchase = gc.iapCanvas = scene.Screen("Purchase", false);
        // This order sets the menu indexes used below: closeMenu_Tween(1) closes settings, (2)
        // pause, (3) level completed and (4) game over.
        flow.Menus = new[] { quit, settings, pause, completed, gameOver };

        Button(home, "Start", () => { levels.SetActive(true); pages.callCoroutine(); });
        Button(home, "Settings", () => settings.SetActive(true));
        Button(settings, "CloseSettings", () => flow.closeMenu_Tween(1));
        Button(home, "RateUs", gc.RateUs);
        Button(home, "Share", gc.ShareThroughMyApp);
        Button(quit, "QuitYes", gc.quitApp);
        Button(quit, "QuitNo", () => flow.closeMenu_Tween(0));
        Button(play, "Pause", gc.OnPause);
        Button(pause, "Resume", () => { gc.OnResume(); flow.closeMenu_Tween(2); });
        Button(pause, "Home", gc.OnExit_Pause);
        gameOverMenu.ContinueBtn = Button(gameOver, "Continue", gc.checkDaimondAndPlay);
        Button(gameOver, "WatchVideo", gc.watchVideo);
        // The number passed to ReplayLevel is this menu's own index in flow.Menus; the
        // level-completed Replay below passes 3.
        Button(gameOver, "Retry", () => gameOverMenu.ReplayLevel(4));
        // Runs gameoverCall, then starts closing menu 4, then PlayScreenToHome, which also closes
        // menu 2 and shows Home.
        Button(gameOver, "GiveUp", () => { gc.gameoverCall(); flow.closeMenu_Tween(4); flow.PlayScreenToHome(); });
        Button(completed, "Next", () => { gc.Goto_nextLevel(); flow.closeMenu_Tween(3); });
        Button(completed, "Replay", () => completedMenu.ReplayLevel(3));
        Button(purchase, "FreeDiamonds", gc.watchVideo_WithoutContinue);

        // Comes last because, until Load, AddComponent wakes nothing, so every Awake and OnEnable
        // sees the fields set above.
        PlayerLoop.Load();
        return scene;
    }

    /// <summary>
    /// Five logs stacked under Log, so that a knife thrown straight up from the spawn point meets
    /// the lowest log first; the logs that are not aimed at are triggers and let it through.
    /// </summary>
    static void BuildPlayArea(GameController gc, GameObject play)
    {
        gc.Log = Obj("Log", play);
        gc.Logs = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Local y is 6 - 2i, so Log1 to Log5 sit at 6, 4, 2, 0 and -2 under Log.
            GameObject log = gc.Logs[i] = Obj("Log" + (i + 1), gc.Log, 0, 6 - 2 * i);
            log.tag = "Log";
            rotate_Cube spin = log.AddComponent<rotate_Cube>();
            // Layers run from 1 for Log1 to 5 for Log5.
            spin.Layer = i + 1;
            // Under 1, so the first frame of play turns it round at full speed and draws whether
            // it slows down.
            spin.direction_rot = 0.5f;
            log.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            log.AddComponent<CircleCollider2D>().radius = 1;
            log.SetActive(false);
        }
        gc.Diamonds = new GameObject[13];
        for (int j = 0; j < 13; j++)
        {
            // j % 3 picks 0°, 120° or 240°; the position (sin, -cos) times 1.15 then gives (0,
            // -1.15), about (1.0, 0.58) and (-1.0, 0.58) around the log's centre.
            double angle = j % 3 * 2 * Math.PI / 3;
            // j / 3, capped at 4, puts diamonds 0–2 on Log1 and so on up to 9–11 on Log4, and
            // diamond 12 alone on Log5.
            GameObject diamond = gc.Diamonds[j] = Obj("Diamond", gc.Logs[Math.Min(j / 3, 4)], (float)Math.Sin(angle) * 1.15f, (float)-Math.Cos(angle) * 1.15f);
            diamond.tag = "D";
            diamond.transform.localScale = new Vector3(0.25f, 0.25f, 1);
            diamond.AddComponent<CircleCollider2D>().isTrigger = true;
            diamond.SetActive(false);
        }
        GameObject spawn = Obj("SpawnPoint", play, 0, -23.8f);
        // Play is a root at the origin, so this keeps x and y from the line above and only moves
        // the world z to 50.
        spawn.transform.position = new Vector3(0, -23.8f, 50);
        spawn.AddComponent<SpriteRenderer>();
        spawn.AddComponent<Animation>().enabled = false;
        // The same transform is both the spawn point and the parent for knives.
        gc.SpawnPoint = gc.KnifeParent = spawn.transform;
        gc.KnifePrefab = Array.ConvertAll(new[] { "Knife", "Knife2", "Knife3", "Knife4", "Knife5" }, tag =>
        {
            GameObject knife = Obj(tag, null);
            knife.tag = tag;
            KnifeScript script = knife.AddComponent<KnifeScript>();
            // throwForce is not public, so it is set by reflection; if the field is renamed,
            // GetField gives null and Build throws here. (0, 60) throws straight up.
            typeof(KnifeScript).GetField("throwForce", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, new Vector2(0, 60));
            knife.AddComponent<Rigidbody2D>().gravityScale = 0;
            knife.AddComponent<CircleCollider2D>().radius = 1;
            knife.AddComponent<TrailRenderer>().enabled = false;
            script._particleSys = Obj("Particles", knife).AddComponent<ParticleSystem>();
            // Each knife becomes a prefab: it and its Particles child leave the running scene.
            PlayerLoop.MakePrefab(knife);
            return knife;
        });
        GameObject obstacle = Obj("Obstacle", play, 14.3f, -9);
        obstacle.tag = "Obstakle";
        obstacle.AddComponent<CircleCollider2D>().radius = 1;
        obstacle.SetActive(false);
        gc.objStakale = obstacle.transform;
        gc.WindAnimation = Array.ConvertAll(new[] { "WindRight", "WindLeft" }, n => Obj(n, play));
        gc.Pieces1_Anim = Array.ConvertAll(new[] { "Pieces1", "Pieces2", "Pieces3", "Pieces4", "Pieces5" }, n => Obj(n, play));
        gc.Coin_Anim = Obj("CoinAnim", play);
        gc.Coin_Anim.AddComponent<ParticleSystem>();
        gc.Daimond_Anim = Obj("DiamondAnim", play);
        gc.Daimond_Anim.AddComponent<ParticleSystem>();
        foreach (GameObject o in new[] { gc.WindAnimation[0], gc.WindAnimation[1], gc.Coin_Anim, gc.Daimond_Anim })
            o.SetActive(false);
        foreach (GameObject o in gc.Pieces1_Anim)
            o.SetActive(false);
        gc.Coin_DaimondParent = Obj("Effects", play).transform;
    }

    /// <summary>
    /// The parent is set first, so x and y are local to the parent; z is always 0, and a null
    /// parent makes a root.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    GameObject Screen(string name, bool active)
    {
        GameObject screen = Obj(name, null);
        screen.SetActive(active);
        screens.Add((name, screen, new List<TextMeshProUGUI>()));
        return screen;
    }

    /// <summary>
    /// The screen must have been made by Screen; otherwise Find gives a default entry with null
    /// texts and Add throws.
    /// </summary>
    TextMeshProUGUI Text(GameObject screen, string name, bool active)
    {
        GameObject o = Obj(name, screen);
        o.SetActive(active);
        TextMeshProUGUI text = o.AddComponent<TextMeshProUGUI>();
        screens.Find(s => s.screen == screen).texts.Add(text);
        return text;
    }

    static GameObject Button(GameObject screen, string name, UnityAction onClick)
    {
        GameObject o = Obj(name, screen);
        o.AddComponent<Button>().onClick.AddListener(onClick);
        return o;
    }

    /// <summary>
    /// Runs one command of the player's: wait S, tap NAME, level N, swipe, back or show.
    /// </summary>
    public void Run(string command)
    {
        // Splits once at the first space: "tap Retry" gives "tap" and "Retry". The command word is
        // case-sensitive.
        string[] words = command.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                // Converts seconds to frames at 60 per second: "wait 1.5" runs 90 frames. The
                // invariant culture makes '.' the decimal point, and a bad number throws
                // FormatException, which nothing here catches.
                Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60));
                break;
            case "tap":
                // Takes the first object in creation order with that name that is active and has a
                // Button; when there is none, Find gives null, which Click ignores.
                Click(PlayerLoop.objects.Find(o => o.name == arg && o.activeInHierarchy && o.GetComponent<Button>() != null));
                break;
            case "level":
                // A non-number throws in int.Parse; an unknown level number does nothing.
                if (Level_Page_Manager._instance.levelSpawn_Dic.TryGetValue(int.Parse(arg), out GameObject level))
                    Click(level);
                break;
            case "swipe":
                // Touch down at (540, 600) for one frame, then lift at (540, 900) the next: a drag
                // 300 pixels higher.
                Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(540, 600) });
                Frames(1);
                Input.touches.Add(new Touch { phase = TouchPhase.Ended, position = new Vector2(540, 900) });
                Frames(1);
                break;
            case "back":
                // Escape counts as pressed for this one frame only.
                Input.keysDown.Add(KeyCode.Escape);
                Frames(1);
                break;
            case "show":
                foreach ((string name, GameObject screen, List<TextMeshProUGUI> texts) in screens)
                    if (screen.activeInHierarchy)
                        Console.WriteLine("[" + name + "] " + string.Join(" | ", texts.FindAll(t => t.gameObject.activeInHierarchy).ConvertAll(t => t.gameObject.name + ": " + t.text)));
                break;
            case "":
                break;
            default:
                Console.WriteLine("Commands: wait S, tap NAME, level N, swipe, back, show");
                break;
        }
    }

    /// <summary>
    /// Like a real click, only an active, interactable button responds; null or a buttonless object
    /// does nothing.
    /// </summary>
    static void Click(GameObject o)
    {
        Button button = o?.GetComponent<Button>();
        if (button != null && o.activeInHierarchy && button.interactable)
            button.onClick.Invoke();
    }

    static void Frames(int count)
    {
        // Stops early once the game has quit.
        for (int i = 0; i < count && !Application.hasQuit; i++)
        {
            PlayerLoop.Frame();
            // Clearing after each frame keeps a touch or key to a single frame.
            Input.touches.Clear();
            Input.keysDown.Clear();
        }
    }
}
