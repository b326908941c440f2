/*
 * Moves whatever enters the trigger to teleportTo, if the flag for its kind is set. It stops the
 * object and plays the pipe sound.
 */
using UnityEngine;

public class PipeTeleporter : MonoBehaviour {

	public Transform teleportTo;
	public bool TeleportBall, TeleportPlayer, TeleportOthers;
	AudioSource pipeThroughSound;

	// Use this for initialization
	void Start () {
		// Get the sound sources
		AudioSource[] sources = GetComponents<AudioSource>();
		foreach (AudioSource source in sources) {
			if (source.clip.name == "PipeThrough") {
				pipeThroughSound = source;
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		GameObject other = collider.gameObject;
		if (other.CompareTag("Ball")) {
			if (TeleportBall && teleportTo != null) {
				other.transform.position = teleportTo.position;
				// Zeroing velocity makes the object arrive at rest instead of carrying its entry
				// speed. Objects that are neither ball nor player need a Rigidbody2D here.
				other.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				pipeThroughSound.Play();
			}
		}
		else if (other.CompareTag("Player")) {
			if (TeleportPlayer && teleportTo != null) {
				other.transform.position = teleportTo.position;
				other.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				pipeThroughSound.Play();
			}
		}
		else if (TeleportOthers && teleportTo != null) {
			other.transform.position = teleportTo.position;
			other.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			pipeThroughSound.Play();
		}
	}
}
