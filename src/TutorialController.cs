/*
 * Runs a step-by-step overlay tutorial. showTutor lifts one UI element into the tutorial menu, may
 * add a shine highlight, and records where the element came from. closeTutor puts the elements
 * back, destroys the highlights and saves a per-step flag in PlayerPrefs. It then chains step 1 to
 * 2 and step 2 to 3, and steps 5 to 9 resume airplane motion.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour {

	public GameObject shine;
	public GameObject tutorBack;

	RectTransform viewForAction;
	int siblingIdx;
	Transform parent;

	int currentTutor = 1;

	/// <summary>
	/// These lists stay index-aligned: entry i is a lifted view together with its original parent
	/// and sibling index, and closeTutor replays and clears them.
	/// </summary>
	List <int> indexes = new List <int>();
	List <Transform> parents = new List <Transform>();
	List <RectTransform> rectObjects = new List <RectTransform>();
	List <GameObject> addObj = new List <GameObject>();
	GameObject addedObject;

	/// <summary>
	/// When this is true at close, the step is saved as done and steps 1 and 2 chain onward; both
	/// methods reset it to true.
	/// </summary>
	public bool endTutor = true;

	void Start () {
		tutorText = GetComponent<LanguageController> ().createTutorial ();
	}

	void Update () {

	}

	/// <summary>
	/// Filled in Start; closeTutor reads entries 1 and 2, so the list needs at least three.
	/// </summary>
	public static List <string> tutorText = new List <string> ();

	public void showTutor(int currentTutor, string tutorText, string targetParent, string targetName){

		this.currentTutor = currentTutor;

		GetComponent<ScreenController> ().tutorialMenu.SetActive (true);

		GameObject target;

		// Only the name root looks inside endGame; any other value, root2 included, searches the
		// whole scene.
		if (!targetParent.Equals ("root") || targetParent.Equals ("root2")) {
			target = GameObject.Find (targetName);
		} else {
			target = SFun.getChildGameObject (GetComponent<ScreenController> ().endGame, targetName);
		}

		SFun.getChildGameObject (GetComponent<ScreenController> ().tutorialMenu, "tutor_text").GetComponent<Text> ().text = tutorText;
		GetComponent<ScreenController>().tutorialMenu.SetActive (true);

		viewForAction = target.GetComponent<RectTransform> ();
		rectObjects.Add (viewForAction);
		// The index is read before reparenting, so closeTutor can return the element to its exact
		// old slot.
		siblingIdx = viewForAction.GetSiblingIndex ();
		indexes.Add (siblingIdx);

		parent = viewForAction.parent;
		parents.Add (parent);

		Transform tutorParent = GetComponent<ScreenController>().tutorialMenu.transform;

		viewForAction.transform.SetParent (tutorParent);

		// Step 6 gets no shine. In the other steps a 100 by 40 target gets a 250 by 100 shine at
		// step 1, 250 by 80 at step 10, and 200 by 80 otherwise.
		if (currentTutor != 6) {

			addedObject = Instantiate (shine, target.transform.position, Quaternion.identity) as GameObject;
			addedObject.transform.SetParent (tutorParent);

			switch (currentTutor) {
			case 1:
				addedObject.GetComponent<RectTransform>().sizeDelta = 
						new Vector2(SFun.getSizeGameObject(target).x*2.5f, SFun.getSizeGameObject(target).y*2.5f); 
				break;
			case 2:
				addedObject.GetComponent<RectTransform>().sizeDelta = 
							new Vector2(SFun.getSizeGameObject(target).x*2.0f, SFun.getSizeGameObject(target).y*2.0f); 
				break;
			case 3:
				addedObject.GetComponent<RectTransform>().sizeDelta = 
					new Vector2(SFun.getSizeGameObject(target).x*2.0f, SFun.getSizeGameObject(target).y*2.0f); 
				break;
				case 4:
				addedObject.GetComponent<RectTransform>().sizeDelta = 
					new Vector2(SFun.getSizeGameObject(target).x*2.0f, SFun.getSizeGameObject(target).y*2.0f); 
				break;
				case 5:
				addedObject.GetComponent<RectTransform>().sizeDelta = 
					new Vector2(SFun.getSizeGameObject(target).x*2.0f, SFun.getSizeGameObject(target).y*2.0f); 
			break;
			case 6:
			break;
			case 7:
				addedObject.GetComponent<RectTransform>().sizeDelta = 
					new Vector2(SFun.getSizeGameObject(target).x*2.0f, SFun.getSizeGameObject(target).y*2.0f); 
			break;
			case 8:
				addedObject.GetComponent<RectTransform>().sizeDelta = 
					new Vector2(SFun.getSizeGameObject(target).x*2.0f, SFun.getSizeGameObject(target).y*2.0f); 
			break;
			case 9:
				addedObject.GetComponent<RectTransform>().sizeDelta = 
					new Vector2(SFun.getSizeGameObject(target).x*2.0f, SFun.getSizeGameObject(target).y*2.0f); 
			break;
			case 10:
				addedObject.GetComponent<RectTransform>().sizeDelta = 
					new Vector2(SFun.getSizeGameObject(target).x*2.5f, SFun.getSizeGameObject(target).y*2.0f); 
			break;

			}

			addedObject.GetComponent<RectTransform>().SetAsLastSibling();
			addObj.Add (addedObject);
		}


		// Step 6 hides tutorBack and sends the target to the back; the other steps draw the target
		// last, above its new shine.
		if (currentTutor == 6) {
			tutorBack.SetActive (false);
			viewForAction.SetAsFirstSibling ();
		} else {
			tutorBack.SetActive (true);
			viewForAction.SetAsLastSibling ();
		}


		endTutor = true;
	}
	public void closeAllTutor(){
		GetComponent<ScreenController>().tutorialMenu.SetActive (false);
	}
	public void closeTutor () {
		if (endTutor) {
			PlayerPrefs.SetInt ("tutor" + currentTutor,1);
		}

		GetComponent<ScreenController>().tutorialMenu.SetActive (false);

		// Elements go back in recording order, each to the parent and sibling index it had when it
		// was lifted.
		for (int i = 0; i < rectObjects.Count; i++) {
			rectObjects[i].transform.SetParent(parents[i]);
			rectObjects[i].transform.SetSiblingIndex(indexes[i]);
		}

		for (int i = 0; i < addObj.Count; i++) {
			if(addObj[i] != null){
				Destroy (addObj[i]);
			}
		}

		rectObjects.Clear ();
		indexes.Clear ();
		parents.Clear ();
		addObj.Clear ();


		if(addedObject != null){
			Destroy (addedObject);
		}

		// Steps 1 and 2 chain only when endTutor is set, and they then disable the tutorial menu's
		// Button; steps 5 to 9 resume motion either way.
		switch (currentTutor) {
		case 1:
			if(endTutor){
				GetComponent<TutorialController>().showTutor (2,tutorText[1],"cabin","VirtualJoystick");
				GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = false;
			}
			break;
		case 2:
			if(endTutor){
				GetComponent<TutorialController>().showTutor (3,tutorText[2],"cabin","forceSlider");
				GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = false;
			}
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
			GetComponent<MainController>().startAirplaneMotion();
			break;
		case 6:
			GetComponent<MainController>().startAirplaneMotion();
			break;
		case 7:
			GetComponent<MainController>().startAirplaneMotion();
			break;
		case 8:
			GetComponent<MainController>().startAirplaneMotion();
			break;
		case 9:
			GetComponent<MainController>().startAirplaneMotion();
			break;
		}

		endTutor = true;
	}
}
