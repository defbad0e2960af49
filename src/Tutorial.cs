using UnityEngine;

/// <summary>
/// Runs on the first play: the player may aim and shoot while the top bar stays locked, and the
/// first shot ends the tutorial for good.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public static Tutorial Instance { get; private set; }

    [HideInInspector] public bool tutorialRunning;
    [HideInInspector] public bool canShoot;
    [HideInInspector] public bool canRotateOnTable;

    private void Awake()
    {
        Instance = this;
    }

    public void StartTutorial()
    {
        canShoot = true;
        canRotateOnTable = true;
        GameManager.Instance.ShowAllControllers();
    }

    /// <summary>
    /// Called by CueController on the first shot.
    /// </summary>
    public void Shot()
    {
        tutorialRunning = false;
        canShoot = false;
        canRotateOnTable = false;
        PlayerData.Instance.TutorialDone = 1;
        GameManager.Instance.SetTopBarInteractable(true);
        gameObject.SetActive(false);
    }
}
