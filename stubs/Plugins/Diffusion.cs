// Stand-in for the Diffusion sharing plug-in and the promotion overlays (appSpot, socialNetworksIcon): the members
// that the game sets.
using UnityEngine;

public enum DiffusionPlatform
{
    None, Facebook, Twitter, Mail, Other
}

public class Diffusion : MonoBehaviour
{
    // Receives OnCompleted(DiffusionPlatform) and OnCancelled when a share ends.
    public GameObject eventReceiver;
}

public class appSpot : MonoBehaviour
{
}

public class socialNetworksIcon : MonoBehaviour
{
}
