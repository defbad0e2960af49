/*
 * Fits the orthographic camera so 14.5 world units span the screen width, and keeps the screen
 * awake.
 */
using UnityEngine;
using TMPro;
public class CameraAdjustSize : MonoBehaviour
{
    float widthToBeSeen = 14.5f;

    private void Start()
    {
        Camera.main.orthographicSize = widthToBeSeen * Screen.height / Screen.width * 0.5f;
        Screen.sleepTimeout = -1;
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
    }
}
