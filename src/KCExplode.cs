/*
 * Each frame, waits for the global-variables object to show optimizeAppSlow false. It then calls
 * Explode on the same object's KCBasicMeshExploder and destroys this GameObject, so it acts once.
 */
using UnityEngine;

public class KCExplode : MonoBehaviour {


    // Update is called once per frame
    void Update()
    {
        if ((GameObject.Find("_KC Global Variable - do not destroy") && GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow == false))
        {
            KCBasicMeshExploder myExplode = gameObject.GetComponent<KCBasicMeshExploder>();
            myExplode.Explode();
            if(gameObject)
            {
                Destroy(gameObject);
            }
        }
	 }
}
