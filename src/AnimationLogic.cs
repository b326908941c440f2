/*
 * Plays an intro sequence and then loads the main menu scene. Stage methods such as Spread and
 * Finish call Fade, which records a goal value and a signed speed for each object in shared
 * dictionaries. Update then moves each of those light intensities, renderer emissions, material
 * alphas, z rotations and image alphas linearly toward its goal every frame, optionally chaining
 * into a second goal. Finish arms a one-second timer whose End call fades the beams out, fades the
 * logo in and arms a four-second timer that loads the menu, and any touch or key press starts that
 * load at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AnimationLogic : MonoBehaviour
{
    public Animator MainAnimator;

    // Lights
    public Light SphereLight;
    public Light ManSpot;
    public Light BackLight;

    // Mesh Renderers
    public MeshRenderer Head;
    public MeshRenderer FootL;
    public MeshRenderer FootR;
    public MeshRenderer WhiteLogoBlocks;
    public MeshRenderer ManShapeGlow;
    public MeshRenderer BeamALU;
    public MeshRenderer BeamALL;
    public MeshRenderer BeamARU;
    public MeshRenderer BeamARL;
    public MeshRenderer BeamLLU;
    public MeshRenderer BeamLLL;
    public MeshRenderer BeamLRU;
    public MeshRenderer BeamLRL;
    public MeshRenderer MBAL;
    public MeshRenderer MBAR;
    public MeshRenderer MBLL;
    public MeshRenderer MBLR;

    // Materials (used for mesh renderers)

    private Material ALU;
    private Material ALL;
    private Material ARU;
    private Material ARL;
    private Material LLU;
    private Material LLL;
    private Material LRU;
    private Material LRL;
    private Material MAL;
    private Material MAR;
    private Material MLL;
    private Material MLR;

    public GameObject Hiders;
    public GameObject Background;

    public Transform MovingBeamAL;
    public Transform MovingBeamAR;
    public Transform MovingBeamLL;
    public Transform MovingBeamLR;

    public Material ManMat;
    public Material WhiteBlocks;
    public Material LightBeam;
    public Material ManShape;
    public Material Rays;
    public Image Logo;

    /// <summary>
    /// Objects passed to Fade, in order of their first call; entries are never removed, so finished
    /// tweens stay here with fading set to false.
    /// </summary>
    private List<Object> tweeners;
    /// <summary>
    /// Per-object tween state keyed by the same objects as tweeners: the current target and signed
    /// speed in units per second, plus an optional second target and speed that take over once the
    /// first target is reached.
    /// </summary>
    private Dictionary<Object, float> goalValue;
    private Dictionary<Object, float> transitionSpeed;
    private Dictionary<Object, float> nextGoalValue;
    private Dictionary<Object, float> nextTransitionSpeed;
    /// <summary>
    /// True while Update should still move the object; cleared when a goal is reached with no
    /// second stage stored.
    /// </summary>
    private Dictionary<Object, bool> fading;

    /// <summary>
    /// Seconds left until End runs; zero means not armed.
    /// </summary>
    private float endTimer = 0f;
    /// <summary>
    /// Seconds left until the menu scene starts loading; zero means not armed.
    /// </summary>
    private float skipTimer = 0f;
    /// <summary>
    /// Set once the menu load starts, so later input cannot log or trigger another skip.
    /// </summary>
    private bool menuLoading = false;

    private void Start()
    {
        tweeners = new List<Object>();
        goalValue = new Dictionary<Object, float>();
        transitionSpeed = new Dictionary<Object, float>();
        nextGoalValue = new Dictionary<Object, float>();
        nextTransitionSpeed = new Dictionary<Object, float>();
        fading = new Dictionary<Object, bool>();

        // Reading .material gives each beam renderer its own material copy and assigns it to that
        // renderer, so its sharedMaterial becomes this same copy: Fade on the renderer drives the
        // emission and Fade on the cached material drives the _Color alpha of one material.
        ALU = BeamALU.material;
        ALL = BeamALL.material;
        ARU = BeamARU.material;
        ARL = BeamARL.material;

        LLU = BeamLLU.material;
        LLL = BeamLLL.material;
        LRU = BeamLRU.material;
        LRL = BeamLRL.material;

        MAL = MBAL.material;
        MAR = MBAR.material;
        MLL = MBLL.material;
        MLR = MBLR.material;

        // Starting values must be in place before the first Update, because each tween reads its
        // current value back from the object.
        Reset();
    }

    private void Reset()
    {
        Set(ManShape, 0);
        Set(ManShapeGlow, 1);
        Set(LightBeam, 0);
        Set(Head, 2);
        Set(WhiteLogoBlocks, 5);
        Set(WhiteBlocks, 0);
        Set(ManMat, 1f);
        Set(Rays, 0f);
        Set(Logo, 0);

        Set(BeamALU, 0);
        Set(BeamALL, 0);
        Set(BeamARU, 0);
        Set(BeamARL, 0);

        Set(BeamLLU, 0);
        Set(BeamLLL, 0);
        Set(BeamLRU, 0);
        Set(BeamLRL, 0);

        Set(MBAL, 0);
        Set(MBAR, 0);
        Set(MBLL, 0);
        Set(MBLR, 0);

        Set(ALU, 0);
        Set(ALL, 0);
        Set(ARU, 0);
        Set(ARL, 0);

        Set(LLU, 0);
        Set(LLL, 0);
        Set(LRU, 0);
        Set(LRL, 0);

        Set(MAL, 0);
        Set(MAR, 0);
        Set(MLL, 0);
        Set(MLR, 0);
    }

    private void OnDestroy()
    {
        // Writes the starting values back on destroy; renderer writes go through sharedMaterial,
        // which every renderer using that material sees.
        Reset();
    }

    private void Update()
    {
        // Holds the Animator while the splash screen is shown, and the early return also ignores
        // input and tweens until it ends.
        MainAnimator.enabled = !Application.isShowingSplashScreen;

        if (Application.isShowingSplashScreen)
            return;

        if(!menuLoading && (Input.touchCount > 0 || Input.anyKeyDown))
        {
            if (GoogleAnalyticsV4.instance)
            {
                // Records how long the intro ran before the skip, in milliseconds, only when an
                // analytics instance exists.
                GoogleAnalyticsV4.instance.LogTiming("Intro", (long)(Time.timeSinceLevelLoad * 1000f), "Logo", "Skip");
            }

            // Setting the timer to exactly this frame's deltaTime makes the countdown below reach
            // zero in the same frame, so a skip starts loading the menu at once.
            skipTimer = Time.deltaTime;
        }

        if (endTimer > 0)
        {
            endTimer -= Time.deltaTime;

            if (endTimer <= 0)
                End();
        }

        if(skipTimer > 0)
        {
            skipTimer -= Time.deltaTime;

            if(skipTimer <= 0)
            {
                // menuLoading blocks further skips while the scene loads asynchronously behind the
                // spinner.
                menuLoading = true;
                WaitSpinner.Start("LoadMenu", "Loading Menu");
                SceneManager.LoadSceneAsync("Main Menu");
            }
        }

        foreach (Object obj in tweeners)
        {
            if (!fading[obj])
                continue;

            // The value is read back from the object every frame rather than stored, so anything
            // else that changes it also moves the tween's starting point; renderers report the red
            // channel of their emission, and transforms report the local z angle in degrees.
            float currentValue = 0;
            float speed = transitionSpeed[obj];
            float goal = goalValue[obj];

            if (obj is Light)
                currentValue = ((Light) obj).intensity;
            else if (obj is MeshRenderer)
                currentValue = ((MeshRenderer) obj).sharedMaterial.GetColor("_EmissionColor").r;
            else if (obj is Material)
                currentValue = ((Material) obj).GetColor("_Color").a;
            else if (obj is Transform)
                currentValue = ((Transform) obj).localEulerAngles.z;
            else if (obj is Image)
                currentValue = ((Image) obj).color.a;

            // Linear step: speed is in units per second and its sign gives the direction.
            currentValue += speed*Time.deltaTime;

            // Overshoot in the direction of travel is clamped to the goal; with a speed of 0
            // neither test passes, so that object never finishes.
            if ((speed > 0 && currentValue >= goal) || (speed < 0 && currentValue <= goal))
            {
                currentValue = goal;

                // The second stage stays stored after it takes over, so on reaching its goal the
                // same goal and speed are loaded again and the object keeps being snapped to that
                // value each frame instead of leaving the fade.
                if (nextTransitionSpeed.ContainsKey(obj) && nextTransitionSpeed[obj] != 0)
                {
                    goalValue[obj] = nextGoalValue[obj];
                    transitionSpeed[obj] = nextTransitionSpeed[obj];
                }
                else
                    fading[obj] = false;
            }

            if (obj is Light)
                ((Light) obj).intensity = currentValue;
            else if (obj is MeshRenderer)
                ((MeshRenderer) obj).sharedMaterial.SetColor("_EmissionColor",
                    new Color(currentValue, currentValue, currentValue));
            else if (obj is Material)
            {
                Color a = ((Material) obj).GetColor("_Color");
                a.a = currentValue;

                ((Material) obj).SetColor("_Color", a);
            }
            else if (obj is Transform)
            {
                Vector3 newRot = ((Transform) obj).localEulerAngles;
                newRot.z = currentValue;
                ((Transform) obj).localEulerAngles = newRot;
            }
            else if (obj is Image)
            {
                Color c = ((Image) obj).color;
                c.a = currentValue;
                ((Image) obj).color = c;
            }
        }
    }

    /// <summary>
    /// Applies a value immediately, with the same meaning per type that Update uses; transforms are
    /// ignored. The null checks use Unity's equality, which also treats destroyed objects as null,
    /// and materials are not checked.
    /// </summary>
    private void Set(Object obj, float value)
    {
        if (obj is Light && ((Light) obj) != null)
            ((Light) obj).intensity = value;
        else if (obj is MeshRenderer && ((MeshRenderer) obj) != null)
            ((MeshRenderer) obj).sharedMaterial.SetColor("_EmissionColor", new Color(value, value, value));
        else if (obj is Material)
        {
            Color a = ((Material) obj).GetColor("_Color");
            a.a = value;

            ((Material) obj).SetColor("_Color", a);
        }
        else if (obj is Image && ((Image) obj) != null)
        {
            Color c = ((Image) obj).color;
            c.a = value;
            ((Image) obj).color = c;
        }
    }

    /// <summary>
    /// Registers obj for Update and replaces any running target. When afterSpeed is 0, a second
    /// stage stored by an earlier call is left in place.
    /// </summary>
    private void Fade(Object obj, float goal, float speed, float afterGoal = 0, float afterSpeed = 0)
    {
        if (!tweeners.Contains(obj))
            tweeners.Add(obj);

        fading[obj] = true;

        goalValue[obj] = goal;
        transitionSpeed[obj] = speed;

        if (afterSpeed != 0)
        {
            nextGoalValue[obj] = afterGoal;
            nextTransitionSpeed[obj] = afterSpeed;
        }
    }

    public void Enter()
    {
        // The trailing 0 only fills afterGoal; with no afterSpeed, no second stage is stored.
        Fade(SphereLight, 0.75f, 1f, 0);
    }

    public void StopAndTurn() {}

    public void StartSpread()
    {
        Fade(Head, 4.0f, 4f);

        Fade(SphereLight, 1.5f, 0.5f);
    }

    public void Spread()
    {
        Head.enabled = false;
        FootL.enabled = false;
        FootR.enabled = false;
        Hiders.SetActive(false);
        Background.SetActive(true);

        // Example: starting from the 1.5 set in StartSpread, the sphere light climbs to 7.5 at 50
        // per second in 0.12 s, then the second stage brings it back to 1.5 at 15 per second in
        // 0.4 s.
        Fade(SphereLight, 7.5f, 50f, 1.5f, -15f);
        Fade(ManSpot, 0, 1f);
        Fade(BackLight, 1, 2f);
        Fade(Head, 10, 50f, 1f, -7f);
        Fade(WhiteBlocks, 1, 2);
        Fade(WhiteLogoBlocks, 10, 50f, 1, -10f);

        Fade(BeamALU, 5, 10f, 1, -15f);
        Fade(ALU, 1, 10f);

        Fade(BeamARU, 5, 10f, 1, -15f);
        Fade(ARU, 1, 10f);

        Fade(BeamLLU, 5, 10f, 1, -15f);
        Fade(LLU, 1, 10f);

        Fade(BeamLRU, 5, 10f, 1, -15f);
        Fade(LRU, 1, 10f);

        Fade(MBAL, 6, 50f, 0);
        Fade(MAL, 1, 10f);

        Fade(MBAR, 6, 50f, 0);
        Fade(MAR, 1, 10f);

        Fade(MBLL, 6, 50f, 0);
        Fade(MLL, 1, 10f);

        Fade(MBLR, 6, 50f, 0);
        Fade(MLR, 1, 10f);

        // The four moving beams turn at 18 degrees per second toward the given local z angles,
        // clockwise or counterclockwise by the sign of the speed.
        Fade(MovingBeamAL, 0, -18f);
        Fade(MovingBeamAR, 360, 18f);
        Fade(MovingBeamLL, 272, -18f);
        Fade(MovingBeamLR, 88, 18f);
    }

    public void Finish()
    {
        Fade(ManShape, 1, 1f);
        Fade(ManShapeGlow, 1, 1f);
        // ManMat alpha goes from 1, set in Reset, to 0.99 over one second, then drops to 0 at 1
        // per second, so the visible fade starts about a second after Finish.
        Fade(ManMat, 0.99f, -0.01f, 0f, -1f);

        Fade(BeamALL, 6, 12f, 1, -10f);
        Fade(ALL, 1, 5f);

        Fade(BeamARL, 6, 12f, 1, -10f);
        Fade(ARL, 1, 5f);

        Fade(BeamLLL, 6, 12f, 1, -10f);
        Fade(LLL, 1, 5f);

        Fade(BeamLRL, 6, 12f, 1, -10f);
        Fade(LRL, 1, 5f);

        Fade(MBAL, 0, -1);
        // A positive speed toward a lower goal means the first Update step already passes the
        // goal, so this alpha is set to 0 on the next frame.
        Fade(MAL, 0, 1);

        Fade(MBAR, 0, -1);
        Fade(MAR, 0, 1);

        Fade(MBLL, 0, -1);
        Fade(MLL, 0, 1);

        Fade(MBLR, 0, -1);
        Fade(MLR, 0, 1);


        Fade(LightBeam, 1, 1);

        // End runs one second from now through the countdown in Update.
        endTimer = 1.0f;
    }

    private void End()
    {
        Fade(ALL, 0, -0.6f);
        Fade(ARL, 0, -0.6f);
        Fade(LLL, 0, -0.6f);
        Fade(LRL, 0, -0.6f);

        Fade(ALU, 0, -0.6f);
        Fade(ARU, 0, -0.6f);
        Fade(LLU, 0, -0.6f);
        Fade(LRU, 0, -0.6f);
        // At 0.8 per second the logo alpha reaches 1 after 1.25 seconds, inside the four-second
        // wait set below.
        Fade(Logo, 1, 0.8f);

        Fade(LightBeam, 0, -0.6f);

        // The menu loads four seconds after End unless input starts the load first.
        skipTimer = 4;
    }
}
