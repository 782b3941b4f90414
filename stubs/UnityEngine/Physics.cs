// Stand-in for the Unity engine's physics, plainly: box colliders around their objects, bodies that
// fall onto a flat ground at y = 0 and collide with nothing else, triggers and rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal Vector3 min => transform.position - transform.localScale * 0.5f;
        internal Vector3 max => transform.position + transform.localScale * 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    /// <summary>
    /// ViewportPointToRay ignores its position argument and always casts from the camera along its
    /// forward direction, unlike Unity, which casts through the given viewport point.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        // The ray through the centre of the view.
        public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        private const float gravity = 9.81f;
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        private static List<Collider> Colliders() => Engine.Components<Collider>().Where(c => c.enabled).ToList();

        // The nearest collider on the ray, leaving out the one that it starts in.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float nearest = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                float near = 0f, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i], lo = c.min[i], hi = c.max[i];
                    if (MathF.Abs(d) < 1e-6f)
                    {
                        if (o < lo || o > hi)
                            far = -1f;
                        continue;
                    }
                    near = MathF.Max(near, MathF.Min((lo - o) / d, (hi - o) / d));
                    far = MathF.Min(far, MathF.Max((lo - o) / d, (hi - o) / d));
                }
                if (near <= far && near > 0f && near < nearest)
                {
                    nearest = near;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }

        internal static void Step()
        {
            foreach (Rigidbody rb in Engine.Components<Rigidbody>())
            {
                if (rb.isKinematic)
                    continue;
                if (rb.useGravity)
                    rb.velocity.y -= gravity * Time.deltaTime;
                Vector3 p = rb.transform.position + rb.velocity * Time.deltaTime;
                float ground = rb.transform.localScale.y * 0.5f;
                if (p.y < ground)
                {
                    p.y = ground;
                    rb.velocity.y = MathF.Max(rb.velocity.y, 0f);
                }
                rb.transform.position = p;
            }

            // OnTriggerEnter goes to both sides once, when they come to overlap and one is a trigger.
            List<Collider> all = Colliders();
            touching.RemoveWhere(p => !all.Contains(p.Item1) || !all.Contains(p.Item2) || !Overlap(p.Item1, p.Item2));
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Trigger pairs are reported here with no Rigidbody on either side, unlike
                    // Unity, which sends OnTriggerEnter only when one of the two has a Rigidbody;
                    // OnTriggerStay and OnTriggerExit are never sent.
                    if ((a.isTrigger || b.isTrigger) && Overlap(a, b) && touching.Add((a, b)))
                    {
                        Tell(a, b);
                        Tell(b, a);
                    }
                }
        }

        private static bool Overlap(Collider a, Collider b)
        {
            for (int i = 0; i < 3; i++)
                if (a.min[i] >= b.max[i] || b.min[i] >= a.max[i])
                    return false;
            return true;
        }

        private static void Tell(Collider c, Collider other)
        {
            foreach (MonoBehaviour b in c.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(b, "OnTriggerEnter", other);
        }
    }
}
