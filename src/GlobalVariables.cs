using UnityEngine;

/// <summary>
/// Values shared by every scene, on "_KC Global Variable - do not destroy". The object is kept over scene
/// loads, since the notification, banner and age code looks it up by name in later scenes.
/// </summary>
public class GlobalVariables : MonoBehaviour
{
    // "pread" while the pre-ad scene runs; CheckOptimization only measures in that mode.
    public string global_postpread = "pread";
    public bool optimizeAppSlow = false;
    public int ageVerifYear;
    public string global_app_query = string.Empty;
    public string global_app_name = string.Empty;
    public string global_app_build_id = string.Empty;
    public bool familyApp = false;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
