/*
 * Turns the running world into a nested object array and back, and rotates numbered autosaves.
 * SaveWorldToData builds a header of settings followed by sections from the world creator, ships,
 * players and ID allocator, and both the menu save and the autosave hand that array to
 * FileBrowser.SaveFile. LoadWorldFromData clears the world and reads the same sections back by
 * position, checking the header length so that shorter headers still load. SaveRigidbody and
 * LoadRigidbody pack and unpack a body's planar state for the section savers.
 */
using System.IO;
using UnityEngine;

public class SaveLoadCore : MonoBehaviour 
{
	public static SaveLoadCore Global;

	/// <summary>
	/// Seconds since the last autosave; it advances only on the server while a game is running.
	/// </summary>
	public float AutoSaveTimer;

	/// <summary>
	/// Set false while a menu save runs and true once it finishes; if the save throws partway, the
	/// flag stays false and the next Update shows the failure notification.
	/// </summary>
	private bool SavingCompleted = true;
	/// <summary>
	/// Number of autosave slots kept on disk, named "AutoSave 1" through "AutoSave N".
	/// </summary>
	public int MaxAutoSaves = 9;



	///// Main /////

	private void Awake()
	{
		Global = this;
	}



	private void Update()
	{
		if (GameManager.Global.GameStarted && Network.isServer)
		{
			AutoSaveTimer += Time.deltaTime;
			// autosave timer
			if (GameSettings.Global.AutoSaveInterval > 0 && AutoSaveTimer >= GameSettings.Global.AutoSaveInterval)
			{
				AutoSaveTimer = 0f;
				Debug.Log("Auto save");
				PerformAutoSave();
			}
		}

		if (!SavingCompleted)
		{
			// The flag is reset first, so the warning appears once per failed save rather than
			// every frame.
			SavingCompleted = true;
			Debug.LogWarning("Save was not completed!");
			string FilePath = "Please locate game folder: steamapps/common/Celestial Command/CelestialCommand_Data, and send file: output_log.txt to our email: support@studio.example";
			NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(222),
				LocalizationCore.GetTextByID(223) + " " + FilePath, 600f);
		}
	}
	///// Main /////



	///// AutoSave /////
	// performs autosave
	public void PerformAutoSave()
	{
		// cycle through saving
		for (int i = MaxAutoSaves; i > 0; i--)
		{
			// Slots are walked from highest to lowest so that each file moves into a slot already
			// emptied. With 9 slots, slot 9 is deleted, 8 moves to 9, and so on until 1 moves to
			// 2, which leaves "AutoSave 1" free. File.Move fails when the target exists, so this
			// order matters.
			if (File.Exists("Saves/AutoSave " + i + ".world"))
			{
				if (i == MaxAutoSaves)
				{
					File.Delete("Saves/AutoSave " + i + ".world");
				}
				else
				{
					File.Move("Saves/AutoSave " + i + ".world", "Saves/AutoSave " + (i + 1) + ".world");
				}
			}
		}

		object[] SaveFileData = SaveWorldToData();
		// The newest autosave always takes slot 1.
		FileBrowser.SaveFile(SaveFileData, "AutoSave 1");

		NotificationManager.Global.color = GameGUI.Global.ColorGreen;
		NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(221), 
			string.Empty,
			5f);
	}
	///// AutoSave /////



	///// Manual Save ///// 
	// For general save via menu
	public void SaveFromMenu(string FileName)
	{
		NotificationManager.Global.color = GameGUI.Global.ColorGreen;
		NotificationManager.Global.MakeNotification(string.Empty, 
			LocalizationCore.GetTextByID(221),
			5f);

		Debug.Log("Starting save sequence ========================================================");
		SavingCompleted = false;
		object[] SaveFileData = SaveWorldToData();
		Debug.Log("World data successfully saved to object[]");
		FileBrowser.SaveFile(SaveFileData, FileName);
		Debug.Log("Saving completed ==============================================================");
		SavingCompleted = true;
	}
	///// Manual Save ///// 





	///// General Save ///// 
	// CORE PART - for both manual and auto saves
	public object[] SaveWorldToData()
	{
		// The header order is the file format: LoadWorldFromData reads each field at the same
		// index, so new fields go on the end and existing ones must not be reordered.
		object[] AllData = new object[15];
		AllData[0] = GameManager.Global.Version;                        // string
		AllData[1] = WorldCreator.Global.WorldName;                     // string
		AllData[2] = GameManager.Global.GameTime;                       // float
		AllData[3] = Utility.GetDateTime();                             // string
		AllData[4] = GameManager.Global.SandboxMode;                    // bool
		AllData[5] = GameSettings.Global.StarMass;                      // float
		AllData[6] = GameSettings.Global.PlanetMass;                    // float
		AllData[7] = GameSettings.Global.EngineThrust;                  // float
		AllData[8] = GameSettings.Global.FuelConcumption;               // float
		AllData[9] = GameSettings.Global.ReactionWheelTorque;           // float
		AllData[10] = GameManager.Global.PublicServer;                  // bool
		AllData[11] = GameManager.Global.OrbitalMechanics;              // bool
		AllData[12] = GameManager.Global.OrbitalMode;                   // bool
		AllData[13] = GameManager.Global.CollisionDamageFactor;         // float
		AllData[14] = GameSettings.Global.Friction;                     // float

		Debug.Log("File data save completed");


		// The five sections are positional too; the loader expects the header at 0 and treats the
		// ID allocator at 4 as optional.
		object[] WorldData = new object[]
			{
				AllData,									// file description: version, saving time
				WorldCreator.Global.Save(),					// world stats
				ShipSaver.Global.SaveAllShips(),			// ships
				PlayersDatabase.Global.Save(),				// player base
				IdAllocator.Global.Save()					// id allocator
			};

		Debug.Log("World save completed");
		return WorldData;
	}




	// used in Delayed File Loader
	public void LoadWorldByName(string WorldName)
	{
		// The path is built from the bare name, so "Moon" loads "Saves/Moon.world".
		object[] LoadedData = FileBrowser.LoadFile("Saves/" + WorldName + ".world");
		LoadWorldFromData(LoadedData);
		// The name is applied after Clear and Load have run, so the world ends up named after its
		// file.
		WorldCreator.Global.WorldName = WorldName;
	}



	//CORE PART = loads&spawns world
	public void LoadWorldFromData(object[] LoadedData)
	{
		Debug.Log("World loading...");

		// clear world
		WorldCreator.Global.Clear();

		// file description
		object[] FileData = (object[])LoadedData[0];
		// Unboxing needs the exact stored type, so each cast in this method has to match the type
		// that was boxed at save time.
		GameManager.Global.GameTime = (double)FileData[2];
		// Each header block is read only when the array is long enough. A header with 11 entries
		// sets sandbox mode, the mass, thrust, fuel and torque values and PublicServer, and leaves
		// the orbital settings, damage factor and friction at their current values.
		if (FileData.Length >= 5)
		{
			GameSettings.Global.SetSandboxModeToggle((bool)FileData[4]);
		}
		if (FileData.Length >= 10)
		{
			GameSettings.Global.StarMass = (float)FileData[5];
			GameSettings.Global.PlanetMass = (float)FileData[6];
			GameSettings.Global.EngineThrust = (float)FileData[7];
			GameSettings.Global.FuelConcumption = (float)FileData[8];
			GameSettings.Global.ReactionWheelTorque = (float)FileData[9];
		}
		if (FileData.Length >= 11)
		{
			GameManager.Global.PublicServer = (bool)FileData[10];
		}
		else
		{
			// A header without entry 10 loads as a private server instead of keeping the previous
			// setting.
			GameManager.Global.PublicServer = false;
		}

		if (FileData.Length > 11)
		{
			GameManager.Global.OrbitalMechanics = (bool)FileData[11];
		}

		if (FileData.Length > 12)
		{
			GameManager.Global.OrbitalMode = (bool)FileData[12];
		}

		if (FileData.Length > 13)
		{
			GameManager.Global.CollisionDamageFactor = (float)FileData[13];
		}

		if (FileData.Length > 14)
		{
			GameSettings.Global.Friction = (float)FileData[14];
		}

		// world stats
		WorldCreator.Global.Load((object[])LoadedData[1]);

		// ships
		ShipSaver.Global.LoadAllShips((object[])LoadedData[2]);
		// The base station is looked up by object ID only after the ships are loaded, so the
		// object with that ID exists; a value of 0 or less means there is none.
		if (WorldCreator.Global.BaseStationIDtoLoad > 0)
			WorldCreator.Global.BaseStation = NetworkUtility.FindObjectWithID(WorldCreator.Global.BaseStationIDtoLoad).transform;

		// players
		PlayersDatabase.Global.Load((object[])LoadedData[3]);

		// id allocator
		if (LoadedData.Length > 4)
		{
			// Skipped when the data has only four sections, which leaves the allocator as it was.
			IdAllocator.Global.Load((object[])LoadedData[4]);
		}

		// prepare ships to be chosen - in case of game loading due to active ship selection
		ShipSwitcher.Global.GetAllShips(false);

		GameManager.Global.ActivateGameGUI();

		if (Network.isServer)
		{
			GameManager.Global.ReallocateViewID();
		}
	}
	///// General Save ///// 



	///// Unit save methods ///// 
	// generic universal PACK rigidbody for save/load
	public static object SaveRigidbody(Rigidbody SavedRigidbody)
	{
		// Packs a body into ten slots: x and z position, yaw, x and z velocity, yaw rate, object
		// ID, name, drag and angular drag. The y position and the x and z rotations are not
		// stored.
		object[] Packed = new object[10];

		Packed[0] = SavedRigidbody.transform.position.x;
		Packed[1] = SavedRigidbody.transform.position.z;
		Packed[2] = SavedRigidbody.transform.eulerAngles.y;
		Packed[3] = SavedRigidbody.velocity.x;
		Packed[4] = SavedRigidbody.velocity.z;
		Packed[5] = SavedRigidbody.angularVelocity.y;

		if (SavedRigidbody.GetComponent<ObjectID>() != null)
		{
			Packed[6] = SavedRigidbody.GetComponent<ObjectID>().ID;
		}
		else
		{
			// A body without an ObjectID is saved with ID 0.
			Packed[6] = 0;
		}

		Packed[7] = SavedRigidbody.gameObject.name;
		Packed[8] = SavedRigidbody.drag;
		Packed[9] = SavedRigidbody.angularDrag;
		return Packed;
	}




	// generic universal UNPACK rigidbody for save/load
	public static void LoadRigidbody(Rigidbody LoadedRigidbody, object[] RigidbodyData)
	{
		float xPos = (float)RigidbodyData[0];
		float zPos = (float)RigidbodyData[1];
		// The y position is forced to 0 and only the yaw is restored, matching the planar data
		// SaveRigidbody writes.
		LoadedRigidbody.transform.position = new Vector3(xPos, 0, zPos);

		float yRot = (float)RigidbodyData[2];
		LoadedRigidbody.transform.eulerAngles = new Vector3(0, yRot, 0);

		float xVelocity = (float)RigidbodyData[3];
		float zVelocity = (float)RigidbodyData[4];
		LoadedRigidbody.velocity = new Vector3(xVelocity, 0, zVelocity);

		float AngularVelocity = (float)RigidbodyData[5];
		LoadedRigidbody.angularVelocity = new Vector3(0, AngularVelocity, 0);

		// The loaded body must carry an ObjectID component for this assignment.
		LoadedRigidbody.GetComponent<ObjectID>().ID = (int)RigidbodyData[6];

		LoadedRigidbody.gameObject.name = (string)RigidbodyData[7];

		// Both drag values are optional, so eight-entry data still loads and the body keeps its
		// current drag.
		if (RigidbodyData.Length > 8)
		{
			LoadedRigidbody.drag = (float)RigidbodyData[8];
		}

		if (RigidbodyData.Length > 9)
		{
			LoadedRigidbody.angularDrag = (float)RigidbodyData[9];
		}
	}
	///// Unit save methods ///// 
}
