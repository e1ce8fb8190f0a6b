/*
 * Spawns NPC ships on the server from ship files ranked by difficulty. Clients ask for quad-sector
 * activation by RPC. The server activates each quad sector once. If the sector's owner faction is
 * 3, it spawns one to three ships whose difficulties share three times the sector's protection
 * level. With orbital mechanics on, Update instead spawns ships near the active ship on countdown
 * timers, and also whenever a command module's MiningTime reaches 20 s. Every spawn picks a prefab
 * through GetShipIDWithDifficulty and loads it via ShipSaver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour 
{
	public static EnemySpawner Global;

	public GameObject WarpOutEffect;

	public bool Active = true;
	/// <summary>
	/// Each timer counts down from its interval and resets to it after each spawn.
	/// </summary>
	public float Interval1 = 120f;
	public float Interval2 = 60f;
	public float Timer1;
	public float Timer2;

	[Header ("Debug")]
	public int ForceSpawnID = -1;

	[System.Serializable]
	public class ShipPrefab 
	{
		/// <summary>
		/// Relative file name; spawning prepends "NPS/" and appends ".ship".
		/// </summary>
		public string Path;
		public float Difficulty;
	}
	public List <ShipPrefab> Ships;

	void Awake ()
	{
		Global = this;
	}

	void Start ()
	{
		Timer1 = Interval1;
		Timer2 = Interval2;
	}

	public void ActivateQuadSector (int X, int Y) 
	{
		if (!WorldCreator.Global.GenerateEnemies) 
		{
			return;
		}

		Debug.Log ("Sending request to activate sector");
		// The server handles the request directly, and clients forward it to the server.
		if (Network.isServer) 
		{
			ActivateQuadSectorRequest (X, Y);
		} 
		else 
		{
			GetComponent <NetworkView>().RPC ("ActivateQuadSectorRequest", RPCMode.Server, X, Y);
		}
	}

	[RPC]
	public void ActivateQuadSectorRequest (int X, int Y)
	{
		if (!Network.isServer) 
		{
			DebugCore.DebugLogErrorOnlyForServer();
			return;
		}

		Debug.Log ("Received request from client, he want to activate sector: " + X + " " + Y);

		// Out-of-range coordinates are ignored, which keeps edge neighbours from the 3x3
		// activation harmless.
		if (X < 0 || Y < 0 || 
			X >= StarSystem.Global.QuadSectors.GetLength (0) || 
			Y >= StarSystem.Global.QuadSectors.GetLength (1)) 
		{
			return;
		}

		// The Active flag makes each quad sector spawn at most once.
		if (!StarSystem.Global.QuadSectors [X, Y].Active) 
		{
			StarSystem.Global.QuadSectors [X, Y].Active = true;
			Vector3 CenterPos = StarSystem.Global.GetCenterPosOfQuadSector (X, Y);
			int Sector = StarSystem.Global.GetSector (CenterPos);
			
			// -1 means the quad sector's centre lies in no sector.
			if (Sector != -1) 
			{
				int Faction = StarSystem.Global.Sectors[Sector].OwnedByFaction;
				float Difficulty = StarSystem.Global.Sectors[Sector].ProtectionLevel;
				
				if (Faction == 3) 
				{
					// The integer Random.Range excludes its upper bound, so this yields 1 to 3
					// ships.
					int AmountToSpawn = Random.Range (1, 4);
					Debug.Log ("AI ship spawn: " + "Let's create " + AmountToSpawn + " ships");

					Debug.Log ("AI ship spawn: " + "Sector level " + Difficulty * 3f);
					// With ProtectionLevel 50 and 3 ships, each ship targets 50*3/3 = 50.
					float ComplexityPerShip = Difficulty * 3f / AmountToSpawn;
					Debug.Log ("AI ship spawn: " + "ComplexityPerShip " + ComplexityPerShip);
					
					for (int i = 0; i < AmountToSpawn; i++)  
					{
						Vector3 pos = StarSystem.Global.GetRandomPosInQuadSector (X, Y);
						// Spots without 10 units of free space are skipped, so fewer ships may
						// appear.
						bool CheckResults = CursorSpaceChecker.Global.CheckFreeSpaceInPos (pos, 10f);
						
						if (CheckResults) 
						{
							SpawnEnemy (pos, ComplexityPerShip, false);
						} 
						else
							Debug.LogWarning	("There is no free space for enemy ship");
					}
				}

				Debug.Log ("Quad sector activated: " + X + " " + Y);
			}	
		}
	}

	void Update ()
	{
		if (!Active || !GameManager.Global.GameStarted) 
		{
			return;
		}

		if (Network.isServer && ShipSwitcher.Global.ActiveComModule != null && GameManager.Global.OrbitalMechanics) 
		{
			Planet planet = null;
			if (ShipSwitcher.Global.ActiveComModule.moduleCore.PartOf != null && 
				ShipSwitcher.Global.ActiveComModule.moduleCore.PartOf.GetComponent <Gravity>() != null)
				planet = ShipSwitcher.Global.ActiveComModule.moduleCore.PartOf.GetComponent <Gravity>().InPlanetSoI;
			
			// Outside any planet's sphere of influence nothing spawns.
			if (planet == null)
				return;
			
			if (planet.Index == 0) 
			{
				Timer1 -= Time.deltaTime;
				if (Timer1 <= 0f) 
				{
					Timer1 = Interval1;
					SpawnEnemy (ShipSwitcher.Global.ActiveShipCore, Random.Range (50f, 300f), true);
				}
				foreach (CommandModule comModule in ShipSwitcher.Global.AllCommandModules)
				{
					// Each command module that has mined for 20 s triggers one spawn and starts
					// counting again from zero.
					if (comModule != null && comModule.MiningTime >= 20f) 
					{
						comModule.MiningTime = 0f;
						SpawnEnemy (ShipSwitcher.Global.ActiveShipCore, Random.Range (50f, 200f), true);
					}
				}
			}

			if (planet.Index == 4 || planet.Index == 5) 
			{
				Timer2 -= Time.deltaTime;
				if (Timer2 <= 0f) 
				{
					Timer2 = Interval2;
					SpawnEnemy (ShipSwitcher.Global.ActiveShipCore, Random.Range (150f, 2000f), true);
				}
			}
		}
	}

	public void TestSpawnEnemyShips () 
	{
		Debug.Log ("TestSpawnEnemyShips");
		StartCoroutine ("TestSpawnEnemyShipsCoroutine");
	}

	IEnumerator TestSpawnEnemyShipsCoroutine () 
	{
		Vector3 PlayerShipPos = ShipSwitcher.Global.ActiveComModule.transform.position;
		
		for (int i = 0; i < Ships.Count; i++) 
		{
			// Lines the prefabs up along x 20 units apart, starting 20 units from the player, so
			// index 2 lands at +60.
			Vector3 SpawnPos = PlayerShipPos + new Vector3 (20f + (i * 20f), 0f, 0f);
			SpawnShipWithID (null, i, SpawnPos, true);
			yield return new WaitForSeconds (0.5f);
		}
	}

	void SpawnEnemy (ShipCore ForShip, float Difficulty, bool WithWarpEffect)
	{
		Vector3 PlayerShipPos = ShipSwitcher.Global.ActiveComModule.transform.position;
		// Places the ship at a random point on a 50-unit circle around the active command module.
		Vector3 SpawnPos = Utility.RandomPointOnCircle (PlayerShipPos, 50f);

		int Index = GetShipIDWithDifficulty (Difficulty);

		SpawnShipWithID (ForShip, Index, SpawnPos, WithWarpEffect);
	}

	void SpawnEnemy (Vector3 Pos, float Difficulty, bool WithWarpEffect) 
	{
		int Index = GetShipIDWithDifficulty (Difficulty);
		
		SpawnShipWithID (null, Index, Pos, WithWarpEffect);
	}

	void SpawnShipWithID (ShipCore ForShip, int PrefabID, Vector3 Pos, bool WithWarpEffect)
	{
		if (!Network.isServer) 
		{
			DebugCore.DebugLogErrorOnlyForServer();
			return;
		}

		string PrefabPath = "NPS/" + Ships [PrefabID].Path + ".ship";
		// The reduced level applies only to this instantiation and is restored to 1 right after
		// it.
		ShipSaver.Global.SpawnedShipLevel = 0.2f;
		ShipSaver.Global.InstantiateShipFromFile (PrefabPath, Pos, 3);
		ShipSaver.Global.SpawnedShipLevel = 1f;
	}

	[RPC]
	GameObject SpawnShipWithIDAnswer (int ForShipID, int PrefabID, Vector3 Pos, bool WithWarpEffect)
	{
		GameObject ForShip = null;
		// -1 means no reference ship, so the new ship gets an orbital push instead of copying a
		// velocity.
		if (ForShipID != -1) 
		{
			ForShip = NetworkUtility.FindObjectWithID (ForShipID).gameObject;
		}

		GameObject NewShip = WorldCreator.Global.LoadNPCFromFile ("NPS/" + Ships[PrefabID].Path + ".ship", Pos, 3);
		if (ForShip != null) 
		{
			NewShip.GetComponent <Rigidbody>().velocity = ForShip.GetComponent <Rigidbody>().velocity;
		} 
		else  
		{
			AutoStartOrbiting.ApplyForce (NewShip.GetComponent <Rigidbody>());
		}

		if (WithWarpEffect) 
		{
			CreateWarpEffect (Pos, NewShip.GetComponent <Rigidbody>().velocity);
		}

		ShipCore Core = NewShip.GetComponent <ShipCore>();
		Core.UpdateParts();

		foreach (ShieldGenerator shieldGen in Core.Shields) 
		{
			// NPC shields start at 80% of maximum.
			shieldGen.CurrentHP = shieldGen.MaximumHP * 0.8f;
		}

		Core.GetMainCommandModule().coreAI.ShouldBeDespawnedOnIdle = true;
		SetupDifficultyLevelForNPC (Core, GameManager.Global.EnemyDifficultyLevel);

		return NewShip;
	}

	public string GetShipNameWithDifficulty (float Difficulty) 
	{
		int index = GetShipIDWithDifficulty (Difficulty);
		return Ships [index].Path;
	}

	public int GetShipIDWithDifficulty (float Difficulty) 
	{
		// Picks the closest difficulty, then chooses at random among all ships with exactly that
		// difficulty. For difficulties [50,100,100,200] and a request of 120, index 1 or 2 is
		// returned.
		int Index = -1;

		float MinimalDif = float.PositiveInfinity;
		float SuitableDifficulty = -1f;

		for (int i = 0; i < Ships.Count; i++) 
		{
			float Dif = Mathf.Abs (Difficulty - Ships [i].Difficulty);
			if (MinimalDif > Dif) 
			{
				MinimalDif = Dif;
				Index = i;

				SuitableDifficulty = Ships [i].Difficulty;
			}
		}

		List <int> SuitableIndexes = new List<int>();
		for (int i = 0; i < Ships.Count; i++) 
		{
			// Exact equality holds because SuitableDifficulty was copied from this same list.
			if (Ships[i].Difficulty == SuitableDifficulty)
				SuitableIndexes.Add (i);
		}

		int RandomIndex = Random.Range (0, SuitableIndexes.Count);
		int FinalIndex = SuitableIndexes [RandomIndex];

		return FinalIndex;
	}

	public void SetupDifficultyLevelForNPC (ShipCore ForShip, float Factor) 
	{
		// Applies one quality factor to hull modules, turret weapons that have one attached,
		// rocket launchers and shields.
		foreach (ModuleCore module in ForShip.ConsistOfModules) 
		{
			module.hitPoints.Quality = Factor;
		}

		foreach (TurretController turret in ForShip.TurretControllers) 
		{
			if (turret.ConnectedWeaponJoint.AttachedWeapon != null) 
			{
				turret.ConnectedWeaponJoint.AttachedWeapon.Quality = Factor;
			}
		}

		foreach (RocketLauncher rLauncher in ForShip.RocketLaunchers) 
		{
			rLauncher.GetComponent <Weapon>().Quality = Factor;
		}

		foreach (ShieldGenerator shield in ForShip.Shields) 
		{
			shield.SetQuality (Factor);
		}
	}

	public void CreateWarpEffect (Vector3 SpawnPos, Vector3 Velocity) 
	{
		GameObject warpOut = Instantiate (WarpOutEffect, SpawnPos, Quaternion.identity);
		warpOut.GetComponent <Rigidbody>().velocity = Velocity;
	}

	public void PopulateSectorWithNPC (int SectorID, int ShipsAmount) 
	{
		for (int i = 0; i < ShipsAmount; i++) 
		{
			// Each ship gets a random position in the sector and the sector's protection level as
			// its difficulty.
			Vector3 Pos = StarSystem.Global.GetRandomPosInSector (SectorID);
			SpawnEnemy (Pos, StarSystem.Global.Sectors [SectorID].ProtectionLevel, false);
		}
	}
}
