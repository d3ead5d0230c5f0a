// Stand-in for Unity's engine API (UnityEngine): objects, game objects, components, transforms and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    internal bool m_Destroyed;
    string m_Name = "";

    public virtual string name { get => m_Name; set => m_Name = value; }
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();

    // A destroyed object, like null, is false and equals null.
    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
    public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    // The scripts destroy, keep and copy only game objects.
    public static void Destroy(GameObject obj) => Host.QueueDestroy(obj);
    public static void DontDestroyOnLoad(GameObject target) => target.m_Keep = true;
    public static GameObject Instantiate(GameObject original) => Host.Instantiate(original);
    public static Object FindObjectOfType(Type type) => Host.FindAll(type).FirstOrDefault();
    public static Object[] FindObjectsOfType(Type type) => Host.FindAll(type).ToArray();
}

public sealed class GameObject : Object
{
    internal List<Component> m_Components = new();
    internal Transform m_Transform;
    internal bool m_Active = true, m_Keep;
    /// <summary>
    /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined is
    /// assigned.
    /// </summary>
    public string tag = "Untagged";

    public GameObject(string name)
    {
        this.name = name;
        Host.objects.Add(this);
        m_Transform = new Transform { m_GameObject = this };
        m_Components.Add(m_Transform);
    }
    public GameObject(string name, params Type[] components) : this(name)
    {
        foreach (Type t in components) AddComponent(t);
    }

    public Transform transform => m_Transform;
    public bool activeSelf => m_Active;
    public bool activeInHierarchy => m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (m_Active == value) return;
        m_Active = value;
        Host.UpdateActivation(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
        {
            if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform();
            return m_Transform;
        }
        foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(rc.m_Type) == null) AddComponent(rc.m_Type);
        Component c = (Component)Activator.CreateInstance(type, true);
        c.Bind(this);
        return c;
    }

    // A UI object's Transform becomes a RectTransform, keeping its parent, children and position.
    internal void ReplaceTransform()
    {
        Transform old = m_Transform, p = old.m_Parent;
        RectTransform rt = new RectTransform { m_GameObject = this, localPosition = old.localPosition, localScale = old.localScale, m_Euler = old.m_Euler, m_Parent = p, m_Children = old.m_Children };
        if (p != null) p.m_Children[p.m_Children.IndexOf(old)] = rt;
        foreach (Transform child in rt.m_Children) child.m_Parent = rt;
        m_Components[0] = m_Transform = rt;
        old.m_Destroyed = true;
    }

    public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
    // Self first, then the children; active objects only unless includeInactive.
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive)
    {
        List<T> found = new();
        if (includeInactive || activeInHierarchy) Collect(this, includeInactive, found);
        return found.ToArray();
    }
    static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
    {
        found.AddRange(g.m_Components.OfType<T>());
        foreach (Transform child in g.m_Transform.m_Children)
            if (includeInactive || child.m_GameObject.m_Active) Collect(child.m_GameObject, includeInactive, found);
    }

    // To every MonoBehaviour on it, public or private methods; none found: nothing.
    public void SendMessage(string methodName, object value = null) => Host.SendMessage(this, methodName, value);

    /// <summary>
    /// Only the whole name is compared, while Unity also takes a slash-separated path through the
    /// hierarchy.
    /// </summary>
    public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => !g.m_Destroyed && g.name == name && g.activeInHierarchy);

    /// <summary>
    /// Unlike Unity, no MeshFilter or mesh is added; only the renderer, its material and a collider
    /// are added.
    /// </summary>
    public static GameObject CreatePrimitive(PrimitiveType type)
    {
        GameObject g = new GameObject(type.ToString());
        g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        if (type == PrimitiveType.Plane || type == PrimitiveType.Quad) g.AddComponent<MeshCollider>();
        else g.AddComponent<BoxCollider>();
        return g;
    }
}

