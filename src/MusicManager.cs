/*
 * Plays one looping background track at low volume from a single object that survives scene loads,
 * and lets callers stop, restart or change the volume of that track.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

    public static MusicManager instance;
    public AudioClip worldMapMusic;
    private AudioSource audioSource;
    private bool soundsOn = true;

    private void Awake()
    {
        MakeSingleton();
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = worldMapMusic;
        audioSource.loop = true;
        audioSource.volume = 0.105f;

        audioSource.Play();
    }
    public void SoundSwitch()
    {
        // Stop rewinds the AudioSource, so switching sound back on restarts the track from its
        // beginning.
        if (soundsOn)
        {
            soundsOn = false;
            audioSource.Stop();
        }
        else
        {
            soundsOn = true;
            audioSource.Play();
        }
    }
    public void ChangeVolume(float newValue)
    {
        audioSource.volume = newValue;
    }
    /// <summary>
    /// The first instance keeps its object across scene loads, and any later copy destroys its own
    /// object, so only one track keeps playing.
    /// </summary>
    void MakeSingleton()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }


}
