/*
 * Makes a rock drop once when the player enters its trigger, then freezes it on its first layer 9
 * contact. Until it settles, a falling contact kills a player or pinches a ball.
 */
using UnityEngine;

public class FallingRocks : MonoBehaviour {

	private bool fallen, landed;
	private AudioSource looseSound, fallSound;

	// Use this for initialization
	void Start () {
		fallen = false;
		landed = false;
		// Get the sound sources
		AudioSource[] sources = GetComponents<AudioSource>();
		// Sounds are matched by clip name, so any other AudioSource is ignored.
		foreach (AudioSource source in sources) {
			if (source.clip.name == "RockLoose") {
				looseSound = source;
			}
			else if (source.clip.name == "RockFall") {
				fallSound = source;
			}
		}
	}
	void OnTriggerEnter2D(Collider2D collider) {
		// The fallen flag makes the release happen only once, however often the player re-enters.
		if (!fallen) {
			GameObject other = collider.gameObject;
			if (other.CompareTag("Player")) {
				GetComponent<Rigidbody2D>().isKinematic = false;
				fallen = true;
				looseSound.Play();
			}
		}
	}
	void OnCollisionEnter2D(Collision2D collision) {
		GameObject other = collision.gameObject;
		// A collision that lands the rock can still kill or pinch in the same call; once landed,
		// contacts do nothing.
		if (!landed) {
			if (other.layer == 9) {
				GetComponent<Rigidbody2D>().isKinematic = true;
				landed = true;
				fallSound.Play();
			}
			if (other.CompareTag("Player")) {
				other.GetComponent<HumanPlayer>().Kill(true);
			}
			else if (other.CompareTag("Ball")) {
				other.GetComponent<SoccerBall>().Pinch();
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
