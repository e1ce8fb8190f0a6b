/*
 * Shows the player list while Tab is held, with one PlayerLinePanel for each player index in
 * NetworkPlayerList.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayersListPanel : MonoBehaviour 
{
  public PlayerLinePanel PlayerLinePrefab;
  public List<PlayerLinePanel> CreatedPlayerLines;
  public Transform ContentGroup;
   
  public GameObject Root;
  
  void Update()
  {
    // The panel is visible only while Tab is held down.
    Root.SetActive(Input.GetKey(KeyCode.Tab));
    
    // The lines are rebuilt only on the frame Tab is pressed, so the number of lines stays fixed
    // until the next press.
    if(Input.GetKeyDown(KeyCode.Tab))
    {
      Regenerate();
    }
  }
  
  public void Regenerate()
  {
    foreach(PlayerLinePanel Current in CreatedPlayerLines)
    {
      Destroy(Current.gameObject);
    }
    
    CreatedPlayerLines = new List<PlayerLinePanel>();
    
    for(int i = 0; i < NetworkPlayerList.Global.Players.Count; i++)
    {
      PlayerLinePanel NewPlayerLine = Instantiate(PlayerLinePrefab);
      
      NewPlayerLine.transform.SetParent(ContentGroup, false);
      
      // The line reads this index from NetworkPlayerList's parallel lists.
      NewPlayerLine.AssignedPlayer = i;
      
      // Filling the line right away means it shows correct text before its own first Update.
      NewPlayerLine.Update();
      
      CreatedPlayerLines.Add(NewPlayerLine);
    }
  }
}
