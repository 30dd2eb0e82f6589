// The Unity player's part: builds the scenes' objects as the editor's scenes hold them, feeds typed
// keyboard, gamepad and UI input, and runs the frames on the engine stand-in.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds assets that live for the whole run, plus references to the current scene's objects. Each
/// scene's builder sets those references as it runs, and nothing clears them afterwards. The null
/// checks in Click and Status therefore rely on a component whose object was destroyed by a scene
/// change comparing equal to null.
/// </summary>
public static class Program
{
    // Assets, shared by the scenes as in the editor's project.
    public static readonly Material Water = new Material("Water"), Collected = new Material("Collected");
    static readonly AudioClip click = new AudioClip { name = "click" }, logoSound = new AudioClip { name = "logo" };
    static readonly Sprite blankLogo = new Sprite { name = "logo (blank placeholder)", size = new Vector2(256, 128) };

    // The current scene's objects that input and output reach.
    public static MainMenuScript Menu;
    public static TMP_Dropdown Port;
    public static Slider Difficulty;
    public static PlayAgainScript End;
    public static Player Player;
    public static GenerationScript Generator;
    public static TextHandler Readings;
    public static LightScript Lights;
    public static LogoScript Logo;

    /// <summary>
    /// Scenes must be registered before one can be looked up by name. Built must be subscribed
    /// before the first load so that it also prints for that scene. LoadScene only records the
    /// request, and the load happens at the end of the first Run frame. So the first status line
    /// already names the loaded scene, whose Start calls wait for the next frame.
    /// </summary>
    public static void Main(string[] args)
    {
        RegisterScenes();
        SceneManager.sceneLoaded += Built;
        if (args.Length > 0)
        {
            // A scene name from the command line, such as Game; a name not in the build list makes
            // the lookup throw.
            SceneManager.LoadScene(args[0]);
        }
        else
        {
            SceneManager.LoadScene(0);
        }
        Run(1);
        Console.WriteLine(Status());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    static void Command(string[] w)
    {
        if (w.Length == 0)
        {
            return;
        }
        // A leading number runs that many frames with the remaining words held. For example, "30 d
        // w" holds d and w for 30 frames, while "10" alone releases every key and recentres any
        // gamepad stick before running 10 frames.
        if (int.TryParse(w[0], out int frames))
        {
            Hold(w.Skip(1).ToArray());
            Run(frames);
        }
        else if (w.Length < 2 || !Click(w) && !Choose(w))
        {
            Console.WriteLine("? commands: N [w a s d m i escape start select stick=X,Y], click NAME, select N, slide V");
            return;
        }
        Console.WriteLine(Status());
    }

    /// <summary>The buttons' wiring in the editor: what each button's OnClick calls.</summary>
    static bool Click(string[] w)
    {
        if (w[0] != "click")
        {
            return false;
        }
        // play and exit respond only while the menu scene is loaded, and again and menu only while
        // End is loaded.
        if (Menu != null && (w[1] == "play" || w[1] == "exit"))
        {
            Menu.ClickSound();
            if (w[1] == "play")
            {
                Menu.Play("Game");
            }
            else
            {
                Menu.Exit();
            }
        }
        else if (End != null && w[1] == "again")
        {
            End.Play("Game");
        }
        else if (End != null && w[1] == "menu")
        {
            End.Exit();
        }
        // Any click word, even one that matches no button, runs one frame so that the action takes
        // effect before the status line.
        Run(1);
        return true;
    }

    static bool Choose(string[] w)
    {
        if (w[0] == "select" && Port != null)
        {
            // The dropdown index is used as typed; int.Parse throws on a word that is not a whole
            // number.
            Port.value = int.Parse(w[1]);
        }
        else if (w[0] == "slide" && Difficulty != null)
        {
            // The invariant culture makes "0.5" read the same whatever the machine's locale.
            Difficulty.value = float.Parse(w[1], CultureInfo.InvariantCulture);
        }
        else
        {
            return false;
        }
        Run(1);
        return true;
    }

    /// <summary>Holds the named keys for the next frames; naming a gamepad control connects a gamepad.</summary>
    public static void Hold(params string[] keys)
    {
        // Every call sets all seven keys, held when named and released otherwise, so keys stay
        // held only until the next Hold. Each word is matched by reflection to the field named
        // word + Key, for example escape to escapeKey.
        foreach (string key in new[] { "w", "a", "s", "d", "m", "i", "escape" })
        {
            ((ButtonControl)typeof(Keyboard).GetField(key + "Key").GetValue(Keyboard.current)).Hold(keys.Contains(key));
        }
        Keyboard.current.anyKey.Hold(keys.Any(k => k.Length == 1 || k == "escape"));
        string stick = keys.FirstOrDefault(k => k.StartsWith("stick="));
        // A gamepad is created on the first gamepad word and kept for the rest of the run; from
        // then on every Hold also resets its buttons and stick.
        if (stick != null || keys.Contains("start") || keys.Contains("select"))
        {
            Gamepad.current ??= new Gamepad();
        }
        if (Gamepad.current != null)
        {
            Gamepad.current.startButton.Hold(keys.Contains("start"));
            Gamepad.current.selectButton.Hold(keys.Contains("select"));
            // "stick=0.5,-1" drops the six-character prefix and parses to (0.5, -1), so the value
            // needs two comma-separated numbers. Without a stick word the stick is set to (0, 0).
            float[] xy = stick == null ? new float[2] : stick.Substring(6).Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Gamepad.current.leftStick.value = new Vector2(xy[0], xy[1]);
        }
    }

    /// <summary>Runs frames, paced to real time while a target frame rate is set.</summary>
    static void Run(int frames)
    {
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Engine.Frame();
            if (Application.targetFrameRate > 0)
            {
                // The sleep is in whole milliseconds: at 60 frames a second each frame sleeps 16
                // ms, slightly under 1/60 s, and above 1000 the sleep is 0. Engine time still
                // advances by its fixed step whatever the sleep.
                Thread.Sleep(1000 / Application.targetFrameRate);
            }
        }
    }

