/*
 * Slides an object between its start position and start plus Displacement, with phase running from
 * 0 to 1. Activate toggles the direction. FixedUpdate drives the rigidbody's velocity so it
 * reaches each interpolated point in one step, then snaps it exactly at the ends. A Rigidbody2D
 * must be present, since rb is used without a check.
 */
using UnityEngine;

public class Slide : MonoBehaviour {
    public Vector3 Displacement;
    public float Speed;
    protected bool open;
    public float phase;
    public bool PingPong;
    public float Delay;
    float wait;
    bool returning;
    protected Vector3 source, target;
    Vector2 velocity;
    public bool UseRigidBody;
    public bool CubicEase;
    protected Rigidbody2D rb;
    public GameObject ActivityObject;

    protected virtual void Start() {
        phase = 0.0f;
        rb = GetComponent<Rigidbody2D>();
        source = transform.position;
        target = source + Displacement;
    }

    protected virtual void FixedUpdate() {
        if (wait > 0) {
            wait -= Time.fixedDeltaTime;
            if (ActivityObject) {
                ActivityObject.SetActive(false);
            }
            if (wait < 0) {
                wait = 0;
            }
            else {
                // The step on which wait runs out goes on to move, so the pause is no longer than
                // Delay.
                return;
            }
        }
        float oldphase = phase;
        if (open && phase < 1) {
            // Speed is phase per second: 0.5 makes a full slide take 2 seconds.
            phase += Time.fixedDeltaTime * Speed;
            if (phase >= 1) {
                phase = 1;
            }
            // Setting velocity rather than position lets the physics engine carry riders along
            // with the object.
            rb.velocity = (Vector3.Lerp(source, target, CubicEase ? Ease.Cubic(phase) : phase) - transform.position) / Time.fixedDeltaTime;
            if (phase == 1) {
                // PingPong turns back only at the open end; on reaching phase 0, the object stays
                // until Activate is called.
                if (PingPong) {
                    open = false;
                    wait = Delay;
                }
                rb.velocity = Vector2.zero;
                transform.position = target;
            }
        }
        else if (!open && phase > 0) {
            phase -= Time.fixedDeltaTime * Speed;
            if (phase <= 0) {
                phase = 0;
            }
            rb.velocity = (Vector3.Lerp(source, target, CubicEase ? Ease.Cubic(phase) : phase) - transform.position) / Time.fixedDeltaTime;
            if (phase == 0) {
                rb.velocity = Vector2.zero;
                transform.position = source;
            }
        }
        if (ActivityObject) {
            // ActivityObject is active only on steps where the phase actually moved.
            ActivityObject.SetActive(!(phase == oldphase));
        }
    }

    public virtual void Activate() {
        open = !open;
    }
}
