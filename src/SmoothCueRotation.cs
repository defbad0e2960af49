using UnityEngine;

/// <summary>
/// Fine-rotation control beside the power slider. While it is held, moving the pointer up or down
/// turns the cue.
/// </summary>
public class SmoothCueRotation : MonoBehaviour
{
    public static SmoothCueRotation Instance { get; private set; }

    [SerializeField]
    private float speed = 10f;

    [HideInInspector]
    public bool mouseDown;
    [HideInInspector]
    public Animator anim;

    float lastPointerY;

    private void Awake()
    {
        Instance = this;

        anim = transform.parent.GetComponent<Animator>();
    }

    private void OnMouseDown()
    {
        // The same conditions as the power slider: the cue is in hand, and play or the tutorial
        // allows it.
        if (!GameManager.Instance.hasCueInHand || (!GameManager.gameRunning && !Tutorial.Instance.canShoot)) { return; }
        lastPointerY = GameManager.camera.ScreenToWorldPoint(Input.mousePosition).y;
        mouseDown = true;
    }
    private void OnMouseUp()
    {
        if (!GameManager.Instance.hasCueInHand || (!GameManager.gameRunning && !Tutorial.Instance.canShoot)) { return; }
        mouseDown = false;
    }

    private void Update()
    {
        if (!GameManager.gameRunning && !Tutorial.Instance.canShoot) { return; }

        if (mouseDown)
        {
            // Turns by the pointer's world-y movement since the last frame.
            float pointerY = GameManager.camera.ScreenToWorldPoint(Input.mousePosition).y;
            CueController.Instance.AddRotation((pointerY - lastPointerY) * speed);
            lastPointerY = pointerY;
        }
    }
}
