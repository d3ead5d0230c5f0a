// Stand-in for Unity's engine API (UnityEngine.SceneManagement): scenes, built by the host's registered builders.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    readonly string m_Name;
    readonly int m_Index;

    internal Scene(string name, int buildIndex) { m_Name = name; m_Index = buildIndex + 1; }

    public string name => m_Name ?? "";
    // The order in which the scene's builder was registered; -1 for a name that has none.
    public int buildIndex => m_Index - 1;
}

public static class SceneManager
{
    public static event UnityAction<Scene, Scene> activeSceneChanged;

    public static Scene GetActiveScene() => Host.active;
    public static void LoadScene(string sceneName) => Host.RequestLoad(sceneName);

    internal static void Fire(Scene previous, Scene next)
    {
        foreach (Delegate h in activeSceneChanged?.GetInvocationList() ?? new Delegate[0])
        {
            try { ((UnityAction<Scene, Scene>)h)(previous, next); } catch (Exception e) { Host.Report(e); }
        }
    }

    internal static void Clear() => activeSceneChanged = null;
}
