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
        float current = 0;
        // This shows the rate for a single frame with no averaging, so the value jumps about.
        current = (int)(1f / Time.unscaledDeltaTime);
        avgFrameRate = (int)current;
        display_Text.text = avgFrameRate.ToString() + " FPS";
    }
}
