/*
 * Saves and restores ships as nested object arrays. SaveShip captures a ship and every root
 * connected to it. SaveShipRoot records each module's position, yaw, prefab, faction and component
 * state, and LoadShip and LoadShipRoot rebuild ships from that same layout. Files in Saves/Ships
 * hold one such record plus a PNG screenshot; they are written through a rename-and-overwrite
 * dialog flow and shared through the Steam Workshop. In a network game, placing a saved ship
 * always runs on the server, which spawns it, allocates object IDs and sends clients the same
 * bytes and IDs so they build an identical copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;//List
using System.IO;//Save to file
using System.Runtime.Serialization;
using Steamworks;
using UnityEngine.UI;


public class ShipSaver : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; this is the single instance that other scripts use to reach this component.
	/// </summary>
	public static ShipSaver Global;
	public GameObject ShipRootPrefab;
	/// <summary>
	/// LoadShipRoot appends every root it spawns here, and only LoadAllShips clears the list, so
	/// network placements are added too.
	/// </summary>
	public List<GameObject> LoadedShipCoress;
	/// <summary>
	/// While true, Update runs the click-to-place mode for the file named by LoadName.
	/// </summary>
	public bool LoadPhase;	
	public string LoadName;

	/// <summary>
	/// -1 means use the local player's faction, which Update resolves at the moment of placement.
	/// </summary>
	public int LoadWithFaction=-1;

	public bool SaveInNextFrame;
	/// <summary>
	/// Picked by BeginToSaveSelectedShipToFile; the save coroutine reads it after waiting a frame,
	/// so it is checked again there.
	/// </summary>
	public ShipCore ShipToSave;
	/// <summary>
	/// Base file name without extension, shared by the .ship and .png pair.
	/// </summary>
	public string SaveNewShipWithName;

	[Header("Workshop")]
	public string FileToUpload;//Like name, but for file
	public bool LoadingToWorkshop;
	public bool ShipUpladed;
	public bool PictureUploaded;
	public float TimeForUploading;

	[Header("GUI")]
	public GameObject WindowFileNameAlreadyExist;
	public Text TextFileNameAlreadyExist;
	public GameObject WindowChangeFileName;
	public InputField NewFileNameInputField;


	/// <summary>
	/// Difficulty level the server applies to every ship it places; clients receive it in the
	/// placement answer.
	/// </summary>
	public float SpawnedShipLevel=1;
	public bool SpawnedShipShieldUp;

	// Ship bytes from the Workshop or the network are read as the ship format only: arrays of plain values and these types
	sealed class ShipDataBinder : SerializationBinder
	{
		/// <summary>
		/// The stream's types are compared against this list by exact Type, and anything else
		/// aborts deserialization.
		/// </summary>
		static readonly System.Type[] ShipTypes={typeof(List<int>),typeof(HotkeyController.Action),typeof(KeyCombination),typeof(KeyCode),typeof(DockingHubAI.DockingTask),typeof(List<DockingHubAI.DockingTask>)};

		public override System.Type BindToType(string assemblyName,string typeName)
		{
			// A name that doesn't resolve yields null, which is not in the list, so it also
			// throws.
			System.Type Found=System.Type.GetType(typeName+", "+assemblyName);
			if(System.Array.IndexOf(ShipTypes,Found)==-1)
				throw new SerializationException("Unexpected type in ship data: "+typeName);
			return Found;
		}
	}

	void Awake()
	{
		Global=this;
	}

	/// <summary>
	/// Re-serializes the saved .ship file, re-encodes its .png, writes both to Steam remote storage
	/// and publishes only if both writes report success.
	/// </summary>
	public void UploadToWorkshop()
	{		
		NotificationManager.Global.MakeNotification("","Uploading to workshop...",8f);
		object SavedFile=FileBrowser.LoadFile("Saves/Ships/"+FileToUpload+".ship");
		// The file is loaded as an object and turned back into bytes, so the upload carries the
		// serialized object graph.
		byte[] DataInByte=ByteConvertor.ObjectToBytes(SavedFile);
		Texture2D ScreenShot=FileBrowser.LoadTexture2DFromFile("Saves/Ships/"+FileToUpload+".png");
		byte[] ScreenShotInByte=ScreenShot.EncodeToPNG();
		
		ShipUpladed=SteamStorageCore.Global.WriteFile(FileToUpload+".ship",DataInByte,true);
		PictureUploaded=SteamStorageCore.Global.WriteFile(FileToUpload+".png",ScreenShotInByte,true);
		
		// If either write fails, publishing is skipped and any file already written is left as it
		// is.
		if(ShipUpladed && PictureUploaded)
		{
			//Publish file to the mod section
			string[]Tags=new string[2];
			Tags[0]="Ship";
			Tags[1]="NPC";
			SteamStorageCore.Global.PublishWorkshopFile(FileToUpload+".ship",FileToUpload+".png",FileToUpload,FileToUpload+" Decription",ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic,Tags);
			NotificationManager.Global.MakeNotification("","Upload completed",8f);
		}
		else
		{
			// The color is set before the message so the failure shows in red.
			NotificationManager.Global.color=GameGUI.Global.ColorRed;
			NotificationManager.Global.MakeNotification("","Upload failed",8f);
		}
	}


	/// <summary>
	/// Workshop bytes go through ShipDataBinder before being saved, so only ship-format data
	/// reaches Saves/Ships; FileName is used exactly as given.
	/// </summary>
	public void LoadFromWorkshop(byte[]DataInByte,string FileName,string ShipName,string Description, string Tags)
	{
		Debug.Log(FileName+" Loading "+ShipName+" FileSize "+DataInByte.Length);

		object ObjectToSave=ByteConvertor.BytesToObject(DataInByte,new ShipDataBinder());

		BinarySaver.Save(ObjectToSave,"./Saves/Ships/"+FileName);

		NotificationManager.Global.MakeNotification("",FileName+" loaded from the Workshop",8f);

		// Refreshes the save menu so the new file appears.
		SaveShipTool.Global.RegenerateButtons();
	}

	public void LoadImageFromWorkshop(byte[]DataInByte,string FileName)
	{
		// The size is a placeholder; LoadImage replaces it with the decoded image's dimensions.
		Texture2D ScreenShot=new Texture2D(2,2);
		ScreenShot.LoadImage(DataInByte);		
		FileBrowser.SaveTexture2DToPNG(ScreenShot,"./Saves/Ships/"+FileName);

		SaveShipTool.Global.RegenerateButtons();
	}

	/// <summary>
	/// First step of saving: validates the selection and opens the name dialog, while the actual
	/// write happens later in SaveSelectedShipToFile.
	/// </summary>
	public void BeginToSaveSelectedShipToFile()
	{
		if(SelectionManager.Selected!=null)
		{
			ShipToSave=SelectionManager.Selected.root.GetComponent<ShipCore>();

			if(ShipToSave==null)
			{
				NotificationManager.Global.color=GameGUI.Global.ColorRed;
				NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(428),LocalizationCore.GetTextByID(429),10f);
				return;
			}

			// No command module and a null first entry give the same error, since the default name
			// comes from CommandModules[0].
			if(ShipToSave.CommandModules.Length==0)
			{
				NotificationManager.Global.color=GameGUI.Global.ColorRed;
				NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(428),LocalizationCore.GetTextByID(430),10f);
				return;
			}

			if(ShipToSave.CommandModules[0]==null)
			{
				NotificationManager.Global.color=GameGUI.Global.ColorRed;
				NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(428),LocalizationCore.GetTextByID(430),10f);
				return;
			}

			string NewName="";

			NewName=ShipToSave.CommandModules[0].Name;

			// The field is prefilled with the module's name and focused so the player can type at
			// once.
			WindowChangeFileName.SetActive(true);
			NewFileNameInputField.text=NewName;	
			NewFileNameInputField.Select();
			NewFileNameInputField.ActivateInputField();



		}	
		else
			NotificationManager.Global.MakeNotification("",LocalizationCore.GetTextByID(394),8f);
	}

	public void SetSaveNewShipWithName(string NewText)
	{
		SaveNewShipWithName=NewText;
	}

	/// <summary>
	/// Reopens the name dialog with " New" appended, so "Miner" becomes "Miner New".
	/// </summary>
	public void BeginChangeFileNameToAvoidOverwrite()
	{
		WindowChangeFileName.SetActive(true);
		NewFileNameInputField.text=SaveNewShipWithName+" New";
		NewFileNameInputField.Select();
		NewFileNameInputField.ActivateInputField();

		
	}

	/// <summary>
	/// Looks for SaveNewShipWithName.ship. An existing file opens the warning window unless
	/// OverwriteMode is set; otherwise the coroutine writes the file.
	/// </summary>
	public void SaveSelectedShipToFile(bool OverwriteMode=false)
	{

		if(ShipToSave!=null)
		{
			FileBrowser.CheckDirectory();
			bool ExistingFile=File.Exists("./Saves/Ships/"+SaveNewShipWithName+".ship");			
			

			if(ExistingFile==true)
			{
				if(OverwriteMode==false)
				{
					WindowFileNameAlreadyExist.SetActive(true);
					TextFileNameAlreadyExist.text=LocalizationCore.GetTextByID(399)+" <color=#61b4e3>"+SaveNewShipWithName+"</color> "+LocalizationCore.GetTextByID(400);
				}
				else
					StartCoroutine("CoroutineSaveSelectedShipToFile");
			}
			else
				StartCoroutine("CoroutineSaveSelectedShipToFile");
			
				
		}
	
		else
			NotificationManager.Global.MakeNotification("",LocalizationCore.GetTextByID(404),8f);
	}

	/// <summary>
	/// Waits until the end of the frame before saving and capturing Camera.main for the preview
	/// image.
	/// </summary>
	IEnumerator CoroutineSaveSelectedShipToFile()
	{
		yield return new WaitForEndOfFrame();
		// Checked again because the ship may have been destroyed during the wait; Unity's null
		// test is true for destroyed objects.
		if(ShipToSave!=null)
		{
			
			object ShipSavedData=SaveShip(ShipToSave.transform);		
			
			// Writes the record first, then the PNG with the same base name, then refreshes the
			// menu buttons.
			BinarySaver.Save(ShipSavedData,"./Saves/Ships/"+SaveNewShipWithName+".ship");

			NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(395),SaveNewShipWithName+".ship",8f);
			
			
			Texture2D ScreenShot=FileBrowser.GetImageFromCamera(Camera.main);
			FileBrowser.SaveTexture2DToPNG(ScreenShot,"./Saves/Ships/"+SaveNewShipWithName+".png");

			SaveShipTool.Global.RegenerateButtons();
		}
	
		else
			NotificationManager.Global.MakeNotification("",LocalizationCore.GetTextByID(404),8f);
	}

	public void SetLoadWithFaction(int NewValue)
	{
		LoadWithFaction=NewValue;
	}

	void Update()
	{
		// Placement mode only acts while the cursor is not over GUI.
		if(LoadPhase==true)
		if(GuiRaycaster.CursorOn==null)
		{
			OnHoverInfoDisplayer.Global.SetText("Left Click - Place ship");
			CursorSpaceChecker.Global.Active=true;
			// The space checker is driven by hand here, with radius 15, so Intersect reflects the
			// current cursor position before the click is tested.
			CursorSpaceChecker.Global.Radius=15;
			CursorSpaceChecker.Global.FixedUpdate();

			if(Input.GetMouseButtonDown(0))
			{
				// A click on an occupied spot does nothing, and placement mode stays on.
				if(CursorSpaceChecker.Global.Intersect==false)
				{
					//If Left Click - spawn
					Debug.Log("I want to load a ship from save menu by click. Path: Saves/Ships/"+LoadName+".ship");


					// The resolved faction is written back to the field, so later placements keep
					// the player's faction until SetLoadWithFaction changes it.
					if(LoadWithFaction==-1)
						LoadWithFaction=GameManager.Global.MyFactionID;



					InstantiateShipFromFile("Saves/Ships/"+LoadName+".ship",SelectionManager.CursorPos,LoadWithFaction);

					// Each click places one ship, and placement mode then ends.
					LoadPhase=false;
					CursorSpaceChecker.Global.Active=false;
				}
			}

			if(Input.GetMouseButtonDown(1))
			{
				//If RIGHT Click - cancel
				LoadPhase=false;
				CursorSpaceChecker.Global.Active=false;
			}
		}
	}
	
	
	/// <summary>
	/// Returns the spawned object only on the server. A client sends the bytes to the server and
	/// gets null; its copy arrives later through ServerAnswerPlaceSavedShipInPos.
	/// </summary>
	public GameObject InstantiateShipFromFile(string Path,Vector3 Position,int Faction)
	{
		Debug.Log("I am going to load a ship from saved file");

		object SavedFile=FileBrowser.LoadFile(Path);
		
		byte[] DataInByte=ByteConvertor.ObjectToBytes(SavedFile);
		
		if(Network.isServer==true)
		{
			GameObject ObLoaded=RequstToPlaceSavedShipInPos(DataInByte,Position,Faction);
			return ObLoaded;
		}
		else
			GetComponent<NetworkView>().RPC("RequstToPlaceSavedShipInPos",RPCMode.Server,DataInByte,Position,Faction);		
				
		return null;
	}
	
	[RPC]
	public GameObject RequstToPlaceSavedShipInPos(byte[] ShipDataInByte,Vector3 Position,int NewFaction)
	{				
		
        // Stops clients from running the server-only placement.
        if(Network.isServer!=true)
        {
            DebugCore.DebugLogErrorOnlyForServer();
            return null;
        }
		
		object ShipData=ByteConvertor.BytesToObject(ShipDataInByte,new ShipDataBinder());
		// Passing a faction other than -1 overrides every module's saved faction; a null result
		// means the file used an unsupported layout.
		GameObject[] Ships=LoadShip((object[])ShipData,false,NewFaction);
		if(Ships==null) return null;
				
				
			
		// Positions all connected roots as a group relative to Ships[0].
		Ships[0].GetComponent<ShipCore>().SetPositionOfGroup(Position,Ships);


		foreach(GameObject npc in Ships)
		{
			AutoStartOrbiting.ApplyForce(npc.GetComponent<Rigidbody>());
			
			// Without orbital mechanics, the velocities given by ApplyForce are zeroed so the ship
			// spawns at rest.
			if(GameManager.Global.OrbitalMechanics==false)
			{
				npc.GetComponent<Rigidbody>().velocity=Vector3.zero;
				npc.GetComponent<Rigidbody>().angularVelocity=Vector3.zero;
			}
			
			
			EnemySpawner.Global.SetupDifficultyLevelForNPC(npc.GetComponent<ShipCore>(), SpawnedShipLevel);
		}

			
		// The IDs of every ship are concatenated into AllPartsIDs in Ships order, and clients
		// split them back by each ship's ObjectID count.
		int RootID=0;
		List<int> AllPartsIDs=new List<int>();//the IDs of all connected parts, one after another, for the clients
		foreach(GameObject oneShip in Ships)
		{
			int[] AllocatedIDArray=NetworkUtility.AllocateIdForObject(oneShip);			
			AllPartsIDs.AddRange(AllocatedIDArray);
			// Overwritten on each pass, so RootID ends as the first ID of the last ship in Ships,
			// and that object is what the method returns.
			RootID=AllocatedIDArray[0];
			NetworkUtility.AssignIdArray(AllocatedIDArray,oneShip);			
		}

		byte[] AllocatedIDArrayByte=ByteConvertor.IntArrayToBytes(AllPartsIDs.ToArray());
		// Clients receive the original ship bytes rather than a fresh serialization, so both sides
		// build from identical data.
		GetComponent<NetworkView>().RPC("ServerAnswerPlaceSavedShipInPos",RPCMode.Others,ShipDataInByte,Position,AllocatedIDArrayByte,NewFaction,SpawnedShipLevel);
		foreach(GameObject oneShip in Ships)
		{
			GameManager.Global.ReallocateSpecificObject(oneShip);
		}
		
		
		
		return (NetworkUtility.FindObjectWithID(RootID).gameObject);		
	}
	
	[RPC]
	public void ServerAnswerPlaceSavedShipInPos(byte[] ShipDataInByte,Vector3 Position,byte[]ByteIdArray,int NewFaction,float ShipLevel)
	{
		Debug.Log( "Server told me to load a ship from data, because someone going to load a ship from file");
		

		object ShipData=ByteConvertor.BytesToObject(ShipDataInByte,new ShipDataBinder());
		GameObject[] Ships=LoadShip((object[])ShipData,false,NewFaction);
		if(Ships==null) return;

		foreach(GameObject npc in Ships)
		{
			EnemySpawner.Global.SetupDifficultyLevelForNPC(npc.GetComponent<ShipCore>(), ShipLevel);
		}

		// Only Ships[0] is moved here, whereas the server places the whole group.
		Ships[0].GetComponent<ShipCore>().SetPosition(Position);

		foreach(GameObject npc in Ships)
		{
			AutoStartOrbiting.ApplyForce(npc.GetComponent<Rigidbody>());	
			
		}

		// For two ships with 5 and 3 ObjectID components and IDs a to h, the first takes a to e
		// from Offset 0, Offset becomes 5, and the second takes f to h. The split needs each ship
		// here to have as many ObjectIDs as the server allocated IDs for.
		int[] AllocatedIDArray=ByteConvertor.BytesToIntArray(ByteIdArray);			
		int Offset=0;
		foreach(GameObject npc in Ships)
		{
			int[] PartIDArray=new int[npc.GetComponentsInChildren<ObjectID>().Length];
			System.Array.Copy(AllocatedIDArray,Offset,PartIDArray,0,PartIDArray.Length);
			NetworkUtility.AssignIdArray(PartIDArray,npc);
			Offset+=PartIDArray.Length;
		}
						
	}
	
	/// <summary>
	/// Saves every ShipCore in the scene. SaveShip's frame stamp makes the connected roots of one
	/// ship appear only once, inside that ship's record.
	/// </summary>
	public object SaveAllShips()
	{
		List<object> ObjectsToSave=new List<object>();
		
		
		ShipCore[]ShipScripts=FindObjectsOfType<ShipCore>();				
		for(int i=0;i<ShipScripts.Length;i++)
		{
			object SavedShip=SaveShip(ShipScripts[i].transform);
			if(SavedShip!=null)//connected parts of an already saved ship are skipped
				ObjectsToSave.Add(SavedShip);
		}
		// The logged count is of ShipCore components, including those that were skipped.
		Debug.Log("Ships saved. Count: "+ShipScripts.Length);
		return ObjectsToSave.ToArray();			
	}
	
	/// <summary>
	/// Rebuilds every ship from a world save, then runs three broadcast passes over the loaded
	/// roots.
	/// </summary>
	public void LoadAllShips(object[]ShipsData)
	{

		
		LoadedShipCoress=new List<GameObject>();

		Debug.Log(ShipsData.Length+ " ships going to be loaded");
			

		
		foreach(object OneShip in ShipsData)
		{
			GameObject[] Ships=LoadShip((object[])OneShip,true,-1);
			if(Ships==null)
				continue;
			Debug.LogWarning("Ship going to be loaded. This ship consist of "+Ships.Length+" connected parts");
			for(int i=0;i<Ships.Length;i++)
				Debug.LogWarning("Part "+i,Ships[i]);
		
		}		
		
		
		
		// Each pass reaches every loaded root before the next one starts, so a later message's
		// receivers can rely on the earlier pass having run on all ships.
		foreach(GameObject oneShipCore in LoadedShipCoress)
			oneShipCore.BroadcastMessage("AfterShipsLoaded",SendMessageOptions.DontRequireReceiver);				

		foreach(GameObject oneShipCore in LoadedShipCoress)
			oneShipCore.BroadcastMessage("AfterDockingHubsLoaded",SendMessageOptions.DontRequireReceiver);

		foreach(GameObject oneShipCore in LoadedShipCoress)
			oneShipCore.BroadcastMessage("CompleteLoadRails",SendMessageOptions.DontRequireReceiver);
	}
	

	/// <summary>
	/// Record layout: [0] holds one SaveShipRoot record per connected part, and [1] holds the game
	/// version and save date.
	/// </summary>
	public object SaveShip(Transform SavedShip)
	{
		ShipCore ShCore=SavedShip.root.GetComponent<ShipCore>();

		// A second call in the same frame returns null, for example when SaveAllShips reaches a
		// connected root.
		if(ShCore.WasSavedAtFrame==Time.frameCount)
		{
			Debug.Log("This ship alread was saved in this frame - skip");
			return null;
		}

		
		ShCore.WasSavedAtFrame=Time.frameCount;

		
		
		//Roots and Version and Time and Date
		object[] Result=new object[2];
		
		//Root
		object[] RootsSaved=new object[ShCore.ConnectedParts.Length];
		
		//Version and Time and Date
		object[]VersionAndTime=new object[2];
		VersionAndTime[0]=GameManager.Global.Version;
		VersionAndTime[1]=Utility.GetDateTime();
		
		for(int i=0;i<ShCore.ConnectedParts.Length;i++)
		{
			// Connected parts are stamped too, so SaveAllShips skips them when it reaches them.
			ShCore.ConnectedParts[i].WasSavedAtFrame=Time.frameCount;
			RootsSaved[i]=SaveShipRoot(ShCore.ConnectedParts[i].transform);
		}
		//End
		
		Result[0]=RootsSaved;
		Result[1]=VersionAndTime;
		
		return Result;
	}
	
	/// <summary>
	/// Root record layout: [0] rigidbody state, [1] module count, [2] module records.
	/// </summary>
	public object SaveShipRoot(Transform SavedShip)
	{
		//Root
		object[] ObjectsToSave=new object[4];
		ObjectsToSave[0]=SaveLoadCore.SaveRigidbody(SavedShip.root.GetComponent<Rigidbody>());
		
		ModuleCore[] Modules=SavedShip.root.GetComponentsInChildren<ModuleCore>();
		List<object> ModuleDataArray=new List<object>();
		
		for(int i=0;i<Modules.Length;i++)
		{
			// ModuleID is renumbered by child order on every save, drones included, even though
			// drones are not written.
			Modules[i].ModuleID=i;
			if(Modules[i].IsDrone)
				continue;
		
			// Module record slots: 0 and 1 hold x and z, 2 yaw, 3 prefab ID, 4 module state, 5
			// faction, 9 component state, 10 connectors, 11 object IDs, 12 crew and 13 hotkey
			// console. Only horizontal position and yaw are kept.
			object[] OneModuleData=new object[14];
			OneModuleData[0]=Modules[i].transform.position.x;
			OneModuleData[1]=Modules[i].transform.position.z;
			OneModuleData[2]=Modules[i].transform.rotation.eulerAngles.y;
			OneModuleData[3]=Modules[i].PrefabID;
			OneModuleData[4]=Modules[i].Save();
			OneModuleData[5]=Modules[i].Faction;

			//try to save special parameters from core, hub, chair etc
			if(Modules[i].GetComponentInChildren<CommandModule>())
				OneModuleData[9]=Modules[i].GetComponentInChildren<CommandModule>().Save(); 
			// Each matching check overwrites slot 9, so the last component type found in this
			// order is the one stored.
			if(Modules[i].GetComponentInChildren<Storage>())
				OneModuleData[9]=Modules[i].GetComponentInChildren<Storage>().Save(); 
			
			Weapon GetWeap=Modules[i].GetComponentInChildren<Weapon>();

			if(GetWeap!=null)
				OneModuleData[9]=GetWeap.Save(); 

			//Mining
			if(Modules[i].GetComponentInChildren<DockingPort>())
				OneModuleData[9]=Modules[i].GetComponentInChildren<DockingPort>().Save();

			//Grabber
			Grabber GetGrab=Modules[i].GetComponentInChildren<Grabber>();

			if(GetGrab!=null)
				OneModuleData[9]=GetGrab.Save(); 

			//Production
			if(Modules[i].GetComponentInChildren<PartsStorage>())
				OneModuleData[9]=Modules[i].GetComponentInChildren<PartsStorage>().Save();
			SolarPanel GetSP=Modules[i].GetComponentInChildren<SolarPanel>();
			if(GetSP!=null)
				OneModuleData[9]=GetSP.Save();

			EngineeringBay GetENGB=Modules[i].GetComponentInChildren<EngineeringBay>();
			if(GetENGB!=null)
				OneModuleData[9]=GetENGB.Save();
			
			ShieldGenerator GetSH=Modules[i].GetComponentInChildren<ShieldGenerator>();
			if(GetSH!=null)
				OneModuleData[9]=GetSH.Save();	

			Hinge GetHinge=Modules[i].GetComponentInChildren<Hinge>();
			if(GetHinge!=null)
				OneModuleData[9]=GetHinge.Save();

			Piston GetPiston=Modules[i].GetComponentInChildren<Piston>();
			if(GetPiston!=null)
				OneModuleData[9]=GetPiston.Save();

			Engine GetEngine=Modules[i].GetComponentInChildren<Engine>();
			if(GetEngine!=null)
				OneModuleData[9]=GetEngine.Save();

			OneModuleData[10]=Modules[i].SaveConnectors();
						
			
			OneModuleData[11]=Modules[i].SaveObjectID();
			
			CrewModule GetCrew=Modules[i].GetComponentInChildren<CrewModule>();
			
			if(GetCrew)
				OneModuleData[12]=GetCrew.Save();

			HotkeyController GetConsole=Modules[i].GetComponentInChildren<HotkeyController>();

			if(GetConsole)
				OneModuleData[13]=GetConsole.Save();

			ModuleDataArray.Add(OneModuleData);
		}
		
		// LoadShipRoot loops up to this count when reading the records.
		ObjectsToSave[1]=ModuleDataArray.Count;
		ObjectsToSave[2]=ModuleDataArray.ToArray();
		
		
		return ObjectsToSave;
	}

	/// <summary>
	/// Rejects records whose slot 1 is not an array, spawns every root, then lets hinges and
	/// pistons link across all the spawned roots.
	/// </summary>
	public GameObject[] LoadShip(object[] ShipData, bool WorldLoad, int Faction)
	{
		bool NewVersion=false;

		//Detect old version file
		if(ShipData.Length>=2)
		if(ShipData[1].GetType()==typeof(object[]))
			NewVersion=true;

		// The user is notified and null is returned; every caller in this class checks for null.
		if(NewVersion==false)
		{						
			NotificationManager.Global.color=GameGUI.Global.ColorRed;
			NotificationManager.Global.MakeNotification("","This ship was saved before version 0.77. Unfortunately such files no longer supported.",20);			
			
			return null;
		}		


		object[] ListOfRoots=(object[])ShipData[0];
		GameObject[] RootsSpawned=new GameObject[ListOfRoots.Length];
		for(int i=0;i<ListOfRoots.Length;i++)
		{
			object[] OneRootData=(object[])ListOfRoots[i];
			RootsSpawned[i]=LoadShipRoot(OneRootData,Faction);
		}


		// Runs only after every root exists, since a hinge or piston may join parts on different
		// roots.
		for(int i=0;i<RootsSpawned.Length;i++)
		{
			Hinge[] Hinges=RootsSpawned[i].GetComponentsInChildren<Hinge>();
			foreach(Hinge HI in Hinges)
				HI.FinishLoad(RootsSpawned);
		}

		for(int i=0;i<RootsSpawned.Length;i++)
		{
			Piston[] Pistons=RootsSpawned[i].GetComponentsInChildren<Piston>();
			foreach(Piston HI in Pistons)
				HI.FinishLoad(RootsSpawned);
		}
		
		return RootsSpawned;
		
		
	}

	
	/// <summary>
	/// Builds one root: instantiates ShipRootPrefab, restores its rigidbody, spawns each module
	/// record, then links everything once all modules exist.
	/// </summary>
	public GameObject LoadShipRoot(object[] ShipData,int Faction=-1)
	{
		//Root

		object[] RootData=(object[])ShipData[0];
		GameObject SpawnedRoot= Instantiate(ShipRootPrefab);

		SaveLoadCore.LoadRigidbody(SpawnedRoot.GetComponent<Rigidbody>(),RootData);

		int Count=(int)ShipData[1];
		object[] StrModules=(object[])ShipData[2];


		//Settings
		List<Weapon> AllWeapons=new List<Weapon>();

		List<DockingPort> AllDockingPorts=new List<DockingPort>();

		for(int i=0;i<Count;i++)
		{
			object[] OneModuleRecord=(object[])StrModules[i];
			
			// Modules are placed at height 0 with only yaw rotation, matching what SaveShipRoot
			// stores.
			Vector3 Position=new Vector3((float)OneModuleRecord[0], 0 , (float)OneModuleRecord[1]);
			Quaternion Rotation=Quaternion.Euler(0,(float)OneModuleRecord[2],0);
			int PrefabID=(int)OneModuleRecord[3];
			
			// PrefabID indexes SpawnWindow.Global.Objects, so that list must keep the order it had
			// when the ship was saved.
			Transform PrefabForSpawn=SpawnWindow.Global.Objects[PrefabID].transform;
			Transform SpawnedModule=Instantiate(PrefabForSpawn,Position,Rotation);
			SpawnedModule.parent=SpawnedRoot.transform;
			// Resets the name so it lacks the "(Clone)" suffix that Instantiate adds.
			SpawnedModule.name=PrefabForSpawn.name;
			
			//Common
			ModuleCore ModuleScript= SpawnedModule.GetComponent<ModuleCore>();
			ModuleScript.RemovePhysicalComponents();//20.08.16 UPD
			ModuleScript.Load((object[])OneModuleRecord[4]);	
			
			// -1 keeps each module's saved faction.
			if(Faction!=-1)
				ModuleScript.SetFaction(Faction);

			//GLOBAL OBJECT NETWORK ID
			ModuleScript.LoadObjectID((int[])OneModuleRecord[11]);

			//CREW
			if(OneModuleRecord[12]!=null)
				ModuleScript.GetComponentInChildren<CrewModule>().Load((object[])OneModuleRecord[12], Faction);

			//Chair
			if(OneModuleRecord[9]!=null)
			{
				// Slot 9 is offered to every component type present, mirroring the checks in
				// SaveShipRoot.
				CommandModule Chair=SpawnedModule.GetComponentInChildren<CommandModule>();
				if(Chair!=null)
				{
					Chair.Load((object[])OneModuleRecord[9]);	

					// Command modules of faction 2 or 3 have their coreAI switched to AI control.
					if(ModuleScript.Faction==2 || ModuleScript.Faction==3)
					{
						if(Chair.coreAI!=null)
							Chair.coreAI.SetControlledByAI(true);
					}

				}
					
				//Hub and chest
				Storage GetSto=SpawnedModule.GetComponentInChildren<Storage>();
				if(GetSto!=null)
				{				
					GetSto.Load((object[])OneModuleRecord[9]);
				}
					
				//Weapon
				Weapon GetWeap=ModuleScript.GetComponentInChildren<Weapon>();
				if(GetWeap!=null)
				{					
					GetWeap.Load(OneModuleRecord[9]);
					AllWeapons.Add(GetWeap);
				}

				//Mining DockingPort
				DockingPort GetDP=SpawnedModule.GetComponentInChildren<DockingPort>();

				if(GetDP!=null)
				if(OneModuleRecord[9]!=null)
				{
										
					GetDP.Load(OneModuleRecord[9]);


					AllDockingPorts.Add(GetDP);
				}

				//Grabber 
				Grabber GetGr=SpawnedModule.GetComponentInChildren<Grabber>();
				if(GetGr!=null)
				{					
					GetGr.Load(OneModuleRecord[9]);
				}

				if(SpawnedModule.GetComponentInChildren<PartsStorage>())				
					SpawnedModule.GetComponentInChildren<PartsStorage>().Load((object[])OneModuleRecord[9]);

				SolarPanel GetSP=SpawnedModule.GetComponentInChildren<SolarPanel>();
				if(GetSP!=null)
					GetSP.Load((object[])OneModuleRecord[9]);	

				EngineeringBay GetENGB=SpawnedModule.GetComponentInChildren<EngineeringBay>();
				if(GetENGB!=null)
					GetENGB.Load((object[])OneModuleRecord[9]);	

				ShieldGenerator GetSH=SpawnedModule.GetComponentInChildren<ShieldGenerator>();
				if(GetSH!=null)
					GetSH.Load(OneModuleRecord[9]);	

				Hinge GetHinge=SpawnedModule.GetComponentInChildren<Hinge>();
				if(GetHinge!=null)
					GetHinge.Load((object[])OneModuleRecord[9]);

				Piston GetPiston=SpawnedModule.GetComponentInChildren<Piston>();
				if(GetPiston!=null)
					GetPiston.Load((object[])OneModuleRecord[9]);

				Engine GetEngine=SpawnedModule.GetComponentInChildren<Engine>();
				if(GetEngine!=null)
					GetEngine.Load((object[])OneModuleRecord[9]);	
			}

			ModuleScript.LoadConnectors((object[])OneModuleRecord[10]);

			//CHECK HOTKEY CONSOLE
			if(OneModuleRecord[13]!=null)
				ModuleScript.GetComponentInChildren<HotkeyController>().Load((object[])OneModuleRecord[13]);
		}
		
		

		// The attach and connect-to-ID calls run only after every module of this root has loaded
		// its object IDs.
		AttachAllJoints(SpawnedRoot);
		foreach(DockingPort GetDP in AllDockingPorts)
			GetDP.OnLoadFinished();




		foreach(Weapon GetWeap in AllWeapons)
			GetWeap.AttachToConnectedID();	
		

		Connector[] AllConnectors=SpawnedRoot.GetComponentsInChildren<Connector>();
		foreach(Connector CS in AllConnectors)
		{
			CS.ConnectToConnectedID();
		}
		
		

		// Notifies every component under the root that its parts changed.
		SpawnedRoot.BroadcastMessage("UpdateParts",SendMessageOptions.DontRequireReceiver);
		
		LoadedShipCoress.Add(SpawnedRoot);		
		
		return SpawnedRoot;
	}

	/// <summary>
	/// Calls AttachLocaly on every ModuleJoint under the given object.
	/// </summary>
	public void AttachAllJoints(GameObject ObShip)
	{
		ModuleJoint[] AllModules=ObShip.GetComponentsInChildren<ModuleJoint>();
		foreach (ModuleJoint OneModule in AllModules)
		{
			OneModule.AttachLocaly();
		}
	}	

}
