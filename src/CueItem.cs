/*
 * Shows one cue row in the shop. UpdateValues copies the assigned CueData's name and sprite into
 * the UI and shows force and aim as fractions of 10. Locking shows an overlay and blocks
 * interaction. A select request reaches CueShop only while the row is unlocked.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CueItem : MonoBehaviour
{
    [HideInInspector] public CueData data;

    [Header("References")]
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private Image cueImage;
    [SerializeField] private Image forceFill;
    [SerializeField] private Image aimFill;
    [SerializeField] public GameObject selectedHighlight;
    [SerializeField] public GameObject lockedOverlay;
    private CanvasGroup CG;

    private void Awake()
    {
        // SetLocked needs a CanvasGroup on this object; without one CG stays null and SetLocked
        // throws.
        CG = GetComponent<CanvasGroup>();
    }

    public void SetLocked(bool locked)
    {
        lockedOverlay.SetActive(locked);
        CG.interactable = !locked;
    }

    public void UpdateValues()
    {
        nameText.text = data.name;
        cueImage.sprite = data.sprite;
        // A force of 7 fills 0.7. Image clamps the fill to 0 to 1, so values above 10 show as
        // full.
        forceFill.fillAmount = data.force / 10f;
        aimFill.fillAmount = data.aim / 10f;
    }

    public void HandleSelect()
    {
        if (lockedOverlay.activeSelf) return; // could only select unlocked cues
        CueShop.Instance.SelectCue(this);
    }
}
