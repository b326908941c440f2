/*
 * A button sinks by Down for DepressTime seconds when hit by an object tagged Player or Ball (each
 * can be switched off), then rises again. A press fires the linked slides, reverses and rotators,
 * but only the first time unless FlipFlop is set; TriggerWhenDepressed also fires them each time
 * the button rises.
 */
using UnityEngine;

public class TriggerButton : MonoBehaviour {

	public float DepressTime = 1f;
	/// <summary>
	/// Seconds until the button rises; a new hit registers only when this is zero.
	/// </summary>
	float press;
	public Vector3 Down;
	public bool FlipFlop;
	public bool TriggerWhenDepressed;
	public bool playerTrigger = true;
	public bool ballTrigger = true;
	bool isDown;
	bool hasBeenPressed;
	public Slide[] sliders;
	public MultiSlide[] reverses;
	public Rotator[] changeRotations;
	public Rotator[] startRotation;
	AudioSource fenceRaiseSound;
	AudioSource fenceRaiseShortSound;
	AudioSource clickSound;

	void Start() {
		press = 0;
		hasBeenPressed = false;
		isDown = false;
		AudioSource[] audioSources = GetComponents<AudioSource>();
		for( int i = 0; i < audioSources.Length; ++i ) {
			if( audioSources[i].clip.name == "FenceRaise" ) {
				fenceRaiseSound = audioSources[i];
			}
			else if( audioSources[i].clip.name == "FenceRaiseShort" ) {
				fenceRaiseShortSound = audioSources[i];
			}
			else if( audioSources[i].clip.name == "Click" ) {
				clickSound = audioSources[i];
			}
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if( (collision.gameObject.tag == "Player" && playerTrigger) ||
		   (collision.gameObject.tag == "Ball" && ballTrigger)) {
			ButtonPressed();
		}
	}
	
	void Update() {
		if( press > 0 ) {
			press -= Time.deltaTime;
			if( press <= 0 ) {
				press = 0;
				transform.Translate( -Down );
				// Firing on the rise ignores hasBeenPressed, so it repeats after every press.
				if( TriggerWhenDepressed ) {
					FireTriggers();
				}
			}
		}
	}

	void ButtonPressed() {
		if( press == 0 ) {
			if( FlipFlop || !isDown ) {
				press = DepressTime;
				transform.Translate( Down );
				if( clickSound != null ) {
					clickSound.Play();
				}
				if( !hasBeenPressed || FlipFlop ) {
					FireTriggers();
				}
			}
		}
	}

	void FireTriggers() {
		// The raise sound plays only if every linked item is a slide or reverse with Speed of 1 or
		// more. Any slower one, or any rotator touched, silences it, as with two sliders of speed
		// 2 and 0.5. The short clip is preferred when both exist.
		bool plainButton = true;
		for( int i = 0; i < sliders.Length; ++i ) {
			if( sliders[i] != null ) {
				sliders[i].Activate();
				if( sliders[i].Speed < 1 ) {
					plainButton = false;
				}
			}
			else {
				Debug.LogWarning( "Warning: Empty Slider defined on " + gameObject.ToString() );
			}
		}
		for( int i = 0; i < reverses.Length; ++i ) {
			if( reverses[i] != null ) {
				reverses[i].Reverse();
				if( reverses[i].Speed < 1 ) {
					plainButton = false;
				}
			}
			else {
				Debug.LogWarning( "Warning: Empty Reverse defined on " + gameObject.ToString() );
			}
		}
		for( int i = 0; i < changeRotations.Length; ++i ) {
			if( changeRotations[i] != null ) {
				changeRotations[i].ChangeDirection();
				plainButton = false;
			}
			else {
				Debug.LogWarning( "Warning: Empty Rotator defined on " + gameObject.ToString() );
			}
		}
		for( int i = 0; i < startRotation.Length; ++i ) {
			// Without FlipFlop this only starts stopped rotators; with it, each one toggles.
			if( startRotation[i] != null && ( !startRotation[i].rotates || FlipFlop ) ) {
				startRotation[i].rotates = !startRotation[i].rotates;
				plainButton = false;
			}
			else {
				Debug.LogWarning( "Warning: Empty Rotator defined on " + gameObject.ToString() );
			}
		}
		hasBeenPressed = true;
		if( plainButton ) {
			if( fenceRaiseShortSound != null ) {
				fenceRaiseShortSound.Play();
			} else if ( fenceRaiseSound != null ) {
				fenceRaiseSound.Play();
			}
		}
	}

}
