using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScreenController : MonoBehaviour {

	public GameObject startScreen;
	public GameObject chooseMenu;
	public GameObject gameScreen;
	public GameObject gameUI;
	public GameObject soundMenu;
	public GameObject endGame;
	public GameObject tutorialMenu;
	public GameObject recordMenu;

	private int countGames;

	public IEnumerator WazzStartAdCor;

	private void Start () {
		WazzStartAdCor = WazzStartAd (1.0f);
		StartCoroutine (WazzStartAdCor);
	}

	public IEnumerator WazzStartAd(float time)
	{
		yield return new WaitForSeconds(time);
		
		if (GetComponent<MainController>().wazzapsAds.isAdReady)
		{
			#if UNITY_IPHONE
			Wazzapps.WazzappsAds.IOSShowAppBanner();
			#else
			Wazzapps.WazzappsAds.ShowAd();
			#endif
			PlayerPrefs.SetString("wazzad_showtime", System.DateTime.Now.ToBinary().ToString());

			if(WazzStartAdCor != null){
				StopCoroutine(WazzStartAdCor);
			}			
		} else 
		{
			WazzStartAdCor = WazzStartAd (0.5f);
			StartCoroutine (WazzStartAdCor);
		}
	}

	public void ShowStartScreen () {
		startScreen.SetActive (true);

		GetComponent<MainController> ().googleAnalytics.LogScreen (
			new AppViewHitBuilder ()
			.SetScreenName ("Main Menu"));

		GetComponent<MainController> ().googleAnalytics.LogEvent(
			new EventHitBuilder()
			.SetEventCategory("Game click")
			.SetEventAction("Back"));

		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}

		#if !UNITY_IPHONE
		if(MainController.buttonLoaded){
			SFun.getChildGameObject(startScreen,"adv").SetActive(true);
		}
		#endif
	}

	public void showAd(){
		if (countGames % 3 == 0) {
			GetComponent<MainController> ().ads.GetComponent<AdmobController>().Show(0.0f);
			Debug.Log("showAd");
		}
		countGames++;
	}

	public void ShowChooseScreen () {
		startScreen.SetActive (false);

		showAd ();
	}

	public void ShowGameScreen () {
		if(WazzStartAdCor != null){
			StopCoroutine(WazzStartAdCor);
		}
		startScreen.SetActive (false);
		gameScreen.SetActive (true);

		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}

		GetComponent<MainController>().googleAnalytics.LogScreen(
			new AppViewHitBuilder()
			.SetScreenName("Game screen"));
		GetComponent<MainController>().googleAnalytics.LogEvent(
			new EventHitBuilder()
			.SetEventCategory("Game click")
			.SetEventAction("Start"));

		showAd ();
	}

	public void MoreGames () {
		if(WazzStartAdCor != null){
			StopCoroutine(WazzStartAdCor);
		}

		#if UNITY_IPHONE
		Application.OpenURL ("app-attribution://cpid=999");
		#else
		Application.OpenURL ("market://search?q=pub:CyteTix");
		#endif

		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}

		GetComponent<MainController>().googleAnalytics.LogEvent(
			new EventHitBuilder()
			.SetEventCategory("Game click")
			.SetEventAction("More"));
	}

	public void StartAdv () {
		if(WazzStartAdCor != null){
			StopCoroutine(WazzStartAdCor);
		}

		Wazzapps.WazzappsAds.RunButtonAction ();

		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}
	}

	public void ShowSoundMenu () {
		soundMenu.SetActive (true);

		GetComponent<MainController>().googleAnalytics.LogScreen(
			new AppViewHitBuilder()
			.SetScreenName("Sound menu"));
		GetComponent<MainController>().googleAnalytics.LogEvent(
			new EventHitBuilder()
			.SetEventCategory("Game click")
			.SetEventAction("Sound menu"));

		
		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}

		GetComponent<MainController> ().stopAirplaneMotion ();

	}

	public void CloseSoundMenu () {
		soundMenu.SetActive (false);

		GetComponent<MainController>().googleAnalytics.LogScreen(
			new AppViewHitBuilder()
			.SetScreenName("Game screen"));
		GetComponent<MainController>().googleAnalytics.LogEvent(
			new EventHitBuilder()
			.SetEventCategory("Game click")
			.SetEventAction("Close Menu"));
		
		if (!tutorialMenu.activeSelf) {
			GetComponent<MainController> ().startAirplaneMotion ();
		}
		
		if (!GetComponent<MainController> ().clickS.isPlaying) {
			GetComponent<MainController> ().clickS.Play ();
		}


	}

	public void ShowEndMenu () {
		endGame.SetActive (true);

		GetComponent<MainController> ().googleAnalytics.LogScreen (
			new AppViewHitBuilder()
			.SetScreenName("Game over"));

		StartCoroutine (showEnd (1.0f));

	}

	IEnumerator showEnd(float time){
		yield return new WaitForSeconds(time);
		showAd();

		if (!GetComponent<MainController> ().endS.isPlaying) {
			GetComponent<MainController> ().endS.Play ();
		}
		SFun.getChildGameObject (endGame, "end_inner").SetActive (true);
		countGames++;

	}

	public void CloseEndMenu () {
		endGame.SetActive (false);
	}

	public void ShowRecordMenu () {
		if(WazzStartAdCor != null){
			StopCoroutine(WazzStartAdCor);
		}
		recordMenu.SetActive (true);

		GetComponent<MainController> ().googleAnalytics.LogScreen (
			new AppViewHitBuilder ()
			.SetScreenName ("Record screen"));
		
		GetComponent<MainController> ().googleAnalytics.LogEvent (
			new EventHitBuilder ()
			.SetEventCategory ("Game click")
			.SetEventAction ("Record Menu"));

		string km = null;
		if(Application.systemLanguage.ToString ().Equals("Russian")){
			km = " км";
		}else{
			km = " km";
		}

		SFun.getChildGameObject (GetComponent<ScreenController>().recordMenu, "record_best_targets").GetComponent<Text>().text 
		= PlayerPrefs.GetInt("counttarget").ToString();

		SFun.getChildGameObject (GetComponent<ScreenController>().recordMenu, "record_best_distance").GetComponent<Text>().text 
		= PlayerPrefs.GetInt("countkm").ToString() + km;


		SFun.getChildGameObject (GetComponent<ScreenController>().recordMenu, "record_all_targets").GetComponent<Text>().text 
		= PlayerPrefs.GetInt("alltarget").ToString();
		
		SFun.getChildGameObject (GetComponent<ScreenController>().recordMenu, "record_all_distance").GetComponent<Text>().text 
		= PlayerPrefs.GetInt("allkm").ToString() + km;
	}
	public void CloseRecordMenu () {
		recordMenu.SetActive (false);
		#if UNITY_IPHONE
		GetComponent<MainController> ().googleAnalytics.LogScreen (
			new AppViewHitBuilder ()
			.SetScreenName ("Main menu"));
		#else
		GetComponent<MainController> ().googleAnalytics.LogScreen (
			new AppViewHitBuilder ()
			.SetScreenName ("Main menu"));
		#endif

		GetComponent<MainController> ().googleAnalytics.LogEvent (
			new EventHitBuilder ()
			.SetEventCategory ("Game click")
			.SetEventAction ("Close record"));
	}

	public void Share () {
		endGame.SetActive (true);
		GetComponent<MainController> ().googleAnalytics.LogEvent (
			new EventHitBuilder ()
			.SetEventCategory ("Game click")
			.SetEventAction ("Share"));
		StartCoroutine (ShareWait());
	}

	IEnumerator ShareWait () {
		yield return new WaitForEndOfFrame ();
		string url = "#obbenia https://goo.gl/Swfody";

		RectTransform rt = SFun.getChildGameObject (endGame, "share_inner").transform as RectTransform;
		float shareWidth = rt.rect.width;
		float shareHeight = rt.rect.height;

		Texture2D tex = new Texture2D ((int)shareWidth, (int)shareHeight, TextureFormat.RGB24, false);
		tex.ReadPixels(
			new Rect (SFun.getChildGameObject (endGame, "share_inner").transform.position.x - shareWidth / 2,
			         SFun.getChildGameObject (endGame, "share_inner").transform.position.y - shareHeight / 2, 
			         (int)shareWidth, (int)shareHeight),0,0);
		tex.Apply ();

		int ct = PlayerPrefs.GetInt ("counttarget");

		if (Application.systemLanguage.ToString () == "Russian") {
			GetComponent<ShareBunch> ().ShareTextWithImage("Я пролетел " + ct + " точек в игре #кабина_пилота_стимулятор а ты сможешь? " + url,tex);
		} else {
			GetComponent<ShareBunch> ().ShareTextWithImage("I flew by " + ct + " points in the game #airplane_cabin_simulator and you can? " + url,tex);
		}
	}
}
