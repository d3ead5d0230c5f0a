/*
 * Keeps one instance alive across scenes and, on start or on resume, waits for the agent's
 * qualatraNotification to finish its work. If a notification was clicked, it shows a panel and
 * applies the notification's key/value pairs. Each pair whose key matches a configured entry can
 * fill the message text and, when the value parses as an integer, set or add to a PlayerPrefs int.
 * The coroutine ends by clearing clickedId so the same click is not applied again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ReceivedNotification : MonoBehaviour
{
    /// <summary>
    /// Links one notification key to the PlayerPrefs key to write (empty to skip), to whether the
    /// value is added to the stored one rather than replacing it, and to a message template (empty
    /// to leave the text as it is).
    /// </summary>
    [Serializable]
    public class keySaveToPlayerPref
    {
        public string key = string.Empty;
        public string saveToPlayerPrefs = string.Empty;
        public bool addValue = true;
        public string messageText = string.Empty;
    }

    public Text messageText;
    public GameObject pannel;
    public keySaveToPlayerPref[] keySaveToPlayerPrefs;
    public bool DebugOn = false;

    private void Awake()
    {
        // This count includes the new object, so two or more means an earlier instance exists.
        // This copy is then destroyed, and only the first instance survives scene loads.
        var objs = FindObjectsOfType(GetType());
        if (objs.Length >= 2)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        // Nothing happens when no object named NativeNotificationAgent is in the scene.
        if (GameObject.Find("NativeNotificationAgent"))
        {
            if (DebugOn)
                Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- 2");
            StartCoroutine(startNotificationMessage());
        }
    }

    IEnumerator startNotificationMessage()
    {
        // aspetto n secondi per regolarmi di attendere il caricamento
        // di qualatraNotification completamente
        yield return new WaitForSeconds(0.1f);

        qualatraNotification qualatraNotification = GameObject.Find("NativeNotificationAgent").GetComponent<qualatraNotification>();

        if (DebugOn)
            Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- Waiting for ContentHasBeenSet");

        while (!qualatraNotification.contentHasBeenSet)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (DebugOn)
            Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- PrePostad?");

        // Handling is held back for as long as the "PrePostAd" scene is active.
        while (SceneManager.GetActiveScene().name == "PrePostAd")
        {
            yield return new WaitForSeconds(0.1f);
        }
								
		int i = 0;
        if (DebugOn)
            Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- qualatraNotification.notificationReceivedAndElaborated: " + qualatraNotification.notificationReceivedAndElaborated);

        // Polls at most 50000 times at 0.1 s each, which is about 5000 s of scaled time. After
        // that it carries on even if the notification was never processed.
        while (!qualatraNotification.notificationReceivedAndElaborated && i < 50000)
        {
            yield return new WaitForSeconds(0.1f);
            i++;
        }

        if (DebugOn)
            Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- YES Clicked: " + qualatraNotification.clickedId);

        if (qualatraNotification.clickedId != 0)
        {
            if (DebugOn)
                Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- Notification Clicked");

            pannel.SetActive(true);

            foreach (var pNotification in qualatraNotification.passedValues)
            {
                foreach (var item in keySaveToPlayerPrefs)
                {
                    if (pNotification.key == item.key)
                    {
                        //salvo nel messaggio il valore
                        if (item.messageText != string.Empty)
                        {
                            // Every "§" is replaced by the value. For example, "You got § coins"
                            // with the value "50" becomes "You got 50 coins".
                            messageText.text = item.messageText.Replace("§", pNotification.value);
                        }
                        // A value that is not an integer is not saved.
                        int add;
                        if (item.saveToPlayerPrefs != string.Empty && int.TryParse(pNotification.value, out add))
                        {
                            // With addValue set, the value "50" on a stored 30 saves 80. Without
                            // it, 50 is saved.
                            if (item.addValue) add += PlayerPrefs.GetInt(item.saveToPlayerPrefs, 0);
                            PlayerPrefs.SetInt(item.saveToPlayerPrefs, add);
                            if (DebugOn)
                                Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- Saving Value = " + add + " in playerprefs " + item.saveToPlayerPrefs + " = " + PlayerPrefs.GetInt(item.saveToPlayerPrefs, 0));
                        }
                    }
                }
            }
        }

        qualatraNotification.clickedId = 0;
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            if (DebugOn)
                Debug.Log("KCB--QualatraNotification ***** ReceivedNotification --- Notification Clicked by User");
            // Each resume reruns the agent check and can start another waiting coroutine.
            Start();
        }
    }

    public void okclick()
    {
        pannel.SetActive(false);
    }

}
