/*
 * Brick with three visual states: intact, cracked and broken, where breaking also cracks nearby
 * bricks. Start collects every other brick whose collider lies within radius 1. It picks one
 * random variation that indexes both Cracked and Broken, and finds the AudioSource whose clip is
 * named BrickBreak.
 */
using UnityEngine;

public class BreakableBricks : MonoBehaviour {

    public GameObject Intact;
    public GameObject[] Cracked;
    public GameObject[] Broken;

    private BreakableBricks[] Neighbors;

    private int variation;
    
	// Use this for initialization
	void Start () {
        variation = Mathf.FloorToInt(Random.value * Cracked.Length);
        BreakableBricks bricks;
        int count = 0;
        // Two passes over the same overlap result: the first sizes the array, the second fills it.
        var nearby = Physics2D.OverlapCircleAll(transform.position, 1f);
        foreach(Collider2D coll in nearby) {
            if(coll.GetComponent<BreakableBricks>() != null && coll.gameObject != gameObject) {
                count++;
            }
        }
        Neighbors = new BreakableBricks[count];
        count = 0;
        foreach (Collider2D coll in nearby)
        {
            bricks = coll.GetComponent<BreakableBricks>();
            if (bricks != null && coll.gameObject != gameObject)
            {
                Neighbors[count] = bricks;
                count++;
            }
        }
        foreach (AudioSource audio in GetComponents<AudioSource>())
        {
            if (audio.clip.name == "BrickBreak")
            {
                breakSound = audio;
            }
        }
    }
	
    void OnCollisionEnter2D(Collision2D collision) {
        // A ball hit cracks an intact brick; once cracked, a collision with anything breaks it.
        if (Intact.activeSelf)
        {
            if (collision.gameObject.CompareTag("Ball"))
            {
                Intact.SetActive(false);
                Cracked[variation].SetActive(true);
                breakSound.volume = 0.2f;
                breakSound.Play();
            }
        }
        else if (Cracked[variation].activeSelf)
        {
            foreach(BreakableBricks neighbor in Neighbors) {
                neighbor.NeighborCrack();
            }
            // The collider goes off so nothing hits the broken brick again. The broken piece is
            // detached, keeping its world position, so it no longer follows this object.
            GetComponent<Collider2D>().enabled = false;
            Cracked[variation].SetActive(false);
            Broken[variation].SetActive(true);
            Broken[variation].transform.SetParent(null, true);
            breakSound.volume = 1.0f;
            breakSound.Play();
        }
    }

	private AudioSource breakSound;
	
	/// <summary>
	/// Only turns intact into cracked and never breaks a neighbour, so a break affects just the
	/// bricks found in Start, with no chain beyond them.
	/// </summary>
	public void NeighborCrack() {
        if (Intact != null && Intact.activeSelf)
        {
            Intact.SetActive(false);
			Cracked[variation].SetActive(true);
            breakSound.volume = 0.2f;
            breakSound.Play();
        }
	}
	
}
