/*
 * Shows or hides the pause panel via the Animator's Visible flag; Open stops play by clearing
 * GameManager.gameRunning, Close restores it, and opened mirrors the state.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public static PauseMenu Instance { get; private set; }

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
