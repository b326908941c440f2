/*
 * Pushes a body up while it touches water, as a buoyancy force applied at one point. Water objects
 * report contact through Enter and Exit, which keep the list of waters under the body and set the
 * waterline. Each physics step, FixedUpdate collects the body's outline points below that line,
 * reduces them to a single action point, and applies a force that grows with the square of the
 * depth. The editor gizmos draw the last computed points and force.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Rigidbody2D))]
public class Floating : MonoBehaviour {

	public Rigidbody2D rb; 
	WaterBody floatingOn;
	List<Water> support;
	public float waterLevel;
	Vector2 floatingForce;
	float forceFactor;
	Vector2 actionPoint;
	Vector2 upLift;
	int floatingLayerMask;
	public float BounceDamping = 0.05f, MassDifferenceFactor = -10f, PushedMultiplier = 5f;
	List<Vector2> UnderwaterPoints;

	// Use this for initialization
	void Awake () {
		rb = GetComponent<Rigidbody2D>();
		support = new List<Water>();
		floatingLayerMask = 1 << LayerMask.NameToLayer("Floating");
		UnderwaterPoints = new List<Vector2>();
	}

	public void Enter(Water water) {
		floatingOn = water.WaterBody;
		support.Add(water);
		// The waterline comes from whichever Water was entered most recently, 0.8 above its
		// transform.
		waterLevel = water.transform.position.y+0.8f;
	}

	public void Exit(Water water) {
		support.Remove(water);
		// Buoyancy only stops once every overlapping Water has exited, so moving between adjacent
		// water pieces keeps the body floating.
		if (support.Count == 0) {
			floatingOn = null;
		}
	}

	// Update is called once per frame
	void FixedUpdate () {
		if (floatingOn != null) {
			// If on water, continue

			// First, find all points underwater
			//Find leftmost and rightmost end of floatation object
			UnderwaterPoints.Clear();
			// Casting along the waterline from both ends of the water body finds where the surface
			// crosses this object's outline. Only hits on this object's own collider in the
			// Floating layer are kept.
			RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(floatingOn.MinX,waterLevel), Vector2.right, floatingOn.Width, floatingLayerMask);
			foreach (RaycastHit2D hit in hits)
			{
				if (hit.collider.gameObject == gameObject) {
					UnderwaterPoints.Add(hit.point);
				}
			}
			hits = Physics2D.RaycastAll(new Vector2(floatingOn.MaxX,waterLevel), Vector2.left, floatingOn.Width, floatingLayerMask);
			foreach (RaycastHit2D hit in hits)
			{
				if (hit.collider.gameObject == gameObject) {
					UnderwaterPoints.Add(hit.point);
				}
			}
			BoxCollider2D bc = GetComponent<BoxCollider2D>();
			PolygonCollider2D pc = GetComponent<PolygonCollider2D>();
			CircleCollider2D cc = GetComponent<CircleCollider2D>();
			// Box corners and polygon vertices below the waterline close off the submerged shape
			// with the crossings found above.
			if (bc != null) {
				Vector4 point = new Vector4(bc.size.x/2.0f, bc.size.y/2.0f, 0.0f, 1.0f);
				Vector3 UR = transform.localToWorldMatrix * point;
				point.x = -point.x;
				Vector3 UL = transform.localToWorldMatrix * point;
				point.y = -point.y;
				Vector3 DL = transform.localToWorldMatrix * point;
				point.x = -point.x;
				Vector3 DR = transform.localToWorldMatrix * point;

				Gizmos.color = Color.cyan;
				if (UR.y < waterLevel) {
					UnderwaterPoints.Add(UR);
				}
				if (UL.y < waterLevel) {
					UnderwaterPoints.Add(UL);
				}
				if (DL.y < waterLevel) {
					UnderwaterPoints.Add(DL);
				}
				if (DR.y < waterLevel) {
					UnderwaterPoints.Add(DR);
				}
			}
			else if (pc != null) {
				foreach (Vector2 point in pc.points) {
					Vector4 localPoint = new Vector4(point.x, point.y, 0.0f, 1.0f);
					Vector2 pointWorld = transform.localToWorldMatrix * localPoint;
					if (pointWorld.y < waterLevel) {
						UnderwaterPoints.Add(pointWorld);
					}
				}
			}

			if (cc == null) { //If not a circle collider...
				//Clockwise Sort points
				List<Vector2> Sorted = new List<Vector2>();
				Vector2 average = Vector2.zero;
				foreach (Vector2 point in UnderwaterPoints) {
					average += point;
				}
				average /= UnderwaterPoints.Count;

				Dictionary<int, float> Unsorted = new Dictionary<int, float>();
				float angle;
				for (int i = 0; i < UnderwaterPoints.Count; i++) {
					// The angle is measured clockwise from straight up. For example, a point left
					// of the average gives -3π/2, above gives -π, right gives -π/2 and below gives
					// 0. Sorting ascending therefore yields left, top, right, bottom, which is
					// clockwise.
					angle = -Mathf.Atan2(UnderwaterPoints[i].y-average.y, UnderwaterPoints[i].x-average.x) - Mathf.PI/2.0f;
					Unsorted.Add (i, angle);
				}
				while (Unsorted.Count > 0) {
					// Every angle lies between -3π/2 and π/2, so 999 starts above all of them.
					float minAngle = 999.0f;
					int minIndex = -1;
					foreach (int key in Unsorted.Keys) {
						if (minAngle > Unsorted[key]) {
							minAngle = Unsorted[key];
							minIndex = key;
						}
					}
					if (minIndex == -1) {
						Debug.LogError ("Sorting error in polygon!");
						break;
					}
					Sorted.Add(UnderwaterPoints[minIndex]);
					Unsorted.Remove (minIndex);
				}

				UnderwaterPoints = Sorted;
				float polyArea;
				actionPoint = Centroid.ForPolygon(out polyArea, UnderwaterPoints.ToArray());
			}
			else { //If it is a circle collider...
				// For a circle, the action point is the bottom of the circle: the rotated offset
				// from the transform, lowered by the radius.
				actionPoint = transform.position + (transform.localRotation * cc.offset);
				actionPoint.y -= cc.radius;
			}

			// Then, move in the upward direction proportionally to how submerged they are.
			forceFactor = (waterLevel - actionPoint.y) * Mathf.Abs(waterLevel - actionPoint.y);
			if (forceFactor > 0)
			{
				//floatingForce is kept to display in gizmos
				floatingForce = (MassDifferenceFactor * rb.mass * Physics2D.gravity * (forceFactor - rb.velocity.y * BounceDamping));
				rb.AddForceAtPosition(floatingForce, actionPoint);
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		if (floatingOn != null) {
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(actionPoint, 0.1f);
			Gizmos.DrawLine(transform.position, actionPoint);
			Gizmos.color = Color.white;
			foreach (Water water in support) {
				Gizmos.DrawLine(transform.position, water.transform.position);
			}
			Gizmos.color = Color.red;
			// The force is drawn at 1% of its length so it fits the view.
			Gizmos.DrawLine(actionPoint, actionPoint+floatingForce*0.01f);
			Gizmos.color = Color.magenta;
			for (int i = 0; i < UnderwaterPoints.Count; i++) {
				Vector2 point = UnderwaterPoints[i];
				Gizmos.color = Gizmos.color==Color.magenta ? Color.red : (Gizmos.color==Color.red ? Color.green : (Gizmos.color==Color.green ? Color.cyan : (Gizmos.color==Color.cyan ?  Color.yellow : Color.white)));
				Gizmos.DrawSphere(point,0.1f);
				// The index wraps with the modulo, so the last point joins back to the first and
				// the outline is closed.
				Gizmos.DrawLine(point, UnderwaterPoints[(i+1)%(UnderwaterPoints.Count)]);
			}
		}
	}
}
