/*
 * Moves a rigidbody through an ordered list of points, one step at a time. Activate targets the
 * next point, Reverse targets the previous one, and FixedUpdate eases toward the target by setting
 * velocity. The travelling flags block repeating a step in the same direction until it ends, but a
 * step the other way mid-move starts from the current position.
 */
using UnityEngine;

public class MultiSlide : Slide {
	public Transform[] Points;
	public int CurrentPoint = 0;
	
	bool travellingLeft = false;
	bool travellingRight = false;
	
	protected override void Start () {
		base.Start();
		rb = GetComponent<Rigidbody2D>();
	}
		
	protected override void FixedUpdate () {
		if (phase > 0) {
			phase += Time.fixedDeltaTime * Speed;
			if (phase >= 1) {
				phase = 1;
			}
			
			// otherwise the ball gets carried along too fast
			rb.velocity = (Vector3.Lerp(source, target, CubicEase ? Ease.Cubic(phase) : phase) - transform.position) / Time.fixedDeltaTime;
			if (phase == 1) {
				phase = 0;
				transform.position = target;
				rb.velocity = Vector2.zero;
				travellingLeft = false;
				travellingRight = false;
			}
		}
	}
	
	public override void Activate() {
		if (!travellingRight && CurrentPoint < Points.Length - 1) {
			source = transform.position;
			CurrentPoint++;
			target = Points[CurrentPoint].position;
			// A tiny nonzero phase marks the move as active, because FixedUpdate treats 0 as idle.
			phase = 0.0001f;
			travellingRight = true;
			travellingLeft = false;
		}
	}
	
	public void Reverse() {
		if (!travellingLeft && CurrentPoint > 0) {
			source = transform.position;
			CurrentPoint--;
			target = Points[CurrentPoint].position;
			phase = 0.0001f;
			travellingLeft = true;
			travellingRight = false;
		}
	}
}
