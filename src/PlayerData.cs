/*
 * Keeps player progress (stars, reached level, tutorial and onboarding flags, quests and powerup
 * counts) in PlayerPrefs through one MonoBehaviour that survives scene loads. Awake keeps a single
 * instance, Start wires star saving, runs a one-time wipe, reloads saved values and checks quests,
 * and Update polls Escape and quest expiry every frame. When the stored expiry passes, three new
 * quests are drawn and saved, and listeners are told through a static event. Escape closes the
 * first open window in a fixed order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerData : MonoBehaviour
{
    public static PlayerData Instance { get; set; }

    /// <summary>
    /// Starts as an empty delegate so it can be invoked before anything subscribes without a null
    /// check.
    /// </summary>
    public Action<int> StarsChangedHandler = delegate (int i) { };
    public Action ReachedNewCueHandler = delegate () { };
    private int stars;
    public int Stars
    {
        set
        {
            // Values outside 0 to 150 are clamped, so 200 is stored as 150 and the handler also
            // receives 150. Start subscribes SaveData, so each set writes "Stars".
            stars = Mathf.Clamp(value, 0, 150);
            StarsChangedHandler(Mathf.Clamp(value, 0, 150));
        }
        get
        {
            return stars;
        }
    }

    [HideInInspector]
    public int ReachedLevel
    {
        get { return reachedLevel; }
        set
        {
            // Each set writes straight to PlayerPrefs, so no separate save step is needed.
            reachedLevel = value;
            PlayerPrefs.SetInt("ReachedLevel", value);
        }
    }
    private int reachedLevel = 1;

    private int tutorialDone = 0;

    public int TutorialDone {
        get { return tutorialDone; } 
        set 
        {
            tutorialDone = value;
            PlayerPrefs.SetInt("TutorialDone", value);
        }
    }
    
    /// <summary>
    /// These flags have no backing field. Each read and write goes straight to PlayerPrefs, and a
    /// missing key reads as 0.
    /// </summary>
    public int SeenOnboarding_WHITE { get { return PlayerPrefs.GetInt("SeenOnboarding_WHITE", 0); } set { PlayerPrefs.SetInt("SeenOnboarding_WHITE", value); } }
    public int SeenOnboarding_MULTIPLIER { get { return PlayerPrefs.GetInt("SeenOnboarding_MULTIPLIER", 0); } set { PlayerPrefs.SetInt("SeenOnboarding_MULTIPLIER", value); } }
    public int SeenOnboarding_CROSS { get { return PlayerPrefs.GetInt("SeenOnboarding_CROSS", 0); } set { PlayerPrefs.SetInt("SeenOnboarding_CROSS", value); } }
    public int SeenOnboarding_TRIANGLE { get { return PlayerPrefs.GetInt("SeenOnboarding_TRIANGLE", 0); } set { PlayerPrefs.SetInt("SeenOnboarding_TRIANGLE", value); } }
    public int SeenOnboarding_BLACK { get { return PlayerPrefs.GetInt("SeenOnboarding_BLACK", 0); } set { PlayerPrefs.SetInt("SeenOnboarding_BLACK", value); } }
    public int SeenOnboarding_COLOR { get { return PlayerPrefs.GetInt("SeenOnboarding_COLOR", 0); } set { PlayerPrefs.SetInt("SeenOnboarding_COLOR", value); } }

    public int SeenOnboarding_QUESTS { get { return PlayerPrefs.GetInt("SeenOnboarding_QUESTS", 0); } set { PlayerPrefs.SetInt("SeenOnboarding_QUESTS", value); } }
    public int SeenOnboarding_LUCKYWHEEL { get { return PlayerPrefs.GetInt("SeenOnboarding_LUCKYWHEEL", 0); } set { PlayerPrefs.SetInt("SeenOnboarding_LUCKYWHEEL", value); } }
    /// <summary>
    /// Returns -1 for a slot that has never been drawn. CheckQuestsExpireTime fills slots 0 to 2.
    /// </summary>
    public int GetQuest(int id)
    {
        return PlayerPrefs.GetInt(string.Format("Quest{0}", id), -1);
    }
    private void SetQuest(int id, int v)
    {
        PlayerPrefs.SetInt(string.Format("Quest{0}", id), v);
    }

    /// <summary>
    /// Defaults to 0, and each quest renewal resets slots 0 to 2 back to 0.
    /// </summary>
    public int GetQuestStatus(int id)
    {
        return PlayerPrefs.GetInt(string.Format("QuestStatus{0}", id), 0);
    }
    public void SetQuestStatus(int id, int v)
    {
        PlayerPrefs.SetInt(string.Format("QuestStatus{0}", id), v);
    }

    public DateTime QuestExpireTime
    {
        get
        {
            // The value is saved as text with ToString and read back with DateTime.Parse. A
            // missing key gives MinValue, which is always in the past, so the first check renews
            // the quests.
            return DateTime.Parse(PlayerPrefs.GetString("QuestExpireTime", DateTime.MinValue.ToString()));
        }
        set
        {
            PlayerPrefs.SetString("QuestExpireTime", value.ToString());
        }
    }

    // Other scripts can subscribe to this to react when quests are renewed
    public static event Action OnQuestsExpired;

    // For testing when hour changes
    public void ForceExpireQuests()
    {
        CheckQuestsExpireTime(true);
    }
    private void CheckQuestsExpireTime(bool forceExpire = false)
    {
        // Renews when the saved expiry has passed or when forced. Before noon the new expiry is
        // today at 12:00, otherwise next midnight. For example, 09:30 gives 12:00 today and 15:00
        // gives 00:00 tomorrow.
        if (QuestExpireTime < DateTime.Now || forceExpire)
        {
            // Set expire time
            if (DateTime.Now.Hour < 12)
                QuestExpireTime = DateTime.Now.Date.AddHours(12);
            else
                QuestExpireTime = DateTime.Now.Date.AddHours(24);

            // Clears the notification flag and refreshes the menu marker only when a Menu exists.
            PlayerPrefs.SetInt("QuestNotificationActive", 0);
            if (Menu.Instance != null)
                Menu.Instance?.UpdateQuestsExclamationMark();

            // Prepare quests
            HashSet<int> chosenQuestIds = new HashSet<int>();
            // Fills three quest slots, and each slot's status is reset before its quest is drawn.
            for (int i = 0; i < 3; i++)
            {
                SetQuestStatus(i, 0);
                // Random.Range with ints excludes its maximum. Slot 0 draws from -1 to 6, and -1
                // is replaced by a draw from 51 to 57. Slots 1 and 2 draw from 100 to 121.
                Func<int> questTypeMethod = i == 0 ? (() => { int questId = Random.Range(-1, 7); if(questId == -1) questId = Random.Range(51, 58); return questId; }) : (() => Random.Range(100, 122));
                int drawnQuestId;
                // The loop repeats until a draw is accepted. Each continue jumps to the
                // always-true condition and draws again, so only a new, unrestricted id reaches
                // break.
                do
                {
                    drawnQuestId = questTypeMethod();
                    // Eliminate choosing the same quest twice
                    if (chosenQuestIds.Contains(drawnQuestId))
                        continue;
                    // Restrict new quest types
                    if (ReachedLevel < 10)
                    {
                        // Below level 10, ids in this list are never chosen. The list is rebuilt
                        // on each draw.
                        List<int> restrictedQuests = new List<int>();

                        restrictedQuests.Add(0);
                        restrictedQuests.Add(5);
                        
                        restrictedQuests.Add(100);
                        restrictedQuests.Add(103);

                        restrictedQuests.Add(105);
                        restrictedQuests.Add(106);
                        restrictedQuests.Add(107);
                        restrictedQuests.Add(108);

                        restrictedQuests.Add(111);

                        restrictedQuests.Add(113);

                        restrictedQuests.Add(115);
                        restrictedQuests.Add(116);
                        restrictedQuests.Add(119);

                        if (restrictedQuests.Contains(drawnQuestId))
                            continue;
                    }
                    break;
                }
                while (true);
                // The id is saved, then recorded so later slots can't repeat it. Slot 0's range
                // never overlaps the others, so in practice this only keeps slots 1 and 2 apart.
                SetQuest(i, drawnQuestId);
                chosenQuestIds.Add(drawnQuestId);
            }

            // Fires only after all three slots and the new expiry are saved.
            OnQuestsExpired?.Invoke();
        }
    }

    public int GetPowerupAmount(int id)
    {
        // An unset powerup reads as 2.
        return PlayerPrefs.GetInt(string.Format("pwrpAmount{0}", id), 2);
    }

    public void SetPowerupAmount(int id, int v)
    {
        PlayerPrefs.SetInt(string.Format("pwrpAmount{0}", id), v);
    }

    #region UTIL
    [ContextMenu("Reset Data")]
    void ResetData()
    {
        // Deletes every PlayerPrefs key, including the reset token and quest data. It is also
        // available from the inspector context menu.
        PlayerPrefs.DeleteAll();
    }

    void Awake()
    {
        // A later copy destroys its own GameObject, so only the first instance is kept and
        // registered.
        if (Instance != null)
        {
            Destroy(this.gameObject);
        }
        if (Instance == null)
        {
            DontDestroyOnLoad(this);
            Instance = this;
        }
    }

    void Start()
    {
        // Subscribing before Stars is loaded means the loaded, clamped value is written back at
        // once.
        StarsChangedHandler += SaveData;

        string resetTokenKey = "ResetToken_23";
        // Reset all data once for each new reset token key
        if (PlayerPrefs.GetInt(resetTokenKey, 0) == 0) //check first to avoid called every launch
        {
            // The wipe also deletes the token key, so the token is set only after it.
            ResetData();
            // save the key so the reset runs only once
            PlayerPrefs.SetInt(resetTokenKey, 1);
        }

        // Values are read after the possible wipe, and each setter writes them straight back to
        // PlayerPrefs.
        ReachedLevel = PlayerPrefs.GetInt("ReachedLevel", 0);
        TutorialDone = PlayerPrefs.GetInt("TutorialDone", 0);
        Stars = PlayerPrefs.GetInt("Stars", 0);
        // Records the star count at launch under a separate key.
        PlayerPrefs.SetInt("LastSeenScore", Stars);
        CheckQuestsExpireTime();
    }

    [ContextMenu("Save Data")]
    void SaveData(int i) {
        // Receives the already clamped star value from the Stars setter.
        PlayerPrefs.SetInt("Stars", i);
    }

    /// <summary>
    /// Runs on both gaining and losing focus and reapplies full-screen window mode at the current
    /// size.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        // Reset resolution
        Screen.SetResolution(Screen.width, Screen.height, FullScreenMode.FullScreenWindow);
        if(Screen.autorotateToLandscapeLeft)
            Screen.autorotateToLandscapeLeft = true;
        if(Screen.autorotateToLandscapeRight)
            Screen.autorotateToLandscapeRight = true;
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            BackButtonPressed();
        }
        // Runs every frame. It only renews quests once the saved expiry has passed.
        CheckQuestsExpireTime();
    }

    void BackButtonPressed() {
        // An open ResultWindow is closed only when canClose is true; otherwise the later checks
        // run.
        if (ResultWindow.Instance?.opened ?? false) {
            if (ResultWindow.Instance?.canClose ?? false) {
                ResultWindow.Instance.ClickedOK();
                return;
            }
        }

        // Only the first open window in this order is closed per press, so overlapping windows
        // close one at a time.
        if(Onboarding.Instance?.opened ?? false) {
            Onboarding.Instance.ClickedClose();
            return;
        }
        
        if(MenuOnboarding.Instance?.opened ?? false) {
            MenuOnboarding.Instance.ClickedClose();
            return;
        }

        if (PrizeWindow.Instance?.opened ?? false)
        {
            PrizeWindow.Instance.Hide();
            return;
        }

        if (LuckyWheel.Instance?.opened ?? false)
        {
            LuckyWheel.Instance.Close();
            return;
        }

        if (AboutWindow.Instance.opened)
        {
            AboutWindow.Instance.Close();
            return;
        }

        if (InstructionsWindow.Instance.opened)
        {
            InstructionsWindow.Instance.Close();
            return;
        }

        if (SettingsWindow.Instance.opened)
        {
            SettingsWindow.Instance.Close();
            return;
        }

        if (ProgressWindow.Instance?.opened ?? false) {
            ProgressWindow.Instance.CloseWindow();
            return;
        }

        if (CueShop.Instance?.opened ?? false) {
            CueShop.Instance.CloseShop();
            return;
        }

        if (QuestsMenu.Instance?.opened ?? false) {
            QuestsMenu.Instance.Close();
            return;
        }

        if(PowerupInfoMenu.Instance?.opened ?? false) {
            PowerupInfoMenu.Instance.Close();
            return;
        }

        // In build index 1, Escape toggles the pause menu, but opens it only while the top bar is
        // interactable.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1) {
            if (PauseMenu.Instance.opened) {
                PauseMenu.Instance.Close();
                return;
            }
            else {
                if (GameManager.Instance.topBarCG.interactable) {
                    PauseMenu.Instance.Open();
                    return;
                }
            }
        }

        // In build index 0, Escape quits the application if no window handled the press.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0) { //Main Menu
            Application.Quit();
            return;
        }
    }
    #endregion
}
