using UnityEngine;

public class MovingPlatform : MonoBehaviour {

	public Transform start, end;
	public float duration, Delay, FixedSpeed;
	public bool pingPong=true;
	float unitsPerSecond, length;
	float timer, waiting;
	bool backing;

	// Use this for initialization
	void Start () {
		transform.position = start.position;
		length = (end.position - start.position).magnitude;
		unitsPerSecond = length/duration;
		if (FixedSpeed > 0) {
			unitsPerSecond = FixedSpeed;
		}
		backing = false;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (waiting > 0) {
			waiting -= Time.fixedDeltaTime;
			if (waiting < 0) {
				waiting = 0;
			}
		}
		else {
			if (backing) {
				timer -= Time.fixedDeltaTime*unitsPerSecond;
				if (timer < 0) {
					timer = 0;
					backing = false;
					waiting = Delay;
				}
			}
			else {
				timer += Time.fixedDeltaTime*unitsPerSecond;
				if (timer > length) {
					if (pingPong) {
						timer = length;
						backing = true;
					}
					else {
						timer = 0;
						transform.position = start.position;
					}
					waiting = Delay;
				}
			}
		}
		//Make it move such that it's now were it should be. This way the player moves along.
		GetComponent<Rigidbody2D>().velocity = (Vector2.Lerp(start.position, end.position, timer/length) - (Vector2)transform.position)/Time.fixedDeltaTime;
	}
}
