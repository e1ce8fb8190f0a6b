// Stand-in for the Unity engine (UnityEngine): colliders. A sphere collider is a world sphere; box and mesh
// colliders are the world axis-aligned box around their (oriented) box.
using System;
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        bool m_Enabled = true;
        // Disabling drops its contacts, so enabling it again reports them as new (OnTriggerEnter), as in Unity.
        public bool enabled { get => m_Enabled; set { if (!value) Physics.HostForget(this); m_Enabled = value; } }
        public Rigidbody attachedRigidbody => gameObject != null ? gameObject.GetComponentInParent<Rigidbody>() : null;
        public Bounds bounds => WorldBounds();
        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
        internal virtual bool IsSphere => false;

        internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(t.TransformPoint(center - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? -e.x : e.x, (i & 2) != 0 ? -e.y : e.y, (i & 4) != 0 ? -e.z : e.z)));
            return b;
        }
        public Vector3 ClosestPoint(Vector3 position)
        {
            // Box and mesh colliders answer with the nearest point of their world axis-aligned
            // bounds. Unity uses the collider's own shape, so here a rotated box can give a point
            // outside the box.
            if (!IsSphere) return bounds.ClosestPoint(position);
            Bounds b = bounds;
            Vector3 d = position - b.center;
            return d.magnitude <= b.extents.x ? position : b.center + d.normalized * b.extents.x;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds WorldBounds() => BoxBounds(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override bool IsSphere => true;
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
        internal override Bounds WorldBounds() => sharedMesh != null ? BoxBounds(transform, sharedMesh.bounds.center, sharedMesh.bounds.size) : new Bounds(transform.position, Vector3.zero);
    }
}
