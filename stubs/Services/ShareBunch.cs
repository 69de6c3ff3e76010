// Stand-in for the phone's share sheet plug-in (not the share sheet): it prints what would be shared.
using UnityEngine;

public class ShareBunch : MonoBehaviour
{
	public void ShareTextWithImage(string text, Texture2D image)
	{
		Debug.Log("[share] " + text + " (image " + image.width + "x" + image.height + ")");
	}
}
