/*
 * Drives a perspective camera for a side-view level. It follows the player inside a deadzone,
 * keeps the view within four edge markers, and moves back along z to widen the view when a loose
 * ball or a KeepInView override needs more room. Start turns the inspector factors into their
 * complements and calls SetBounds, which measures the visible half-extents at the player's depth.
 * Update uses those half-extents, the bounds and distMultiplier each frame.
 */
using UnityEngine;

public class CameraTracker : MonoBehaviour {

    public float easeFactor = 0.9F;
    public float ZoomEase = 0.95F;
    public float OffsetY = 0.3F;
    public float SafeMargin = 0.5F;

    public Transform player;
    public Transform BallTransform;
    public SoccerBall Ball;
    public Vector2 deadzone;

    public Transform LeftEdge;
    public Transform RightEdge;
    public Transform TopEdge;
    public Transform BottomEdge;
    private float left;
    private float right;
    private float top;
    private float bottom;

    private float easeNeg;
    private float zeroZ;
    private float zoomNeg;
    /// <summary>
    /// Zoom factor: 1 is the distance measured in SetBounds and 2 is twice as far. It only eases
    /// toward its target while below 2 going up or above 1 going down, so it settles just past
    /// either end.
    /// </summary>
    private float distMultiplier = 1;
    private Vector2 worldViewSize;
    private float distance;

    public KeepInView Override;

	void Awake () {
        if (player == null) {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
        if (LeftEdge == null) {
            LeftEdge = GameObject.Find("LevelStart").transform;
        }
        if (RightEdge == null) {
            RightEdge = GameObject.Find("LevelEnd").transform;
        }
        if (TopEdge == null) {
            TopEdge = GameObject.Find("LevelTop").transform;
        }
        if (BottomEdge == null) {
            BottomEdge = GameObject.Find("LevelBottom").transform;
        }
    }

    void Start() {
        if (Global.Mirrored) {

        }

        // The inspector deadzone is a full width and height; halving it gives a half-extent around
        // the player.
        deadzone *= 0.5F;
        easeNeg = 1F - easeFactor;
        zoomNeg = 1F - ZoomEase;

        SetBounds();
    }

    public void SetBounds() {
        float fov = this.GetComponent<Camera>().fieldOfView;
        // This is half the vertical field of view in radians, so spread is the half-height seen
        // per unit of depth; with fov 60 and distance 10 the half-height is about 5.77.
        float spread = Mathf.Tan(fov * Mathf.PI / 360);
        zeroZ = player.position.z;
        // Measured from the camera's current z, so calling this while distMultiplier is above 1
        // makes the pulled-back distance the new base.
        distance = zeroZ - this.transform.position.z;
        float aspect = this.GetComponent<Camera>().aspect;
        worldViewSize = new Vector2(distance * spread * aspect, distance * spread);

        left = LeftEdge.position.x + SafeMargin;
        right = RightEdge.position.x - SafeMargin;
        top = TopEdge.position.y - 0.5f;
        bottom = BottomEdge.position.y + 0.5f;
    }

    void Update () {
        if (Override) {
            Vector3 goal = Override.transform.position;

            // This is the zoom needed to fit the override's scale inside the view half-extents; an
            // override scaled 20 wide against a half-width of 10 asks for 2.
            float goaldist = Mathf.Max(Override.transform.localScale.x / worldViewSize.x, Override.transform.localScale.y / worldViewSize.y);
            if((distMultiplier < 2 && goaldist > distMultiplier)
                || (distMultiplier > 1 && goaldist < distMultiplier)) {
                distMultiplier = distMultiplier * ZoomEase + goaldist * zoomNeg;
            }

            goal.y += OffsetY * worldViewSize.y * distMultiplier;
            goal.z = zeroZ - distance * distMultiplier;

            this.transform.position = this.transform.position * 0.97F + 0.03F * goal;

        } else {

            Vector3 goal = this.transform.position;
            goal.y -= OffsetY * worldViewSize.y;

            float deadleft = left + worldViewSize.x * distMultiplier;
            float deadright = right - worldViewSize.x * distMultiplier;
            float deadbottom = bottom + worldViewSize.y * distMultiplier;
            float deadtop = top - worldViewSize.y * distMultiplier;
            // possibleLeft is the highest camera x that keeps the player within the deadzone and
            // possibleRight the lowest. Each is pushed inward so the view edge, widened by
            // distMultiplier, stays within the level bounds.
            float possibleLeft = Mathf.Max(player.position.x + deadzone.x, deadleft);
            float possibleRight = Mathf.Min(player.position.x - deadzone.x, deadright);
            float possibleTop = Mathf.Max(player.position.y + deadzone.y, deadbottom);
            float possibleBottom = Mathf.Min(player.position.y - deadzone.y, deadtop);

            float ballLeft = possibleLeft;
            float ballRight = possibleRight;
            float ballTop = possibleTop;
            float ballBottom = possibleBottom;
            if (BallTransform != null && Ball.Possessor == null) {
                // Camera x range that would show the loose ball with a 4-unit margin; it only
                // feeds the zoom below, never the position.
                ballLeft = Mathf.Max(BallTransform.position.x + worldViewSize.x * distMultiplier - 4, deadleft);
                ballRight = Mathf.Min(BallTransform.position.x - worldViewSize.x * distMultiplier + 4, deadright);
                ballTop = Mathf.Max(BallTransform.position.y + worldViewSize.y * distMultiplier - 4, deadbottom);
                ballBottom = Mathf.Min(BallTransform.position.y - worldViewSize.y * distMultiplier + 4, deadtop);
            } 

            if (possibleLeft < goal.x) {
                goal.x = goal.x * easeFactor + possibleLeft * easeNeg;
            } else if (possibleRight > goal.x) {
                goal.x = goal.x * easeFactor + possibleRight * easeNeg;
            }
            if (possibleTop < goal.y) {
                goal.y = goal.y * easeFactor + possibleTop * easeNeg;
            } else if (possibleBottom > goal.y) {
                goal.y = goal.y * easeFactor + possibleBottom * easeNeg;
            } 

            float goaldist = 1;
            if (BallTransform != null && Ball.Possessor == null) {
                // Each term adds to the current zoom the fraction of a half-extent by which the
                // ball range lies beyond the goal. With half-width 10, zoom 1, goal x 0 and ball x
                // 15, ballRight is 9, giving 1.9, then clamped to 1..2.
                goaldist = Mathf.Clamp(Mathf.Max(new float[]{distMultiplier + (ballRight - goal.x) / worldViewSize.x, 
                    distMultiplier + (goal.x - ballLeft) / worldViewSize.x,
                    distMultiplier + (ballBottom - goal.y) / worldViewSize.y,
                    distMultiplier + (goal.y - ballTop) / worldViewSize.y }),
                    1, 2);

            }
            if ((distMultiplier < 2 && goaldist > distMultiplier)
                || (distMultiplier > 1 && goaldist < distMultiplier)) {
                distMultiplier = distMultiplier * ZoomEase + goaldist * zoomNeg;
            }
            

            goal.y += OffsetY * worldViewSize.y;
            goal.z = zeroZ - distance * distMultiplier;

            this.transform.position = goal;
        }
    }


}
