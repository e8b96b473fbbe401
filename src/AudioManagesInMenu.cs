/*
 * Plays the button clip once on the canvas AudioSource whenever a LEVEL_BUTTON_CLICKED message
 * arrives, subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManagesInMenu : MonoBehaviour
{
    public AudioSource audioSourceOnCanvas;
    public AudioClip buttonClip;

    private void Start()
    {
        Messenger.AddListener("LEVEL_BUTTON_CLICKED", LevelButtonClicked);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("LEVEL_BUTTON_CLICKED", LevelButtonClicked);
    }
    private void LevelButtonClicked()
    {
        PlaySoundOneShot(buttonClip, audioSourceOnCanvas);
    }

    private void PlaySoundOneShot(AudioClip clip, AudioSource source)
    {
        // PlayOneShot lets rapid clicks overlap without replacing the source's own clip.
        source.loop = false;
        source.PlayOneShot(clip);
    }
}
