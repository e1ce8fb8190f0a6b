/*
 * Runs the in-game chat. A key opens the input line, Return sends the text as an RPC to every
 * peer, and each peer formats the message and adds it to a log label. The chat window stays
 * visible while the input is open, or for ShowDelayValue seconds after the last message arrives.
 * Before display, incoming text has angle brackets and slashes removed when they touch other
 * characters. Senders are told apart by the SteamID that travels with each message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Chat : MonoBehaviour
{
  public static Chat Global;
  public String UserName = string.Empty;
  /// <summary>
  /// Seconds the log stays visible after a message. Each arriving message copies this value into
  /// ShowDelayTimer.
  /// </summary>
  public float ShowDelayValue = 6;
  
  /// <summary>
  /// Last visibility applied to ChatWindow, so SetActive is called only when the visibility
  /// changes.
  /// </summary>
  private bool PrevContentBlockActive = false;
  public bool ContentBlockActive;
  public bool InputBlockActive;
  
  [Header("UI Links")]
  public GameObject ChatWindow;
  public GameObject InputLabel;
  public InputField ChatInputField;
  public Text ChatLogLabel;

  [Header("Settings")]
  public Scrollbar ChatScroll;
  public float ShowDelayTimer;
  
  
  [Header("Colors")]
  public Color ColorTimeStamp;
  public Color ColorUserName;
  public Color ColorDevPrefix;
  public Color ColorPritebexUserName;
  
  void Awake()
  {
    Global = this;
  }
  

  void Update()
  {
    // The key bound to the name "Chat" is looked up every frame, so a changed binding takes effect
    // at once.
    KeyCode ChatKey = InputEditor.Global.GetKeyCodeByName("Chat");
  
    //Start chatting
    if(Input.GetKeyUp(ChatKey) && !InputBlockActive)
    {
      SwitchInputBlock();
      
      ChatInputField.Select();
      ChatInputField.ActivateInputField();
      
      Debug.Log("Chat: Open");
      // Returns early, so the timer is not counted down on the frame the input opens.
      return;
    }
    else if(Input.GetKeyUp(KeyCode.Return) && InputBlockActive && !GameGUI.Global.shipNameChanger.gameObject.activeSelf)
    {
      // Empty input just closes the input line without sending.
      if(ChatInputField.text != string.Empty)
      {
        SendInputField();
      }
      
      SwitchInputBlock();
      
      Debug.Log("Chat: Send message");
      return;
    }
    
    
    // The window hides only when the timer has run out and no input is open. With the default of
    // 6, the log disappears 6 seconds after the last message.
    if(ShowDelayTimer <= 0 && !InputBlockActive)
    {
      ContentBlockActive = false;
    }
    else
    {
      ContentBlockActive = true;
    }
    
    
    if(PrevContentBlockActive != ContentBlockActive)
    {
      ChatWindow.SetActive(ContentBlockActive);
    }
    
    PrevContentBlockActive = ContentBlockActive;
    
    ShowDelayTimer -= Time.deltaTime;
  }
  
  //
  //  METHODS
  //
  public void SwitchInputBlock()
  {
    InputBlockActive = !InputBlockActive;
    
    InputLabel.SetActive(InputBlockActive);
    
    if(InputBlockActive)
    {
      ChatWindow.SetActive(true);
      ContentBlockActive = true; 
    }
    
    
  }

  public void SendInputField()
  {
    WriteMessage(ChatInputField.text);
  }
  
  /// <summary>
  /// Sends to every peer, this one included, through the "Send" RPC. With WithoutName, the name and
  /// SteamID go out empty, so the text shows with no sender.
  /// </summary>
  public void WriteMessage(string Text, bool WithoutName = false)
  {
    if(WithoutName)
    {
      GetComponent<NetworkView>().RPC("Send", RPCMode.All, Text, string.Empty, string.Empty);
    }
    else
    {
      GetComponent<NetworkView>().RPC("Send", RPCMode.All, Text, UserName + " ", SteamGlobal.Global.SteamID);
    }
    
    
    // Clears the field and focuses it again, so the user can type the next message right away.
    ChatInputField.text = string.Empty;
    
    ChatInputField.Select();
    ChatInputField.ActivateInputField();
  }
  
  [RPC]
  void Send(string IncomingText, string SenderUsername, string SteamID)
  {
    string TimeStamp = string.Empty;
    

    
    if(GameSettings.Global.controlElements.ShowTime.isOn)
    {
      TimeStamp = string.Empty + Utility.GetTime() + " ";
    }
    

    string SecureString = string.Empty;
    
    // A '<', '>' or '/' is kept only if every neighbour that exists is a space. For example, "a <
    // b" keeps the '<', while "<b>" becomes "b".
    for(int i = 0; i < IncomingText.Length; i++)
    {
      bool UsingCheck = false;
      
      if(IncomingText[i] == '<' || IncomingText[i] == '>' || IncomingText[i] == '/')
      {
        if(i + 1 < IncomingText.Length && IncomingText[i + 1] != ' ')
        {
          UsingCheck = true;
        }
        
        if(i - 1 >= 0 && IncomingText[i - 1] != ' ')
        {
          UsingCheck = true;
        }
      }
      
      if(UsingCheck)
      {
        continue;
      }
      
      SecureString = SecureString + IncomingText[i];
    }
    
    IncomingText = SecureString;
    

    
    Debug.Log("SenderUsername: " + SenderUsername);
    
    // The sender name is made bold, and UserName already carries a trailing space from
    // WriteMessage.
    string ReadyToSendText = "\n" + 
     Utility.PaintText(TimeStamp, ColorTimeStamp) +
     "<b>" + Utility.PaintText(SenderUsername, ColorUserName) + "</b>"+ IncomingText;
     
    // These three SteamIDs get a coloured "Dev" prefix before the name.
    if(SteamID == "76561190000000001" || SteamID == "76561190000000002" || SteamID == "76561190000000003")
    {
      ReadyToSendText = "\n" + 
       Utility.PaintText(TimeStamp, ColorTimeStamp) +
       "<b>" + Utility.PaintText("Dev", ColorDevPrefix) + " " + Utility.PaintText(SenderUsername, ColorUserName) + "</b>"+ IncomingText;
    }
    
    // This SteamID keeps the normal layout but uses the ColorPritebexUserName colour for its name.
    if(SteamID == "76561190000000004")
    {
      ReadyToSendText = "\n" + 
       Utility.PaintText(TimeStamp, ColorTimeStamp) +
       "<b>" + Utility.PaintText(SenderUsername, ColorPritebexUserName) + "</b>"+ IncomingText;
    }
    
    
    
    // Keeps the label under about 16000 characters by dropping the older half of the log. For
    // example, a log of 15990 characters plus a 20-character line is over the limit, so only the
    // last 7995 characters are kept before the new line is added.
    if(ChatLogLabel.text.Length + ReadyToSendText.Length > 16000)
    {
      ChatLogLabel.text = ChatLogLabel.text.Substring(ChatLogLabel.text.Length / 2);
    }
    
    ChatLogLabel.text = ChatLogLabel.text + ReadyToSendText;
    
    FileBrowser.SaveChatLog(ReadyToSendText);
    
    ShowDelayTimer = ShowDelayValue;
  }
}
