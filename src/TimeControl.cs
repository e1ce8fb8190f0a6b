/*
 * Lets the server change the shared game speed. The bracket keys or the buttons step through
 * TimeFactors, and each change goes out as a SetTimeScale RPC to every peer. Each peer applies the
 * scale, scales the physics step, updates the label, and lifts a pause when the scale is non-zero.
 * Other peers only receive changes, and their buttons are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeControl : MonoBehaviour
{
    public int DefaultIndex;
    public int SelectedIndex;
    public float[] TimeFactors;
    public float TimeSlowDownFactor;
    public GameObject Buttons;
    public Text MultiplierText;

    // Update is called once per frame
    void Update()
    {
        //Update the time slowdown factor each frame, for slowing Forces down.
        TimeSlowDownFactor = Time.deltaTime / Time.unscaledDeltaTime;

        // Keys are read only on the server, so speed changes start from it alone.
        if (Network.isServer)
        {
            if (Input.GetKeyDown(KeyCode.RightBracket))
            {
                Increase();
            }
            if (Input.GetKeyDown(KeyCode.LeftBracket))
            {
                Decrease();
            }
            if (Input.GetKeyDown(KeyCode.Backslash))
            {
                Reset();
            }
        }

        
        if (Buttons.activeSelf != Network.isServer)
            Buttons.SetActive(Network.isServer);
    }

    public void Increase()
    {
        // The index stays within TimeFactors; at the last entry a press does nothing and no RPC is
        // sent.
        if (SelectedIndex < (TimeFactors.Length - 1))
        {
            SelectedIndex++;
            GetComponent<NetworkView>().RPC("SetTimeScale", RPCMode.All, TimeFactors[SelectedIndex]);
        }
    }

    public void Decrease()
    {
        if (SelectedIndex > 0)
        {
            SelectedIndex--;
            GetComponent<NetworkView>().RPC("SetTimeScale", RPCMode.All, TimeFactors[SelectedIndex]);
        }
    }

    public void Reset()
    {
        SelectedIndex = DefaultIndex;
        GetComponent<NetworkView>().RPC("SetTimeScale", RPCMode.All, TimeFactors[SelectedIndex]);
    }

    [RPC]
    void SetTimeScale(float NewValue)
    {
        Time.timeScale = NewValue;
        // Scaling the 0.02 base step keeps the number of physics steps per game second fixed: at
        // x2 the step becomes 0.04.
        Time.fixedDeltaTime = 0.02f * NewValue;
        MultiplierText.text = "x" + NewValue;
        // Any non-zero scale also clears an active pause, so speeding up resumes play.
        if (NewValue != 0.0f)
        {
            if (PauseController.Global.GamePaused)
            {
                PauseController.Global.SwitchPause();
            }
        }

        Debug.Log("Time scale set to: " + NewValue);
    }
}
