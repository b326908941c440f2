/*
 * Runs the player-controlled soccer player on top of SoccerPlayer. Start finds the named touch
 * buttons and the goals, binds gamepad and keyboard input according to PID, and publishes the
 * instance through the static Current. Each Update turns the controls into the base class's held
 * flags and just-pressed/released edges before calling base.Update, while FixedUpdate feeds the
 * walk axis into moveInput and adds up walked distance for a marathon achievement. Pickups play a
 * sound and update counters, saved storage, analytics and achievements. Kill starts a three-second
 * blink, and one second in the player respawns at LastCheckpoint with input restored.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

using InControl;
using Trollpants.CloudOnce;

public class HumanPlayer : SoccerPlayer {
	/// <summary>
	/// Set only by a Start that runs without IsInMenu, so it holds the last such instance.
	/// </summary>
	public static HumanPlayer Current;

	public SoccerPlayerControls controls;

	public GameObject Container;
	public Camera MainCamera;
	
	/// <summary>
	/// Cups collected since the last ball container spawned; reset to 0 when a container spawns.
	/// </summary>
	int cups;
	/// <summary>
	/// The check is exact equality after incrementing, so a value below 1 never spawns a container.
	/// </summary>
	public int numberOfCupsForBall;
	
	/// <summary>
	/// Starts at the spawn position; Update moves the player here during the death sequence.
	/// </summary>
	public Vector3 LastCheckpoint;
	
	/// <summary>
	/// Seconds left in the death sequence, with 0 meaning alive; Kill sets it to 3.
	/// </summary>
	float died;

	InControl.TouchButtonControl HeaderButton;
	InControl.TouchButtonControl AirkickButton;
	InControl.TouchButtonControl TackleButton;
	InControl.TouchButtonControl EvadeButton;
	InControl.TouchButtonControl TakeBallButton;
	InControl.TouchButtonControl SpinButton;
	InControl.TouchButtonControl JumpButton;
	InControl.TouchButtonControl SprintButton;
	InControl.TouchButtonControl ShootButton;

	/// <summary>
	/// When true, Start does only the base setup, leaving controls, touch buttons and Current
	/// unassigned.
	/// </summary>
	public bool IsInMenu;

	public bool InPossession {
		get {return Ball != null;}
	}
	
	protected override void Start() {
		base.Start();

		if (!IsInMenu) {
				// Each lookup needs a scene object with exactly this name, because Find returns
				// null when there is none.
				HeaderButton  = GameObject.Find("TouchButton Header").GetComponent<InControl.TouchButtonControl>();
				AirkickButton = GameObject.Find("TouchButton Airkick").GetComponent<InControl.TouchButtonControl>();
				TackleButton  = GameObject.Find("TouchButton Tackle").GetComponent<InControl.TouchButtonControl>();
				EvadeButton   = GameObject.Find("TouchButton Evade").GetComponent<InControl.TouchButtonControl>();
				TakeBallButton= GameObject.Find("TouchButton TakeBall").GetComponent<InControl.TouchButtonControl>();
				SpinButton    = GameObject.Find("TouchButton Spin").GetComponent<InControl.TouchButtonControl>();
				JumpButton    = GameObject.Find("TouchButton Jump").GetComponent<InControl.TouchButtonControl>();
				SprintButton  = GameObject.Find("TouchButton LTrigger").GetComponent<InControl.TouchButtonControl>();
				ShootButton   = GameObject.Find("TouchButton RTrigger").GetComponent<InControl.TouchButtonControl>();
				
				// The loop can reassign both goals whenever a matching name appears, even one that
				// was already set; objects with other names are ignored.
				if (defendGoal == null || attackGoal == null) {
					GameObject[] goals = GameObject.FindGameObjectsWithTag("Goal");
					foreach(GameObject goal in goals ) {
						if(goal.name == "OwnGoal" || goal.name == "Goal1") {
							defendGoal = goal;
						}
						else if (goal.name == "Goal" || goal.name == "Goal2") {
							attackGoal = goal;
						}
					}
				}
				if (attackGoal == null) {
					attackGoal = GameObject.FindGameObjectWithTag("Opponent");
				}
				
				controls = new SoccerPlayerControls();
				// Returning here also skips the keyboard bindings, Current, AcceptInput and the
				// checkpoint.
				if (InputManager.Devices == null) {
					Debug.LogError("No InControl Manager in scene!");
					return;
				}
				// PID is 1-based, so player 2 uses device index 1. Player 1 gets gamepad bindings
				// even with no device present, while for example PID 2 with one device gets
				// keyboard bindings only.
				if (InputManager.Devices.Count >= PID || PID==1) {
					if (InputManager.Devices.Count >= PID) {
						controls.Device = InputManager.Devices[PID-1];
					}
					controls.Left.AddDefaultBinding(InputControlType.DPadLeft);
					controls.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
					controls.Right.AddDefaultBinding(InputControlType.DPadRight);
					controls.Right.AddDefaultBinding(InputControlType.LeftStickRight);
					controls.Jump.AddDefaultBinding(InputControlType.Action1);
					controls.TackleEvade.AddDefaultBinding(InputControlType.Action2);
					controls.TakeBallSpin.AddDefaultBinding(InputControlType.Action3);
					controls.HeaderAirkick.AddDefaultBinding(InputControlType.Action4);
					controls.Shoot.AddDefaultBinding(InputControlType.RightTrigger);
					controls.Sprint.AddDefaultBinding(InputControlType.LeftTrigger);
					controls.Confirm.AddDefaultBinding(InputControlType.Action1);
					controls.Back.AddDefaultBinding(InputControlType.Action2);
					controls.Back.AddDefaultBinding(InputControlType.Back);
					controls.Start.AddDefaultBinding(InputControlType.Start);
					controls.Pause.AddDefaultBinding(InputControlType.Start);
					controls.Pause.AddDefaultBinding(InputControlType.Menu);
				}
				// Player 1 uses the arrows plus M, L, period and comma. Every other PID shares the
				// S/E/D/F cluster with Tab, 2, W and Q.
				controls.Left.AddDefaultBinding(PID==1?Key.LeftArrow:Key.S);
				controls.Right.AddDefaultBinding(PID==1?Key.RightArrow:Key.F);
				controls.Jump.AddDefaultBinding(PID==1?Key.UpArrow:Key.E);
				controls.TackleEvade.AddDefaultBinding(PID==1?Key.DownArrow:Key.D);
				controls.TakeBallSpin.AddDefaultBinding(PID==1?Key.M:Key.Tab);
				controls.HeaderAirkick.AddDefaultBinding(PID==1?Key.L:Key.Key2);
				controls.Shoot.AddDefaultBinding(PID==1?Key.Period:Key.W);
				controls.Sprint.AddDefaultBinding(PID==1?Key.Comma:Key.Q);

				// Menu confirm, back, start and pause keys are bound for player 1 only.
				if (PID == 1) {
					controls.Confirm.AddDefaultBinding(Key.Return);
					controls.Back.AddDefaultBinding(Key.Escape);
					controls.Start.AddDefaultBinding(Key.Space);
					controls.Pause.AddDefaultBinding(Key.Escape);
				}
		
				Current = this;
				
				cups = 0;	
				died = 0;
				
				AcceptInput = true;
				
				if (MainCamera == null) {
					MainCamera = Camera.main;
				}
				
				// Outside a duel, the nation comes from the stored PlayNation index into
				// NationCodes.
				if (GameObject.FindObjectOfType<SoccerDuel>() == null) {
					this.Nation = Global.NationCodes[Global.Storage.PlayNation];
				}

				LastCheckpoint = transform.position;
		}
	}

	/// <summary>
	/// Paired touch buttons swap by possession: header, tackle and take-ball show without the ball,
	/// and airkick, evade and spin show with it. On the jump button, gloves' yellow takes
	/// precedence over winged shoes' cyan.
	/// </summary>
	protected override void UpdateButtons() {
		bool hasBall = ball != null;
		HeaderButton. enabled = ! hasBall;
		AirkickButton.enabled = hasBall;
		TackleButton. enabled = ! hasBall;
		EvadeButton.  enabled = hasBall;
		TakeBallButton.enabled = ! hasBall;
		SpinButton.   enabled = hasBall;

		JumpButton.button.IdleColor   = gloves ? Color.yellow : (wingedShoes ? Color.cyan : Color.white);
		SprintButton.button.IdleColor = dashShoes ? Color.yellow : Color.white;
		ShootButton.button.IdleColor  = goldShoes ? Color.yellow : Color.white;
	}	
	
	/// <summary>
	/// Every call plays the sound and counts a cup. Only the call that reaches numberOfCupsForBall
	/// sends analytics and spawns a container, then resets the count.
	/// </summary>
	public void GotCup(Vector3 location, Transform overrider = null) {
		if(goldCupSound != null) {
			goldCupSound.Play();
		}
		
		cups++;
		if (cups == numberOfCupsForBall) {
			string action = "Got the Cups";
			Analytics.CustomEvent(action, new Dictionary<string, object>
		    {
		        { "levelId", Global.CurrentLevel },
		        { "levelName", SceneManager.GetActiveScene().name },
		        { "time", Time.timeSinceLevelLoad },
		        { "restarts", Global.NumberOfRestarts },
		        { "deaths", Global.NumberOfDeaths }
		    });

			// Google Analytics, timing event
			// skip if there is no instance in the scene
			if (GoogleAnalyticsV4.instance) {
				GoogleAnalyticsV4.instance.LogTiming(new TimingHitBuilder()
				   .SetTimingCategory("Progress")           // Category of this timing hit
				   .SetTimingInterval((long)(Time.timeSinceLevelLoad*1000)) // Time in the level in milliseconds
				   .SetTimingName("Level"+Global.CurrentLevel)            // The name of this timing hit
				   .SetTimingLabel(action)             // The label associated with this hit
				   .SetCustomMetric(1, Global.NumberOfRefills.ToString())
				   .SetCustomMetric(2, Global.NumberOfDeaths.ToString())
				   .SetCustomMetric(3, Global.NumberOfRestarts.ToString())
				);
			}

			// An overrider supplies the whole position, not just the height.
			if (overrider != null) location = overrider.position;

			// The container spawns 7 units above the camera and lands at y 0.5 or at the
			// overrider's height. For example, with the camera at y 3 it spawns at y 10.
			location.y = MainCamera.transform.position.y + 7;
			BallContainer container = ((GameObject) Instantiate(Container, location, Quaternion.identity)).GetComponent<BallContainer>();
			location.y = overrider == null ? 0.5f : overrider.position.y;
			container.SetLandLocation(location);	
			cups = 0;
		}
	}

	/// <summary>
	/// Croissants are saved only for levels above 0; otherwise the call just plays the sound and
	/// logs a warning.
	/// </summary>
	public void GotCroissant(int croissantID) {
		if(goldCupSound != null) {
			goldCupSound.Play();
		}
		if (Global.CurrentLevel > 0) {
			Global.Storage.Croissants[Global.CurrentLevel]++;
			// Each level has three flag slots, so croissantID is expected to be 0 to 2; level 4
			// with ID 2 sets index 14.
			Global.Storage.CroissantGone[Global.CurrentLevel*3+croissantID]=true;
			Debug.Log("Got Croissant " + Global.CurrentLevel + ", " + croissantID);
			Analytics.CustomEvent("Got a Croissant", new Dictionary<string, object>
		    {
		        { "levelId", Global.CurrentLevel },
		        { "levelName", SceneManager.GetActiveScene().name },
		        { "croissantId", croissantID },
		        { "time", Time.timeSinceLevelLoad },
		        { "restarts", Global.NumberOfRestarts },
		        { "deaths", Global.NumberOfDeaths }
		    });

			// Google Analytics, timing event
			// skip if there is no instance in the scene
			if (GoogleAnalyticsV4.instance) {
				GoogleAnalyticsV4.instance.LogTiming(new TimingHitBuilder()
				   .SetTimingCategory("Progress")           // Category of this timing hit
				   .SetTimingInterval((long)(Time.timeSinceLevelLoad*1000)) // Time in the level in milliseconds
				   .SetTimingName("Level"+Global.CurrentLevel)            // The name of this timing hit
				   .SetTimingLabel("GotCroissant"+croissantID)             // The label associated with this hit
				   .SetCustomMetric(1, Global.NumberOfRefills.ToString())
				   .SetCustomMetric(2, Global.NumberOfDeaths.ToString())
				   .SetCustomMetric(3, Global.NumberOfRestarts.ToString())
				);
			}
			
			// Storage is committed before the achievement progress below is computed from it.
			Global.CommitStorage();

			// Progress is the area's collected count as a percentage of three per level. Levels
			// 1-7 and 8-14 each hold 21, and levels 15-22 hold 24, so 10 croissants in area 1 give
			// 10/0.21 ≈ 47.6. Levels above 22 update only the overall total.
			int partialCount;
			if (Global.CurrentLevel <= 7) {
				partialCount = 0;
				for (int l = 1; l <= 7; l++) {
					partialCount += Global.Storage.Croissants[l];
				}
				Achievements.PerfectArea1.Increment(partialCount/0.21, null);
			}
			else if (Global.CurrentLevel <= 14) {
				partialCount = 0;
				for (int l = 8; l <= 14; l++) {
					partialCount += Global.Storage.Croissants[l];
				}
				Achievements.PerfectArea2.Increment(partialCount/0.21, null);
			}
			else if (Global.CurrentLevel <= 22) {
				partialCount = 0;
				for (int l = 15; l <= 22; l++) {
					partialCount += Global.Storage.Croissants[l];
				}
				Achievements.PerfectArea3.Increment(partialCount/0.24, null);
			}
			// Levels 1-34 hold 102 croissants, hence the division by 1.02 for a percentage.
			partialCount = 0;
			for (int l = 1; l <= 34; l++) {
				partialCount += Global.Storage.Croissants[l];
			}
			Achievements.PerfectCroissants.Increment(partialCount/1.02, null);
		}
		else {
			Debug.LogWarning("Not saving Croissant " + Global.CurrentLevel + ", " + croissantID);
		}
	}
	
	/// <summary>
	/// Each power-up pickup plays the shared pickup sound if one is assigned and sets the matching
	/// property.
	/// </summary>
	public void GotGloves() {
		if(goldCupSound != null) {
			goldCupSound.Play();
		}
		Gloves = true;
	}

	public void GotWingedShoes() {
		if(goldCupSound != null) {
			goldCupSound.Play();
		}
		WingedShoes = true;
	}
	public void GotGoldShoes() {
		if(goldCupSound != null) {
			goldCupSound.Play();
		}
		GoldShoes = true;
	}
	public void GotDashShoes() {
		if(goldCupSound != null) {
			goldCupSound.Play();
		}
		DashShoes = true;
	}

	/// <summary>
	/// The shout plays only when not already dying. A repeated Kill still restarts the timer at 3
	/// and counts another death. A carried ball is made to vanish.
	/// </summary>
	public void Kill(bool shout) {
		if (died == 0 && shout) fallenSound.Play();
		died = 3f;
		AcceptInput = false;
		if (Ball != null) {
			Debug.Log("Byeball!");
			Ball.Vanish();
		}
		Global.NumberOfDeaths++;
	}

	/// <summary>
	/// moveInput is set before base.FixedUpdate so the base physics step uses this tick's input.
	/// </summary>
	protected override void FixedUpdate() {
		if (AcceptInput) {
			moveInput = controls.Walk.Value;
		}
		else {
			moveInput = 0;
		}
		base.FixedUpdate();
		if (!Global.Storage.AchMarathon) {
			if (Grounded) {
				// Horizontal distance per tick is divided by 1760 (yards per mile), so one world
				// unit counts as a yard. At 10 units/s and a 0.02 s step, that adds about 0.000114
				// miles.
				Global.Storage.MilesWalked += Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x)*Time.fixedDeltaTime/1760f;
			}
			// 26 miles, or 45,760 units, completes the marathon; the flag then stops further
			// tracking.
			if (Global.Storage.MilesWalked >= 26) {
				Global.Storage.AchMarathon = true;
				Achievements.Marathon.Increment(100, null);
			}
		}
	}

	private void OnDestroy() {
		if (!Global.Storage.AchMarathon && Global.Storage.MilesWalked > 0) {
			// Reports partial progress as a percentage of 26 miles, so 13 miles walked gives 50.
			Achievements.Marathon.Increment(Global.Storage.MilesWalked/0.26, null);
		}
	}

	protected override void Update () {
		// Previous states are captured before reading new ones, so the edges below compare this
		// frame against the last.
		sprintPrev = sprintDown;
		shootPrev = shootDown;
		tackleEvadePrev = tackleEvadeDown;
		headerAirkickPrev = headerAirkickDown;
		takeBallSpinPrev = takeBallSpinDown;
		if (AcceptInput) {
			// jumpDown is cleared after base.Update, so a jump press is seen by the base for one
			// frame.
			if (!jumpDown) jumpDown = controls.Jump.IsPressed;
			sprintDown = controls.Sprint.IsPressed;
			shootDown = controls.Shoot.IsPressed;
			tackleEvadeDown = controls.TackleEvade.IsPressed;
			headerAirkickDown = controls.HeaderAirkick.IsPressed;
			takeBallSpinDown = controls.TakeBallSpin.IsPressed;
			if (controls.Pause.WasPressed) {
				Global.Paused = ! Global.Paused;
			}
		}
		else {
			// While input is blocked, all held flags drop. A button held when blocking starts
			// therefore still produces one release edge on that frame, because its previous value
			// is kept.
			sprintDown = false;
			shootDown = false;
			tackleEvadeDown = false;
			headerAirkickDown = false;
			takeBallSpinDown = false;
			sprintJustDown = false;
			sprintJustUp = false;
			shootJustDown = false;
			shootJustUp = false;
			tackleEvadeJustDown = false;
			headerAirkickJustDown = false;
			takeBallSpinJustDown = false;
		}
		sprintJustDown = sprintDown && !sprintPrev;
		sprintJustUp = !sprintDown && sprintPrev;
		shootJustDown = shootDown && !shootPrev;
		shootJustUp = !shootDown && shootPrev;
		tackleEvadeJustDown = tackleEvadeDown && !tackleEvadePrev;
		headerAirkickJustDown = headerAirkickDown && !headerAirkickPrev;
		takeBallSpinJustDown = takeBallSpinDown && !takeBallSpinPrev;
		// Renderer visibility flips every 1/16 second while the timer runs. The frame on which the
		// timer falls below 2, one second after Kill, teleports the player to LastCheckpoint and
		// restores input.
		if (died > 0) {
			float olddied = died;
			died-=Time.deltaTime;
			GetComponent<Renderer>().enabled = ((int)(died*16))%2 == 0;
			if (died <= 0) {
				died = 0;
			}
			else if (died < 2 && olddied >= 2) {
				transform.position = LastCheckpoint;
				AcceptInput = true;
			}
		}
		
		base.Update();
		// Cleared after base.Update has used it, so a jump press lasts only this frame.
		jumpDown = false;
	}
}
