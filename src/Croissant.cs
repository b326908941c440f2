/*
 * Collectible that wiggles its rotation and bobs vertically around the pose it had in Awake, and
 * removes itself if storage marks it as already taken.
 */
using UnityEngine;

public class Croissant : MonoBehaviour {

	public Vector3 RotateAmplitude = new Vector3(5f, -40f, 20f);
	public float WiggleSpeed = 3f;

	public float WobbleAmplitude = 0.5f;
	public float WobbleSpeed = 5f;

	private Vector3 baseRot;
    private Vector3 basePos;

	private float rotPhase;
	private float wobPhase;

	public int LevelCroissantID;

	private Material mat;

	void Awake () {
        baseRot = transform.rotation.eulerAngles;
        basePos = transform.position;

		// IDs 0 to 2 give three slots per level in CroissantGone at CurrentLevel * 3 + ID; level 2
		// with ID 1 reads entry 7. The lookup is skipped when CurrentLevel is 0 or below.
		if (LevelCroissantID < 0 || LevelCroissantID > 2) {
			Debug.LogError ("Invalid Croissant ID: " + LevelCroissantID);
		} else {
			int croissantCount = 0;
			Croissant[] croissants = FindObjectsOfType<Croissant> ();
			foreach (Croissant croissant in croissants) {
				if (croissant != this && croissant.LevelCroissantID == LevelCroissantID) {
					croissantCount++;
				}
			}
			if (croissantCount > 0) {
				Debug.LogError ("Critical problem: " + (croissantCount+1) + " Golden Croissants have the same ID!");
			}

			if (Global.CurrentLevel > 0 && Global.Storage.CroissantGone [(Global.CurrentLevel * 3) + LevelCroissantID]) {
				Destroy (gameObject);
			}
		}
	}
	
	void Update () {
		rotPhase += Time.deltaTime * WiggleSpeed;
		wobPhase += Time.deltaTime * WobbleSpeed;

        transform.rotation = Quaternion.Euler(baseRot + RotateAmplitude * Mathf.Sin(rotPhase));
        // The bob offset is WobbleAmplitude times a sine, so 0.5 moves it up to half a unit above
        // and below its base.
        transform.position = basePos + WobbleAmplitude * new Vector3(0f, Mathf.Sin(wobPhase));

		
	}
}
