/*
 * Applies a chosen banner placement (top, bottom or none) to the scene's ads manager object each
 * time the active scene changes, or whenever SetPlacement is called. Awake subscribes to the
 * scene-change event and may force the placement to none for a family app. OnMyLevelWasLoaded then
 * finds the manager by name and pushes the placement to each adapter, sets the manager's banner
 * flags and calls checkBanner last, so the manager acts on the flags just set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QualatraBannerController : MonoBehaviour
{

    public enum myPlacement
    {
        Bottom, Top, NoBanner
    }

    /// <summary>
    /// May be overridden by Awake for family apps, but SetPlacement can later replace that value.
    /// </summary>
    public myPlacement adPlacement = myPlacement.Bottom;
    [Space(20)]
    public bool DeactivateOnFamilyApp;

    void Awake()
    {
        // Subscribing in Awake means placements are applied only for scene changes that happen
        // after this object exists.
        SceneManager.activeSceneChanged += OnSceneWasSwitched;
        // Depends on an object with this exact name carrying GlobalVariables; if it is absent,
        // Find returns null and the GetComponent call throws.
        GlobalVariables gv = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>();

        if (gv.familyApp && DeactivateOnFamilyApp)
        {
            adPlacement = myPlacement.NoBanner;
        }
    }

    private void OnSceneWasSwitched(Scene current, Scene next)
    {
        OnMyLevelWasLoaded(next.buildIndex);
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the static scene event from calling back into a destroyed
        // controller.
        SceneManager.activeSceneChanged -= OnSceneWasSwitched;
    }
    
    void OnMyLevelWasLoaded(int level)
    {

        // If no object has this name, the method does nothing, so no placement is applied.
        GameObject adsManager = GameObject.Find("QualatraAdsManager");
        if (adsManager != null)
        {


            if (adPlacement == myPlacement.Top)
            {
                adsManager.GetComponentInChildren<QualatraWindowsPhoneAdapter>().SetPosition("top");
                adsManager.GetComponentInChildren<QualatraAdxAdapter>().SetPosition("top");
                adsManager.GetComponentInChildren<QualatraAdMobAndroidIOSAdapter>().SetPosition("top");
                adsManager.GetComponentInChildren<QualatraHouseAd>().SetPosition("top");

                adsManager.GetComponentInChildren<QualatraBanner>().SetPosition("top");

                // Both flags are cleared before checkBanner so the manager re-evaluates the banner
                // with it allowed and the house-ad banner turned off.
                adsManager.GetComponent<QualatraAdsManager>().dontShowBannerNow = false;
                adsManager.GetComponent<QualatraAdsManager>().showHouseAdBanner = false;
                adsManager.GetComponent<QualatraAdsManager>().checkBanner();
            }
            else if(adPlacement == myPlacement.Bottom)
            {
                adsManager.GetComponentInChildren<QualatraWindowsPhoneAdapter>().SetPosition("bottom");
                adsManager.GetComponentInChildren<QualatraAdxAdapter>().SetPosition("bottom");
                adsManager.GetComponentInChildren<QualatraAdMobAndroidIOSAdapter>().SetPosition("bottom");
                adsManager.GetComponentInChildren<QualatraHouseAd>().SetPosition("bottom");

                adsManager.GetComponentInChildren<QualatraBanner>().SetPosition("bottom");
                adsManager.GetComponent<QualatraAdsManager>().dontShowBannerNow = false;
                adsManager.GetComponent<QualatraAdsManager>().showHouseAdBanner = false;
                adsManager.GetComponent<QualatraAdsManager>().checkBanner();
            }
            else
            {
                // The suppression flag is set before the adapters are told "nobanner";
                // QualatraBanner itself is not repositioned here.
                adsManager.GetComponent<QualatraAdsManager>().dontShowBannerNow = true;
                adsManager.GetComponentInChildren<QualatraWindowsPhoneAdapter>().SetPosition("nobanner");
                adsManager.GetComponentInChildren<QualatraAdxAdapter>().SetPosition("nobanner");
                adsManager.GetComponentInChildren<QualatraAdMobAndroidIOSAdapter>().SetPosition("nobanner");
                adsManager.GetComponentInChildren<QualatraHouseAd>().SetPosition("nobanner");
                adsManager.GetComponent<QualatraAdsManager>().showHouseAdBanner = false;
                adsManager.GetComponent<QualatraAdsManager>().checkBanner();
            }
        }
    }
    

    /// <summary>
    /// Strings other than "top", "bottom" or "nobanner" leave adPlacement unchanged, but the
    /// current placement is still reapplied.
    /// </summary>
    public void SetPlacement(string adplace)
    {
        if (adplace == "top")
        {
            adPlacement = myPlacement.Top;
        }
        if (adplace == "bottom")
        {
            adPlacement = myPlacement.Bottom;
        }
        if (adplace == "nobanner")
        {
            adPlacement = myPlacement.NoBanner;
        }
        OnMyLevelWasLoaded(1);
    }
}
