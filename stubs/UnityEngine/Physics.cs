// Stand-in for the Unity engine (UnityEngine): plain box physics. Every collider is an
// axis-aligned box around its object's position; no rotation, no rigid bodies. Not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 Center => transform.position;
        internal virtual Vector3 Extents => Vector3.zero;
        internal Vector3 Min => Center - Extents;
        internal Vector3 Max => Center + Extents;
        internal bool Live => enabled && gameObject.activeInHierarchy;

        internal bool Overlaps(Collider o) =>
            Min.x < o.Max.x && Max.x > o.Min.x && Min.y < o.Max.y && Max.y > o.Min.y && Min.z < o.Max.z && Max.z > o.Min.z;

        internal bool Holds(Vector3 p) =>
            p.x >= Min.x && p.x <= Max.x && p.y >= Min.y && p.y <= Max.y && p.z >= Min.z && p.z <= Max.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Center => transform.position + center;
        internal override Vector3 Extents => size / 2;
    }

    public class CharacterController : Collider
    {
        public float height = 2;
        public float radius = 0.5f;
        public bool isGrounded { get; private set; }
        List<Collider> touching = new List<Collider>();
        List<Collider> inside = new List<Collider>();
        /// <summary>
        /// A controller is a box here, radius by half height by radius, where Unity uses a capsule
        /// with rounded ends.
        /// </summary>
        internal override Vector3 Extents => new Vector3(radius, height / 2, radius);

        /// <summary>
        /// Moves, then pushes out of each solid box along the axis that needs the least push, and
        /// sends the collision and trigger messages.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            isGrounded = false;
            var touched = new List<Collider>();
            foreach (var c in Physics.Colliders().Where(c => c != this && !c.isTrigger && Overlaps(c)))
            {
                Vector3 push = Push(c);
                transform.position += push;
                if (push.y > 0) isGrounded = true;
                touched.Add(c);
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = c.gameObject });
            }
            foreach (var c in touched.Except(touching))
            {
                // Unity sends no OnCollisionEnter for a CharacterController's own moves, while
                // this stub sends it to both objects.
                gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = c.gameObject });
                c.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = gameObject });
            }
            touching = touched;

            var now = Physics.Colliders().Where(c => c.isTrigger && Overlaps(c)).ToList();
            foreach (var c in now.Except(inside))
            {
                gameObject.SendMessage("OnTriggerEnter", c);
                c.gameObject.SendMessage("OnTriggerEnter", this);
            }
            foreach (var c in inside.Except(now).Where(c => c.Live))
            {
                gameObject.SendMessage("OnTriggerExit", c);
                c.gameObject.SendMessage("OnTriggerExit", this);
            }
            inside = now;
        }

        Vector3 Push(Collider c)
        {
            Vector3 a = Center, b = c.Center, down = c.Min - Max, up = c.Max - Min;
            var depth = new[] { a.x < b.x ? down.x : up.x, a.y < b.y ? down.y : up.y, a.z < b.z ? down.z : up.z };
            int axis = Array.IndexOf(depth, depth.OrderBy(Math.Abs).First());
            return new Vector3(axis == 0 ? depth[0] : 0, axis == 1 ? depth[1] : 0, axis == 2 ? depth[2] : 0);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const int DefaultRaycastLayers = ~(1 << 2);

        internal static IEnumerable<Collider> Colliders() =>
            GameObject.all.ToList().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        /// <summary>The nearest solid box in the mask that the ray enters within maxDistance; a box that holds the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            // Triggers are never hit here, while Unity's raycast hits them by default.
            foreach (var c in Colliders().Where(c => !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0 && !c.Holds(ray.origin)))
            {
                float t = Enter(ray, c.Min, c.Max);
                if (t <= maxDistance && t < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
            }
            return hitInfo.collider != null;
        }

        static float Enter(Ray ray, Vector3 min, Vector3 max)
        {
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return float.MaxValue;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : float.MaxValue;
        }
    }
}