    static string Status()
    {
        Scene scene = SceneManager.GetActiveScene();
        string line = $"{scene.name} frame {Time.frameCount}";
        GameObject selected = EventSystem.current?.currentSelectedGameObject;
        if (Port != null)
        {
            // Port and Difficulty are both built by the Menu scene, so Difficulty can be read
            // whenever Port is set.
            line += $" | ports [{string.Join(", ", Port.options.Select(o => o.text))}] chosen {Port.value}"
                + $" | {Difficulty.GetComponent<DifficultySlider>().text.text}";
        }
        if (Player != null)
        {
            GameObject map = Player.GetComponent<MapScript>().Map;
            // A negative x scale is read as facing left. The stars total prints empty when the
            // stars array is null, and the compass angle is rounded to whole degrees.
            line += $" | player {Player.transform.position} facing {(Player.transform.localScale.x < 0 ? "left" : "right")} velocity {Player.GetComponent<Rigidbody2D>().velocity}"
                + $" | {Player.Concentration} concentration {Player.concentration} meditation {Player.meditation}"
                + $" | stars {Player.StarsCount}/{Player.stars?.Length}"
                + $" | compass {Player.GetComponent<CompasScript>().UI_Arrow.transform.rotation.eulerAngles.z:0}"
                + $" | map {(map.activeSelf ? "open" : "shut")} icon {Player.GetComponent<MapTrackerScript>().PlayerIcon.transform.localPosition}"
                + $" lines {Generator.StarsTransform.childCount}"
                + $" | \"{Readings.textCon.text}\" \"{Readings.textMed.text}\" | water {Water.GetColor("WaterColor")}";
        }
        else if (scene.name != "Game" && selected != null)
        {
            line += " | selected " + selected.name;
        }
        return line;
    }

