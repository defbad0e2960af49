/*
 * Shows or hides the power-up info panel via the Animator's Visible flag; Open pauses play by
 * clearing GameManager.gameRunning, Close sets it again, and opened tracks the state.
 */
using UnityEngine;

public class PowerupInfoMenu : MonoBehaviour
{
    public static PowerupInfoMenu Instance { get; private set; }

    private Animator animator;
    [HideInInspector] public bool opened;

    private void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    public void Close()
    {
        animator.SetBool("Visible", false);
        GameManager.gameRunning = true;
        opened = false;
    }

    public void Open()
    {
        animator.SetBool("Visible", true);
        GameManager.gameRunning = false;
        opened = true;
    }
}
