/*
 * Plays the first track at start; once the game begins, it plays a random later track whenever a
 * real-time countdown ends, leaving DelayBetweenTracks seconds between tracks.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

    public static MusicManager Global;
    public AudioSource MusicPlayer;

    public AudioClip[] MusicTracks;

    float TimeToNextTrack;
    public float DelayBetweenTracks = 60;

    void Awake()
    {
        Global = this;
    }

    // Use this for initialization
    void Start () {
        AudioListener.volume = 0;
        MusicPlayer.clip = MusicTracks[0];
        MusicPlayer.Play();
	}
	
	// Update is called once per frame
	void Update () {

        if (GameManager.Global.GameStarted)
        {
            if (Time.timeScale > 0)
            {
                // Dividing by timeScale turns scaled time into real seconds, so 0.04 at scale 2
                // counts as 0.02; while paused (scale 0) the countdown stops.
                TimeToNextTrack -= Time.deltaTime / Time.timeScale;
            }

            if (TimeToNextTrack <= 0)
            {
                PlayRandomTrack();
            }
        }
	}

    public void PlayRandomTrack ()
    {
        // The integer overload excludes its upper bound, so picks run from 1 to Length-1 and track
        // 0 plays only from Start.
        int ClipID = Random.Range(1, MusicTracks.Length);
        MusicPlayer.clip = MusicTracks[ClipID];
        MusicPlayer.Play();
        MusicPlayer.loop = false;

        TimeToNextTrack = MusicTracks[ClipID].length + DelayBetweenTracks;
    }
}
