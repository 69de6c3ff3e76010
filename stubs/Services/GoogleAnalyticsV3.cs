// Stand-in for the Google Analytics (V3) plug-in (not the service): it prints each hit instead of
// sending it.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession()
	{
		Debug.Log("[analytics] session started");
	}

	public void LogScreen(AppViewHitBuilder hit)
	{
		Debug.Log("[analytics] screen: " + hit.screenName);
	}

	public void LogEvent(EventHitBuilder hit)
	{
		Debug.Log("[analytics] event: " + hit.category + " / " + hit.action);
	}
}

public class AppViewHitBuilder
{
	internal string screenName;

	public AppViewHitBuilder SetScreenName(string name)
	{
		screenName = name;
		return this;
	}
}

public class EventHitBuilder
{
	internal string category, action;

	public EventHitBuilder SetEventCategory(string name)
	{
		category = name;
		return this;
	}

	public EventHitBuilder SetEventAction(string name)
	{
		action = name;
		return this;
	}
}
