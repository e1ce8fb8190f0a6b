// AI: the target finder that AI ships carry, the waypoint marker and its route line, and the capture bar.
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupAI()
        {
            AIController ai = Get<AIController>();
            ai.RelativeTo = null; // set while the game runs, not in the scene
            GameObject finder = ai.AITargetFinderPrefab.gameObject;
            finder.layer = LayerMask.NameToLayer("TargetFinder");
            SphereCollider range = finder.AddComponent<SphereCollider>();
            range.isTrigger = true;
            range.radius = 100;
            ai.AITargetFinderPrefab.collider = range;

            GameObject marker = ai.WaypointObjectPrefab;
            marker.AddComponent<ObjectID>();
            marker.AddComponent<NetworkView>();
            WaypointObject waypoint = marker.AddComponent<WaypointObject>();
            waypoint.rigidbody = marker.AddComponent<Rigidbody>();
            waypoint.rigidbody.useGravity = false;
            waypoint.gravity = marker.AddComponent<Gravity>();
            waypoint.collider = marker.AddComponent<SphereCollider>();
            waypoint.collider.isTrigger = true;
            waypoint.meshRenderer = marker.AddComponent<MeshRenderer>();
            waypoint.meshRendererDirector = Part("Director", marker.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            waypoint.PosDragableObject = Part("Position", marker.transform, typeof(DragableObject)).GetComponent<DragableObject>();
            waypoint.DirDragableObject = Part("Direction", marker.transform, typeof(DragableObject)).GetComponent<DragableObject>();
            // The starter ship is light (inertia at ShipCore's floor of 15): a softer wheel lets the autopilot's turns settle.
            foreach (ReactionWheel wheel in Get<PlayerRespawner>().ShipsPrefabs[0].GetComponentsInChildren<ReactionWheel>(true)) wheel.MaxForce = 20;
        }
    }
}
