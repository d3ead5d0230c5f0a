using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static facade over NativeNotificationAndroid; every public call forwards there unchanged.
/// </summary>
public class NativeNotification
{
	/// <summary>
	/// Runs before the first static member is used, so the Android side always has a helper before
	/// any create or cancel call reaches it.
	/// </summary>
	static NativeNotification()
	{
		NativeNotificationAndroid.SetNativeHelper(new NativeNotificationNativeHelper());
	}

	/// <summary>
	/// Creates a dynamic notification using a custom set of parameters
	/// </summary>
	/// <param name="id">The ID to assign the notification. If a notification already exists with the same ID, it will be replaced.</param>
	/// <param name="smallIcon">The name of the icon as it appears in AndroidManifest.xml</param>
	/// <param name="largeIconUrl">The URL of the large icon to download from the web.</param>
	/// <param name="title">The title.</param>
	/// <param name="text">The notification body.</param>
	/// <param name="extras">A set of string extras to include that will be sent to the app when notification is clicked.</param>
	/// <param name="enableLight">Do we allow the light to blink when notification is received?</param>
	/// <param name="lightColor">The color of the light.</param>
	/// <param name="enableSound">Do we allow the sound to play when notification is received?</param>
	/// <param name="soundUrl">The URL of the sound to download from the web. May be null if using the default system sound.</param>
	/// <param name="enableVibrate">Do we allow the device to vibrate when notification is received?</param>
	public static void CreateNotification(int id, string smallIcon, string largeIconUrl, string title, string text, Dictionary<string, string> extras, bool enableLight, Color lightColor, bool enableSound, string soundUrl, bool enableVibrate)
	{
		// Passes a delay of 0, so this overload always fires immediately.
		NativeNotificationAndroid.CreateNotification(id, smallIcon, largeIconUrl, title, text, extras, enableLight, lightColor, enableSound, soundUrl, enableVibrate, 0);
	}

	/// <summary>
	/// Creates a dynamic notification using a custom set of parameters after a delay
	/// </summary>
	/// <param name="id">The ID to assign the notification. If a notification already exists with the same ID, it will be replaced.</param>
	/// <param name="smallIcon">The name of the icon as it appears in AndroidManifest.xml</param>
	/// <param name="largeIconUrl">The URL of the large icon to download from the web.</param>
	/// <param name="title">The title.</param>
	/// <param name="text">The notification body.</param>
	/// <param name="extras">A set of string extras to include that will be sent to the app when notification is clicked.</param>
	/// <param name="enableLight">Do we allow the light to blink when notification is received?</param>
	/// <param name="lightColor">The color of the light.</param>
	/// <param name="enableSound">Do we allow the sound to play when notification is received?</param>
	/// <param name="soundUrl">The URL of the sound to download from the web. May be null if using the default system sound.</param>
	/// <param name="enableVibrate">Do we allow the device to vibrate when notification is received?</param>
	/// <param name="delaySeconds">The number of seconds to wait before actually firing the notification. <= 0 to fire immediately.</param>
	public static void CreateNotification(int id, string smallIcon, string largeIconUrl, string title, string text, Dictionary<string, string> extras, bool enableLight, Color lightColor, bool enableSound, string soundUrl, bool enableVibrate, float delaySeconds)
	{
		NativeNotificationAndroid.CreateNotification(id, smallIcon, largeIconUrl, title, text, extras, enableLight, lightColor, enableSound, soundUrl, enableVibrate, delaySeconds);
	}
	
	/// <summary>
	/// Cancels a scheduled notification before it has fired.
	/// </summary>
	/// <param name="id">The ID of the notification to cancel.</param>
	public static void CancelScheduledNotification(int id)
	{
		NativeNotificationAndroid.CancelScheduledNotification(id);
	}
	
	/// <summary>
	/// Cancels all notifications which have been scheduled.
	/// </summary>
	public static void CancelAllScheduledNotifications()
	{
		NativeNotificationAndroid.CancelAllScheduledNotifications();
	}

	
	/// <summary>
	/// Thin JNI wrapper that the Android layer uses to reach the Java plugin object; every Call
	/// assumes CreateInstance has already set _plugin.
	/// </summary>
	private class NativeNotificationNativeHelper : INativeNotificationNativeHelper
	{
		private AndroidJavaObject _plugin;
		
		public void CreateInstance(string className, string instanceMethod)
		{
			AndroidJavaClass _class = new AndroidJavaClass(className);
			// The Java class must expose a static method with this name that returns the plugin
			// instance; otherwise _plugin stays null and later calls throw.
			_plugin = _class.CallStatic<AndroidJavaObject>(instanceMethod);
		}
		
		public void Call(string methodName, params object[] args)
		{
			_plugin.Call(methodName, args);
		}

		/// <summary>
		/// Resolves the method by explicit JNI signature instead of by argument types, for cases
		/// where the generic Call cannot select the right Java overload.
		/// </summary>
		public void Call(string methodName, string signature, object arg)
		{
			System.IntPtr methodID = AndroidJNI.GetMethodID(_plugin.GetRawClass(), methodName, signature);
			// Invoked as an object-returning method and the result is discarded, so the signature
			// must declare an object return type. The argument array and the returned local
			// reference are released afterwards.
			object[] args = new object[]{arg};
			jvalue[] jniArgs = AndroidJNIHelper.CreateJNIArgArray(args);
			AndroidJNI.DeleteLocalRef(AndroidJNI.CallObjectMethod(_plugin.GetRawObject(), methodID, jniArgs));
			AndroidJNIHelper.DeleteJNIArgArray(args, jniArgs);
		}
		
		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return _plugin.Call<ReturnType>(methodName, args);
		}
	}
}
