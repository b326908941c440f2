/*
 * Drives a mower along x from its starting point toward Endpoint's x when a detector reports the
 * ball or a player holding it, then returns it to the start at half speed. The driving direction
 * comes from the sign of localScale.x: advancing moves against it and returning moves with it.
 * Hitting the ball or its carrier from the front while advancing bites the ball and pinches it.
 * Update also turns the mower back early when an object named Brick is just ahead.
 */
using UnityEngine;

public class Lawnmower : MonoBehaviour, TriggerListener {
	float startX;
	float endX;
	public bool Driving;
	public bool Back;
	public float DriveSpeed;
	public Transform Endpoint;
	SimpleSpriteAnimator animator;
	AudioSource mowSound;
	
	void Start () {
		startX = transform.position.x;
		endX = Endpoint.position.x;
		animator = GetComponent<SimpleSpriteAnimator>();
		animator.Play("idle");
		
		AudioSource[] AudioSources = gameObject.GetComponents<AudioSource>();
		
		foreach (AudioSource a in AudioSources) {
			if (a.clip.name == "Lawnmower") {
				mowSound = a;
			}
		}
	}
	
	public void OnDetectorEnter(TriggerDetector detector, Collider2D collider) {
		// Starting again while Driving is ignored, so the sound and the aggro animation start once
		// per run.
		if (collider.gameObject.CompareTag("Ball") || (collider.gameObject.CompareTag("Player") && collider.gameObject.GetComponent<SoccerPlayer>().Ball != null)) {
			if (!Driving) {
				mowSound.Play();
				Driving = true;
				Back = false;
				animator.Play("aggro");
			}
		}
	}
	
	public void OnDetectorExit(TriggerDetector detector, Collider2D collider) {
	}
	
	void OnCollisionEnter2D(Collision2D collision) {
		GameObject other = collision.gameObject;
		// Prevent lawnmower getting vacuumed into power box
		if ((transform.position.x - other.transform.position.x) * transform.localScale.x > 0) {
			Debug.Log("Bang!");
			SoccerPlayer PlayerScript = null;
			SoccerBall BallScript = other.GetComponent<SoccerBall>();
			if (BallScript == null) {
				// poor thing out there was minding his own business...
				PlayerScript = other.GetComponent<SoccerPlayer>();
				if (PlayerScript != null) {
					// A hit on a player carrying the ball counts as a hit on the ball.
					BallScript = PlayerScript.Ball;
				}
			}
			if (BallScript != null && Driving && !Back) {
				EatBall();
				BallScript.Pinch();
			}
		}
	}
	
	public void EatBall() {
		// Back is set only while Driving, so a bite while parked starts no return.
		if (Driving) {
			Back = true;
		}
		animator.Play("idle");
		animator.PlayOnce("bite");
	}
	
	void Update () {
		if (Driving) {
			if (Back) {
				transform.Translate(Time.deltaTime * DriveSpeed * 0.5f * transform.localScale.x, 0, 0);
				// Once past startX on the return side, snap exactly onto it and stop driving.
				if ((transform.position.x - startX) * transform.localScale.x > 0) {
					transform.Translate(startX - transform.position.x, 0, 0);
					Driving = false;
					Back = false;
				}
			}
			else {
				transform.Translate(Time.deltaTime * DriveSpeed * - transform.localScale.x, 0, 0);
				// Overshooting endX snaps back onto it and starts the return.
				if ((transform.position.x - endX) * transform.localScale.x < 0) {
					transform.Translate(endX - transform.position.x, 0, 0);
					Back = true;
				}
				// Stop short for bricks
				else {
					// The probe circle has radius 0.5 and sits 0.75 units ahead in the driving
					// direction.
					Collider2D[] nearbyObjects = Physics2D.OverlapCircleAll(transform.position - new Vector3(transform.localScale.x * 0.75f, 0, 0), 0.5f);
					foreach (Collider2D c in nearbyObjects) {
						if (c.gameObject.name == "Brick" && Driving) {
							Back = true;
						}
					}
				}
			}	
		}
	}
}
