/*
 * Starts closed and filled, with the same collider, animation and particle handling as a landed
 * ball container but no flight, and anchors its PunchUp at its own spawn position.
 */
using UnityEngine;

public class BombContainer : MonoBehaviour
{
    private PunchUp punch;

    public BoxCollider2D collider1;
    public BoxCollider2D collider2;

    public ParticleSystem Particles;

    private bool _active;
    public bool Active
    {
        get
        {
            return _active;
        }
        set
        {
            if (_active != value)
            {
                _active = value;
                collider1.enabled = _active;
                collider2.enabled = _active;
                GetComponent<SimpleSpriteAnimator>().Play(_active ? "closed" : "open");
            }
        }
    }

    void Start()
    {
        // _active starts false, so setting true here runs the toggle that enables both colliders.
        Active = true;

        punch = GetComponent<PunchUp>();
        punch.Filled = true;
        var em = Particles.emission;
        em.enabled = false;
        punch.Anchor = transform.position;
    }

}
