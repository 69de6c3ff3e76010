/*
 * Loads the scene named mainscene asynchronously and copies its progress into the loading bar fill
 * each frame until the load is done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoading : MonoBehaviour
{
	public Image loadingBar;

	IEnumerator Start () {

		yield return LoadLevelWithProgress("mainscene");
	}

	IEnumerator LoadLevelWithProgress(string level)
	{
		AsyncOperation async = SceneManager.LoadSceneAsync(level);
		while(!async.isDone)
		{
			loadingBar.fillAmount = async.progress;
			yield return null;
		}
	}
}
