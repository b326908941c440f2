/*
 * Makes an object hop in place: a randomly started phase loops 1.5 to 1.7 times per second, and y
 * follows one sine arch for about 79% of each loop.
 */
using UnityEngine;

public class ChampionWave : MonoBehaviour {
	Vector2 startPos;
	float delta;
	float jumpSpeed;

	void Start () {
		startPos = transform.position;
		jumpSpeed = 1.5f + Random.value * 0.2f;
		delta = Random.value;
	}
	
	void Update () {
		delta += Time.deltaTime * jumpSpeed;
		if (delta > 1) delta--;
		float x = delta * 4;
		if (x > 0 && x < Mathf.PI) {
			transform.Translate(0, startPos.y - transform.position.y + 1 * Mathf.Sin(x), 0);
		}
		else {
			transform.Translate(0, startPos.y - transform.position.y , 0);
		}
	}
}
