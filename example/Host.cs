// The host's part, which Unity plays in the real game: it builds the scenes with the game's own scripts,
// runs frames, and turns typed commands into the keyboard, the mouse and the ball's touches.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes out of its own scripts, steps frames of Step seconds, and maps each
/// typed command onto Input, a touch between the newest ball and a named part, or a scene load,
/// then reports the state as one line. Start must come first: LoadScene only queues a scene, so the
/// frame Start then runs is what builds the table and gives its scripts Start and their first
/// Update. Each command that succeeds is followed by one frame, so its effect shows in the line Run
/// returns.
/// </summary>
public static class Host
{
    public const float Step = 0.02f;
    static readonly string[] Buttons = { "Plunge", "LeftFlipper", "RightFlipper", "NudgeLeft", "NudgeRight" };

    /// <summary>Gives SceneManager the table (0) and the ball tester (1), and loads the table.</summary>
    public static string Start()
    {
        SceneManager.sceneBuilders = new System.Collections.Generic.List<Action> { BuildTable, BuildBallTester };
        SceneManager.LoadScene(0);
        SceneManager.Frame(Step);
        return Screen();
    }

    /// <summary>Carries out one typed command, then shows the screen.</summary>
    public static string Run(string command)
    {
        // A command of only spaces leaves no words, so words[0] throws IndexOutOfRangeException
        // and the command comes back as skipped.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "press": Input.Press(Key(words[1])); break;
                case "release": Input.Release(Key(words[1])); break;
                case "click":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    // Press puts Mouse2 in held and down, and Release takes it only out of held,
                    // so the next frame still sees GetMouseButtonDown(2) true while GetKey(Mouse2)
                    // is already false.
                    Input.Press(KeyCode.Mouse2);
                    Input.Release(KeyCode.Mouse2);
                    break;
                case "wait":
                    // The loop runs one frame fewer than asked because the frame after the switch
                    // adds the last: "wait 1" gives Round(50) = 50, and the loop counts 50 down to
                    // 2 for 49 frames, 50 in all. Math.Round rounds halves to even, so "wait 0.01"
                    // gives 0 and only that last frame runs.
                    for (int frames = (int)Math.Round(Number(words[1]) / Step); frames > 1; frames--) SceneManager.Frame(Step);
                    break;
                case "enter": case "leave": case "hit": Touch(words[0], words[1]); break;
                // An index outside the builders only logs an error in LoadScene, so the scene
                // stays as it is.
                case "load": SceneManager.LoadScene(int.Parse(words[1])); break;
                default: return "unknown command: " + command;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Neither skipped nor unknown commands run a frame. Other exception types escape Run,
            // while those thrown inside scripts are already logged by SceneManager.Call.
            return "skipped: " + command + " (" + e.Message + ")";
        }
        SceneManager.Frame(Step);
        return Screen();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// A name that is neither a button nor a KeyCode name makes Enum.Parse throw ArgumentException,
    /// which is reported as skipped; a number string such as "114" parses to that enum value.
    /// </summary>
    static object Key(string name) => Buttons.Contains(name) ? name : (object)Enum.Parse<KeyCode>(name);

    /// <summary>The newest ball enters, leaves, or hits the part: trigger messages on a trigger, a collision on a solid part.</summary>
    static void Touch(string verb, string name)
    {
        var part = GameObject.Find(name)?.GetComponent<Collider>();
        // Scene objects are kept in creation order and the prefab balls stay out of the scene, so
        // the last match is the latest ball spawned.
        var ball = GameObject.FindGameObjectsWithTag("Player").LastOrDefault()?.GetComponent<Collider>();
        if (part == null || ball == null) throw new ArgumentException("no part " + name + " or no ball");
        // On a trigger, enter and hit send OnTriggerEnter with the ball's collider, and hit and
        // leave send OnTriggerExit, so hit is an enter then an exit. On a solid part, enter and
        // hit send one OnCollisionEnter, and leave does nothing.
        if (verb != "leave") part.gameObject.SendMessage(part.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", part.isTrigger ? ball : new Collision { collider = ball });
        if (verb != "enter" && part.isTrigger) part.gameObject.SendMessage("OnTriggerExit", ball);
    }

    /// <summary>Every active Text, the lit lights, the flippers' hinge targets and the balls with their velocity.</summary>
    public static string Screen()
    {
        // Texts on inactive objects or under inactive parents are not found, and empty ones are
        // dropped, so hidden or blank HUD elements leave no gap.
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text).Where(t => t != "");
        // A light counts as lit when the red channel of its material's _EmissionColor is above
        // zero; a color never set reads as 0.
        var lit = UnityEngine.Object.FindObjectsOfType<Indicator>()
            .Where(i => i.GetComponent<MeshRenderer>().material.GetColor("_EmissionColor").r > 0).Select(i => i.gameObject.name);
        var flippers = UnityEngine.Object.FindObjectsOfType<HingeJoint>().Select(h => h.gameObject.name + " " + h.spring.targetPosition);
        var balls = GameObject.FindGameObjectsWithTag("Player").Select(b => b.GetComponent<Rigidbody>().velocity.ToString());
        return string.Join(" | ", texts) + " || lit: " + string.Join(" ", lit) + " || " + string.Join(", ", flippers)
            + " || balls: " + string.Join(" ", balls);
    }

