/*
 * When the global-variables object reports "pread" mode with optimizeAppSlow false at Start, this
 * optionally allocates a block of memory and drops it, then counts passedFrames frames down. At
 * zero it calls calculateOptimization on the screen-resolution optimizer, removes the mesh
 * explosion object if one is present, and destroys itself. Start must pass its check, because
 * memoryFreed gates all the work in Update.
 */
using UnityEngine;

public class CheckOptimization : MonoBehaviour {

    private bool doOptimize = true;
	private bool checkDone = false;
    public bool ActiveMemoryCheck = false;
    private bool memoryFreed = false;
    public int passedFrames = 10;
    public int preLoadMemoryMB = 20;

    void Start()
	{
        if ((GameObject.Find("_KC Global Variable - do not destroy"))  && GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_postpread == "pread" && GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow == false)
        {
            StartOptimizationProcess();
        }

    }

    private void StartOptimizationProcess()
	{
        if (ActiveMemoryCheck == true)
        {
            // With the default preLoadMemoryMB of 20 this makes 20480 arrays of 1024 bytes each;
            // dropping the reference leaves them to the garbage collector.
            object[] bigObj = new object[1024 * preLoadMemoryMB]; //Create (1024*bigObjMB) elements (1024 * 20kB = 20MB)
            for (int x = 0; x < 1024 * preLoadMemoryMB; ++x)      //Fill the memory with byte-arrays
                bigObj[x] = new byte[1024];
            bigObj = null; //Free the memory (~20MB per time)
        }
        memoryFreed = true;

    }
    private void Update()
	{
        if (memoryFreed == true && (GameObject.Find("_KC Global Variable - do not destroy") && GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow == false))
        {
            // Frames are only counted while optimizeAppSlow stays false, so the countdown pauses
            // whenever it turns true.
            passedFrames -= 1;
            if (passedFrames <= 0)
            {
                if (doOptimize == true)
                {
                    if (checkDone == false)
                    {
                        GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>().calculateOptimization();
                        checkDone = true;
                        if (GameObject.Find("Exploding Object (Mesh Explosion)"))
                        {
                            Destroy(GameObject.Find("Exploding Object (Mesh Explosion)"));
                        }
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
