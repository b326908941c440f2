/*
 * Drives a computer-controlled soccer player as a per-frame state machine layered on the inherited
 * SoccerPlayer movement and actions. Awake locates the two goals and splits the pitch between them
 * into role zones, and Start scales speed by difficulty and picks the idle state for the current
 * role. Trigger detectors feed OnDetectorEnter/OnDetectorExit, which keep the in-range flags and
 * player lists up to date. Each Update ticks the action cooldowns, finds the nearest tracked
 * opponent and runs the handler for the current State. Idle handlers patrol the role's zone and
 * test Check* methods in priority order, and the first one that fires switches State. Action
 * handlers press the base class inputs and fall back to idle through GoIdle or CheckBallIdle.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AIPlayer : SoccerPlayer, TriggerListener
{

    /// <summary>
    /// Multiplier on the inherited moveSpeed, applied once in Start together with the difficulty
    /// factor.
    /// </summary>
    public float SpeedModifier = 1.0f;

    /// <summary>
    /// Each detector is matched by reference in OnDetectorEnter/OnDetectorExit, so every trigger
    /// area must be a distinct TriggerDetector instance.
    /// </summary>
    public TriggerDetector DetectRange;
    public TriggerDetector EvadeLobRange;
    public TriggerDetector PassRange;
    public TriggerDetector ShootCloseRange;
    public TriggerDetector ShootFarRange;
    public TriggerDetector SpinRange;
    public TriggerDetector SprintRange;
    public TriggerDetector TacklePlayerRange;
    public TriggerDetector KeepDistanceRange;

    /// <summary>
    /// First object tagged "Ball" that entered DetectRange; it is cleared only when that same
    /// object leaves.
    /// </summary>
    private GameObject ballInRange;
    /// <summary>
    /// Opponents inside DetectRange, with duplicates filtered on entry; Update scans this list to
    /// refresh closestOpponent.
    /// </summary>
    private List<SoccerPlayer> playersInRange;
    private SoccerPlayer closestOpponent;
    /// <summary>
    /// These flags are set when a matching object enters a detector and cleared on exit, and the
    /// Check* methods read them as range conditions.
    /// </summary>
    private bool inEvadeLobRange;
    private bool inShootCloseRange;
    private bool inShootFarRange;
    private bool inSpinRange;
    private bool inSprintRange;
    private bool inTacklePlayerRange;
    /// <summary>
    /// Teammates inside PassRange; DoPass picks its target from this list.
    /// </summary>
    protected List<SoccerPlayer> passRangePlayers;
    /// <summary>
    /// Teammates inside KeepDistanceRange; DoKeepDistance also removes entries that drift more than
    /// 4 units away on x.
    /// </summary>
    protected List<SoccerPlayer> keepDistancePlayers;

    /// <summary>
    /// Per-behaviour switches; a disabled behaviour's Check* method never fires. SetRandomFlags can
    /// randomise all but chasing and scoring.
    /// </summary>
    public bool TryChasing = true;
    public bool TryTacklingBall = true;
    public bool TryTacklingPlayer = true;
    public bool TryTaking = true;
    public bool TryJumping = true;
    public bool TryBlocking = true;
    public bool TryHeading = true;
    public bool TryTakingPowerups = true;
    public bool TrySprinting = true;
    public bool TryEvading = true;
    public bool TrySpinning = true;
    public bool TryLobbing = true;
    public bool TryPassing = true;
    public bool TryScoring = true;

    /// <summary>
    /// Position the player is heading for while chasing; GoIdle resets it to zero.
    /// </summary>
    private Vector2 debugTarget;
    /// <summary>
    /// Seconds left before each behaviour may fire again. The matching Check* sets them, and Update
    /// counts them down at a difficulty-scaled rate. Checks accept any value &lt;= 0, so a slight
    /// negative overshoot is harmless.
    /// </summary>
    private float ChasingCooldown = 0.0f;
    private float TacklingBallCooldown = 0.0f;
    private float TacklingPlayerCooldown = 0.0f;
    private float TakingCooldown = 0.0f;
    private float JumpingCooldown = 0.0f;
    private float BlockingCooldown = 0.0f;
    private float HeadingCooldown = 0.0f;
    private float TakingPowerupsCooldown = 0.0f;
    private float SprintingCooldown = 0.0f;
    private float EvadingCooldown = 0.0f;
    private float SpinningCooldown = 0.0f;
    private float LobbingCooldown = 0.0f;
    private float PassingCooldown = 0.0f;
    private float ScoringCooldown = 0.0f;

    /// <summary>
    /// Role flags; the Set* methods keep exactly one true, and GoIdle picks the idle state from the
    /// first true flag in the order Defender, Goalie, Midfield, Attacker.
    /// </summary>
    public bool Defender = true;
    public bool Goalie = false;
    public bool Midfield = false;
    public bool Attacker = false;
    /// <summary>
    /// The four IDLE_* states patrol by role; the others are short-lived actions that return to
    /// idle through GoIdle.
    /// </summary>
    public enum States {
        IDLE_GOALIE, IDLE_DEFEND, IDLE_MIDFIELD, IDLE_ATTACK, CHASE, TACKLE, TACKLE_PLAYER, TAKE, JUMP, BLOCK, HEAD,
        POWERUP, SPRINT, KEEP_DISTANCE, EVADE, SPIN, LOB, PASS, SCORE
    }

    public States State = States.IDLE_DEFEND;
    /// <summary>
    /// Countdown in seconds until RandomMovement picks a new direction.
    /// </summary>
    private float randomInput = 0;
    /// <summary>
    /// +1 when the attack goal lies at greater x than the defended goal, else -1; multiplying x
    /// values by it lets the zone tests compare positions in attack-relative terms.
    /// </summary>
    private float goalDirection;
    /// <summary>
    /// Zone bounds on x, computed in Awake from the goal positions; the defence, midfield and
    /// attack zones each span a third of the pitch.
    /// </summary>
    private float defenseStart;
    private float defenseEnd;
    private float attackStart;
    private float attackEnd;
    public Vector3 StartPos;
    /// <summary>
    /// This frame's x position, cached at the top of Update for the idle and chase handlers.
    /// </summary>
    private float x;

    /// <summary>
    /// Moves the player on x only, to defenseStart. Translate takes the offset, so the current x is
    /// subtracted; this relies on Awake having set the zone bounds.
    /// </summary>
    public void SetGoalie()
    {
        Goalie = true;
        Defender = false;
        Midfield = false;
        Attacker = false;
        // The call to GoIdle in Start makes the role take effect; a role change after that takes
        // effect at the next GoIdle.
        transform.Translate(defenseStart - transform.position.x, 0, 0);
    }

    public void SetDefender()
    {
        Goalie = false;
        Defender = true;
        Midfield = false;
        Attacker = false;
        // Places the player at defenseEnd, the line one third of the way from defenseStart to
        // attackEnd.
        transform.Translate(defenseEnd - transform.position.x, 0, 0);
    }

    public void SetMidfield()
    {
        Goalie = false;
        Defender = false;
        Midfield = true;
        Attacker = false;
        // Places the player halfway between defenseEnd and attackStart, which is the pitch centre
        // between the goal offsets; with the example in Awake that is x = 0.
        transform.Translate((attackStart + defenseEnd) / 2 - transform.position.x, 0, 0);
    }

    public void SetAttacker()
    {
        Goalie = false;
        Defender = false;
        Midfield = false;
        Attacker = true;
        // Places the player at attackStart, two thirds of the way from defenseStart to attackEnd.
        transform.Translate(attackStart - transform.position.x, 0, 0);
    }

    /// <summary>
    /// Enables each optional behaviour independently with the given probability, e.g. 0.5 leaves
    /// about half of them on; chasing and scoring stay on, so every AI can still pursue and shoot.
    /// </summary>
    public void SetRandomFlags(float probability) {
        TryChasing = true;
        TryTacklingBall = UnityEngine.Random.value < probability;
        TryTacklingPlayer = UnityEngine.Random.value < probability;
        TryTaking = UnityEngine.Random.value < probability;
        TryJumping = UnityEngine.Random.value < probability;
        TryBlocking = UnityEngine.Random.value < probability;
        TryHeading = UnityEngine.Random.value < probability;
        TryTakingPowerups = UnityEngine.Random.value < probability;
        TrySprinting = UnityEngine.Random.value < probability;
        TryEvading = UnityEngine.Random.value < probability;
        TrySpinning = UnityEngine.Random.value < probability;
        TryLobbing = UnityEngine.Random.value < probability;
        TryPassing = UnityEngine.Random.value < probability;
        TryScoring = true;
    }

        /// <summary>
        /// True in any of the four role idle states, whatever the role flags say.
        /// </summary>
        public bool Idle { get { return State == States.IDLE_GOALIE || State == States.IDLE_DEFEND || State == States.IDLE_MIDFIELD || State == States.IDLE_ATTACK; } }

	// Use this for initialization
	protected override void Start()
    {
        base.Start();
        // Difficulty adds 10% speed per level on top of 70%, e.g. difficulty 3 gives 0.7 + 0.3 =
        // 1.0 times SpeedModifier.
        moveSpeed *= SpeedModifier * (0.7f + 0.1f * Global.Storage.Difficulty);
        // Records the spawn position after base.Start.
        StartPos = transform.position;
        inEvadeLobRange = false;
        inShootCloseRange = false;
        inShootFarRange = false;
        inSpinRange = false;
        inSprintRange = false;
        inTacklePlayerRange = false;
        // The detector lists are created here, and the range flags are reset here as well.
        playersInRange = new List<SoccerPlayer>();
        passRangePlayers = new List<SoccerPlayer>();
        keepDistancePlayers = new List<SoccerPlayer>();
        // Picks the first idle state that matches the role flags, as set in the inspector or by a
        // Set* call.
        GoIdle();
    }

    protected override void Awake()
    {
        base.Awake();

        // Goals are looked up by tag and name only when one was not assigned.
        if (defendGoal == null || attackGoal == null)
        {
            GameObject[] goals = GameObject.FindGameObjectsWithTag("Goal");
            foreach (GameObject goal in goals)
            {
                // A goal named "OwnGoal" or "Goal1" becomes the goal this player attacks, and
                // "Goal" or "Goal2" the goal it defends.
                if (goal.name == "OwnGoal" || goal.name == "Goal1")
                {
                    attackGoal = goal;
                }
                else if (goal.name == "Goal" || goal.name == "Goal2")
                {
                    defendGoal = goal;
                }
            }
        }

        if (attackGoal == null)
        {
            // Fallback: without an attack goal, the object tagged "Player" serves as the attack
            // target.
            attackGoal = GameObject.FindGameObjectWithTag("Player");
        }

        // Needs both goals by this point, since their x positions fix the direction and all zone
        // bounds.
        goalDirection = attackGoal.transform.position.x > defendGoal.transform.position.x ? 1 : -1;

        // Worked example: defended goal at x = -20 and attack goal at x = 20 give goalDirection 1,
        // defenseStart -18, attackEnd 18, defenseEnd -18 + 36/3 = -6 and attackStart -18 + 36*2/3
        // = 6.
        defenseStart = defendGoal.transform.position.x + 2 * goalDirection;
        attackEnd = attackGoal.transform.position.x - 2 * goalDirection;
        defenseEnd = defenseStart - (defenseStart - attackEnd) / 3;
        attackStart = defenseStart - (defenseStart - attackEnd) * 2 / 3;
    }

    
 
	// Update is called once per frame
	protected override void Update() {
        x = transform.position.x;

        // Higher difficulty runs cooldowns faster, e.g. difficulty 1 gives 1.0 and difficulty 2
        // gives 1.4 times real time.
        float coolMod = 0.6f + 0.4f * Global.Storage.Difficulty;
        if (ChasingCooldown > 0) {
            ChasingCooldown -= Time.deltaTime * coolMod;
        }
        if (TacklingBallCooldown > 0) {
            TacklingBallCooldown -= Time.deltaTime * coolMod;
        }
        if (TacklingPlayerCooldown > 0) {
            TacklingPlayerCooldown -= Time.deltaTime * coolMod;
        }
        if (TakingCooldown > 0) {
            TakingCooldown -= Time.deltaTime * coolMod;
        }
        if (JumpingCooldown > 0) {
            JumpingCooldown -= Time.deltaTime * coolMod;
        }
        if (BlockingCooldown > 0) {
            BlockingCooldown -= Time.deltaTime * coolMod;
        }
        if (HeadingCooldown > 0) {
            HeadingCooldown -= Time.deltaTime * coolMod;
        }
        if (TakingPowerupsCooldown > 0) {
            TakingPowerupsCooldown -= Time.deltaTime * coolMod;
        }
        if (SprintingCooldown > 0) {
            SprintingCooldown -= Time.deltaTime * coolMod;
        }
        if (EvadingCooldown > 0) {
            EvadingCooldown -= Time.deltaTime * coolMod;
        }
        if (SpinningCooldown > 0) {
            SpinningCooldown -= Time.deltaTime * coolMod;
        }
        if (LobbingCooldown > 0) {
            LobbingCooldown -= Time.deltaTime * coolMod;
        }
        if (PassingCooldown > 0) {
            PassingCooldown -= Time.deltaTime * coolMod;
        }
        if (ScoringCooldown > 0) {
            ScoringCooldown -= Time.deltaTime * coolMod;
        }

        // Only opponents in DetectRange are considered, and distance is measured on x alone; when
        // the list is empty, closestOpponent keeps its last value.
        if (playersInRange.Count > 0) {
            float closest = float.PositiveInfinity;
            closestOpponent = null;
            foreach (SoccerPlayer player in playersInRange) {
                float dist = Mathf.Abs(player.transform.position.x - transform.position.x);
                if (dist < closest) {
                    closestOpponent = player;
                    closest = dist;
                }
            }
        }

        // With input disabled, the state machine is frozen and movement is zeroed, but the base
        // Update still runs.
        if (AcceptInput)
        {
            switch (State)
            {
                case States.IDLE_GOALIE:
                    DoIdleGoalie();
                    break;
                case States.IDLE_DEFEND:
                    DoIdleDefend();
                    break;
                case States.IDLE_MIDFIELD:
                    DoIdleMidfield();
                    break;
                case States.IDLE_ATTACK:
                    DoIdleAttack();
                    break;
                case States.CHASE:
                    DoChase();
                    break;
                case States.TACKLE:
                    DoTackle();
                    break;
                case States.TACKLE_PLAYER:
                    DoTacklePlayer();
                    break;
                case States.TAKE:
                    DoTake();
                    break;
                case States.JUMP:
                    DoJump();
                    break;
                case States.BLOCK:
                    DoBlock();
                    break;
                case States.HEAD:
                    DoHead();
                    break;
                case States.POWERUP:
                    DoPowerup();
                    break;
                case States.SPRINT:
                    DoSprint();
                    break;
                case States.KEEP_DISTANCE:
                    DoKeepDistance();
                    break;
                case States.EVADE:
                    DoEvade();
                    break;
                case States.SPIN:
                    DoSpin();
                    break;
                case States.LOB:
                    DoLob();
                    break;
                case States.PASS:
                    DoPass();
                    break;
                case States.SCORE:
                    DoScore();
                    break;
                default:
                    break;
            }
        }
        else
        {
            moveInput = 0;
        }
        // Runs after the state handler, so the moveInput, jumpDown and action calls set this frame
        // are read in the same frame.
        base.Update();
	}

    /// <summary>
    /// Wanders while Ball is set. Every 0.5 to 2.5 seconds it stops (25%), moves to lower x
    /// (37.5%), or tries to move to higher x (37.5%). That last move happens only when
    /// x*goalDirection exceeds (defenseStart - 10)*goalDirection, and otherwise the previous input
    /// is kept.
    /// </summary>
    private void RandomMovement()
    {
        if (Ball != null)
        {
            randomInput -= Time.deltaTime;
            if (randomInput <= 0)
            {
                if (UnityEngine.Random.value < 0.75f)
                {
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        moveInput = -1;
                    }  
                    else if (x * goalDirection > (defenseStart * goalDirection - 10 * goalDirection))
                    {
                        moveInput = 1;
                    }
                }
                else {
                    moveInput = 0;
                }
                randomInput = 0.5f + UnityEngine.Random.value * 2.0f;
            }
        }

    }

    /// <summary>
    /// Goalie: while Ball is null and it stands beyond a threshold one unit from defenseStart, it
    /// walks toward its own goal; otherwise it wanders. The idle checks run afterwards either way.
    /// </summary>
    private void DoIdleGoalie()
    {
        if (Ball == null && x * goalDirection > (defenseStart * goalDirection - 1 * goalDirection))
        {
            moveInput = -1 * goalDirection;
        }
        else
        {
            RandomMovement();
        }
        DoIdle();
    }

    /// <summary>
    /// Defender: while Ball is null it is pulled back behind defenseEnd; otherwise it wanders.
    /// </summary>
    private void DoIdleDefend()
    {
        if (Ball == null && x * goalDirection > defenseEnd * goalDirection)
        {
            moveInput = -1 * goalDirection;
        }
        else
        {
            RandomMovement();
        }
        DoIdle();
    }

    /// <summary>
    /// Midfielder: it is pushed forward until past defenseEnd, pulled back behind attackStart while
    /// Ball is null, and otherwise wanders.
    /// </summary>
    private void DoIdleMidfield()
    {
        if (x * goalDirection < defenseEnd * goalDirection)
        {
            moveInput = 1 * goalDirection;
        }
        else if (Ball == null && x * goalDirection > attackStart * goalDirection)
        {
            moveInput = -1 * goalDirection;
        }
        else
        {
            RandomMovement();
        }
        DoIdle();
    }

    /// <summary>
    /// Attacker: it advances until past attackStart and wanders once it is there.
    /// </summary>
    private void DoIdleAttack()
    {
        if (x * goalDirection < attackStart * goalDirection)
        {
            moveInput = 1 * goalDirection;
        }
        else
        {
            RandomMovement();
        }
        DoIdle();
    }


    /// <summary>
    /// Shared idle decision step. jumpDown is cleared first, so the jump pressed in DoJump lasts a
    /// single frame. The checks run in priority order: unstick, shoot, pass, lob, evade, spin, keep
    /// distance, chase. Only the first one that fires changes State.
    /// </summary>
    private void DoIdle()
    {
        jumpDown = false;
        if (CheckStuck())
        {
            return;
        }
        if (CheckScore())
        {
            return;
        }
        if (CheckPass())
        {
            return;
        }
        if (CheckLob())
        {
            return;
        }
        if (CheckEvade())
        {
            return;
        }
        if (CheckSpin())
        {
            return;
        }
        if (CheckKeepDistance())
        {
            return;
        }
        if (CheckChase())
        {
            return;
        }
    }

    /// <summary>
    /// Once the inherited stuck value exceeds 0.5, picks jump, evade or spin with equal odds;
    /// Range(0,3) returns 0 to 2, so one branch always applies. No cooldown is set here.
    /// </summary>
    private bool CheckStuck() {
        if (stuck > 0.5f) {
            int val = UnityEngine.Random.Range(0,3);
            if (val == 0) {
                State = States.JUMP;
            } else if (val == 1) {
                State = States.EVADE;
            } else if (val == 2) {
                State = States.SPIN;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts a chase when Ball is null and either a ball or an opponent is in DetectRange. The 1
    /// second cooldown is also why the handlers that call this as a fallback do not re-enter CHASE
    /// every frame.
    /// </summary>
    private bool CheckChase()
    {
        if (TryChasing && ChasingCooldown <= 0.0f)
        {
            if ((ballInRange != null || playersInRange.Count > 0) && Ball == null)
            {
                State = States.CHASE;
                ChasingCooldown = 1.0f;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Leaves the chase as soon as Ball is set or nothing is left to chase. Otherwise it steps
    /// toward the tracked ball, or else toward the nearest opponent.
    /// </summary>
    private void DoChase()
    {
        if (Ball != null || (ballInRange == null && playersInRange.Count == 0))
        {
            GoIdle();
        }
        else
        {
            if (ballInRange != null)
            {
                if (ballInRange.transform.position.x * goalDirection > x * goalDirection)
                {
                    moveInput = 1 * goalDirection;
                }
                else
                {
                    moveInput = -1 * goalDirection;
                }
                debugTarget = ballInRange.transform.position;
            }
            else if (closestOpponent != null)
            {
                if (closestOpponent.transform.position.x * goalDirection > x * goalDirection)
                {
                    moveInput = 1 * goalDirection;
                }
                else
                {
                    moveInput = -1 * goalDirection;
                }
                debugTarget = closestOpponent.transform.position;
            }
        }

        // Reactions are tried in this order once movement is set, and the first that fires takes
        // over the state; if none fires, CheckBallIdle(true) ends the chase once Ball is set.
        if (CheckKeepDistance())
        {
            return;
        }
        if (CheckTacklePlayer())
        {
            return;
        }
        if (CheckTackle())
        {
            return;
        }
        if (CheckTake())
        {
            return;
        }
        if (CheckBlock())
        {
            return;
        }
        if (CheckSprint())
        {
            return;
        }
        if (CheckHead())
        {
            return;
        }
        
        CheckBallIdle(true);
    }

    /// <summary>
    /// Requires at least one listed teammate. It fires at once while the ball's possessor defends
    /// the goal this player attacks; otherwise it fires when any listed teammate is within 2.5
    /// units on x.
    /// </summary>
    private bool CheckKeepDistance()
    {
        if (keepDistancePlayers.Count > 0)
        {
            bool inKeepDistanceRange = false;
            if (SoccerBall.instance != null && SoccerBall.instance.Possessor != null && SoccerBall.instance.Possessor.defendGoal == attackGoal)
            {
                inKeepDistanceRange = true;
            }
            else {
                foreach (SoccerPlayer other in keepDistancePlayers)
                {
                    if (Math.Abs(other.transform.position.x - transform.position.x) < 2.5f)
                    {
                        inKeepDistanceRange = true;
                    }
                }
            }
            if (inKeepDistanceRange)
            {
                State = States.KEEP_DISTANCE;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Spreads out from nearby teammates. It first drops entries more than 4 units away (iterating
    /// backwards so RemoveAt does not skip items), then steps away when all remaining teammates are
    /// on one side. With teammates on both sides, moveInput keeps its last value.
    /// </summary>
    private void DoKeepDistance()
    {
        // clean up old ones
        bool playersLeft = false;
        bool playersRight = false;
        for (int i = keepDistancePlayers.Count - 1; i >= 0; i--) {
            if (Math.Abs(keepDistancePlayers[i].transform.position.x - transform.position.x) > 4)
            {
                keepDistancePlayers.RemoveAt(i);
            }
        }
        foreach (SoccerPlayer other in keepDistancePlayers)
        {
            if (other.transform.position.x < x)
            {
                playersLeft = true;
            }
            else {
                playersRight = true;
            }
        }
        if (playersLeft && !playersRight)
        {
            moveInput = 1;
        }
        else if (playersRight && !playersLeft)
        {
            moveInput = -1;
        }
        // Returns to idle only when no teammates remain and a chase does not start instead.
        if (keepDistancePlayers.Count == 0 && !CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(true);
    }

    /// <summary>
    /// Fires when the base class reports tackle targets and Ball is null. It sets both tackle
    /// cooldowns to 6 seconds, so a ball tackle also blocks a player tackle.
    /// </summary>
    private bool CheckTackle()
    {
        if (TryTacklingBall && TacklingBallCooldown <= 0.0f && tacklePlayers.Count > 0 && Ball == null)
        {
            State = States.TACKLE;
            TacklingPlayerCooldown = 6.0f; // prevent ai from double tackling
            TacklingBallCooldown = 6.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Calls Tackle only while the base tackle value is 0, which keeps it from restarting a tackle
    /// already in progress. It leaves when Global.PlayerHasBall is false, or when no targets remain
    /// and no chase starts.
    /// </summary>
    private void DoTackle()
    {
        if (tackle == 0)
        {
            Tackle();
        }
        if (!Global.PlayerHasBall || (tacklePlayers.Count == 0 && !CheckChase()))
        {
            GoIdle();
        }
        CheckBallIdle(true);
    }

    /// <summary>
    /// Same shared 6 second lockout as CheckTackle, but triggered by an opponent inside
    /// TacklePlayerRange.
    /// </summary>
    private bool CheckTacklePlayer()
    {
        if (TryTacklingPlayer &&TacklingPlayerCooldown <= 0.0f && inTacklePlayerRange && Ball == null)
        {
            State = States.TACKLE_PLAYER;
            TacklingPlayerCooldown = 6.0f; // prevent ai from double tackling
            TacklingBallCooldown = 6.0f;
            return true;
        }
        return false;
    }

    private void DoTacklePlayer()
    {
        if (tackle == 0)
        {
            Tackle();
        }
        // With no target in tackle reach yet, it steers toward closestOpponent as computed in
        // Update.
        if (tacklePlayers.Count == 0)
        {
            if (closestOpponent.transform.position.x * goalDirection > x * goalDirection) {
                moveInput = 1 * goalDirection;
            }
            else {
                moveInput = -1 * goalDirection;
            }
        }
        if (tacklePlayers.Count == 0 && !CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(true);
    }

    /// <summary>
    /// Fires when the base class lists players the ball can be taken from; the 3 second cooldown
    /// stops a second attempt straight away.
    /// </summary>
    private bool CheckTake()
    {
        if (TryTaking && TakingCooldown <= 0.0f && takeBallPlayers.Count > 0 && Ball == null)
        {
            State = States.TAKE;
            TakingCooldown = 3.0f; // prevent ai from double taking
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts TakeBall only when takeBall is 0, and goes idle once nobody is in reach and no chase
    /// starts.
    /// </summary>
    private void DoTake()
    {
        if (takeBall == 0)
        {
            TakeBall();
        }
        if (takeBallPlayers.Count == 0 && !CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(true);
    }

    private bool CheckJump()
    {
        if (TryJumping && JumpingCooldown <= 0.0f)
        {
            State = States.JUMP;
            JumpingCooldown = 1.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Presses jump for this frame and goes idle at once; DoIdle clears jumpDown on the next frame.
    /// </summary>
    private void DoJump()
    {
        jumpDown = true;
        GoIdle();
    }

    /// <summary>
    /// Both block and head fire on a non-null headerBall. DoChase tries CheckBlock first, so
    /// heading is reached only while blocking is cooling down or switched off.
    /// </summary>
    private bool CheckBlock()
    {
        if (TryBlocking && BlockingCooldown <= 0.0f && headerBall != null)
        {
            State = States.BLOCK;
            BlockingCooldown = 2.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Holds jump every frame until headerBall is gone.
    /// </summary>
    private void DoBlock()
    {
        jumpDown = true;
        if (headerBall == null && !CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(true);
    }

    private bool CheckHead()
    {
        if (TryHeading && HeadingCooldown <= 0.0f && headerBall != null)
        {
            State = States.HEAD;
            HeadingCooldown = 3.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// HeaderAction runs only while Header is 0, so one header is started per activation.
    /// </summary>
    private void DoHead()
    {
        if (Header == 0)
        {
            HeaderAction();
        }
        if (headerBall == null && !CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(true);
    }

    private bool CheckPowerup()
    {
        if (TryTakingPowerups && TakingPowerupsCooldown <= 0.0f)
        {
            State = States.POWERUP;
            TakingPowerupsCooldown = 5.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns to idle straight away without other action.
    /// </summary>
    private void DoPowerup()
    {
        GoIdle();
    }

    private bool CheckSprint()
    {
        if (TrySprinting && SprintingCooldown <= 0.0f && inSprintRange && Ball == null)
        {
            State = States.SPRINT;
            SprintingCooldown = 5.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sprint is triggered only while the base sprint value is 0. CheckBallIdle(false) ends the
    /// sprint if Ball becomes null.
    /// </summary>
    private void DoSprint()
    {

        if (sprint == 0)
        {
            Sprint();
        }
        if (!inSprintRange && !CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(false);
    }

    /// <summary>
    /// Evade and lob share inEvadeLobRange and both need Ball set. DoIdle tests CheckLob first, so
    /// evading fires only while lobbing is cooling down or disabled.
    /// </summary>
    private bool CheckEvade()
    {
        if (TryEvading && EvadingCooldown <= 0.0f && inEvadeLobRange && Ball != null)
        {
            State = States.EVADE;
            EvadingCooldown = 5.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Evades once and goes idle in the same frame; if evade is already non-zero, it waits in this
    /// state until it is 0 or Ball is lost.
    /// </summary>
    private void DoEvade()
    {
        if (evade == 0)
        {
            Evade();
            GoIdle();
        }
        CheckBallIdle(false);
    }

    private bool CheckSpin()
    {
        if (TrySpinning && SpinningCooldown <= 0.0f && inSpinRange && Ball != null)
        {
            State = States.SPIN;
            SpinningCooldown = 5.0f;
            return true;
        }
        return false;
    }

    private void DoSpin()
    {
        if (spin == 0)
        {
            Spin();
            GoIdle();
        }
        if(!inSpinRange && !CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(false);
    }

    private bool CheckLob()
    {
        if (TryLobbing && LobbingCooldown <= 0.0f && inEvadeLobRange && Ball != null)
        {
            State = States.LOB;
            LobbingCooldown = 2.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// A shot takes several frames: the first frame zeroes movement, the next frame calls
    /// StartShoot, and later frames wait until the base shooting value exceeds 1 before calling
    /// Shoot.
    /// </summary>
    private void DoLob()
    {
        if (Ball != null)
        {
            if (moveInput != 0)
            {
                moveInput = 0;
            }
            else if (shooting > 0)
            {
                if (shooting > 1)
                {
                    Shoot(Vector2.zero);
                    Debug.Log(name + " lobbing");
                }
            }
            else
            {
                StartShoot();
                Debug.Log(name + " starts lob");
            }
        }
        if (!inEvadeLobRange && !CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(false);
    }

    /// <summary>
    /// Fires while Ball is set and at least one teammate is in PassRange.
    /// </summary>
    private bool CheckPass() {
        if (TryPassing && PassingCooldown <= 0.0f && passRangePlayers.Count > 0 && Ball != null)
        {
            State = States.PASS;
            PassingCooldown = 2.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the teammate with the smallest positive x gap, measured as own x minus theirs, so only
    /// teammates at lower x qualify. That is independent of goalDirection, and e.g. teammates at x
    /// - 3 and x + 1 yield the one at x - 3.
    /// </summary>
    private void DoPass()
    {
        float closest = Single.MaxValue;
        float dist;
        SoccerPlayer passTarget = null;
        foreach (SoccerPlayer teammate in passRangePlayers)
        {
            dist = (transform.position.x - teammate.transform.position.x);
            if (dist > 0 && dist < closest)
            {
                passTarget = teammate;
                closest = dist;
            }
        }
        // passTarget only decides whether the shot sequence runs; Shoot itself receives
        // Vector2.zero, as in DoLob.
        if (passTarget != null)
        {
            if (moveInput != 0)
            {
                moveInput = 0;
            }
            else if (shooting > 0)
            {
                if (shooting > 1)
                {
                    Shoot(Vector2.zero);
                    Debug.Log(name + " passing");
                }
            }
            else
            {
                StartShoot();
            }
        }
        if (passRangePlayers.Count == 0 && !CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(false);
    }

    /// <summary>
    /// Fires while Ball is set and the attacked goal lies in either shooting detector; the 4 second
    /// cooldown spaces out repeated shots.
    /// </summary>
    private bool CheckScore() {
        if (TryScoring && ScoringCooldown <= 0.0f && (inShootCloseRange || inShootFarRange) && Ball != null)
        {
            State = States.SCORE;
            ScoringCooldown = 4.0f;
            return true;
        }
        return false;
    }
    private void DoScore()
    {
        // Close range: movement stops, then the shot is released once shooting exceeds 0.4, the
        // shortest charge used here.
        if (inShootCloseRange)
        {
            if (moveInput != 0)
            {
                moveInput = 0;
            }
            else if (shooting > 0)
            {
                if (shooting > 0.4f)
                {
                    Shoot(Vector2.zero);
                    Debug.Log(name + " scoring (close)");
                }
            }
            else
            {
                StartShoot();
            }
        }
        else if (inShootFarRange)
        {
            if (moveInput != 1 * goalDirection)
            {
                moveInput = 1 * goalDirection;
            }
            else if (shooting > 0)
            {
                if (shooting >= 1.5f)
                {
                    Shoot(Vector2.zero);
                    Debug.Log(name + " scoring (far)");
                }
            }
            else
            {
                StartShoot();
            }
        }
        else if (!CheckChase())
        {
            GoIdle();
        }
        CheckBallIdle(false);
    }

    /// <summary>
    /// Also clears debugTarget. If no role flag is set, State is left unchanged.
    /// </summary>
    private void GoIdle()
    {
        debugTarget = Vector2.zero;
        if (Defender)
        {
            State = States.IDLE_DEFEND;
        }
        else if (Goalie)
        {
            State = States.IDLE_GOALIE;
        }
        else if (Midfield)
        {
            State = States.IDLE_MIDFIELD;
        }
        else if (Attacker)
        {
            State = States.IDLE_ATTACK;
        }
    }

    /// <summary>
    /// ballNeeded true is used by the states that try to win the ball, which end once Ball is set;
    /// false is used by the states with the ball, which end once Ball is null.
    /// </summary>
    private void CheckBallIdle(bool ballNeeded)
    {
        if ((ballNeeded && Ball != null) || (!ballNeeded && Ball == null))
        {
            GoIdle();
        }
    }

    /// <summary>
    /// Routes each trigger entry by the identity of the detector that fired. Team membership is
    /// decided by comparing the other player's defendGoal with this player's goals, and entries
    /// from any other detector are passed to the base class.
    /// </summary>
    public void OnDetectorEnter(TriggerDetector detector, Collider2D collider)
    {
        GameObject other = collider.gameObject;
        bool enemy = IsOpponent(other);
        bool friendly = IsTeammate(other);
        if (detector == DetectRange)
        {
            SoccerPlayer player = other.GetComponent<SoccerPlayer>();
            // Contains guards against adding an opponent twice when it re-enters DetectRange.
            if (enemy && !playersInRange.Contains(player))
            {
                playersInRange.Add(player);
            }
            // Only the first ball is tracked; a second ball entering is ignored until the first
            // leaves.
            if (ballInRange == null && other.CompareTag("Ball"))
            {
                ballInRange = other;
            }
        }
        else if (detector == EvadeLobRange)
        {
            if (enemy)
            {
                inEvadeLobRange = true;
            }
        }
        else if (detector == PassRange)
        {
            if (friendly)
            {
                passRangePlayers.Add(other.GetComponent<SoccerPlayer>());
            }
        }
        else if (detector == ShootCloseRange)
        {
            // The shooting flags react only to the attackGoal object itself, not to other goals.
            if (other == attackGoal)
            {
                inShootCloseRange = true;
            }
        }
        else if (detector == ShootFarRange)
        {
            if (other == attackGoal)
            {
                inShootFarRange = true;
            }
        }
        else if (detector == SpinRange)
        {
            if (enemy)
            {
                inSpinRange = true;
            }
        }
        else if (detector == SprintRange)
        {
            if (enemy)
            {
                inSprintRange = true;
            }
        }
        else if (detector == TacklePlayerRange)
        {
            if (enemy)
            {
                inTacklePlayerRange = true;
            }
        }
        else if (detector == KeepDistanceRange)
        {
            if (friendly)
            {
                keepDistancePlayers.Add(other.GetComponent<SoccerPlayer>());
            }
        }
        else
        {
            base.OnDetectorEnter(detector, collider);
        }
    }
    /// <summary>
    /// Exit handling mirrors entry per detector. Except for DetectRange and the shooting ranges, it
    /// matches the leaving object by its "Player" or "Opponent" tag rather than by the team test
    /// used on entry.
    /// </summary>
    public void OnDetectorExit(TriggerDetector detector, Collider2D collider)
    {
        GameObject other = collider.gameObject;
        if (detector == DetectRange)
        {
            SoccerPlayer player = other.GetComponent<SoccerPlayer>();
            // The null check covers non-player colliders, such as the ball, leaving DetectRange.
            if (player != null && playersInRange.Contains(player))
            {
                playersInRange.Remove(player);
            }
            // Reference comparison, so only the tracked ball clears ballInRange.
            if (ballInRange == other)
            {
                ballInRange = null;
            }
        }
        else if (detector == EvadeLobRange)
        {
            if (other.CompareTag("Player"))
            {
                inEvadeLobRange = false;
            }
        }
        else if (detector == PassRange)
        {
            if (other.CompareTag("Opponent"))
            {
                passRangePlayers.Remove(other.GetComponent<SoccerPlayer>());
            }
        }
        else if (detector == ShootCloseRange)
        {
            if (other == attackGoal)
            {
                inShootCloseRange = false;
            }
        }
        else if (detector == ShootFarRange)
        {
            if (other == attackGoal)
            {
                inShootFarRange = false;
            }
        }
        else if (detector == SpinRange)
        {
            if (other.CompareTag("Player"))
            {
                inSpinRange = false;
            }
        }
        else if (detector == SprintRange)
        {
            if (other.CompareTag("Player"))
            {
                inSprintRange = false;
            }
        }
        else if (detector == TacklePlayerRange)
        {
            if (other.CompareTag("Player"))
            {
                inTacklePlayerRange = false;
            }
        }
        else if (detector == KeepDistanceRange)
        {
            if (other.CompareTag("Opponent"))
            {
                keepDistancePlayers.Remove(other.GetComponent<SoccerPlayer>());
            }
        }
        else
        {
            base.OnDetectorExit(detector, collider);
        }
    }

    /// <summary>
    /// A player is a teammate when it defends the same goal; objects without a SoccerPlayer
    /// component never count.
    /// </summary>
    private bool IsTeammate(GameObject obj)
    {
        SoccerPlayer s = obj.GetComponent<SoccerPlayer>();
        if (s != null && s.defendGoal == defendGoal)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A player is an opponent when it defends the goal this player attacks.
    /// </summary>
    private bool IsOpponent(GameObject obj)
    {
        SoccerPlayer s = obj.GetComponent<SoccerPlayer>();
        if (s != null && s.defendGoal == attackGoal)
        {
            return true;
        }
        return false;
    }
}
