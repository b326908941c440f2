/*
 * Flies a container from where it spawned to a landing point over landTime seconds, then closes
 * it: colliders on, "closed" animation, PunchUp filled and particle emission off. SetLandLocation
 * must run before the flight, because it records both ends and is where the PunchUp reference is
 * fetched. With NoCups the object counts as already landed at its own position.
 */
using UnityEngine;

public class BallContainer : MonoBehaviour
{
    public float landTime;
    private PunchUp punch;

    Vector3 startLocation;
    Vector3 landLocation;
    float landPhase;

    public bool NoCups;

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
            // Setting Active to the value it already has does nothing, so colliders and animation
            // only change on a real toggle.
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
        Active = NoCups;
        // A landPhase equal to landTime means landed, so Update skips the move entirely.
        landPhase = NoCups ? landTime : 0;

        if (NoCups)
        {
            SetLandLocation(transform.position);
            punch.Filled = true;
            var em = Particles.emission;
            em.enabled = false;
        }
    }

    public void SetLandLocation(Vector3 location)
    {
        startLocation = transform.position;
        landLocation = location;
        punch = GetComponent<PunchUp>();
        punch.Anchor = landLocation;
    }

    void Update()
    {
        if (landPhase < landTime)
        {
            landPhase += Time.deltaTime;
            if (landPhase > landTime)
            {
                landPhase = landTime;
                punch.Filled = true;
                Active = true;

                var em = Particles.emission;
                em.enabled = false;
            }
            // Progress is landPhase divided by landTime, passed through Ease.Cubic; with landTime
            // 0.5, after 0.25 s Ease.Cubic receives 0.5.
            transform.position = Vector3.Lerp(startLocation, landLocation, Ease.Cubic(landPhase / landTime));
        }
    }

}
