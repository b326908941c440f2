/*
 * Handles a collectible that tells the touching player what it was, based on its own tag, and then
 * removes itself. The two shoe tags also make the pickup bob vertically.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {

	bool bob;
	Vector3 startPos;
	public float Amplitude, Frequency;
	public Transform ResultSpawnLocation;

	// Use this for initialization
	void Start () {
		bob = (gameObject.CompareTag("WingedShoes") || gameObject.CompareTag("GoldShoes"));
		startPos = transform.position;
		// Scaling by π makes a Frequency of 1 give sin(πt), which is one full bob every 2 seconds.
		Frequency *= Mathf.PI;
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		if (collider.gameObject.CompareTag("Player")) {
			// Destroy takes effect at the end of the frame, so the tag and position are still
			// readable below.
			Destroy(gameObject);
			HumanPlayer player = collider.gameObject.GetComponent<HumanPlayer>();
			if (player != null) {
				if (gameObject.CompareTag("Cup")) {
					// The spawn location is passed only if its object is active, otherwise null.
					player.GotCup(gameObject.transform.position, ResultSpawnLocation.gameObject.activeSelf ? ResultSpawnLocation : null);
				}
				else if (gameObject.CompareTag("Croissant")) {
					player.GotCroissant(gameObject.GetComponent<Croissant>().LevelCroissantID);
				}
				else if (gameObject.CompareTag("Gloves")) {
					player.GotGloves();
				}
				else if (gameObject.CompareTag("WingedShoes")) {
					player.GotWingedShoes();
				}
				else if (gameObject.CompareTag("GoldShoes")) {
					player.GotGoldShoes();
				}
				else if (gameObject.CompareTag("DashShoes")) {
					player.GotDashShoes();
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (bob) {
			// Translating by the difference sets y to startPos.y plus the sine offset, while x and
			// z stay as they are.
			transform.Translate(0, startPos.y + Amplitude*Mathf.Sin(Time.timeSinceLevelLoad*Frequency) - transform.position.y, 0);
		}
	}
}
