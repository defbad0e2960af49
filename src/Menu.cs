using UnityEngine;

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
