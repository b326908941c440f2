/*
 * Plays the duel and level scenes frame by frame through Host and checks the rules the game keeps:
 * the start and pause cycle, goals and the reset after them, the clock running out, the referee's
 * cards, and carrying and shooting the ball. The hazard tests drop copies of the scene's ball onto
 * objects built on the spot by Thing and DuelScene. Every test waits in simulated seconds with
 * Host.Run or single frames with Host.Step, so each assertion names a point in game time. The
 * asserted timings follow from the scene's delays, and changing those delays means retiming these
 * waits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
    static SoccerDuel LoadDuel()
    {
        // Reseeded here as well as in the constructor, so the duel built next draws the same
        // random numbers in every test.
        UnityEngine.Random.InitState(1);
        Load("Soccer Duel");
        return Find<SoccerDuel>();
    }

    /// <summary>Loads the duel, presses Start and runs the countdown until Go.</summary>
    static SoccerDuel StartDuel()
    {
        SoccerDuel duel = LoadDuel();
        Tap(KeyCode.Space);
        // 3.1 s covers the whole countdown: in the first test Ready shows about 1.6 s after the
        // press and Go about 3.1 s after it.
        Host.Run(3.1f);
        return duel;
    }

    /// <summary>
    /// Takes an object so that both a KeyCode and a named input such as "AnyStart" can be pressed;
    /// the input is down for exactly one frame.
    /// </summary>
    static void Tap(object key)
    {
        Host.Press(key);
        Host.Step(Program.FrameTime);
        Host.Release(key);
    }

    /// <summary>Puts two players beside the referee, at offsets ax and bx from him.</summary>
    static void Place(Referee referee, GameObject a, float ax, GameObject b, float bx)
    {
        float x = referee.transform.position.x;
        // The height of 0.6 matches where the tests put players standing on the ground.
        a.transform.position = new Vector3(x + ax, 0.6f, 0f);
        b.transform.position = new Vector3(x + bx, 0.6f, 0f);
    }

    static GameObject Thing(string tag, float x, float y, bool trigger = false)
    {
        // The tag also serves as the object's name, and the box collider is a trigger only when
        // asked.
        GameObject go = DuelScene.Make(tag, null, x, y, tag);
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return go;
    }

    /// <summary>The scene's ball, given the pinch particles and the fire that a level's ball has.</summary>
    static SoccerBall LevelBall()
    {
        SoccerBall ball = Find<SoccerBall>();
        // The fire starts inactive, so a ball only burns once something lights it.
        ball.particles = DuelScene.Make("Pinched", ball.gameObject).AddComponent<ParticleSystem>();
        ball.Fire = DuelScene.Make("Fire", ball.gameObject);
        ball.Fire.SetActive(false);
        return ball;
    }

    static SoccerBall Copy(SoccerBall ball, float x, float y)
    {
        return (SoccerBall)Object.Instantiate(ball, new Vector3(x, y, 0f), Quaternion.identity);
    }

    static AudioSource Sound(Component c, string clip)
    {
        // Gives null when no source on c plays that clip, so the assertions that follow would fail
        // with a null reference.
        return System.Array.Find(c.GetComponents<AudioSource>(), a => a.clip.name == clip);
    }

    [Fact]
    public void PressStartCountsDownThenABallDroppedInGoal2ScoresForPlayer1AndPlayResets()
    {
        SoccerDuel duel = LoadDuel();
        SoccerPlayer p1 = duel.Player1.GetComponent<SoccerPlayer>();
        Host.Run(2f);
        Assert.True(duel.SpaceToStart.activeSelf);
        Assert.False(duel.Ready.activeSelf);
        Assert.True(p1.Grounded);
        // A named input rather than Space; both start the countdown and set the Started pref to 1.
        Tap("AnyStart");
        Assert.False(duel.SpaceToStart.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Started"));
        Host.Run(0.1f);
        Assert.Equal("Press Start", duel.PauseText.text);
        Host.Run(1.5f);
        Assert.True(duel.Ready.activeSelf);
        Assert.False(p1.AcceptInput);
        Host.Run(1.5f);
        Assert.False(duel.Ready.activeSelf);
        Assert.True(duel.Go.activeSelf);
        Assert.True(p1.AcceptInput);
        Assert.True(Sound(duel.Music.transform, "Music").isPlaying);
        Assert.Equal("3:00", duel.Clock.text);

        // x 14, y 3.4 lies inside goal 2, so it counts for player 1 and the score reads "1 - 0"; x
        // -14 is the other goal, as the clock test shows with "0 - 1".
        duel.Ball.transform.position = new Vector3(14f, 3.4f, 0f);
        Host.Run(0.5f);
        Assert.Equal("1 - 0", duel.Score.text.Trim());
        Assert.True(duel.Scored1.activeSelf);
        Assert.False(Sound(duel.Music.transform, "Music").isPlaying);
        Assert.True(Sound(duel.Music.transform, "Scored").isPlaying);
        Assert.False(p1.AcceptInput);
        // Kept to show that the clock stands still through the goal pause and the restart after
        // it, as checked at the end.
        string clock = duel.Clock.text;
        // Moved off his place so that the reset can be seen putting him back at x -4.
        duel.Player1.transform.position = new Vector3(2f, 0.6f, 0f);
        // Scored1 still shows 1.9 s after the goal and is gone by 2.5 s, by which time the ball
        // has left the goal.
        Host.Run(1.4f);
        Assert.True(duel.Scored1.activeSelf);
        Host.Run(0.6f);
        Assert.False(duel.Scored1.activeSelf);
        Assert.False(duel.Ball.GetComponent<SoccerBall>().InGoal);
        Assert.Equal(-4f, duel.Player1.transform.position.x, 1);
        Host.Run(3f);
        Assert.True(p1.AcceptInput);
        Assert.Equal(clock, duel.Clock.text);
    }

    [Fact]
    public void StartPausesAndResumesThePlayAndKeys4And0LoadThe2v2And1v1Duels()
    {
        SoccerDuel duel = StartDuel();
        Host.Run(2f);
        string clock = duel.Clock.text;
        Tap(KeyCode.Space);
        // A time scale of 0 is why the 3 s run below leaves the clock text unchanged.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(duel.SpaceToStart.activeSelf);
        Assert.Equal("Paused", duel.PauseText.text);
        Host.Run(3f);
        Assert.Equal(clock, duel.Clock.text);
        Tap("AnyStart");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(duel.SpaceToStart.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Started"));
        Host.Run(2f);
        Assert.NotEqual(clock, duel.Clock.text);

        Tap(KeyCode.Alpha4);
        // The key is handled on the tapped frame, but the new scene is only active after one more
        // frame.
        Host.Step(Program.FrameTime);
        Assert.Equal("Soccer Duel 2v2", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find<SoccerDuel>().Player4);
        Tap(KeyCode.Alpha0);
        Host.Step(Program.FrameTime);
        Assert.Equal("Soccer Duel", SceneManager.GetActiveScene().name);
        Assert.Null(Find<SoccerDuel>().Player4);
    }

    [Fact]
    public void ClockRunOutEndsTheGameAndSendsTheScoreDifferenceToTheDifficultysLeaderboard()
    {
        // Read before the match so that the untouched boards can be shown to keep whatever value
        // they held.
        long easy = Trollpants.CloudOnce.Leaderboards.Easy.LastScore, normal = Trollpants.CloudOnce.Leaderboards.Normal.LastScore;
        SoccerDuel duel = StartDuel();
        // Difficulty 2 sends the result to the Hard board, and only there does -1 arrive: player
        // 1's 0 goals minus player 2's 1.
        Global.Storage.Difficulty = 2;
        duel.Ball.transform.position = new Vector3(-14f, 3.4f, 0f);
        Host.Run(4.9f);
        Assert.Equal("0 - 1", duel.Score.text.Trim());
        // Cut to 0.2 s so the 0.5 s run reaches the final whistle.
        duel.TimeLeft = 0.2f;
        Host.Run(0.5f);
        Assert.True(duel.GameOver.activeSelf);
        Assert.Equal("0:00", duel.Clock.text);
        Assert.False(duel.Player1.GetComponent<SoccerPlayer>().AcceptInput);
        Assert.Equal(1, PlayerPrefs.GetInt("Ended"));
        Assert.Equal(-1, Trollpants.CloudOnce.Leaderboards.Hard.LastScore);
        Assert.Equal(easy, Trollpants.CloudOnce.Leaderboards.Easy.LastScore);
        Assert.Equal(normal, Trollpants.CloudOnce.Leaderboards.Normal.LastScore);
        // a ball rolling in after the final whistle neither scores nor starts play again
        duel.Ball.transform.position = new Vector3(14f, 3.4f, 0f);
        Host.Run(6f);
        Assert.Equal("0 - 1", duel.Score.text.Trim());
        Assert.False(duel.Player1.GetComponent<SoccerPlayer>().AcceptInput);

        duel.Restart();
        // Restart loads the same scene again with a new SoccerDuel, which shows one frame later;
        // Exit does the same for the Main Menu.
        Host.Step(Program.FrameTime);
        Assert.NotSame(duel, Find<SoccerDuel>());
        Assert.Equal("Soccer Duel", SceneManager.GetActiveScene().name);
        Find<SoccerDuel>().Exit();
        Host.Step(Program.FrameTime);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RefereeWalksToAPlayersTackleShowsYellowAndHoldsInputsWhileTheCardShows()
    {
        SoccerDuel duel = StartDuel();
        Referee referee = Find<Referee>();
        SimpleSpriteAnimator card = referee.GetComponent<SimpleSpriteAnimator>();
        SoccerPlayer p1 = duel.Player1.GetComponent<SoccerPlayer>(), p2 = duel.Player2.GetComponent<SoccerPlayer>();
        // Player 2 takes no input, so only player 1's tackle happens.
        p2.AcceptInput = false;
        float x = referee.transform.position.x;
        duel.Player1.transform.position = new Vector3(x - 2.5f, 0.5f, 0f);
        // 0.8 units apart, both left of the referee, so Down makes player 1 tackle into player 2.
        duel.Player2.transform.position = new Vector3(x - 1.7f, 0.5f, 0f);
        Tap(KeyCode.DownArrow);
        // Stops at the frame the referee suspends play, or after 90 frames, so a missing foul
        // makes the assertions fail instead of looping on.
        for (int i = 0; i < 90 && !Referee.PlaySuspended; i++)
        {
            Host.Step(Program.FrameTime);
        }
        Assert.True(p2.GetComponent<SimpleSpriteAnimator>().Playing("fall"));
        Assert.True(card.Playing("yellowcard"));
        // By then the referee has walked to within 2 units of the tackler.
        Assert.InRange(referee.transform.position.x - p1.transform.position.x, -2f, 2f);
        // Both players' inputs stay held 3 s into the card and are given back by about 6.05 s,
        // when play resumes.
        Host.Run(3f);
        Assert.False(p1.AcceptInput);
        Assert.False(p2.AcceptInput);
        Host.Run(3.05f);
        Assert.True(p1.AcceptInput);
        Assert.True(p2.AcceptInput);
        Assert.False(Referee.PlaySuspended);
        // A yellow card costs no life.
        Assert.Equal(0, Global.NumberOfDeaths);
    }

    [Fact]
    public void FoulsBeyond10UnitsGoUnseenASecondPlayerFoulIsRedAndKillsHimAndACardedOpponentIsSentAway()
    {
        SoccerDuel duel = LoadDuel();
        Referee referee = Find<Referee>();
        SimpleSpriteAnimator card = referee.GetComponent<SimpleSpriteAnimator>();
        GameObject p1 = duel.Player1, p2 = duel.Player2;
        HumanPlayer human = p1.GetComponent<HumanPlayer>();
        AIPlayer ai = p2.GetComponent<AIPlayer>();
        ai.enabled = false;
        human.AcceptInput = true;
        // 10.5 units from the referee is beyond his sight, so the foul goes unpunished: input
        // stays on and he only walks.
        Place(referee, p1, -1f, p2, 10.5f);
        referee.Tackled(p2, p1);
        Host.Run(1f);
        Assert.True(human.AcceptInput);
        Assert.True(card.Playing("walk"));

        // Within 1 unit he sees it: input is held at once, the yellow shows by 2 s and play
        // resumes by about 6.1 s.
        Place(referee, p1, -1f, p2, 1f);
        referee.Tackled(p2, p1);
        Assert.False(human.AcceptInput);
        Host.Run(2f);
        Assert.True(card.Playing("yellowcard"));
        Host.Run(4.1f);
        Assert.True(human.AcceptInput);
        Assert.Equal(0, Global.NumberOfDeaths);
        // The same foul a second time draws red, and 1.1 s after the card the death counter is at
        // 1.
        referee.Tackled(p2, p1);
        Host.Run(2f);
        Assert.True(card.Playing("redcard"));
        Host.Run(1.1f);
        Assert.Equal(1, Global.NumberOfDeaths);
        Host.Run(3f);

        // With the AI back on, a red card against the opponent removes its object between 1.1 s
        // and 4.2 s after the card, and the death counter stays at 1.
        ai.enabled = true;
        Place(referee, p1, -1f, p2, 1f);
        referee.Tackled(p1, p2);
        Host.Run(2f);
        Assert.True(card.Playing("redcard"));
        Assert.False(human.AcceptInput);
        Host.Run(1.1f);
        Assert.True(p2 != null);
        Host.Run(3.1f);
        Assert.True(p2 == null);
        Assert.Equal(1, Global.NumberOfDeaths);
    }

    [Fact]
    public void BallIsTakenOnContactFollowsAndSpinsWithItsCarrierAndIsShotIntoTheGoalHeWalksInto()
    {
        SoccerDuel duel = StartDuel();
        SoccerBall ball = duel.Ball.GetComponent<SoccerBall>();
        SoccerPlayer p1 = duel.Player1.GetComponent<SoccerPlayer>();
        duel.Player1.transform.position = new Vector3(10f, 0.6f, 0f);
        // Dropped just above player 1 at x 10, so he takes the ball within 0.6 s and
        // Global.PlayerHasBall turns on.
        duel.Ball.transform.position = new Vector3(10.1f, 2.5f, 0f);
        Host.Run(0.6f);
        Assert.Same(p1, ball.Possessor);
        Assert.Same(ball, p1.Ball);
        Assert.True(Global.PlayerHasBall);
        // Held and never released: he walks right toward goal 2 with the ball 0.6 units ahead of
        // him and turning, and within a further second it is shot into the goal.
        Host.Press(KeyCode.RightArrow);
        Host.Run(0.3f);
        Assert.Equal(p1.transform.position.x + 0.6f, duel.Ball.transform.position.x, 2);
        Assert.NotEqual(0f, duel.Ball.transform.eulerAngles.z);
        Host.Run(1f);
        Assert.Null(ball.Possessor);
        Assert.True(ball.InGoal);
        Assert.Equal("1 - 0", duel.Score.text.Trim());
        Assert.Equal("Goal!", Find<LevelLogic>().GoalText.text);
    }

    [Fact]
    public void CactusPinchesSnakeEatsAndFallingOutLosesTheBallEachCountingANewBallAndRefillingTheLastContainer()
    {
        LoadDuel();
        SoccerBall ball = LevelBall();
        GameObject snake = Thing("Snake", 6f, 0.5f);
        Host.Build(() => DuelScene.Animator(snake, "idle", "gotball", "eat"));
        DuelScene.Sounds(snake, "Bite");
        Thing("Cactus", -8f, 0.5f);
        GameObject devil = Thing("RedDevil", -11f, 0.5f);
        // At one frame a second the swing is still playing when it is checked at 0.45 s.
        Host.Build(() => DuelScene.Animator(devil, "idle", "swing").framesPerSecond = 1);
        SoccerBall.LastContainer = DuelScene.Make("Container").AddComponent<PunchUp>();
        // One copy falls on each hazard, and the copy at x 25 falls off the field to be lost.
        SoccerBall pinched = Copy(ball, -8f, 2f), swung = Copy(ball, -11f, 2f), eaten = Copy(ball, 6.3f, 2f), lost = Copy(ball, 25f, 2f);
        Host.Run(0.45f);
        Assert.False(pinched.GetComponent<Collider2D>().enabled);
        Assert.True(Sound(pinched, "Pinch").isPlaying);
        Assert.False(swung.GetComponent<Collider2D>().enabled);
        Assert.True(devil.GetComponent<SimpleSpriteAnimator>().Playing("swing"));
        Assert.True(snake.GetComponent<SimpleSpriteAnimator>().Playing("gotball"));
        Assert.True(snake.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(6.8f, eaten.transform.position.x, 1);
        // No new ball is counted while the balls are still around; all four count once they are
        // gone, 1.95 s in.
        Assert.Equal(0, Global.Storage.NewBalls);
        Host.Run(1.5f);
        Assert.True(pinched == null && swung == null && eaten == null && lost == null);
        Assert.Equal(4, Global.Storage.NewBalls);
        // Progress is NewBalls out of 25 as a percentage: 4 balls give 4 / 25 × 100 = 16, and 25
        // balls give 100.
        Assert.Equal(16.0, Achievements.NewBalls.Progress);
        Assert.True(SoccerBall.LastContainer.Filled);
        // One refill per lost ball, so 4.
        Assert.Equal(4, Global.NumberOfRefills);

        Global.Storage.NewBalls = 24;
        Copy(ball, 0f, 3f).Vanish();
        Assert.Equal(100.0, Achievements.NewBalls.Progress);
        Assert.True(Global.Storage.AchNewBalls);
        // Vanishing the scene's own ball leaves the count at 25.
        ball.Vanish();
        Assert.Equal(25, Global.Storage.NewBalls);
    }

    [Fact]
    public void FenceAndHardGroundHitsSoundAndAFireSetsTheBallBurningSoItInflamesWhatItHits()
    {
        LoadDuel();
        SoccerBall ball = LevelBall();
        Thing("Fence", -6f, 1f);
        Thing("Fire", 3f, 3f, true);
        Flammable straw = Thing("Straw", 3f, 0.5f).AddComponent<Flammable>();
        straw.Fire = DuelScene.Make("Flames", straw.gameObject);
        straw.Fire.SetActive(false);
        // This copy falls through the fire trigger at y 3 and then onto the straw beneath it,
        // which catches fire.
        SoccerBall fenced = Copy(ball, -8f, 1f), burning = Copy(ball, 3f, 5f);
        // Sent right at 9 units a second from x -8 into the fence at x -6.
        fenced.GetComponent<Rigidbody2D>().velocity = new Vector2(9f, 0f);
        Host.Run(1f);
        Assert.True(Sound(ball, "Bounce").isPlaying);
        // The scene's ball falls onto the ground, which sounds Bounce at about half volume; the
        // fenced ball plays FenceHit at 0.6 instead of Bounce.
        Assert.InRange(Sound(ball, "Bounce").volume, 0.45f, 0.55f);
        Assert.True(Sound(fenced, "FenceHit").isPlaying);
        Assert.Equal(0.6f, Sound(fenced, "FenceHit").volume, 1);
        Assert.False(Sound(fenced, "Bounce").isPlaying);
        Assert.True(burning.Fire.activeSelf);
        Assert.True(straw.Fire.activeSelf);
        Host.Run(3f);
        // The straw burns away within 4 s, while the ball burns on and goes out between 4 s and
        // 15.5 s.
        Assert.True(straw == null);
        Assert.True(burning.Fire.activeSelf);
        Host.Run(11.5f);
        Assert.False(burning.Fire.activeSelf);
    }

    [Fact]
    public void InALevelAnOwnGoalIsLostAndInFreePlayACardedPlayerLosesTheBallInsteadOfDying()
    {
        // Builds the duel with goal 1 renamed OwnGoal and without SoccerDuel, so LevelLogic runs
        // the play; the later Load of "Level" builds it the same way.
        Host.BuildScene = name =>
        {
            DuelScene.Build("Soccer Duel");
            GameObject.Find("Goal1").name = "OwnGoal";
            Object.Destroy(Object.FindObjectOfType<SoccerDuel>());
        };
        Load("Level");
        Text goalText = Find<LevelLogic>().GoalText;
        // x -14 is the renamed goal, so this is an own goal: the ball is lost and "Goal!" is
        // followed by "Game Over" at a scale of 0.3.
        Find<SoccerBall>().transform.position = new Vector3(-14f, 3.4f, 0f);
        Host.Run(1f);
        Assert.True(Find<SoccerBall>().Lost);
        Assert.Equal("Goal!\n\nGame Over", goalText.text);
        Assert.Equal(0.3f, goalText.transform.localScale.x, 1);

        Load("Level");
        goalText = Find<LevelLogic>().GoalText;
        Global.PlayingFreePlay = true;
        Referee referee = Find<Referee>();
        GameObject p1 = Find<HumanPlayer>().gameObject;
        Place(referee, p1, -1f, Find<AIPlayer>().gameObject, 1f);
        // In free play the carded player loses the ball instead of his life, so the text is "Game
        // Over" and the death counter stays at 0.
        referee.Tackled(Find<AIPlayer>().gameObject, p1);
        Host.Run(3.5f);
        Assert.True(Find<SoccerBall>().RedCardLost);
        Assert.Equal("Game Over", goalText.text);
        Assert.Equal(0, Global.NumberOfDeaths);
    }
}
