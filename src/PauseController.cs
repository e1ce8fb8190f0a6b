/*
 * Holds the shared pause state. The Pause key flips it and broadcasts it to every peer, the server
 * sends it to each newly connected client, and SetPauseTo applies it to time scale, audio and the
 * pause label.
 */
using UnityEngine;

public class PauseController : MonoBehaviour {

    public static PauseController Global;

    public bool GamePaused;
    public bool GamePausedDueConnection;
    public GameObject PauseLabel;

    // Use this for initialization
    void Awake () {
        Global = this;
	}
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetKeyDown(KeyCode.Pause))
        {
            SwitchPause();
        }
	}

    public void SwitchPause ()
    {
        GamePaused = !GamePaused;

        // RPCMode.All also runs SetPauseTo locally, which stores the same value again and applies
        // it.
        GetComponent<NetworkView>().RPC("SetPauseTo", RPCMode.All, GamePaused);
    }

    public void SetPauseStateFor (NetworkPlayer networkPlayer)
    {
        if (!Network.isServer)
        {
            DebugCore.DebugLogErrorOnlyForServer();
            return;
        }
        //Send pause state to new connected player
        GetComponent<NetworkView>().RPC("SetPauseTo", networkPlayer, GamePaused);
    }

    [RPC]
    public void SetPauseTo (bool NewState)
    {
        GamePaused = NewState;

        if (GamePaused)
        {
            Time.timeScale = 0;
        }
        else
        {
            // With fixedDeltaTime 0.04 the time scale becomes 2; with 0.02 it becomes 1.
            Time.timeScale = Time.fixedDeltaTime / 0.02f; // the factor that TimeControl.SetTimeScale set with the physics step
        }

        AudioListener.pause = GamePaused;
        PauseLabel.SetActive(GamePaused);

        Debug.Log("Pause set to: " + NewState);
    }
}
