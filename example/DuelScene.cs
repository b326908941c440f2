// The host's part of the engine: builds the objects that the "Soccer Duel" scenes hold in the
// editor, so that the game's own classes run them as they are.
using System;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public static class DuelScene
{
    /// <summary>
    /// Program copies these names into Host.Scenes; Build builds only the two that start with
    /// "Soccer Duel", so the menu and the map load empty.
    /// </summary>
    public static readonly string[] Scenes = { "Soccer Duel", "Soccer Duel 2v2", "Main Menu", "Map" };

    /// <summary>
    /// One blank 64 by 64 texture that every sprite made by Animator shares; each sprite cuts its
    /// lower-left 32 by 32 pixels at 32 pixels per unit, so it is one unit square with its pivot at
    /// the centre.
    /// </summary>
    static readonly Texture2D sheet = new Texture2D(64, 64);

    /// <summary>The Host's scene build callback: both duel scenes are built, any other scene is empty.</summary>
    public static void Build(string scene)
    {
        // Both duel names pass this prefix test, and the suffix then picks the game: "Soccer Duel
        // 2v2" builds two players a side and "Soccer Duel" builds one.
        if (scene.StartsWith("Soccer Duel"))
        {
            BuildDuel(scene.EndsWith("2v2"));
        }
    }

    public static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, string tag = "Untagged", int layer = 0)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.layer = layer;
        // With false the object keeps its own local transform, so the next line places it at x, y
        // relative to the parent, or in the world when there is none.
        go.transform.SetParent(parent == null ? null : parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    public static void Sounds(GameObject go, params string[] clips)
    {
        foreach (string clip in clips)
        {
            // Each name adds its own AudioSource, in the order given, whose clip is one sample of
            // one channel at 44100 Hz and carries that name.
            go.AddComponent<AudioSource>().clip = AudioClip.Create(clip, 1, 1, 44100, false);
        }
    }

    public static SimpleSpriteAnimator Animator(GameObject go, params string[] animations)
    {
        go.AddComponent<SpriteRenderer>();
        SimpleSpriteAnimator anim = go.AddComponent<SimpleSpriteAnimator>();
        anim.framesPerSecond = 10;
        Sprite[][] sprites = animations.Select(a => new[] { Sprite.Create(sheet, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 32f) }).ToArray();
        for (int i = 0; i < 8; i++)
        {
            // The eight pairs of public fields are filled by name through reflection; given "idle"
            // and "walk", animation1 and animation2 take them, and animations 3 to 8 get a null
            // name and an empty sprite array.
            typeof(SimpleSpriteAnimator).GetField("animation" + (i + 1) + "_Name").SetValue(anim, i < animations.Length ? animations[i] : null);
            typeof(SimpleSpriteAnimator).GetField("animation" + (i + 1) + "_Sprites").SetValue(anim, i < animations.Length ? sprites[i] : new Sprite[0]);
        }
        go.GetComponent<SpriteRenderer>().sprite = sprites[0][0];
        return anim;
    }

    public static Text UIText(string name, GameObject canvas, bool active = true)
    {
        GameObject go = Make(name, canvas);
        go.SetActive(active);
        return go.AddComponent<Text>();
    }

    /// <summary>The root "Storage" object with Global and its music, and the input manager.</summary>
    public static void BuildStorage()
    {
        GameObject storage = Make("Storage");
        Global global = storage.AddComponent<Global>();
        global.Music = storage.AddComponent<AudioSource>();
        global.Music.clip = AudioClip.Create("Menu Music", 1, 1, 44100, false);
        // InControlManager's Awake, in the InControl stub, creates the input device list;
        // TouchManager sits on the same object.
        Make("InControl").AddComponent<InControlManager>().gameObject.AddComponent<TouchManager>();
    }

    /// <summary>A player: body, colliders, range detectors, animations, sounds, shoes' particles and shoot bar.</summary>
    public static T Player<T>(string name, string tag, int pid, float x) where T : SoccerPlayer
    {
        GameObject go = Make(name, null, x, 0.6f, tag, 11);
        go.AddComponent<Rigidbody2D>().mass = 1f;
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        // A second, smaller circle set ahead of and above the body's centre by (0.6, 0.3); it
        // starts disabled, so only the radius 0.5 body collides when the scene begins.
        CircleCollider2D ballCollider = go.AddComponent<CircleCollider2D>();
        ballCollider.radius = 0.33f;
        ballCollider.offset = new Vector2(0.6f, 0.3f);
        ballCollider.enabled = false;
        Animator(go, "idle", "walk", "run", "tackle", "header", "fall", "falling", "shoot");
        Sounds(go, "Jump", "Shoot", "BallTaken", "Fallen", "Tackle", "GoldCup");
        T player = go.AddComponent<T>();
        player.PID = pid;
        player.moveSpeed = 5f;
        player.jumpForce = 600f;
        // A layer mask with only bit 9 set (512), the layer that BuildDuel gives the ground.
        player.ground = 1 << 9;
        player.particles = Make("Shoes", go).AddComponent<ParticleSystem>();
        player.ShootBar = Make("ShootBar", Make("ShootBarHolder", go)).AddComponent<RectTransform>();
        player.TakeBallRange = Detector("TakeBallRange", go, 1.2f);
        player.TackleRange = Detector("TackleRange", go, 1.5f);
        player.HeaderRange = Detector("HeaderRange", go, 1f, 0f, 1f);
        return player;
    }

    public static TriggerDetector Detector(string name, GameObject player, float radius, float x = 0f, float y = 0f)
    {
        // Detectors sit on layer 2, Unity's built-in Ignore Raycast layer, and are children of the
        // player, so they move with it.
        GameObject go = Make(name, player, x, y, "Untagged", 2);
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = true;
        return go.AddComponent<TriggerDetector>();
    }

    /// <summary>
    /// Nine more trigger circles, with radii from 1.5 to 10, all centred on the AI player.
    /// </summary>
    static void AIRanges(AIPlayer ai)
    {
        GameObject go = ai.gameObject;
        ai.DetectRange = Detector("DetectRange", go, 8f);
        ai.EvadeLobRange = Detector("EvadeLobRange", go, 2f);
        ai.PassRange = Detector("PassRange", go, 6f);
        ai.ShootCloseRange = Detector("ShootCloseRange", go, 4f);
        ai.ShootFarRange = Detector("ShootFarRange", go, 10f);
        ai.SpinRange = Detector("SpinRange", go, 1.5f);
        ai.SprintRange = Detector("SprintRange", go, 5f);
        ai.TacklePlayerRange = Detector("TacklePlayerRange", go, 1.5f);
        ai.KeepDistanceRange = Detector("KeepDistanceRange", go, 3f);
    }

    static void Solid(GameObject go, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        go.AddComponent<Rigidbody2D>().isKinematic = true;
    }

    static void BuildDuel(bool twoVsTwo)
    {
        // Storage is made only when no object of that name exists, so loading a duel again keeps
        // the Global that is already there.
        if (GameObject.Find("Storage") == null)
        {
            BuildStorage();
        }
        Make("LevelStart", null, -16f, 0f);
        Make("LevelEnd", null, 16f, 0f);
        Make("LevelTop", null, 0f, 10f);
        Make("LevelBottom", null, 0f, -1f);
        GameObject ground = Make("Ground", null, 0f, -0.5f, "Untagged", 9);
        // At 40 by 1 and centred at y -0.5, the ground spans x -20 to 20 with its top at y 0.
        Solid(ground, 40f, 1f);
        GameObject goal1 = Make("Goal1", null, -14f, 1.5f, "Goal");
        // A trigger box 2 wide and 3 high centred at (-14, 1.5), so it spans x -15 to -13 and y 0
        // to 3; Goal2 mirrors it on the right.
        Solid(goal1, 2f, 3f, true);
        GameObject goal2 = Make("Goal2", null, 14f, 1.5f, "Goal");
        Solid(goal2, 2f, 3f, true);
        // the field is enclosed: each goal has a solid back, and a wall at each end stands on it
        Solid(Make("Back", goal1, -1.25f, 0f, "Goal"), 0.5f, 3f);
        Solid(Make("Back", goal2, 1.25f, 0f, "Goal"), 0.5f, 3f);
        // Centred at y 103 with height 200, each wall spans y 3 to 203, so it rests on top of its
        // goal's back, and x -17 to -15 (Wall2: 15 to 17).
        Solid(Make("Wall1", null, -16f, 103f), 2f, 200f);
        Solid(Make("Wall2", null, 16f, 103f), 2f, 200f);

        GameObject music = Make("Music");
        Sounds(music, "Music", "Scored");

        GameObject referee = Make("Referee", null, 0f, 0.6f);
        Sounds(referee, "Referee");
        Animator(referee, "walk", "idle", "yellowcard", "redcard");
        referee.AddComponent<Referee>();

        GameObject ball = Make("Ball", null, 0f, 3f, "Ball");
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>().radius = 0.25f;
        Sounds(ball, "Bounce", "Pinch", "FenceHit");
        ball.AddComponent<SoccerBall>();

        // Humans start on the left tagged Player and AIs on the right tagged Opponent; in a
        // one-a-side game p3 and p4 stay null, so SoccerDuel gets null for Player3 and Player4.
        HumanPlayer p1 = Player<HumanPlayer>("Player1", "Player", 1, -4f);
        AIPlayer p2 = Player<AIPlayer>("Player2", "Opponent", 2, 4f);
        AIRanges(p2);
        SoccerPlayer p3 = null, p4 = null;
        if (twoVsTwo)
        {
            p3 = Player<HumanPlayer>("Player3", "Player", 3, -8f);
            p4 = Player<AIPlayer>("Player4", "Opponent", 4, 8f);
            AIRanges((AIPlayer)p4);
        }

        foreach (string button in new[] { "Header", "Airkick", "Tackle", "Evade", "TakeBall", "Spin", "Jump", "LTrigger", "RTrigger" })
        {
            Make("TouchButton " + button).AddComponent<TouchButtonControl>();
        }

        GameObject canvas = Make("Canvas");
        GameObject camera = Make("Main Camera", null, 0f, 3f, "MainCamera");
        // This replaces Make's position to set z -10; with the default rotation, a point at z 0 is
        // then 10 in front, the depth that the Camera stub's WorldToScreenPoint divides by.
        camera.transform.localPosition = new Vector3(0f, 3f, -10f);
        camera.AddComponent<Camera>();
        LevelLogic level = camera.AddComponent<LevelLogic>();
        level.GoalText = UIText("GoalText", canvas, false);
        camera.AddComponent<CameraTracker>();
        SoccerDuel duel = camera.AddComponent<SoccerDuel>();
        duel.Player1 = p1.gameObject;
        duel.Player2 = p2.gameObject;
        duel.Player3 = p3 == null ? null : p3.gameObject;
        duel.Player4 = p4 == null ? null : p4.gameObject;
        duel.Ball = ball;
        duel.Music = music;
        // Score, Clock, PauseText and SpaceToStart start shown, while the scored texts, Ready, Go
        // and GameOver start hidden; Program turns which of GameOver, SpaceToStart, Go and Ready
        // is active into the state it prints.
        duel.Score = UIText("Score", canvas);
        duel.Clock = UIText("Clock", canvas);
        duel.PauseText = UIText("PauseText", canvas);
        duel.Scored1 = UIText("Scored1", canvas, false).gameObject;
        duel.Scored2 = UIText("Scored2", canvas, false).gameObject;
        duel.Ready = UIText("Ready", canvas, false).gameObject;
        duel.Go = UIText("Go", canvas, false).gameObject;
        duel.GameOver = UIText("GameOver", canvas, false).gameObject;
        duel.SpaceToStart = UIText("SpaceToStart", canvas).gameObject;
    }
}
