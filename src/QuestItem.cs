/*
 * Displays one quest slot: a localized description, and controls picked by the slot's status in
 * PlayerData. It listens to PlayerData.OnQuestsExpired only while enabled, redrawing on enable and
 * on each expiry. Claiming brings the next lucky-wheel spin forward and marks the quest claimed.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestItem : MonoBehaviour
{
    public int questID;

    [SerializeField] private Image descBox;
    [SerializeField] private Sprite descBoxUncompletedImage, descBoxCompletedImage;
    [SerializeField] private TextMeshProUGUI descText;
    [Space]
    [SerializeField] private GameObject changeInButton;
    [SerializeField] private GameObject claimButton;
    [SerializeField] private GameObject easyClaimText;
    [SerializeField] private GameObject hardClaimText;
    [Space]
    [SerializeField] private GameObject claimedTimer;
    [Space]
    [SerializeField] private LocalizedString testString;

    private void OnEnable()
    {
        PlayerData.OnQuestsExpired += ResetUI;
        ResetUI();
    }

    private void OnDisable()
    {
        PlayerData.OnQuestsExpired -= ResetUI;
    }

    private void ResetUI()
    {
        // The text becomes q followed by the quest id, such as q102, and that same string is
        // passed as the Localize term.
        descText.text = "q" + PlayerData.Instance.GetQuest(questID).ToString(); 
        descText.GetComponent<Localize>().SetTerm(descText.text);

        // Status 0 shows the change-in button, 1 the claim button with easy text for slot 0 and
        // hard text otherwise, and any other value only the timer.
        var status = PlayerData.Instance.GetQuestStatus(questID);
        if (status == 0) // не завершено
        {
            descBox.gameObject.SetActive(true);
            descBox.sprite = descBoxUncompletedImage;
            changeInButton.SetActive(true);
            claimButton.SetActive(false);
            claimedTimer.SetActive(false);
        }
        else if (status == 1) // может быть забрано
        {
            descBox.gameObject.SetActive(true);
            descBox.sprite = descBoxCompletedImage;
            changeInButton.SetActive(false);
            claimButton.SetActive(true);
            easyClaimText.SetActive(questID == 0);
            hardClaimText.SetActive(questID != 0);
            claimedTimer.SetActive(false);
        }
        else // уже заабрано
        {
            descBox.gameObject.SetActive(false);
            changeInButton.SetActive(false);
            claimButton.SetActive(false);
            claimedTimer.SetActive(true);
        }
    }

    public void HandleClaim()
    {
        var at = LuckyWheel.LoadNextSpin();
        // Slot 0 moves the saved next spin 2 hours earlier and other slots 4 hours; the wheel
        // refreshes only if an instance exists, then the status becomes 2 and the UI redraws.
        LuckyWheel.SaveNextSpin(at.AddHours(questID == 0 ? -2 : -4));
        LuckyWheel.Instance?.ResetNextSpin();
        PlayerData.Instance.SetQuestStatus(questID, 2);
        ResetUI();
    }

}
