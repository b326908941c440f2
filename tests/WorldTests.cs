/*
 * Builds a small scene for each test and checks how pickups, ball and bomb containers, breakable
 * blocks, hazards, water and moving scenery behave as the host advances time. Templates that the
 * game clones go under the inactive holder made in the constructor, so only their clones act.
 * Build wraps Host.Build, so objects made in its callback all exist before any wakes. Objects made
 * after a build are added to the running scene one by one, and the tests set their fields before
 * the next frame. Hold, Pick and Throw bundle the common key, pickup and ball moves, and each ends
 * by running the host.
 */
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;
using static DuelScene;

// Pickups and containers, hazards and moving scenery, each in a small scene of its own.
public class WorldTests : GameTest
{
    /// <summary>Templates sit under an inactive holder: like prefabs they neither run nor are found, and their clones are active.</summary>
    readonly GameObject prefabs;

    public WorldTests()
    {
        prefabs = Make("Prefabs");
        // The holder is deactivated before any template is placed under it.
        prefabs.SetActive(false);
    }

    /// <summary>Makes objects as a scene load does (Awake once all exist).</summary>
    static T Build<T>(System.Func<T> build)
    {
        // The result is caught in a local because Host.Build takes a callback with no return
        // value. Tuples let one build return several objects.
        T made = default(T);
        Host.Build(() => made = build());
        return made;
    }

    /// <summary>A level with ground, edges, music, touch buttons, camera and player 1 at x.</summary>
    static HumanPlayer Level(float x = 0f)
    {
        // Storage is built only if absent, as the croissant test reloads this level repeatedly.
        if (GameObject.Find("Storage") == null)
        {
            BuildStorage();
        }
        // Bounds here span x -20 to 20 and y -1 to 10.
        Make("LevelStart", null, -20f);
        Make("LevelEnd", null, 20f);
        Make("LevelTop", null, 0f, 10f);
        Make("LevelBottom", null, 0f, -1f);
        // The ground is a 40 by 1 kinematic box on layer 9 centred at y -0.5, so its top is at y
        // 0, where players and balls come to rest.
        BoxCollider2D ground = Body<BoxCollider2D>("Ground", 0f, -0.5f);
        ground.gameObject.layer = 9;
        ground.size = new Vector2(40f, 1f);
        Sounds(Make("Music"), "Music", "Scored");
        foreach (string b in new[] { "Header", "Airkick", "Tackle", "Evade", "TakeBall", "Spin", "Jump", "LTrigger", "RTrigger" })
        {
            Make("TouchButton " + b).AddComponent<TouchButtonControl>();
        }
        GameObject cam = Make("Main Camera", null, 0f, 3f, "MainCamera");
        cam.transform.position = new Vector3(0f, 3f, -10f);
        cam.AddComponent<Camera>();
        cam.AddComponent<LevelLogic>().GoalText = UIText("GoalText", Make("Canvas"), false);
        cam.AddComponent<CameraTracker>();
        // The human player is named and tagged Player, is number 1, and stands at the given x.
        return Player<HumanPlayer>("Player", "Player", 1, x);
    }

