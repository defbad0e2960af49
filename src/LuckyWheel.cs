using System;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class LuckyWheel : Window
{
    public static LuckyWheel Instance { get; private set; }

    [Header("References")]
    [SerializeField] private TextMeshProUGUI nextSpinText;

    [Header("Settings")]
    [SerializeField] private int hoursBetweenSpins = 24;

    private DateTime nextSpin;

    private void Awake()
    {
        // Set before base.Awake so the instance exists when the base setup runs.
        Instance = this;
        base.Awake();
        ResetNextSpin();
    }

    /// <summary>
    /// Stored as text, the same way PlayerData stores QuestExpireTime. With nothing saved the spin is
    /// due now.
    /// </summary>
    public static DateTime LoadNextSpin()
    {
        return DateTime.Parse(PlayerPrefs.GetString("NextSpin", DateTime.Now.ToString()));
    }

    public static void SaveNextSpin(DateTime nextSpin)
    {
        PlayerPrefs.SetString("NextSpin", nextSpin.ToString());
    }

    public void ResetNextSpin()
    {
        nextSpin = LoadNextSpin();
        UpdateText();
    }

    /// <summary>
    /// The spin button. Refused until the next spin is due; otherwise one power-up, numbered in
    /// PrizeWindow's item order, gets one more in stock and the prize window shows it.
    /// </summary>
    public void Spin()
    {
        if (LoadNextSpin() > DateTime.Now) return;

        int prize = Random.Range(0, 5);
        PlayerData.Instance.SetPowerupAmount(prize, PlayerData.Instance.GetPowerupAmount(prize) + 1);
        SaveNextSpin(DateTime.Now.AddHours(hoursBetweenSpins));
        ResetNextSpin();

        PrizeWindow.Instance.SetItemType(prize);
        PrizeWindow.Instance.Show();
    }

    private void UpdateText()
    {
        var delta = nextSpin - DateTime.Now;
        if (delta < TimeSpan.Zero) delta = TimeSpan.Zero;
        nextSpinText.text = ((int)delta.TotalHours).ToString().PadLeft(2, '0') + ":" + delta.Minutes.ToString().PadLeft(2, '0') + ":" + delta.Seconds.ToString().PadLeft(2, '0');
    }

    void Update()
    {
        UpdateText();
    }
}
