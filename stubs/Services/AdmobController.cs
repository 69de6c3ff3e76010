// Stand-in for the AdMob interstitial controller (not the ad network): it prints what it is asked
// to do.
using UnityEngine;

public class AdmobController : MonoBehaviour
{
	public void Init(bool interstitial)
	{
		Debug.Log("[admob] init");
	}

	public void Show(float delay)
	{
		Debug.Log("[admob] interstitial shown");
	}
}
