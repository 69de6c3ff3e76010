/*
 * Puts the russian sprite on this Image when the system language is Russian.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLocalizer : MonoBehaviour {

	public Sprite russian;

	void Start () {
		if(Application.systemLanguage.ToString ().Equals("Russian")){
			GetComponent<Image>().sprite = russian;
		}
	}

	void Update () {
	
	}
}
