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
    public float distance;
    // Where the hit lies across the box in x and y, 0..1.
    public Vector2 textureCoord;
    public Transform transform => collider?.transform;
}

public static class Physics
{
    public static bool Raycast(Ray ray) => Raycast(ray, out RaycastHit hit);

    // The nearest enabled collider of an active object whose box (centre: position, size: |lossyScale|) the ray crosses.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        hitInfo = default(RaycastHit);
        float best = float.PositiveInfinity;
        foreach (Object found in Host.FindAll(typeof(Collider)))
        {
            Collider c = (Collider)found;
            Vector3 s = c.transform.lossyScale, size = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            Vector3 min = c.transform.position - size / 2, max = min + size;
            float enter = 0, exit = float.PositiveInfinity;
            if (!c.enabled || !Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref enter, ref exit)
                || !Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref enter, ref exit)
                || !Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref enter, ref exit) || enter >= best) continue;
            best = enter;
            Vector3 p = ray.GetPoint(enter);
            hitInfo = new RaycastHit
            {
                collider = c, point = p, distance = enter,
                textureCoord = new Vector2(size.x > 0 ? (p.x - min.x) / size.x : 0, size.y > 0 ? (p.y - min.y) / size.y : 0)
            };
        }
        return hitInfo.collider != null;
    }

    static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
    {
        if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
        float t1 = (min - o) / d, t2 = (max - o) / d;
        enter = Math.Max(enter, Math.Min(t1, t2));
        exit = Math.Min(exit, Math.Max(t1, t2));
        return enter <= exit;
    }
}
