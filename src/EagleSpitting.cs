/*
 * Moves an object back and forth between its start and the End transform, and drops projectiles at
 * a fixed rate. Update runs a timer forward or backward, sets the position by interpolating with
 * timer / Duration, and mirrors the sprite at each end. Spit launches a copy of SpitObject from
 * the facing side and plays the spit sound only when the object is near the camera view.
 */
using UnityEngine;

public class EagleSpitting : MonoBehaviour {
	Vector3 start;
	Vector3 end;
	public Transform End;
	public float Duration;
	public GameObject SpitObject;
	public float SpitsPerSecond;
	public float SpitVelocity;
	float unitsPerSecond;
	float timer;
	bool backing;
	float nextSpit;
	AudioSource spitSound;
	
	Camera cam;
	Rect soundRange;
	bool pingPong = true;
	
	// Use this for initialization
	void Start () {
		start = transform.position;
		end = End.position;
		// Travel speed along the path. Spit reuses it, so projectiles fly three times as fast
		// sideways: 6 units over a Duration of 2 gives 3 units per second.
		unitsPerSecond = (End.position - start).magnitude / Duration;
		backing = false;
		// The first spit comes one interval after start.
		nextSpit = 1 / SpitsPerSecond;
		
		AudioSource[] AudioSources = gameObject.GetComponents<AudioSource>();
		
		foreach (AudioSource a in AudioSources) {
			if (a.clip.name == "Spit") {
				spitSound = a;
			}
		}
		
		cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		// Screen-space box reaching half a screen past each edge. At 800x600 it spans x from -400
		// to 1200 and y from -300 to 900.
		soundRange = new Rect(
			- Screen.width / 2f, 
			- Screen.height / 2f, 
			Screen.width * 2f,
			Screen.height * 2f);
	}
	
	// Update is called once per frame
	void Update () {
		if (backing) {
			timer -= Time.deltaTime;
			if (timer < 0.0f) {
				timer = 0.0f;
				backing = false;
				transform.localScale = new Vector3(1,1,1);
			}
		}
		else {
			timer += Time.deltaTime;
			if (timer > Duration) {
				if (pingPong) {
					timer = Duration;
					backing = true;
					transform.localScale = new Vector3(-1,1,1);
				}
				else {
					timer = 0.0f;
					transform.position = start;
				}
			}
		}
		
		// Vector2.Lerp returns a Vector2, so the z of the position becomes 0 each frame.
		transform.position = Vector2.Lerp(start, end, timer / Duration);
		
		nextSpit -= Time.deltaTime;
		if (nextSpit <= 0) {
			// Adding the interval instead of resetting it keeps the average rate steady when a
			// frame overshoots.
			nextSpit += 1 / SpitsPerSecond;
			Spit();
		}
	}
	
	void Spit() {
		// The projectile spawns 0.9 units toward the side that localScale.x faces.
		GameObject spit = Instantiate(SpitObject, new Vector3(transform.position.x + transform.localScale.x * 0.9f, transform.position.y, transform.position.z), Quaternion.identity) as GameObject;
		spit.GetComponent<Rigidbody2D>().velocity = new Vector2(unitsPerSecond * 3 * transform.localScale.x, -SpitVelocity);
		
		if (soundRange.Contains(cam.WorldToScreenPoint(transform.position))) {
			spitSound.Play();
		}
	}
}
