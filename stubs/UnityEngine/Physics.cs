// Stand-in for the Unity engine: 2D physics on circle colliders, no gravity and no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public Vector2 velocity { get; set; }

        /// <summary>A force over one 0.02 s physics step.</summary>
        public void AddForce(Vector2 force)
        {
            velocity += force * (0.02f / mass);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
    }

    public static class Physics
    {
        /// <summary>A 2D scene has no 3D colliders, so nothing is ever hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => false;
    }

    public static class Physics2D
    {
        /// <summary>Every layer but Ignore Raycast (2).</summary>
        public const int DefaultRaycastLayers = ~4;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<CircleCollider2D> Colliders(int layerMask)
        {
            return Engine.Live().OfType<CircleCollider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0);
        }

        static float Distance(Collider2D c, Vector2 point) => Vector2.Distance(c.transform.position, point);

        /// <summary>The nearest collider along the segment; one that holds the start is hit at once.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D hit = default;
            float nearest = float.MaxValue;
            Vector2 along = end - start;
            foreach (CircleCollider2D c in Colliders(layerMask))
            {
                Vector2 from = start - (Vector2)c.transform.position;
                float a = Vector2.Dot(along, along);
                float b = Vector2.Dot(from, along);
                float rest = Vector2.Dot(from, from) - c.radius * c.radius;
                float t = rest <= 0 ? 0 : a > 0 && b * b >= a * rest ? (-b - MathF.Sqrt(b * b - a * rest)) / a : -1;
                if (t < 0 || t > 1 || t >= nearest) continue;
                nearest = t;
                hit.collider = c;
            }
            return hit;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Linecast(origin, origin + direction.normalized * distance, layerMask);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => Distance(c, point) <= radius + c.radius).ToArray<Collider2D>();
        }

        /// <summary>The collider under a camera ray's point, the one centred nearest first.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // The stub ignores the ray's direction and the distance argument; Unity casts along
            // the ray up to that distance.
            Vector2 point = ray.origin;
            return new RaycastHit2D { collider = Colliders(layerMask).Where(c => Distance(c, point) <= c.radius).OrderBy(c => Distance(c, point)).FirstOrDefault() };
        }

        /// <summary>Moves bodies by their velocity, then calls OnTriggerEnter2D on both objects of each new overlap with a trigger.</summary>
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody2D body in Engine.Live().OfType<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }
            List<CircleCollider2D> colliders = Colliders(~0).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i];
                    CircleCollider2D b = colliders[j];
                    // Unity sends trigger messages only when at least one of the two objects has a
                    // Rigidbody2D; this stub fires for any overlapping pair with a trigger, with
                    // or without bodies.
                    if (!(a.isTrigger || b.isTrigger) || Distance(a, b.transform.position) > a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    a.gameObject.components.ToList().ForEach(c => Engine.Call(c, "OnTriggerEnter2D", b));
                    b.gameObject.components.ToList().ForEach(c => Engine.Call(c, "OnTriggerEnter2D", a));
                }
            }
            touching = now;
        }
    }
}
