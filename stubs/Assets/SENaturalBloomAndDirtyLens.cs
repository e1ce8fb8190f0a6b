// Stand-in for the SE Natural Bloom & Dirty Lens asset: the image-effect component (only switched on and
// off) and the demo's main cube with its glow colour (the game's SENBDLGlobal.mainCube is of this type).
using UnityEngine;

public class SENaturalBloomAndDirtyLens : MonoBehaviour { }

public class SENBDLMainCube : MonoBehaviour
{
    public Color glowColor;
}
