/*
 * Builds, clears, saves and restores the game world: the star, planets, moons, asteroid fields and
 * NPC space stations. Generate seeds Unity's global Random and then takes one of two layouts,
 * chosen by GameManager.Global.OrbitalMechanics: planets on rail orbits around a star with rings
 * and a belt of asteroids, or planets and moons scattered in two disks over generated sectors.
 * Both layouts end in GenerateNPC, which places stations through CreateNPCStation. Save packs
 * planets, asteroids, background and sector data into a ten-slot object array, and Load rebuilds
 * the world from it. The singleton Global is set in Awake, and resource IDs are resolved in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldCreator : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other components can only rely on it from their own Start onward.
	/// </summary>
	public static WorldCreator Global;

	/// <summary>
	/// Static, so it stays true across instances once Generate has finished.
	/// </summary>
	public static bool WorldCreated;
	public bool CleanWorld;
	public string WorldName;
	/// <summary>
	/// Changing this to 2 makes the count of int.Parse-derived values unaffected; it is read by no
	/// method shown here.
	/// </summary>
	public int StartingPlanet = 2;
	public float StarSystemRadius = 7000;
	public int BigAsteroidsAmount = 250;
	public int SmallAsteroidsAmount = 250;
	public float AsteroidBeltWidth=200;
	public float AmountInAsteroidsFactor=1;
	public int UsedSeed;

	public StarSystem StarSystemClass;

	public bool TutorialWorld;

	[Header("Space Background")]
	public bool BlackSpaceBackground;
	public int SpaceBackgroundColorID;
	public Color BlackBGCamera;
	public Color BlackBGAmbient;
	public Color BlueBGCamera;
	public Color BlueBGAmbient;

	/// <summary>
	/// Copied from save slot 4 by Load; -1 means no base station was saved.
	/// </summary>
	public int BaseStationIDtoLoad = -1;

	[Header("Prefabs")]
	public Planet StarPrefab;//The star can be created without orbital mechanics
	public Planet PlanetPrefab;
	public GameObject[] Planets;
	public AsteroidSpawnerOrbital AsteroidGenerator;
	public AsteroidSpawnerOrbital AsteroidGeneratorLarge;
	public AsteroidSpawner AsteroidSpawnerStatic;
	public float AsteroidsBeltHeight;
	public int StationsCount = 2;
	public int EnemiesCount = 5;
	public bool GenerateEnemies;
	public bool GenerateStations;
	public GameObject AsteroidBeltBorders;//The borders of asteroid belt
	public Transform StaticAsteroid;
	[Header("Created")]
	public GameObject[] Asteroids;
	public GameObject[] AsteroidsLarge;
	public GameObject[] LoadedAsteroids;

	[Header("NPC")]
	public GameObject[] NPCStationsPrefabs;
	public List<GameObject> CreatedNPC;
	public Transform BaseStation;


	[Header("Resource Distribution")]
	public ResourceArea[] Areas;
	public string[] PlanetsTypes;

	public LookAtShip LightHolder;

	[Header("Liquid Space")]
	public GameObject LocationsInBeltGrid;
		
	[Header("Nav Mesh")]
	public GameObject NavMeshPlane;

	[System.Serializable]
	public class ResourceArea{//Асссоциации между регионом и ресурсами
		public string[] Resources;
		public int[] ResourcesID;

		public void UpdateResourcesID(){//В данный момент метод вызывается в WorldCreator.Start, так как ResourcesList грузится первым. Но если потребуется его использование еще где либо потребуется вызывать там заранее
			ResourcesID = new int[Resources.Length];//Получает пользовательский ввод названий ресурсов и сохраняет их ID
			for (int I = 0; I < Resources.Length; I++) {
				ResourcesID[I] = ResourcesList.Global.GetIndexByName(Resources[I]);
			}
		}
	}

	void Awake () {
		Global = this;

		// The array has eight slots, indices 0 to 7, filled in the order below.
		PlanetsTypes = new string[8];//Models Planets types. For V1.0
		PlanetsTypes[0] = "Gas giant";
		PlanetsTypes[1] = "Ice";
		PlanetsTypes[2] = "Lava";
		PlanetsTypes[3] = "Moon";
		PlanetsTypes[4] = "Oceanic";
		PlanetsTypes[5] = "Sand";
		PlanetsTypes[6] = "Terrestrial";
		PlanetsTypes[7] = "Storm";

	}
	void Start(){
		// Resolves names to IDs once per area. ResourcesID stays null until this has run, so
		// GetResourcesForAreaType must not be called before Start.
		foreach (var I in Areas) {
			I.UpdateResourcesID ();
		}
	}
	void Update () {
		
	}

	public void SetSpaceBackground(int NewValue){
		SpaceBackgroundColorID = NewValue;
		UpdateBackgroundColor ();
		Debug.Log("BlackSpaceBackground is set to " + NewValue);
	}

	/// <summary>
	/// Only IDs 0, 1 and 2 change anything. Any other value leaves the camera background and
	/// ambient light as they were. ID 1 uses pure black, not the BlackBG colors.
	/// </summary>
	public void UpdateBackgroundColor(){
		if(SpaceBackgroundColorID == 0){
			GameManager.Global.BackgroundCamera.backgroundColor = BlackBGCamera;
			RenderSettings.ambientLight = BlackBGAmbient;
		} 
		if(SpaceBackgroundColorID == 1){
			GameManager.Global.BackgroundCamera.backgroundColor = Color.black;
			RenderSettings.ambientLight = Color.black;
		}
		if(SpaceBackgroundColorID == 2){
			GameManager.Global.BackgroundCamera.backgroundColor = BlueBGCamera;
			RenderSettings.ambientLight = BlueBGAmbient;
		}
	}

	/// <summary>
	/// Duplicates are kept, so a resource listed in two areas appears twice. A negative AreaIndex
	/// returns an empty array. An index past the end of Areas throws.
	/// </summary>
	public int[] GetResourcesForAreaType(int AreaIndex){
		List<int> Result = new List<int> ();
		// Collects the resources of every area up to AreaIndex, the area at AreaIndex included, so
		// 0 returns the resources of area 0.
		for (int i = 0; i <= AreaIndex; i++) {
			ResourceArea R = Areas [i];
			foreach (var I in R.ResourcesID) {
				Result.Add (I);
			}
		}
		return Result.ToArray();
	}

	public void SetStationsCount(string NewValue){
		// int.Parse throws a FormatException on empty or non-numeric text, so an empty input field
		// reaching any of these string setters fails.
		StationsCount = int.Parse (NewValue);
	}

	public void SetEnemiesCount(string NewValue){
		EnemiesCount = int.Parse (NewValue);
	}

	public void SetBigAsteroidsAmount(string NewValue){
		BigAsteroidsAmount = int.Parse (NewValue);
	}

	public void SetSmallAsteroidsAmount(string NewValue){
		SmallAsteroidsAmount = int.Parse (NewValue);
	}

	public void SetGenerateEnemies(bool NewValue){
		GenerateEnemies = NewValue;
	}
	public void SetGenerateStations(bool NewValue){
		GenerateStations = NewValue;
	}

	void CreateStar(){

		// Writes into slot 0, so StarSystemClass.Planets must already be allocated with at least
		// one slot; Generate and Load both allocate it first.
		StarSystemClass.Planets [0] = Instantiate (StarPrefab);

		StarSystemClass.Planets [0].Radius = 200;
		StarSystemClass.Planets [0].Density = 0.05f;
		StarSystemClass.Planets [0].UpdateParameters (true);
	}

	/// <summary>
	/// OrbitRenderer is touched only after UpdateRenderState has applied Render = true. The line is
	/// white at 20% alpha.
	/// </summary>
	public static void SetupPlanetTrajectory(OrbitTrajectory orbitTrajectory){
		orbitTrajectory.Render = true;
		orbitTrajectory.UpdateRenderState ();
		orbitTrajectory.OrbitRenderer.color = new Color (1, 1, 1, 0.2f);
		orbitTrajectory.OrbitRenderer.GetComponentInChildren <ScreenScaleLine> ().ScaleFactor = 0.001f;
		orbitTrajectory.OrbitRenderer.DisplayApsis = false;
		orbitTrajectory.DontRemoveOnDeselection = true;
	}

	public void Generate(int Seed = 0, bool ForMenu = false){
		Debug.Log ("World generated. Seed: " + Seed + " For menu: " + ForMenu);
		// Random.Range with ints excludes the upper bound, so a new seed is 0 to 9998.
		if (Seed == 0) {
			Seed = Random.Range (0, 9999);
		}
		// Seeding the global generator makes the same seed replay the same world only while every
		// later Random call runs in the same order. Adding, removing or reordering a Random call
		// changes the worlds produced from old seeds.
		Random.seed = Seed;
		UsedSeed = Seed;

		if (GameManager.Global.OrbitalMechanics) {
			int PlanetsCount = 5;
			int OrbitsMargin = 500;
			// With the defaults 7000 and 500 this is (7000 - 500 - 500) / 6 = 1000.
			float DistanceBetweenOrbits = (StarSystemRadius - OrbitsMargin - OrbitsMargin) / (PlanetsCount + 1);

			// One slot for the star plus five planets. The star goes in slot 0 and planet i in
			// slot i.
			StarSystemClass.Planets = new Planet[PlanetsCount + 1];

			CreateStar ();

			for (int i = 1; i <= PlanetsCount; i++) {

				float CurrentOrbitRadius = OrbitsMargin + DistanceBetweenOrbits * i;
				// Planets 4 and 5 skip a slot. With the defaults the orbit radii are 1500, 2500
				// and 3500, then 5500 and 6500, which leaves 4500 free for the asteroid belt.
				if (i > 3)
					CurrentOrbitRadius = OrbitsMargin + DistanceBetweenOrbits * (i + 1);

				Planet NewPlanet = Instantiate(PlanetPrefab);
				NewPlanet.Index = i;
				NewPlanet.name = "Planet " + i;
				NewPlanet.Name = "Planet " + i;
				NewPlanet.Radius = Random.Range (90, 100);//Use LoadedRadius instead if not generated
				// Half the orbit spacing minus 20, so 480 with the defaults, which keeps
				// neighbouring gravity spheres apart.
				NewPlanet.GravityRadius = DistanceBetweenOrbits / 2 - 20;
				NewPlanet.Density = 0.004f;//Plutons density
				NewPlanet.RotationVelocity = 0;

				// The component is stored on the planet as well as in the local variable. Start is
				// called here by hand so the orbit is set up before UpdateParameters runs in the
				// same frame.
				OrbitOnRails Orbit = NewPlanet.orbitOnRails = NewPlanet.gameObject.AddComponent<OrbitOnRails> ();
				Orbit.CenterPlanet = StarSystemClass.Planets [0];
				Orbit.Phase = Random.Range (0, 2 * Mathf.PI);
				Orbit.SetOrbitRadius (CurrentOrbitRadius);//Or used LoadedOrbitRadius and Velocity
				Orbit.Start ();

				NewPlanet.UpdateParameters (false);
				StarSystemClass.Planets [i] = NewPlanet;
				Debug.Log ("New planet created in position: " + NewPlanet.transform.position);
			}
			// Menu worlds get only the star and planets, with no asteroids, stations or enemy
			// spawning.
			if (!ForMenu) {

				for (int i = 1; i < StarSystem.Global.Planets.Length; i++) {
					// The area type is chosen per planet index. It is later used as AreaIndex in
					// GetResourcesForAreaType, so a higher type also includes the resources of
					// every lower area.
					if (i == 1) AsteroidGenerator.AreaType = 1;
					if (i == 2) AsteroidGenerator.AreaType = 0;
					if (i == 3) AsteroidGenerator.AreaType = 1;
					if (i == 4) AsteroidGenerator.AreaType = 3;
					if (i == 5) AsteroidGenerator.AreaType = 3;
					AsteroidGenerator.GenerateSmall = true;
					AsteroidGenerator.transform.position = StarSystem.Global.Planets [i].transform.position;
					// The ring sits halfway between the atmosphere and the gravity radius and is
					// 10% wide.
					AsteroidGenerator.InnerRadius = (StarSystem.Global.Planets [i].AtmosphereRadius + StarSystem.Global.Planets [i].GravityRadius) / 2;
					AsteroidGenerator.OuterRadius = AsteroidGenerator.InnerRadius * 1.1f;
					// Mathf.RoundToInt rounds a half to the even number, so the default 250 / 4 =
					// 62.5 gives 62 asteroids per planet.
					AsteroidGenerator.Amount = Mathf.RoundToInt (BigAsteroidsAmount / 4f);
					AsteroidGenerator.ScaleMultiplier = 1;
					StarSystem.Global.Planets [i].Asteroids = AsteroidGenerator.Generate ();
					// A second pass at the same ring adds two non-small asteroids. Its result is
					// not stored on the planet.
					AsteroidGenerator.GenerateSmall = false;
					AsteroidGenerator.Amount = 2;
					AsteroidGenerator.Generate ();
				}
				// Midway between planets 3 and 4. With default orbits around the origin this is
				// about (3500 + 5500) / 2 = 4500, so the belt spans 4400 to 4600 for a width of
				// 200.
				AsteroidsBeltHeight = (StarSystem.Global.Planets [3].transform.position.magnitude + StarSystem.Global.Planets [4].transform.position.magnitude) / 2;
				AsteroidGenerator.AreaType = 2;
				AsteroidGenerator.transform.position = Vector3.zero;
				AsteroidGenerator.InnerRadius = AsteroidsBeltHeight - AsteroidBeltWidth / 2;
				AsteroidGenerator.OuterRadius = AsteroidsBeltHeight + AsteroidBeltWidth / 2;
				AsteroidGenerator.Amount = Mathf.RoundToInt (BigAsteroidsAmount);
				AsteroidGenerator.ScaleMultiplier = 1;
				// The belt around the star is centred at the origin, and its asteroid list is kept
				// on the star in slot 0.
				StarSystem.Global.Planets [0].Asteroids = AsteroidGenerator.Generate ();

				// The static spawner fills the same radial band as the orbital belt, with
				// BigAsteroidsAmount more asteroids.
				AsteroidSpawnerStatic.MinRadius = AsteroidsBeltHeight - AsteroidBeltWidth / 2;
				AsteroidSpawnerStatic.MaxRadius = AsteroidsBeltHeight + AsteroidBeltWidth / 2;
				AsteroidSpawnerStatic.Amount = BigAsteroidsAmount;
				AsteroidSpawnerStatic.Generate ();

				// Tutorial worlds get no stations and have enemy spawning switched off.
				if (TutorialWorld) {
					EnemySpawner.Global.Active = false;
				} else {
					GenerateNPC ();
					EnemySpawner.Global.Active = true;
				}
			}
		} else {
			int PlanetsCount = 8;
			// Sectors must exist before GenerateNPC, which loops over StarSystem.Global.Sectors.
			StarSystemClass.GenerateSectors ();


			LocationsInBeltGrid.SetActive (true);

			// Two passes share one spawner, so Amount and SpawnSmallAsteroids must be set before
			// each Generate call.
			AsteroidSpawnerStatic.Amount = BigAsteroidsAmount;
			AsteroidSpawnerStatic.SpawnSmallAsteroids = false;
			AsteroidSpawnerStatic.Generate ();

			AsteroidSpawnerStatic.Amount = SmallAsteroidsAmount;
			AsteroidSpawnerStatic.SpawnSmallAsteroids = true;

			AsteroidSpawnerStatic.Generate ();



			// Allocated here only so CreateStar has a slot 0. It is replaced by the list built
			// below.
			StarSystemClass.Planets = new Planet[PlanetsCount];

			List<Planet> Planets = new List<Planet> ();
			List<Planet> Moons = new List<Planet> ();

			CreateStar ();

			Planets.Add (StarSystemClass.Planets [0]);

			List<Vector3> CreatedPoints = new List<Vector3>();

			for (int i = 1; i < PlanetsCount; i++) {
				Vector3 NewPos = Vector3.zero;
				// With 8 slots, planets 1 to 4 fall in the inner disk from 1000 to 2500 and
				// planets 5 to 7 in the outer disk from 5000 to 6500. Each is kept 1500 from every
				// planet placed before it.
				bool IsSecondHalf = i > PlanetsCount / 2;

				if (!IsSecondHalf) {
					NewPos = GetRandomPointInDiskButKeepDistance (Vector3.zero, 1000, 2500, CreatedPoints, 1500);//Основной будет большим, если остальне будут маленькими
					CreatedPoints.Add (NewPos);
				} else {
					NewPos = GetRandomPointInDiskButKeepDistance (Vector3.zero, 5000, 6500, CreatedPoints, 1500);//Основной будет большим, если остальне будут маленькими
					CreatedPoints.Add (NewPos);
				}

				// Only outer planets can be gas giants, each with a 50% chance.
				bool ThisIsGasGiant = false; 
				if (IsSecondHalf && Random.value > 0.5f)
					ThisIsGasGiant = true;
				
				Planet NewPlanet = Instantiate(PlanetPrefab, NewPos, Quaternion.identity);

				NewPlanet.Index = i;
				NewPlanet.name = "Planet " + i;
				NewPlanet.Name = "Planet " + i;
				if (ThisIsGasGiant) {
					NewPlanet.GasGiant=true;
					// The int ranges exclude the top, so gas giants get a radius of 150 to 199 and
					// other planets 90 to 99.
					NewPlanet.Radius = Random.Range (150, 200);//Use LoadedRadius instead if not generated
				} else {
					NewPlanet.Radius = Random.Range (90, 100);//Use LoadedRadius instead if not generated
				}
				NewPlanet.RotationVelocity = 0;
				NewPlanet.UpdateParameters (false);
				// Records the generated position, which is not kept by an orbit component in this
				// layout.
				NewPlanet.LoadedPosition = NewPlanet.transform.position;
				Planets.Add (NewPlanet);

				int MoonsCount = 100;
				if (ThisIsGasGiant) {
					// Gas giants get 3 or 4 moons and other planets 0 to 2. The 100 above is
					// always overwritten.
					MoonsCount = Random.Range (3, 5);
				} else {
					MoonsCount = Random.Range (0, 3);
				}
				List<Vector3> MoonsPoints = new List<Vector3>();
				for (int j = 0; j < MoonsCount; j++) {
					// Moons lie 300 to 600 from their planet and 500 from each other. They are not
					// checked against other planets' moons.
					Vector3 MoonStartPoint = GetRandomPointInDiskButKeepDistance (NewPlanet.transform.position, 300, 600, MoonsPoints,500);
					MoonsPoints.Add (MoonStartPoint);

					Planet NewMoon = Instantiate(PlanetPrefab, MoonStartPoint, Quaternion.identity);
					NewMoon.Radius = Random.Range (20, 40);//Use LoadedRadius instead if not generated
					// The moon refers to its planet by i. This matches the planet's index in the
					// final array because the planets are added to the list in order, after the
					// star, and every moon is appended after them.
					NewMoon.SatelliteOf = i;
					NewMoon.UpdateParameters (false);
					NewMoon.LoadedPosition = NewMoon.transform.position;
					NewMoon.name = "Moon " + j;
					Moons.Add (NewMoon);
				}

			}
			for (int i = 0; i < Moons.Count; i++) {
				Planets.Add (Moons [i]);
			}
				
			// Final order: the star in slot 0, planets in slots 1 to 7, then all moons.
			StarSystemClass.Planets = Planets.ToArray();

			GenerateNPC ();

		}
		// Saved orbits name their planet by ID (CoreAI.Save, CompleteLoadRails).
		foreach (Planet P in StarSystemClass.Planets) P.GetComponent<ObjectID> ().AllocateNewID ();
		// Raised only after every planet and moon has a fresh ObjectID.
		WorldCreated = true;
		GameManager.Global.ReallocateViewID ();
	}
		
	/// <summary>
	/// Tries at most 20 random points around BasePos and returns the first one at least MinDistance
	/// from every point in ExistedPositions. If all 20 fail, the last candidate is returned even
	/// though it is too close. With an empty list the first candidate is always accepted.
	/// </summary>
	Vector3 GetRandomPointInDiskButKeepDistance(Vector3 BasePos, float MinRadius, float MaxRadius, List<Vector3> ExistedPositions, float MinDistance){
		Vector3 NewPos = Vector3.zero;
		for (int i = 0; i < 20; i++) {
			NewPos = BasePos + Utility.RandomPointInDisk (MinRadius, MaxRadius);
			bool IsGood = true;
			foreach (var I in ExistedPositions) {
				if (Vector3.Distance (NewPos, I) < MinDistance) {
					IsGood = false;
					break;
				}
			}

			if (IsGood) {
					break;
			}
		}
		return NewPos;
	}

	public void Clear(){
		Debug.Log ("World has been cleared");
		// Planets and all three asteroid arrays must be non-null, because each is enumerated.
		// Stations in CreatedNPC are not destroyed here.
		foreach (var I in StarSystemClass.Planets) {
			Destroy (I.gameObject);
		}
		StarSystemClass.Planets = new Planet[0];

		foreach (var I in Asteroids) {
			Destroy (I);
		}
		foreach (var I in AsteroidsLarge) {
			Destroy (I);
		}
		foreach (var I in LoadedAsteroids) {
			Destroy (I);
		}
	}

	public GameObject GetRandomPlanetPrefab(){
		// The int overload excludes the upper bound, so any index from 0 to Planets.Length - 1 can
		// be picked.
		return Planets[Random.Range(0, Planets.Length)];
	}

	public CoreAI TurnInNPC(Transform Ship, int Faction){

		// The search starts from the ship's root, so any transform of the ship can be passed. The
		// CoreAI must sit on the same GameObject as the first EngineController found.
		EngineController FoundEngine = Ship.root.GetComponentInChildren<EngineController>();


		CoreAI Core = FoundEngine.gameObject.GetComponent <CoreAI> ();
		Core.KeepSolarsOpen = true;
		GameUtility.SetFaction (Ship, Faction);
		Core.InfResources = true;

		return Core;
	}

	public void GenerateNPC(){

		// With GenerateStations off, neither layout gets stations.
		if (!GenerateStations)
			return;

		Debug.Log ("NPC Created");

		if (!GameManager.Global.OrbitalMechanics) {
			for (int SectorIndex = 0; SectorIndex < StarSystem.Global.Sectors.Length; SectorIndex++) {
				// Each sector gets at most one station. It tries up to 10 random points, keeps the
				// first with free space of radius 30, and logs an error after the tenth miss.
				for (int i = 0; i < 10; i++) {
					Vector3 RandomPoint = Vector3.zero;
					RandomPoint = StarSystem.Global.GetRandomPosInSector(SectorIndex);

					bool SuccessCreate = CursorSpaceChecker.Global.CheckFreeSpaceInPos (RandomPoint,30);
					if (SuccessCreate) {
						int Faction = StarSystemClass.GetFactionOfSectorByPos(RandomPoint);
						CreateNPCStation (RandomPoint, 2, "Omega " + SectorIndex, Faction);
						break;
					} else {
						Debug.Log ("No empty space for space station: " + SectorIndex + " Attempt: " + i);
						if (i == 9) {
							Debug.LogError ("Station was not created. No empty space. " + SectorIndex);
						}
					}
				}
			}
		} else {
			for (int i = 1; i < StarSystemClass.Planets.Length; i++) {

				// Only planets 1 to 3 pass this check, so only Faction 1, 0 and 1 are ever
				// assigned below.
				if (i > 3)//Only the first three planets have stations
					continue;
				
				int Faction = -1;
				if (i == 1)
					Faction = 1;
				if (i == 2)
					Faction = 0;
				if (i == 3)
					Faction = 1;
				if (i == 4)
					Faction = 3;
				if (i == 5)
					Faction = 3; 
				
				Planet CurrentPlanet = StarSystem.Global.Planets [i];

				Vector3 FirstStationPos = GameUtility.GetRandomPosOnCircleAroundPlanet (i, CurrentPlanet.OrbitsAltitudes [2]);

				if(StationsCount >= 1)
				CreateNPCStation (FirstStationPos, Faction, GameUtility.IntToGreekAlphabet (i - 1) + " " + 1, 2);

				// First + (Planet - First) * 2 equals 2 * Planet - First, the first station
				// mirrored through the planet's centre. For a planet at (1000,0,0) and a first
				// station at (1100,0,0) this gives (900,0,0).
				if(StationsCount >= 2)
				CreateNPCStation (FirstStationPos + (CurrentPlanet.transform.position - FirstStationPos) * 2, Faction, GameUtility.IntToGreekAlphabet (i - 1) + " " + 2, 2);

				if(StationsCount >= 3)
				CreateNPCStation (GameUtility.GetRandomPosOnCircleAroundPlanet (i, CurrentPlanet.OrbitsAltitudes [0]), Faction, GameUtility.IntToGreekAlphabet (i - 1) + " " + 3, 2);
			}

			// Belt stations sit on a circle just inside the belt: 4500 - 200 * 0.6 = 4380 with the
			// defaults.
			for (int i = 0; i < StationsCount; i++) {
				Vector3 Pos = Utility.RandomPointOnCircle (Vector3.zero, AsteroidsBeltHeight - AsteroidBeltWidth * 0.6f);
				CreateNPCStation (Pos, 2, "Omega " + i, 2);
			}
		}
	}

	public ShipCore CreateNPCStation(Vector3 CreatePos, int RegionID, string Name, int ForFaction){
		int ProjectID = 1;

		// With ProjectID 1 the file loaded is "NPS/Station2.ship".
		GameObject CreatedStation = Global.LoadNPCFromFile ("NPS/Station" + (ProjectID + 1) + ".ship", CreatePos, ForFaction); 
		AutoStartOrbiting.ApplyForce (CreatedStation.GetComponent<Rigidbody>());
		CommandModule Module = CreatedStation.GetComponentInChildren<CommandModule> ();

		if (Module != null) {
			Module.gameObject.AddComponent<DockingHubAI>(); 

			Module.gameObject.AddComponent<NpcCore>(); 

			Module.gameObject.AddComponent<TradeManager>().SetupTradeOnStart = true;
		}

		Module.gameObject.AddComponent<QuestsHolder> ().GenerateSomeQuests ();
		// Runs after the trade, docking and quest components are added, on the station's root
		// transform.
		CoreAI Core = TurnInNPC (CreatedStation.transform, ForFaction);
		Core.isStation = true;

		if (GameManager.Global.OrbitalMechanics) {
			OrbitOnRails Orbit = CreatedStation.AddComponent<OrbitOnRails> ();
			// The station orbits whichever planet is nearest to where it was spawned, at its
			// current distance from it, with a random phase.
			Orbit.CenterPlanet = OrbitTrajectory.GetNearestPlanet (CreatePos);
			float Distance = Vector3.Distance (Orbit.CenterPlanet.transform.position, CreatePos);

			Orbit.Phase = Random.Range (0, 2 * Mathf.PI);
			Orbit.SetOrbitRadius (Distance);
		}

		Module.Name = "Space Station " + Name;
		GameManager.Global.ReallocateSpecificObject (Module.transform.root.gameObject);
		// The RegionID passed in is stored on the TradeManager found anywhere under the station.
		CreatedStation.GetComponentInChildren<TradeManager>().RegionID = RegionID;
		CreatedNPC.Add (CreatedStation);

		return CreatedStation.GetComponent<ShipCore>();
	}

	public void AddWeaponsOnTurrets(GameObject AnyObjectOfShip, int WeaponID){

		// Every weapon joint under the ship's root is processed.
		WeaponJoint[] Joints = AnyObjectOfShip.transform.root.GetComponentsInChildren<WeaponJoint> ();
		foreach (WeaponJoint Joint in Joints) {

			// Only joints without a weapon request a build, identified by the joint's ObjectID.
			// RPCMode.All runs the RPC on every peer, the caller included. The turret flags below
			// are set on every joint either way.
			if (Joint.AttachedWeapon == null) {
				int ID = Joint.GetComponent<ObjectID> ().ID;

				(WeaponAttacher.Global.GetComponent<NetworkView> ()).RPC ("RequestForWeaponBuild", RPCMode.All, WeaponID, ID);
			}
			Joint.turretController.AutoFire = true;
			Joint.turretController.TargetRockets = true;
			Joint.turretController.FireDebris = true;
		}
	}

	public GameObject LoadNPCFromFile(string FileName, Vector3 Position, int Faction){
		return ShipSaver.Global.InstantiateShipFromFile (FileName, Position, Faction);
	}

	public object Save(){
		// Slots: 0 planets, 1 asteroid count, 2 asteroid data, 3 belt height, 4 base station ID, 5
		// and 6 background, 7 orbital mode, 8 and 9 sector data. Load reads them by these indices.
		object[] Data = new object[10];

		int PlanetsCount = StarSystemClass.Planets.Length;
		object[] PlanetsData = new object[2];
		object[] PlanetsSaves = new object[PlanetsCount];
		for (int i = 0; i < PlanetsCount; i++) {
			PlanetsSaves [i] = StarSystemClass.Planets [i].Save ();
		}
		PlanetsData [0] = PlanetsCount;
		PlanetsData [1] = PlanetsSaves;
		Data [0] = PlanetsData;

		AsteroidMineral [] FoundAsteroids = GameObject.FindObjectsOfType<AsteroidMineral> ();

		int AsteroidsLength = FoundAsteroids.Length;

		// Two entries per asteroid: its Rigidbody state at 2i and its own save data at 2i + 1.
		object[] AsteroidsData = new object[AsteroidsLength * 2];
		for (int i = 0; i < AsteroidsLength; i++) {
			AsteroidsData [i * 2] = SaveLoadCore.SaveRigidbody (FoundAsteroids [i].GetComponent<Rigidbody> ());
			AsteroidsData [i * 2 + 1] = FoundAsteroids [i].Save ();
		}

		Data [1] = AsteroidsLength;
		Data [2] = AsteroidsData;
		Data [3] = AsteroidsBeltHeight;
		Debug.Log ("Asteroids saved. Count: " + AsteroidsLength);

		if (BaseStation != null) {
			Data [4] = BaseStation.GetComponent<ObjectID> ().ID;
		} else {
			Data [4] = -1;
		}


		Data [5] = BlackSpaceBackground;
		Data [6] = SpaceBackgroundColorID;
		Data [7] = GameManager.Global.OrbitalMechanics;

		//Sectors
		Data [8] = StarSystemClass.Sectors;
		Data [9] = StarSystemClass.QuadSectors;

		return Data;
	}

	public void Load(object[] LoadData){
		// Slots 5 to 9 are read only when the array is long enough, so a shorter array loads with
		// those fields unchanged. Slots 0 to 4 are always required.
		if (LoadData.Length > 5) {
			BlackSpaceBackground = (bool)LoadData [5];
		}

		if (LoadData.Length > 6) {
			SpaceBackgroundColorID = (int)LoadData [6];
		} 

		if (LoadData.Length > 7) {
			// Must be restored before the final check, which decides whether the belt grid and
			// sector GUI are shown.
			GameManager.Global.OrbitalMechanics = (bool)LoadData [7];
		} 

		if (LoadData.Length > 8) {
			StarSystemClass.Sectors = (StarSystem.SectorData[])LoadData [8];
		}
		if (LoadData.Length > 9) {
			StarSystemClass.QuadSectors = (StarSystem.QuadSectorData[,])LoadData [9];
		}

		object[] PlanetsData = (object[])LoadData [0];
		int Planets = (int)PlanetsData [0];
		object[] PlanetsSaves = (object[])PlanetsData [1];
		StarSystemClass.Planets = new Planet[Planets];
		// Slot 0 is rebuilt as the star through CreateStar. The other slots use PlanetPrefab.
		if (Planets > 0) {
			CreateStar ();
			StarSystemClass.Planets [0].Load ((object[])PlanetsSaves [0], true);
		}

		for (int i = 1; i < Planets; i++) {
			Planet NewPlanet = Instantiate (PlanetPrefab);
			NewPlanet.Load ((object[])PlanetsSaves [i], false);
			NewPlanet.Index = i;
			NewPlanet.name = "Planet " + i;
			StarSystemClass.Planets [i] = NewPlanet;
		}

		int Asteroids = (int)LoadData [1];
		object[] AsteroidsData = (object[])LoadData [2];

		LoadedAsteroids = new GameObject[Asteroids];

		Debug.Log (Asteroids + " going to be loaded");
		for (int i = 0; i < Asteroids; i++) {//Работает непосредственно с файлом и получает все доступные данные и передает их в Load для создания обьекта
			object[] AsteroidSaveData = (object[])AsteroidsData [i * 2 + 1];
			// The asteroid's save data holds its prefab index at position 3 and a static flag at
			// position 6. The flag selects which spawner's prefab list the index refers to.
			int AsteroidID = (int)AsteroidSaveData [3];
			if (!(bool)AsteroidSaveData [6]) {
				AsteroidMineral AsteroidPrefab = AsteroidGenerator.AsteroidPrefabs[AsteroidID].GetComponent<AsteroidMineral>();
				AsteroidMineral NewAsteroid = Instantiate (AsteroidPrefab);
				NewAsteroid.name = "Asteroid " + i;
				SaveLoadCore.LoadRigidbody (NewAsteroid.GetComponent<Rigidbody> (), (object[])AsteroidsData [i * 2]);
				NewAsteroid.Load (AsteroidSaveData);
				LoadedAsteroids [i] = NewAsteroid.gameObject;
			} else {
				AsteroidMineral AsteroidPrefab = AsteroidSpawnerStatic.AsteroidsPrefabs[AsteroidID].GetComponent<AsteroidMineral>();
				AsteroidMineral NewAsteroid = Instantiate (AsteroidPrefab);
				NewAsteroid.name = "Asteroid " + i + " (Static)";
				SaveLoadCore.LoadRigidbody (NewAsteroid.GetComponent<Rigidbody> (), (object[])AsteroidsData [i * 2]);
				NewAsteroid.Load (AsteroidSaveData);
			}
		}

		AsteroidsBeltHeight = (float)LoadData [3];

		BaseStationIDtoLoad = (int)LoadData [4];

		UpdateBackgroundColor ();



		if (!GameManager.Global.OrbitalMechanics) {
			LocationsInBeltGrid.SetActive (true);
			StarSystemClass.GenerateSectorsGUI ();
		}
	}
}
/// <summary>
/// A single-method contract for objects that can be activated.
/// </summary>
public interface ButtonInterface {
	void Activate();
}
/// <summary>
/// Event data for a controller click: which controller, its flags and the pad coordinates.
/// </summary>
public struct ClickedEventArgs
{
    public uint controllerIndex;
    public uint flags;
    public float padX, padY;
}

public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);
/// <summary>
/// Event data for a gaze event, carrying only the distance.
/// </summary>
public struct GazeEventArgs{
	public float distance;
}
public delegate void GazeEventHandler(object sender, GazeEventArgs e);

/// <summary>
/// Save returns an opaque object, which Load takes back.
/// </summary>
public interface ISaveLoad{
	object Save();
	void Load(object Data);
}
namespace AmplifyBloom
{
	public enum DemoUIElementAction
	{
		Press,
		Slide,
		Push
	}
}
/// <summary>
/// Event data for a pointer event: the controller, its flags, the hit distance and the target
/// transform.
/// </summary>
public struct PointerEventArgs
{
    public uint controllerIndex;
    public uint flags;

    public float distance;
    public Transform target;
}

public delegate void PointerEventHandler(object sender, PointerEventArgs e);
/// <summary>
/// Static state shared by every user: the rotation, the main cube and the time scale. timeScale
/// reads 0 until something assigns it.
/// </summary>
public static class SENBDLGlobal
{
	public static Quaternion sphereOfCubesRotation;
	public static SENBDLMainCube mainCube;
	public static float timeScale; 
}
public enum SgtForceType
{
	AddForce,
	AddForceAtPosition
}
public enum SgtQuadsLayoutType
{
	Grid,
	Custom
}
/// <summary>
/// The values match Unity's built-in render queue numbers, so each can be cast to int and used as a
/// material's renderQueue.
/// </summary>
public enum SgtRenderQueue
{
	Background = 1000,
	Geometry   = 2000,
	AlphaTest  = 2450,
	Transparent = 3000,
	Overlay     = 4000
}
namespace Valve.VR {
	/// <summary>
	/// Holds two native pointers, for a key and a value.
	/// </summary>
	public struct AppOverrideKeys_t
	{
		public System.IntPtr pchKey;
		public System.IntPtr pchValue;
	}
	public struct CameraVideoStreamFrameHeader_t
	{
		public EVRTrackedCameraFrameType eFrameType;

		public uint nWidth;
		public uint nHeight;
		public uint nBytesPerPixel;
		public uint nFrameSequence;

		public TrackedDevicePose_t standingTrackedDevicePose;
	}
	/// <summary>
	/// Holds twelve native interface pointers, all IntPtr.Zero until assigned.
	/// </summary>
	public struct COpenVRContext
	{
		public System.IntPtr m_pVRSystem;
		public System.IntPtr m_pVRChaperone;
		public System.IntPtr m_pVRChaperoneSetup;
		public System.IntPtr m_pVRCompositor;
		public System.IntPtr m_pVROverlay;
		public System.IntPtr m_pVRResources;
		public System.IntPtr m_pVRRenderModels;
		public System.IntPtr m_pVRExtendedDisplay;
		public System.IntPtr m_pVRSettings;
		public System.IntPtr m_pVRApplications;
		public System.IntPtr m_pVRTrackedCamera;
		public System.IntPtr m_pVRScreenshots;
	}
}
