// Stand-in for the Unity engine (not Unity's code): 2D bodies, circle colliders, linecasts by
// layer mask and trigger enters.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        internal bool moving;
        internal Vector2 target;
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
        // applied at the next physics step, not at once
        public void MovePosition(Vector2 p)
        {
            target = p;
            if (!moving) Engine.Moves.Add(this);
            moving = true;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Any collider other than a CircleCollider2D is a bare point in this stub, unlike Unity,
        /// where each shape keeps its own outline.
        /// </summary>
        internal virtual float Radius { get { return 0f; } }
        internal bool InWorld { get { return !destroyed && enabled && go.Live && !go.Dying && !dying; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius { get { return radius; } }
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            var hits = LinecastAll(start, end, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        // every collider in the mask that the segment touches, nearest to start first
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            var found = new List<KeyValuePair<float, RaycastHit2D>>();
            Vector2 d = end - start;
            float len2 = d.sqrMagnitude;
            foreach (var c in Engine.Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 f = start - (Vector2)c.transform.position;
                // Circles sit on the transform position with the unscaled radius, unlike Unity,
                // which adds the collider offset and the transform scale.
                float r = c.Radius, fr = f.sqrMagnitude - r * r;
                float t;
                if (fr <= 0f) t = 0f;
                else
                {
                    if (len2 == 0f) continue;
                    float b = f.x * d.x + f.y * d.y, disc = b * b - len2 * fr;
                    if (disc < 0f) continue;
                    t = (-b - (float)System.Math.Sqrt(disc)) / len2;
                    if (t < 0f || t > 1f) continue;
                }
                found.Add(new KeyValuePair<float, RaycastHit2D>(t, new RaycastHit2D { transform = c.transform }));
            }
            // a stable order: scene order among equal distances
            var result = found.OrderBy(h => h.Key).Select(h => h.Value).ToArray();
            return result;
        }
    }
}
