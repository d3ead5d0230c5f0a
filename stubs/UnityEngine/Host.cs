// Stand-in for Unity's engine API (UnityEngine): the host's side (scenes, frames, the player loop) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Host
{
    public static float frameRate = 60f;

    internal static double clock;
    internal static int frames;
    internal static Scene active;
    internal static readonly List<GameObject> objects = new();
    static readonly List<MonoBehaviour> behaviours = new(), pending = new List<MonoBehaviour>();
    static readonly List<GameObject> doomed = new();
    static readonly List<Coroutine> routines = new();
    static readonly Dictionary<string, Action> scenes = new();
    static readonly List<string> sceneOrder = new();
    static readonly Dictionary<string, MethodInfo> methods = new();
    static string pendingLoad;
    static bool inFrame;
    const double Eps = 1e-6;

    public static void RegisterScene(string name, Action build)
    {
        if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
        scenes[name] = build;
    }

    public static void RunFrames(int n)
    {
        try { for (int i = 0; i < n; i++) Frame(); }
        finally { inFrame = false; }
    }
    public static void RunSeconds(float s) => RunFrames((int)Math.Ceiling(s / Time.deltaTime - Eps));

    public static void Pause(bool paused)
    {
        foreach (MonoBehaviour b in behaviours.ToArray())
        {
            MethodInfo m = FindMethod(b.GetType(), "OnApplicationPause", 1);
            if (m != null && !b.m_Destroyed && b.m_Awoken && b.gameObject.activeInHierarchy) Invoke(b, m, paused);
        }
    }

    public static void Reset()
    {
        for (int i = 0; i < 5 && objects.Count > 0; i++)
            foreach (GameObject g in objects.ToArray())
                if (g.transform.m_Parent == null) DestroyNow(g);
        objects.Clear(); behaviours.Clear(); pending.Clear(); doomed.Clear(); routines.Clear();
        active = default(Scene);
        pendingLoad = null;
        clock = 0;
        frames = 0;
        frameRate = 60f;
        PlayerPrefs.values.Clear();
        SceneManager.Clear();
        Input.Defaults();
        Screen.width = 1280;
        Screen.height = 720;
        Application.Defaults();
        SystemInfo.deviceType = DeviceType.Desktop;
        AndroidJavaObject.calls.Clear();
        AudioSource.played.Clear();
        Microphone.Defaults();
        GUI.lastDrawn = null;
    }

    internal static void Print(string line) => Console.WriteLine(line);
    internal static void Report(Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        Print("[exception] " + e.GetType().Name + ": " + e.Message);
    }

    static void Frame()
    {
        inFrame = true;
        if (pendingLoad != null)
        {
            string s = pendingLoad;
            pendingLoad = null;
            Load(s);
        }
        // Awake and OnEnable of components made since the previous frame run here, at the start of
        // the next frame, or when a scene loads. Unity instead runs them inside Instantiate or
        // AddComponent for objects that are active.
        Wake();
        foreach (MonoBehaviour b in behaviours.ToArray())
        {
            if (b.m_Destroyed || !b.m_Live || b.m_Started) continue;
            b.m_Started = true;
            if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
        }
        Each("Update");
        foreach (Coroutine co in routines.ToArray())
            if (!co.m_Done && co.m_Child == null && co.m_Frame < frames && clock + Eps >= co.m_Wake) Resume(co);
        // OnGUI runs once per frame in this stub, unlike Unity, which calls it at least twice a
        // frame, for layout and repaint, and once more for each input event.
        Each("OnGUI");
        while (doomed.Count > 0)
        {
            GameObject[] batch = doomed.ToArray();
            doomed.Clear();
            foreach (GameObject g in batch) DestroyNow(g);
        }
        clock += Time.deltaTime;
        frames++;
        Input.mouseUp = false;
        Input.keysUp.Clear();
    }

    static void Each(string method)
    {
        foreach (MonoBehaviour b in behaviours.ToArray())
            if (!b.m_Destroyed && b.m_Live && b.m_Started) Call(b, method);
    }

    internal static void RequestLoad(string name) => pendingLoad = name ?? "";

    static void Load(string name)
    {
        // Any name is loaded in this stub. A name that was never registered still destroys the
        // scene's objects and becomes the active scene with build index -1. Unity logs an error
        // for a scene that is not in the build settings and keeps the current scene.
        Print("[scene] " + name);
        foreach (GameObject g in objects.ToArray())
            if (g.transform.m_Parent == null && !g.m_Keep) DestroyNow(g);
        Scene old = active;
        active = new Scene(name, sceneOrder.IndexOf(name));
        if (scenes.TryGetValue(name, out Action build) && build != null)
        {
            try { build(); } catch (Exception e) { Report(e); }
        }
        Wake();
        SceneManager.Fire(old, active);
    }

    // ---------------------------------------------------------------- life cycle

    internal static void Register(MonoBehaviour b)
    {
        behaviours.Add(b);
        pending.Add(b);
    }

    // Awake + OnEnable of the components made since the last call, in creation order.
    static void Wake()
    {
        while (pending.Count > 0)
        {
            MonoBehaviour[] batch = pending.ToArray();
            pending.Clear();
            foreach (MonoBehaviour b in batch)
            {
                if (b.m_Destroyed) continue;
                b.m_Released = true;
                if (b.gameObject.activeInHierarchy) Awaken(b);
            }
        }
    }

    static void Awaken(MonoBehaviour b)
    {
        b.m_Awoken = true;
        Call(b, "Awake");
        Refresh(b);
    }

    // OnEnable / OnDisable when a behaviour's "enabled on an active object" changes.
    internal static void Refresh(MonoBehaviour b)
    {
        bool on = b.m_Awoken && !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;
        if (on == b.m_Live) return;
        b.m_Live = on;
        Call(b, on ? "OnEnable" : "OnDisable");
    }

    // After SetActive or a new parent: Awake, OnEnable or OnDisable down the tree; an inactive object's coroutines end.
    internal static void UpdateActivation(GameObject g)
    {
        bool on = g.activeInHierarchy;
        foreach (MonoBehaviour b in g.m_Components.OfType<MonoBehaviour>().ToArray())
        {
            if (b.m_Destroyed) continue;
            if (on && b.m_Released && !b.m_Awoken) Awaken(b);
            else Refresh(b);
            if (!on) StopRoutines(b);
        }
        foreach (Transform t in g.transform.m_Children.ToArray())
            if (t.m_GameObject.m_Active) UpdateActivation(t.m_GameObject);
    }

    internal static void QueueDestroy(GameObject g) { if (g) doomed.Add(g); }

    // With its children: OnDisable, then OnDestroy.
    internal static void DestroyNow(GameObject g)
    {
        if (!g) return;
        List<GameObject> tree = new();
        CollectTree(g, tree);
        List<Component> parts = tree.SelectMany(x => x.m_Components).ToList();
        foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>())
            if (b.m_Live) { b.m_Live = false; Call(b, "OnDisable"); }
        foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>())
            if (b.m_Awoken) Call(b, "OnDestroy");
        foreach (Component part in parts)
        {
            part.m_Destroyed = true;
            if (part is MonoBehaviour b)
            {
                StopRoutines(b);
                behaviours.Remove(b);
                pending.Remove(b);
            }
        }
        foreach (GameObject x in tree) { x.m_Destroyed = true; objects.Remove(x); }
        g.transform.m_Parent?.m_Children.Remove(g.transform);
    }

    static void CollectTree(GameObject g, List<GameObject> tree)
    {
        tree.Add(g);
        foreach (Transform t in g.transform.m_Children) CollectTree(t.m_GameObject, tree);
    }

    // ---------------------------------------------------------------- finding and copying

    // Components of the type on active objects.
    internal static List<Object> FindAll(Type type)
    {
        List<Object> found = new();
        foreach (GameObject g in objects)
            if (!g.m_Destroyed && g.activeInHierarchy) found.AddRange(g.m_Components.Where(type.IsInstanceOfType));
        return found;
    }

    internal static GameObject Instantiate(GameObject original)
    {
        if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
        return CloneTree(original, null);
    }

    // A copy with the children and components.
    static GameObject CloneTree(GameObject src, Transform parent)
    {
        GameObject g = new GameObject(parent == null ? src.name + "(Clone)" : src.name) { m_Active = src.m_Active, tag = src.tag };
        if (src.transform is RectTransform) g.ReplaceTransform();
        Transform t = g.transform, st = src.transform;
        t.localScale = st.localScale;
        t.m_Euler = st.m_Euler;
        t.localPosition = parent == null ? st.position : st.localPosition;
        t.m_Parent = parent;
        parent?.m_Children.Add(t);
        foreach (Component c in src.m_Components.ToArray())
            if (!(c is Transform)) c.CloneTo(g);
        foreach (Transform child in st.m_Children.ToArray()) CloneTree(child.m_GameObject, t);
        return g;
    }

    // ---------------------------------------------------------------- messages

    // A method by name and parameter count, public or private, on the script's class or its bases.
    static MethodInfo FindMethod(Type type, string name, int argc)
    {
        string key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
        if (methods.TryGetValue(key, out MethodInfo found)) return found;
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc);
        return methods[key] = found;
    }

    static object Invoke(object target, MethodInfo m, params object[] args)
    {
        try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e) { Report(e); return null; }
    }

    static object Call(MonoBehaviour b, string name)
    {
        MethodInfo m = FindMethod(b.GetType(), name, 0);
        return m == null ? null : Invoke(b, m);
    }

    // The one-parameter method when the value fits it, else the one without parameters.
    static MethodInfo FindMessage(Type type, string name, object value, out object[] args)
    {
        MethodInfo one = FindMethod(type, name, 1), none = FindMethod(type, name, 0);
        bool fits = one != null && (value == null ? none == null : one.GetParameters()[0].ParameterType.IsInstanceOfType(value));
        args = fits ? new[] { value } : new object[0];
        return fits ? one : none;
    }

    internal static void SendMessage(GameObject g, string method, object value)
    {
        if (!g || !g.activeInHierarchy) return;
        // When no script on the object has the method, nothing is printed in this stub, unlike
        // Unity, whose default options log a "has no receiver" error.
        foreach (MonoBehaviour b in g.m_Components.OfType<MonoBehaviour>().ToArray())
        {
            MethodInfo m = FindMessage(b.GetType(), method, value, out object[] args);
            if (m != null && !b.m_Destroyed) Invoke(b, m, args);
        }
    }

    // ---------------------------------------------------------------- coroutines

    internal static Coroutine StartCoroutine(MonoBehaviour b, string method, object value)
    {
        MethodInfo m = FindMessage(b.GetType(), method, value, out object[] args);
        if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
        {
            Print("[error] Coroutine '" + method + "' couldn't be started!");
            return null;
        }
        return CanStart(b) && Invoke(b, m, args) is IEnumerator e ? StartCoroutine(b, e) : null;
    }

    static bool CanStart(MonoBehaviour b)
    {
        if (!b) Print("[error] Coroutine couldn't be started because the " + b.GetType().Name + " has been destroyed!");
        else if (!b.gameObject.activeInHierarchy) Print("[error] Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
        else return true;
        return false;
    }

    // Runs at once to the first yield.
    internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
    {
        if (routine == null || !CanStart(b)) return null;
        Coroutine co = new Coroutine { m_Owner = b, m_Routine = routine };
        b.m_Routines.Add(co);
        routines.Add(co);
        Resume(co);
        return co;
    }

    static void Resume(Coroutine co)
    {
        bool more;
        try { more = co.m_Routine.MoveNext(); }
        catch (Exception e) { Report(e); more = false; }
        if (co.m_Done) return;
        if (!more)
        {
            co.m_Done = true;
            co.m_Owner.m_Routines.Remove(co);
            routines.Remove(co);
            Coroutine p = co.m_Parent;
            if (p != null && !p.m_Done && p.m_Child == co) { p.m_Child = null; Resume(p); }
            return;
        }
        // WaitForSeconds: until then on the game clock; a nested routine or Coroutine: until it ends; anything
        // else (null, a WWW, which is done when made): the next frame.
        object y = co.m_Routine.Current;
        co.m_Frame = inFrame ? frames : frames - 1;
        co.m_Wake = y is WaitForSeconds w ? clock + w.m_Seconds : 0;
        co.m_Child = null;
        if (y is IEnumerator nested) y = StartCoroutine(co.m_Owner, nested);
        if (y is Coroutine c && !c.m_Done) { co.m_Child = c; c.m_Parent = co; }
    }

    internal static void StopRoutines(MonoBehaviour b)
    {
        foreach (Coroutine co in b.m_Routines.ToArray())
        {
            co.m_Done = true;
            b.m_Routines.Remove(co);
            routines.Remove(co);
        }
    }
}

public sealed class Coroutine
{
    internal MonoBehaviour m_Owner;
    internal IEnumerator m_Routine;
    internal bool m_Done;
    internal int m_Frame;
    internal double m_Wake;
    internal Coroutine m_Child, m_Parent;
}

public sealed class WaitForSeconds
{
    internal float m_Seconds;
    public WaitForSeconds(float seconds) { m_Seconds = seconds; }
}
