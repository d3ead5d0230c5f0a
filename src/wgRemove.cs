/*
 * Deactivates its GameObject in Awake unless the bundle identifier contains one fixed substring.
 */
using UnityEngine;

public class wgRemove : MonoBehaviour {

	// Use this for initialization
	public void Awake ()
    {
        var bundleId = Application.bundleIdentifier;
        if(!bundleId.Contains("com.wonderful"))
        {
            gameObject.SetActive(false);
        }
	}
}
