// Stand-in for the maker's ad plug-in (ads manager, banner, network adapters, house ad): each part keeps and
// prints the banner position it is given; no ad is fetched or shown.
using UnityEngine;

public class QualatraAdsManager : MonoBehaviour
{
    public bool dontShowBannerNow;
    public bool showHouseAdBanner;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void checkBanner()
    {
        string position = GetComponentInChildren<QualatraBanner>().position;
        if (dontShowBannerNow || position == "nobanner")
        {
            Debug.Log("[ads] no banner");
        }
        else
        {
            Debug.Log("[ads] banner at " + position);
        }
    }
}

public class QualatraAdPosition : MonoBehaviour
{
    public string position = "bottom";

    public void SetPosition(string newPosition)
    {
        position = newPosition;
        Debug.Log("[ads] " + GetType().Name + " " + position);
    }
}

public class QualatraBanner : QualatraAdPosition { }
public class QualatraWindowsPhoneAdapter : QualatraAdPosition { }
public class QualatraAdxAdapter : QualatraAdPosition { }
public class QualatraAdMobAndroidIOSAdapter : QualatraAdPosition { }
public class QualatraHouseAd : QualatraAdPosition { }
