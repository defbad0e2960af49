/*
 * Turns the white ball's cue by drag, tap or auto-alignment, draws aiming guides from sphere
 * casts, and fires the ball with an impulse. Update eases the holder's z angle toward
 * targetRotation every frame. SetRotation jumps there at once, while dragging and AddRotation move
 * only the target. DrawTargetLines runs while balls are at rest and fills aimingAtBall,
 * bounceDirection and bumperBounceDirection between shots. Shoot scales its impulse by cueData and
 * ShotPowerScript.Instance.steps.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Ball))]
public class CueController : MonoBehaviour
{
    private Vector2 mouseLastPos = Vector2.zero;
    /// <summary>
    /// currentAim trails aim, with Update lerping it at rate 5 per second, and sets how long the
    /// guide lines past a contact point are drawn.
    /// </summary>
    private float currentAim = 1;
    public float aim = 1;
    public static CueController Instance { get; private set; }

    /// <summary>
    /// Seconds the left button has been held; a release counts as a tap only while this is under
    /// 0.7.
    /// </summary>
    [SerializeField] private float mouseDownDuration;
    private Camera camera;
    public Ball aimingAtBall;
    [SerializeField] private GameObject wrongBallIndicator;
    [HideInInspector] public CueData cueData;
    /// <summary>
    /// Vector from the white ball's centre at contact to the target ball's centre, not normalized;
    /// DrawBumperLine sets it to null.
    /// </summary>
    [HideInInspector] public Vector3? bounceDirection;
    /// <summary>
    /// Unit direction of the white ball off a cushion with an axis-aligned normal; null for balls,
    /// other surfaces, angled normals or contacts closer than 0.1.
    /// </summary>
    [HideInInspector] public Vector3? bumperBounceDirection;
    [HideInInspector] public bool hitFirstBall;
    [HideInInspector] public bool hitFirstBumper;
    /// <summary>
    /// Angle in degrees that the holder's z rotation eases toward; the shot goes along the holder's
    /// negative right axis.
    /// </summary>
    [SerializeField] private float targetRotation = -180;
    [HideInInspector] public GameObject cueHolder;
    /// <summary>
    /// Tags of ball triggers overlapping this ball, one entry per enter, so two balls sharing a tag
    /// give two entries; each exit removes one.
    /// </summary>
    private List<string> collides = new List<string>();
    private Rigidbody myRigidbody;
    private LineRenderer lineRenderer, lineRenderer2, lineRenderer3;
    [HideInInspector] public GameObject targetLine;
    [HideInInspector] public LineRenderer circle;
    private RaycastHit hitInfo;
    private Ray ray;
    public LayerMask layerMask;
    private Vector3 endPosition;
    private float ballRadius;
    private bool displayTouched, isFirstTouch;
    private AudioSource[] audioSources;

    [Header("References")]
    public GameObject cue;
    public GameObject audioController;
    public Sprite[] cueTextures;
    [SerializeField] private GameObject[] cueParticles;

    private void Awake()
    {
        Instance = this;
        // The guides are found by object name, so the scene needs objects called Circle,
        // TargetLine, Line, Line2 and Line3, with LineRenderers where one is read.
        circle = GameObject.Find("Circle").GetComponent<LineRenderer>();
        targetLine = GameObject.Find("TargetLine");
        lineRenderer = GameObject.Find("Line").GetComponent<LineRenderer>();
        lineRenderer2 = GameObject.Find("Line2").GetComponent<LineRenderer>();
        lineRenderer3 = GameObject.Find("Line3").GetComponent<LineRenderer>();
        camera = Camera.main;
    }

    private void Start()
    {
        cueHolder = cue.transform.parent.gameObject;
        audioSources = GetComponents<AudioSource>();
        // World-space radius used by the sphere casts; only the x scale is applied.
        ballRadius = GetComponent<SphereCollider>().radius * transform.localScale.x;
        myRigidbody = GetComponent<Rigidbody>();
        Vector3 pos = transform.position;
        // Centres the holder on the ball at the cue's depth, then snaps to the serialized starting
        // angle.
        pos.z = cue.transform.position.z;
        cueHolder.transform.position = pos;
        SetRotation(targetRotation);
    }

    public void ChangeCueImage(CueItem cueItem)
    {
        cue.GetComponent<SpriteRenderer>().sprite = cueItem.data.sprite;
        // Only the particle object whose index equals particleSystemIndex is active; an index
        // outside the array leaves all of them off.
        for (int i = 0; i < cueParticles.Length; i++)
        {
            cueParticles[i].SetActive(cueItem.data.particleSystemIndex == i);
        }
    }

    void Update()
    {
        // LerpAngle takes the short way round 360 and closes about 12·deltaTime of the gap per
        // frame; this runs even while the shop is open.
        cueHolder.transform.eulerAngles = new Vector3(cueHolder.transform.eulerAngles.x, cueHolder.transform.eulerAngles.y, Mathf.LerpAngle(cueHolder.transform.eulerAngles.z, targetRotation, Time.deltaTime * 12f));
        if (CueShop.Instance?.opened ?? false)
        {
            return;
        }
        // Guides are redrawn before the pause, tutorial and onboarding checks, so they stay
        // current while input is blocked.
        if (!GameManager.Instance.ballsInMovement)
        {
            DrawTargetLines();
        }

        if (!GameManager.gameRunning && !Tutorial.Instance.canRotateOnTable)
        {
            return;
        }

        if (Onboarding.running)
        {
            return;
        }

        // Right-click sets the aimed ball's velocity to 40 times bounceDirection without a shot,
        // whether or not balls are moving.
        if (Input.GetMouseButtonDown(1) && aimingAtBall != null && bounceDirection != null)
        {
            aimingAtBall.GetComponent<Rigidbody>().velocity = bounceDirection.Value * 40;
        }
        currentAim = Mathf.Lerp(currentAim, aim, Time.deltaTime * 5);
        if (!GameManager.Instance.ballsInMovement)
        {
            // Dragging turns the cue only while neither the power control nor the rotation control
            // reports a press.
            if (!ShotPowerScript.Instance.mouseDown && !SmoothCueRotation.Instance.mouseDown && Input.GetMouseButton(0))
            {
                RotateCue();
            }

            if (Input.GetMouseButtonDown(0))
            {
                // RotateCue has already run this frame, so the flag acts next frame: RotateCue
                // clears it then and adds zero, and a drag starts turning on its third frame.
                isFirstTouch = true;
                mouseDownDuration = 0;
            }

            if (Input.GetMouseButton(0))
            {
                displayTouched = true;
                if (ShotPowerScript.Instance.mouseDown || SmoothCueRotation.Instance.mouseDown)
                {
                    // Holding a UI control pushes the duration far past 0.7, so releasing it is
                    // never read as a tap on the table.
                    mouseDownDuration = 500;
                }
                else
                {
                    mouseDownDuration += Time.deltaTime;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                displayTouched = false;
            }

            if (Input.GetMouseButtonUp(0))
            {
                // A tap is a release less than one pixel from the previous frame's pointer after
                // under 0.7 s of holding; taps over the top bar are ignored.
                if (((Vector2)Input.mousePosition - mouseLastPos).magnitude < 1 && mouseDownDuration < 0.7f)
                {
                    if (!RectTransformUtility.RectangleContainsScreenPoint(GameManager.Instance.topBarRT, Input.mousePosition))
                    {
                        var dir = (Vector2)(camera.ScreenToWorldPoint(Input.mousePosition) - cueHolder.transform.position);
                        // Adding 180 points the negative right axis, the shot direction, at the
                        // tapped spot: a tap straight above the ball gives 90 + 180 = 270.
                        var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 180f;
                        SetRotation(angle);
                    }
                }
            }
        }

        // Stored each frame that gets this far, for the tap test on release.
        mouseLastPos = Input.mousePosition;
    }

    public void Shoot()
    {
        if (Tutorial.Instance.tutorialRunning)
        {
            Tutorial.Instance.Shot();
        }
        // Every ball records its resting position and potted flag before the shot and switches to
        // the Ball.MOVING constraints.
        foreach (var ball in GameManager.Instance.balls)
        {
            Ball b = ball.GetComponent<Ball>();
            b.lastStationaryPosition = b.transform.position;
            b.lastPotedStatus = b.poted;
            b.rb.constraints = Ball.MOVING;
        }

        PowerupManager.Instance.active_PowerShot = false;
        
        // aim grows with the cue's aim stat: a stat of 5 gives 2, which currentAim then approaches
        // for the next guides.
        aim = 1 + cueData.aim / 5f;
        foreach (var ball in GameManager.Instance.balls)
        {
            // 150 lets balls spin far past Unity's default angular velocity limit of 7.
            ball.GetComponent<Rigidbody>().maxAngularVelocity = 150f;
        }

        // Clears leftover velocity so the impulse alone sets the shot speed.
        myRigidbody.velocity = Vector3.zero;

        Vector3 hitTo = cueHolder.transform.right * -1;
        hitTo = hitTo.normalized;
        hitTo.z = 0;

        Vector3 hitFrom = transform.position;
        float forcePower = 0.008f + cueData.force * 0.001f;
        float forcePower2 = 1 + cueData.force / 20f;
        // Impulse size is (steps + 3) × (0.008 + force·0.001) × (1 + force/20): steps 7 and force
        // 10 give 10 × 0.018 × 1.5 = 0.27.
        var force = hitTo * (ShotPowerScript.Instance.steps + 3) * forcePower * forcePower2;

        // volume based on force
        var sum = Mathf.Abs(force.x) + Mathf.Abs(force.y) + Mathf.Abs(force.z);
        // The last AudioSource plays the hit at a volume of the impulse's summed absolute
        // components over 1.8, about 0.15 for the 0.27 example along an axis.
        audioSources[audioSources.Length - 1].volume = sum / 1.8f;
        audioSources[audioSources.Length - 1].PlaySound();
        myRigidbody.AddForceAtPosition(force, hitFrom, ForceMode.Impulse);

        // ballsInMovement halts guide drawing and aiming input in Update; checkForBallsMoving is
        // raised only 0.3 s later through DelayedCall.
        GameManager.Instance.ballsInMovement = true;
        targetLine.SetActive(false);

        DelayedCall.Call(() => GameManager.Instance.checkForBallsMoving = true, 0.3f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Contains("Ball"))
        {
            collides.Add(other.tag);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag.Contains("Ball"))
        {
            collides.Remove(other.tag);
        }
    }

    public void OnNewTurnStarted()
    {
        cue.transform.SetLocalX(0);
        // Auto-aim is skipped in the tutorial and on the first turn, leaving the previous angle.
        if (!Tutorial.Instance.tutorialRunning && !GameManager.Instance.firstTurn)
        {
            AlignCueToClosest();
        }
        hitFirstBall = false;
        hitFirstBumper = false;
    }

    private void AlignCueToClosest()
    {
        // 9999 is a distance sentinel; if every other ball is inactive or potted, index stays 0
        // and the cue turns toward the first ball in the list.
        float minDist = 9999;
        int index = 0;
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            if (GameManager.Instance.balls[i] == this.gameObject)
                continue;
            if (!GameManager.Instance.balls[i].GetComponent<Ball>().ballActive)
            {
                continue;
            }
            if (GameManager.Instance.balls[i].GetComponent<Ball>().poted)
            {
                continue;
            }
            // Distance is measured in the xy plane only.
            float dist = Vector2.Distance(transform.position, GameManager.Instance.balls[i].transform.position);
            if (dist < minDist)
            {
                minDist = dist;
                index = i;
            }
        }

        Vector3 dir = GameManager.Instance.balls[index].transform.position - cueHolder.transform.position;
        // Same +180 offset as the tap path, so the shot direction faces the chosen ball.
        var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 180f;
        SetRotation(angle);
    }

    private void RotateCue()
    {
        if (!GameManager.Instance.movingBall && !GameManager.Instance.ballsInMovement)
        {
            float zRotation = 0;
            if (displayTouched & !isFirstTouch)
            {
                // The larger mouse axis wins; horizontal motion is negated with the pointer above
                // the ball and vertical motion with it left of the ball, so circling the ball one
                // way always turns the cue the same way.
                if (Mathf.Abs(Input.GetAxis("Mouse X")) > Mathf.Abs(Input.GetAxis("Mouse Y")))
                {
                    zRotation = Input.GetAxis("Mouse X");
                    if (camera.ScreenToWorldPoint(Input.mousePosition).y > transform.position.y)
                    {
                        zRotation *= -1;
                    }
                }
                else
                {
                    zRotation = Input.GetAxis("Mouse Y");
                    if (camera.ScreenToWorldPoint(Input.mousePosition).x < transform.position.x)
                    {
                        zRotation *= -1;
                    }
                }
            }
            else
            {
                isFirstTouch = false;
            }
            if (displayTouched)
            {
                // Each frame's axis value, scaled by 0.6, moves only the target; Update eases the
                // holder after it.
                targetRotation += zRotation * 0.6f;
            }
        }
    }

    public void AddRotation(float zRotation)
    {
        // Moves only the target, so Update eases the change in.
        targetRotation += zRotation;
    }

    public void SetRotation(float zRotation)
    {
        // Target and actual angle are set together, leaving nothing for Update's lerp, so the cue
        // jumps at once.
        targetRotation = zRotation;
        var r = cueHolder.transform.rotation;
        r.eulerAngles = new Vector3(r.eulerAngles.x, r.eulerAngles.y, zRotation);
        cueHolder.transform.rotation = r;
    }

    private void DrawTargetLines()
    {
        // Same flattened negative right axis as Shoot, so the guides preview the shot.
        Vector3 hitTo = cueHolder.transform.right * -1;

        hitTo.z = 0;
        hitTo = hitTo.normalized;

        //line to hitter
        Vector3 linePos = transform.position;
        linePos.z = 0;
        lineRenderer.SetPosition(0, linePos);

        ray.origin = transform.position;
        ray.direction = hitTo;
        RaycastHit res;
        // Both casts, 0.0001 and 0.003 under the ball radius, must hit within 100 units on
        // layerMask; if they hit different objects the narrower cast's hit is used. If either
        // misses, nothing is updated and the lines keep their last positions.
        if (Physics.SphereCast(ray, ballRadius - 0.0001f, out hitInfo, 100, layerMask) && Physics.SphereCast(ray, ballRadius - 0.003f, out res, 100, layerMask))
        {
            if (hitInfo.transform != res.transform)
            {
                hitInfo = res;
            }
            // endPosition is the white ball's centre at the moment of contact; the circle marks it
            // and the first line ends there.
            endPosition = ray.origin + ray.direction.normalized * hitInfo.distance;
            endPosition.z = 0;
            circle.transform.position = endPosition;
            lineRenderer.SetPosition(1, endPosition);
            circle.enabled = true;
            if (hitInfo.transform.tag.Contains("Ball"))
            {
                aimingAtBall = hitInfo.transform.GetComponent<Ball>();

                DrawLine(linePos);

                if (hitInfo.transform.tag.Contains("Ball8"))
                {
                    // Aiming at a ball whose tag contains Ball8 shows the warning while any active
                    // ball other than the white ball and Ball8-tagged ones remains; break keeps
                    // the first true.
                    bool show = false;
                    for (int i = 0; i < GameManager.Instance.balls.Length; i++)
                    {
                        var ball2 = GameManager.Instance.balls[i].GetComponent<Ball>();
                        if (ball2.ballActive && ball2.gameObject != GameManager.Instance.whiteBall && !ball2.CompareTag("Ball8"))
                        {
                            show = true;
                            break;
                        }
                        else
                        {
                            show = false;
                        }
                    }
                    wrongBallIndicator.SetActive(show);
                }
                else
                {
                    wrongBallIndicator.SetActive(false);
                }
            }
            else
            {
                wrongBallIndicator.SetActive(false);
                lineRenderer2.enabled = false;
                lineRenderer3.enabled = false;
                if (hitInfo.transform.tag.Contains("bumper"))
                {
                    var absNormal = ((Vector2)hitInfo.normal).ToAbsolute();
                    // A bounce line is drawn only when the normal lies within the 0.9/0.1
                    // component limits of an axis; other normals and non-bumper surfaces clear
                    // bumperBounceDirection.
                    if (absNormal.x > 0.9f && absNormal.y < 0.1f || absNormal.x < 0.1f && absNormal.y > 0.9f)
                        DrawBumperLine(endPosition);
                    else
                        bumperBounceDirection = null;
                }
                else
                    bumperBounceDirection = null;
            }
        }
    }

    private void DrawBumperLine(Vector3 linePos)
    {
        bounceDirection = null;
        linePos = new Vector3(linePos.x, linePos.y, 0);
        lineRenderer2.SetPosition(0, linePos);
        //line bounce
        Vector3 lineBounce2 = linePos + Vector3.Reflect(linePos - cueHolder.transform.position, hitInfo.normal).normalized * currentAim;
        lineBounce2 = new Vector3(lineBounce2.x, lineBounce2.y, 0);
        lineRenderer2.SetPosition(1, lineBounce2);
        lineRenderer2.enabled = true;
        bumperBounceDirection = (lineBounce2 - linePos).normalized;
        // With the cushion closer than 0.1 along the cast, the line is still drawn but no bounce
        // direction is kept.
        if (hitInfo.distance < 0.1f)
        {
            bumperBounceDirection = null;
        }
    }

    private void DrawLine(Vector3 linePos)
    {
        bumperBounceDirection = null;
        Vector3 hitFrom = hitInfo.transform.position;
        hitFrom.z = 0;
        lineRenderer3.SetPosition(0, hitFrom);
        endPosition.z = 0;
        // end runs from the white ball's contact centre to the target's centre, the path the
        // target is pushed along; its length is the centre distance, and lineRenderer3 shows it
        // scaled to currentAim.
        Vector3 end = hitFrom - endPosition;
        bounceDirection = end;
        Vector3 lineBounce = hitFrom + end.normalized * currentAim;
        lineBounce.z = 0;
        lineRenderer3.SetPosition(1, lineBounce);

        // The white ball's deflection is drawn at right angles to end, 1.25 times its length,
        // first rotated by −90°.
        Vector3 lineBounce2 = 1.25f * end;
        lineBounce2 = Quaternion.Euler(0, 0, -90) * lineBounce2 + endPosition;
        lineBounce2.z = 0;
        lineRenderer2.SetPosition(0, endPosition);

        // если задевает шар толкая, рисуется правильно.
        float angle = AngleBetweenThreePoints(linePos, endPosition, lineBounce2);
        if (angle < 90 || angle > 270)
        {
            lineBounce2 = 1.25f * end;
            lineBounce2 = Quaternion.Euler(0, 0, 90) * lineBounce2 + endPosition;
            lineBounce2.z = 0;
        }


        lineRenderer2.SetPosition(1, lineBounce2);
        lineRenderer2.enabled = true;

        lineRenderer3.enabled = true;
    }

    /// <summary>
    /// Returns the angle at pointB between segments B–A and B–C, from 0 up to 360. Both atan2 calls
    /// swap x and y, which mirrors both angles and keeps the size of their difference. Values above
    /// 180 stand for 360 minus the angle, so callers test both ends.
    /// </summary>
    public float AngleBetweenThreePoints(Vector3 pointA, Vector3 pointB, Vector3 pointC)
    {
        var dir1Y = pointB.x - pointA.x;
        var dir1X = pointB.y - pointA.y;
        var dir2Y = pointB.x - pointC.x;
        var dir2X = pointB.y - pointC.y;

        var angle1 = Mathf.Atan2(dir1Y, dir1X) * Mathf.Rad2Deg;
        var angle2 = Mathf.Atan2(dir2Y, dir2X) * Mathf.Rad2Deg;
        return Mathf.Abs(angle2 - angle1);
    }
}
