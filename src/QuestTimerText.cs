/*
 * Shows a countdown to the quest expiry as zero-padded hours, minutes and seconds in monospaced
 * TextMeshPro text, redrawn every frame. The expiry time is re-read on enable and whenever
 * PlayerData raises OnQuestsExpired.
 */
using System;
using TMPro;
using UnityEngine;

public class QuestTimerText : MonoBehaviour
{
    private TextMeshProUGUI text;
    private DateTime expireTime;

    private void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    private void OnEnable()
    {
        PlayerData.OnQuestsExpired += ResetExpireTime;
        ResetExpireTime();
    }
    private void OnDisable()
    {
        PlayerData.OnQuestsExpired -= ResetExpireTime;
    }

    private void ResetExpireTime()
    {
        expireTime = PlayerData.Instance.QuestExpireTime;
        UpdateText();
    }

    private void UpdateText()
    {
        var delta = expireTime - DateTime.Now;
        // TimeSpan.Hours drops whole days, and after expiry the parts turn negative.
        text.text = "<mspace=17>" + delta.Hours.ToString().PadLeft(2, '0') + ":" + delta.Minutes.ToString().PadLeft(2, '0') + ":" + delta.Seconds.ToString().PadLeft(2, '0');
    }

    void Update()
    {
        UpdateText();
    }
}
