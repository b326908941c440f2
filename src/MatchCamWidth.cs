/*
 * Rescales the orthographic size so the visible width matches 16:9 at any aspect.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MatchCamWidth : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		Camera cam = GetComponent<Camera>();
		cam.orthographicSize = (16.0f / 9.0f) * cam.orthographicSize / cam.aspect;
	}
}
