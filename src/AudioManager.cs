/*
 * Plays 2D clips through a pool of AudioSources kept as children of audioSources2D. It reuses any
 * source that is idle and instantiates vacantAudioPrefab under the pool when all are busy.
 * Initialize must run before any play call, because it fills the pool array, starts the looping
 * city ambience and subscribes the button sound to five click messages; OnDestroy unsubscribes
 * them. The array is rebuilt after each play and before each stop so that new sources are
 * included.
 */
using UnityEngine;
public class AudioManager : MonoBehaviour, IManager
{
    public AudioClip winMusic;
    public AudioClip failMusic;
    public AudioClip citySound;
    public AudioClip buttonSound;

    public GameObject audioSources2D;
    public GameObject vacantAudioPrefab;

    private AudioSource[] audioSources2DList;

    public void Initialize()
    {
        RefreshAudioSources();
        PlayCitySound();
        ApllyListeningEvents();
    }
    private void OnDestroy()
    {
        RevertListeningEvents();
    }

    private void ApllyListeningEvents()
    {
        Messenger.AddListener("CAMERA_CLICKED", PlayButtonSound);
        Messenger.AddListener("MENU_CLICKED", PlayButtonSound);
        Messenger.AddListener("PAUSE_CLICKED", PlayButtonSound);
        Messenger.AddListener("PLAY_CLICKED", PlayButtonSound);
        Messenger.AddListener("RESTAR_CLICKED", PlayButtonSound);

    }

    private void RevertListeningEvents()
    {
        Messenger.RemoveListener("CAMERA_CLICKED", PlayButtonSound);
        Messenger.RemoveListener("MENU_CLICKED", PlayButtonSound);
        Messenger.RemoveListener("PAUSE_CLICKED", PlayButtonSound);
        Messenger.RemoveListener("PLAY_CLICKED", PlayButtonSound);
        Messenger.RemoveListener("RESTAR_CLICKED", PlayButtonSound);
    }
    private void RefreshAudioSources()
    {
        // Rebuilds the array from the current children, adding an AudioSource to any child without
        // one and setting spatialBlend to 0 so every source plays as 2D.
        int length = audioSources2D.transform.childCount;
        audioSources2DList = new AudioSource[length];
        for (int i = 0; i < length; i++)
        {
            GameObject go = audioSources2D.transform.GetChild(i).gameObject;
            AudioSource au = go.GetComponent<AudioSource>();
            audioSources2DList[i] = au == null ?
                                go.AddComponent<AudioSource>() :
                                au;
            audioSources2DList[i].spatialBlend = 0;
        }
    }


    public void PLayWinMusic()
    {
        PlayMusic(winMusic, false, 1);
    }

    public void PlayButtonSound()
    {
        PlayMusic(buttonSound, false, 1);
    }
    public void PlayCitySound()
    {
        PlayMusic(citySound, true, 0.7f);

    }
    public void PlayFailMusic()
    {
        PlayMusic(failMusic, false, 0.7f);
    }


    /// <summary>
    /// Takes an idle source or grows the pool, then configures and starts it; a looping source
    /// stays busy until stopped, so each looping call holds one source.
    /// </summary>
    private void PlayMusic(AudioClip audioClip, bool enableLoop, float volume)
    {
        AudioSource vacant = TakeVacantAudioSource();
        if (vacant == null)
        {
            vacant = CreateNew();
        }
        vacant.clip = audioClip;
        vacant.loop = enableLoop;
        vacant.volume = volume;
        vacant.Play();
        // Re-read so that a source just made by CreateNew is found by later lookups.
        RefreshAudioSources();
    }

    private void StopMusic(AudioClip audioClip)
    {
        RefreshAudioSources();
        foreach (var audioSource in audioSources2DList)
        {
            if (audioSource.clip == audioClip)
                audioSource.Stop();
        }
    }

    public void StopAllMusic()
    {
        RefreshAudioSources();
        foreach (var audioSource in audioSources2DList)
        {
            audioSource.Stop();
        }
    }

    /// <summary>
    /// Returns the first idle source in child order, or null when every one is playing.
    /// </summary>
    private AudioSource TakeVacantAudioSource()
    {
        foreach (var audioSource in audioSources2DList)
        {
            if (audioSource.isPlaying == false)
                return audioSource;
        }
        return null;
    }

    private AudioSource CreateNew()
    {
        // The prefab must already carry an AudioSource, since this path adds none.
        GameObject go = Instantiate(vacantAudioPrefab, Vector3.zero, Quaternion.identity);
        go.transform.SetParent(audioSources2D.transform);
        return go.GetComponent<AudioSource>();
    }

}
