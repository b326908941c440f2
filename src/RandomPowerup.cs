/*
 * Spawns a random powerup here after the spot stays empty 15 seconds at first, then 25; the int
 * Range picks index 0, 1 or 2.
 */
using UnityEngine;

public class RandomPowerup : MonoBehaviour
{
    public GameObject[] Powerups;

    GameObject current;

    float countDown = 15f;

    void Update()
    {
        if (current == null)
        {
            countDown -= Time.deltaTime;
            if (countDown < 0f)
            {
                current = (GameObject)Instantiate(Powerups[Random.Range(0, 3)], transform.position, Quaternion.identity);
                countDown = 25f;
            }
        }
    }
}
