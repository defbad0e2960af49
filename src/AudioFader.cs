/*
 * Eases an AudioSource's volume toward a target volume. The target starts at the source's starting
 * volume, or at 0.3 when fadeOnAwake is set, and Fade replaces it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class AudioFader : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    private float targetVolume;
    [SerializeField] private bool fadeOnAwake;

    private void Awake()
    {
        targetVolume = audioSource.volume;
        if (fadeOnAwake)
        {
            Fade(0.3f);
        }
    }

    public void Fade(float target)
    {
        targetVolume = target;
    }


    void Start()
    {

    }


    private void Update()
    {
        if (audioSource.volume != targetVolume)
        {
            // Each frame it covers deltaTime × 3 of the remaining gap; at 60 fps that is 5%. Once
            // deltaTime reaches a third of a second, Lerp clamps the fraction and it jumps
            // straight to the target.
            audioSource.volume = Mathf.Lerp(audioSource.volume, targetVolume, Time.deltaTime * 3);
        }
    }

}
