// Stand-in for Unity's engine API (UnityEngine): colliders and ray casts against axis-aligned boxes.
using System;

namespace UnityEngine;

public class Collider : Component
{
    public bool enabled = true;
}

public class BoxCollider : Collider { }
public class MeshCollider : Collider { }

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point;
    // Where the hit lies across the box in x and y, 0..1.
    public Vector2 textureCoord;
    public Transform transform => collider?.transform;
}

public static class Physics
{
    // The nearest enabled collider of an active object whose box (centre: position, size: |lossyScale|) the ray
    // (straight ahead, +z) crosses.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        hitInfo = default(RaycastHit);
        float best = float.PositiveInfinity;
        Vector3 o = ray.origin;
        foreach (Object found in Host.FindAll(typeof(Collider)))
        {
            Collider c = (Collider)found;
            Vector3 s = c.transform.lossyScale, size = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            Vector3 min = c.transform.position - size * 0.5f, max = min + size;
            float enter = Math.Max(0, min.z - o.z);
            if (!c.enabled || o.x < min.x || o.x > max.x || o.y < min.y || o.y > max.y || enter > max.z - o.z || enter >= best) continue;
            best = enter;
            hitInfo = new RaycastHit
            {
                collider = c, point = new Vector3(o.x, o.y, o.z + enter),
                textureCoord = new Vector2(size.x > 0 ? (o.x - min.x) / size.x : 0, size.y > 0 ? (o.y - min.y) / size.y : 0)
            };
        }
        return hitInfo.collider != null;
    }
}
