/*
 * Inflame shows Fire and starts a BurnTime countdown, and is ignored while one runs; Update counts
 * it down and destroys the object when it reaches zero.
 */
using UnityEngine;

public class Flammable : MonoBehaviour
{
    public GameObject Fire;
    public float BurnTime = 3f;

    float burning;

    public void Inflame()
    {
        if (burning <= 0f)
        {
            Fire.SetActive(true);
            burning = BurnTime;
        }
    }

    void Update()
    {
        if (burning > 0f)
        {
            burning -= Time.deltaTime;
            if (burning <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
