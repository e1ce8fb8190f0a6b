/*
 * Lays out sectors around the star and maps world positions to and from them, using only the XZ
 * plane. GenerateSectors fills Sectors and the quad grid and then spawns one SectorGUI per sector.
 * GetSector, GetRandomPosInSector and the quad helpers all rely on the same ring radii and angle
 * slices.
 */
using UnityEngine;

/// <summary>
/// The star system: its bodies (the star at index 0) and, without orbital mechanics, two rings of
/// sectors round the star (IDs 0-15 ring A, 16-31 ring B) and a square grid of quad sectors.
/// Angles count clockwise from +Z, as the rest of the game does.
/// </summary>
public class StarSystem : MonoBehaviour {

	public static StarSystem Global;

	public Planet[] Planets;

	[System.Serializable]
	public class SectorData {
		public Vector3 CenterPos;
		public int OwnedByFaction;
		public float ProtectionLevel;
	}

	[System.Serializable]
	public class QuadSectorData {
		public bool Active;
	}

	[Header("Sectors")]
	public int SectorsInRing = 16;
	public float SectorsInnerRadius = 2500;
	public float SectorsOuterRadius = 5000;
	public int HomeSector = 4;//Allied sectors are round this one of ring A (it holds the default spawn point 3000, 0, 0)
	public float MinProtectionLevel = 50;
	public float MaxProtectionLevel = 650;
	public SectorData[] Sectors;
	public SectorGUI SectorGUIPrefab;

	[Header("Quad sectors")]
	public float QuadSectorSize = 500;
	public QuadSectorData[,] QuadSectors;

	void Awake () {
		Global = this;
	}

	float RingRadius (int Ring) {
		// Ring 0 gives the inner edge (2500), ring 1 the boundary between the rings (3750) and
		// ring 2 the outer edge (5000).
		return SectorsInnerRadius + (SectorsOuterRadius - SectorsInnerRadius) * Ring / 2f;
	}

	float SectorAngle () {
		return 360f / SectorsInRing;
	}

	public void GenerateSectors () {
		Sectors = new SectorData[SectorsInRing * 2];
		for (int i = 0; i < Sectors.Length; i++) {
			int Ring = i / SectorsInRing;
			int Index = i % SectorsInRing;
			// Angular distance to the home sector, 0 to SectorsInRing / 2
			int Distance = Mathf.Abs (Index - HomeSector);
			Distance = Mathf.Min (Distance, SectorsInRing - Distance);
			// Protection grows outward and away from home: ring B at the home index gives Factor
			// 0.5, so 350 after rounding.
			float Factor = (Ring + Distance / (SectorsInRing / 2f)) / 2f;

			SectorData Sector = new SectorData ();
			// Centres use mid-angle and mid-radius, so ring A index 0 sits at 11.25° and radius
			// 3125.
			float Angle = (Index + 0.5f) * SectorAngle () * Mathf.Deg2Rad;
			float Radius = (RingRadius (Ring) + RingRadius (Ring + 1)) / 2;
			Sector.CenterPos = new Vector3 (Mathf.Sin (Angle), 0, Mathf.Cos (Angle)) * Radius;
			// Only ring A sectors within one step of HomeSector get the first owner value.
			Sector.OwnedByFaction = (Ring == 0 && Distance <= 1) ? 2 : 3;
			Sector.ProtectionLevel = Mathf.Round (Mathf.Lerp (MinProtectionLevel, MaxProtectionLevel, Factor) / 10) * 10;
			Sectors [i] = Sector;
		}

		// With the defaults the grid is 20×20 cells covering −5000 to 5000 on X and Z.
		int Cells = Mathf.CeilToInt (SectorsOuterRadius * 2 / QuadSectorSize);
		QuadSectors = new QuadSectorData[Cells, Cells];
		for (int x = 0; x < Cells; x++)
			for (int y = 0; y < Cells; y++)
				QuadSectors [x, y] = new QuadSectorData ();

		GenerateSectorsGUI ();
	}

	public void GenerateSectorsGUI () {
		// Each GUI's AssignedSectorID is its index in Sectors.
		for (int i = 0; i < Sectors.Length; i++) {
			SectorGUI NewGUI = Instantiate (SectorGUIPrefab);
			NewGUI.transform.SetParent (GameGUI.Global.CanvasRoot, false);
			NewGUI.AssignedSectorID = i;
		}
	}

	public int GetSector (Vector3 Pos) {
		float Distance = new Vector2 (Pos.x, Pos.z).magnitude;
		// Returns −1 inside the inner radius and beyond the outer one, and GetFactionOfSectorByPos
		// maps that to 0.
		if (Distance < SectorsInnerRadius || Distance >= SectorsOuterRadius)
			return -1;

		int Ring = Distance < RingRadius (1) ? 0 : 1;
		// Atan2(x, z) measures clockwise from +Z, so (3000, 0, 0) gives 90°, which is index 4 in
		// ring A.
		float Angle = Mathf.Atan2 (Pos.x, Pos.z) * Mathf.Rad2Deg;
		if (Angle < 0)
			Angle += 360;
		// The modulo folds an angle of exactly 360° back to index 0.
		int Index = Mathf.FloorToInt (Angle / SectorAngle ()) % SectorsInRing;
		return Ring * SectorsInRing + Index;
	}

	public int GetFactionOfSectorByPos (Vector3 Pos) {
		int Sector = GetSector (Pos);
		if (Sector == -1)
			return 0;
		return Sectors [Sector].OwnedByFaction;
	}

	public void SetFactionOfSector (int Sector, int Faction) {
		if (Sector < 0 || Sector >= Sectors.Length)
			return;
		Sectors [Sector].OwnedByFaction = Faction;
	}

	public Vector3 GetRandomPosInSector (int Sector) {
		int Ring = Sector / SectorsInRing;
		int Index = Sector % SectorsInRing;
		float Angle = Random.Range (Index, Index + 1f) * SectorAngle () * Mathf.Deg2Rad;
		// Radius is uniform rather than area-weighted, so points gather toward the inner edge of
		// the ring.
		float Radius = Random.Range (RingRadius (Ring), RingRadius (Ring + 1));
		return new Vector3 (Mathf.Sin (Angle), 0, Mathf.Cos (Angle)) * Radius;
	}

	public Vector2 GetQuadSectorByPos (Vector3 Pos) {
		// Shifting by the outer radius puts x = −5000 in cell 0 and x = 4999 in cell 19; points
		// beyond that fall outside 0 to Cells − 1.
		return new Vector2 (Mathf.Floor ((Pos.x + SectorsOuterRadius) / QuadSectorSize), Mathf.Floor ((Pos.z + SectorsOuterRadius) / QuadSectorSize));
	}

	public Vector3 GetCenterPosOfQuadSector (int X, int Y) {
		return new Vector3 ((X + 0.5f) * QuadSectorSize - SectorsOuterRadius, 0, (Y + 0.5f) * QuadSectorSize - SectorsOuterRadius);
	}

	public Vector3 GetRandomPosInQuadSector (int X, int Y) {
		float Half = QuadSectorSize / 2;
		return GetCenterPosOfQuadSector (X, Y) + new Vector3 (Random.Range (-Half, Half), 0, Random.Range (-Half, Half));
	}
}
