/*
 * Moves a cloud along x at DriftSpeed units per second and wraps it to the opposite end once it
 * passes 5 units beyond either level marker.
 */
using UnityEngine;

public class CloudDrift : MonoBehaviour {

    public float DriftSpeed;
    public Transform LevelStart;
    public Transform LevelEnd;

    private float startX;
    private float endX;

	void Start () {
        startX = LevelStart.position.x - 5;
        endX = LevelEnd.position.x + 5;
    }

	void Update () {
        this.transform.Translate(new Vector3(DriftSpeed * Time.deltaTime, 0));
        // Jumping to the far padded edge keeps the loop going in either drift direction.
        if (this.transform.position.x < startX && this.transform.position.x < endX) {
            this.transform.Translate(new Vector3(endX - this.transform.position.x, 0));
        } else if (this.transform.position.x > startX && this.transform.position.x > endX) {
            this.transform.Translate(new Vector3(startX - this.transform.position.x, 0));
        }
	}
}
