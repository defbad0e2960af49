using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The menu scene's controller.
/// </summary>
public class Menu : MonoBehaviour
{
    public static Menu Instance { get; private set; }

    public GameObject roadmapHand;
    [SerializeField] private GameObject questsExclamationMark;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // The hand points at the roadmap until the roadmap has been opened once.
        roadmapHand.SetActive(PlayerPrefs.GetInt("ClickedRoadmap", 0) != 1);
        UpdateQuestsExclamationMark();

        // One hint per menu load, each once. As Onboarding.OnPottedWhite, the flag is set before the
        // hint shows.
        if (PlayerData.Instance.SeenOnboarding_QUESTS == 0)
        {
            if (PlayerData.Instance.ReachedLevel <= QuestManager.QUEST_UNLOCK_LEVEL) return;
            PlayerData.Instance.SeenOnboarding_QUESTS = 1;
            MenuOnboarding.Instance.ShowWindow(MenuOnboarding.MenuOnboardingWindow.QUESTS);
        }
        else if (PlayerData.Instance.SeenOnboarding_LUCKYWHEEL == 0)
        {
            PlayerData.Instance.SeenOnboarding_LUCKYWHEEL = 1;
            MenuOnboarding.Instance.ShowWindow(MenuOnboarding.MenuOnboardingWindow.LUCKYWHEEL);
        }
    }

    /// <summary>
    /// The play button: the match scene starts the level saved in "LevelIndex".
    /// </summary>
    public void ClickedPlay()
    {
        SceneManager.LoadScene(1);
    }

    public void UpdateQuestsExclamationMark()
    {
        questsExclamationMark.SetActive(PlayerPrefs.GetInt("QuestNotificationActive", 0) == 1);
    }

    public void SetReviewedCueInShop(int reviewed)
    {
        PlayerPrefs.SetInt("ReviewedCueInShop", reviewed);
    }
}
