// Stand-in for the Wazzapps ad network's plug-in (not the network): it calls nothing outside and
// prints what it is asked to do. The host says when an ad is loaded and which see-also button it has.
using UnityEngine;

namespace Wazzapps
{
	public class WazzappsAds : MonoBehaviour
	{
		public class Button
		{
			public string Text;
			public Texture2D Texture;
			public string Action;
		}

		/// <summary>Set by the host when the network has an ad loaded; showing the ad uses it up.</summary>
		public static bool AdLoaded;
		/// <summary>Given by the host; LoadButton hands it on.</summary>
		public static Button SeeAlsoButton;

		public static event System.Action AdClosed;
		public static event System.Action ButtonLoaded;

		public bool isAdReady
		{
			get { return AdLoaded; }
		}

		/// <summary>Shows the ad; the player closes it at once.</summary>
		public static void ShowAd()
		{
			Debug.Log("[ads] ad shown and closed");
			AdLoaded = false;
			if (AdClosed != null)
			{
				AdClosed();
			}
		}

		public static void IOSShowAppBanner()
		{
			Debug.Log("[ads] app banner shown");
		}

		public static void LoadButton()
		{
			if (SeeAlsoButton != null && ButtonLoaded != null)
			{
				ButtonLoaded();
			}
		}

		public static void RunButtonAction()
		{
			Debug.Log("[ads] see-also button: " + SeeAlsoButton.Action);
		}

		/// <summary>For the host between runs: no ad, no button, no listeners.</summary>
		public static void Reset()
		{
			AdLoaded = false;
			SeeAlsoButton = null;
			AdClosed = null;
			ButtonLoaded = null;
		}
	}
}
