/*
 * Manages one ball on the table. Each physics step it decides whether the ball is still moving.
 * Its trigger hooks apply the pot rules by ball number and pot type. Its collision hooks steer the
 * first contact along directions precomputed in CueController, then clear those directions, and
 * record per-turn hit flags in TurnData. While the move-ball powerup is active, the player can
 * drag the ball with the mouse. ResetBall restores the ball from lastStationaryPosition and
 * lastPotedStatus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(FakeShadowController))]
public class Ball : MonoBehaviour
{

    #region Settings
    /// <summary>
    /// Compared against squared speed, so the threshold speed is about 0.17 units per second.
    /// </summary>
    float minSqrVelocity = 0.03f;
    float minAngularVelocity = 3f;
    /// <summary>
    /// Set by OnMouseDown and cleared by OnMouseUp; while true, Update calls Drag every frame.
    /// </summary>
    bool repositioning = false;
    #endregion

    #region Private Fields
    public FakeShadowController shadow;

    #endregion

    #region Public Fields
    public Rigidbody rb;
    [HideInInspector]
    public Vector3 initialPosition;
    [HideInInspector]
    public Vector3 lastStationaryPosition;
    /// <summary>
    /// ResetBall copies this into the potted flag, so a reset can bring back an earlier potted
    /// state.
    /// </summary>
    public bool lastPotedStatus;
    [HideInInspector]
    public bool ballActive = true;
    public PhysicMaterial ballMaterial, ballPotedMaterial;
    /// <summary>
    /// Counts overlapping WhiteZone triggers, so leaving one of two overlapping zones still reads
    /// as inside.
    /// </summary>
    int whiteZoneCounter = 0;
    public bool insideWhiteZone
    {
        get
        {
            return whiteZoneCounter > 0;
        }
    }
    [HideInInspector]
    public BallMoveCross ballMoveCross;
    bool audioDisabled = false;
    [HideInInspector]
    public bool ballInMovement;
    #endregion

    #region Backing Fields
    bool bpoted = false;
    public bool poted { get { return this.bpoted; } }

    #endregion

    #region Private Data
    AudioSource audioSource;
    #endregion

    #region Screen Buttons


    #endregion

    #region Callback Hooks
    void Awake()
    {
        FindComponents();
        SetupInitialPosition();
    }
    void Start()
    {
        // The cross is spawned as a child and then found with includeInactive true, so it is found
        // even when inactive; z of -1 places it in front of the ball.
        Instantiate(GameManager.Instance.ballMoveCrossPrefab, this.transform);
        ballMoveCross = GetComponentInChildren<BallMoveCross>(true);
        ballMoveCross.transform.localPosition = new Vector3(0, 0, -1);
        GameObject ballGrabObject = Instantiate(GameManager.Instance.ballGrabPrefab, this.transform);
        ballGrabObject.transform.localPosition = Vector3.zero;
    }
    void Update()
    {
        if (repositioning)
            Drag();
    }

    (Vector3, float) _positionAtTime = (Vector3.zero, -1f);
    void FixedUpdate()
    {
       
        if (ballActive == false)
        {
            ballInMovement = false;
        }
        else
        {
            ballInMovement = true;

            // Only when both linear and angular speed are below their thresholds does physics
            // count the ball as stopped.
            if (rb.velocity.sqrMagnitude < minSqrVelocity)
            {
                if (rb.angularVelocity.magnitude < minAngularVelocity)
                {
                    ballInMovement = false;
                }
            }

            // Stall check: if over half a second has passed since the sample and the ball moved
            // under about 0.26 units, it counts as stopped even if physics still reports speed.
            // Example: sampled at t=1.0 at (0,0); at t=1.6 at (0.1,0.1), squared distance 0.02 <
            // 0.07, so not moving.
            var maxTicksTimeInSeconds = 0.5f;
            var minSqrDistance = 0.07f;
            if (_positionAtTime.Item2 > 0 && Time.time - _positionAtTime.Item2 > maxTicksTimeInSeconds)
            {
                if ((_positionAtTime.Item1 - transform.localPosition).sqrMagnitude < minSqrDistance)
                    ballInMovement = false;
            }
            // The sample is refreshed when there is none, when it is stale, or when the ball has
            // moved far enough.
            if (_positionAtTime.Item2 <= 0 || Time.time - _positionAtTime.Item2 > maxTicksTimeInSeconds || (_positionAtTime.Item1 - transform.localPosition).sqrMagnitude >= minSqrDistance)
            {
                _positionAtTime = (transform.localPosition, Time.time);
            }
        }
        if (!audioDisabled)
        {
            // The audio threshold is 100 times the squared one, a speed of about 1.73.
            if (rb.velocity.sqrMagnitude < minSqrVelocity * 100f)
            {
                if (rb.angularVelocity.magnitude < minAngularVelocity)
                {
                    audioDisabled = true;
                }
            }
        }
    }
    #endregion

    #region Trigger Hooks
    void OnTriggerEnter(Collider other)
    {
        // While the move-ball powerup is active, triggers are ignored so dragging cannot pot
        // balls.
        if (PowerupManager.Instance.active_MoveBall)
            return;
        if (this.CompareTag("WhiteBall"))
        {
            if (other.CompareTag("WhiteZone"))
            {
                whiteZoneCounter++;
                return;
            }
        }

        // Any tag containing "Pot" counts as a pocket; the potted guard stops a second potting.
        if (!poted && other.tag.Contains("Pot"))
        {
            Pot potScript = other.GetComponent<Pot>();
            AudioClip clip; float volume;
            // Example: speed 2.5 gives volume 1 and the medium clip; speed 0.2 gives volume 0.4.
            volume = Mathf.Clamp(rb.velocity.magnitude, .4f, 1f);
            if (rb.velocity.magnitude <= 4)
                clip = GameManager.Instance.clip_pot_1;
            else if (rb.velocity.magnitude <= 7)
                clip = GameManager.Instance.clip_pot_2;
            else
                clip = GameManager.Instance.clip_pot_3;
            potScript.audioSource.PlaySound(clip, volume);
            // Only numbered balls other than Ball16 go through the pot-type check.
            if (!this.CompareTag("WhiteBall") && !this.CompareTag("Ball16"))
            {
                var ballNbr = int.Parse(transform.tag.Replace("Ball", ""));
                // A pot of type 0 takes any ball; otherwise its type must equal the ball number
                // plus one. Example: ball 3 fits pot type 4. In a wrong pot the black ball loses
                // the game, and any other ball is sent back.
                if (ballNbr + 1 != potScript?.type && potScript?.type != 0)
                {
                    if (ballNbr == 8)
                    {
                        GameManager.Instance.blackBallPotted = true;
                        GameManager.Instance.OnLost();
                        DisableBall();
                        return;
                    }
                    QuestManager.Instance.OnBallWillBePotted(turnData, ballNbr);


                    // A non-forced reset returns the ball to its last stationary spot and earlier
                    // potted status.
                    ResetBall();
                    return;
                }
            }

            // A potted white ball is never marked as potted; it is disabled and flagged for
            // respawn. The first time, the onboarding is shown instead of the tries update.
            if (transform.CompareTag("WhiteBall"))
            {
                GameManager.Instance.pottedWhiteThisTurn = true;
                if (GameManager.Instance.triesLeft > 0)
                {
                    if (PlayerData.Instance.SeenOnboarding_WHITE == 0)
                    {
                        if (GameManager.Instance.HasAnotherBallAlive(false))
                        {
                            Onboarding.Instance.OnPottedWhite();
                        }
                    }
                    else
                        GameManager.Instance.triesText.SetTriesLeft(GameManager.Instance.triesLeft - 1, false, true);
                }
                DisableBall();
                GameManager.Instance.needToSpawnWhiteBall = true;
                return;
            }

            var ballNr = int.Parse(transform.tag.Replace("Ball", ""));
            // Black counts as a loss only while GameManager reports another ball alive; otherwise
            // it is treated as a correct pot.
            if (ballNr == 8 && GameManager.Instance.HasAnotherBallAlive(true))
            {
                GameManager.Instance.blackBallPotted = true;
                GameManager.Instance.OnLost();
            }
            else
            {
                QuestManager.Instance.OnBallWillBePotted(turnData, ballNr);
                GameManager.Instance.PottedCorrectBall();
            }
            bpoted = true;
            DisableBall();
        }
    }

    /// <summary>
    /// Passing force resets to the starting position, unpotted, instead of the last stationary
    /// state.
    /// </summary>
    public void ResetBall(bool force = false)
    {
        if (force)
        {
            lastStationaryPosition = initialPosition;
            lastPotedStatus = false;
        }
        // Undoes the unconstrained POTED state set by DisableBall, keeping the ball on the table
        // plane.
        rb.constraints = RigidbodyConstraints.FreezePositionZ;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        GetComponent<SphereCollider>().material = ballMaterial;
        transform.rotation = Quaternion.identity;
        transform.position = lastStationaryPosition;
        ballActive = true;
        bpoted = lastPotedStatus;
        ballInMovement = false;
        // Clears the stall sample so stop detection restarts from scratch.
        _positionAtTime = (Vector3.zero, -1);
        ResetTurnData();

        whiteZoneCounter = 0;
        this.shadow.ToggleShadow(true);
        StartCoroutine(KeepStatic());
        this.gameObject.SetActive(true);
    }
    public void ResetTurnData()
    {
        turnData = new TurnData();

    }
    /// <summary>
    /// Zeros the velocity after each of 100 fixed steps (about 2 seconds at Unity's default 0.02 s
    /// timestep), so the reset ball stays put.
    /// </summary>
    IEnumerator KeepStatic()
    {
        Debug.Log("KEEPI STATIC---------");
        for (int i = 0; i < 100; i++)
        {
            yield return new WaitForFixedUpdate();
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (this.CompareTag("WhiteBall"))
        {
            if (other.CompareTag("WhiteZone"))
            {
                // Clamped at zero so a stray exit cannot make the count negative.
                whiteZoneCounter--;
                if (whiteZoneCounter <= 0)
                {
                    whiteZoneCounter = 0;
                }
                return;
            }
        }
    }
    #endregion
    #region Collision Hooks
    Vector3? GetBounceDirection()
    {
        if (CueController.Instance.bounceDirection != null)
            return CueController.Instance.bounceDirection.Value.normalized;
        else
            return null;
    }
    Vector3? GetBumperBounceDirection()
    {
        if (CueController.Instance.bumperBounceDirection != null)
            return CueController.Instance.bumperBounceDirection.Value.normalized;
        else
            return null;
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (PowerupManager.Instance.active_MoveBall)
            return;
        // On the first white-ball contact with a precomputed direction, the ball restarts from its
        // stationary spot along that direction at its current speed. The white ball's collider
        // turns into a trigger so the two balls do not touch again while separating.
        if (collision.collider.tag.Contains("WhiteBall"))
        {
            if (CueController.Instance.hitFirstBall == false)
            {
                if (GetBounceDirection() != null)
                {
                    this.transform.position = lastStationaryPosition;
                    rb.angularVelocity = Vector3.zero;
                    rb.position = lastStationaryPosition;
                    rb.velocity = GetBounceDirection().Value * rb.velocity.magnitude;
                    StartCoroutine(TriggerWhileSeparating(collision.collider));
                }
            }
            CueController.Instance.hitFirstBall = true;
        }
        // Only the white ball plays ball-to-ball sound; contacts between two other balls are
        // silent here.
        if (collision.collider.tag.Contains("Ball"))
        {
            if (GameManager.Instance.whiteBall == this.gameObject)
            {
                var vol = Mathf.Clamp(rb.velocity.magnitude, .4f, 1f);
                audioSource.PlaySound(rb.velocity.magnitude < 1f ? GameManager.Instance.clip_ball_ball_1 : GameManager.Instance.clip_ball_ball_2, vol);
            }
        }
        if (collision.collider.tag.Contains("bumper"))
        {
            if (!poted)
            {
                audioSource.clip = GameManager.Instance.clip_ball_bumper_1;
                // Example: speed 2 gives volume 0.5; speeds of 4 or more give full volume.
                audioSource.volume = Mathf.Clamp(rb.velocity.magnitude / 4f, 0f, 1f);
                audioSource.PlaySound(null, -1f);
            }
        }
        // The white ball's first bumper hit is redirected along the bumper bounce direction at the
        // relative speed. Its own collider is a trigger for one step so the bumper contact does
        // not undo this.
        if (collision.collider.tag.Contains("bumper"))
        {
            if (CueController.Instance.hitFirstBumper == false)
            {
                if (GetBumperBounceDirection() != null)
                {
                    if (GameManager.Instance.whiteBall == this.gameObject)
                    {
                        CueController.Instance.hitFirstBumper = true;
                        Collider ownCollider = GetComponent<Collider>();
                        rb.angularVelocity = Vector3.zero;
                        rb.velocity = GetBumperBounceDirection().Value * collision.relativeVelocity.magnitude;
                        IEnumerator TriggerForOneStep()
                        {
                            ownCollider.isTrigger = true;
                            yield return new WaitForFixedUpdate();
                            ownCollider.isTrigger = false;
                        }
                        StartCoroutine(TriggerForOneStep());

                    }




                }
            }
        }
        // The first contact with a non-white ball sets hitOtherBall; later contacts set the Twice
        // flag.
        if (collision.collider.tag.Contains("Ball"))
        {
            if (collision.collider.CompareTag("WhiteBall") == false)
            {
                if (turnData.hitOtherBall)
                    turnData.hitOtherBallTwice = true;
                else
                    turnData.hitOtherBall = true;
            }
        }

        // Exact tag matches, unlike the Contains checks above.
        if (collision.collider.tag.Equals("bumper"))
        {
            if (turnData.hitBumper)
                turnData.hitBumperTwice = true;
            else
                turnData.hitBumper = true;
        }
        else if (collision.collider.tag.Equals("bumperTriangle"))
        {
            if (turnData.hitTriangle)
                turnData.hitTriangleTwice = true;
            else
                turnData.hitTriangle = true;
        }


        // Cleared after every handled collision, so a precomputed direction applies to one contact
        // only.
        CueController.Instance.bounceDirection = null;
        CueController.Instance.bumperBounceDirection = null;
    }
    #endregion
    #region Internal Update Logic
    /// <summary>
    /// RESTING freezes everything, MOVING only the Z position, and POTED nothing, so a potted ball
    /// can fall freely.
    /// </summary>
    public static RigidbodyConstraints RESTING = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationZ;
    public static RigidbodyConstraints MOVING = RigidbodyConstraints.FreezePositionZ;
    public static RigidbodyConstraints POTED = RigidbodyConstraints.None;
    /// <summary>
    /// Slower balls keep the other collider a trigger longer: one step at speed 2 or more, three
    /// steps between 1 and 2, four below 1.
    /// </summary>
    IEnumerator TriggerWhileSeparating(Collider col)
    {
        col.isTrigger = true;
        yield return new WaitForFixedUpdate();
        if (rb.velocity.magnitude < 2)
        {
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
        }
        if (rb.velocity.magnitude < 1)
        {
            yield return new WaitForFixedUpdate();
        }
        col.isTrigger = false;
    }
    /// <summary>
    /// Per-turn record of what this ball touched, with a flag for the first hit and one for
    /// repeats; it is replaced by ResetTurnData.
    /// </summary>
    public class TurnData
    {
        public bool hitOtherBall = false;
        public bool hitBumper = false;
        public bool hitTriangle = false;
        public bool hitOtherBallTwice = false;
        public bool hitBumperTwice = false;
        public bool hitTriangleTwice = false;
    }
    TurnData turnData = new TurnData();
    void DisableBall()
    {
        shadow.ToggleShadow(false);
        Debug.Log("Disable BALL---------");
        GetComponent<SphereCollider>().material = ballPotedMaterial;
        // FixedUpdate then always reports the ball as not moving.
        ballActive = false;
        rb.constraints = POTED;
    }
    #endregion
    #region Moving Ball
    /// <summary>
    /// Drag starts only with the powerup active and the shop closed.
    /// </summary>
    public void OnMouseDown()
    {
        if (!PowerupManager.Instance.active_MoveBall)
            return;
        if (CueShop.Instance.opened)
            return;
        repositioning = true;
        GameManager.Instance.HideAllControllers();
        GameManager.Instance.movingBall = true;
        rb.constraints = MOVING;
    }
    public void Drag()
    {

        if (!PowerupManager.Instance.active_MoveBall)
            return;
        if (CueShop.Instance.opened)
            return;
        // convert the position to world space units
        rb.velocity = Vector2.zero;
        // Uses the ball's camera depth so the mouse maps onto the ball's plane.
        float cameraDistance = GameManager.camera.WorldToScreenPoint(gameObject.transform.position).z;
        Vector3 mousePos = GameManager.camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, cameraDistance));
        float xPos;
        float yPos;
        float rightLimit = 4.8f;
        float topLimit = 1.64f;
        float downLimit = 2.96f;
        // Clamps the target to x in [-4.8, 4.8] and y in [-2.96, 1.64]. Example: mouse x of 6
        // becomes 4.8.
        if (mousePos.x > -rightLimit && mousePos.x < rightLimit) { xPos = mousePos.x; } else if (mousePos.x < -rightLimit) { xPos = -rightLimit; } else { xPos = rightLimit; }
        if (mousePos.y > -downLimit && mousePos.y < topLimit) { yPos = mousePos.y; } else if (mousePos.y < -downLimit) { yPos = -downLimit; } else { yPos = topLimit; }
        rb.constraints = MOVING;
        // Far from the target, speed is a fixed 300 times deltaTime (5 at 60 fps). Within 0.5
        // units, speed is proportional to distance to ease in: 0.3 units at 60 fps gives 2.
        rb.velocity = (new Vector3(xPos, yPos, transform.position.z) - transform.position).normalized * Time.deltaTime * 300.0f;
        if ((new Vector3(xPos, yPos, transform.position.z) - transform.position).magnitude < 0.5f)
            rb.velocity = (new Vector3(xPos, yPos, transform.position.z) - transform.position) * Time.deltaTime * 400.0f;
    }
    public void OnMouseUp()
    {
        if (!PowerupManager.Instance.active_MoveBall)
            return;
        if (CueShop.Instance.opened)
            return;
        repositioning = false;
        GameManager.Instance.ShowAllControllers();
        GameManager.Instance.movingBall = false;
        // Releasing the ball uses up the powerup and freezes the ball in place.
        PowerupManager.Instance.active_MoveBall = false;
        GameManager.Instance.ToggleMoveBallPowerupGraphic(false);
        this.rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.constraints = RESTING;
    }
    #endregion
    #region Setup Internal Logic
    void FindComponents()
    {
        audioSource = GetComponent<AudioSource>();
    }
    /// <summary>
    /// Runs in Awake, so rb and the stored positions are set before Start and any physics callback.
    /// </summary>
    void SetupInitialPosition()
    {
        initialPosition = transform.position;
        lastStationaryPosition = transform.position;
        rb = GetComponent<Rigidbody>();
        GetComponent<MeshRenderer>().sortingLayerName = "tableLayer";
    }
    #endregion
}
