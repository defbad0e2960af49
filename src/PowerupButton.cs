/*
 * Shows the Image's starting sprite while the Button is interactable and the inactive sprite
 * otherwise, checking each frame and swapping only on change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupButton : MonoBehaviour {
    private Sprite activeImage;
    [SerializeField] private Sprite inactiveImage;

    private Button button;
    private Image image;

    private bool active = true;

    private void Awake() {
        button = GetComponent<Button>();

        image = GetComponent<Image>();
        // Captured before ResetUI runs, which could overwrite it with the inactive sprite.
        activeImage = image.sprite;

        ResetUI();
    }

    private void Update() {
        if (active != button.interactable) {
            ResetUI();
        }
    }

    private void ResetUI() {
        image.sprite = button.interactable ? activeImage : inactiveImage;
        active = button.interactable;
    }

}
