/*
 * Writes a configured list of PlayerPrefs entries once. This happens on the first start of a build
 * whose bundle identifier contains the underground marker, or when emulation is switched on. Each
 * entry names a key, picks one value type, and either overwrites the stored value or combines with
 * it. A flag key records that the run happened, so later starts skip it unless the test reset is
 * ticked.
 */
using UnityEngine;
using System;


public class undergroundSettings : MonoBehaviour
{
    /// <summary>
    /// Saves the configured values in PlayerPrefs once for underground builds
    /// </summary>

    [Serializable]
    public class setPlayerPrefs
    {
        public string name = String.Empty;
        public valuetype usedValue;
        public string stringValue = String.Empty;
        public int intValue;
        public float floatValue;
        public bool addValue;
    }

    public setPlayerPrefs[] playerPrefSettings;
    public enum valuetype
    {
        Float, Integer, String
    }

    [Space(20)]
    public bool debugOn;
    public bool emulateUnderground;
    public bool QualatraUndergroundValueResetForTest;

    // Use this for initialization
    void Start()
    {
        // The reset runs before the check below in the same Start, so ticking it makes this start
        // write all entries again. Entries with addValue are then added twice.
        if (QualatraUndergroundValueResetForTest) { PlayerPrefs.SetInt("QualatraUndergroundValuesSetted", 0); }
        if (Application.bundleIdentifier.Contains(".underground.") || emulateUnderground)
        {
            // A missing flag reads as 0, so a fresh install passes this check.
            if (PlayerPrefs.GetInt("QualatraUndergroundValuesSetted") < 1)
            {
                for (int i = 0; i < playerPrefSettings.Length; i++)
                {
                    if (playerPrefSettings[i].usedValue == valuetype.String)
                    {
                        string stored = string.Empty;
                        if (playerPrefSettings[i].addValue) { stored = PlayerPrefs.GetString(playerPrefSettings[i].name, string.Empty); }
                        // The configured string goes in front of the stored one: configured "b"
                        // and stored "a" give "ba".
                        PlayerPrefs.SetString(playerPrefSettings[i].name, playerPrefSettings[i].stringValue + stored);
                        if (debugOn) { Debug.Log("Underground Settings (String): " + PlayerPrefs.GetString(playerPrefSettings[i].name)); }
                    }

                    if (playerPrefSettings[i].usedValue == valuetype.Float)
                    {

                        float stored = 0;
                        if (playerPrefSettings[i].addValue) { stored = PlayerPrefs.GetFloat(playerPrefSettings[i].name, 0); }
                        PlayerPrefs.SetFloat(playerPrefSettings[i].name, playerPrefSettings[i].floatValue + stored);
                        if (debugOn) { Debug.Log("Underground Settings (Float): " + PlayerPrefs.GetFloat(playerPrefSettings[i].name)); }
                    }
                    if (playerPrefSettings[i].usedValue == valuetype.Integer)
                    {
                        int stored = 0;
                        if (playerPrefSettings[i].addValue) { stored = PlayerPrefs.GetInt(playerPrefSettings[i].name, 0); }
                        // With addValue, stored 5 plus configured 3 saves 8. Without it, the
                        // stored value is ignored and 3 is saved.
                        PlayerPrefs.SetInt(playerPrefSettings[i].name, playerPrefSettings[i].intValue + stored);
                        if (debugOn) { Debug.Log("Underground Settings (Int):" + PlayerPrefs.GetInt(playerPrefSettings[i].name)); }
                    }
                }

                PlayerPrefs.SetInt("QualatraUndergroundValuesSetted", 1);
            }
        }

    }
}
