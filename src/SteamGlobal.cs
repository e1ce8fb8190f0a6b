/*
 * Shows the local Steam user's name, level and avatar, a row for each friend running this same
 * app, and the current player count. Start fills the profile fields, builds the friend rows and
 * sends the first player-count request. Update then calls FriendsCheck every five seconds; it
 * recounts friends in this app, rebuilds the rows when that count differs and requests the player
 * count again. Replies arrive later through the CallResult created in OnEnable, and Awake
 * publishes the instance in a static field.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class SteamGlobal : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other scripts can reach this instance; if several instances exist, the last
	/// one to wake overwrites it.
	/// </summary>
	public static SteamGlobal Global;
	public Text NickNameText;
	public Text LevelText;
	public string NickName;
	public string SteamID;
	public string NameSufix;
	public Image SteamAvatart;
	/// <summary>
	/// Seconds left before the next FriendsCheck; reset to 5 each time it fires.
	/// </summary>
	public float Timer;
	public Text PlayersNow;
	
	public int FriendsPlayNow;
	/// <summary>
	/// Count the current rows were built for; starts at 0, so the first check rebuilds if any
	/// friend is in this app.
	/// </summary>
	public int FriendsPlayOld;
	public Text FriendsCount;
	
	public GameObject FriendsMenu;
	public Transform FriendsRoot;
	public Transform TextPrefab;
	
	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
	/// <summary>
	/// Receives the asynchronous reply to GetNumberOfCurrentPlayers once a call handle is bound
	/// with Set.
	/// </summary>
	private CallResult<NumberOfCurrentPlayers_t> m_NumberOfCurrentPlayers = null;
	
	public void Awake()
	{
		Global = this;
	}
	
	private void OnEnable()
	{
		if (SteamManager.Initialized)
		{
			// The handlers are only created when SteamManager reports initialization.
			m_NumberOfCurrentPlayers = CallResult<NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayers);
			m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
		}
	}
	
	private void OnNumberOfCurrentPlayers(NumberOfCurrentPlayers_t pCallback, bool bIOFailure) {
		// m_bSuccess must be 1 and bIOFailure false; otherwise the label keeps its previous text.
		if (pCallback.m_bSuccess != 1 || bIOFailure)
		{
			Debug.Log("There was an error retrieving the NumberOfCurrentPlayers.");
			return;
		}
		
		PlayersNow.text = "Playing now: " + pCallback.m_cPlayers;
	}
	
	private void FriendsList()
	{
		int FC = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagAll);
		FriendsCount.text = "Friend count: " + FC.ToString();
		for(int i = 0; i < FC; i++)
		{
			CSteamID friend = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagAll); // get friend steam id.
			string friendname = SteamFriends.GetFriendPersonaName(friend);
			EPersonaState friendState = SteamFriends.GetFriendPersonaState(friend);
			FriendGameInfo_t friendInfo;
			
			// A friend counts only if they are in a game whose AppID equals this app's ID.
			if(SteamFriends.GetFriendGamePlayed(friend, out friendInfo) && friendInfo.m_gameID.AppID() == SteamUtils.GetAppID())
			{
				Transform newText = Instantiate(TextPrefab);
				newText.SetParent(FriendsRoot);
				
				string Text = SteamFriends.GetClanTag(friend) + friendname + " now in Celestial Command";
				newText.GetComponentInChildren<UnityEngine.UI.Text>().text = Text;
				
				Texture2D returnTexture;
				int image = SteamFriends.GetSmallFriendAvatar(friend);
				uint width = 0;
				uint height = 0;
            	bool success = SteamUtils.GetImageSize(image,out width, out height);
            	if (width > 0 && height > 0)
            	{
                	// Four bytes per pixel in RGBA, so a 32x32 avatar needs 4096 bytes.
                	byte[] data = new byte[width * height * 4];
					
                	success = SteamUtils.GetImageRGBA(image,data,(int) (width * height * 4));
					
					if (success) 
					{
                    	returnTexture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
                    	returnTexture.LoadRawTextureData(data);
                    	returnTexture.Apply();
						// The sprite rect is fixed at 32x32 from the bottom-left corner, with the
						// pivot also at the bottom-left.
						newText.GetComponentInChildren<Image>().sprite = Sprite.Create(returnTexture, new Rect(0,0,32,32), new Vector2(0,0));
                	}
            	}
				
				// The prefab root must carry a FriendInfo; FriendsCheck later finds rows by this
				// component to delete them.
				newText.GetComponent<FriendInfo>().NickName = friendname;
				newText.GetComponent<FriendInfo>().FriendId = friend;
			}
		}
	}
	
	private void FriendsCheck()
	{
		FriendsPlayNow = 0;
		int FC = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagAll);
		FriendsCount.text = "Friend count: " + FC.ToString();
		for(int i = 0; i < FC; i++)
		{
			CSteamID friend = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagAll); // get friend steam id.
			FriendGameInfo_t friendInfo;
			if(SteamFriends.GetFriendGamePlayed(friend, out friendInfo) && friendInfo.m_gameID.AppID() == SteamUtils.GetAppID())
			{
				FriendsPlayNow++;
			}
		}
		
		// The rows are rebuilt only when the number of friends in this game changes.
		if(FriendsPlayNow != FriendsPlayOld)
		{
		// The old rows are collected before FriendsList adds new ones, so the fresh rows are not
		// destroyed.
		FriendInfo[] Friends = FriendsRoot.GetComponentsInChildren<FriendInfo> ();
			foreach (FriendInfo fInfo in Friends)
			{
			Destroy (fInfo.gameObject);
			}
			FriendsList();
			FriendsPlayOld = FriendsPlayNow;
		}
		
		// The player count is refreshed on every check, whether or not the rows were rebuilt.
		SteamAPICall_t handle = SteamUserStats.GetNumberOfCurrentPlayers ();
		m_NumberOfCurrentPlayers.Set(handle, null);
	}
	
	private void Start ()
	{	
		NickNameText.text = SteamFriends.GetClanTag(SteamUser.GetSteamID()) + SteamFriends.GetPersonaName();
		// NameSufix is appended to both NickName and SteamID; the on-screen name uses the clan tag
		// instead.
		NickName = SteamFriends.GetPersonaName() + NameSufix;
		SteamID = SteamUser.GetSteamID().ToString() + NameSufix;
		LevelText.text = SteamUser.GetPlayerSteamLevel().ToString();
		LoadAvatar();
		FriendsList();
		Debug.Log("Username obtained from Steam: " + NickName);
		Chat.Global.UserName = NickName;
		// The first friend recheck runs five seconds after Start.
		Timer = 5f;
		
		SteamAPICall_t handle = SteamUserStats.GetNumberOfCurrentPlayers ();
		m_NumberOfCurrentPlayers.Set(handle, null);
		
		FriendsMenu.SetActive(false);
    }
	
	private void Update ()
	{
		Timer -= Time.deltaTime;
		if(Timer <= 0f)
		{
			FriendsCheck();
			Timer = 5f;
		}
    }
	
	private void LoadAvatar()
	{
		Texture2D returnTexture;
		// This is the medium avatar, read into a 64x64 sprite rect below.
		int image = SteamFriends.GetMediumFriendAvatar(SteamUser.GetSteamID());
        uint width = 0;
        uint height = 0;
            
        bool success = SteamUtils.GetImageSize(image,out width, out height);
        if (width > 0 && height > 0)
        {
            byte[] data = new byte[width * height * 4];
			
            success = SteamUtils.GetImageRGBA(image,data,(int) (width * height * 4));
        	
			print("SteamUtils.GetImageRGBA(1, " + data + ", " + (int)(width * height * 4) + ") - " + success + " -- " + width + " -- " + height);
			
			if (success) 
			{
            	returnTexture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
            	returnTexture.LoadRawTextureData(data);
            	returnTexture.Apply();
				SteamAvatart.sprite = Sprite.Create(returnTexture, new Rect(0,0,64,64), new Vector2(0,0));
        	}
        }
	}
	
	public void OpenOverlayWeb(string WebPage)
	{
		// Nothing happens when the overlay is disabled.
		if(SteamUtils.IsOverlayEnabled())
		{
			SteamFriends.ActivateGameOverlayToWebPage(WebPage);
		}
    }
	
	public void OpenCommunityHub()
	{
		if(SteamUtils.IsOverlayEnabled())
		{
			SteamFriends.ActivateGameOverlay("OfficialGameGroup");
		}
    }
	
	private void OnGameOverlayActivated(GameOverlayActivated_t Result)
	{
		// A nonzero m_bActive means the overlay opened; zero means it closed.
		if(Result.m_bActive != 0)
		{
			Debug.Log("Steam Overlay has been activated");
		}
		else
		{
			Debug.Log("Steam Overlay has been closed");
		}
	}
	
	public void SteamStop()
	{
		SteamAPI.Shutdown();
	}
	
}
