/*
 * Moves an object into its placed pose from an offset of StartTranslation plus an extra Rotation.
 * Before that, its mesh renderer and children stay hidden for Delay seconds.
 */
using UnityEngine;

public class TwirlIn : MonoBehaviour {

	public float Delay;
	float toStart;
	public float Speed = 1;
	public bool EaseTranslation = true;
	public bool EaseRotation = true;
	public Vector3 StartTranslation;
	float phase;
	Vector3 goalPos;
	public Vector3 Rotation;
	Quaternion goalRot;
	MeshRenderer mr;

	// Use this for initialization
	void Awake () {
		// The position and rotation set in the scene are captured as the end pose before the
		// offset is applied.
		goalPos = transform.position;
		goalRot = transform.rotation;
		transform.position = goalPos + StartTranslation;
		phase = 1 ;
		toStart = Delay;
		mr = GetComponent<MeshRenderer>();
		if( Delay > 0f ) {
			if( mr != null ) {
				mr.enabled = false;
			}
			for( int i = 0; i < transform.childCount; ++i ) {
				transform.GetChild( i ).gameObject.SetActive( false );
			}
		}
	}

	void Update () {
		if( toStart > 0f ) {
			toStart -= Time.deltaTime;
			if( toStart <= 0f ) {
				toStart = 0f;
				if( mr != null ) {
					mr.enabled = true;
				}
				for( int i = 0; i < transform.childCount; ++i ) {
					transform.GetChild( i ).gameObject.SetActive( true );
				}
			}
			else {
				return;
			}
		}
		if( phase > 0 ) {
			// phase falls from 1 to 0 at Speed per second. Easing squares it, so at phase 0.5 the
			// object sits a quarter of the offset away rather than half.
			phase -= Time.deltaTime * Speed;
			if( phase <= 0 ) {
				phase = 0;
			}
			transform.position = goalPos + (EaseTranslation ? phase * phase * StartTranslation : phase * StartTranslation);
			transform.rotation = goalRot * Quaternion.Euler( (EaseRotation ? phase * phase * Rotation : phase * Rotation) );
		}
	}
}
