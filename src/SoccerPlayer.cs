/*
 * Drives one soccer player: it turns button flags into physics movement, ball possession and timed
 * moves such as shooting, tackling, spinning, evading, headers, sprinting and dashing. Collision
 * callbacks keep the grounding list and the glide state. Trigger-detector callbacks keep lists of
 * opponents, and a ball, that are in range. Update reads the input edges and starts jumps and
 * actions. FixedUpdate then sets velocity and counts down each action timer; the timers run
 * through one else-if chain, so only one advances per physics step. Possession moves between
 * players by setting Ball on both sides together with the ball's Possessor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Trollpants;

public class SoccerPlayer : MonoBehaviour, TriggerListener {
	public bool debugMovement;
	public float moveSpeed;
	public float jumpForce;
	
	protected Vector3 faceLeft;
	protected Vector3 faceRight;
	
	/// <summary>
	/// The Down, Prev and JustDown/JustUp button flags are only read in this class, by Update, to
	/// pick at most one action per frame; the first true branch of its else-if chain wins.
	/// </summary>
	protected bool tackleEvadeDown, headerAirkickDown, sprintDown, shootDown, takeBallSpinDown;
	protected bool tackleEvadePrev, headerAirkickPrev, sprintPrev, shootPrev, takeBallSpinPrev;
	protected bool tackleEvadeJustDown, headerAirkickJustDown, sprintJustDown, shootJustDown, sprintJustUp, shootJustUp, takeBallSpinJustDown;
	protected float moveInput;
	protected bool jumpDown;
	public bool AcceptInput;
	protected bool movingLeft, movingRight, jumping;
	protected Vector2 startPos;
	
	protected bool grounded;
	
	public LayerMask ground;
	public List<GameObject> groundedTo;
	
	/// <summary>
	/// Gliding holds while touching a surface whose material is named Glide. WasGliding keeps the
	/// glide's horizontal speed after leaving that surface in the air, until the next landing on
	/// non-glide ground clears it.
	/// </summary>
	public bool Gliding = false;
	public bool WasGliding = false;
	public bool GlideRight;
	public GameObject GlidingOn;
	public bool GotExtraJump;
	
	public TriggerDetector TakeBallRange;
	public TriggerDetector TackleRange;
	public TriggerDetector HeaderRange;
	/// <summary>
	/// Opponents currently inside TakeBallRange and TackleRange. An opponent is a player with a
	/// different defendGoal, and each one is added once, on detector enter.
	/// </summary>
	protected List<SoccerPlayer> takeBallPlayers;
	protected List<SoccerPlayer> tacklePlayers;
	protected SoccerBall headerBall;
	
	protected float shootTimer;
	protected Vector2 shootVelocity;
	
	/// <summary>
	/// Action timers in seconds, counted down in FixedUpdate. spin and evade go negative after
	/// finishing, which acts as a one-second cooldown, and sprint and dash keep the facing
	/// direction in their sign.
	/// </summary>
	protected float shooting;
	protected float tackle;
	protected float sprint;
	public float sprintTimeout;
	protected float dash;
	protected float spin;
	protected float evade;
	protected float down;
	protected float away;
	
	/// <summary>
	/// Counts up while in contact with another player and is reset to zero when that contact ends.
	/// </summary>
	protected float stuck;
	
	/// <summary>
	/// Consecutive airborne physics steps; the falling animation starts only after more than five,
	/// so short hops don't switch to it.
	/// </summary>
	private int fallingFrames;
	
	public float ShootMax = 1.5f;
	
	public RectTransform ShootBar;
	private Quaternion normalRotation;
	private Quaternion evadingRotation;
	public float Header;
	protected float takeBall;
	
	public int PID = 1;
	
	private SimpleSpriteAnimator animator;
	private Rigidbody2D rb;
	
	public GameObject defendGoal;
	public GameObject attackGoal;
	
	protected SoccerBall ball;
	private CircleCollider2D ballCollider;
	
	protected AudioSource jumpSound;
	protected AudioSource shootSound;
	protected AudioSource ballTakenSound;
	protected AudioSource fallenSound;
	protected AudioSource tackleSound;
	
	protected AudioSource goldCupSound;
	
	/// <summary>
	/// Fixed launch velocity used by Airkick, passed as Shoot's override so it ignores facing,
	/// charge and gold shoes.
	/// </summary>
	public Vector2 AirkickVelocity = new Vector2(0, 20);
	public GameObject OnFire;
	
	private string nation;
	/// <summary>
	/// Static map from three-letter code to display name. Every player's Awake replaces it with a
	/// freshly filled dictionary, so repeated Adds never hit duplicate keys.
	/// </summary>
	public static Dictionary<string, string> PlayingNations;
	
	protected bool gloves;
	public bool Grounded {
		get {
			return grounded;
		}
		// When this runs while the player is already grounded and wearing winged shoes, one
		// mid-air jump is granted, whatever value is being set; Update spends it on a jump made
		// while not grounded.
		set {
			if (grounded && WingedShoes) {
				GotExtraJump = true;
			}
			grounded = value;
		}
	}
	
	/// <summary>
	/// These stay true during the negative cooldown phase as well as the active phase, because they
	/// test for nonzero. TakeBall therefore can't steal from a player who spun within the last
	/// second, and a tackle skips a player who is evading or cooling down.
	/// </summary>
	public bool Spinning {
		get {
			return spin != 0;
		}
	}
	public bool Evading {
		get {
			return evade != 0;
		}
	}
	
	public SoccerBall Ball {
		get {
			return ball;
		}
		// The ball collider is enabled only while carrying. Clearing the ball also cancels any
		// shot being charged, so a lost ball can't be fired later.
		set {
			ball = value;
			ballCollider.enabled = ball != null;
			if (value == null) {
				shooting = 0;
				shootSound.Stop();
			}
			UpdateButtons();
		}
	}
	
	protected virtual void UpdateButtons() {
	}
	
	public string Nation {
		get {
			return nation;
		}
		// A three-letter value is used as the code directly. Any other length is resolved first as
		// a nation name and then as a domain suffix, and if both fail an error is logged and the
		// nation stays as it was. The code is stored only when an animator exists, because it is
		// applied by compositing new player sprites, with the FRA head as fallback when no head
		// texture matches.
		set {
			if (value.Length != 3) {
				string code = Nations.IDFromName(value);
				if (code == null) {
					code = Nations.IDFromTLD(value);
				}
				
				if (code != null) {
					value = code;
				} else {
					Debug.LogError("Nation '" + value + "' invalid!");
					return;
				}
			}
			
			if (animator) {
				Texture2D outfit = Resources.Load<Texture2D>("PlayerOutfit" + Nations.OutfitFromID(value));
				Texture2D skin = Resources.Load<Texture2D>("PlayerSkin" + Nations.SkinFromID(value));
				Texture2D headTex = Resources.Load<Texture2D>("Head" + value);
				if (headTex == null) {
					headTex = Resources.Load<Texture2D>("HeadFRA");
				}
				SpriteCompositor.CompositePlayer(animator.animations, outfit, Nations.ColorsFromID(value), 0, skin, headTex, value);
				animator.Refresh();
				
				nation = value;
				
				if (OnFire != null) {
					OnFire.SetActive(value == "WIL");
				}
			}
		}
	}
	
	public bool Gloves {
		get {
			return gloves;
		}
		set {
			gloves = value;
			UpdateButtons();
		}
	}
	
	public bool WingedShoes {
		get {
			return wingedShoes;
		}
		set {
			wingedShoes = value;
			
			// Each shoe setter sets the shared particle rate and colour even when switching off,
			// and switching one on clears the other two, so at most one shoe type is active.
			// Emission is turned off only when the last of the three is removed.
			emission.rate = new ParticleSystem.MinMaxCurve(80f);
			particles.startColor = Color.white;
			
			if (value) {
				dashShoes = false;
				goldShoes = false;
			} else {
				if(!goldShoes && !dashShoes) {
					emission.enabled = false;
				}
			}
			UpdateButtons();
		}
	}
	protected bool wingedShoes;
	
	public bool DashShoes {
		get {
			return dashShoes;
		}
		set {
			dashShoes = value;
			
			emission.rate = new ParticleSystem.MinMaxCurve(50f);
			particles.startColor = Color.cyan;
			
			if (value) {
				goldShoes = false;
				wingedShoes = false;
			} else {
				if(!goldShoes && !wingedShoes) {
					emission.enabled = false;
				}
			}
			UpdateButtons();
		}
	}
	protected bool dashShoes;
	
	public bool GoldShoes {
		get {
			return goldShoes;
		}
		set {
			goldShoes = value;
			
			emission.rate = new ParticleSystem.MinMaxCurve(60f);
			particles.startColor = new Color(1, 0.5f, 0);
			
			if (value) {
				wingedShoes = false;
				dashShoes = false;
			} else {
				if(!wingedShoes && !dashShoes) {
					emission.enabled = false;
				}
			}
			UpdateButtons();
		}
	}
	protected bool goldShoes;
	
	public ParticleSystem particles;
	private ParticleSystem.EmissionModule emission;
	
	/// <summary>
	/// Caches the animator and the particle emission module and creates the range and grounding
	/// lists before any collision or detector callback can use them. The nation defaults to FRA
	/// without compositing sprites.
	/// </summary>
	protected virtual void Awake() {
		PlayingNations = new Dictionary<string, string>();
		PlayingNations.Add("ALB", "Albania");
		PlayingNations.Add("AUT", "Austria");
		PlayingNations.Add("BEL", "Belgium");
		PlayingNations.Add("CHE", "Switzerland");
		PlayingNations.Add("CZE", "Czech Republic");
		PlayingNations.Add("DEU", "Germany");
		PlayingNations.Add("ENG", "England");
		PlayingNations.Add("ESP", "Spain");
		PlayingNations.Add("FRA", "France");
		PlayingNations.Add("HRV", "Croatia");
		PlayingNations.Add("HUN", "Hungary");
		PlayingNations.Add("IRL", "Ireland");
		PlayingNations.Add("ISL", "Iceland");
		PlayingNations.Add("ITA", "Italy");
		PlayingNations.Add("NIR", "Northern Ireland");
		PlayingNations.Add("POL", "Poland");
		PlayingNations.Add("PRT", "Portugal");
		PlayingNations.Add("ROU", "Romania");
		PlayingNations.Add("RUS", "Russia");
		PlayingNations.Add("SVK", "Slovakia");
		PlayingNations.Add("SWE", "Sweden");
		PlayingNations.Add("TUR", "Turkey");
		PlayingNations.Add("UKR", "Ukraine");
		PlayingNations.Add("WAL", "Wales");
		
		PlayingNations.Add("WIL", "Will Grigg");
		
		animator = GetComponent<SimpleSpriteAnimator>();
		nation = "FRA";
		
		if (particles != null) {
			emission = particles.emission;
		}
		
		takeBallPlayers = new List<SoccerPlayer>();
		tacklePlayers = new List<SoccerPlayer>();
		
		groundedTo = new List<GameObject>();
	}
	
	protected virtual void Start() {
		faceLeft = new Vector3(-1, 1, 1);
		faceRight = new Vector3(1, 1, 1);
		
		movingRight = false;
		movingLeft = false;
		
		startPos = transform.position;
		
		// The ball-carrying collider is the circle collider whose radius is exactly 0.33; the Ball
		// setter toggles only that one.
		CircleCollider2D[] colliders = GetComponents<CircleCollider2D>();
		foreach (CircleCollider2D col in colliders) {
			if (col.radius == 0.33f) {
				ballCollider = col;
			}
		}
		
		rb = GetComponent<Rigidbody2D>();
		
		normalRotation = Quaternion.identity;
		evadingRotation = Quaternion.AngleAxis(-25, new Vector3(0, 0, 1));
		
		// Sound sources are matched by clip name. A source whose clip name is not in this list is
		// ignored and leaves its field unassigned.
		AudioSource[] sources = GetComponents<AudioSource>();
		foreach (AudioSource src in sources) {
			if (src.clip.name == "Jump") {
				jumpSound = src;
			} else if (src.clip.name == "Shoot") {
				shootSound = src;
			} else if (src.clip.name == "BallTaken") {
				ballTakenSound = src;
			} else if (src.clip.name == "Fallen") {
				fallenSound = src;
			} else if (src.clip.name == "Tackle") {
				tackleSound = src;
			} else if (src.clip.name == "GoldCup") {
				goldCupSound = src;
			}
		}
		
		// When a SoccerDuel object is in the scene, each PID from 1 to 4 gets a fixed nation; any
		// other PID keeps the default.
		if(FindObjectOfType<SoccerDuel>() != null) {	// 2 player
			if(PID == 1) {
				Nation = "WIL";
			}
			if(PID == 2) {
				Nation = "ITA";
			}
			if(PID == 3) {
				Nation = "IRL";
			}
			if(PID == 4) {
				Nation = "FRA";
			}
		}
	}
	/// <summary>
	/// Applies the code only if it appears in Global.NationCodes, so names and domain suffixes are
	/// rejected here even though the Nation setter accepts them.
	/// </summary>
	public void SetNation(string code3) {
		foreach (string c in Global.NationCodes) {
			if (c.Equals(code3)) {
				Nation = code3;
			}
		}
	}
	
	void OnCollisionEnter2D(Collision2D collision) {
		var other = collision.gameObject;
		// Bit test of the object's layer against the ground mask; for example, layer 8 gives 1 <<
		// 8 = 256, which is nonzero only if the mask includes layer 8. The contact normal must
		// point up, so only landing on top grounds the player.
		if ((ground.value & (1 << other.layer)) > 0) {
			if(collision.contacts[0].normal.y > 0) {
				Grounded = true;
				
				if (!groundedTo.Contains(other)) {
					groundedTo.Add(other);
				}
				
				jumping = false;
				
					if (rb != null) {
						// A landing faster than 0.5 units per second downward onto a Floating
						// object kicks it sideways with moveInput × moveSpeed × PushedMultiplier ×
						// this player's mass.
						if (rb.velocity.y < -0.5f) {
							var pushable = other.GetComponent<Floating>();
							
							if (pushable != null) {
								collision.rigidbody.AddForce(new Vector2(moveInput * moveSpeed * pushable.PushedMultiplier * rb.mass, 0), ForceMode2D.Impulse);
							}
						}
					}
				
				var col = other.GetComponent<Collider2D>();
				if (col != null) {
					var mat = col.sharedMaterial;
					// A Glide surface faces the player down the slope, using the sign of the
					// contact normal's x, and locks the tackle pose. Landing on anything else ends
					// any leftover glide momentum.
					if (mat != null && mat.name == "Glide") {
						Gliding = true;
						GlideRight = collision.contacts[0].normal.x > 0;
						transform.localScale = GlideRight ? faceRight : faceLeft;
						GlidingOn = other;
						
						animator.Play("tackle", true, false);
					} else {
						WasGliding = false;
					}
				} else {
					WasGliding = false;
				}
			}
		}
	}
	
	public void OnCollisionExit2D(Collision2D collision) {
		var other = collision.gameObject;
		if (groundedTo.Contains(other)) {
			groundedTo.Remove(other);
			
			// Grounded is recomputed from the remaining contacts, so stepping off one of two
			// platforms keeps the player grounded.
			Grounded = groundedTo.Count > 0;
		}
		
		// Leaving the glide surface in the air sets WasGliding, so FixedUpdate keeps the glide
		// speed until the next landing.
		if (GlidingOn == other) {
			Gliding = false;
			if (!Grounded) {
				WasGliding = true;
			}
			GlidingOn = null;
		}
		
		if (other.GetComponent<SoccerPlayer>()) {
			stuck = 0f;
		}
	}
	
	public void OnCollisionStay2D(Collision2D collision) {
		var other = collision.gameObject;
		if (groundedTo.Contains(other)) {
			var pushable = other.GetComponent<Floating>();
			
			if (pushable != null) {
				foreach (var p in collision.contacts) {
					// While standing on a Floating object, each contact pushes it sideways by
					// normal.x × mass × 1.125 × gravity; a flat contact with normal.x = 0 adds no
					// push, and a tilted one pushes it back toward level.
					collision.rigidbody.AddForceAtPosition(new Vector2(p.normal.x * rb.mass * 1.125f * Physics2D.gravity.magnitude, 0), p.point);
				}
			}
		} else {
			// Grounds on ground-layer contacts that Enter did not count, such as a contact that
			// first touched from the side and only later gained an upward normal.
			if ((ground.value & (1 << other.layer)) > 0) {
				if(collision.contacts[0].normal.y > 0) {
					Grounded = true;
					
					if (!groundedTo.Contains(other)) {
						groundedTo.Add(other);
					}
					
					jumping = false;
				}
			}
		}
		if (other.GetComponent<SoccerPlayer>()) {
			stuck += Time.deltaTime;
		}
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		var other = collider.gameObject;
		
		// Carrying the ball into a goal trigger while the ball overlaps it fires the ball toward
		// the goal's centre. An offset of (2, 1) from ball to goal gives a shot velocity of (10,
		// 5).
		if (ball != null &&
			!ball.InGoal &&
			other.CompareTag("Goal") &&
			collider.OverlapPoint(ball.transform.position)
		) {
			var dist = (other.transform.position - ball.transform.position) * 5;
			
			Shoot(dist);
		}
	}
	
	public void OnDetectorEnter(TriggerDetector detector, Collider2D collider) {
		if (detector == TakeBallRange) {
			SoccerPlayer other = collider.gameObject.GetComponent<SoccerPlayer>();
			// Only opponents are tracked, and the Contains check keeps each one from being listed
			// twice.
			if (other != null &&
				other.defendGoal != defendGoal &&
				!takeBallPlayers.Contains(other)
			) {
				takeBallPlayers.Add(other);
			}
		} else if (detector == TackleRange) {
			SoccerPlayer other = collider.gameObject.GetComponent<SoccerPlayer>();
			if (other != null &&
				other.defendGoal != defendGoal &&
				!tacklePlayers.Contains(other)
			) {
				tacklePlayers.Add(other);
			} else if (
				ball != null &&
				!ball.InGoal &&
				collider.CompareTag("Goal") &&
				collider.OverlapPoint(ball.transform.position)
			) {
				var dist = (collider.transform.position - ball.transform.position) * 5;
				
				Shoot(dist);
			}
		} else if (detector == HeaderRange) {
			// This local shadows the possession field; only the first ball to enter header range
			// is kept until it leaves.
			SoccerBall ball = collider.gameObject.GetComponent<SoccerBall>();
			if (ball != null &&
				headerBall == null
			) {
				headerBall = ball;
			}
		}
	}
	
	public void OnDetectorExit(TriggerDetector detector, Collider2D collider) {
		if (detector == TakeBallRange) {
			SoccerPlayer other = collider.gameObject.GetComponent<SoccerPlayer>();
			if (other != null &&
				takeBallPlayers.Contains(other)
			) {
				takeBallPlayers.Remove(other);
			}
		} else if (detector == TackleRange) {
			SoccerPlayer other = collider.gameObject.GetComponent<SoccerPlayer>();
			if (other != null &&
				tacklePlayers.Contains(other)
			) {
				tacklePlayers.Remove(other);
			}
		} else if (detector == HeaderRange) {
			SoccerBall ball = collider.gameObject.GetComponent<SoccerBall>();
			if (ball == headerBall) {
				headerBall = null;
			}
		}
	}
	/// <summary>
	/// Needs no ball and an expired cooldown. Dash shoes dash even in the air and switch gravity
	/// off for 0.5 seconds, while a plain sprint needs ground. The sign of the facing scale sets
	/// the direction, so facing left gives sprint = -2.
	/// </summary>
	public void Sprint() {
		if (sprintTimeout == 0 && Ball == null) {
			if (dashShoes) {
				dash = 0.5f * transform.localScale.x;
				rb.gravityScale = 0;
			} else if (Grounded) {
				sprint = 2f * transform.localScale.x;
			}
		}
	}
	public void StartShoot() {
		tackleSound.Play();
		// Charging starts at 0.25, and FixedUpdate raises it by one per second up to ShootMax.
		shooting = 0.25f;
	}
	
	public void Airkick() {
		Shoot(AirkickVelocity);
	}
	
	public void Shoot(Vector2 overrideVel = default(Vector2)) {
		// The default shot is at full strength before the charge multiplier is applied. Facing
		// right at rest gives (10, 20) normalized × 25 ≈ (11.18, 22.36), and gold shoes make that
		// ≈ (17.89, 35.78). Holding jump uses a flatter, fixed (8, 20) instead.
		Vector2 vel = jumpDown ? new Vector2 (8 * transform.localScale.x, 20) : new Vector2 (10f * transform.localScale.x + 2 * rb.velocity.x, 20f + rb.velocity.y).normalized * 25;
		if (goldShoes) vel *= 1.6f;
		
		// An override replaces the velocity outright, so gold shoes and charge don't apply. An
		// override of exactly zero counts as none, and the normal shot is used. Otherwise a
		// release after 0.5 seconds of charge, 0.25 + 0.5 = 0.75, scales the shot by 0.75.
		if (overrideVel != Vector2.zero) {
			vel = overrideVel;
		} else if (shooting > 0) {
			vel *= shooting;
		}
		
		// The ball is not released here: FixedUpdate frees it 0.1 seconds later with the stored
		// velocity, during the shoot animation. A shot already pending is not replaced, but the
		// charge is cleared either way.
		if (Ball != null && shootTimer == 0) {
			shootTimer = 0.1f;
			shootVelocity = vel;
			tackleSound.Stop();
			animator.PlayOnce("shoot");
		}
		
		shooting = 0;
	}
	
	public void TakeBall() {
		if (Ball == null &&
			takeBallPlayers.Count > 0
		) {
			foreach (SoccerPlayer other in takeBallPlayers) {
				// Takes the ball from any opponent in range who has it and isn't spinning or in
				// spin cooldown; setting the other's Ball to null also cancels that player's
				// charge.
				if (other.ball != null && !other.Spinning) {
					Ball = other.ball;
					other.ball.Possessor = this;
					other.Ball = null;
					ballTakenSound.Play();
				}
			}
		}
	}
	
	public void Spin() {
		if (Ball != null && spin == 0) {
			// Spins for 0.8 seconds facing away from the current movement and turns off collisions
			// within layer 11 until the spin ends in FixedUpdate.
			spin = 0.8f;
			transform.localScale = movingRight ? faceLeft : faceRight;
			animator.Play("falling", false, false);
			Physics2D.IgnoreLayerCollision(11, 11);
		}
	}
	
	public void Tackle() {
		if (Ball == null) {
			animator.Play("tackle", true, false);
			
			if (tackle == 0) {
				// A tackle already running is not restarted; its hit is resolved 0.45 seconds in,
				// when the 0.65 timer crosses 0.2.
				tackle = 0.65f;
			}
		}
	}
	
	public void StopTackle() {
		if (tackleSound != null) {
			tackleSound.Stop();
		}
		tackle = 0;
	}
	
	public void Evade() {
		if (Ball != null && evade == 0) {
			evade = 0.55f;
			Physics2D.IgnoreLayerCollision(11, 11);
		}
	}
	
	/// <summary>
	/// The cooldown depends on which move was active: 2 seconds after a sprint and 0.5 after a
	/// dash. Dash callers therefore clear dash only after calling this.
	/// </summary>
	void StopSprint() {
		if (sprint != 0) {
			sprintTimeout = 2;
		} else if (dash != 0) {
			sprintTimeout = 0.5f;
		}
		sprint = 0;
	}
	
	public void HeaderAction() {
		if (Ball == null) {
			headerBall = null;
			
			if (Grounded) {
				Grounded = false;
				groundedTo.Clear();
				
				// A header from the ground clears grounding and hops forward at half the jump
				// force and upward at jumpForce / 2.5. Clearing headerBall lets the next ball to
				// enter range be tracked.
				GetComponent<Rigidbody2D>().AddForce(new Vector2(transform.localScale.x * jumpForce / 2, jumpForce / 2.5f));
				
				jumping = true;
			}
			
			animator.Play("header", true, false);
			
			Header = 0.5f;
		}
	}
	
	public void TackleDown(GameObject by) {
		AcceptInput = false;
		// Input stays off for 1.5 seconds; FixedUpdate gives it back only if play isn't suspended.
		down = 1.5f;
		
		animator.Play("fall", true, false);
		fallenSound.Play();
		if (Global.Referee != null) {
			Global.Referee.Tackled(gameObject, by);
		}
	}
	
	/// <summary>
	/// Releases any carried ball back to physics, draws the player in front of everything and turns
	/// off physics and the collider. FixedUpdate then skips this body, and Update walks it off for
	/// 3 seconds before destroying it.
	/// </summary>
	public void SentAway() {
		var renderer = GetComponent<SpriteRenderer>();
		renderer.sortingLayerName = "Foreground";
		renderer.sortingOrder = 100;
		
		if (Ball != null) {
			Ball.Possessor = null;
			
			Ball.GetComponent<Rigidbody2D>().isKinematic = false;
			Ball.GetComponent<Rigidbody2D>().GetComponent<Collider2D>().enabled = true;
		}
		
		Ball = null;
		
		away = 3;
		transform.localScale = faceRight;
		
		animator.Play("walk", false, false);
		rb.isKinematic = true;
		rb.GetComponent<Collider2D>().enabled = false;
	}
	
	protected virtual void FixedUpdate() {
		if (Gliding) {
			moveInput = 0;
		}
		
		if (ShootBar != null) {
			// The bar's width is the charge's fraction of ShootMax; copying the player's scale to
			// the parent flips the bar with the facing.
			ShootBar.sizeDelta = new Vector2(shooting / ShootMax, 0.25f);
			ShootBar.transform.parent.localScale = transform.localScale;
		}
		
		if (rb && !rb.isKinematic) {
			
			// The horizontal base is the first ground object's horizontal velocity, so the player
			// rides moving platforms; that object must carry a Rigidbody2D.
			var velocity = new Vector2(
				(Grounded && groundedTo[0] != null) ? groundedTo[0].GetComponent<Rigidbody2D>().velocity.x : 0,
				rb.velocity.y
			);
			
			if (sprintTimeout > 0) {
				sprintTimeout -= Time.fixedDeltaTime;
				if (sprintTimeout < 0) {
					sprintTimeout = 0;
				}
			}
			
			// The movement sources are tried in order: glide, sprint, dash, normal walking, and
			// while a header is running, the current horizontal speed is kept. Gliding also forces
			// a downward speed unless a jump is in progress.
			if (Gliding || WasGliding) {
				velocity.x = GlideRight ? moveSpeed : -moveSpeed;
				if (Gliding && !jumping) {
					velocity.y = -moveSpeed;
				}
			} else if (sprint > 1f) {
				sprint -= Time.fixedDeltaTime;
				velocity.x += moveSpeed * sprint;
				
				if (sprint <= 1 || Ball != null) {
					StopSprint();
				}
			} else if (sprint < -1f) {
				sprint += Time.fixedDeltaTime;
				velocity.x += moveSpeed * sprint;
				
				if (sprint >= -1 || Ball != null) {
					StopSprint();
				}
			} else if (dash > 0) {
				moveInput = 2f;
				dash -= Time.deltaTime;
				velocity.x = 20;
				velocity.y = 0;
				
				if (dash < 0) {
					rb.gravityScale = 1;
					velocity.x = 0;
					// StopSprint sees dash still nonzero here and sets the 0.5 second cooldown,
					// then dash is cleared.
					StopSprint();
					dash = 0;
				}
			} else if (dash < 0) {
				moveInput = -2f;
				dash += Time.deltaTime;
				velocity.x = -20;
				velocity.y = 0;
				
				if (dash > 0) {
					rb.gravityScale = 1;
					velocity.x = 0;
					StopSprint();
					dash = 0;
				}
			} else if (Header == 0) {
				// Walking is faster without the ball, at 1.2 × moveSpeed, than with it, at 0.8 ×.
				float speedScale = Ball == null ? 1.2f : 0.8f;
				
				velocity.x += moveSpeed * moveInput * speedScale;
			} else {
				velocity.x += rb.velocity.x;
			}
			
			rb.velocity = velocity;
			
			if (shooting > 0) {
				if (shooting < ShootMax) {
					shooting += Time.fixedDeltaTime;
					if (shooting > ShootMax) {
						shooting = ShootMax;
					}
				}
				if (Ball == null) {
					shooting = 0;
					shootSound.Stop();
				}
			}
			
			// After the release delay the ball is handed back to physics with the stored shot
			// velocity. It is nudged 0.5 units forward and 0.2 up so it starts clear of the
			// player.
			if (shootTimer > 0) {
				shootTimer -= Time.fixedDeltaTime;
				if (shootTimer <= 0) {
					shootTimer = 0;
					
					if (Ball != null) {
						Ball.Possessor = null;
						
						Ball.GetComponent<Rigidbody2D>().isKinematic = false;
						Ball.GetComponent<Rigidbody2D>().GetComponent<Collider2D>().enabled = true;
						Ball.GetComponent<Rigidbody2D>().velocity = shootVelocity;
						var pos = Ball.transform.position;
						pos.x += transform.localScale.x * 0.5f;
						pos.y += 0.2f;
						Ball.transform.position = pos;
						Ball = null;
					}
					
					shootSound.Play();
				}
			} else if (Header > 0) {
				float prev = Header;
				Header -= Time.fixedDeltaTime;
				
				if (Header <= 0.2f && prev > 0.2f) {
				} else if (Header <= 0) {
					Header = 0;
				}
			} else if (tackle > 0) {
				// The tackle hits once, on the step where the timer crosses 0.2. Knockdown needs
				// the target within 1.2 units, but the ball is taken from any listed opponent who
				// has it and isn't evading.
				float prev = tackle;
				tackle -= Time.fixedDeltaTime;
				if (tackle <= 0.2f && prev > 0.2f) {
					if (tacklePlayers.Count > 0) {
						foreach (SoccerPlayer other in tacklePlayers) {
							if (!other.Evading) {
								if ((other.transform.position - transform.position).magnitude < 1.2f) {
									other.TackleDown(gameObject);
								}
								
								if (other.Ball != null &&
									other.ball != null
								) {
									Ball = other.ball;
									other.ball.Possessor = this;
									other.Ball = null;
									ballTakenSound.Play();
								}
							}
						}
						// Only a player tagged Player unlocks the achievement, and the stored flag
						// makes it report once.
						if(CompareTag("Player")) {
							Debug.Log("Aggressive check");
							if(!Global.Storage.AchAggressive) {
								Debug.Log("Aggressive first!");
								Global.Storage.AchAggressive = true;
								Global.CommitStorage();
								Debug.Log("Aggressive reporting");
								CloudOnce.Achievements.Aggressive.Increment(100);
							}
						}
					}
				} else if (tackle <= 0) {
					tackle = 0;
				}
			} else if (spin > 0) {
				spin -= Time.fixedDeltaTime;
				if (spin <= 0) { // done
					transform.localScale = movingLeft ? faceLeft : faceRight;
					animator.Play("walk", false, false);
					spin = -1;
					Physics2D.IgnoreLayerCollision(11, 11, false);
				}
			} else if (spin < 0) {
				spin += Time.fixedDeltaTime;
				if (spin > 0) {
					spin = 0;
				}
			} else if (evade > 0) {
				evade -= Time.fixedDeltaTime;
				transform.localRotation = evadingRotation;
				if (evade <= 0) { // done
					transform.localRotation = normalRotation;
					evade = -1;
					Physics2D.IgnoreLayerCollision(11, 11, false);
				}
			} else if (evade < 0) {
				evade += Time.fixedDeltaTime;
				if (evade > 0) {
					evade = 0;
				}
			} else if (sprint > 1f) {
				if (!movingRight || !animator.Playing("run")) {
					animator.Play("run", false, false);
					transform.localScale = faceRight;
					movingRight = true;
					movingLeft = false;
				}
			} else if (sprint < -1f) {
				if (!movingLeft || !animator.Playing("run")) {
					animator.Play("run", false, false);
					transform.localScale = faceLeft;
					movingRight = false;
					movingLeft = true;
				}
			} else if (down > 0) {
				down -= Time.fixedDeltaTime;
				if (down <= 0) { // get up
					if (!Referee.PlaySuspended) {
						AcceptInput = true;
					}
					animator.Play("idle", false, false);
				}
			} else if (Gliding) {
				animator.Play("tackle", true, false);
			} else {
				if (moveInput > 0) {
					if (!movingRight || !animator.Playing("walk")) {
						animator.Play("walk", false, false);
						transform.localScale = spin == 0 ? faceRight : faceLeft;
						movingRight = true;
						movingLeft = false;
					}
				} else if (moveInput < 0) {
					if (!movingLeft || !animator.Playing("walk")) {
						animator.Play("walk", false, false);
						transform.localScale = spin == 0 ? faceLeft : faceRight;
						movingRight = false;
						movingLeft = true;
					}
				} else if (!animator.Playing("shoot")) {
					animator.Play("idle", false, false);
					movingRight = false;
					movingLeft = false;
				}
			}
			
			// Tackles and headers are airborne on purpose, so they never switch to the falling
			// animation.
			if (!Grounded && tackle == 0 && !rb.isKinematic && Header == 0) {
				fallingFrames++;
				if (fallingFrames > 5) {
					animator.Play("falling", false, false);
				}
			} else {
				fallingFrames = 0;
			}
		}
	}
	
	protected virtual void Update() {
		// While being sent away the player drifts right and down at (3, -1.5) units per second.
		// The early return skips all input and jumping.
		if (away > 0) {
			away -= Time.deltaTime;
			transform.Translate(Time.deltaTime * 3, Time.deltaTime * -1.5f, 0);
			if (away <= 0) {
				Destroy(gameObject);
			}
			return;
		}
		
		if (jumping) {
			if (!jumpDown) {
				jumping = false;
			}
		} else if (Grounded && (groundedTo != null || Mathf.Abs(rb.velocity.y) < 0.01f) || GotExtraJump) {
			// Jumping is blocked while a ball is in header range, during a tackle and during a
			// sprint. Vertical speed is zeroed first, so every jump gets the same lift from
			// jumpForce.
			if (jumpDown && headerBall == null && tackle == 0 && sprint == 0) {
				rb.velocity = new Vector2(rb.velocity.x, 0);
				if (!Grounded) {
					GotExtraJump = false;
				}
				Grounded = false;
				// Jumping off Floating objects kicks them opposite to the player's movement.
				foreach (var other in groundedTo) {
					if (other != null) {
						var pushable = other.GetComponent<Floating>();
						
						if (pushable != null) {
							pushable.rb.AddForce(new Vector2(-moveInput * moveSpeed * pushable.PushedMultiplier * rb.mass, 0), ForceMode2D.Impulse);
						}
					}
				}
				groundedTo.Clear();
				
				rb.AddForce(new Vector2(0, jumpForce));
				
				// Jumping with the ball and no gloves shoots it. Setting shootTimer to 0.001 makes
				// FixedUpdate release it on the next physics step instead of after 0.1 seconds.
				if (Ball != null && !Gloves) {
					Shoot();
					shootTimer = 0.001f;
				}
				
				jumping = true;
				
				jumpSound.Play();
			}
		}
		
		if (sprintJustDown && Ball == null) {
			Sprint();
		} else if (sprintJustUp && Ball == null) {
			StopSprint();
		}
		
		// The same buttons do different things depending on possession: shoot charges and
		// releases, and the other three switch between tackle or evade, header or airkick, and
		// take ball or spin.
		if (shootJustDown && Ball != null) {
			StartShoot();
		} else if (shootJustUp && Ball != null && shooting != 0) {
			Shoot();
		} else if (tackleEvadeJustDown) {
			if (Ball == null) {
				Tackle();
			} else {
				Evade();
			}
		} else if (headerAirkickJustDown) {
			if (Ball == null) {
				HeaderAction();
			} else {
				Airkick();
			}
		} else if (takeBallSpinJustDown) {
			if (Ball == null) {
				TakeBall();
			} else {
				Spin();
			}
		}
	}
}
