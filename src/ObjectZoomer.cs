/*
 * Moves and scales an object smoothly toward a goal, either a preset pair from Positions and
 * Scales or its starting pose. Each ZoomTo or Reset restarts the transition from the current
 * transform, and Update advances it.
 */
using UnityEngine;

public class ObjectZoomer : MonoBehaviour {
	Vector3 originPosition, originScale, startPosition, startScale, goalPosition, goalScale;
	public Vector3[] Positions, Scales;
	/// <summary>
	/// Starting transition at 1 keeps Update idle until a zoom is requested.
	/// </summary>
	float speed, transition=1.0f;
	bool ease;
	// Use this for initialization

	void Awake () {
		originPosition = transform.position;
		originScale = transform.localScale;
	}

	public void ZoomTo(int goalState) {
		// Positions and Scales are read as parallel arrays, so one index selects both parts of the
		// goal.
		ZoomTo(Positions[goalState], Scales[goalState], 2);
	}

	public void ZoomTo(int goalState, float speed, bool ease) {
		ZoomTo(Positions[goalState], Scales[goalState], speed, ease);
	}

	public void ZoomTo(Vector3 goalPosition, Vector3 goalScale, float speed = 2.0f, bool ease = true) {
		startPosition = transform.position;
		startScale = transform.localScale;
		this.goalPosition = goalPosition;
		this.goalScale = goalScale;
		this.speed = speed;
		this.ease = ease;
		transition = 0.0f;
	}
	public void Reset() {
		Reset(2.0f, true);
	}

	public void Reset(float speed, bool ease) {
		ZoomTo(originPosition, originScale, speed, ease);
	}
	
	// Update is called once per frame
	void Update () {
		if (transition < 1.0f) {
			//Transition
			transition += Time.deltaTime*speed;
			if (transition >= 1.0f) {
				transition = 1.0f;
			}
			float calcTransition = ease ? Ease.Cubic(transition) : transition;
			transform.position = Vector3.Lerp(startPosition, goalPosition, calcTransition);
			transform.localScale = Vector3.Lerp(startScale, goalScale, calcTransition);
		}
	}
}
