/*
 * Keeps the ball either carried by a SoccerPlayer or loose under physics, and decides what each
 * contact does to it. While held, Update places it beside the holder and spins it. Collisions pick
 * it up, pop it, feed it to a snake, play impact sounds or spread fire, and triggers detect goals
 * and fire. The pop and swallow timers, and a fall below y -10, end in Vanish, which releases the
 * holder, destroys the ball, counts it and refills the static LastContainer.
 */
using UnityEngine;
using UnityEngine.UI;
using Trollpants.CloudOnce;

public class SoccerBall : MonoBehaviour {
	public static SoccerBall instance;
	
	SoccerPlayer possessor;
	/// <summary>
	/// Setting the holder also sets the two Global possession flags from the holder's tag. Null
	/// clears both, and a holder tagged neither Player nor Opponent leaves both false.
	/// </summary>
	public SoccerPlayer Possessor {
		get { return possessor; }
		set {
			possessor = value;
			if( possessor == null ) {
				Global.PlayerHasBall = false;
				Global.OpponentHasBall = false;
			} else {
				Global.PlayerHasBall = possessor.CompareTag("Player");
				Global.OpponentHasBall = possessor.CompareTag ("Opponent");
			}
		}
	}
	/// <summary>
	/// Multiplied per axis by the holder's localScale, so a holder flipped to x scale -1 carries
	/// the ball on its other side: a holder at (2,0,0) with scale (-1,1,1) puts the ball at
	/// (1.4,0.3,0).
	/// </summary>
	public Vector3 distance = new Vector3( 0.6f, 0.3f, 0 );
	public float rotateSpeed = -1.6f;
	public bool InGoal;
	public bool Lost;
	public bool RedCardLost;
	float phase;
	Text GoalText;

	AudioSource bounceSound;
	AudioSource pinchSound;
	AudioSource fenceHitSound;
	AudioSource newBallSound;
	
	float pinch;
	float eat;

	public Water InWater;

	public GameObject Fire;
	float onFire = 0;

	public ParticleSystem particles;

	void Start() {
		instance = this;
		InGoal = false;
		Lost = false;
		InWater = null;
		AudioSource[] audioSources = GetComponents<AudioSource>();
		for( int i = 0; i < audioSources.Length; ++i ) {
			if( audioSources[i].clip.name == "Bounce" ) {
				bounceSound = audioSources[i];
			}
			else if( audioSources[i].clip.name == "Pinch" ) {
				pinchSound = audioSources[i];
			}
			else if( audioSources[i].clip.name == "FenceHit") {
				fenceHitSound = audioSources[i];
			}
		}
		pinch = 0;
		eat = 0;
		phase = 0;
		GoalText = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<LevelLogic>().GoalText;
		CameraTracker ct = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraTracker>();
		ct.BallTransform = transform;
		ct.Ball = this;
	}

	void Update() {
		if( Possessor != null ) {
			Vector3 pos = new Vector3( Possessor.transform.position.x + distance.x * Possessor.transform.localScale.x, Possessor.transform.position.y + distance.y * Possessor.transform.localScale.y, Possessor.transform.position.z + distance.z * Possessor.transform.localScale.z );
			// Spin follows the holder's horizontal speed and drops to 40% in the air; the negative
			// rotateSpeed turns the ball clockwise while the holder runs right.
			transform.Rotate(0, 0, Possessor.GetComponent<Rigidbody2D>().velocity.x * rotateSpeed * (Possessor.Grounded ? 1 : 0.4f));
			if( !Possessor.Grounded ) {
				pos.x += 0.1f;
				pos.y += 0.15f;
			}
			transform.position = pos;
		}

		if( pinch != 0f ) {
			pinch -= Time.deltaTime;
			// Each frame throws the popping ball a new random velocity, with an upward y from 0 to
			// 10. Its scale shrinks from 1 toward 0 over one second, after which it vanishes.
			GetComponent<Rigidbody2D>().velocity = new Vector3( 20f * Random.value - 10f - GetComponent<Rigidbody2D>().velocity.x, 10f * Random.value );
			transform.localScale = new Vector3( pinch, pinch, pinch );
			if( pinch < 0 ) {
				Vanish();
			}
		}
		else if( eat != 0f ) {
			eat -= Time.deltaTime;
			if( eat < 0f ) {
				Vanish();
			}
		}

		if(onFire > 0f)
		{
			onFire -= Time.deltaTime;
			if (onFire <= 0f)
			{
				onFire = 0f;
				Fire.SetActive(false);
			}
		}

		if( transform.position.y < -10f ) {
			Vanish();
		}
		if( InGoal ) {
			GoalText.gameObject.SetActive( true );
			// phase climbs at 3 per second to 2.5 in about 0.83 s, so sin(phase) overshoots to 1
			// near phase 1.57 and settles at about 0.6; an own goal halves that to 0.3.
			if( phase < 2.5f ) {
				phase += 3.0f * Time.deltaTime;
				if( phase > 2.5f ) {
					phase = 2.5f;
				}
			}
			float scale = Mathf.Sin(phase) * (Lost ? 0.5f : 1);
			GoalText.transform.localScale = new Vector3(scale, scale, scale);
			if( RedCardLost ) {
				GoalText.text = "GameOver".L();
			} else if( Lost ) {
				GoalText.text = "Goal".L() + "\n\n" + "GameOver".L();
			} else {
				GoalText.text = "Goal".L();
			}
		}
	}

