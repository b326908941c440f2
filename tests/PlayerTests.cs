/*
 * Drives the soccer duel through simulated keys, pad controls and direct state changes, then
 * checks movement, ball handling, touch buttons, power-ups and AI behaviour. Each test starts
 * through StartDuel and mostly turns off the AI's AcceptInput, so only the human player acts. The
 * helpers share the static Host to press keys, step one frame, run simulated time and release.
 * Hold and Push step a frame after the press so at least one frame sees the input, even for a
 * zero-length hold. Give moves the ball to a player and runs briefly so possession can settle
 * before the test asserts.
 */
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>Loads a duel, starts it with Space and runs the countdown: the players then take input.</summary>
    static HumanPlayer StartDuel(string scene = "Soccer Duel")
    {
        // Load is followed by a one-frame Space tap (Hold with zero seconds) and 3.1 s of
        // simulated time. The Player1 HumanPlayer is returned even for the 2v2 scene, where
        // callers look up Player3 themselves.
        Load(scene);
        Hold(KeyCode.Space, 0f);
        Host.Run(3.1f);
        return GameObject.Find("Player1").GetComponent<HumanPlayer>();
    }

    /// <summary>
    /// Presses, steps one frame, holds for the given seconds, releases, then runs 0.05 s more so
    /// the release has been processed before the caller asserts. With zero seconds it is a
    /// one-frame tap.
    /// </summary>
    static void Hold(object key, float seconds)
    {
        Host.Press(key);
        Host.Step(Program.FrameTime);
        Host.Run(seconds);
        Host.Release(key);
        Host.Run(0.05f);
    }

    /// <summary>Puts the ball at the player's feet, where he takes it.</summary>
    static Rigidbody2D Give(SoccerPlayer p)
    {
        GameObject ball = GameObject.Find("Ball");
        // The offset is multiplied by localScale.x, so a player facing left (scale -1) gets the
        // ball 0.6 to his left rather than his right, always 0.3 up.
        ball.transform.position = p.transform.position + new Vector3(0.6f * p.transform.localScale.x, 0.3f, 0f);
        ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // The 0.1 s run gives the game time to hand the ball over, so callers can assert
        // possession right after Give. The same Rigidbody2D is returned for velocity checks.
        Host.Run(0.1f);
        return ball.GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Pad counterpart of Hold: SetPressed on the InputDevice replaces the key. The trailing frame
    /// step lets the release be read before the caller asserts.
    /// </summary>
    static void Push(InputDevice pad, InputControlType control, float seconds)
    {
        pad.SetPressed(control, true);
        Host.Step(Program.FrameTime);
        Host.Run(seconds);
        pad.SetPressed(control, false);
        Host.Step(Program.FrameTime);
    }

    static bool BallColliderOn(SoccerPlayer p)
    {
        // Picks the single CircleCollider2D with radius 0.33 among the player's circle colliders.
        // Single throws if none or several have that radius.
        return p.GetComponents<CircleCollider2D>().Single(c => c.radius == 0.33f).enabled;
    }

    static TouchButtonControl Button(string name)
    {
        // Buttons are found by the prefix "TouchButton " plus the action, so Button("Jump") looks
        // up "TouchButton Jump".
        return GameObject.Find("TouchButton " + name).GetComponent<TouchButtonControl>();
    }

    /// <summary>
    /// Positions are checked as absolute x ranges, so each one depends on where the previous step
    /// left Player1. The 0.5 s right walk from about -7 lands near -4, and the 0.3 s Comma press
    /// covers about the same 3 units, up to about -1.
    /// </summary>
    [Fact]
    public void Player1KeysWalkJumpSprintLeapAndPause()
    {
        HumanPlayer p1 = StartDuel();
        // Turning off the AI's AcceptInput keeps the second player from reacting while Player1 is
        // driven by keys.
        Find<AIPlayer>().AcceptInput = false;
        Rigidbody2D rb = p1.GetComponent<Rigidbody2D>();
        Hold(KeyCode.LeftArrow, 0.5f);
        Assert.InRange(p1.transform.position.x, -7.5f, -6.5f);
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.InRange(p1.transform.position.x, -4.5f, -3.5f);
        // The jump shows at once as upward velocity above 10. The 2.5 s run lets Player1 land
        // before the next move, which the Grounded check confirms.
        Hold(KeyCode.UpArrow, 0f);
        Assert.True(rb.velocity.y > 10f);
        Host.Run(2.5f);
        Assert.True(p1.Grounded);
        Hold(KeyCode.Comma, 0.3f);
        Assert.InRange(p1.transform.position.x, -1.5f, -0.5f);
        Host.Run(1f);
        // L without the ball is the leap: Header goes positive with both forward and upward speed,
        // checked right after the tap.
        Hold(KeyCode.L, 0f);
        Assert.True(p1.Header > 0f && rb.velocity.x > 5f && rb.velocity.y > 3f);
        // Return is pressed and stepped but never released, so Confirm is read while the key is
        // still down.
        Host.Press(KeyCode.Return);
        Host.Step(Program.FrameTime);
        Assert.True(p1.controls.Confirm.IsPressed);
        // Escape toggles the pause, whose text reads "Paused", and a second tap clears it.
        Hold(KeyCode.Escape, 0f);
        Assert.True(Global.Paused);
        Assert.Equal("Paused", GameObject.Find("PauseText").GetComponent<UnityEngine.UI.Text>().text);
        Hold(KeyCode.Escape, 0f);
        Assert.False(Global.Paused);
    }

    /// <summary>
    /// Give is called again before each move because every shot or kick sends the ball off. The
    /// 1.6, 1.9 and 2.5 s runs let the evade, the spin and the jump end before the next key.
    /// </summary>
    [Fact]
    public void WithTheBallPlayer1EvadesSpinsAirkicksShootsChargedAndJumpShootsUnlessGloved()
    {
        HumanPlayer p1 = StartDuel();
        Find<AIPlayer>().AcceptInput = false;
        Rigidbody2D ball = Give(p1);
        Hold(KeyCode.DownArrow, 0f);
        Assert.True(p1.Evading);
        Host.Run(1.6f);
        Hold(KeyCode.M, 0f);
        Assert.True(p1.Spinning && p1.InPossession);
        Host.Run(1.9f);
        Assert.False(p1.Spinning);
        // L with the ball is the airkick: it lets the ball go straight up, with x velocity exactly
        // 0 and y above 15.
        Hold(KeyCode.L, 0.1f);
        Assert.False(p1.InPossession);
        Assert.True(ball.velocity.x == 0f && ball.velocity.y > 15f);
        Give(p1);
        // A Period tap gives a shot of speed 5 to 10, while holding Period for 1 s gives 28 to 34.
        // Each is measured 0.1 s after the release.
        Hold(KeyCode.Period, 0f);
        Host.Run(0.1f);
        Assert.InRange(ball.velocity.magnitude, 5f, 10f);
        Give(p1);
        Hold(KeyCode.Period, 1f);
        Host.Run(0.1f);
        Assert.InRange(ball.velocity.magnitude, 28f, 34f);
        Give(p1);
        // Up with the ball shoots it at x velocity 8 (to three decimals). After GotGloves the same
        // key keeps the ball while Player1 leaves the ground.
        Hold(KeyCode.UpArrow, 0f);
        Assert.False(p1.InPossession);
        Assert.Equal(8f, ball.velocity.x, 3);
        Host.Run(2.5f);
        p1.GotGloves();
        Give(p1);
        Hold(KeyCode.UpArrow, 0f);
        Assert.True(p1.InPossession && !p1.Grounded);
    }

    /// <summary>
    /// Player2's keys drive Player3 in the 2v2 scene: S and F walk, E jumps, Q sprints, 2 leaps, W
    /// shoots, Tab takes the ball and D, held, tackles. Both AI players have input off, and Player1
    /// is parked at x 10, away from the play.
    /// </summary>
    [Fact]
    public void Player2KeysWalkJumpSprintLeapTackleShootAndTakeTheBall()
    {
        StartDuel("Soccer Duel 2v2");
        HumanPlayer p3 = GameObject.Find("Player3").GetComponent<HumanPlayer>();
        AIPlayer ai = GameObject.Find("Player2").GetComponent<AIPlayer>();
        ai.AcceptInput = false;
        GameObject.Find("Player4").GetComponent<AIPlayer>().AcceptInput = false;
        GameObject.Find("Player1").transform.position = new Vector3(10f, 0.5f, 0f);
        Rigidbody2D rb = p3.GetComponent<Rigidbody2D>();
        Hold(KeyCode.S, 0.5f);
        Assert.InRange(p3.transform.position.x, -11.5f, -10.5f);
        Hold(KeyCode.F, 0.5f);
        Assert.InRange(p3.transform.position.x, -8.5f, -7.5f);
        Hold(KeyCode.E, 0f);
        Assert.True(rb.velocity.y > 10f);
        Host.Run(2.5f);
        Hold(KeyCode.Q, 0.3f);
        Assert.InRange(p3.transform.position.x, -5.5f, -4.5f);
        Host.Run(1f);
        Hold(KeyCode.Alpha2, 0f);
        Assert.True(p3.Header > 0f && rb.velocity.y > 3f);
        Host.Run(2f);
        Give(p3);
        Hold(KeyCode.W, 0f);
        Host.Run(0.1f);
        Assert.False(p3.InPossession);

        // The AI at -2 faces left (scale -1), so Give puts the ball 0.6 further left at -2.6.
        // Player3 at -0.9 stands 1.1 from the AI on its other side.
        ai.transform.position = new Vector3(-2f, 0.5f, 0f);
        ai.transform.localScale = new Vector3(-1f, 1f, 1f);
        p3.transform.position = new Vector3(-0.9f, 0.5f, 0f);
        Give(ai);
        // Tab takes the ball straight from the AI. The next 2 press sends it off again, so the AI
        // can be given it once more for the tackle.
        Hold(KeyCode.Tab, 0f);
        Assert.True(p3.InPossession && ai.Ball == null);
        Hold(KeyCode.Alpha2, 0.1f);
        Assert.False(p3.InPossession);
        Give(ai);
        // Holding D for 0.5 s tackles: the ball changes hands, only Player3's ball collider stays
        // on, and the AI plays its fall animation.
        Hold(KeyCode.D, 0.5f);
        Assert.True(p3.InPossession && ai.Ball == null && BallColliderOn(p3) && !BallColliderOn(ai));
        Assert.True(ai.GetComponent<SimpleSpriteAnimator>().Playing("fall"));
    }

    /// <summary>
    /// The Up shot and the 1.5 s run get the ball away and let Player1 land before he is placed
    /// behind the AI, as in the Player2 test.
    /// </summary>
    [Fact]
    public void Player1TakingTheBallWithMSwitchesBothBallCollidersAndHisButtons()
    {
        HumanPlayer p1 = StartDuel();
        AIPlayer ai = Find<AIPlayer>();
        ai.AcceptInput = false;
        Give(p1);
        Hold(KeyCode.UpArrow, 0f);
        Host.Run(1.5f);
        ai.transform.position = new Vector3(-2f, 0.5f, 0f);
        ai.transform.localScale = new Vector3(-1f, 1f, 1f);
        p1.transform.position = new Vector3(-0.9f, 0.5f, 0f);
        Give(ai);
        // While the AI holds the ball, its collider is on and Player1's Airkick button is off. M
        // takes the ball and flips all three.
        Assert.True(BallColliderOn(ai) && !BallColliderOn(p1) && !Button("Airkick").enabled);
        Hold(KeyCode.M, 0f);
        Assert.True(p1.InPossession && ai.Ball == null);
        Assert.True(BallColliderOn(p1) && !BallColliderOn(ai) && Button("Airkick").enabled);
    }

    [Fact]
    public void AnAttachedPadStartsTheDuelAndWalksAndJumpsPlayer1()
    {
        Load("Soccer Duel");
        InputDevice pad = new InputDevice();
        InputManager.AttachDevice(pad);
        Load("Soccer Duel");
        HumanPlayer p1 = Find<HumanPlayer>();
        // Start on the pad begins the duel as Space does in StartDuel. The left stick and Action1
        // then give the same walk range and jump as LeftArrow and UpArrow.
        Push(pad, InputControlType.Start, 0f);
        Host.Run(3.1f);
        Push(pad, InputControlType.LeftStickLeft, 0.5f);
        Assert.InRange(p1.transform.position.x, -7.5f, -6.5f);
        Push(pad, InputControlType.Action1, 0f);
        Assert.True(p1.GetComponent<Rigidbody2D>().velocity.y > 10f);
    }

    [Fact]
    public void TouchButtonsFollowBallPossessionAndPowerUps()
    {
        HumanPlayer p1 = StartDuel();
        Find<AIPlayer>().AcceptInput = false;
        string[] actions = { "Header", "Airkick", "Tackle", "Evade", "TakeBall", "Spin" };
        Give(p1);
        Assert.Equal(new[] { false, true, false, true, false, true }, actions.Select(a => Button(a).enabled));
        Hold(KeyCode.UpArrow, 0f);
        Assert.Equal(new[] { true, false, true, false, true, false }, actions.Select(a => Button(a).enabled));
        // Each shoe power-up replaces the previous one on the buttons. Winged shoes colour Jump
        // cyan; dash shoes set it back to white and colour LTrigger yellow; gold shoes move the
        // yellow to RTrigger; gloves then colour Jump yellow.
        p1.GotWingedShoes();
        Assert.Equal(Color.cyan, Button("Jump").button.IdleColor);
        p1.GotDashShoes();
        Assert.Equal(Color.white, Button("Jump").button.IdleColor);
        Assert.Equal(Color.yellow, Button("LTrigger").button.IdleColor);
        p1.GotGoldShoes();
        Assert.Equal(Color.white, Button("LTrigger").button.IdleColor);
        Assert.Equal(Color.yellow, Button("RTrigger").button.IdleColor);
        p1.GotGloves();
        Assert.Equal(Color.yellow, Button("Jump").button.IdleColor);
    }

    [Fact]
    public void ControlSchemesShowButtonsOrStickFromStoredControls()
    {
        ControlSchemes schemes = null;
        Host.Build(() =>
        {
            DuelScene.BuildStorage();
            GameObject go = DuelScene.Make("ControlSchemes");
            schemes = go.AddComponent<ControlSchemes>();
            schemes.Left = DuelScene.Make("Left", go).AddComponent<TouchButtonControl>();
            schemes.Right = DuelScene.Make("Right", go).AddComponent<TouchButtonControl>();
            schemes.Stick = DuelScene.Make("Stick", go).AddComponent<TouchStickControl>();
        });
        Assert.True(schemes.Left.gameObject.activeSelf && schemes.Right.gameObject.activeSelf && !schemes.Stick.gameObject.activeSelf);
        Global.Storage.Controls = 1;
        ControlSchemes.Changed();
        Assert.True(!schemes.Left.gameObject.activeSelf && !schemes.Right.gameObject.activeSelf && schemes.Stick.gameObject.activeSelf);
    }

    [Fact]
    public void AiChasesAFreeBallFasterOnHarderDifficulty()
    {
        foreach ((int difficulty, float speed) in new[] { (0, 4.2f), (2, 5.4f) })
        {
            Load("Soccer Duel");
            Global.Storage.Difficulty = difficulty;
            StartDuel();
            AIPlayer ai = Find<AIPlayer>();
            Assert.Equal(AIPlayer.States.CHASE, ai.State);
            Assert.Equal(-speed, ai.GetComponent<Rigidbody2D>().velocity.x, 3);
            Host.Run(1.5f);
            Assert.Same(ai, Find<SoccerBall>().Possessor);
        }
    }

    [Fact]
    public void AiTacklesThePlayerWithTheBallDownAndTakesIt()
    {
        HumanPlayer p1 = StartDuel();
        AIPlayer ai = Find<AIPlayer>();
        p1.transform.position = ai.transform.position - new Vector3(1.1f, 0f, 0f);
        p1.transform.localScale = new Vector3(-1f, 1f, 1f);
        Give(p1);
        Host.Run(1f);
        Assert.Same(ai, Find<SoccerBall>().Possessor);
        Assert.False(p1.AcceptInput);
    }

    [Fact]
    public void AiTakingTheBallInRangeOfTheGoalShootsAtIt()
    {
        StartDuel().transform.position = new Vector3(8f, 0.5f, 0f);
        AIPlayer ai = Find<AIPlayer>();
        ai.transform.position = new Vector3(-7f, 0.5f, 0f);
        SoccerBall ball = Find<SoccerBall>();
        ball.transform.position = new Vector3(-9f, 0.25f, 0f);
        Host.Run(0.4f);
        Assert.Equal(AIPlayer.States.SCORE, ai.State);
        Host.Run(0.5f);
        Assert.Null(ball.Possessor);
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x < -3f);
    }

    [Fact]
    public void AiRolesWithNothingInRangeStayIdleAndWalkToTheirZoneAndHoldItWithoutTheBall()
    {
        foreach ((string role, float x, int way) in new[] { ("Goalie", 6f, 1), ("Defender", 6f, 0), ("Midfield", 6f, -1), ("Midfield", -6f, 1), ("Attacker", -6f, 0) })
        {
            // BuildScene runs while StartDuel loads, so the role and positions are set before the
            // duel starts. Player1 and the ball go to the opposite side: for x 6, Player1 is at
            // -10 and the ball at -12.
            Host.BuildScene = name =>
            {
                DuelScene.Build(name);
                AIPlayer a = GameObject.Find("Player2").GetComponent<AIPlayer>();
                // Defender is cleared first, then the field named by role is set by reflection.
                // For the Defender case this sets it again.
                a.Defender = false;
                typeof(AIPlayer).GetField(role).SetValue(a, true);
                a.transform.position = new Vector3(x, 0.5f, 0f);
                GameObject.Find("Player1").transform.position = new Vector3(-x * 10f / 6f, 0.5f, 0f);
                GameObject.Find("Ball").transform.position = new Vector3(-x * 2f, 0.5f, 0f);
            };
            StartDuel();
            Host.Run(0.5f);
            Assert.NotEqual(AIPlayer.States.CHASE, Find<AIPlayer>().State);
            // Rounding the displacement before Sign counts any move under half a unit as staying
            // put.
            Assert.Equal(way, System.Math.Sign(System.Math.Round(Find<AIPlayer>().transform.position.x - x)));
        }
    }

    [Fact]
    public void GoldShoesShootHarderAndWingedShoesClearThemAndGiveAnExtraJumpInTheAir()
    {
        HumanPlayer p1 = StartDuel();
        Find<AIPlayer>().AcceptInput = false;
        Rigidbody2D ball = Give(p1), rb = p1.GetComponent<Rigidbody2D>();
        Hold(KeyCode.UpArrow, 0f);
        float plain = ball.velocity.x;
        Host.Run(2.5f);
        p1.GotGoldShoes();
        Give(p1);
        Hold(KeyCode.UpArrow, 0f);
        Assert.Equal(1.6f * plain, ball.velocity.x, 3);
        Host.Run(2.5f);
        p1.GotWingedShoes();
        Give(p1);
        Hold(KeyCode.UpArrow, 0f);
        Assert.Equal(plain, ball.velocity.x, 3);
        // 1.5 s after the jump shot, Player1 is falling with his extra jump unused. Up then spends
        // it and sends him upward faster than 10.
        Host.Run(1.5f);
        Assert.True(p1.GotExtraJump && rb.velocity.y < 0f);
        Hold(KeyCode.UpArrow, 0f);
        Assert.True(!p1.GotExtraJump && rb.velocity.y > 10f);
    }
}
