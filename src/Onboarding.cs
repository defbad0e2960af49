/*
 * Drives the in-game tutorial popups. Showing sets the chosen window's and the fade's animators
 * visible and raises the static running flag, but only while GameManager reports the game running.
 * Hiding clears both and runs follow-ups for the WHITE and MULTIPLIER windows. The white-ball
 * window is shown at most once per PlayerData; the level windows appear whenever their level
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Onboarding : MonoBehaviour
{
    private Animator animator;
    /// <summary>
    /// Static, so it is shared across instances and readable without Instance. It is true from a
    /// successful ShowWindow until HideWindow.
    /// </summary>
    [HideInInspector] public static bool running;

    /// <summary>
    /// Defaults to WHITE, so HideWindow called before any ShowWindow runs the WHITE follow-up.
    /// </summary>
    private OnboardingWindow currentWindow;
    [SerializeField] private Animator whiteAnimator;
    [SerializeField] private Animator multiplierAnimator;
    [SerializeField] private Animator crossAnimator;
    [SerializeField] private Animator triangleAnimator;
    [SerializeField] private Animator blackAnimator;
    [SerializeField] private Animator color1Animator;
    [SerializeField] private Animator color2Animator;
    [SerializeField] private Animator whiteZoneAnimator;

    [SerializeField, Space] private Button fadeButton;

    public enum OnboardingWindow
    {
        WHITE,
        MULTIPLIER,
        CROSS,
        TRIANGLE,
        BLACK,
        COLOR1,
        COLOR2,
        WHITEZONE,
    }

    [HideInInspector] public bool opened;

    public static Onboarding Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    public void OnPottedWhite()
    {
        // The seen flag is set before the show attempt, so if the game isn't running then, the
        // window is skipped for good.
        if (PlayerData.Instance.SeenOnboarding_WHITE == 1) return;
        PlayerData.Instance.SeenOnboarding_WHITE = 1;
        ShowWindow(OnboardingWindow.WHITE);
    }

    public void ShowMultiplerOnboarding()
    {
        ShowWindow(OnboardingWindow.MULTIPLIER);
    }

    public void OnStartedLevel(int index)
    {
        // Any other level index shows nothing. No seen flag is kept, so replaying one of these
        // levels shows its window again.
        if (index == 3) ShowWindow(OnboardingWindow.CROSS);
        else if (index == 6) ShowWindow(OnboardingWindow.BLACK);
        else if (index == 9) ShowWindow(OnboardingWindow.TRIANGLE);
        else if (index == 12) ShowWindow(OnboardingWindow.COLOR1);
        else if (index == 15) ShowWindow(OnboardingWindow.COLOR2);
        else if (index == 17) ShowWindow(OnboardingWindow.WHITEZONE);
    }

    public void ShowWindow(OnboardingWindow window)
    {
        // When the game isn't running nothing changes, including opened and running.
        if (!GameManager.gameRunning) return;

        opened = true;
        running = true;

        currentWindow = window;
        SetWindowAnimatorVisibility(window, true);
        animator.SetBool("ShowFade", true);
    }

    public void HideWindow()
    {
        opened = false;
        if (currentWindow == OnboardingWindow.WHITE)
        {
            // Closing the white-ball window refreshes the tries display with one fewer than
            // triesLeft.
            GameManager.Instance.triesText.SetTriesLeft(GameManager.Instance.triesLeft-1, false, true);
        }

        // Closing the multiplier window plays the multiplier text's MultiplierFlashLong1 clip. Its
        // seen flag is set here on close, whereas WHITE's is set on show.
        if (currentWindow == OnboardingWindow.MULTIPLIER)
        {
            MultiplierText.Instance.ResumeAnimation();
            PlayerData.Instance.SeenOnboarding_MULTIPLIER = 1;
        }

        running = false;
        SetWindowAnimatorVisibility(currentWindow, false);
        animator.SetBool("ShowFade", false);
    }

    private void SetWindowAnimatorVisibility(OnboardingWindow window, bool visible)
    {
        Animator a = null;
        switch (window)
        {
            case OnboardingWindow.WHITE: a = whiteAnimator; break;
            case OnboardingWindow.MULTIPLIER: a = multiplierAnimator; break;
            case OnboardingWindow.CROSS: a = crossAnimator; break;
            case OnboardingWindow.TRIANGLE: a = triangleAnimator; break;
            case OnboardingWindow.BLACK: a = blackAnimator; break;
            case OnboardingWindow.COLOR1: a = color1Animator; break;
            case OnboardingWindow.COLOR2: a = color2Animator; break;
            case OnboardingWindow.WHITEZONE: a = whiteZoneAnimator; break;
        }
        a.SetBool("Visible", visible);
    }
    

    #region Click buttons

    public void ClickedClose()
    {
        // Clicks are ignored while the fade button is not interactable.
        if (!fadeButton.interactable)
        {
            return;
        }
        HideWindow();
    }

    #endregion
}
