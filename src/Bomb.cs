/*
 * Counts Fuse down by frame time; once it reaches zero, it destroys each ToughBlock whose collider
 * touches a circle of Radius around the bomb, then removes the bomb and calls Container.Refill.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public float Fuse = 3f;
    public float Radius = 2f;
    public PunchUp Container;

    void Update()
    {
        Fuse -= Time.deltaTime;
        if (Fuse <= 0f)
        {
            Explode();
        }
    }

    void Explode()
    {
        foreach (Collider2D item in Physics2D.OverlapCircleAll(transform.position, Radius))
        {
            ToughBlock block = item.GetComponent<ToughBlock>();
            if (block != null)
            {
                Destroy(block.gameObject);
            }
        }
        Destroy(gameObject);
        Container.Refill();
    }
}
