// Stand-in for UnityEngine (Unity's engine): Physics, Rigidbody, colliders, Collision, RaycastHit, LayerMask (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Holds its state; nothing integrates it. AddForce changes the velocity as one physics step of Unity would.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic, useGravity = true, freezeRotation;
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force * Time.fixedDeltaTime;
        }
        public void Sleep() { velocity = Vector3.zero; }
        public void WakeUp() { }
    }

    public class Collider : Behaviour { public bool isTrigger; }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }

    public class Collision
    {
        internal Collision(GameObject other, Collider c) { gameObject = other; collider = c; }
        public GameObject gameObject { get; }
        public Collider collider { get; }
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        // Hits are the enabled colliders of what Engine.Click put under the pointer this frame, if its layer is in the mask.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var l = new List<RaycastHit>();
            var g = Input.clicked;
            if (g != null && g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                foreach (var c in g.GetComponents<Collider>())
                    if (c.enabled) l.Add(new RaycastHit { collider = c, point = c.transform.position, distance = Vector3.Distance(ray.origin, c.transform.position) });
            return l.ToArray();
        }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => RaycastAll(ray, maxDistance, layerMask).Length > 0;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "gift", "tiles" };
        public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
    }
}
