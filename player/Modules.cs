// The ships' prefabs: the ship root, one module prefab for each module class that a job uses (the build
// menu's SpawnWindow.Objects), and the starter ships of PlayerRespawner.
using System.Collections.Generic;
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void BuildModules(List<GameObject> roots) { }

        static partial void SetupModules() { }
    }
}