    /// <summary>
    /// Adds a box collider, a trigger when asked as for pickups, water and pipes, then the
    /// component T, which is returned. The tag lets pickups be told apart.
    /// </summary>
    static T Box<T>(string name, float x, float y, string tag = "Untagged", bool trigger = false) where T : Component
    {
        GameObject go = Make(name, null, x, y, tag);
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Gives a kinematic body first, so the object is moved only by code, then adds T.
    /// </summary>
    static T Body<T>(string name, float x, float y) where T : Component
    {
        GameObject go = Make(name, null, x, y);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A dynamic ball of radius 0.25 with its sounds. Its particles field is filled with a
    /// ParticleSystem on the same object.
    /// </summary>
    static SoccerBall Ball(float x, float y, GameObject parent = null)
    {
        GameObject go = Make("Ball", parent, x, y, "Ball");
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 0.25f;
        Sounds(go, "Bounce", "Pinch", "FenceHit");
        SoccerBall ball = go.AddComponent<SoccerBall>();
        ball.particles = go.AddComponent<ParticleSystem>();
        return ball;
    }

    /// <summary>A ball or bomb container at (0, y), its colliders off as BallContainer expects.</summary>
    static PunchUp Container<T>(GameObject contains, float y, GameObject parent = null) where T : Component
    {
        GameObject go = Make(typeof(T).Name, parent, 0f, y);
        // Two colliders start disabled and are handed to the container by reflection. GetField
        // finds only public fields, so T must declare public collider1, collider2 and Particles,
        // or SetValue is called on null and throws.
        BoxCollider2D c1 = go.AddComponent<BoxCollider2D>(), c2 = go.AddComponent<BoxCollider2D>();
        c1.enabled = c2.enabled = false;
        Animator(go, "open", "closed");
        Sounds(go, "NewBall");
        PunchUp punch = go.AddComponent<PunchUp>();
        // The punch moves 0.3 units over 0.3 s. The template it releases comes from contains.
        punch.distance = punch.duration = 0.3f;
        punch.contains = contains;
        T container = go.AddComponent<T>();
        typeof(T).GetField("collider1").SetValue(container, c1);
        typeof(T).GetField("collider2").SetValue(container, c2);
        typeof(T).GetField("Particles").SetValue(container, go.AddComponent<ParticleSystem>());
        return punch;
    }

    /// <summary>
    /// Makes a child that starts hidden, for cracked and broken looks and for fire that appears
    /// later.
    /// </summary>
    static GameObject Off(string name, GameObject parent)
    {
        GameObject go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The key stays down for the whole run and is released only after it.
    /// </summary>
    static void Hold(KeyCode key, float seconds)
    {
        Host.Press(key);
        Host.Run(seconds);
        Host.Release(key);
    }

    /// <summary>
    /// Drops a trigger pickup, tagged with its kind, right on the player. The 0.05 s run lets the
    /// trigger register before the test goes on.
    /// </summary>
    static void Pick(HumanPlayer player, string tag)
    {
        Box<Pickup>(tag, player.transform.position.x, player.transform.position.y, tag, true);
        Host.Run(0.05f);
    }

    /// <summary>
    /// Reads the idle colour of the named touch button. The tests expect yellow on the button a
    /// powerup changes.
    /// </summary>
    static Color IdleColor(string button)
    {
        return GameObject.Find("TouchButton " + button).GetComponent<TouchButtonControl>().button.IdleColor;
    }

    /// <summary>
    /// Moves the ball and sets its velocity directly, then runs 0.2 s for the hit to happen.
    /// </summary>
    static void Throw(Rigidbody2D ball, float x, float y, float vx, float vy)
    {
        ball.transform.position = new Vector3(x, y, 0f);
        ball.velocity = new Vector2(vx, vy);
        Host.Run(0.2f);
    }

    [Fact]
    public void EnoughCupsDropABallContainerThatLandsGivesABallWhenPunchedAndRefillsWhenTheBallIsLost()
    {
        // The container template and the ball it holds both sit under the inactive holder.
        var (player, template) = Build(() => (Level(), Container<BallContainer>(Ball(0f, 0f, prefabs).gameObject, 0f, prefabs)));
        // Two cups are needed for a ball, and the container clone comes from the template.
        player.numberOfCupsForBall = 2;
        player.Container = template.gameObject;
        template.GetComponent<BallContainer>().landTime = 1f;
        Transform spawn = Make("Spawn", null, 1.5f, 3f).transform;
        // The chained assignment gives both cups, at x 0 and x 1.5, the same spawn point at (1.5,
        // 3).
        Box<Pickup>("Cup", 0f, 0.6f, "Cup", true).ResultSpawnLocation = Box<Pickup>("Cup", 1.5f, 0.6f, "Cup", true).ResultSpawnLocation = spawn;
        // Picking up the cup under the player is not enough, so no container exists yet.
        Host.Run(0.05f);
        Assert.Null(Find<BallContainer>());
        // Walking right reaches the second cup. A container then appears high above the level at y
        // over 9, and every pickup is gone.
        Hold(KeyCode.RightArrow, 0.2f);
        BallContainer container = Find<BallContainer>();
        PunchUp punch = container.GetComponent<PunchUp>();
        Assert.Empty(Object.FindObjectsOfType<Pickup>());
        Assert.True(container.transform.position.y > 9f);
        // After 1.1 s, past its landTime of 1 s, the container sits exactly on the spawn point,
        // filled and with collider1 on.
        Host.Run(1.1f);
        Assert.True(container.transform.position == spawn.position && punch.Filled && container.collider1.enabled);
        Assert.Null(Find<SoccerBall>());
        // A half-second jump punches the container from below. It releases a ball, empties, and
        // turns collider1 off.
        Hold(KeyCode.UpArrow, 0.5f);
        SoccerBall ball = Find<SoccerBall>();
        Assert.True(ball && !punch.Filled && !container.collider1.enabled);
        // Vanish refills the container at once and counts one refill, with no frame step needed.
        ball.Vanish();
        Assert.True(punch.Filled && container.collider1.enabled && Global.NumberOfRefills == 1);
    }

    [Fact]
    public void BombFromAFilledContainerBlowsUpToughBlocksInItsRadiusAfterItsFuseAndRefillsIt()
    {
        PunchUp punch = Build(() =>
        {
            Level();
            // The bomb template sits under the inactive holder, and the container stands at (0,
            // 3).
            return Container<BombContainer>(Make("Bomb", prefabs), 3f);
        });
        // Bomb is added after the build, still to the inactive template, so only clones will run
        // it.
        punch.contains.AddComponent<Bomb>();
        // The near block is 1.5 across from the container and the far one is 5 across. Only the
        // near one must fall in the blast.
        ToughBlock near = Box<ToughBlock>("Block", 1.5f, 2f), far = Box<ToughBlock>("Block", 5f, 2f);
        BombContainer container = punch.GetComponent<BombContainer>();
        // One frame is enough for the container to fill itself.
        Host.Step(Program.FrameTime);
        Assert.True(punch.Filled && container.collider1.enabled);
        Hold(KeyCode.UpArrow, 0.5f);
        Bomb bomb = Find<Bomb>();
        Assert.True(bomb.Container == punch && !punch.Filled && !container.collider1.enabled);
        // 2.5 s after the punch, the bomb and the near block are both still there. By 3 s both are
        // gone, the far block remains and the container has refilled.
        Host.Run(2.5f);
        Assert.True(bomb && near);
        Host.Run(0.5f);
        Assert.True(!bomb && !near && far && punch.Filled && container.collider1.enabled && Global.NumberOfRefills == 1);
    }

    [Fact]
    public void GlovesKeepTheBallOnJumpsAndGoldWingedAndDashShoesPowerShotsJumpsAndSprints()
    {
        var (player, ball) = Build(() => (Level(), Ball(0.7f, 0.6f)));
        // In 0.2 s the player takes the ball lying 0.7 to its right.
        Host.Run(0.2f);
        Assert.Same(ball, player.Ball);
        // With gloves the jump button turns yellow, and a jump keeps the ball.
        Pick(player, "Gloves");
        Assert.Equal(Color.yellow, IdleColor("Jump"));
        Hold(KeyCode.UpArrow, 0.3f);
        Assert.Same(ball, player.Ball);
        // Two seconds let the player land before the next pickup.
        Host.Run(2f);

        Pick(player, "GoldShoes");
        Assert.Equal(Color.yellow, IdleColor("RTrigger"));
        // Holding Period for 1.6 s and then releasing sends the ball off at over 55 units a
        // second.
        Hold(KeyCode.Period, 1.6f);
        Host.Run(0.1f);
        Assert.True(player.Ball == null && ball.GetComponent<Rigidbody2D>().velocity.magnitude > 55f);

        Pick(player, "WingedShoes");
        // Picking up one kind of shoe clears the previous kind.
        Assert.True(player.WingedShoes && !player.GoldShoes);
        Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
        // A short jump, then after 1.3 s the player is falling. A second press then gives an
        // upward speed above 9 while in the air.
        Hold(KeyCode.UpArrow, 0.1f);
        Host.Run(1.3f);
        Assert.True(rb.velocity.y < 0f);
        Hold(KeyCode.UpArrow, 0.1f);
        Assert.True(rb.velocity.y > 9f);
        Host.Run(3f);

        Pick(player, "DashShoes");
        Assert.True(player.DashShoes && !player.WingedShoes && IdleColor("LTrigger") == Color.yellow);
        // A dash sets velocity to exactly (20, 0) and turns gravity off. Half a second later
        // gravity is back at 1, and the player has passed x 9.
        Hold(KeyCode.Comma, 0.1f);
        Assert.True(rb.velocity == new Vector2(20f, 0f) && rb.gravityScale == 0f);
        Host.Run(0.5f);
        Assert.True(rb.gravityScale == 1f && player.transform.position.x > 9f);
    }

    [Fact]
    public void CroissantIsStoredUnderItsLevelStaysGoneOnReplayAndCountsForItsAreasAchievement()
    {
        Global.CurrentLevel = 8;
        // Replacing BuildScene makes every load build the level plus croissants with id 1 at x
        // -1.5 and id 2 at x 1.5, that is 3 × id - 4.5.
        Host.BuildScene = name =>
        {
            Level();
            for (int id = 1; id < 3; id++)
            {
                Box<Pickup>("Croissant", 3f * id - 4.5f, 0.6f, "Croissant", true).gameObject.AddComponent<Croissant>().LevelCroissantID = id;
            }
        };
        // The level is loaded twice. On the second load the collected croissant stays gone, so the
        // count for level 8 stays 1 and the same single CroissantGone entry is set.
        for (int i = 0; i < 2; i++)
        {
            Load("Level 8");
            // Walking right from x 0 collects only id 2, leaving id 1 as the one croissant in the
            // scene.
            Hold(KeyCode.RightArrow, 0.2f);
            Assert.True(Global.Storage.Croissants.Sum() == 1 && Global.Storage.Croissants[8] == 1);
            Assert.Equal(new[] { 26 }, Enumerable.Range(0, 105).Where(n => Global.Storage.CroissantGone[n]));
            Assert.Equal(1, Object.FindObjectsOfType<Croissant>().Single().LevelCroissantID);
        }
        Assert.Equal(1 / 0.21, Achievements.PerfectArea2.Progress);
        // The CroissantGone flags are saved as XML booleans in the pref.
        Assert.Contains("<boolean>true</boolean>", PlayerPrefs.GetString("Storage"));
        // GotCroissant with a level set adds a croissant to that level's area. Resetting
        // CurrentLevel to 0 afterwards leaves no level current.
        foreach (int level in new[] { 7, 15 })
        {
            Global.CurrentLevel = level;
            Find<HumanPlayer>().GotCroissant(0);
        }
        Global.CurrentLevel = 0;
        // Each area achievement counts only its own croissants, while the overall one counts all
        // three collected.
        Assert.Equal(new[] { 1 / 0.21, 1 / 0.24, 3 / 1.02 }, new[] { Achievements.PerfectArea1.Progress, Achievements.PerfectArea3.Progress, Achievements.PerfectCroissants.Progress });
    }

    [Fact]
    public void RandomPowerupSpawnsAfter15SecondsAndAgain25SecondsAfterItsPickupIsGone()
    {
        // The spawner is added straight to an empty scene; no level is needed.
        RandomPowerup spawner = Make("Spawner", null, 3f, 1f).AddComponent<RandomPowerup>();
        // Each template is tagged with its own name under the inactive holder, so no pickup exists
        // until one is cloned.
        spawner.Powerups = new[] { "Gloves", "WingedShoes", "GoldShoes" }.Select(t => Make(t, prefabs, 0f, 0f, t).AddComponent<Pickup>().gameObject).ToArray();
        // With 0.1 s frames, no pickup exists at 14.9 s, and exactly one exists at the spawner's
        // position by 25.1 s.
        Host.Run(14.9f, 0.1f);
        Assert.Empty(Object.FindObjectsOfType<Pickup>());
        Host.Run(10.2f, 0.1f);
        Pickup pickup = Assert.Single(Object.FindObjectsOfType<Pickup>());
        Assert.True(pickup.transform.position == spawner.transform.position);
        // Once the pickup is destroyed, none exists 24.9 s later, and a new one appears within the
        // next 0.2 s.
        Object.Destroy(pickup.gameObject);
        Host.Run(24.9f, 0.1f);
        Assert.Empty(Object.FindObjectsOfType<Pickup>());
        Host.Run(0.2f, 0.1f);
        Assert.Single(Object.FindObjectsOfType<Pickup>());
    }

    [Fact]
    public void BallCracksBricksAndGlassThenBreaksThemAndCracksNeighboursAndOnlyAFastHitBreaksToughBlocks()
    {
        // The player stands at -6, away from the blocks.
        Host.Build(() => Level(-6f));
        Rigidbody2D ball = Make("Ball", null, 0f, 9f, "Ball").AddComponent<Rigidbody2D>();
        // Zero gravity makes the ball fly straight at the speed Throw gives it.
        ball.gravityScale = 0f;
        ball.gameObject.AddComponent<CircleCollider2D>().radius = 0.25f;
        BreakableBricks[] bricks = new BreakableBricks[2];
        GlassBlock[] glass = new GlassBlock[2];
        for (int i = 0; i < 2; i++)
        {
            // Bricks sit at x 0 and 1, y 5. Each shows Intact, with Cracked and Broken children
            // hidden.
            BreakableBricks b = bricks[i] = Box<BreakableBricks>("Brick", i, 5f);
            Sounds(b.gameObject, "BrickBreak");
            b.Intact = Make("Intact", b.gameObject);
            b.Cracked = new[] { Off("Cracked", b.gameObject) };
            b.Broken = new[] { Off("Broken", b.gameObject) };
            // Glass blocks sit at x -3 and -2, y 0.5.
            GlassBlock g = glass[i] = Box<GlassBlock>("Glass", i - 3f, 0.5f);
            g.gameObject.AddComponent<SpriteRenderer>();
            Sounds(g.gameObject, "GlassHit", "GlassBreak");
            g.particles = g.gameObject.AddComponent<ParticleSystem>();
        }
        ToughBlock tough = Box<ToughBlock>("Tough", 6f, 5f);
        // The tough block is 4 by 4, centred at (6, 5), so it covers x 4 to 8.
        tough.GetComponent<BoxCollider2D>().size = new Vector2(4f, 4f);

        // The first upward hit cracks brick 0 only. The second breaks it, disables its collider,
        // and cracks brick 1 next to it.
        Throw(ball, 0f, 3.5f, 0f, 10f);
        Assert.True(bricks[0].Cracked[0].activeSelf && !bricks[0].Intact.activeSelf && bricks[1].Intact.activeSelf);
        Throw(ball, 0f, 3.5f, 0f, 10f);
        Assert.True(bricks[0].Broken[0].activeSelf && !bricks[0].GetComponent<Collider2D>().enabled && bricks[1].Cracked[0].activeSelf);

        SpriteRenderer[] looks = glass.Select(g => g.GetComponent<SpriteRenderer>()).ToArray();
        // A glass hit from above fades block 0's alpha below 0.5, while block 1 keeps 0.95. A
        // second hit hides block 0, turns off its collider and fades block 1.
        Throw(ball, -3f, 2f, 0f, -10f);
        Assert.True(looks[0].color.a < 0.5f && looks[1].color.a == 0.95f);
        Throw(ball, -3f, 2f, 0f, -10f);
        Assert.True(!looks[0].enabled && !glass[0].GetComponent<Collider2D>().enabled && looks[1].color.a < 0.5f);
        // The ball is parked out of the way at (0, 9) with no speed.
        Throw(ball, 0f, 9f, 0f, 0f);
        Host.Run(2f);
        // After the player walks right, glass block 0 has been destroyed and block 1's collider is
        // off.
        Hold(KeyCode.RightArrow, 1f);
        Assert.True(glass[0] == null && !glass[1].GetComponent<Collider2D>().enabled);

        // A hit at 60 leaves the tough block standing, and a hit at 80 destroys it.
        Throw(ball, 2f, 5f, 60f, 0f);
        Assert.True(tough);
        Throw(ball, 2f, 5f, 80f, 0f);
        Assert.True(tough == null);
    }

    [Fact]
    public void FallingRockKillsThePlayerBelowStopOnFloorHaltsOnGroundButNotOnBricksAndFlammablesBurnAway()
    {
        HumanPlayer player = Build(() => Level());
        Rigidbody2D rock = Box<Rigidbody2D>("Rock", 0f, 6f);
        rock.isKinematic = true;
        // The trigger zone is 1 wide and 10 high with offset -5, covering x -0.5 to 0.5 and y -4
        // to 6, so it reaches down to the player at x 0.
        BoxCollider2D zone = rock.gameObject.AddComponent<BoxCollider2D>();
        zone.isTrigger = true;
        zone.size = new Vector2(1f, 10f);
        zone.offset = new Vector2(0f, -5f);
        Sounds(rock.gameObject, "RockLoose", "RockFall");
        rock.gameObject.AddComponent<FallingRocks>();
        // The brick is tagged Brick and sits on layer 9 like the ground.
        Make("Brick", null, 5f, 1f, "Brick", 9).AddComponent<BoxCollider2D>();
        Rigidbody2D onGround = Box<Rigidbody2D>("Crate", 3f, 3f), onBrick = Box<Rigidbody2D>("Crate", 5f, 3f);
        // Both crates use the mask for layer 9, which holds both the ground and the brick, yet
        // only the crate over the ground halts.
        onGround.gameObject.AddComponent<StopOnFloor>().Ground = onBrick.gameObject.AddComponent<StopOnFloor>().Ground = 1 << 9;
        Flammable hay = Box<Flammable>("Hay", -12f, 0.5f);
        hay.Fire = Off("Fire", hay.gameObject);
        // One frame runs before the checkpoint is set at (-5, 0.5), where the player comes back
        // after dying.
        Host.Step(Program.FrameTime);
        player.LastCheckpoint = new Vector3(-5f, 0.5f, 0f);
        // A first Inflame shows the fire. After 1.2 s the rock has killed the player, input is
        // off, and the crate over the ground is frozen with its collider off.
        hay.Inflame();
        Assert.True(hay.Fire.activeSelf);
        Host.Run(1.2f);
        Assert.True(Global.NumberOfDeaths == 1 && !player.AcceptInput);
        Assert.True(onGround.isKinematic && onGround.velocity == Vector2.zero && !onGround.GetComponent<Collider2D>().enabled);
        Assert.True(!onBrick.isKinematic && onBrick.GetComponent<Collider2D>().enabled);
        // A second Inflame, then 2 s later the hay is destroyed, the rock is kinematic again, and
        // the player accepts input after respawning.
        hay.Inflame();
        Host.Run(2f);
        Assert.True(hay == null && rock.isKinematic && player.AcceptInput);
    }

    [Fact]
    public void SharkEatsTheBallInTheWaterAPlayerWalkingInDiesAndACrateFloats()
    {
        Water water = Build(() =>
        {
            Level(-4f);
            // The water trigger has no linked waters. The shark waits below it at (5, -1).
            Water w = Box<Water>("Water", 5f, 0.5f, "Untagged", true);
            w.LinkedWater = new Water[0];
            w.Shark = Make("Shark", null, 5f, -1f);
            Animator(w.Shark, "idle", "eat");
            return w;
        });
        // A 4 by 2 box centred at (5, 0.5) spans x 3 to 7, matching the checked MinX of 3 and
        // Width of 4.
        water.GetComponent<BoxCollider2D>().size = new Vector2(4f, 2f);
        Sounds(water.gameObject, "BigSplash", "SmallSplash");
        water.particles = Body<ParticleSystem>("Splash", 0f, 0f);
        SoccerBall ball = Ball(4f, 1f);
        // The crate on layer 10 floats. Its resting height is checked later as between 1 and 1.3.
        Rigidbody2D crate = Box<Rigidbody2D>("Crate", 6f, 3f);
        crate.gameObject.layer = 10;
        crate.gameObject.AddComponent<Floating>();
        // a float in the water's trigger but wholly above the waterline (1.3) gets no lift
        GameObject buoyObject = Make("Buoy", null, 4.7f, 1.6f);
        buoyObject.AddComponent<CircleCollider2D>().radius = 0.25f;
        // The buoy's body comes from Floating's rb. Its gravity is off, so any vertical speed
        // could only come from lift.
        Rigidbody2D buoy = buoyObject.AddComponent<Floating>().rb;
        buoy.gravityScale = 0f;
        // After 0.7 s the ball is in this water, the shark is rising, and the buoy has no lift.
        Host.Run(0.7f);
        Assert.True(ball.InWater == water && water.Shark.transform.position.y > -1f);
        Assert.True(water.WaterBody.MinX == 3f && water.WaterBody.Width == 4f && buoy.velocity.y == 0f);
        Host.Run(0.5f);
        // the shark has bitten and sinks back, then idles at its start
        Assert.True(water.Shark.transform.position.y > -1f && !ball.GetComponent<Collider2D>().enabled);
        // After 1.5 s more the ball is gone, and the shark is back at (5, -1) playing idle.
        Host.Run(1.5f);
        Assert.True(ball == null && water.Shark.transform.position == new Vector3(5f, -1f, 0f));
        Assert.True(water.Shark.GetComponent<SimpleSpriteAnimator>().Playing("idle"));
        // a ball that leaves the water and comes back waits the whole second again
        SoccerBall next = Ball(4f, 1f);
        // The ball spends 0.9 s in the water, 0.1 s out, then 0.5 s back in. That is under a
        // second since it re-entered, so it is not yet eaten.
        Host.Run(0.9f);
        next.transform.position = new Vector3(0f, 5f, 0f);
        Host.Run(0.1f);
        next.transform.position = new Vector3(4f, 1f, 0f);
        Host.Run(0.5f);
        Assert.True(next.InWater == water && next.GetComponent<Collider2D>().enabled);
        Assert.InRange(crate.transform.position.y, 1f, 1.3f);
        // Walking right from x -4 for 1.5 s takes the player into the water, counting one death.
        Hold(KeyCode.RightArrow, 1.5f);
        Assert.Equal(1, Global.NumberOfDeaths);
        // The centroid of the triangle (0,0), (3,0), (0,3) is the mean of its corners, (1, 1).
        Assert.True(Centroid.ForPolygon(out float area, Vector2.zero, new Vector2(3f, 0f), new Vector2(0f, 3f)) == new Vector2(1f, 1f));
    }

    [Fact]
    public void LawnmowerDrivesAtABallEatsItAndReturnsAndAPipeSendsABallIntoACannonThatShootsIt()
    {
        var (mower, cannon) = Build(() =>
        {
            // The player starts far off at -15, out of the mower's way.
            Level(-15f);
            Lawnmower m = Box<Lawnmower>("Mower", 0f, 0.5f);
            Animator(m.gameObject, "idle", "aggro", "bite");
            Sounds(m.gameObject, "Lawnmower");
            // The sight detector is a child of the mower. The ball at -3 is what sets it driving.
            Detector("Sight", m.gameObject, 4f);
            Cannon c = Box<Cannon>("Cannon", 12f, 5f, "Untagged", true);
            Sounds(c.gameObject, "Boom");
            return (m, c);
        });
        mower.DriveSpeed = 4f;
        mower.Endpoint = Make("End", null, -8f).transform;
        SoccerBall eaten = Ball(-3f, 0.25f);
        // The second ball falls from (8, 4) into the pipe trigger at (8, 1), which sends it to the
        // cannon.
        Rigidbody2D shot = Ball(8f, 4f).GetComponent<Rigidbody2D>();
        PipeTeleporter pipe = Box<PipeTeleporter>("Pipe", 8f, 1f, "Untagged", true);
        Sounds(pipe.gameObject, "PipeThrough");
        pipe.TeleportBall = true;
        pipe.teleportTo = cannon.transform;
        cannon.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        // A -45° rotation aims the 0.5 by 0.5 cannon trigger at a diagonal, and the shot leaves up
        // and to the right.
        cannon.transform.rotation = Quaternion.Euler(0f, 0f, -45f);
        // After 0.1 s the mower is driving left, not yet heading back.
        Host.Run(0.1f);
        Assert.True(mower.Driving && !mower.Back && mower.transform.position.x < 0f);
        // By 0.6 s it has bitten the ball, whose collider is off, and is heading back.
        Host.Run(0.5f);
        Assert.True(mower.Back && !eaten.GetComponent<Collider2D>().enabled);
        Host.Run(0.2f);
        // a collider with no body of its own entering while the ball waits in the cannon changes nothing
        Make("Stick", Body<Rigidbody2D>("Holder", 12f, 5f).gameObject).AddComponent<BoxCollider2D>();
        // After the last second the mower is parked exactly at x 0, the eaten ball is destroyed,
        // and the shot ball has flown past x 20 and y 10.
        Host.Run(1f);
        Assert.True(!mower.Driving && mower.transform.position.x == 0f && eaten == null);
        Assert.Equal(35.36f, shot.velocity.x, 2);
        Assert.True(shot.transform.position.x > 20f && shot.transform.position.y > 10f);
    }

    [Fact]
    public void EagleFliesToAndFroSpittingAtItsRateAndParrotFlitsAtFixedSpeedNearItsAnchor()
    {
        Host.Build(() => Level(-15f));
        // The eagle flies from (0, 6) to (4, 6) in Duration 2 s, then turns back.
        EagleSpitting eagle = Make("Eagle", null, 0f, 6f).AddComponent<EagleSpitting>();
        Sounds(eagle.gameObject, "Spit");
        eagle.End = Make("EagleEnd", null, 4f, 6f).transform;
        eagle.Duration = 2f;
        eagle.SpitsPerSecond = 1.5f;
        eagle.SpitVelocity = 3f;
        // The spit template is a bare body under the inactive holder, and clones are named
        // "Spit(Clone)".
        eagle.SpitObject = Make("Spit", prefabs).AddComponent<Rigidbody2D>().gameObject;
        Rigidbody2D parrot = Make("Parrot", null, 0f, 3f).AddComponent<Rigidbody2D>();
        parrot.gravityScale = 0f;
        parrot.gameObject.AddComponent<Parrot>().Range = new Vector2(2f, 1f);
        // A fixed seed keeps the parrot's random flight the same on each run.
        Random.InitState(3);
        // 20 frames a second: the eagle takes its Duration over the path, and spits every 1/1.5 s from the start
        Host.Run(1.4f, 0.05f);
        // At 1.4 s the path is 1.4 / 2 of the way to x 4, that is 2.8, and two spits exist.
        Assert.InRange(eagle.transform.position.x, 2.7f, 2.9f);
        Assert.True(eagle.transform.localScale.x == 1f);
        Assert.Equal(2, Object.FindObjectsOfType<Rigidbody2D>().Count(b => b.name == "Spit(Clone)"));
        // By 2.75 s the eagle turned at the end 0.75 s ago and is back to about 4 - 1.5 = 2.5.
        // Four spits exist, one of them moving the other way.
        Host.Run(1.35f, 0.05f);
        Assert.InRange(eagle.transform.position.x, 2.5f, 2.75f);
        Assert.Equal(new[] { -6f, 6f, 6f, 6f }, Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.name == "Spit(Clone)").Select(b => (float)System.Math.Round(b.velocity.x)).OrderBy(v => v));
        // Over 100 steps the parrot always moves at speed 5 and stays near its start at (0, 3).
        for (int i = 0; i < 100; i++)
        {
            Host.Run(0.2f, 0.1f);
            Assert.Equal(5f, parrot.velocity.magnitude, 3);
            Assert.True(Mathf.Abs(parrot.transform.position.x) < 7f && Mathf.Abs(parrot.transform.position.y - 3f) < 6f);
        }
    }

    [Fact]
    public void ButtonsFireTheirSlidesAndRotatorsOnceUnlessFlipFlopWhileAPlatformCarriesThePlayer()
    {
        HumanPlayer player = Build(() => Level());
        MovingPlatform platform = Body<MovingPlatform>("Platform", 0f, 0f);
        platform.gameObject.layer = 9;
        // On layer 9 the 2 by 0.4 platform carries the player standing on it from x 0 to 4 in 1 s,
        // starting after its 0.5 s delay.
        platform.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.4f);
        platform.start = Make("From").transform;
        platform.end = Make("To", null, 4f).transform;
        platform.duration = 1f;
        platform.Delay = 0.5f;
        // This ball falls onto the button at x -5, pressing it down by 0.2 to y 0.05.
        Ball(-5f, 3f);
        TriggerButton button = Box<TriggerButton>("Button", -5f, 0.25f), flip = Make("Flip").AddComponent<TriggerButton>();
        button.Down = new Vector3(0f, -0.2f, 0f);
        flip.FlipFlop = true;
        // The gate rises 3 and ping-pongs back after 1 s. The door rises 1, and the lift moves
        // between its two points.
        Slide gate = Body<Slide>("Gate", -8f, 1f), door = Body<Slide>("Door", -9f, 0f);
        gate.Displacement = new Vector3(0f, 3f, 0f);
        door.Displacement = Vector3.up;
        gate.PingPong = true;
        gate.Delay = 1f;
        MultiSlide lift = Body<MultiSlide>("Lift", -10f, 4f);
        gate.Speed = door.Speed = lift.Speed = 4f;
        lift.Points = new[] { Make("Bottom", null, -10f).transform, Make("Top", null, -10f, 4f).transform };
        // The lift starts at point 1, the top. Reversing it sends it down to point 0 at y 0.
        lift.CurrentPoint = 1;
        Rotator wheel = Make("Wheel").AddComponent<Rotator>();
        wheel.rotates = false;
        wheel.rotationSpeed = 90f;
        // The wheel does not turn until started, then stops at 90°.
        wheel.StopOnEnd = true;
        wheel.EndAngle = 90f;
        button.sliders = new[] { gate };
        flip.sliders = new Slide[] { door, lift };
        button.reverses = new[] { lift };
        flip.reverses = new MultiSlide[0];
        button.startRotation = new[] { wheel };
        button.changeRotations = flip.changeRotations = flip.startRotation = new Rotator[0];
        // After 1.2 s the platform and player are at x 4, the gate is up at 4, the lift is down at
        // point 0, and the button is pressed.
        Host.Run(1.2f);
        Assert.Equal(4f, platform.transform.position.x, 3);
        Assert.Equal(4f, player.transform.position.x, 1);
        Assert.Equal(0.05f, button.transform.position.y, 3);
        Assert.True(gate.transform.position.y == 4f && lift.transform.position.y == 0f && lift.CurrentPoint == 0);
        // After another 1.2 s the platform is heading back, the button is up again, the gate is
        // back at 1, and the wheel has stopped near 90°.
        Host.Run(1.2f);
        Assert.InRange(platform.transform.position.x, 0.1f, 3.9f);
        Assert.True(button.transform.position.y == 0.25f && gate.transform.position.y == 1f && !wheel.rotates);
        Assert.InRange(wheel.transform.localEulerAngles.z, 90f, 92f);
        // Pressing both buttons twice leaves the gate at 1, because the plain button fires only
        // once. The flip-flop moves the door up to 1, then back to 0.
        for (int i = 0; i < 2; i++)
        {
            button.SendMessage("ButtonPressed");
            flip.SendMessage("ButtonPressed");
            Host.Run(1.1f);
            Assert.True(gate.transform.position.y == 1f && door.transform.position.y == 1f - i);
            Assert.True(lift.transform.position.y == 4f && lift.CurrentPoint == 1);
        }
    }

    [Fact]
    public void CloudsWrapAroundTheLevelChampionsHopAndTitlesTwirlAndZoomIntoPlace()
    {
        TwirlIn twirl = Build(() =>
        {
            TwirlIn t = Make("Title").AddComponent<TwirlIn>();
            Make("Letter", t.gameObject);
            // The title starts 5 up with its letter hidden, then twirls to the origin after its
            // 0.5 s delay.
            t.Delay = 0.5f;
            t.StartTranslation = new Vector3(0f, 5f, 0f);
            return t;
        });
        CloudDrift cloud = Make("Cloud", null, 14f, 5f).AddComponent<CloudDrift>();
        cloud.DriftSpeed = 4f;
        // The cloud drifts at 4 per second and wraps within the level markers at -10 and 10.
        cloud.LevelStart = Make("LevelStart", null, -10f).transform;
        cloud.LevelEnd = Make("LevelEnd", null, 10f).transform;
        Transform champion = Make("Champion", null, 0f, 1f).AddComponent<ChampionWave>().transform;
        ObjectZoomer zoomer = Make("Logo", null, 1f, 1f).AddComponent<ObjectZoomer>();
        zoomer.Positions = new[] { new Vector3(5f, 5f, 0f) };
        zoomer.Scales = new[] { new Vector3(2f, 2f, 2f) };
        Host.Step(Program.FrameTime);
        Assert.True(twirl.transform.position.y == 5f && !twirl.transform.GetChild(0).gameObject.activeSelf);
        // ZoomTo(0) moves the logo to position 0 and scale 0 of its lists, that is (5, 5, 0) at
        // scale 2.
        zoomer.ZoomTo(0);
        float top = 0f;
        // Over 100 frames the champion hops between y 1 and 2 and peaks above 1.9.
        for (int i = 0; i < 100; i++)
        {
            Host.Step(Program.FrameTime);
            Assert.InRange(champion.position.y, 1f, 2f);
            top = Mathf.Max(top, champion.position.y);
        }
        Assert.True(top > 1.9f);
        // The cloud, which started at 14, has wrapped round to between -15 and -5.
        Assert.InRange(cloud.transform.position.x, -15f, -5f);
        Assert.True(twirl.transform.position == Vector3.zero && twirl.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(zoomer.transform.position == new Vector3(5f, 5f, 0f) && zoomer.transform.localScale == new Vector3(2f, 2f, 2f));
        // Both easing curves map 0 to 0 and 1 to 1, and Cubic maps 0.5 to 0.5.
        Assert.Equal(new[] { 0f, 0.5f, 1f, 0f, 1f }, new[] { Ease.Cubic(0f), Ease.Cubic(0.5f), Ease.Cubic(1f), Ease.QuadOut(0f), Ease.QuadOut(1f) });
    }
}
