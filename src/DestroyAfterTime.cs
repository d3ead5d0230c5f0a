/*
 * Destroys its GameObject waitTime seconds after Start begins.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterTime : MonoBehaviour {

	public float waitTime;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(waitTime);
		Destroy(this.gameObject);
	}
}
