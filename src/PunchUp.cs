using UnityEngine;

public class PunchUp : MonoBehaviour {
	public float distance, duration;
	public Vector3 Anchor;
	float phase, scale;
	public GameObject contains;
	public bool Filled;
	AudioSource newBallSound;

	// Use this for initialization
	void Awake () {
		phase = 0.0f;
		scale = Mathf.PI/duration;
		Filled = false;
		// Get the sound sources
		AudioSource[] sources = GetComponents<AudioSource>();
		foreach (AudioSource source in sources) {
			if (source.clip.name == "NewBall") {
				newBallSound = source;
			}
		}
	}

	public void Refill() {
		Filled = true;
		//Reset any balls that were there already
		BallContainer container = GetComponent<BallContainer>();
		if (container != null) {
			container.Active = true;
		}
		BombContainer bombContainer = GetComponent<BombContainer>();
		if (bombContainer != null) {
			bombContainer.Active = true;
		}

		Global.NumberOfRefills++;
	}

	void OnCollisionEnter2D(Collision2D collision) {
		//If it's filled and a player walks into it...
		if (Filled) {
			GameObject other = collision.gameObject;
			if (other.CompareTag("Player")) {
				other.GetComponent<HumanPlayer>().LastCheckpoint = new Vector3(transform.position.x, transform.position.y-1, 1.5f);
				phase = duration;
				//And instantiate a new ball or bomb and set the flag to false.
				GameObject newBall = (GameObject)Instantiate(contains, new Vector3(transform.position.x,
					transform.position.y-((BoxCollider2D)GetComponent<Collider2D>()).size.y,1.5f), Quaternion.identity);
				BallContainer container = GetComponent<BallContainer>();
				if (container != null) {
					container.Active = false;
				}
				BombContainer bombContainer = GetComponent<BombContainer>();
				if (bombContainer != null) {
					bombContainer.Active = false;
					newBall.GetComponent<Bomb>().Container = this;
				}
				Filled = false;
				newBallSound.Play();
				SoccerBall.LastContainer = this;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (phase > 0) {
			phase -= Time.deltaTime;
			Vector3 targetPosition = Anchor;
			targetPosition.y += distance*Mathf.Sin(phase*scale);
			transform.position = targetPosition;
		}
	}
}
