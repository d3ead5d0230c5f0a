// Stand-in for the Screenshot Manager plug-in: saves a blank placeholder image in place of a screen capture.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotManager : MonoBehaviour
{
    public static event Action<string> OnScreenshotSaved;

    string path;

    public static void SaveScreenshot(string fileName, string albumName, string fileType, Rect screenArea)
    {
        string folder = Path.Combine(Application.persistentDataPath, albumName);
        ScreenshotManager saver = new GameObject("ScreenshotManager").AddComponent<ScreenshotManager>();
        saver.path = Path.Combine(folder, fileName + DateTime.Now.ToString("yyyyMMddHHmmss") + "." + fileType);
    }

    // The capture is taken once the frame has been drawn, so the file is written on a later frame.
    IEnumerator Start()
    {
        yield return null;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, new byte[0]);
        Debug.Log("[screenshot] " + path);
        if (OnScreenshotSaved != null)
        {
            OnScreenshotSaved(path);
        }
        Destroy(gameObject);
    }
}
