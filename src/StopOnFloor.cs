/*
 * Stops a 2D body where it lands on ground by making it kinematic, zeroing its motion and
 * disabling its collider.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody2D))]
public class StopOnFloor : MonoBehaviour
{
    public LayerMask Ground;

    void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject other = collision.gameObject;
        // Layer mask test: the bit at position other.layer must be set in Ground; for example,
        // layer 8 needs bit value 256.
        if ((Ground.value & 1 << other.layer) > 0)
        {
            if (!other.CompareTag("Brick") && collision.contacts[0].normal.y > 0)
            {
                // Stop moving, and disable collision detection
                Rigidbody2D body = GetComponent<Rigidbody2D>();
                body.isKinematic = true;
                body.velocity = Vector2.zero;
                body.angularVelocity = 0;
                GetComponent<Collider2D>().enabled = false;
            }
        }
    }
}
