/*
 * Frame-based sprite animator fed by up to eight inspector slots, each a name with a sprite array.
 * Awake registers every non-empty slot by name and starts on slot 1. Update steps frames at
 * framesPerSecond and pushes each one to the SpriteRenderer and, when present, to Vixify by sprite
 * name. Play switches animations, PlayOnce queues the current one to resume after a loop of
 * another, and Pause freezes stepping.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleSpriteAnimator : MonoBehaviour{
	public float framesPerSecond;//global framespersecond
	
	public string	animation1_Name = "idle";//you can name each animation just as easily as animation.  The idle animation is called when no animation is playing
	public Sprite[]	animation1_Sprites;//all the sprites used by this animation

	public string	animation2_Name;
	public Sprite[]	animation2_Sprites;

	public string	animation3_Name;
	public Sprite[]	animation3_Sprites;

	public string	animation4_Name;
	public Sprite[]	animation4_Sprites;

	public string	animation5_Name;
	public Sprite[]	animation5_Sprites;

	public string	animation6_Name;
	public Sprite[]	animation6_Sprites;

	public string	animation7_Name;
	public Sprite[]	animation7_Sprites;

	public string	animation8_Name;
	public Sprite[]	animation8_Sprites;

	private float	secondsPerFrame;
	private SpriteRenderer spriteRenderer;
	private Sprite[]	sprites;
	private int		frame;
	
	private float 	currentFrameTime;
	private string	currentlyPlaying;//currently playing animation
	private string	nextToPlay;//animation to play after the current animation finishes (unless another animation is called)
	private bool	paused;
	private bool	pauseAtEnd;
	public Dictionary<string, Sprite[]> animations;

    Vixify vix;

    /// <summary>
    /// Also true for an animation queued by PlayOnce that has not started yet.
    /// </summary>
    public bool Playing(string anim) {
        return currentlyPlaying == anim || nextToPlay == anim;
    }

	public bool Paused{get{return paused;}}

	// Use this for initialization
	void Awake(){
		spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
        vix = GetComponent<Vixify>();

		secondsPerFrame = 1.0f/framesPerSecond;
		frame = 0;
		animations = new Dictionary<string, Sprite[]>();

		// Dictionary.Add throws on a repeated name, so two non-empty slots must not share one.
		if(animation1_Sprites.Length > 0) {
			animations.Add(animation1_Name, animation1_Sprites);
		}

		if(animation2_Sprites.Length > 0) {
			animations.Add(animation2_Name, animation2_Sprites);
		}

		if(animation3_Sprites.Length > 0) {
			animations.Add(animation3_Name, animation3_Sprites);
		}

		if(animation4_Sprites.Length > 0) {
			animations.Add(animation4_Name, animation4_Sprites);
		}

		if(animation5_Sprites.Length > 0) {
			animations.Add(animation5_Name, animation5_Sprites);
		}

		if(animation6_Sprites.Length > 0) {
			animations.Add(animation6_Name, animation6_Sprites);
		}

		if(animation7_Sprites.Length > 0) {
			animations.Add(animation7_Name, animation7_Sprites);
		}

		if(animation8_Sprites.Length > 0) {
			animations.Add(animation8_Name, animation8_Sprites);
		}

		currentlyPlaying = animation1_Name;
		sprites = animation1_Sprites;
		currentFrameTime = 0;
	}
	
	// Update is called once per frame
	void Update(){
		currentFrameTime+=Time.deltaTime;
		// The loop catches up on long frames: at 10 fps, a 0.25 s frame steps twice and carries
		// 0.05 s. Time keeps draining while paused, so unpausing does not burst through frames.
		while(currentFrameTime > secondsPerFrame)
        {
            currentFrameTime -= secondsPerFrame;
            if (!paused)
            {
                frame++;
                frame = frame % sprites.Length;
                // On the wrap to frame 0 with pauseAtEnd set, the renderer is not updated and
                // keeps showing the animation's last frame.
                if (frame == 0 && pauseAtEnd)
                    Pause();
                else
                {
                    // A queued animation takes over only at the wrap, so the current one always
                    // finishes its loop first.
                    if (frame == 0 && nextToPlay != null)
                    {
                        sprites = animations[nextToPlay];
                        currentlyPlaying = nextToPlay;
                        nextToPlay = null;
                    }
                    spriteRenderer.sprite = sprites[frame];
                    if (vix != null)
                    {
                        vix.SwitchSprite(sprites[frame].name);
                    }
                }
            }
        }
	}

	public void Refresh(){
		Play (currentlyPlaying, pauseAtEnd, true);
	}
	
	public void Play(string animationName, bool pauseAtEnd=false, bool force=false)
	{
		paused = false;
		// Asking for the animation already playing keeps its frame unless force is set, so calling
		// Play every frame does not restart it. An unknown name throws from the dictionary lookup.
		if(animationName != currentlyPlaying || force){
			Sprite[] img = animations[animationName];
			if(img!=null){
				currentlyPlaying = animationName;
				sprites = img;
				frame = 0;
			}
		}
		this.pauseAtEnd = pauseAtEnd;
	}
	
	public void Pause(string animationName=null)
	{
		if(animationName!=null){
			Play(animationName, false);
		}
		paused = true;
	}

	/// <summary>
	/// Calling it for the animation already playing does nothing; for another one, it queues
	/// whatever is playing at that moment.
	/// </summary>
	public void PlayOnce(string animationName){
		if (animationName != currentlyPlaying) {
			nextToPlay = currentlyPlaying;
			Play (animationName, false);
		}
	}

	/// <summary>
	/// Each match is split at the last underscore into a Resources path and an index: with find red
	/// and replace blue, player_red_3 loads entry 3 of player_blue, and a non-numeric suffix gives
	/// 0. Arrays change in place, so the playing animation changes too.
	/// </summary>
	public bool SwapSprites(string find, string replace) {
		bool ret = false;
		foreach (Sprite[] sprites in animations.Values) {
			for (int i = 0; i < sprites.Length; i++) {
				Sprite sprite = sprites [i];
				if (sprite.name.Contains (find)) {
					string newName = sprite.name.Replace (find, replace);
					int nameIndex = newName.LastIndexOf ('_');
					int number = 0;
					int.TryParse (newName.Substring (nameIndex + 1), out number);
					newName = newName.Substring (0, nameIndex);
					Sprite[] atlas = Resources.LoadAll<Sprite> (newName);
					sprites [i] = atlas [number];
					ret = true;
				}
			}
		}

		return ret;
	}
}
