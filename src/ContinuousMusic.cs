using UnityEngine;

/// <summary>
/// The background music on this object's AudioSource, muted while the microphone is in use.
/// </summary>
public class ContinuousMusic : MonoBehaviour
{
    public bool enableMic = false;

    void Update()
    {
        GetComponent<AudioSource>().mute = enableMic;
    }
}
