using UnityEngine;

public class ResultWindow : Window
{
    public static ResultWindow Instance { get; private set; }

    [HideInInspector] public bool canClose;

    [Header("References")]
    [SerializeField] private GameObject wonContent;
    [SerializeField] private GameObject lostContent;
    [SerializeField] private LevelEditorData levelEditorData;

    private bool won;
    private int levelCount;

    private void Awake()
    {
        Instance = this;
        // Counted now, because LoadLevel destroys every level but the one being played.
        levelCount = levelEditorData.transform.childCount;
        base.Awake();
    }

    public void Open(bool won)
    {
        this.won = won;
        wonContent.SetActive(won);
        lostContent.SetActive(!won);
        canClose = true;
        Open();
    }

    /// <summary>
    /// A win moves on to the next level when there is one; otherwise the same level is played again.
    /// </summary>
    public void ClickedOK()
    {
        canClose = false;
        Close();
        int nextLevel = GameManager.Instance.currentLevelIndex + 1;
        if (won && nextLevel < levelCount)
        {
            PlayerPrefs.SetInt("LevelIndex", nextLevel);
        }
        GameManager.Instance.RetryLevel();
    }
}
