/*
 * Handles water zones. A ball that falls in is slowed and splashes, a player who enters is killed,
 * and objects with a Floating component are told when they enter. While a ball floats, FixedUpdate
 * runs a timer that raises the shark beside it, pinches the ball at one second and sinks the shark
 * by 1.5 seconds. FloatingBall and the ball's InWater point at each other, and WaterBody groups
 * linked parts and reports their combined horizontal extent.
 */
using UnityEngine;
using System.Collections.Generic;

public class Water : MonoBehaviour {

    public SoccerBall FloatingBall;
    public Vector2 floatingForce;
    private float floatingTime;
    public ParticleSystem particles;
    private AudioSource bigSplashSound;
    private AudioSource smallSplashSound;

    public GameObject Shark;
    public Vector3 SharkStart;

    public Water[] LinkedWater;
    public WaterBody WaterBody;

    void Awake() {
        if (LinkedWater.Length > 0) {
            WaterBody = new WaterBody(this);
        }
        SharkStart = Shark.transform.position;
    }

    void Start() {
        if (WaterBody == null) {
            WaterBody = new WaterBody(this);
        }
        
        floatingForce = new Vector2(0, 1);
        // Until a splash here resets it to 0, a ball handed over from a linked Water starts from
        // this value, so it waits 1.5 seconds before the shark appears.
        floatingTime = -1;
        AudioSource[] sounds = this.GetComponents<AudioSource>();
        foreach (AudioSource sound in sounds) {
            if (sound.clip.name == "BigSplash") {
                bigSplashSound = sound;
            } else if (sound.clip.name == "SmallSplash") {
                smallSplashSound = sound;
            } else {
                Debug.Log("No: " + sound.clip.name);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        GameObject other = collider.gameObject;
        if (other.CompareTag("Ball")) {
            FloatingBall = other.GetComponent<SoccerBall>();
            // This is read before the next line zeroes the velocity; it sets the splash size, so a
            // fall speed of 3 emits 600 particles.
            float fallSpeed = other.GetComponent<Rigidbody2D>().velocity.y;
            other.GetComponent<Rigidbody2D>().velocity = new Vector2(other.GetComponent<Rigidbody2D>().velocity.x * 0.5f, 0);
            // InWater null means the ball came from the air, so only then does it splash and
            // restart the shark timer.
            if (FloatingBall.InWater == null) {
                this.particles.transform.position = new Vector2(other.transform.position.x, this.transform.position.y + 0.15f);
                Rigidbody2D rb = this.particles.gameObject.GetComponent<Rigidbody2D>();
                rb.velocity = new Vector2(other.GetComponent<Rigidbody2D>().velocity.x * 10, 0);
                this.particles.Emit((int)(Mathf.Abs(fallSpeed) * 200));
                smallSplashSound.volume = 0.8f;
                smallSplashSound.Play();
                floatingTime = 0;
            } else if (FloatingBall.InWater != this) {
                FloatingBall.InWater.FloatingBall = null;
            }
            
            if (FloatingBall != null) {
                FloatingBall.InWater = this;
            }
        } else if (other.CompareTag("Player")) {
            this.particles.transform.position = new Vector2(other.transform.position.x, this.transform.position.y + 0.15f);
            Rigidbody2D rb = this.particles.gameObject.GetComponent<Rigidbody2D>();
            rb.velocity = new Vector2(other.GetComponent<Rigidbody2D>().velocity.x, 0);
            this.particles.Emit(400);
            other.GetComponent<HumanPlayer>().Kill(false);
            bigSplashSound.Play();
        }
        if (other.GetComponent<Floating>() != null) {
            other.GetComponent<Floating>().Enter(this);
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        if (FloatingBall != null && collider.gameObject == FloatingBall.gameObject) {
            // The ball may already have entered a neighbouring Water that set InWater to itself,
            // so InWater is only cleared when it still points here.
            if (FloatingBall.InWater == this) {
                FloatingBall.InWater = null;
            }
            FloatingBall = null;
        } else if (collider.GetComponent<Floating>() != null) {
            collider.GetComponent<Floating>().Exit(this);
        }
    }

    void FixedUpdate() {
        // Past 1 second the ball is already pinched and FloatingBall is null, so the timer keeps
        // running on its own until the shark's dive ends.
        if (FloatingBall != null || floatingTime >= 1f) {
            float oldTime = floatingTime;
            floatingTime += Time.fixedDeltaTime;
            if (floatingTime >= 0.5f && floatingTime < 1f) {
                // pos goes from 0 to 1 over this half second, raising the shark to 0.83 above the
                // surface and 0.5 left of the ball.
                float pos = (floatingTime - 0.5f) * 2;
                Shark.transform.position = new Vector3(FloatingBall.transform.position.x - pos * 0.5f, transform.position.y + 0.83f * pos, Shark.transform.position.z);
                if (oldTime < 0.5f) {
                    Shark.GetComponent<SimpleSpriteAnimator>().Play("eat");
                    particles.transform.position = FloatingBall.transform.position;
                    particles.Emit(40);
                    smallSplashSound.volume = 0.4f;
                    smallSplashSound.Play();
                }
            }
            if (floatingTime >= 1f && floatingTime < 1.5f) {
                if (oldTime < 1f) {
                    FloatingBall.Pinch();
                    FloatingBall = null;                
                }
                float pos = (1.5f - floatingTime) * 2;
                Shark.transform.position = new Vector3(Shark.transform.position.x, transform.position.y + 0.83f * pos, Shark.transform.position.z);
            }
            if (floatingTime > 1.5f) {
                Shark.GetComponent<SimpleSpriteAnimator>().Play("idle");
                Shark.transform.localScale = new Vector3(1, 1, 1);
                Shark.transform.position = SharkStart;
                floatingTime = 0;

                // A ball handed over from a linked Water during the dive does not reset the timer,
                // so it is pinched here too.
                if (FloatingBall != null) {
                    FloatingBall.Pinch();
                    FloatingBall = null;
                }
            }

            // A player picking up the ball cancels the attack; the timer stays where it stopped.
            if (FloatingBall != null && FloatingBall.Possessor != null) {
                FloatingBall = null;
            }
        }



        if (FloatingBall == null && floatingTime < 1f) {
            Shark.transform.position = SharkStart;
        }
    }
}

public class WaterBody
{
    private List<Water> parts;
    private float minX;
    private float maxX;

    public WaterBody(Water starter) {
        parts = new List<Water>();
        parts.Add(starter);
        parts.AddRange(starter.LinkedWater);
        // Every part's extent uses the starter's collider width, so parts are treated as equal
        // width. A starter at 0 with width 4 and a part at 4 give MinX -2, MaxX 6 and Width 8.
        float halfsize = starter.GetComponent<BoxCollider2D>().size.x / 2;
        minX = starter.transform.position.x - halfsize;
        maxX = starter.transform.position.x + halfsize;

        foreach (Water part in starter.LinkedWater) {
            part.WaterBody = this;
            minX = Mathf.Min(part.transform.position.x - halfsize, minX);
            maxX = Mathf.Max(part.transform.position.x + halfsize, maxX);
        }
    }

    public float MinX { get { return minX; } }
    public float MaxX { get { return maxX; } }
    public float Width { get { return maxX - minX; } }
}