	public void Pinch() {
		Disable();
		pinch = 1f;
		pinchSound.Play();
		particles.Emit(40);
	}

	public void Vanish() {
		if(Possessor != null)
		{
			Possessor.Ball = null;
		}

		Destroy(gameObject);

		// Counts each lost ball until the count reaches 25 and sets the flag, after which counting
		// stops. The achievement receives the count divided by 0.25, so 10 balls pass 40.
		if (!Global.Storage.AchNewBalls)
		{
			Global.Storage.NewBalls += 1;
			Achievements.NewBalls.Increment(Global.Storage.NewBalls / 0.25);
			if (Global.Storage.NewBalls == 25)
			{
				Global.Storage.AchNewBalls = true;
			}
		}
		
		if(LastContainer != null)
		{
			LastContainer.Refill();
		}
	}

	public void Disable() {
		if( Possessor != null ) {
			Possessor.Ball = null;
		}
		GetComponent<Rigidbody2D>().isKinematic = true;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<Collider2D>().enabled = false;
	}
	
	void OnCollisionEnter2D(Collision2D collision) {
		GameObject obj = collision.gameObject;
		Flammable f = obj.GetComponent<Flammable>();
		// Branches are tried in order, so a burning ball lights a Flammable object instead of
		// reacting to its tag, and only the last branch makes sounds or a pickup. Inside the goal
		// the speed is damped, turning (10, 5) into (1, 1.5).
		if( InGoal && obj.CompareTag("Goal") ) {
			Vector2 velocity = GetComponent<Rigidbody2D>().velocity;
			velocity.Scale( new Vector2( 0.1f, 0.3f ) );
			GetComponent<Rigidbody2D>().velocity = velocity;
		}
		else if( f != null && onFire > 0f)
		{
			f.Inflame();
		}
		else if( obj.CompareTag( "Cactus" ) ) {
			Pinch();			
		}
		else if( obj.CompareTag( "RedDevil" ) ) {
			SimpleSpriteAnimator anim = obj.GetComponent<SimpleSpriteAnimator>();
			anim.PlayOnce("swing");
			Pinch();
		}
		else if( obj.CompareTag( "Snake" ) ) {
			SimpleSpriteAnimator anim = obj.GetComponent<SimpleSpriteAnimator>();
			// The gotball check lets a snake hold only one ball. A snake left of the ball is
			// flipped to x scale -1, the ball is moved to the snake's x minus 0.8 times that
			// scale, and it vanishes 0.2 s later.
			if( !anim.Playing("gotball") ) {
				if( obj.transform.position.x < transform.position.x ) {
					obj.transform.localScale = new Vector3( -1f, 1f, 1f );
				}
				transform.Translate( obj.transform.position.x - transform.position.x - obj.transform.localScale.x*0.8f, obj.transform.position.y - transform.position.y, 0f );
				anim.Play( "gotball", false, false );
				anim.PlayOnce("eat");
				eat = 0.2f;
				obj.GetComponent<AudioSource>().Play();
				Disable();
			}
		}
		else {
			// Volume rises with impact speed up to 15, so a hit at 9 plays at 0.6; a hard fence
			// hit returns before the pickup check.
			if( obj.CompareTag( "Fence" ) && collision.relativeVelocity.magnitude > 3f ) {
				fenceHitSound.volume = Mathf.Min( 1f, collision.relativeVelocity.magnitude / 15f );
				fenceHitSound.Play();
				return;
			}
			else if( obj.layer == 9 ) { // Ground
				if( collision.relativeVelocity.magnitude > 5f ) {
					bounceSound.volume = Mathf.Min( collision.relativeVelocity.magnitude / 15, 1 );
					bounceSound.Play();
				}
			}
			
			SoccerPlayer player = obj.GetComponent<SoccerPlayer>();
			if( player != null && player.Ball == null ) {
				PossessorCollision( player );
			}
		}
    }

	void OnTriggerEnter2D( Collider2D collider ) {
		GameObject obj = collider.gameObject;
		if( !InGoal && obj.CompareTag( "Goal" ) ) {
			Lost = obj.name == "OwnGoal";
			InGoal = true;
			GameObject.FindGameObjectWithTag("MainCamera").SendMessage("Scored", obj);
		}
		else if (obj.CompareTag("Fire"))
		{
			onFire = 15.0f;
			Fire.SetActive(true);
		}
		
	}
	
	void PossessorCollision( SoccerPlayer newPossessor ) {
		if( Possessor == null && !InGoal ) {
			// A ball that is already held, in a goal or popping can't be taken, nor can a player
			// with a nonzero Header take it. The ball goes kinematic with its collider off so
			// Update can carry it without physics pushing back.
			if( newPossessor.Header == 0f && pinch == 0f ) {
				GetComponent<Rigidbody2D>().isKinematic = true;
				GetComponent<Collider2D>().enabled = false;
				Possessor = newPossessor;
				Possessor.Ball = this;
				Possessor.StopTackle();
			}
		}
	}
	
	public static PunchUp LastContainer;

	public void Reset() {
		GoalText.gameObject.SetActive( false );
	}
}
