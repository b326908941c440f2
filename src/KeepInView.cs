using UnityEngine;

/// <summary>
/// Only one zone overrides the camera at a time; the last one entered wins.
/// </summary>
public class KeepInView : MonoBehaviour {
	private CameraTracker cam;
	
	// Use this for initialization
	void Awake () {
		cam = FindObjectOfType<CameraTracker>();
	}
	
	private void OnTriggerEnter2D(Collider2D collider) {
		if (collider.CompareTag("Player")) {
			cam.Override = this;
		}
	}
	
	private void OnTriggerExit2D(Collider2D collider) {
		if (collider.CompareTag("Player")) {
			// Leaving any zone clears the override, even while the player is still inside another.
			cam.Override = null;
		}
	}
}
