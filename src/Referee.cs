/*
 * Walks a referee between startX and endX and runs the card sequence after fouls. Tackled records
 * the fouler and the card colour, then freezes every player's input. Update walks toward the
 * fouler, and within two units starts a six-second showing timer. The penalty applies at 3
 * seconds, the animation goes idle at 1, and at 0 input returns, the whistle blows and walking
 * resumes. PlaySuspended stays true while the card is shown.
 */
using UnityEngine;

public class Referee : MonoBehaviour {
	AudioSource whistleSound;
	public float Speed = 2.0f;
	bool walking = false;
	bool walkingLeft;
	public float startX, endX;
	SimpleSpriteAnimator animator;
	int showCard;
	int playerCard;
	GameObject cardPlayer;
	float showing = 0;
	public static bool PlaySuspended = false;
	
	void Awake () {
		// Registers this instance globally so other scripts can reach the referee.
		Global.Referee = this;
		AudioSource[] AudioSources = gameObject.GetComponents<AudioSource>();
		 
		foreach (AudioSource a in AudioSources) {
			if (a.clip.name == "Referee") {
				whistleSound = a;
			}
		}
		
		animator = GetComponent<SimpleSpriteAnimator>();
	}
	
	public void Reset () {
		// The walking bounds depend on which goal objects the scene has.
		GameObject goal2 = GameObject.Find("Goal2");
		// endless field
		if (goal2 == null) {
			goal2 = GameObject.FindGameObjectWithTag("Goal");
		}
		GameObject goal1 = GameObject.Find("Goal1");
		startX = 0;
		// burning field (Referee sits in other goal)
		if (goal1 != null) {
			// The walk starts 4 units inside the first goal.
			startX = goal1.transform.position.x + 4.0f;
		}
		// pitch division A-B
		if (goal2 == null) {
			endX = transform.position.x;
		}
		else {
			endX = goal2.transform.position.x - 4.0f;
			// pitch division A only, no goal2
			if (goal1 == null) {
				// With only one goal, the walk spans from 16 units to 4 units short of it; a goal
				// at 50 gives 34 to 46.
				startX = goal2.transform.position.x - 16.0f;
			}
		}
		StartWalking();
		showCard = 0;
		playerCard = 0;
		showing = 0;
		whistleSound.Play();
		PlaySuspended = false;
	}
	
	private void StartWalking () {
		walking = true;
		// rng not consistent with different AI levels, due to velocity calls generating diff. rng call frequencies
		walkingLeft = Random.value > 0.5f;
		animator.Play("walk");
		
		if (!walkingLeft) {
			transform.localScale = new Vector3(-1,1,1);
		} else {
			transform.localScale = new Vector3(1,1,1);
		}
	}
	
	public void Blow () {
		whistleSound.Play();
	}
	
	public void StopWalking () {
		walking = false;
		animator.Play("idle");
	}
	
	public void Tackled (GameObject tacklee, GameObject tackler) {
		 // Fouls more than 10 units from the referee are ignored.
		 if (Mathf.Abs(tacklee.transform.position.x - transform.position.x) < 10.0f) {
			cardPlayer = tackler;
			// Red when the human is the victim or when playerCard is already 1; otherwise yellow,
			// and a yellow against the player sets playerCard to 1.
			if (tacklee.CompareTag("Player") || playerCard == 1) {
				showCard = 2;
				if (tackler.CompareTag("Player")) {
					playerCard = 2;
				}
			}
			else {
				showCard = 1;
				if (tackler.CompareTag("Player")) {
					playerCard = 1;
				}
			}
			EnableInputs(false);
			whistleSound.Play();
		}
	}
	
	private void EnableInputs(bool enable) {
		GameObject.FindGameObjectWithTag("Player").GetComponent<SoccerPlayer>().AcceptInput = enable;
		
		GameObject[] opponents = GameObject.FindGameObjectsWithTag("Opponent");
		foreach (GameObject o in opponents) {
			o.GetComponent<SoccerPlayer>().AcceptInput = enable;
		}
	}
	
	void Update () {
		if (showing > 0) {
			float oldTime = showing;
			showing -= Time.deltaTime;
			// Comparing the old and new times fires each threshold on exactly one frame.
			if (showing < 3.0f && oldTime >= 3.0f) {
				if (cardPlayer.CompareTag("Player")) {
					// In free play a card for the player ends the attempt as a lost ball.
					// Otherwise only a red kills the player.
					if (Global.PlayingFreePlay) {
						SoccerBall ballScript = GameObject.FindGameObjectWithTag("Ball").GetComponent<SoccerBall>();
						ballScript.InGoal = true;
						ballScript.Lost = true;
						ballScript.RedCardLost = true;
						GameObject.Find("Main Camera").SendMessage("Scored");
					}
					else if (playerCard == 2) {
						cardPlayer.GetComponent<HumanPlayer>().Kill(false);
					}
				}
				else {
					cardPlayer.GetComponent<SoccerPlayer>().SentAway();
				}
			}
			if (showing < 1.0f && oldTime >= 1.0f) {
				animator.Play("idle");
			}
			if (showing <= 0) {
				showing = 0;
				cardPlayer = null;
				showCard = 0;
				EnableInputs(true);
				whistleSound.Play();
				StartWalking();
				PlaySuspended = false;
			}
		}
		else {
			if (cardPlayer != null) {
				// Keep approaching until the fouler is within 2 units on either side.
				if (cardPlayer.transform.position.x < transform.position.x - 2.0f) {
					walkingLeft = true;
				}
				else if (cardPlayer.transform.position.x > transform.position.x + 2.0f) {
					walkingLeft = false;
				}
				else {
					// Clock displays one second longer
					showing = 6.0f;
					PlaySuspended = true;
					animator.Play(showCard == 2 ? "redcard" : "yellowcard", true);
				}
			}
		
			if (walking) {
				if (walkingLeft) {
					transform.Translate(-Time.deltaTime * Speed, 0, 0);
					// Passing either bound flips direction and mirrors the sprite.
					if (transform.position.x < startX) {
						walkingLeft = false;
						transform.localScale = new Vector3(-1,1,1);
					}
				}
				else {
					transform.Translate(Time.deltaTime * Speed, 0, 0);
					if (transform.position.x > endX) {
						walkingLeft = true;
						transform.localScale = new Vector3(1,1,1);
					}
				}
			}
		}
	}
}
