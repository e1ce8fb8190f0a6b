/*
 * Shows one server row with its name, "current / max" players and ping. A click copies its name,
 * IP and port into the ServerListGUI singleton and shows that list's Join button.
 */
using UnityEngine;
using Steamworks;

public class ServerListItemGUI : MonoBehaviour
{
    public UnityEngine.UI.Text TextName;
    public UnityEngine.UI.Text TextUsers;
    public UnityEngine.UI.Text TextPing;

    public string Name;
    public int CurrentPlayers;
    public int MaxPlayers;
    public int Ping;
    public string IP;
    public int Port;

    public void Click()
    {
        Debug.Log("Selected server: " + IP + " : " + Port);

        ServerListGUI.Global.SelectedServerName = Name;
        ServerListGUI.Global.SelectedIP = IP;
        ServerListGUI.Global.SelectedPort = Port;

        ServerListGUI.Global.JoinButton.SetActive(true);
    }

    public void UpdateTextLabels()
    {
        TextName.text = Name;
        TextUsers.text = CurrentPlayers + " / " + MaxPlayers;
        TextPing.text = Ping.ToString();
    }
}
