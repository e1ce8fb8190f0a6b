/*
 * Drives the options screen: it mirrors UI controls into settings fields and into Unity audio,
 * quality and screen state, and persists them as a positional object array in
 * ./Saves/GameSettings.settings. Start builds the resolution list first, then either loads the
 * file or falls back to Default, which in that case also resets hotkeys and loads bookmarks. Save
 * and Load must agree on slot order. Slot 0 holds the game version, so a file from another version
 * is replaced by defaults. ApplyGraphicSettings ends with Save, so Load and Default both rewrite
 * the file.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettings : MonoBehaviour {

	public static GameSettings Global;

	public string Language;

	[System.Serializable]
	public class ControlElements{
		
		public GameObject 		PlayerNameBlock;
		public InputField 		PlayerName;
		public Toggle 			ShowHelp;
		public Toggle 			ShowTime;
		public Toggle 			LocalConnect;
		public Toggle 			InvertMouseXAxis;
		public Toggle 			InvertMouseYAxis;
		public Toggle			SandboxMode;
		public Toggle			ArcConnectors;
		public Slider			SliderAutoSaveInterval;
		public Toggle			SwapMouseButtons;
		public Toggle			CompensateFPS;

		[Header("Audio")]
		public Slider 			AudioScrollbar;
		public Slider 			MusicScrollbar;
		public Text				AudioTextValue;
		public Text				MusicTextValue;
	}

	private bool PrevIsHighResolutionDisplay;

	public static bool Effects = false;
	public static bool EnableGUI = false;
	public bool useNat;

	public bool ConpensateFPS;

	public bool ShowHelp;
	public bool ShowGuideButton;

	public AudioSource MusicPlayer;

	public float TipsDisplayDelay 		= 0;

	public float ConnectorsArcFactor  	= 1;
	public float StorageIconSizeFactor 	= 1;

	[Header("Auto save")]
	public float AutoSaveInterval		= 300;

	public SENaturalBloomAndDirtyLens 	GlowEffectComponent;
	public GameObject 					BackgroundObject;
	public ControlElements 				controlElements;
	public Toggle						DebugModeToggle;

	[Header("Control")]
	
	public bool SwapMouseButtons = false;

	public bool InvertMouseXAxis = false;
	public bool InvertMouseYAxis = false;
	public Text AutoSaveIntervalText;

	[Header("Quality")]
	public DropDownButton			ResolutionButton;
	public DropDownButton 			Vsync;
	public DropDownButton 			AA;
	public DropDownButton 			TextureQuality;

	public Toggle					FullScreen;

	/// <summary>
	/// Cached copy of Screen.resolutions whose indices match ResolutionButton's options, so a
	/// dropdown state selects an entry here.
	/// </summary>
	Resolution[] Resolutions;

	public Toggle GlowEffect;
	public Toggle ShowBackgrund;

	[Header("Sandbox")]
	public GameObject				SandboxToolsButton;
	public GameObject				SandboxToolsWindow;

	public InputField				InputFieldStarMass;
	public InputField				InputFieldPlanetMass;
	public InputField				InputFieldEngineThrust;
	public InputField				InputFieldFuelConcumption;
	public InputField				InputFieldReactionWheelTorque;
	public InputField				InputFieldFriction;

	[Header("Factors")]
	public float StarMass 					= 1;
	public float PlanetMass 				= 1;
	public float EngineThrust 				= 1;
	public float FuelConcumption 			= 1;
	public float ReactionWheelTorque 		= 1;
	public float Friction 					= 1;

	[Header("Options GUI")]
	public GameObject[] OptionsGroups;

	[Header("Show GUI options")]
	public bool ShowHPBarsOnDamage 	= false;
	public bool ShowShipMarkers;
	public bool ShowRadarMarkers;
	public bool ShowRadarRadius;
	public bool ShowSectors;

	void Awake(){
		Global = this;
	}

	void UpdateResolutionButton(){
		// Rebuilds the dropdown options from the current screen modes, one "width x height" entry
		// per mode, e.g. "1920 x 1080".
		Resolutions = Screen.resolutions;
		ResolutionButton.Options = new string[Resolutions.Length];
		for(int i=0;i<Resolutions.Length;i++){
			ResolutionButton.Options[i] = Resolutions[i].width + " x " + Resolutions[i].height;
		}
		ResolutionButton.Regenerate();
		Debug.Log("Settings: Resolution button updated");
	}

	public void SetAutoSaveInterval(float NewValue){
		Debug.Log("AutoSaveInterval set to " + NewValue);
		// Converts minutes to seconds: 5 gives 300, and 0 gives 0 with the label showing Off.
		AutoSaveInterval = NewValue * 60;
		if(NewValue == 0)
		{
			AutoSaveIntervalText.text = "Off";
		}else{
			AutoSaveIntervalText.text = NewValue + " min";
		}
	}
	public void UpdateFactors(){
		// float.Parse throws on text that is not a number, which stops the method and leaves the
		// later factors at their old values.
		StarMass 					= float.Parse(InputFieldStarMass.text);
		PlanetMass 					= float.Parse(InputFieldPlanetMass.text);
		EngineThrust 				= float.Parse(InputFieldEngineThrust.text);
		FuelConcumption 			= float.Parse(InputFieldFuelConcumption.text);
		ReactionWheelTorque 		= float.Parse(InputFieldReactionWheelTorque.text);
		Friction 					= float.Parse(InputFieldFriction.text);
	}

	void Start(){
		// The resolution options must exist before Load or Default sets the dropdown state.
		UpdateResolutionButton();
		FileBrowser.CheckDirectory();
		// Only a non-null result counts as an existing file; Load then reads the file again
		// itself.
		if(BinarySaver.Load("./Saves/GameSettings.settings") != null)
		{
			Load();	
			Debug.Log("Settings: Setting loaded");
		}else{
			Debug.LogWarning("Settings: Can't find GameSettings.settings file - restore settings to default");
			Default();

			// Without a settings file, hotkeys are reset as well and bookmarks are loaded here.
			InputEditor.Global.DefaultHotkeys();
			Bookmarks.Global.Load();
		}
	}

	public void ApplyGraphicSettings(){
		Debug.LogWarning("Settings: Graphic settings applied");
		UpdateResolutionButton();
		Resolutions = Screen.resolutions;
		// The dropdown state is used as an index into the screen modes, so it must fall within the
		// list built above.
		Resolution SelectedRes = Resolutions[ResolutionButton.State];
		Screen.SetResolution (SelectedRes.width,SelectedRes.height,FullScreen.isOn);
		QualitySettings.vSyncCount = Vsync.State;
		// AA states 0 to 3 map to 0, 2, 4 and 8 samples; any other state leaves antialiasing
		// unchanged.
		if(AA.State == 0)
			QualitySettings.antiAliasing = 0;
		if(AA.State == 1)
			QualitySettings.antiAliasing = 2;
		if(AA.State == 2)
			QualitySettings.antiAliasing = 4;
		if(AA.State == 3)
			QualitySettings.antiAliasing = 8;
		// The texture dropdown state is the number of mip levels dropped, 0 being full resolution.
		QualitySettings.masterTextureLimit = TextureQuality.State;
		GlowEffectComponent.enabled = GlowEffect.isOn;
		BackgroundObject.SetActive(ShowBackgrund.isOn);
		Save();
	}

	void Update(){
		// True on the server or when not connected, the only cases in which the sandbox toggle is
		// shown.
		bool NetworkActive = Network.isServer || Network.peerType == NetworkPeerType.Disconnected;
		controlElements.SandboxMode.gameObject.SetActive(NetworkActive);
		// Slider values are divided by 10 for volume and multiplied by 10 for the label: a value
		// of 8 gives volume 0.8 and "80%".
		AudioListener.volume 	= controlElements.AudioScrollbar.value/10;
		MusicPlayer.volume 		= controlElements.MusicScrollbar.value/10;

		controlElements.AudioTextValue.text = (controlElements.AudioScrollbar.value * 10) + "%";
		controlElements.MusicTextValue.text = (controlElements.MusicScrollbar.value * 10) + "%";

		ShowHelp 			= controlElements.ShowHelp.isOn;

		// Only the right Alt key triggers the switch; it keeps the selected resolution and flips
		// full screen.
		if(Input.GetKey(KeyCode.RightAlt) && Input.GetKeyDown(KeyCode.Return))
		{
			Debug.Log("Window mode switched by Alt+Enter");
			FullScreen.isOn = !FullScreen.isOn;

			Resolutions = Screen.resolutions;
			Resolution SelectedRes = Resolutions[ResolutionButton.State];
			Screen.SetResolution (SelectedRes.width,SelectedRes.height,FullScreen.isOn);
		}
		// The debug toggle drives the log monitor every frame, not only when it changes.
		DebugLogMonitor.Global.ShowIfError = DebugModeToggle.isOn;
		DebugLogMonitor.Global.Active = DebugModeToggle.isOn;
	}

	public void SetInvertMouseXAxis(bool NewValue)
	{
		InvertMouseXAxis = NewValue;
	}
	public void SetInvertMouseYAxis(bool NewValue)
	{
		InvertMouseYAxis = NewValue;
	}
	public void SetSwapMouseButtons(bool NewValue)
	{
		SwapMouseButtons = NewValue;
		Debug.Log ("SwapMouseButtons: " + NewValue);
	}

	public void SetShowGuideButton(bool NewValue){
		// Stores the opposite of the toggle value and saves at once.
		ShowGuideButton = !NewValue;
		Save();
	}

	public void SetSandboxModeToggle(bool NewState)
	{	
		controlElements.SandboxMode.isOn = NewState;
		SetSandboxMode();
	}

	public void SetCompensateFPS(bool NewValue)
	{	
	}

	public void SetConnectorsArcFactor(bool NewState)
	{
		// The arc factor is 1 when the toggle is on and 0 otherwise; no value in between is set
		// here.
		if(NewState){
			ConnectorsArcFactor = 1;
		}else{
			ConnectorsArcFactor = 0;
		}
	}

	public void SetSandboxMode()
	{
		GameManager.Global.SandboxMode = controlElements.SandboxMode.isOn;
		// When connected, the mode is sent by RPC to every peer including this one; offline it is
		// applied locally.
		if(Network.peerType != NetworkPeerType.Disconnected){
			GetComponent<NetworkView>().RPC("SetSandboxModeRPC",RPCMode.All, GameManager.Global.SandboxMode);
		}else{
			SetSandboxModeRPC(GameManager.Global.SandboxMode);
		}
	}

	[RPC]
	public void SetSandboxModeRPC(bool NewState)
	{	
		GameManager.Global.SandboxMode = NewState;
		Debug.Log ("Sandbox Mode set to: " + NewState);
		SandboxToolsButton.SetActive(NewState);
		SandboxToolsWindow.SetActive(NewState);
		if(NewState){
			SandboxToolsWindow.SetActive(false);
		}
	}

	public void Save()
	{
		// Twenty slots, each with a fixed meaning that Load reads by the same index; a new setting
		// must take the next index in both methods.
		object[] data = new object[20];

		// Slot 0 holds the game version string, which Load compares to decide whether to use the
		// file at all.
		data[0]		= GameManager.Global.Version.ToString();
		data[1]		= controlElements.ShowHelp.isOn;
		data[2]		= controlElements.ShowTime.isOn;
		data[3]		= controlElements.LocalConnect.isOn;
		data[4]		= controlElements.AudioScrollbar.value;
		data[5]		= controlElements.MusicScrollbar.value;

		data[6] 	= ResolutionButton.State;
		data[7]		= Vsync.State;
		data[8]		= AA.State;
		data[9]		= TextureQuality.State;
		data[10]	= FullScreen.isOn;

		data[11] 	= Language;
		data[12]	= ShowGuideButton;
		data[13]	= controlElements.ArcConnectors.isOn;
		// The slider value is stored here, not AutoSaveInterval.
		data[14]	= controlElements.SliderAutoSaveInterval.value;

		data[15]	= controlElements.SwapMouseButtons.isOn;
		data[16]	= controlElements.CompensateFPS.isOn;

		data[17]	= controlElements.InvertMouseXAxis.isOn;
		data[18]	= controlElements.InvertMouseYAxis.isOn;

		data[19] 	= DebugModeToggle.isOn;

		FileBrowser.CheckDirectory();

		BinarySaver.Save(data, "./Saves/GameSettings.settings");

		Debug.LogWarning("Settings: Settings saved");
	}

	public void Load()
	{
		Debug.Log("Settings: GameSettings.Load ()");	
		FileBrowser.CheckDirectory();

		// The casts assume the slot types written by Save: bools, floats for sliders, ints for
		// dropdown states and strings for version and language. A mismatch throws
		// InvalidCastException.
		object[] data = (object[])BinarySaver.Load("./Saves/GameSettings.settings");
	
		string GameVersion = (string)data[0];  
		// A version mismatch replaces everything with defaults, which also saves and so overwrites
		// the old file.
		if(GameVersion != GameManager.Global.Version.ToString()){
			Default();
			Debug.LogWarning("Settings File Version is " + GameVersion + ". Reset to default.");
			return;
		}
		controlElements.ShowHelp.isOn		= (bool)data[1];
		controlElements.ShowTime.isOn		= (bool)data[2];
		controlElements.LocalConnect.isOn	= (bool)data[3];
		controlElements.AudioScrollbar.value= (float)data[4];
		controlElements.MusicScrollbar.value= (float)data[5];

		// Options are rebuilt before the saved resolution index is applied to them.
		UpdateResolutionButton();
		ResolutionButton.SetState((int)data[6]);
		Vsync.SetState((int)data[7]);
		AA.SetState((int)data[8]);

		TextureQuality.SetState((int)data[9]);
		FullScreen.isOn						= (bool)data[10];

		// Slots from 11 on are read only if the array is long enough, so a shorter array keeps
		// current values for them. Without slot 11 the language falls back to English.
		if(data.Length > 11)
			FileBrowser.LoadLocalization(Language = (string)data[11]);else FileBrowser.LoadLocalization("English");
		if(data.Length > 12)
			ShowGuideButton	= (bool)data[12];
		if(data.Length > 13)
			controlElements.ArcConnectors.isOn	= (bool)data[13];
		if(data.Length > 14)
			controlElements.SliderAutoSaveInterval.value	= (float)data[14];
		
		if(data.Length > 15)
			controlElements.SwapMouseButtons.isOn	= (bool)data[15];
		if(data.Length > 16)
			controlElements.CompensateFPS.isOn		= (bool)data[16];

		if(data.Length > 17)
			controlElements.InvertMouseXAxis.isOn	= (bool)data[17];
		if(data.Length > 18)
			controlElements.InvertMouseYAxis.isOn	= (bool)data[18];

		if(data.Length > 19)
			DebugModeToggle.isOn	= (bool)data[19];

		// Applying pushes the loaded values to Unity and saves again.
		ApplyGraphicSettings();
		Debug.Log("Settings: Settings loaded");
	}

	public void Default()
	{	
		FileBrowser.LoadLocalization("English");
		UpdateResolutionButton();
		controlElements.ShowHelp.isOn		= true;
		controlElements.ShowTime.isOn		= true;
		controlElements.LocalConnect.isOn	= false;
		ShowGuideButton	= true;
		
		controlElements.AudioScrollbar.value= 8f;
		controlElements.MusicScrollbar.value= 4f;
		// The last entry of Screen.resolutions is chosen as the default resolution.
		ResolutionButton.SetState (Screen.resolutions.Length-1);
		Vsync.SetState(0);
		AA.SetState(0);
		TextureQuality.SetState(0);
		FullScreen.isOn						= true;
		// Save runs before ApplyGraphicSettings, which saves a second time after applying.
		Save();
		ApplyGraphicSettings();
		
		Debug.Log("Default reset");
	}

	public void SetShowHPBarsOnDamage(bool NewValue){
		ShowHPBarsOnDamage = NewValue;
	}
	public void SetShowShipMarkers(bool NewValue){
		ShowShipMarkers = NewValue;
	}

	public void SetShowRadarMarkers(bool NewValue){
		ShowRadarMarkers = NewValue;
		ObjectIconRenderer.Global.CanvasUI.gameObject.SetActive(NewValue);
	}
	public void SetShowRadarRadius(bool NewValue){
		ShowRadarRadius = NewValue;
	}
	public void SetShowSectors(bool NewValue){
		ShowSectors = NewValue;
	}


	public void DisplayOptionsGroup(int ID){
		// Shows only the group at ID and hides the rest; an ID outside the array hides all of
		// them.
		for(int i =0;i<OptionsGroups.Length;i++){
			if(i== ID){
				OptionsGroups[i].SetActive(true);
			}else{
				OptionsGroups[i].SetActive(false);
			}
		}
	}

	public void CloseOptions(){
		MainMenu.Global.CloseOptions();
	}
}
