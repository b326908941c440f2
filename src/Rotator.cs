/*
 * Spins an object about z, through the transform or a rigidbody, and watches each frame for the
 * angle crossing EndAngle or StartAngle. At a crossing it can reverse direction, pause for Delay,
 * or stop. ActivityObject is shown only while the object is actually rotating.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
    public float rotationSpeed = 5;
    public bool rotates = true, UseRigidBodyRotation;
    public bool StopOnStart, StopOnEnd, PingPong;
    public float StartAngle, EndAngle = 360, Delay;
    float waiting;
    float lastZ;
    Rigidbody2D rb;
    public GameObject ActivityObject;

    void Awake() {
        if (UseRigidBodyRotation) {
            rb = GetComponent<Rigidbody2D>();
        }
        // Angles are normalized to 0–360 so lastZ and currentZ compare on the same scale.
        lastZ = (transform.localEulerAngles.z + 360) % 360;
    }

    void Update() {
        if (waiting > 0) {
            waiting -= Time.deltaTime;
            if (ActivityObject) {
                ActivityObject.SetActive(false);
            }
            if (waiting < 0) {
                waiting = 0;
            }
        }
        else if (rotates) {
            if (ActivityObject) {
                ActivityObject.SetActive(true);
            }
            if (UseRigidBodyRotation) {
                // Only when UseRigidBodyRotation was set at Awake does rb exist, so changing the
                // flag later leaves it null.
                rb.angularVelocity = rotationSpeed;
            }
            else {
                transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
            }

            //Works with all cases when Start != End (differentiates going around counterclockwise between using the 360 to 0 point or not)
            float currentZ = (transform.localEulerAngles.z + 360) % 360;
            if ((rotationSpeed > 0 && lastZ < EndAngle && currentZ >= EndAngle) ||
                ((EndAngle == 360 || EndAngle == 0) && (currentZ < 90 && lastZ > 270))) {
                if (PingPong) {
                    ChangeDirection();
                    // The overshoot is reflected back: with EndAngle 90 and currentZ 95, rotating
                    // by -10 lands at 85, now moving the other way.
                    transform.Rotate(0, 0, 2 * (EndAngle - currentZ));
                    waiting = Delay;
                }
                if (StopOnEnd) {
                    rotates = false;
                    if (UseRigidBodyRotation) {
                        rb.angularVelocity = 0.0f;
                    }
                }
            }
            else if ((rotationSpeed < 0 && lastZ > StartAngle && currentZ <= StartAngle) ||
                ((StartAngle == 360 || StartAngle == 0) && (currentZ > 270 && lastZ < 90))) {
                if (PingPong) {
                    ChangeDirection();
                    transform.Rotate(0, 0, 2 * (StartAngle - currentZ));
                    waiting = Delay;
                }
                if (StopOnStart) {
                    rotates = false;
                    if (UseRigidBodyRotation) {
                        rb.angularVelocity = 0.0f;
                    }
                }
            }
        }
        else {
            if (ActivityObject) {
                ActivityObject.SetActive(false);
            }
        }
        // Recording the angle every frame, even while waiting or stopped, keeps the next crossing
        // test from seeing a false jump.
        lastZ = (transform.localEulerAngles.z + 360) % 360;
    }

    public void ChangeDirection() {
        rotationSpeed *= -1.0f;
    }

    public void TriggerRotation() {
        if (rotates) {
            rotates = false;
        }
        else {
            rotates = true;
        }
    }
}
