using UnityEngine;

/// <summary>
/// On "Optimize Screen Resolution": counts the frames from its Start. calculateOptimization works out the frame
/// rate since then; below minimumFrameRate the resolution is scaled down and the app marked slow.
/// </summary>
public class OptimizeScreen : MonoBehaviour
{
    public float minimumFrameRate = 25f;
    public float resolutionScale = 0.5f;

    private int frames = 0;
    private float startTime;

    void Start()
    {
        startTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        frames++;
    }

    public void calculateOptimization()
    {
        float elapsed = Time.realtimeSinceStartup - startTime;
        float frameRate = elapsed > 0 ? frames / elapsed : 0;
        Debug.Log("Optimize Screen: " + frameRate + " fps");
        if (frameRate < minimumFrameRate)
        {
            Screen.SetResolution((int)(Screen.width * resolutionScale), (int)(Screen.height * resolutionScale), true);
            GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow = true;
        }
    }
}
