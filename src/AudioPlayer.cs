/*
 * Plays clips requested by animation events. It uses the serialized or sibling AudioSource,
 * falling back to AudioManager's shared sound source.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;


    void Awake()
    {
        if (audioSource == null) audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        
    }

    void Event_PlayAudio(AnimationEvent animationEvent)
    {
        if(audioSource == null)
        {
            audioSource = AudioManager.Instance.source_sound;
        }
        // The event's object must be an AudioClip, or the cast throws. A null clip makes PlaySound
        // play the source's own clip.
        audioSource.PlaySound((AudioClip)animationEvent.objectReferenceParameter);
    }

}