    static GameObject Part(string name, float x, float z, bool trigger = true)
    {
        var part = new GameObject(name);
        part.transform.position = new Vector3(x, 0, z);
        part.AddComponent<Collider>().isTrigger = trigger;
        return part;
    }

    static void Scoring(GameObject part, string multiplierKey, int points = 1000, float cooldown = 0f)
    {
        var score = part.AddComponent<OnTriggerScorePoints>();
        score.PointMultiplierKey = multiplierKey;
        score.Points = points;
        score.cooldown = cooldown;
    }

    static void Counting(GameObject part, string registryName) => part.AddComponent<OnTriggerChangeValue>().RegistryName = registryName;

    static GameObject Light(string name, float x, float z)
    {
        var light = Part(name, x, z);
        light.AddComponent<MeshRenderer>();
        var indicator = light.AddComponent<Indicator>();
        indicator.IndicatorMaterial = new Material();
        indicator.Texture = new Texture();
        return light;
    }

    /// <summary>
    /// Length is samples over frequency: Clip(2f) makes 88200 samples at 44100 per second, so an
    /// AudioSource with it counts as playing for two seconds.
    /// </summary>
    static AudioClip Clip(float seconds = 0.1f) => AudioClip.Create("blank", (int)(44100 * seconds), 1, 44100, false);

    static GameObject Ball()
    {
        // Because this prefab is kept out of the scene, it is never found by tag or name and no
        // frame runs its scripts; only its Instantiate clones join play.
        var ball = new GameObject("Ball", false) { tag = "Player", layer = 9 };
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<Collider>();
        return ball;
    }

    static GameObject Hud(string name, Transform parent = null)
    {
        var hud = new GameObject(name);
        hud.transform.parent = parent;
        hud.AddComponent<Text>();
        return hud;
    }

