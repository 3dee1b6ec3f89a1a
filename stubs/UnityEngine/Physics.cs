// Stand-in for Unity's 2D physics queries: a ray along z hits the enabled colliders (on active
// objects) whose area holds the point. No simulation runs. Part of the plain Unity stand-in.
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract bool OverlapPoint(Vector2 point);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        internal override bool OverlapPoint(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
            return new Bounds(c, new Vector3(size.x * s.x, size.y * s.y, 1)).Contains(point);
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return RaycastAll(origin, direction).FirstOrDefault();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && c.OverlapPoint(origin))
                .OrderBy(c => c.transform.position.z)
                .Select(c => new RaycastHit2D { collider = c })
                .ToArray();
        }
    }
}
