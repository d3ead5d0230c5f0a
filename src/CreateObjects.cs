/*
 * Creates a 1x1 black texture and spawns howManyDrawCalls yellow cubes plus a copy of each
 * assigned prefab under this transform. In OnGUI it can stretch the black texture over the whole
 * screen.
 */
using UnityEngine;

/// <summary>
/// Create x amounts of Objects to see what they are doing with the draw calls. Attach this to label.
/// </summary>
public class CreateObjects : MonoBehaviour 
{
	/// <summary>
	/// how many Objects to create
	/// </summary>
	public float howManyDrawCalls = 30;

    public GameObject[] yourObjects;

    private Texture2D blackTexture;
    public bool generateOwnObjects = true;
    public bool showHidingGuiTexture = true;
    public bool deactivateForWindows = true;

    void Start () 
	{
        blackTexture = new Texture2D(1, 1);
        blackTexture.SetPixel(0, 0, Color.black);
        blackTexture.Apply();

        if (generateOwnObjects == true)
        {
            // The float limit rounds up: 30 gives 30 cubes, while 2.5 gives three (i = 0, 1, 2).
            for (int i = 0; i < howManyDrawCalls; i++)
            {
                //create objects with random positions
                GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
                box.transform.parent = this.transform;
                // Positions are in world space, within one unit of the origin on each axis; scale
                // components can be negative, which mirrors the cube.
                box.transform.position = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                box.transform.localScale = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                // Setting material.color gives each cube its own material instance.
                box.GetComponent<Renderer>().material.color = Color.yellow;
            }
        }

        if (yourObjects.Length > 0)
        {
            foreach (GameObject go in yourObjects)
            {
                if (go != null)
                {
                GameObject goi = Instantiate(go);
                    goi.transform.parent = this.transform;
                }
            }
        }
    }
    public void OnGUI()
        {
            if(showHidingGuiTexture == true)
            {
                // A high depth draws this texture behind the OnGUI output of scripts with lower
                // depth, while it still covers the rendered scene.
                GUI.depth = 200000000;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture, ScaleMode.StretchToFill, false);
            }
         }
    
}
