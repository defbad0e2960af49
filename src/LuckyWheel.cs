using System;
using TMPro;
using UnityEngine;

public class LuckyWheel : Window
{
    public static LuckyWheel Instance { get; private set; }

    [Header("References")]
    [SerializeField] private TextMeshProUGUI nextSpinText;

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
        var delta = LoadNextSpin() - DateTime.Now;
        if (delta < TimeSpan.Zero) delta = TimeSpan.Zero;
        nextSpinText.text = ((int)delta.TotalHours).ToString().PadLeft(2, '0') + ":" + delta.Minutes.ToString().PadLeft(2, '0') + ":" + delta.Seconds.ToString().PadLeft(2, '0');
    }
}
