// Stands in for the Unity engine: colliders, bodies, rays and contacts, without a physics solver.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour { }
    public class SphereCollider : Collider { }
    public class TerrainCollider : Collider { } //The ground plane at its object's height

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// These bounds ignore the object's rotation and scale, unlike Unity, whose box collider
        /// turns and scales with its transform.
        /// </summary>
        internal Vector3 min => transform.position + center - size / 2;
        internal Vector3 max => transform.position + center + size / 2;
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;

        //An impulse on a body of unit mass
        public void AddRelativeForce(Vector3 force, ForceMode mode) => velocity = velocity + transform.rotation * force;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) => 0; //Layers are not kept: rays test every collider
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(origin, direction, out hitInfo, maxDistance);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 dir = direction.normalized;
            foreach (Collider c in Engine.Components<Collider>(true).Where(c => c.enabled))
            {
                float t = float.MaxValue;
                Vector3 normal = Vector3.up;
                // Rays can hit only terrain and box colliders; a sphere collider is never hit,
                // unlike Unity. Terrain counts only when the ray starts above its height.
                if (c is TerrainCollider && dir.y != 0 && origin.y > c.transform.position.y)
                {
                    t = (c.transform.position.y - origin.y) / dir.y;
                }
                else if (c is BoxCollider box)
                {
                    t = HitBox(box, origin, dir, out normal);
                }
                if (t > 0 && t <= maxDistance && t < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        //Where a ray enters a box; a ray that starts inside does not hit it
        static float HitBox(BoxCollider box, Vector3 o, Vector3 d, out Vector3 normal)
        {
            float[] lo = { box.min.x, box.min.y, box.min.z }, hi = { box.max.x, box.max.y, box.max.z }, org = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z };
            float enter = float.MinValue, exit = float.MaxValue;
            int axis = 0;
            normal = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (org[i] < lo[i] || org[i] > hi[i]) { return -1; }
                    continue;
                }
                float t1 = (lo[i] - org[i]) / dir[i], t2 = (hi[i] - org[i]) / dir[i];
                if (Math.Min(t1, t2) > enter) { enter = Math.Min(t1, t2); axis = i; }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit || enter <= 0) { return -1; }
            float[] n = new float[3];
            n[axis] = dir[axis] > 0 ? -1 : 1;
            normal = new Vector3(n[0], n[1], n[2]);
            return enter;
        }

        //Overlapping boxes touch: each side's behaviours hear OnCollisionStay
        internal static void Step()
        {
            // Only box pairs are tested and no rigidbody is needed. In Unity a collision message
            // needs a rigidbody on one side, and OnCollisionEnter and OnCollisionExit are sent as
            // well.
            BoxCollider[] boxes = Engine.Components<BoxCollider>(true).Where(b => b.enabled).ToArray();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z)
                    {
                        Touch(a, b);
                        Touch(b, a);
                    }
                }
            }
        }

        static void Touch(Collider self, Collider other)
        {
            foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(m, "OnCollisionStay", new Collision { collider = other });
            }
        }
    }
}
