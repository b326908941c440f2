/*
 * Makes glass that fades as it cracks and slowly heals. Alpha is the damage meter: ball hits lower
 * it, Update raises it back toward 0.95, and dropping below 0.01 breaks the block. A block broken
 * by a ball or player cracks each nearby block once.
 */
using UnityEngine;

public class GlassBlock : MonoBehaviour {
	SpriteRenderer sprRend;
	public int HitsToBreak = 2;
	public float RecoverSpeed = 0.05f;
	float decrease;
	GlassBlock[] Neighbors;
	AudioSource crackSound, breakSound;
	public ParticleSystem particles;
	float die;
	bool antiChain;

	void Start() {
		sprRend = GetComponent<SpriteRenderer>();
		// With the defaults of 2 hits and 0.05 recovery, decrease = 0.5 + 0.025 = 0.525. From the
		// 0.95 cap, one hit leaves 0.425 and a second hit leaves -0.1, which breaks the block.
		decrease = 1.0f/HitsToBreak + 0.5f*RecoverSpeed;
		int n = 0;
		GlassBlock block;
		// Neighbors are gathered once: the first pass counts the blocks within radius 1, excluding
		// this one, and the second fills an array of exactly that size.
		Collider2D[] Nearby = Physics2D.OverlapCircleAll(transform.position, 1.0f);
		foreach (Collider2D item in Nearby) {
			if (item.GetComponent<GlassBlock>() != null && item.gameObject != gameObject) {
				n++;
			}
		}
		Neighbors = new GlassBlock[n];
		n = 0;
		foreach (Collider2D item in Nearby) {
			block = item.GetComponent<GlassBlock>();
			if (block != null && item.gameObject != gameObject) {
				Neighbors[n] = block;
				n++;
			}
		}
		// Get the sound sources
		AudioSource[] sources = GetComponents<AudioSource>();
		foreach (AudioSource source in sources) {
			if (source.clip.name == "GlassHit") {
				crackSound = source;
			}
			else if (source.clip.name == "GlassBreak") {
				breakSound = source;
			}
		}

		die = 0.0f;
		antiChain = false;
	}

	// Update is called once per frame
	void Update () {
		Color color = sprRend.color;
		if (color.a < 0.95f) {
			color.a += Time.deltaTime*RecoverSpeed;
		}
		if (color.a >= 0.95f) {
			color.a = 0.95f;
		}
		sprRend.color = color;

		//If particles running, and alpha for existence is 0...
		if (die > 0) {
			die -= Time.deltaTime;
			if (die <= 0) {
				// Break sets die to 2, so the object is removed two seconds after it stops
				// colliding and rendering, while the particle burst and break sound play.
				Destroy(gameObject);
			}
		}
	}

	void Break() {
		particles.Emit(100);
		breakSound.Play();
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Renderer>().enabled = false;
		Vixify vixify = GetComponent<Vixify>();
		if (vixify != null) {
			Destroy(vixify.VixObject);
		}
		die = 2;
		//Notify all neighbors I'm broken. That way, they get killed too.
		if (!antiChain) {
			antiChain = true;
			foreach (GlassBlock neighbor in Neighbors) {
				// Neighbors destroyed since Start compare equal to null and are skipped.
				if (neighbor != null)
					neighbor.NeighborCrack();
			}
		}
		antiChain = false;
	}

	public void NeighborCrack() {
		if (!antiChain) {
			antiChain = true;
			Color color = sprRend.color;
			color.a -= decrease;
			if (color.a < 0.01f) {
				Break();
			}
			else {
				sprRend.color = color;
				crackSound.Play();
				particles.Emit(10);
			}
		}
		antiChain = false;
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.CompareTag("Ball")) {
			Color color = sprRend.color;
			color.a -= decrease;
			if (color.a < 0.01f) {
				Break();
			}
			else {
				sprRend.color = color;
				crackSound.Play();
				particles.Emit(10);
			}
		}
		else if (collision.gameObject.CompareTag("Player")) {
			//The player can only break through glass that is already cracked.
			if (sprRend.color.a < 0.95f) {
				Break();
			}
		}
	}
}
