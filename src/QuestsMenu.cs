/*
 * Shows or hides the quests panel via the Animator's Visible flag, pausing play while open. Open
 * also clears the quest notification flag in PlayerPrefs and refreshes the menu's exclamation mark
 * when a Menu instance exists.
 */
using UnityEngine;

public class QuestsMenu : MonoBehaviour
{
    public static QuestsMenu Instance { get; private set; }

    private Animator animator;
    [HideInInspector] public bool opened;

    void Awake()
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
        PlayerPrefs.SetInt("QuestNotificationActive", 0);
        if (Menu.Instance != null)
        {
            Menu.Instance.UpdateQuestsExclamationMark();
        }
        opened = true;
    }
}
