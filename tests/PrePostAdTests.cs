/*
 * Drives the PrePostAd scene through script commands passed to Run, then checks the objects
 * fetched by name, the text gathered in Output, PlayerPrefs and the calls recorded by Java. Setup
 * commands such as language, bundle, fps or online go before "load" in the same Run, so the scene
 * sees them when it starts. The tests cover the age gate, the privacy link, the splash logos, the
 * device speed check, the underground settings, the partner logo and the banner placement.
 */
using System;
using System.Linq;
using EvroNix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PrePostAdTests : GameTest
{
    /// <summary>
    /// The name is already wrapped in double quotes, so it can be spliced into "set" commands,
    /// where a name with spaces must be quoted. Globals passes the bare name to Get.
    /// </summary>
    const string Global = "\"_KC Global Variable - do not destroy\"";

    /// <summary>
    /// Fetched anew on every read, so each assert sees whichever instance is in the scene at that
    /// moment.
    /// </summary>
    static GlobalVariables Globals { get { return Get<GlobalVariables>("_KC Global Variable - do not destroy"); } }

    [Theory]
    [InlineData("German", "In welchem Jahr bist du geboren?")]
    [InlineData("Basque", "What year were you born in?")]
    public void AgeQuestionIsAskedInTheDeviceLanguage(string language, string question)
    {
        // The Basque case expects the English question, so a language without its own text falls
        // back to English.
        Run("language " + language, "load PrePostAd");
        Assert.Equal(question, Get<Text>("Question").text);
    }

    [Fact]
    public void YearListRunsFromThisYearDownTo1901()
    {
        Run("load PrePostAd", "frames 1");
        Transform content = Find("Content").transform;
        int year = DateTime.Now.Year;
        // The count is year - 1900 because the list runs from 1901 up to the current year
        // inclusive, with one child per year and the newest first.
        Assert.Equal(year - 1900, content.childCount);
        Assert.Equal("YEAR " + year, content.GetChild(0).name);
        Assert.Equal(year.ToString(), content.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("YEAR 1901", content.GetChild(content.childCount - 1).name);
        Assert.Equal(0.86844f, Get<Scrollbar>("Scrollbar").value);
        // Play stays hidden until a year has been chosen.
        Assert.False(Find("Play").activeSelf);
    }

    [Fact]
    public void ChosenYearIsSavedAndHighlighted()
    {
        // The second click replaces the first, so only 2012 is saved and highlighted, and 2010
        // goes back to white with black text.
        Run("load PrePostAd", "frames 1", "send \"YEAR 2010\" OnClick", "send \"YEAR 2012\" OnClick");
        Assert.Equal(2012, PlayerPrefs.GetInt("EVRONIX_TAG"));
        Assert.Equal(Color.blue, Get<Image>("YEAR 2012").color);
        Assert.Equal(Color.white, Get<CellYear>("YEAR 2012").text.color);
        Assert.Equal(Color.white, Get<Image>("YEAR 2010").color);
        Assert.Equal(Color.black, Get<CellYear>("YEAR 2010").text.color);
        Assert.True(Find("Play").activeSelf);
    }

    [Fact]
    public void ConfirmedAgeGoesToTheServerAndTheJavaSide()
    {
        // "seconds 1" lets the scene finish starting before the clicks, and "frames 3" gives the
        // request and the Java call time to go out.
        Run("load PrePostAd", "seconds 1", "send \"YEAR 2010\" OnClick", "send Play OnClick", "frames 3");
        Assert.Equal(2010, Globals.ageVerifYear);
        // The logged request carries the chosen year as y, with one request per line, hence the
        // closing newline.
        Assert.Contains("POST /android/ad/pread/age_gate.pl y=2010&app_name=salon&app_id=com.kauf.salon&app_la=de\n", Output);
        Assert.Equal(2010, Java("ageVerif").Single().args[0]);
        // The shared requester is freed once the request has finished.
        Assert.Null(Find("KCWeb"));
    }

    [Fact]
    public void ConfirmedAgeOfflineIsNotPosted()
    {
        // "online no" comes after start-up but before the clicks. The Java call still happens
        // exactly once, but nothing is posted.
        Run("load PrePostAd", "seconds 1", "online no", "send \"YEAR 2010\" OnClick", "send Play OnClick", "frames 3");
        Assert.DoesNotContain("age_gate.pl", Output);
        Assert.Single(Java("ageVerif"));
    }

    [Theory]
    [InlineData("com.kauf.salon", "http://www.maker-site.example/cgi-bin/privacy_policy_coppa.pl")]
    [InlineData("com.wonderful.kauf.salon", "http://www.partner-games.example/privacy_policy_coppa.html")]
    [InlineData("org.other.salon", "http://www.partner-games.example/privacy_policy_coppa.html")]
    public void PrivacyPolicyOpensTheLinkOfTheBuild(string bundle, string url)
    {
        // The bundle id selects the link. The last two cases show that another partner bundle and
        // an unrelated bundle both get the same second link.
        Run("bundle " + bundle, "load PrePostAd", "send \"Privacy Policy\" OnClick");
        Assert.Equal(url, Application.openedUrls.Single());
    }

    [Fact]
    public void SplashLogoGivesWayToThePostLogo()
    {
        // The splash still shows at 1.5 seconds and has given way by 2.1 seconds, so the switch
        // falls between those times.
        Run("load PrePostAd", "seconds 1.5");
        Assert.True(Find("PreLogo").activeSelf);
        Assert.False(Find("PostLogo").activeSelf);
        Run("seconds 0.6");
        Assert.False(Find("PreLogo").activeSelf);
        Assert.True(Find("PostLogo").activeSelf);
    }

    [Fact]
    public void SlowDeviceGetsALowerResolution()
    {
        // At 15 fps the check builds its load right after loading: 8 exploded pieces, 10 draw-call
        // objects, and a black texture drawn first.
        Run("fps 15", "load PrePostAd");
        Assert.Equal(8, Find("Exploded Pieces").transform.childCount);
        Assert.Equal(10, Find("Draw Call Test").transform.childCount);
        Assert.Equal(Color.black, ((Texture2D)GUI.lastDrawn).GetPixel(0, 0));
        // At 2.5 seconds the check has finished. The width is halved from 1280 (the fast case) to
        // 640, the slow flag is set, and the check objects are gone.
        Run("seconds 2.5");
        Assert.Equal(640, Screen.width);
        Assert.True(Globals.optimizeAppSlow);
        Assert.Null(Find("Device Check"));
        Assert.Null(Find("Exploding Object (Mesh Explosion)"));
        Assert.Null(Find("Exploded Pieces"));
    }

    [Fact]
    public void FastDeviceKeepsItsResolution()
    {
        Run("load PrePostAd", "seconds 1");
        Assert.Equal(1280, Screen.width);
        Assert.False(Globals.optimizeAppSlow);
        Assert.Null(Find("Device Check"));
    }

    [Fact]
    public void DeviceCheckIsSkippedOutsideThePreAdMode()
    {
        // The handler runs on the scene change after load and switches the mode to postad. The
        // check then never runs, so its object stays and the width keeps 1280.
        SceneManager.activeSceneChanged += (previous, next) => Globals.global_postpread = "postad";
        Run("fps 15", "load PrePostAd", "seconds 1");
        Assert.NotNull(Find("Device Check"));
        Assert.Equal(1280, Screen.width);
    }

    [Fact]
    public void DeviceCheckIsSkippedOnADeviceKnownSlow()
    {
        // The slow flag is set after load but before time passes, so the check sees a device
        // already known to be slow and skips its work.
        Run("fps 15", "load PrePostAd", "set " + Global + " optimizeAppSlow true", "seconds 1");
        Assert.NotNull(Find("Device Check"));
        Assert.Equal(1280, Screen.width);
    }

    [Fact]
    public void FadeCompletionRemovesTheObject()
    {
        Run("load PrePostAd", "send Fade FadeCompleted", "frames 1");
        Assert.Null(Find("Fade"));
    }

    [Fact]
    public void UndergroundBuildWritesItsSettingsOnce()
    {
        PlayerPrefs.SetInt("coins", 20);
        PlayerPrefs.SetString("playerName", "Old");
        Run("bundle com.kauf.underground.salon", "load PrePostAd");
        Assert.Equal(520, PlayerPrefs.GetInt("coins"));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("musicVolume"));
        Assert.Equal("Tester", PlayerPrefs.GetString("playerName"));
        // Sending Start again leaves 520, so the settings are written only once. With the reset
        // flag set, Start adds another 500 (520 to 1020), which shows the coins are added, not
        // overwritten: 20 + 500 = 520 at the first load.
        Run("send \"Underground Settings\" Start");
        Assert.Equal(520, PlayerPrefs.GetInt("coins"));
        Run("set \"Underground Settings\" QualatraUndergroundValueResetForTest true", "send \"Underground Settings\" Start");
        Assert.Equal(1020, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void OtherBuildsWriteNoUndergroundSettings()
    {
        Run("load PrePostAd");
        // Without the underground bundle, no coins key is ever written.
        Assert.False(PlayerPrefs.values.ContainsKey("coins"));
    }

    [Theory]
    [InlineData("com.kauf.salon", false)]
    [InlineData("com.wonderful.salon", true)]
    public void PartnerObjectShowsInPartnerBuildsOnly(string bundle, bool shown)
    {
        Run("bundle " + bundle, "load PrePostAd");
        Assert.Equal(shown, Find("Partner Logo").activeSelf);
    }

    static string[] Positions()
    {
        // Passing true includes inactive children, so hidden ad objects are checked as well.
        return Find("QualatraAdsManager").GetComponentsInChildren<QualatraAdPosition>(true).Select(p => p.position).ToArray();
    }

    [Fact]
    public void BannerFollowsThePlacement()
    {
        Run("load PrePostAd");
        Assert.All(Positions(), p => Assert.Equal("bottom", p));
        Assert.Contains("[ads] banner at bottom", Output);
        Run("call QualatraBannerController SetPlacement top");
        Assert.All(Positions(), p => Assert.Equal("top", p));
        // After nobanner and then sideways, the banner keeps top while the house ad holds
        // nobanner, the manager's flag is set, and the last log line reports no banner.
        Run("call QualatraBannerController SetPlacement nobanner", "call QualatraBannerController SetPlacement sideways");
        Assert.True(Get<QualatraAdsManager>("QualatraAdsManager").dontShowBannerNow);
        Assert.Equal("top", Get<QualatraBanner>("Banner").position);
        Assert.Equal("nobanner", Get<QualatraHouseAd>("House Ad").position);
        Assert.EndsWith("[ads] no banner\n", Output);
    }

    [Theory]
    [InlineData(false, "top")]
    [InlineData(true, "nobanner")]
    public void FamilyAppLosesTheBannerWhereTheSceneSaysSo(bool familyApp, string position)
    {
        // familyApp is set on the globals before Salon loads. The Adx adapter there drops to
        // nobanner only in the family app.
        Run("load PrePostAd", "set " + Global + " familyApp " + familyApp, "load Salon");
        Assert.Equal(position, Get<QualatraAdxAdapter>("Adx Adapter").position);
    }
}
