/*
 * Destroys its GameObject whenever something invokes FadeCompleted on it.
 */
using UnityEngine;

public class DestroyOnFadeCompletion : MonoBehaviour {
	void FadeCompleted () {
		Destroy (gameObject);
	}
}
