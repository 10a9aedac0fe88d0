// Stand-in for the Unity engine's physics: boxes aligned with the axes, ray casts and trigger
// entries. It is not the engine.
using System;

namespace UnityEngine
{
    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        Vector3 Min => transform.position + center - size * 0.5f;
        Vector3 Max => transform.position + center + size * 0.5f;

        internal bool Overlaps(BoxCollider other)
        {
            for (int i = 0; i < 3; i++)
                if (Min[i] >= other.Max[i] || other.Min[i] >= Max[i])
                    return false;
            return true;
        }

        /// <summary>
        /// How far along a unit direction the ray enters the box; null when it misses or starts
        /// inside.
        /// </summary>
        internal float? Enter(Vector3 origin, Vector3 direction)
        {
            float near = 0, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0)
                {
                    if (origin[i] < Min[i] || origin[i] > Max[i])
                        return null;
                    continue;
                }
                float a = (Min[i] - origin[i]) / direction[i], b = (Max[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near > 0 && near <= far ? near : null;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box along the direction within the distance, on a layer in the mask, of an
        /// active object; a box that holds the origin does not answer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~(1 << 2))
        {
            hitInfo = default;
            float nearest = maxDistance;
            Vector3 unit = direction.normalized;
            foreach (BoxCollider box in Engine.Boxes())
                if ((layerMask & (1 << box.gameObject.layer)) != 0 && box.Enter(origin, unit) is float d && d <= nearest)
                {
                    nearest = d;
                    hitInfo.transform = box.transform;
                }
            return hitInfo.transform is not null;
        }
    }
}
