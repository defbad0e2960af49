/*
 * Spends and applies five powerups chosen by integer id, against a stock kept in PlayerData.
 * ClickedPowerup first requires a nonzero stock and no balls in motion. It then either sets a flag
 * for later use (ids 0 and 2) or changes the table at once through GameManager's pots and white
 * zones (ids 1, 3 and 4). After that it takes one from the stock and refreshes the counter texts.
 * DisableAllPowerups undoes both kinds: it clears the flags, resets pot types and re-shows the
 * white zones.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PowerupManager : MonoBehaviour
{
    [System.NonSerialized]
    public bool active_MoveBall;
    [System.NonSerialized]
    public bool active_PowerShot;

    public static PowerupManager Instance { get; private set; }

    // 0 - moveball
    // 1 - unblockholes
    // 2 - powershot
    // 3 - removewhitezones
    // 4 - unlockcoloredholes

    [SerializeField] List<TextMeshProUGUI> amountTexts;
    [SerializeField] List<Button> powerupButtons;

    /// <summary>
    /// Powerups are refused while any ball is still moving.
    /// </summary>
    private bool CanActivate => !GameManager.Instance.ballsInMovement;

    // Update is called once per frame
    void Update()
    {

    }

    void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Whether these three buttons can be clicked is worked out once, from the table as it is
        // when Start runs.
        powerupButtons[1].interactable = CanUnlockBlockedHoles();
        powerupButtons[3].interactable = CanRemoveWhiteZones();
        powerupButtons[4].interactable = CanUnlockColoredHoles();
    }

    public void ClickedPowerup(int id)
    {
        // Only a stock of exactly zero blocks the click here.
        if (PlayerData.Instance.GetPowerupAmount(id) == 0 || !CanActivate)
            return;

        if (id == 0)
        {
            // Returning while the flag is already set also skips the decrement below, so a second
            // click costs nothing.
            if (active_MoveBall)
                return;
            active_MoveBall = true;
            GameManager.Instance.HideAllControllers();
            GameManager.Instance.ToggleMoveBallPowerupGraphic(true);
        }
        else if (id == 1)
        {
            if (!CanUnlockBlockedHoles())
                return;
            UnlockBlockedHoles();
        }
        else if (id == 2)
        {
            if (active_PowerShot)
                return;
            active_PowerShot = true;
            // The powershot sets the cue's aim value to 13.
            CueController.Instance.aim = 13;
        }
        else if (id == 3)
        {
            if (!CanRemoveWhiteZones())
                return;

            RemoveWhiteZones();
        }
        else if (id == 4)
        {
            if (!CanUnlockColoredHoles())
                return;
            UnlockColoredHoles();
        }

        // Every early return above skips this line, so stock is only spent once an effect has been
        // applied.
        PlayerData.Instance.SetPowerupAmount(id, PlayerData.Instance.GetPowerupAmount(id) - 1);
        UpdateAmountTexts();
    }

    bool CanUnlockBlockedHoles()
    {
        for (int i = 0; i < GameManager.Instance.pots.Length; i++)
        {
            if (GameManager.Instance.pots[i].type == 1)
            {
                return true;
            }
        }
        return false;
    }
    public void UnlockBlockedHoles()
    {
        for (int i = 0; i < GameManager.Instance.pots.Length; i++)
        {
            if (GameManager.Instance.pots[i].type == 1)
            {
                GameManager.Instance.pots[i].SetType(0, false);
            }
        }
    }

    public bool CanUnlockColoredHoles()
    {
        for (int i = 0; i < GameManager.Instance.pots.Length; i++)
        {
            // This matches every pot type from 2 up, so types 2 and 3 are both set back to 0.
            if (GameManager.Instance.pots[i].type >= 2)
            {
                return true;
            }
        }
        return false;
    }
    public void UnlockColoredHoles()
    {
        for (int i = 0; i < GameManager.Instance.pots.Length; i++)
        {
            if (GameManager.Instance.pots[i].type >= 2)
            {
                GameManager.Instance.pots[i].SetType(0, false);
            }
        }
    }

    public bool CanRemoveWhiteZones()
    {
        // This counts zones that are already hidden, so it can stay true after RemoveWhiteZones
        // has run.
        return GameManager.Instance.whiteZones.Length > 0;
    }
    public void RemoveWhiteZones()
    {
        foreach (var zone in GameManager.Instance.whiteZones)
        {
            // The zones are deactivated rather than destroyed, which lets DisableAllPowerups turn
            // them back on.
            zone.gameObject.SetActive(false);
        }
    }

    public void UpdateAmountTexts()
    {
        // The count of 5 is fixed, so amountTexts needs at least five entries, ordered by powerup
        // id.
        for (int i = 0; i < 5; i++)
        {
            amountTexts[i].text = PlayerData.Instance.GetPowerupAmount(i).ToString();
        }
    }
    public void DisableAllPowerups()
    {
        active_MoveBall = false;
        active_PowerShot = false;

        // The loop is bounded by the level's potTypes length but indexes pots, so pots must be at
        // least that long.
        for (int i = 0; i < GameManager.Instance.currentLevel.potTypes.Length; ++i)
        {
            GameManager.Instance.pots[i].ResetType();
        }
        foreach (var zone in GameManager.Instance.whiteZones)
        {
            zone.gameObject.SetActive(true);
        }
        GameManager.Instance.ToggleMoveBallPowerupGraphic(false);
        Instance.UpdateAmountTexts();
    }
}