public class Component : Object
{
    internal GameObject m_GameObject;

    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject.m_Transform;
    /// <summary>
    /// With only a getter overridden, setting a component's name writes the base field and leaves
    /// the game object's name unchanged, while Unity renames the game object.
    /// </summary>
    public override string name => m_GameObject.name;
    public string tag => m_GameObject.tag;

    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

    internal void Bind(GameObject g)
    {
        m_GameObject = g;
        g.m_Components.Add(this);
        if (this is MonoBehaviour mb) Host.Register(mb);
    }

    // A field-by-field copy on g (references not remapped) with its own engine state.
    internal void CloneTo(GameObject g)
    {
        Component k = (Component)MemberwiseClone();
        k.Bind(g);
        k.OnCloned();
    }
    internal virtual void OnCloned() { }
}

public class Behaviour : Component
{
    bool m_Enabled = true;
    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled == value) return;
            m_Enabled = value;
            if (this is MonoBehaviour mb) Host.Refresh(mb);
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool m_Released, m_Awoken, m_Live, m_Started;
    internal List<Coroutine> m_Routines = new();

    public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    public Coroutine StartCoroutine(string methodName, object value = null) => Host.StartCoroutine(this, methodName, value);

    internal override void OnCloned()
    {
        m_Released = m_Awoken = m_Live = m_Started = false;
        m_Routines = new List<Coroutine>();
    }
}

public class Transform : Component
{
    internal Transform m_Parent;
    internal List<Transform> m_Children = new();
    internal Vector3 m_Euler;
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;

    // World position = parent's position + localPosition: rotation and scale are not composed.
    public Vector3 position
    {
        get => m_Parent == null ? localPosition : m_Parent.position + localPosition;
        set => localPosition = m_Parent == null ? value : value - m_Parent.position;
    }
    /// <summary>
    /// This is read-only, unlike Unity, and gives the stored local angles wrapped into 0..360 with
    /// no parent rotation added, while Unity gives world angles.
    /// </summary>
    public Vector3 eulerAngles => new Vector3(Wrap(m_Euler.x), Wrap(m_Euler.y), Wrap(m_Euler.z));
    static float Wrap(float a) => Math.Clamp(a - (float)Math.Floor(a / 360) * 360, 0f, 360f);
    public Quaternion rotation { get => new Quaternion { m_Euler = m_Euler }; set => m_Euler = value.m_Euler; }
    public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

    public Transform parent { get => m_Parent; set => SetParent(value, true); }
    public int childCount => m_Children.Count;
    public Transform GetChild(int index) => m_Children[index];

    public void SetParent(Transform p) => SetParent(p, true);
    // Keeping the world position also keeps the world scale, as Unity does.
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (p == m_Parent) return;
        for (Transform t = p; t != null; t = t.m_Parent) if (t == this) return;
        bool wasActive = m_GameObject.activeInHierarchy;
        Vector3 pos = position, scale = lossyScale;
        m_Parent?.m_Children.Remove(this);
        m_Parent = p;
        p?.m_Children.Add(this);
        if (worldPositionStays)
        {
            position = pos;
            Vector3 ps = p != null ? p.lossyScale : Vector3.one;
            localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : localScale.x, ps.y != 0 ? scale.y / ps.y : localScale.y, ps.z != 0 ? scale.z / ps.z : localScale.z);
        }
        if (wasActive != m_GameObject.activeInHierarchy) Host.UpdateActivation(m_GameObject);
    }

    // Adds to eulerAngles.
    public void Rotate(float xAngle, float yAngle, float zAngle) => m_Euler += new Vector3(xAngle, yAngle, zAngle);
}

public class RectTransform : Transform { }

public enum PrimitiveType { Cube, Plane, Quad }

public sealed class HideInInspector : Attribute { }
public sealed class SpaceAttribute : Attribute
{
    public SpaceAttribute(float height) { }
}
public sealed class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}
public sealed class RequireComponent : Attribute
{
    internal Type m_Type;
    public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
}
