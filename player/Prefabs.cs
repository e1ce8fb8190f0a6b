// The scene's real structure: what the jobs need beyond blank placeholders.
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static void BuildStructure()
        {
            GameManager gm = Get<GameManager>();
            gm.networkView = gm.GetComponent<NetworkView>();
            gm.ShieldLayerID = LayerMask.NameToLayer("Shield");
            gm.Version = 0.8f;
        }
    }
}
