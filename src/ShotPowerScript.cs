/*
 * Turns a vertical drag on the power handle into shot strength. A press records the pointer's
 * world Y, and each frame the indicator follows the drag downward between its rest height and
 * bottomLimit. The drag distance becomes steps, which also pulls the cue back. Releasing with
 * steps above zero fires the shot through CueController and hides the controls. Input counts only
 * while GameManager holds the cue in hand and the game runs or the tutorial permits a shot.
 */
using UnityEngine;

public class ShotPowerScript : MonoBehaviour
{
    public static ShotPowerScript Instance;

    [SerializeField]
    private GameObject shotColorIndicator;
    [SerializeField]
    private Transform bottomLimit;
    [SerializeField]
    public GameObject cue;

    /// <summary>
    /// Rest position of the indicator, captured in Awake; steps is measured from its Y.
    /// </summary>
    Vector3 initialPos;

    [HideInInspector]
    public bool mouseDown;
    float initialClickY;
    [HideInInspector]
    public Animator anim;

    /// <summary>
    /// Shot strength at 33 per world unit of drag, so 1.5 units gives 49.5.
    /// </summary>
    public float steps;

    /// <summary>
    /// Steps value at the last click sound; the next click plays after moving more than 6 steps
    /// away from it.
    /// </summary>
    float lastClickOffset;

    [HideInInspector]
    public bool hasShotForTutorial;

    AudioSource[] audioSources;

    private void Awake()
    {
        Instance = this;
        audioSources = GetComponents<AudioSource>();

        // The Animator that plays Show and Hide sits on the parent object.
        anim = transform.parent.GetComponent<Animator>();

        initialPos = cue.transform.position;
    }

    private void OnMouseDown()
    {
        if (!GameManager.Instance.hasCueInHand || (!GameManager.gameRunning && !Tutorial.Instance.canShoot)) { return; }
        initialClickY = GameManager.camera.ScreenToWorldPoint(Input.mousePosition).y;
        mouseDown = true;
    }
    private void OnMouseUp()
    {
        if (!GameManager.Instance.hasCueInHand || (!GameManager.gameRunning && !Tutorial.Instance.canShoot)) { return; }
        mouseDown = false;

        // A release without any drag does nothing, so a tap never fires. The tries text shows one
        // less before the shot, and gameRunning is set, so a tutorial shot also leaves the game
        // running.
        if (steps > 0)
        {
            GameManager.Instance.triesText.SetTriesLeft(GameManager.Instance.triesLeft - 1, false);
            CueController.Instance.Shoot();
            GameManager.Instance.HideAllControllers();
            GameManager.Instance.hasCueInHand = false;
            GameManager.gameRunning = true;
        }
    }

    public void ResetIndicator()
    {
        Vector3 pos = cue.transform.position;
        pos.y = initialPos.y;
        cue.transform.position = pos;

        steps = 0;
    }

    private void Update()
    {
        if (!GameManager.gameRunning && !Tutorial.Instance.canShoot) { return; }

        if (mouseDown)
        {
            Vector3 nextPos = cue.transform.position;
            float nextY = initialPos.y + (GameManager.camera.ScreenToWorldPoint(Input.mousePosition).y - initialClickY);

            // Direction of this frame's pointer move: -1 down, 1 up, 0 still.
            int currentMovingDir = nextY < cue.transform.position.y ? -1 : 1;
            if (nextY == cue.transform.position.y)
            {
                currentMovingDir = 0;
            }

            // Inside the range the indicator follows the pointer. Past the bottom it pins to
            // bottomLimit only while moving down, and past the rest height it snaps back only
            // while moving up.
            if (nextY < initialPos.y && nextY > bottomLimit.position.y)
            {
                nextPos.y = nextY;
                cue.transform.position = nextPos;
            }
            else if (nextY < bottomLimit.position.y && currentMovingDir == -1)
            {
                nextPos.y = bottomLimit.position.y;
                cue.transform.position = nextPos;
            }
            else if (nextY > initialPos.y && currentMovingDir == 1)
            {
                cue.transform.SetY(initialPos.y);
            }

            steps = Mathf.Abs(cue.transform.position.y - initialPos.y) * 33;
            // The cue shifts along its local x by steps / 100, e.g. 49.5 steps gives 0.495.
            CueController.Instance.cue.transform.SetLocalX(steps * 0.01f);

            if (Mathf.Abs(steps - lastClickOffset) > 6)
            {
                // The click uses the first AudioSource not already playing. If all are busy, no
                // click plays and lastClickOffset stays put, so it retries next frame.
                for (int i = 0; i < audioSources.Length; i++)
                {
                    if (!audioSources[i].isPlaying)
                    {
                        audioSources[i].PlaySound();
                        lastClickOffset = steps;

                        break;
                    }
                }
            }
        }
        else
        {
            // Tracking steps while not dragging means the next drag clicks only after more than 6
            // fresh steps.
            lastClickOffset = steps;
        }
    }
}