    static void BuildTable()
    {
        new GameObject("Registry").AddComponent<Registry>();

        var sounds = new GameObject("SoundManager");
        sounds.AddComponent<AudioSource>();
        var jackpot = new GameObject("Jackpot");
        jackpot.transform.parent = sounds.transform;
        jackpot.AddComponent<AudioSource>().clip = Clip(2f);
        var soundManager = sounds.AddComponent<SoundManager>();
        soundManager.chime1k = new[] { Clip(), Clip() };
        soundManager.chime10k = new[] { Clip(), Clip() };
        soundManager.jackpots = new[] { Clip(2f) };
        soundManager.multiball = soundManager.meatball_multiball = soundManager.ball_lock = soundManager.meatpie = Clip(1f);
        soundManager.meatpie_ready = soundManager.salty = soundManager.souper_pops = soundManager.wizard_mode = soundManager.locked = Clip(1f);

        var rig = new GameObject("Camera Rig");
        rig.transform.position = new Vector3(0, 10, 0);
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.parent = rig.transform;
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraJiggler>();

        var ball = Ball();
        ball.AddComponent<NeverSleep>();
        ball.AddComponent<FixAngularVelocityLimit>();

        // This one prefab is shared by the spawner, the three scoops and SpawnBallOnClick, so each
        // clone carries NeverSleep and FixAngularVelocityLimit.
        Part("BallSpawner", 4, -5).AddComponent<BallSpawner>().BallPrefab = ball;
        Part("Plunger", 4, -5).AddComponent<Plunger>();
        Part("Drain", 0, -7).AddComponent<BallDrain>();
        foreach (var left in new[] { true, false })
        {
            var flipper = Part(left ? "LeftFlipper" : "RightFlipper", left ? -1 : 1, -6, false);
            flipper.AddComponent<HingeJoint>();
            flipper.AddComponent<Rigidbody>();
            flipper.AddComponent<AudioSource>().clip = Clip();
            flipper.AddComponent<Flipper>().isLeft = left;
        }

        var tiltOverlay = Hud("TiltOverlay");
        new GameObject("NudgeManager").AddComponent<NudgeManager>().tiltOverlay = tiltOverlay;

        for (int i = 1; i <= 3; i++)
        {
            var bumper = Part("PopBumper" + i, i - 2, 3);
            bumper.AddComponent<PopBumper>();
            Scoring(bumper, "POP.POINT_MULTIPLIER", 100);
        }
        Scoring(Part("Slingshot", -2, -3, false), "", 500, 0.5f);

        foreach (var (name, counter, multiplier, x) in new[] {
            ("RAMP.LEFT", "RAMP.LEFT.COUNT", "MULT.RAMP.LEFT", -3f), ("RAMP.RIGHT", "RAMP.RIGHT.COUNT", "MULT.RAMP.RIGHT", 2f),
            ("LOOP.RIGHT", "LOOP.RIGHT.COUNT", "SALT.MULT", 3f) })
        {
            var ramp = Part(name, x, 5);
            Counting(ramp, counter);
            Scoring(ramp, multiplier);
            if (name == "LOOP.RIGHT") continue;
            ramp.AddComponent<SwitchTriggererLayer>();
            ramp.AddComponent<AudioSource>().clip = Clip();
            ramp.AddComponent<SoundOnTrigger>();
        }
        foreach (var (name, x) in new[] { ("SCOOP.SINK", -3f), ("SCOOP.OVEN", 0f), ("SCOOP.CUTTING_BOARD", 3f) })
        {
            var scoop = Part(name, x, 6);
            // Each Kickout keys BallInScoop, and the registry value it counts, by its object name,
            // such as SCOOP.OVEN.
            scoop.AddComponent<Kickout>().BallPrefab = ball;
            Scoring(scoop, "MULT." + name, 5000);
        }
        var targets = new[] { "MEAT-M", "MEAT-E", "MEAT-A", "MEAT-T", "PIE-P", "PIE-I", "PIE-E" };
        for (int i = 0; i < targets.Length; i++)
        {
            var target = Light(targets[i], i - 3, 0);
            Counting(target, targets[i]);
            Scoring(target, "");
        }
        foreach (var name in new[] { "Arrow-Left-Ramp", "Arrow-Right-Ramp", "Arrow-Oven", "Arrow-Sink", "Arrow-Cutting-Board", "LOCK", "CLOGGED",
            "MODE.MEATPIE.INDICATOR", "MODE.MEATBALL_MULTIBALL.INDICATOR", "MODE.SUPER_SOUP.INDICATOR", "MODE.SALT.INDICATOR", "MODE.WIZARD.INDICATOR" })
            Light(name, 0, 1);

        Hud("Score").AddComponent<UI_Score>();
        var lives = Hud("Lives");
        lives.AddComponent<UI_Lives>().PressR = new GameObject("PressR");
        var plungerOverlay = new GameObject("PlungerOverlay");
        plungerOverlay.AddComponent<UI_PlungerOverlay>();
        // BallWaiting sits two levels under PlungerOverlay, so switching the overlay off hides its
        // text from Screen.
        Hud("BallWaiting", Hud("PlungerText", plungerOverlay.transform).transform).AddComponent<UI_BallWaiting>();
        new GameObject("SpawnBallOnClick").AddComponent<SpawnBallOnClick>().Prefab = ball;
    }

    static void BuildBallTester()
    {
        var ball = Ball();
        ball.AddComponent<DestroySelf>();
        var tester = new GameObject("BallTester").AddComponent<BallTester>();
        tester.Prefab = ball;
        tester.Force = 30;
        tester.Timer = 1;
    }
}
