/*
 * Builds and serves the game's catalogue of resources as a scene-wide singleton. Generate fills
 * AllResources with fixed entries in a set order. It then numbers each entry by its list position
 * and gives it a colour from the inspector-set Colors array at that same position, so the order of
 * the Add calls fixes every ID and colour. GetName, GetIndexByName and GetIDOfResourcesWithType
 * all read AllResources, so Generate must run before them. Global points at the instance set last
 * by Awake or Generate, giving other code static access to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class ResourcesList : MonoBehaviour
{
    /// <summary>
    /// Serializable so Unity can show and save these entries inside the public AllResources list.
    /// </summary>
    [System.Serializable]
    public class Resource
    {
        /// <summary>
        /// Generate sets this explicitly only for Ammo, Power, Food and Supplies and copies Symbol
        /// into it for the rest; GetIndexByName matches against it.
        /// </summary>
        public string EngName;        //Name that used as code identified (typically English)
        public string Name;            //Local name of material
        public string Symbol;        //sign like Fe
        /// <summary>
        /// Equals the entry's index in AllResources once Generate has run, e.g. Fe is 5.
        /// </summary>
        public int ID;
        /// <summary>
        /// Filled only for the first Colors.Length entries, by position; later entries keep the
        /// default colour.
        /// </summary>
        public Color color;
        public Sprite Icon;
        public float Density;        //kg per m^3
        /// <summary>
        /// Generate fills this from ContentTypes constants, and GetIDOfResourcesWithType compares
        /// against it.
        /// </summary>
        public int Type;            //0 - Gas 1 - Solid
        public bool Indivisible;     //If it is true, it can't be used to own mass-based mechanics, works as abstract resource
        /// <summary>
        /// Only Power overrides this default, setting it to 0.1.
        /// </summary>
        public float Price = 15;    //По этой цене ресурс будет продаваться на торговой прощадке
    }
    /// <summary>
    /// Assigned in both Awake and Generate, so a later instance replaces an earlier one.
    /// </summary>
    public static ResourcesList Global;

    /// <summary>
    /// Colors[i] goes to the resource with ID i, so this array's order must follow the Add order in
    /// Generate.
    /// </summary>
    public Color[] Colors;
    /// <summary>
    /// Replaced with a fresh list on every Generate call, so references to the old list or its
    /// entries stop reflecting the catalogue.
    /// </summary>
    public List<Resource> AllResources;
    void Awake()
    {
        Global = this;
    }
    void Start()
    {
    }
    public void Generate()
    {
        // Set here as well so Global points at the generating instance even if this object's Awake
        // has not run yet.
        Global = this;
        AllResources = new List<Resource>();
        Resource tmp = null;
        // The single tmp variable is pointed at a new Resource before each entry, so every Add
        // stores a distinct object.
        tmp = new Resource();

        tmp.Name = LocalizationCore.GetTextByID(176);
        tmp.Symbol = "C";
        tmp.Density = 1950;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(177);
        tmp.Symbol = "Al";
        tmp.Density = 2700;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);


        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(178);
        tmp.Symbol = "Si";
        tmp.Density = 2329;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(179);
        tmp.Symbol = "Ag";
        tmp.Density = 10490;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(180);
        tmp.Symbol = "Ti";
        tmp.Density = 4540;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(181);
        tmp.Symbol = "Fe";
        tmp.Density = 7874;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(182);
        tmp.Symbol = "Co";
        tmp.Density = 8900;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(183);
        tmp.Symbol = "Ni";
        tmp.Density = 8908f;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(184);
        tmp.Symbol = "Cu";
        tmp.Density = 8960;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(185);
        tmp.Symbol = "Nb";
        tmp.Density = 8570;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(186);
        // O, H and Xe are the only PressurisedLiquid entries, IDs 10 to 12, all with density 3520.
        tmp.Symbol = "O";
        tmp.Density = 3520;
        tmp.Type = ContentTypes.PressurisedLiquid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(187);
        tmp.Symbol = "H";
        tmp.Density = 3520;
        tmp.Type = ContentTypes.PressurisedLiquid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(188);
        tmp.Symbol = "Xe";
        tmp.Density = 3520;
        tmp.Type = ContentTypes.PressurisedLiquid;
        AllResources.Add(tmp);



        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(189);
        tmp.Symbol = "Ice";
        tmp.Density = 3520;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(190);
        tmp.Symbol = "C60";
        tmp.Density = 1700;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(191);
        tmp.Symbol = "D";
        tmp.Density = 1110;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(192);
        tmp.Symbol = "U";
        tmp.Density = 8100;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);
        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(193);
        // From here on, entries set EngName explicitly and reuse the localized Name as Symbol, so
        // they are looked up by EngName rather than by symbol.
        tmp.EngName = "Ammo";
        tmp.Symbol = LocalizationCore.GetTextByID(193);
        tmp.Density = 4000;
        tmp.Type = ContentTypes.Solid;
        // Indivisible is set only on Ammo and Supplies.
        tmp.Indivisible = true;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(194);
        tmp.EngName = "Power";
        tmp.Symbol = LocalizationCore.GetTextByID(194);
        // Power has zero density and its own Power type.
        tmp.Density = 0f;
        tmp.Type = ContentTypes.Power;
        tmp.Price = 0.1f;
        AllResources.Add(tmp);

        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(195);
        tmp.EngName = "Food";
        tmp.Symbol = LocalizationCore.GetTextByID(195);
        tmp.Density = 2f;
        tmp.Type = ContentTypes.Solid;
        AllResources.Add(tmp);
        tmp = new Resource();
        tmp.Name = LocalizationCore.GetTextByID(594);
        tmp.EngName = "Supplies";
        tmp.Symbol = LocalizationCore.GetTextByID(594);
        tmp.Density = 500;
        tmp.Type = ContentTypes.Solid;
        tmp.Indivisible = true;
        AllResources.Add(tmp);

        // IDs are list indexes; the other entries are named in code by their symbol
        for (int i = 0; i < AllResources.Count; i++)
        {
            AllResources[i].ID = i;
            // Entries without an explicit EngName take their Symbol, so GetIndexByName("Fe") finds
            // index 5.
            if (AllResources[i].EngName == null)
                AllResources[i].EngName = AllResources[i].Symbol;
        }

        // Bounded by Colors.Length, not by the resource count; Colors[0] colours C and Colors[5]
        // colours Fe.
        for (int i = 0; i < Colors.Length; i++)
        {
            AllResources[i].color = Colors[i];
        }
    }

    public string GetName(int ID)
    {
        // Plain index lookup: ID must lie in 0 to AllResources.Count - 1, or the List indexer
        // throws ArgumentOutOfRangeException.
        return AllResources[ID].Name;
    }

    public int GetIndexByName(string ResourceName)
    {
        // Linear, case-sensitive match on EngName that returns the first hit, e.g. "Power" gives
        // 18.
        for (int i = 0; i < AllResources.Count; i++)
        {
            if (AllResources[i].EngName == ResourceName)
            {
                return i;
            }
        }
        // With no match it logs an error and returns -1, which callers must check before using the
        // result as an index.
        Debug.LogError("Can't find resource with name: " + ResourceName);
        return -1;
    }

    public List<int> GetIDOfResourcesWithType(int Type)
    {
        // Collects matching IDs in list order, e.g. ContentTypes.PressurisedLiquid yields 10, 11,
        // 12; an unmatched type returns an empty list, not null.
        List<int> TempList = new List<int>();
        for (int i = 0; i < AllResources.Count; i++)
        {
            if (AllResources[i].Type == Type)
            {
                TempList.Add(i);
            }
        }
        return TempList;
    }
}
