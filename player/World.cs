// The world's prefabs: the star, planets and asteroids of WorldCreator and the spawners, and what the
// world's generation, orbits and sectors need in the scene.
using System.Collections.Generic;
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void BuildWorld(List<GameObject> roots) { }

        static partial void SetupWorld() { }
    }
}