    /// <summary>Prints once what the scripts set up when a scene is built.</summary>
    static void Built(Scene scene)
    {
        // Built runs through sceneLoaded, which the engine raises after the new objects' Awake,
        // OnEnable and OnLevelWasLoaded calls but before any Start. It therefore shows what those
        // calls set up. Player is set only by the Game builder.
        if (Player != null)
        {
            // The tag search skips the Star prefab, because objects outside the scene are not
            // found.
            Console.WriteLine("stars at " + string.Join(" ", GameObject.FindGameObjectsWithTag("Star").Select(s => s.transform.position)));
            Console.WriteLine("walls " + string.Join(" ", Generator.boundsParent.GetComponents<BoxCollider2D>().Select(b => $"{b.offset} size {b.size}")));
        }
        if (Logo != null)
        {
            Console.WriteLine("logo images " + string.Join(" ", new[] { "Bckg", "Foreground", "Logo" }
                .Select(n => Logo.transform.Find(n).GetComponent<Image>()).Select(i => $"{i.gameObject.name} {i.color} size {i.sizeDelta}")));
        }
    }

    /// <summary>
    /// Assigning parent keeps the world position, so a new object at the origin keeps a zero local
    /// position only under a parent at the origin. Every parent passed by the builders below is at
    /// the origin when Make is called.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.parent = parent;
        return o;
    }

    /// <summary>The build list: 0 Intro, 1 Menu, 2 Game, 3 End, 4 Logo.</summary>
    public static void RegisterScenes()
    {
        // The prefabs are made once per run and marked as prefabs, so scene loads never destroy
        // them and no script message reaches them.
        GameObject starPrefab = GameObject.Prefab("Star");
        starPrefab.tag = "Star";
        starPrefab.AddComponent<SpriteRenderer>();
        StarScript star = starPrefab.AddComponent<StarScript>();
        star.light = starPrefab.AddComponent<Light2D>();
        star.MinDistance = 3;
        star.MaxDistance = 8;
        star.BaseValue = 1;
        star.MaxShineIntensity = 3;
        GameObject mapStarPrefab = GameObject.Prefab("MapStar");
        mapStarPrefab.AddComponent<SpriteRenderer>();
        GameObject linePrefab = GameObject.Prefab("Line");
        linePrefab.AddComponent<LineRenderer>();
        GameObject hookPrefab = GameObject.Prefab("Hook");
        HookScript hook = hookPrefab.AddComponent<HookScript>();
        hook.hookLine = hookPrefab.AddComponent<LineRenderer>();
        // The sprite is a child inside the prefab, so in each instantiated copy hookSprite points
        // at that copy's own child rather than the prefab's.
        hook.hookSprite = Make("HookSprite", hookPrefab.transform);
        hook.hookSprite.AddComponent<SpriteRenderer>();
        hook.StarMat = Collected;
        // The material is a static asset that is not rebuilt on a scene load. This colour is set
        // once per run, and any change a script makes to the material lasts into later scenes.
        Water.SetColor("WaterColor", new Color(0.05f, 0.1f, 0.2f));

        // Each builder runs on every load of its index. While a builder runs, the engine holds
        // back Awake and OnEnable, so fields set after AddComponent are already in place when
        // those calls arrive.
        SceneManager.Register(0, "Intro", () => Make("Intro").AddComponent<IntroSubstitude>());
        SceneManager.Register(1, "Menu", () =>
        {
            GameObject com = Make("COM", null, "COM");
            com.AddComponent<ComScript>();
            com.AddComponent<DontDestroyOnLoad>();
            com.AddComponent<ControllerFocusFinder>();
            Make("EventSystem").AddComponent<EventSystem>();
            Port = Make("Port", null, "ComSelect").AddComponent<TMP_Dropdown>();
            GameObject difficulty = Make("Difficulty");
            Difficulty = difficulty.AddComponent<Slider>();
            Difficulty.maxValue = 100;
            DifficultySlider slider = difficulty.AddComponent<DifficultySlider>();
            slider.text = Make("DifficultyText", difficulty.transform).AddComponent<TextMeshProUGUI>();
            // Hooks the slider's value changes to the difficulty script, as the editor's
            // OnValueChanged entry does.
            Difficulty.onValueChanged.AddListener(_ => slider.ChangeDifficulty());
            GameObject buttons = Make("Buttons");
            Menu = buttons.AddComponent<MainMenuScript>();
            Menu.source = buttons.AddComponent<AudioSource>();
            Menu.clickSound = click;
            Make("Play", buttons.transform, "Focus");
            Make("Exit", buttons.transform);
        });
        SceneManager.Register(2, "Game", () =>
        {
            Make("EventSystem").AddComponent<EventSystem>();
            GameObject map = Make("Map");
            map.SetActive(false);
            GameObject player = Make("Player", null, "Player");
            player.AddComponent<Rigidbody2D>();
            Player = player.AddComponent<Player>();
            Player.speed = 5;
            Player.maxBonusSpeed = 4;
            Player.Hook = hookPrefab;
            Player.accelerationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            Player.deaccelerationCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            Player.accelerationTime = 0.5f;
            Player.decelerationTime = 0.5f;
            Make("Center", player.transform, "Center").transform.localPosition = new Vector3(0.5f, 0.5f);
            CompasScript compass = player.AddComponent<CompasScript>();
            compass.UI_Arrow = Make("Arrow");
            compass.timer_seconds = 1;
            Generator = Make("Generator").AddComponent<GenerationScript>();
            Generator.numberOfStars = 5;
            Generator.StarPrefab = starPrefab;
            Generator.mapStarPrefab = mapStarPrefab;
            Generator.linePrefab = linePrefab;
            Generator.StarPanel = Make("StarPanel", map.transform);
            Generator.StarsTransform = Make("Lines", map.transform).transform;
            Generator.boundsParent = Make("Bounds");
            Generator.StarPanelSizing = new Vector2(40, 20);
            Generator.PlayMapSize = new Vector2(20, 10);
            MapTrackerScript tracker = player.AddComponent<MapTrackerScript>();
            tracker.generation = Generator;
            tracker.PlayerIcon = Make("PlayerIcon", map.transform);
            player.AddComponent<MapScript>().Map = map;
            FinishScript finish = Make("Finisher", null, "Finisher").AddComponent<FinishScript>();
            finish.player = Player;
            finish.mat = Water;
            finish.finishTimer = 2;
            finish.Shining = 0.0005f;
            Make("ThinkGear").AddComponent<ThinkGearController>().test = Player;
            GameObject ui = Make("UI");
            Readings = ui.AddComponent<TextHandler>();
            Readings.textCon = Make("Concentration", ui.transform).AddComponent<TextMeshProUGUI>();
            Readings.textMed = Make("Meditation", ui.transform).AddComponent<TextMeshProUGUI>();
            DebugController debug = ui.AddComponent<DebugController>();
            debug.Conc = Readings.textCon.gameObject;
            debug.Medi = Readings.textMed.gameObject;
            Lights = Make("Lights").AddComponent<LightScript>();
            Lights.newColor = new Color(0.6f, 0.7f, 1);
            Lights.newIntensity = 0.8f;
            Lights.light1 = Make("Light1", Lights.transform).AddComponent<Light2D>();
            Lights.light2 = Make("Light2", Lights.transform).AddComponent<Light2D>();
            Lights.light3 = Make("Light3", Lights.transform).AddComponent<Light2D>();
            Make("Escape").AddComponent<LoadMenuOnEscape>();
        });
        SceneManager.Register(3, "End", () =>
        {
            Make("EventSystem").AddComponent<EventSystem>();
            GameObject end = Make("End");
            End = end.AddComponent<PlayAgainScript>();
            end.AddComponent<LoadMenuOnEscape>();
            Make("Again", null, "Focus");
            Make("Menu");
        });
        SceneManager.Register(4, "Logo", () =>
        {
            GameObject splash = Make("Splash");
            splash.AddComponent<AudioSource>();
            Logo = splash.AddComponent<LogoScript>();
            Logo._clip = logoSound;
            Logo.logo = blankLogo;
            Logo.foregroundCol = new Color(1, 0.8f, 0.2f);
            Logo.backgroundCol = new Color(0.1f, 0.1f, 0.15f);
            Logo.nextSceneIndex = 1;
            foreach (string child in new[] { "Bckg", "Foreground", "Logo" })
            {
                Make(child, splash.transform).AddComponent<Image>();
            }
            // The splash animation's events, played in the animator's place.
            Logo.Invoke("PlaySfx", 0);
            // PlaySfx falls due in the first frame after the load. GoNext follows once two seconds
            // of engine time have passed, about 120 frames at the fixed 1/60 s step.
            Logo.Invoke("GoNext", 2);
        });
    }
}
