using UnityEngine;

/// <summary>
/// On "PreAd": hands values of the game to the Java side of the app.
/// </summary>
public class CallJavaBridge : MonoBehaviour
{
    public string bridgeClass = "JavaBridge";

    public void ageVerif()
    {
        int year = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().ageVerifYear;
        new AndroidJavaClass(bridgeClass).CallStatic("ageVerif", year);
    }
}
