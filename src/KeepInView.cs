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
		if (collider.CompareTag("Player") && cam.Override == this) {
			// Leaving a zone that no longer overrides (a later one was entered) changes nothing.
			cam.Override = null;
		}
	}
}
