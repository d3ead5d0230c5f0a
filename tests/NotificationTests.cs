/*
 * These checks cover how notification content served for the build id becomes scheduled Java
 * calls, click counters and a reward once the PrePostAd scene is loaded and the clock advanced.
 * Each check writes the content file (or leaves it deleted), runs console commands, then reads the
 * scheduleNotification calls, PlayerPrefs and the printed HTTP lines. Going by the assertions,
 * args[0] holds the id, args[3] the title, args[4] the text, args[5] the passed values and
 * args[11] the delay in milliseconds. A tap is only counted and rewarded after a later Salon load
 * or resume.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class NotificationTests : GameTest
{
    /// <summary>
    /// Fields follow one another, each starting with an underscore; the coins,20 pair becomes the
    /// notifyId=7&amp;coins=20 query that the checks expect.
    /// </summary>
    const string Seven = "//notification content 1:_id=7_title=\"Hi\"_text=Come back_timeSeconds=60_appearTime=Allways_passedValues1=coins,20_showtimes=0";

    static qualatraNotification Notifications { get { return Get<qualatraNotification>("NativeNotificationAgent"); } }

    static JavaCall[] Scheduled(int id)
    {
        // The cast assumes args[0] is a boxed int; any other type would throw instead of being
        // filtered out.
        return Java("scheduleNotification").Where(c => (int)c.args[0] == id).ToArray();
    }

    /// <summary>The seconds until the next hh:30, at least a minute away.</summary>
    static float SecondsUntil(int hour)
    {
        // If it is now 21:40 and hour is 22, the result is 22:30 today, 3000 s away; at 22:29:30
        // that time is under a minute away, so it moves to tomorrow, 86430 s away.
        DateTime at = DateTime.Today.AddHours(hour).AddMinutes(30);
        if (at < DateTime.Now.AddMinutes(1))
        {
            at = at.AddDays(1);
        }
        return (float)Math.Round((at - DateTime.Now).TotalSeconds);
    }

    static double DelaySeconds(JavaCall call)
    {
        // The delay is sent as a long count of milliseconds, so 60000 reads as 60.
        return (long)call.args[11] / 1000.0;
    }

    [Fact]
    public void ServerContentIsScheduled()
    {
        Content(Seven, "//notification content 2:_id=8_title=Two_text=More_timeSeconds=120_appearTime=Allways_passedValues1=gems,3_showtimes=0");
        Run("load PrePostAd", "seconds 1");
        Assert.Contains("POST /android/ad/notification/com.kauf.salon.txt app_name=salon&own_apps=com.example.x&app_id=com.kauf.salon&app_la=de", Output);
        JavaCall seven = Scheduled(7).Single();
        Assert.Equal("Hi", seven.args[3]);
        Assert.Equal("Come back", seven.args[4]);
        Assert.Equal("notifyId=7&coins=20", seven.args[5]);
        Assert.Equal(60, DelaySeconds(seven));
        Assert.Equal("notifyId=8&gems=3", Scheduled(8).Single().args[5]);
        // A pread POST with ni=0 is expected even though nothing was tapped.
        Assert.Contains("POST /android/ad/pread/m.pl ni=0&", Output);
    }

    [Fact]
    public void ContentIsReadUpToTheFirstMissingBlock()
    {
        // Block 1 is spread over several lines and is still read as one entry; block 2 is absent,
        // so block 3 with id 9 is never scheduled. The _smallIcon=null field shows up as a null
        // args[1].
        Content("//notification content 1:", "_id=7", "_title=Hi", "_text=Split line", "_smallIcon=null",
            "_timeSeconds=60_appearTime=Allways_showtimes=0",
            "//notification content 3:_id=9_title=Never");
        Run("load PrePostAd", "seconds 1");
        JavaCall seven = Scheduled(7).Single();
        Assert.Equal("Split line", seven.args[4]);
        Assert.Null(seven.args[1]);
        Assert.Empty(Scheduled(9));
    }

    [Fact]
    public void DefaultsAreScheduledWithoutServerContent()
    {
        // With no content file, ids 1 and 2 are scheduled, and id 1 carries coins,50.
        Run("load PrePostAd", "seconds 1");
        Assert.Equal("notifyId=1&coins=50", Scheduled(1).Single().args[5]);
        Assert.Single(Scheduled(2));
    }

    [Theory]
    [InlineData("Day", 22, 12)]
    [InlineData("Evening", 15, 3)]
    [InlineData("Evening", 23, 19)]
    [InlineData("Morning", 7, 2)]
    [InlineData("Morning", 14, 19)]
    [InlineData("Night", 12, 9)]
    [InlineData("Night", 3, 0)]
    public void AppearTimeShiftsTheNotification(string appearTime, int dueHour, int shiftHours)
    {
        float seconds = SecondsUntil(dueHour);
        Content("//notification content 1:_id=7_timeSeconds=" + seconds + "_appearTime=" + appearTime + "_showtimes=0");
        Run("load PrePostAd", "seconds 1");
        // The precision 0 compares whole seconds, so rounding differences below half a second
        // pass. For example, Day with 3000 s expects 3000 + 12 * 3600 = 46200.
        Assert.Equal(seconds + shiftHours * 3600, DelaySeconds(Scheduled(7).Single()), 0);
    }

    [Fact]
    public void ShiftsOfEarlierEntriesPushTheLaterOnes()
    {
        float seconds = SecondsUntil(22);
        Content("//notification content 1:_id=7_timeSeconds=" + seconds + "_appearTime=Day_showtimes=0",
            "//notification content 2:_id=8_timeSeconds=60_appearTime=Allways_showtimes=0");
        Run("load PrePostAd", "seconds 1");
        // Entry 8 waits its own 60 s plus entry 7's 12-hour shift, so 43260 s.
        Assert.Equal(60 + 12 * 3600, DelaySeconds(Scheduled(8).Single()), 0);
    }

    [Fact]
    public void EntryClickedShowtimesTimesIsNoLongerScheduled()
    {
        PlayerPrefs.SetInt("QualatraNotificationClicked7", 5);
        PlayerPrefs.SetInt("QualatraNotificationClicked8", 2);
        Content(Seven, "//notification content 2:_id=8_timeSeconds=60_appearTime=Allways_showtimes=2",
            "//notification content 3:_id=9_timeSeconds=60_appearTime=Allways_showtimes=3");
        PlayerPrefs.SetInt("QualatraNotificationClicked9", 2);
        Run("load PrePostAd", "seconds 1");
        // The entries are scheduled by clicks against showtimes: id 7 has 5 clicks but showtimes
        // 0, id 8 has 2 clicks against showtimes 2, and id 9 has 2 clicks against showtimes 3; 0
        // acts as no limit.
        Assert.Single(Scheduled(7));
        Assert.Empty(Scheduled(8));
        Assert.Single(Scheduled(9));
    }

    [Fact]
    public void TappedNotificationIsLoggedAndScheduledAnew()
    {
        Content(Seven);
        Run("load PrePostAd", "seconds 1", "tap 7", "seconds 1");
        // The tap alone leaves the counter at 0; it rises only once Salon is loaded.
        Assert.Equal(0, PlayerPrefs.GetInt("QualatraNotificationClicked7"));
        Run("load Salon", "seconds 1");
        Assert.Equal(1, PlayerPrefs.GetInt("QualatraNotificationClicked7"));
        Assert.Contains("POST /android/ad/pread/m.pl ni=7&ti=Hi&te=Come back&mas=60&el=False&es=False&ev=False&pv=coins,20-,-,-,-,-&at=Allways&st=0&", Output);
        // One call comes from the first load and one from the rescheduling after the tap.
        Assert.Equal(2, Scheduled(7).Length);
        Assert.True(Notifications.notificationReceivedAndElaborated);
    }

    [Fact]
    public void UnknownTappedIdIsNotElaborated()
    {
        Content(Seven);
        Run("load PrePostAd", "seconds 1", "send NativeNotificationAgent NotificationClicked notifyId=99", "load Salon", "seconds 1");
        Assert.False(Notifications.notificationReceivedAndElaborated);
        Assert.Equal(0, Notifications.clickedId);
        Assert.DoesNotContain("ni=99", Output);
        // An id matching no entry still leads to one cancelAllScheduledNotifications call.
        Assert.Single(Java("cancelAllScheduledNotifications"));
    }

    [Fact]
    public void EachTapOnADefaultIsCountedOnce()
    {
        // No id in the first block: the defaults are used, while server slot 2 holds id 1.
        Content("//notification content 1:_title=None", "//notification content 2:_id=1_timeSeconds=60_appearTime=Allways_showtimes=0");
        Run("load PrePostAd", "seconds 1", "load Salon", "tap 1", "tap 2", "seconds 1");
        // Slot 2 of the server content also holds id 1, yet each default tap adds exactly one
        // click.
        Assert.Equal(1, PlayerPrefs.GetInt("QualatraNotificationClicked1"));
        Assert.Equal(1, PlayerPrefs.GetInt("QualatraNotificationClicked2"));
    }

    [Fact]
    public void TappedRewardIsShownAndAdded()
    {
        PlayerPrefs.SetInt("coins", 5);
        Content(Seven);
        Run("load PrePostAd", "seconds 1", "tap 7", "load Salon", "seconds 1");
        Assert.True(Find("Panel").activeSelf);
        Assert.Equal("You got 20 coins!", Get<UnityEngine.UI.Text>("Message").text);
        // The reward is added to the stored value: 5 + 20 = 25.
        Assert.Equal(25, PlayerPrefs.GetInt("coins"));
        Run("call ReceivedNotification okclick");
        Assert.False(Find("Panel").activeSelf);
        // A later tap is applied by the check that a resume runs.
        Run("tap 7", "seconds 1");
        Assert.Equal(25, PlayerPrefs.GetInt("coins"));
        Run("resume", "seconds 1");
        // The resume applies the pending tap: 25 + 20 = 45.
        Assert.Equal(45, PlayerPrefs.GetInt("coins"));
        Assert.True(Find("Panel").activeSelf);
    }

    [Fact]
    public void RewardReplacesTheValueWhereItIsNotAdded()
    {
        PlayerPrefs.SetInt("coins", 5);
        Content(Seven);
        Run("load PrePostAd");
        // Turning addValue off before the first second passes makes the reward overwrite 5 with
        // 20.
        Get<ReceivedNotification>("ReceivedNotification").keySaveToPlayerPrefs[0].addValue = false;
        Run("seconds 1", "tap 7", "load Salon", "seconds 1");
        Assert.Equal(20, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void OnlyOneRewardPanelAndNotificationObjectStay()
    {
        Run("load PrePostAd", "seconds 1", "load Salon", "load PrePostAd", "frames 2");
        // The PrePostAd scene is loaded twice with Salon between them, and after two frames only
        // one of each object remains.
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(ReceivedNotification)));
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(qualatraNotification)));
    }
}
