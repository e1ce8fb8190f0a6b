/*
 * Shows one player's name and ping from NetworkPlayerList, with the ping text coloured from green
 * to red.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLinePanel : MonoBehaviour 
{
  public int AssignedPlayer;
  public Text NameLabel;
  public Text PingLabel;
  
  public Color ColorGreen;
  public Color ColorRed;
  
  public void Update()
  {
    NameLabel.text = NetworkPlayerList.Global.PlayerNames[AssignedPlayer];
    
    int Ping = NetworkPlayerList.Global.PlayerPing[AssignedPlayer];
    
    // A ping of -1 is shown as "0 ms" in green.
    if(Ping == -1)
    {
      PingLabel.text = "0 ms";
      PingLabel.color = ColorGreen;
      return;
    }

    PingLabel.text = Ping.ToString() + " ms";
    
    // The colour is scaled by ping over 300. For example, 150 ms is halfway, and 300 ms or more is
    // fully red because Lerp clamps.
    PingLabel.color = Color.Lerp(ColorGreen, ColorRed, Ping / 300f);
  }
}
