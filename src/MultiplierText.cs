/*
 * Shows the score multiplier as text such as "3x". A value above the stored one is kept and plays
 * a flash animation, which writes the text through Event_UpdateText. An equal or lower value is
 * written at once without changing the stored value. The multiplier object is hidden in level 0.
 */
using UnityEngine;
using TMPro;

public class MultiplierText : MonoBehaviour
{
    private TextMeshPro text;
    private Animation anim;
    public GameObject multiplierObj;

    public static MultiplierText Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
        text = GetComponent<TextMeshPro>();
        anim = GetComponent<Animation>();
    }

    void Start()
    {
        if (GameManager.Instance.currentLevelIndex == 0) multiplierObj.SetActive(false);
    }

    /// <summary>
    /// Starts at 1 and only grows, so after a drop in the shown text, only values above the old
    /// peak animate again.
    /// </summary>
    int multiplier = 1;
    public void SetMultiplier(int mult, bool longAnim = false)
    {
        if (mult > multiplier)
        {
            multiplier = mult;
            if (longAnim) anim.Play("MultiplierFlashLong0");
            else anim.Play("MultiplierFlash");
        }
        else text.text = mult + "x";
    }

    private void Event_UpdateText()
    {
        text.text = multiplier + "x";
    }

    public void ResumeAnimation()
    {
        anim.Play("MultiplierFlashLong1");
    }

}
