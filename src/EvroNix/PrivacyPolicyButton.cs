/*
 * Opens a privacy policy page chosen by bundle identifier. The partner link is the default, and
 * the maker link is used when either of the first two substrings matches. The last check sets the
 * partner link again.
 */
using UnityEngine;
using EvroNix;

namespace EvroNix
{
	public class PrivacyPolicyButton : MonoBehaviour
	{
		private string KCPrivacyLink    = "http://www.maker-site.example/cgi-bin/privacy_policy_coppa.pl";
		private string WGPrivacyLink    = "http://www.partner-games.example/privacy_policy_coppa.html";

		public void OnClick()
		{
			var url            = WGPrivacyLink;
			var bundleId       = Application.bundleIdentifier;

			if (   bundleId    .Contains("com.kauf") 
				|| bundleId    .Contains("ch.kauf"))
			{
				url            = KCPrivacyLink 	;
			}

			if (   bundleId	   .Contains("com.wonderful")){
				url			   = WGPrivacyLink	;
			}

			Application.OpenURL(url);
		}
	}
}
