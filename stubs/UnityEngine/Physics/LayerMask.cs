// Stand-in for the Unity engine (UnityEngine): LayerMask and the game's fixed layer table.
namespace UnityEngine
{
    [System.Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers (0-5) and the game's user layers. The numbers agree with those the scripts
        // hard-code: 2 is skipped as "Ignore Raycast" (GuiRaycaster), 17 is the planet layer (Planet.SetLayers,
        // SelectionManager), 15 keeps its own materials on a tinted preview (GameUtility.SetMultiMaterial: the
        // joint icons, which ModuleJointController colours itself).
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "Ship"; names[9] = "Shield"; names[10] = "TargetFinder"; names[11] = "ConstructionTrigger";
            names[12] = "Connector"; names[13] = "Projectile"; names[14] = "ModulePreview"; names[15] = "ModuleJoint";
            names[17] = "Planet";
        }

        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (names[i] != null && names[i] == layerName) return i;
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
            return mask;
        }
    }
}
