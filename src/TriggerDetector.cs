/*
 * Passes its own trigger enter and exit events, with itself as sender, to the first
 * TriggerListener found on its parent; with none, the events are dropped.
 */
using UnityEngine;

public class TriggerDetector : MonoBehaviour {
	TriggerListener listener;
	
	void Awake () {
		Component[] components = transform.parent.GetComponents<Component>();
		for( int i = 0; i < components.Length; ++i ) {
			listener = components[i] as TriggerListener;
			if( listener != null ) {
				break;
			}
		}
	}
	
	void OnTriggerEnter2D( Collider2D collider ) {
		if( listener != null ) {
			listener.OnDetectorEnter( this, collider );
		}
	}
	
	void OnTriggerExit2D( Collider2D collider ) {
		if( listener != null ) {
			listener.OnDetectorExit( this, collider );
		}
	}
}
