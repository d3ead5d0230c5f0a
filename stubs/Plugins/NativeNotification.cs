// Stand-in for the native notification plug-in: the C# side that hands notifications to its Java plug-in (here a
// recording AndroidJavaObject) and receives the Java side's tap callback.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface INativeNotificationNativeHelper
{
    void CreateInstance(string className, string instanceMethod);
    void Call(string methodName, params object[] args);
    void Call(string methodName, string signature, object arg);
    ReturnType Call<ReturnType>(string methodName, params object[] args);
}

public static class NativeNotificationAndroid
{
    static INativeNotificationNativeHelper helper;
    static bool instanceCreated;

    public static void SetNativeHelper(INativeNotificationNativeHelper nativeHelper)
    {
        helper = nativeHelper;
        instanceCreated = false;
    }

    static INativeNotificationNativeHelper Plugin()
    {
        if (!instanceCreated)
        {
            helper.CreateInstance("NativeNotificationPlugin", "getInstance");
            instanceCreated = true;
        }
        return helper;
    }

    public static void CreateNotification(int id, string smallIcon, string largeIconUrl, string title, string text, Dictionary<string, string> extras, bool enableLight, Color lightColor, bool enableSound, string soundUrl, bool enableVibrate, float delaySeconds)
    {
        // The extras travel as one query string; notifyId tells the app which notification was tapped.
        string query = "notifyId=" + id;
        if (extras != null)
        {
            foreach (KeyValuePair<string, string> extra in extras)
            {
                query += "&" + Uri.EscapeDataString(extra.Key) + "=" + Uri.EscapeDataString(extra.Value ?? string.Empty);
            }
        }
        int argb = ((int)(lightColor.a * 255) << 24) | ((int)(lightColor.r * 255) << 16) | ((int)(lightColor.g * 255) << 8) | (int)(lightColor.b * 255);
        Plugin().Call("scheduleNotification", id, smallIcon, largeIconUrl, title, text, query, enableLight, argb, enableSound, soundUrl, enableVibrate, (long)(delaySeconds * 1000));
    }

    public static void CancelScheduledNotification(int id)
    {
        Plugin().Call("cancelScheduledNotification", id);
    }

    public static void CancelAllScheduledNotifications()
    {
        Plugin().Call("cancelAllScheduledNotifications");
    }
}

public class NativeNotificationAgent : MonoBehaviour
{
    public static event Action<Dictionary<string, string>> OnNotificationClicked;

    static GameObject retained;

    /// <summary>
    /// Keeps the first caller's object over scene loads under the name that the Java side sends its callbacks
    /// to; a later caller's object is destroyed while the first one lives.
    /// </summary>
    public static void RetainGameObject(ref bool instanceFound, GameObject go, Action<GameObject> onRetained)
    {
        if (retained)
        {
            Destroy(go);
            return;
        }
        instanceFound = true;
        retained = go;
        go.name = "NativeNotificationAgent";
        DontDestroyOnLoad(go);
        go.AddComponent<NativeNotificationAgent>();
        if (onRetained != null)
        {
            onRetained(go);
        }
    }

    // Called by the Java side when the user taps a notification, with the extras it was scheduled with.
    void NotificationClicked(string extras)
    {
        Dictionary<string, string> notification = new Dictionary<string, string>();
        foreach (string pair in extras.Split('&'))
        {
            string[] keyValue = pair.Split('=');
            notification[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : string.Empty;
        }
        if (OnNotificationClicked != null)
        {
            OnNotificationClicked(notification);
        }
    }
}
