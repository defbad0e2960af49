/*
 * Shows one menu tutorial window at a time. Showing remembers the window and sets its animator and
 * this object's fade animator visible; hiding turns both off for the remembered window. A close
 * click is ignored while the fade button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOnboarding : MonoBehaviour
{
    private Animator animator;

    /// <summary>
    /// Defaults to QUESTS, so HideWindow called before any ShowWindow hides the quests animator.
    /// </summary>
    private MenuOnboardingWindow currentWindow;
    [SerializeField] private Animator questsAnimator;
    [SerializeField] private Animator luckyWheelAnimator;

    [SerializeField, Space] private Button fadeButton;

    public enum MenuOnboardingWindow
    {
        QUESTS,
        LUCKYWHEEL,
    }

    [HideInInspector] public bool opened;

    public static MenuOnboarding Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    public void ShowWindow(MenuOnboardingWindow window)
    {
        opened = true;
        currentWindow = window;
        SetWindowAnimatorVisibility(window, true);
        animator.SetBool("ShowFade", true);
    }

    public void HideWindow()
    {
        opened = false;

        SetWindowAnimatorVisibility(currentWindow, false);
        animator.SetBool("ShowFade", false);
    }

    private void SetWindowAnimatorVisibility(MenuOnboardingWindow window, bool visible)
    {
        Animator a = null;
        switch (window)
        {
            case MenuOnboardingWindow.QUESTS: a = questsAnimator; break;
            case MenuOnboardingWindow.LUCKYWHEEL: a = luckyWheelAnimator; break;
        }
        // Each enum value must have a case above; a value without one leaves a null here and
        // throws.
        a.SetBool("Visible", visible);
    }
    

    #region Click buttons

    public void ClickedClose()
    {
        if (!fadeButton.interactable)
        {
            return;
        }
        HideWindow();
    }

    #endregion
}
