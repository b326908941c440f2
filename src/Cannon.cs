/*
 * Catches a rigidbody entering its trigger, holds it still for half a second, then fires it along
 * the cannon's rotated up direction with a boom sound.
 */
using UnityEngine;

public class Cannon : MonoBehaviour {
	
	public float Power = 50f;
    private Rigidbody2D shootingObject;
    private float countDown;

	private AudioSource boomSound;
	
    // Use this for initialization
    void Awake() {
		foreach(AudioSource audio in GetComponents<AudioSource>()){
			if(audio.clip.name == "Boom"){
				boomSound = audio;
            }
        }
    }
    void OnTriggerEnter2D(Collider2D collider) {
        if (countDown > 0f)
            return;
        shootingObject = collider.gameObject.GetComponent<Rigidbody2D>();
        if (shootingObject != null)
        {
            shootingObject.velocity = Vector2.zero;
            countDown = .5f;
        }
    }

    void OnTriggerStay2D(Collider2D collider) {
        // Covers a body still inside the trigger when the previous shot finished, since Update
        // leaves countDown at exactly zero.
        if (countDown == 0f)
        {
            shootingObject = collider.gameObject.GetComponent<Rigidbody2D>();
            if (shootingObject != null)
            {
                shootingObject.velocity = Vector2.zero;
                countDown = .5f;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (countDown > 0f)
        {
            countDown -= Time.deltaTime;
            if (countDown <= 0f)
            {
                boomSound.Play();
                shootingObject.isKinematic = false;
                // The impulse is scaled by mass, so the velocity gain equals Power whatever the
                // mass; Power 50 adds 50 units per second.
                shootingObject.AddForce(transform.rotation * Vector2.up * Power * shootingObject.mass, ForceMode2D.Impulse);
                shootingObject = null;
                countDown = 0f;
            }
        }
    }
}
