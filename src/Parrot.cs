/*
 * Flies a rigidbody in short random bursts around its starting point. ChangeDirection picks a new
 * heading every 0.5 to 1 second and forces it back toward the anchor once it strays more than
 * Range on either axis. Update turns the velocity by a small random angle each frame.
 */
using UnityEngine;

public class Parrot : MonoBehaviour {
	public Vector2 Range;
	private Vector3 anchor;
	private float nextChange;
	
	void Start () {
		anchor = transform.position;
		ChangeDirection();
	}
	
	private void ChangeDirection() {
		// Within range the heading always leans right and up, since dx is 0 to 3 and dy is 0 to 1.
		// Signs flip only when the parrot is out of range.
		float dx = Random.value * 3;
		float dy = Random.value * 1;
		if (transform.position.x < anchor.x - Range.x) {
			dx = Mathf.Abs(dx);
		}
		else if (transform.position.x > anchor.x + Range.x) {
			dx = -Mathf.Abs(dx);
		}
		if (transform.position.y < anchor.y - Range.y) {
			dy = Mathf.Abs(dy);
		}
		else if (transform.position.y > anchor.y + Range.y) {
			dy = -Mathf.Abs(dy);
		}
		Vector2 vel = new Vector2(dx, dy);
		vel.Normalize();
		vel *= 5;
		if (dy < -1) {
			vel *= 1.5f;
		}
		GetComponent<Rigidbody2D>().velocity = vel;
		transform.rotation = Quaternion.identity;
		// Tilts the sprite to its heading, offset by -30 degrees, so flying straight right gives
		// -30.
		transform.Rotate(0, 0, -30 + 180 * Mathf.Atan2(dy, dx) / Mathf.PI);
		nextChange = 0.5f + 0.5f * Random.value;
	}
	
	// Update is called once per frame
	void Update () {
		nextChange -= Time.deltaTime;
		Vector2 vel = GetComponent<Rigidbody2D>().velocity;
		// Random wander of up to 250 degrees per second either way.
		Quaternion wander = Quaternion.Euler(0, 0, 500 * Time.deltaTime * (2 * Random.value - 1));
		GetComponent<Rigidbody2D>().velocity = wander * vel;
		if (nextChange <= 0.0f) {
			ChangeDirection();
		}
	}
}
