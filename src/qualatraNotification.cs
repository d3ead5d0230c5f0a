/*
 * Keeps one persistent instance that cancels pending native notifications and then runs
 * setUpNotifications. That coroutine waits for the global query, downloads a text file named after
 * the build id and parses its "//notification content N:" lines into _NotificationServer, falling
 * back to the inspector list _NotificationManager. It schedules each entry, shifted into its time
 * window and limited by a per-id click count, then sets contentHasBeenSet and posts a log. A click
 * waits for that flag and for the scene to change, finds the entry in _NotificationTempManager,
 * counts and logs the click, and reruns the whole setup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using QualatraWeb;

/// <summary>
/// Schedules local notifications from server or default content and logs clicks on them
/// </summary>
public class qualatraNotification : MonoBehaviour
{
    /// <summary>
    /// Gates every Debug.Log call in this class.
    /// </summary>
    [Space(20)]
    public bool debugOn = false;
    /// <summary>
    /// Becomes true only at the end of each setUpNotifications run; OnNotificationClickedWait polls
    /// it every 0.1 s before reading _NotificationTempManager.
    /// </summary>
    [HideInInspector]
    public bool contentHasBeenSet = false;
    /// <summary>
    /// when an notification is clicked this will be true
    /// </summary>
    [HideInInspector]
    public bool notificationReceivedAndElaborated = false;
    /// <summary>
    /// Holds the id of the last click that matched an entry; an unknown id leaves it unchanged.
    /// </summary>
    [HideInInspector]
    public int clickedId = 0;
    /// <summary>
    /// Assignment stores a reference to the matched entry's own array, so later edits to that entry
    /// show through here.
    /// </summary>
    [HideInInspector]
    public passedValue[] passedValues;
	#region FIELDS
	/// <summary>
	/// Inspector list used when the download fails, returns empty text, or leaves the first server
	/// entry with id 0.
	/// </summary>
	public clsNotificationManager[] _NotificationManager;
	/// <summary>
	/// elaborateContent fills this list in place, writing content N into element N-1. The array and
	/// each entry's passedValues array must already be sized, because they are indexed directly.
	/// </summary>
	[Space(20)]
	public clsNotificationManager[] _NotificationServer;
    /// <summary>
    /// The list in effect; it is null until setUpNotifications first assigns it, and both
    /// scheduling and click lookup read it.
    /// </summary>
    private clsNotificationManager[] _NotificationTempManager = null;
    private Dictionary<string, string> passedValuesConverted = null;
    /// <summary>
    /// The build id and ".txt" are appended to this base to form the download address.
    /// </summary>
    private string notificationURL = "https://ads.example/android/ad/notification/";
    [Space(20)]
    public bool emulateNotificationClick = true;
    public int emulateClickedId = 0;
    public passedValue[] emulatePassedValues;
    /// <summary>
    /// Accumulates the window shifts of earlier entries within one scheduling run; it is reset to 0
    /// at the end of the run.
    /// </summary>
    private float addTime = 0f;
    #endregion

    #region UNITY

    // Awake is always called before any Start functions
    void Awake()
    {
        //Check if instance already exists
        Object[] kc = Object.FindObjectsOfType(GetType());

        // FindObjectsOfType includes this instance, so a count of two or more means another copy
        // already exists, and the newcomer removes itself.
        if (kc.Length >= 2)
        {
            Destroy(gameObject);
        }
        else
        {
            // The object survives scene loads, so the coroutines and click handling keep running
            // across scene changes.
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Clears earlier schedules so that the list built by setUpNotifications replaces them
        // instead of adding to them.
        NativeNotification.CancelAllScheduledNotifications();
        StartCoroutine(setUpNotifications());
    }
    #endregion
    #region METHODS
    /// <summary>
    /// The id arrives as a string and is compared with each entry's id.ToString(). "7" matches id
    /// 7, but "07" matches nothing.
    /// </summary>
    public void OnNotificationClicked(string notifyId)
    {
        if (debugOn == true)
        {
            Debug.Log("KCB--QualatraNotification--- Qualatra received notification Start: " + notifyId);
        }
        // Reset before the coroutine starts, so readers see false until this click has been
        // resolved.
        notificationReceivedAndElaborated = false;
        StartCoroutine(OnNotificationClickedWait(notifyId));
    }
    IEnumerator OnNotificationClickedWait(string notifyId)
    {
        if (debugOn == true)
        {
            Debug.Log("KCB--QualatraNotification--- Qualatra received notification 1 Waiting on Contenthasbeenset");
        }
        while (contentHasBeenSet == false)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (debugOn == true)
        {
            Debug.Log("KCB--QualatraNotification--- Qualatra received notification Start 1.1: Prepostad?");
        }
        // Clicks are held back while the active scene is the one named "PrePostAd".
        while (SceneManager.GetActiveScene().name == "PrePostAd")
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (debugOn == true)
        {
            // With debugOn set, this parses the stored wait-time string as a long; a non-numeric
            // value would throw and end the coroutine.
            Debug.Log("KCB--QualatraNotification--- Qualatra received notification Start 2: " + System.DateTime.Now.Ticks + " > " + long.Parse(PlayerPrefs.GetString("qualatraNotificationLogWaitTime", "0")));
        }
        bool found = false;
        // A linear search where the first match wins; a later entry that repeats an id is never
        // reached.
        for (int i = 0; i < _NotificationTempManager.Length; i++)
        {
            if (notifyId == _NotificationTempManager[i].id.ToString())
            {
                string passed = string.Empty;
                for (int j = 0; j < _NotificationTempManager[i].passedValues.Length; j++)
                {
                    // Each pair adds "key,value-". For example, a filled slot a/1 followed by an
                    // empty slot gives "a,1-,-".
                    passed = passed + _NotificationTempManager[i].passedValues[j].key + "," + _NotificationTempManager[i].passedValues[j].value + "-";
                }
                passedValues = _NotificationTempManager[i].passedValues;
                clickedId = _NotificationTempManager[i].id;
                string app = _NotificationTempManager[i].appearTime.ToString();
                // The click count is stored per id in PlayerPrefs and incremented here.
                // setUpNotifications compares it with showtimes to stop rescheduling.
                int notiClick = PlayerPrefs.GetInt("QualatraNotificationClicked" + _NotificationTempManager[i].id, 0) + 1;
                if (debugOn == true)
                {
                    Debug.Log("KCB--QualatraNotification--- Qualatra received QualatraNotificationClicked: " + notiClick);
                }
                PlayerPrefs.SetInt("QualatraNotificationClicked" + _NotificationTempManager[i].id, notiClick);
                if (debugOn == true)
                {
                    Debug.Log("KCB--QualatraNotification--- Qualatra received notification logged: " + notifyId + " " + passed);
                }
                // The bool fields go to the log as "True"/"False", and the appear time as its enum
                // name.
                StartCoroutine(completeLog(_NotificationTempManager[i].id,
                    _NotificationTempManager[i].title,
                    _NotificationTempManager[i].text,
                    _NotificationTempManager[i].timeSeconds.ToString(),
                    _NotificationTempManager[i].enableLight.ToString(),
                    _NotificationTempManager[i].enableSound.ToString(),
                    _NotificationTempManager[i].enableVibrate.ToString(),
                passed, app,
                    _NotificationTempManager[i].showtimes.ToString()));
                // Scheduled notifications are cleared only here, where setUpNotifications
                // reschedules the whole list; an unknown id leaves them as they are.
                NativeNotification.CancelAllScheduledNotifications();
                // setUpNotifications reassigns _NotificationTempManager at once, so the loop ends
                // with the first match.
                StartCoroutine(setUpNotifications());
                found = true;
                break;
            }
        }
        // Stays false when no entry matches, and also when the list is empty.
        notificationReceivedAndElaborated = found;
        if (debugOn == true)
        {
            Debug.Log("KCB--QualatraNotification--- Qualatra received notification: " + notifyId);
        }
    }
    #endregion
    /// <summary>
    /// Runs at Start and after every matched click. Each run waits for the global query, tries the
    /// server list, falls back to the inspector list, and schedules entries with cumulative time
    /// shifts.
    /// </summary>
    IEnumerator setUpNotifications()
    {
        // Clicks wait until this run has chosen and scheduled its list.
        contentHasBeenSet = false;
        WWWForm form = new WWWForm();
        // The server list starts out as the current list; the fallback check below can replace it.
        _NotificationTempManager = _NotificationServer;
        string bundleIdentifier = string.Empty;
        bool useStandard = true;
        string getQuery = string.Empty;
        // Polls every 0.1 s until the global object exists with a non-empty query. The build id is
        // read in the same pass and may still be empty, which skips the download.
        while (useStandard == true)
        {
            if (GameObject.Find("_KC Global Variable - do not destroy"))
            {
                GlobalVariables gb = (GlobalVariables)GameObject.Find("_KC Global Variable - do not destroy").GetComponent(typeof(GlobalVariables));
                getQuery = gb.global_app_query;
                bundleIdentifier = gb.global_app_build_id;
                if (getQuery != string.Empty)
                {
                    useStandard = false;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
        string url = notificationURL + bundleIdentifier + ".txt";
        bool received = false;
        string resultweb = string.Empty;
        if (debugOn == true)
        {
            Debug.Log("KCB--QualatraNotification--- bundleIdentifier: " + bundleIdentifier);
        }
        // An empty build id skips the download entirely, so received stays false and the inspector
        // list is used.
        if (bundleIdentifier != string.Empty)
        {
            KCWeb wb = KCWeb.Instance;
            if (debugOn == true)
            {
                Debug.Log("KCB--QualatraNotification--- Getting URL: " + url);
            }
            // Query pairs are forwarded as form fields; a pair without "=" is sent with an empty
            // value.
            string[] passed = getQuery.Split('&');
            foreach (string s in passed)
            {
                string[] t = s.Split('=');
                if (t[0] != string.Empty)
                {
                    form.AddField(t[0], t.Length > 1 ? t[1] : string.Empty);
                }
            }
            wb.retrieveText(url, form, 5f, 15f, true);
            // Yields one frame at a time until the web helper reports that it has finished.
            while (!wb.status)
            {
                yield return null;
            }
            // A null error counts as success, and only then is the text kept.
            if (wb.error == null)
            {
                received = true;
                resultweb = wb.textResult;
            }
            // The helper instance is released after every request, whether or not it succeeded.
            wb.destroyInstance();
        }
        if (received == true && resultweb != string.Empty)
        {
            // Rejoins fields whose "_" separator starts a new line, so each notification's fields
            // end up on one line, and ends the last line with a newline too.
            resultweb = resultweb.Replace("\n_", "_") + "\n";
            if (debugOn == true)
            {
                Debug.Log("KCB--QualatraNotification--- resultweb: " + resultweb);
            }
            // Markers are read as 1, 2, 3 and so on up to 99, and parsing stops at the first
            // missing number. With content 1, 2 and 4, only 1 and 2 are parsed.
            for (int i = 1; i < 100; i++)
            {
                if (resultweb.Contains("//notification content " + i + ":") == false)
                {
                    i = 999;
                    break;
                }
                // Starts at the first occurrence of the marker, so a repeated marker number reads
                // only its first line.
                string notificationVal = resultweb.Substring(resultweb.IndexOf("//notification content " + i + ":"));
                // Cuts at the first newline after the marker.
                notificationVal = notificationVal.Remove(notificationVal.IndexOf("\n"));
                if (debugOn == true)
                {
                    Debug.Log("KCB--QualatraNotification--- notification" + i + ": " + notificationVal);
                }
                // A line such as "//notification content 1:_id=5_title=\"Hi\"" splits into the
                // marker, "id=5" and "title=\"Hi\"". The marker piece matches no key and is
                // ignored, and a value cannot contain "_".
                string[] notificationDataInfos = notificationVal.Split(new string[] { "_" }, System.StringSplitOptions.None);
                foreach (string notificationDataInfo in notificationDataInfos)
                {
                    elaborateContent(i, notificationDataInfo);
                }
            }
            _NotificationTempManager = _NotificationServer;
        }
        // Indexing element 0 requires _NotificationServer to have at least one element. An id left
        // at 0 there, such as content 1 lacking an id field, also selects the inspector list.
        if (_NotificationServer[0].id == 0 || received == false || resultweb == string.Empty)
        {
            _NotificationTempManager = _NotificationManager;
            if (debugOn == true)
            {
                Debug.Log("KCB--QualatraNotification--- using Standard");
            }
        }
        if (debugOn == true)
        {
            Debug.Log("KCB--QualatraNotification--- received: " + received + " results: " + resultweb);
        }
        // Scheduling stops at the first entry with id 0, so every entry after it is skipped.
        for (int i = 0; i < _NotificationTempManager.Length; i++)
        {
            int id = _NotificationTempManager[i].id;
            if (id == 0)
            {
                break;
            }
            string title = _NotificationTempManager[i].title;
            string text = _NotificationTempManager[i].text;
            float timeSeconds = _NotificationTempManager[i].timeSeconds;
            string smallIcon = _NotificationTempManager[i].smallIcon;
            string largeIconUrl = _NotificationTempManager[i].largeIconUrl;

            bool enableLight = _NotificationTempManager[i].enableLight;
            Color myColor = _NotificationTempManager[i].myColor;
            bool enableSound = _NotificationTempManager[i].enableSound; 
            string soundUrl = _NotificationTempManager[i].soundUrl;
            bool enableVibrate = _NotificationTempManager[i].enableVibrate;
            timetype appearTime = _NotificationTempManager[i].appearTime;
            int showtimes = _NotificationTempManager[i].showtimes;
            //Pushes the message back behind the ones scheduled before
            timeSeconds = timeSeconds + addTime;
            // The shift for this entry alone; it stays 0 for Allways and whenever the target hour
            // is already inside the window.
            float addNow = 0f;

            //Adjust times
            if (appearTime == timetype.Day)
            {
                // Day: the target hour H is taken from now plus timeSeconds. If H is 21 or later,
                // or before 9, the notification moves by 12 h; 21:30 becomes 09:30 and 03:10
                // becomes 15:10.
                if (System.DateTime.Now.AddSeconds(timeSeconds).Hour > 20 || System.DateTime.Now.AddSeconds(timeSeconds).Hour < 9)
                {
                    addNow = 12 * 60 * 60;
                }
            }
            // Evening keeps 18 to 21. H = 14 adds 4 h, so 14:40 becomes 18:40. H = 22 adds (24 -
            // 22 + 18) = 20 h, giving 18:xx the next day. Minutes are kept.
            if (appearTime == timetype.Evening)
            {
                if (System.DateTime.Now.AddSeconds(timeSeconds).Hour < 18)
                {
                    addNow = (18 - System.DateTime.Now.AddSeconds(timeSeconds).Hour) * 60 * 60;
                }
                if (System.DateTime.Now.AddSeconds(timeSeconds).Hour > 21)
                {
                    addNow = (24 - System.DateTime.Now.AddSeconds(timeSeconds).Hour + 18) * 60 * 60;
                }
            }
            // Morning keeps 9 to 11. H = 6 adds 3 h; H = 15 adds (24 - 15 + 9) = 18 h, giving
            // 09:xx the next day.
            if (appearTime == timetype.Morning)
            {
                if (System.DateTime.Now.AddSeconds(timeSeconds).Hour < 9)
                {
                    addNow = (9 - System.DateTime.Now.AddSeconds(timeSeconds).Hour) * 60 * 60;
                }
                if (System.DateTime.Now.AddSeconds(timeSeconds).Hour >= 12)
                {
                    addNow = (24 - System.DateTime.Now.AddSeconds(timeSeconds).Hour + 9) * 60 * 60;
                }
            }
            // Night shifts only hours from 8 to 20, up to 21; for example, H = 10 adds 11 h. Hours
            // from 21 to 7 are left as they are.
            if (appearTime == timetype.Night)
            {
                if (System.DateTime.Now.AddSeconds(timeSeconds).Hour < 21)
                {
                    if (System.DateTime.Now.AddSeconds(timeSeconds).Hour >= 8)
                    {
                        addNow = (21 - System.DateTime.Now.AddSeconds(timeSeconds).Hour) * 60 * 60;
                    }
                }
            }
            // Adding the shift to addTime also delays every later entry in the list by the same
            // amount.
            addTime += addNow;
            timeSeconds = timeSeconds + addNow;
            if (debugOn == true)
            {
                Debug.Log("KCB--QualatraNotification---  time to appear: " + System.DateTime.Now.AddSeconds(timeSeconds) + " timeSeconds: " + timeSeconds + " appear: " + appearTime.ToString());
            }
            // Built fresh for each entry; null or empty keys are skipped, and a repeated key makes
            // Dictionary.Add throw and stop the run.
            Dictionary<string, string> passedValuesConverted = new Dictionary<string, string>();
            for (int j = 0; j < _NotificationTempManager[i].passedValues.Length; j++)
            {
                if (_NotificationTempManager[i].passedValues[j].key != null && _NotificationTempManager[i].passedValues[j].key != string.Empty)
                {
                    passedValuesConverted.Add(_NotificationTempManager[i].passedValues[j].key, _NotificationTempManager[i].passedValues[j].value);
                }
            }
            if (debugOn == true)
            {
                Debug.Log("KCB--QualatraNotification--- Qualatra clicked: " + PlayerPrefs.GetInt("QualatraNotificationClicked" + _NotificationTempManager[i].id, 0) + " showtimes: " + showtimes);
            }
            // showtimes 0 means there is no limit. With showtimes 2, an id that has been clicked
            // twice is not scheduled again.
            if (PlayerPrefs.GetInt("QualatraNotificationClicked" + _NotificationTempManager[i].id, 0) < showtimes || showtimes == 0)
            {
                NativeNotification.CreateNotification(id, smallIcon, largeIconUrl, title, text, passedValuesConverted,
                    enableLight, myColor, enableSound, soundUrl, enableVibrate, timeSeconds);
                if (debugOn == true)
                {
                    Debug.Log("KCB--QualatraNotification--- Qualatra made notification: -title:" + title + "-text:" + text + "-id:" + id + "-smallIcon:" + smallIcon + "-largeIconUrl:" + largeIconUrl + "-passedValuesConverted:" + passedValuesConverted + "-enableLight:" + enableLight + "-myColor:" + myColor + "-enableSound:" + enableSound + "-soundUrl:" + soundUrl + "-enableVibrate:" + enableVibrate + "-timeSeconds:" + timeSeconds);
                }
            }
        }
        // Reset so that the next run starts again without any shift.
        addTime = 0;
        // Releases any clicks waiting in OnNotificationClickedWait.
        contentHasBeenSet = true;
        // After each setup run, a log with id 0 and empty fields is sent.
        StartCoroutine(completeLog(0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
    }
    /// <summary>
    /// Applies one "key=value" piece to server entry id - 1. Keys are matched exactly and
    /// case-sensitively, and unknown keys are ignored. A known key without "=" or a content number
    /// past the array length throws. Text after a second "=" is dropped.
    /// </summary>
    private void elaborateContent(int id, string notificationDataInfo)
    {
        id--;
        string[] notificationContentInfoTuple = notificationDataInfo.Split(new string[] { "=" }, System.StringSplitOptions.None);

        if (notificationContentInfoTuple[0] == "id")
        {
            // int, bool and float values use Parse, which throws on malformed text and aborts the
            // rest of the setup; floats are read with a decimal point whatever the device's locale.
            _NotificationServer[id].id = int.Parse(notificationContentInfoTuple[1]);
        }
        if (notificationContentInfoTuple[0] == "title")
        {
            // Double quotes are removed from the value, so "\"Hi\"" becomes Hi.
            _NotificationServer[id].title = notificationContentInfoTuple[1].Replace("\"", string.Empty);
        }
        if (notificationContentInfoTuple[0] == "text")
        {
            _NotificationServer[id].text = notificationContentInfoTuple[1].Replace("\"", string.Empty);
        }
        if (notificationContentInfoTuple[0] == "smallIcon")
        {
            // The literal text "null" stores a null reference rather than the string.
            if (notificationContentInfoTuple[1] == "null")
            {
                _NotificationServer[id].smallIcon = null;
            }
            else
            {
                _NotificationServer[id].smallIcon = notificationContentInfoTuple[1];
            }
        }
        if (notificationContentInfoTuple[0] == "largeIconUrl")
        {
            if (notificationContentInfoTuple[1] == "null")
            {
                _NotificationServer[id].largeIconUrl = null;
            }
            else
            {
                _NotificationServer[id].largeIconUrl = notificationContentInfoTuple[1];
            }
        }
        if (notificationContentInfoTuple[0] == "enableLight")
        {
            _NotificationServer[id].enableLight = bool.Parse(notificationContentInfoTuple[1]);
        }
        if (notificationContentInfoTuple[0] == "enableSound")
        {
            _NotificationServer[id].enableSound = bool.Parse(notificationContentInfoTuple[1]);
        }
        if (notificationContentInfoTuple[0] == "soundUrl")
        {
            if (notificationContentInfoTuple[1] == "null")
            {
                _NotificationServer[id].soundUrl = null;
            }
            else
            {
                _NotificationServer[id].soundUrl = notificationContentInfoTuple[1];
            }
        }
        if (notificationContentInfoTuple[0] == "enableVibrate")
        {
            _NotificationServer[id].enableVibrate = bool.Parse(notificationContentInfoTuple[1]);
        }
        // passedValues1 to passedValues5 fill slots 0 to 4 from "key,value". A key of "null"
        // leaves the slot unchanged, a missing comma throws, and text after a second comma is
        // lost.
        if (notificationContentInfoTuple[0] == "passedValues1")
        {
            string[] passedValuesPairString = notificationContentInfoTuple[1].Split(new string[] { "," }, System.StringSplitOptions.None);
            if (passedValuesPairString[0] != "null")
            {
                _NotificationServer[id].passedValues[0].key = passedValuesPairString[0];
                _NotificationServer[id].passedValues[0].value = passedValuesPairString[1];
            }
        }
        if (notificationContentInfoTuple[0] == "passedValues2")
        {
            string[] passedValuesPairString = notificationContentInfoTuple[1].Split(new string[] { "," }, System.StringSplitOptions.None);
            if (passedValuesPairString[0] != "null")
            {
                _NotificationServer[id].passedValues[1].key = passedValuesPairString[0];
                _NotificationServer[id].passedValues[1].value = passedValuesPairString[1];
            }
        }
        if (notificationContentInfoTuple[0] == "passedValues3")
        {
            string[] passedValuesPairString = notificationContentInfoTuple[1].Split(new string[] { "," }, System.StringSplitOptions.None);
            if (passedValuesPairString[0] != "null")
            {
                _NotificationServer[id].passedValues[2].key = passedValuesPairString[0];
                _NotificationServer[id].passedValues[2].value = passedValuesPairString[1];
            }
        }
        if (notificationContentInfoTuple[0] == "passedValues4")
        {
            string[] passedValuesPairString = notificationContentInfoTuple[1].Split(new string[] { "," }, System.StringSplitOptions.None);
            if (passedValuesPairString[0] != "null")
            {
                _NotificationServer[id].passedValues[3].key = passedValuesPairString[0];
                _NotificationServer[id].passedValues[3].value = passedValuesPairString[1];
            }
        }
        if (notificationContentInfoTuple[0] == "passedValues5")
        {
            string[] passedValuesPairString = notificationContentInfoTuple[1].Split(new string[] { "," }, System.StringSplitOptions.None);
            if (passedValuesPairString[0] != "null")
            {
                _NotificationServer[id].passedValues[4].key = passedValuesPairString[0];
                _NotificationServer[id].passedValues[4].value = passedValuesPairString[1];
            }
        }
        if (notificationContentInfoTuple[0] == "timeSeconds")
        {
            _NotificationServer[id].timeSeconds = float.Parse(notificationContentInfoTuple[1], System.Globalization.CultureInfo.InvariantCulture);
        }
        if (notificationContentInfoTuple[0] == "appearTime")
        {
            // The value must exactly match an enum name as spelled here, "Allways" included; any
            // other text keeps the previous appearTime.
            if (notificationContentInfoTuple[1] == timetype.Allways.ToString())
            {
                _NotificationServer[id].appearTime = timetype.Allways;
            }
            if (notificationContentInfoTuple[1] == timetype.Day.ToString())
            {
                _NotificationServer[id].appearTime = timetype.Day;
            }
            if (notificationContentInfoTuple[1] == timetype.Evening.ToString())
            {
                _NotificationServer[id].appearTime = timetype.Evening;
            }
            if (notificationContentInfoTuple[1] == timetype.Morning.ToString())
            {
                _NotificationServer[id].appearTime = timetype.Morning;
            }
            if (notificationContentInfoTuple[1] == timetype.Night.ToString())
            {
                _NotificationServer[id].appearTime = timetype.Night;
            }
        }
        if (notificationContentInfoTuple[0] == "showtimes")
        {
            _NotificationServer[id].showtimes = int.Parse(notificationContentInfoTuple[1]);
        }
    }

	/// <summary>
	/// Allways applies no shift in setUpNotifications; each of the other values selects a window of
	/// hours.
	/// </summary>
	public enum timetype: int {Evening,Morning,Day,Night,Allways}

	/// <summary>
	/// Settings for one notification. id 0 marks the end of a list, and timeSeconds is added to the
	/// current time when the window is checked.
	/// </summary>
	[System.Serializable]
	public class clsNotificationManager
	{
		[Range(1,100000000)]
		public int id;
		public string title=string.Empty;
		public string text=string.Empty;
		public string smallIcon;
		public string largeIconUrl;
		/// <summary>
		/// The default color is black with zero alpha.
		/// </summary>
		public Color myColor = new Color(0f,0f,0f,0f);
		public bool enableLight;
		public bool enableSound;
		public string soundUrl;
		public bool enableVibrate;
		public float timeSeconds=200;
		public timetype appearTime = timetype.Day;
		public passedValue[] passedValues;
        public int showtimes;
	}
	/// <summary>
	/// A struct, so elaborateContent's writes through passedValues[k] change the array element
	/// itself.
	/// </summary>
	[System.Serializable]
	public struct passedValue
	{
		public string key;
		public string value;
	}

    /// <summary>
    /// Posts one log entry built from the given fields, the local time and the global query pairs.
    /// When the device reports no internet reachability it sends nothing.
    /// </summary>
    private IEnumerator completeLog(int notification_id,
        string title, string text,
        string msg_after_seconds, string enable_light,
        string enable_sound, string enable_vibrate,
        string passed_values, string appear_time, string show_times)
    {
        WWWForm form = new WWWForm();

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            string getQuery = "own_apps=com.example.Guns|com.example.OrbWarsStarBattle&app_ver=com.example.test&r_adtype=l&app_name=test&app_id=com.example.test&app_la=de&app_code=1&user_id=test&udid=test&vers_incr=89015.2&vers_rel=4.0.4&vers_sdk=15&build_board=unknown&build_brand=htc_europe&build_dev=endeavoru&build_display=IMM76D&build_fingerprint=htc_europe%2Fendeavoru%2Fendeavoru%3A4.0.4%2FIMM76D%2F89015.2%3Auser%2Frelease-keys&build_host=ABM041&build_id=IMM76D&build_model=HTC+One+X&build_product=endeavoru&build_tags=release-keys&build_time=1344347715000&build_type=user&build_user=unknown&disp_ver=2&dev_width=720&dev_height=1280&dev_density=2.0";
            // Waits without a time limit for the global object to appear.
            while (!GameObject.Find("_KC Global Variable - do not destroy"))
            {
                yield return new WaitForSeconds(0.1f);
            }
            bool waitingForQuery = true;
            // Exits only once the query is non-empty, so the value assigned above is always
            // replaced before use.
            while (waitingForQuery)
            {
                if (GameObject.Find("_KC Global Variable - do not destroy"))
                {
                    getQuery = ((GlobalVariables)GameObject.Find("_KC Global Variable - do not destroy").GetComponent(typeof(GlobalVariables))).global_app_query;
                    if (getQuery != string.Empty)
                    {
                        waitingForQuery = false;
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }

            if (debugOn == true)
            {
                Debug.Log("KCB--QualatraNotification--- Qualatra logged notification middle: " + getQuery);
            }

            string url = "https://ads.example/android/ad/pread/m.pl";
            form.AddField("ni", notification_id);
            form.AddField("ti", title);
            form.AddField("te", text);
            form.AddField("mas", msg_after_seconds);
            form.AddField("el", enable_light);
            form.AddField("es", enable_sound);
            form.AddField("ev", enable_vibrate);
            form.AddField("pv", passed_values);
            form.AddField("at", appear_time);
            form.AddField("st", show_times);
            // The "0#" format pads to two digits, so 7:05 is sent as "07:05".
            form.AddField("lt", System.DateTime.Now.Hour.ToString("0#") + ":" + System.DateTime.Now.Minute.ToString("0#"));
            string[] passedValues = getQuery.Split('&');

            foreach (string s in passedValues)
            {
                string[] t = s.Split('=');
                // A piece with an empty key, such as the one produced by a trailing "&", is
                // skipped.
                if (t[0] != string.Empty)
                {
                    // Query fields are appended after the fixed ones, so a query key with the same
                    // short name is sent twice; a pair without "=" is sent with an empty value.
                    form.AddField(t[0], t.Length > 1 ? t[1] : string.Empty);
                }
            }
            if (debugOn == true)
            {
                Debug.Log("KCB--QualatraNotification--- Qualatra logged notification end: " + notification_id);
            }
            WWW download = new WWW(url, form);
            // Waits for the request to finish; the response is not read before Dispose.
            yield return download;
            download.Dispose();
        }
    }
}
