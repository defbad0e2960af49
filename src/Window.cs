/*
 * Shows or hides the window through the Animator's Visible flag, mirroring that state in opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class Window : MonoBehaviour
{
    [HideInInspector] public bool opened = false;
    Animator animator;
    public void Awake() {
        animator = GetComponent<Animator>();
    }
    public void Close() {
        animator.SetBool("Visible", false);
        opened = false;
    }
    public void Open() {
        animator.SetBool("Visible", true);
        opened = true;
    }
}
