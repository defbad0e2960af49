/*
 * Shows the rate of the last frame only, truncated to an integer: 0.016 s gives 62 FPS. Unscaled
 * time keeps pauses from affecting it.
 */
using UnityEngine;
using TMPro;

public class FPSMeter : MonoBehaviour
{
    public int avgFrameRate;
    public TextMeshProUGUI display_Text;

    private void Awake()
    {
        display_Text = GetComponent<TextMeshProUGUI>();
    }

    public void Update()
    {
        avgFrameRate = (int)(1f / Time.unscaledDeltaTime);
        display_Text.text = avgFrameRate.ToString() + " FPS";
    }
}
