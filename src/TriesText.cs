/*
 * Stores the clamped tries count on GameManager, and each frame eases this element's anchored Y
 * toward that count times 59.28; force snaps it there at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TriesText : MonoBehaviour
{
    private RectTransform rectTransform;
    [SerializeField] Animation flashAnimation;

    void Awake() {
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetTriesLeft(int tries, bool force = false, bool flash = false) {
        // Negative counts become 0, so the target height never drops below zero.
        if (tries < 0) tries = 0;
        GameManager.Instance.triesLeft = tries;
        if (force) {
            VectorExtensions.SetAnchoredY(rectTransform, tries * 59.28f);
        }
        if (flash) flashAnimation.Play();
    }
    void Update() {
        // Covers a frame-rate-scaled fraction of the remaining gap, slowing near the target.
        VectorExtensions.SetAnchoredY(rectTransform, Mathf.Lerp(rectTransform.anchoredPosition.y, GameManager.Instance.triesLeft * 59.28f, Time.deltaTime * 5.0f));
    }
}
