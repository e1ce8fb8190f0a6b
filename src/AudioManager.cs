/*
 * Plays sound clips either through one shared audio source or through new copies of a prefab
 * source placed at a transform or a world point. Awake publishes the instance in Global, and other
 * code reaches these methods through that field.
 */
using UnityEngine;


public class AudioManager : MonoBehaviour 
{
    public static AudioManager Global;

    public AudioSource MainAudioSource;
    public AudioSource AudioSourcePrefab;

    public AudioClip ButtonEnterSound;
    public AudioClip ButtonClickSound;


    void Awake()
    {
        Global = this;
    }


    public void Play(AudioClip Audio, float Volume = 1)
    {
        MainAudioSource.PlayOneShot(Audio, Volume);
    }


    /// <summary>
    /// Parents the new source under ParentTo and zeroes its local offset, so the sound plays at
    /// that object and moves with it.
    /// </summary>
    public void PlayInPos(AudioClip Audio, Transform ParentTo, float Volume = 1)
    {
        AudioSource Instance =
            Instantiate(AudioSourcePrefab);

        Instance.transform.parent = ParentTo;
        Instance.transform.localPosition = Vector3.zero;

        Instance.clip = Audio;
        Instance.volume = Volume;

        Instance.Play();
    }


    /// <summary>
    /// Unlike PlayInPos, the copy is left unparented at a fixed world position.
    /// </summary>
    public void PlayInPosition(AudioClip Audio, Vector3 Position, float Volume = 1)
    {
        AudioSource Instance =
            Instantiate(AudioSourcePrefab);

        Instance.transform.position = Position;

        Instance.clip   = Audio;
        Instance.volume = Volume;

        Instance.Play();
    }


    public void PlayButtonEnter()
    {
        Play(ButtonEnterSound, 1);
    }

    public void PlayButtonClick()
    {
        Play(ButtonClickSound, 1);
    }
}
