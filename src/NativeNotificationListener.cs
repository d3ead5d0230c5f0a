/*
 * Subscribes to the agent's click event only while enabled, and on each click forwards the value
 * stored under "notifyId" to the qualatraNotification component. When debug is set, it also logs
 * every non-null pair.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Routes notification clicks from NativeNotificationAgent to the qualatraNotification component on
/// the same GameObject.
/// </summary>
public class NativeNotificationListener : MonoBehaviour
{
	static bool _instanceFound = false;
	public bool debug = true;

	void Awake()
	{
		NativeNotificationAgent.RetainGameObject(ref _instanceFound, gameObject, null);
	}
	
	void OnEnable()
	{
		NativeNotificationAgent.OnNotificationClicked += OnNotificationClicked;
	}

	/// <summary>
	/// Unsubscribing here stops a disabled or destroyed listener from still being called through
	/// the static event.
	/// </summary>
	void OnDisable()
	{
		NativeNotificationAgent.OnNotificationClicked -= OnNotificationClicked;
	}
	
	void OnNotificationClicked(Dictionary<string,string> notification)
	{
		if (debug)
			Debug.Log(GetType().ToString() + "::OnNotificationClicked fired. notification.fields -> " + notification.Count);
		
		List<string> keys = new List<string>(notification.Keys);
		
		for (int i = 0 ; i < keys.Count ; ++i)
		{
			string key = keys[i];
			// An entry with a null key or a null value is skipped, so a "notifyId" with no value
			// is never forwarded.
			if (key == null) continue;
			
			string info = notification[key];
			if (info == null) continue;
			
			if (key == "notifyId")
			{
				gameObject.GetComponent<qualatraNotification>().OnNotificationClicked (info);
			}

			if (debug)
				Debug.Log("notification[\"" + key + "\"] -> " + info);
		}
	}
}
