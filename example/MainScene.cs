/*
 * Builds in code the object tree that the game scripts expect. BuildLoading creates the loading
 * bar for SceneLoading and clears Current. Build creates template objects, the plane, the ad and
 * audio holders and every UI panel, then fills the controllers' public fields with them. Current
 * is set only at the end of Build, so a caller waiting for it to become non-null sees a fully
 * wired scene. Ui, Child, Hidden, Texts, Blank and Sprites are the small builders that all of this
 * uses.
 */
using System.Collections.Generic;
using AirplaneCabin.Airplane;
using UnityEngine;
using UnityEngine.UI;
using Wazzapps;

/// <summary>
/// What the engine's scene files would hold: the loading scene, and "mainscene" with the objects
/// that the scripts look up by name or are given in their public fields.
/// </summary>
public class MainScene
{
	/// <summary>
	/// Null while only the loading scene exists, and set as the last step of Build.
	/// </summary>
	public static MainScene Current;

	public GameObject airplane, camera, controllers, cabin, backImg, tutorialMenu, clouds, terrain;
	public MainController main;
	public ScreenController screens;
	public TutorialController tutorials;
	/// <summary>
	/// True while Commands.Touch has sent a pointer down and no pointer up since.
	/// </summary>
	public bool touching;

	public static void BuildLoading()
	{
		// Cleared so that the program's loading loop keeps stepping until mainscene has been
		// built.
		Current = null;
		GameObject loading = new GameObject("loading");
		GameObject bar = Ui("loading_bar", loading, 300, 20);
		// Starts empty, and the program prints its fill as a percentage while loading.
		bar.AddComponent<Image>().fillAmount = 0;
		loading.AddComponent<SceneLoading>().loadingBar = bar.GetComponent<Image>();
	}

	public static void Build()
	{
		MainScene s = new MainScene();

		GameObject prefabs = new GameObject("prefabs");
		// The templates sit under an inactive root. The controllers and generators get them
		// through the fields set below.
		prefabs.SetActive(false);
		GameObject target = Child("target", prefabs);
		target.AddComponent<SpriteRenderer>();
		GameObject point = Ui("point", prefabs, 10, 10);
		point.AddComponent<Image>();
		GameObject shine = Ui("shine", prefabs, 10, 10);
		shine.AddComponent<Image>();
		GameObject cloud = Child("cloud", prefabs);
		cloud.AddComponent<SpriteRenderer>();
		GameObject tile = Child("ground", prefabs);
		tile.AddComponent<SpriteRenderer>();

		s.airplane = new GameObject("airplane", typeof(Rigidbody), typeof(AirplaneController), typeof(ResetPosition));
		AudioSource engineSound = s.airplane.AddComponent<AudioSource>();
		s.airplane.AddComponent<AirplaneAudio>().m_EngineSoundSource = engineSound;
		s.camera = Child("camera", s.airplane);
		s.controllers = Child("controllers", s.camera);
		// The plane starts 60 units above the origin.
		s.airplane.transform.position = new Vector3(0, 60, 0);

		GameObject ads = new GameObject("ads", typeof(WazzappsAds), typeof(GoogleAnalyticsV3), typeof(AdmobController));
		// What the ad network's stand-in has to offer: a see-also button, ready from the start.
		WazzappsAds.SeeAlsoButton = new WazzappsAds.Button { Text = "More games", Texture = new Texture2D(64, 64, TextureFormat.RGB24, false) { name = "more_games" }, Action = "open the more-games page" };
		GameObject audio = new GameObject("audio");
		// Five audio sources, handed to MainController.audioSources.
		for (int i = 0; i < 5; i++)
		{
			audio.AddComponent<AudioSource>();
		}

		GameObject startScreen = Ui("startScreen", null);
		GameObject adv = Ui("adv", startScreen);
		// Hidden until the game fills advText and advImg, which are set on main below.
		adv.SetActive(false);
		GameObject advText = Ui("adv_text", adv);
		GameObject title = Ui("title", startScreen);
		title.AddComponent<Image>().sprite = Blank("title_en");
		// The English title is shown by default, and ImageLocalizer holds the Russian sprite.
		title.AddComponent<ImageLocalizer>().russian = Blank("title_ru");

		// Every panel except the start screen and gameUI starts hidden, so the first status reads
		// [start].
		GameObject chooseMenu = Hidden(Ui("chooseMenu", null));
		GameObject gameScreen = Hidden(new GameObject("gameScreen"));
		Child("startPlane", gameScreen).AddComponent<Terrain>().terrainData.size = new Vector3(200, 0, 400);
		Child("road", gameScreen);

		GameObject gameUI = Ui("gameUI", null);
		s.cabin = Ui("cabin", gameUI);
		GameObject speedometer = Ui("speedometer", s.cabin);
		Ui("speedometer_arrow", speedometer);
		Texts(speedometer, "speedometer_score_text");
		// -1 is idle, since AirplaneController computes throttle as (value + 1) / 2, which gives
		// 0.
		Ui("forceSlider", s.cabin).AddComponent<Slider>().value = -1;
		Ui("altup_arrow", s.cabin).AddComponent<Image>();
		Texts(s.cabin, "altup_text", "targets_count");
		GameObject altitude = Ui("altitude", s.cabin, 40, 100);
		Ui("altitude_digits", Ui("altitude_mask", altitude, 40, 100));
		Ui("altitude_lamp", s.cabin);
		Ui("altitude_l", s.cabin);
		GameObject fuel = Ui("fuel", s.cabin);
		// Starts on the full-tank sprite, the last of the nine in main.fuelLevel.
		Ui("fuel_level", fuel).AddComponent<Image>().sprite = Blank("fuel_8");
		Ui("fuel_lamp", fuel);
		Ui("radar_points", Ui("radar", s.cabin, 300, 300));
		Ui("roll_back", Ui("roll", s.cabin));
		Ui("compass", Ui("compass_back", s.cabin));
		Ui("engineoff", s.cabin).AddComponent<Image>().sprite = Blank("engine_off");
		Ui("landinggearoff_btn", Ui("landinggearoff", s.cabin)).AddComponent<Image>().sprite = Blank("gear_down");
		Ui("visor_left", s.cabin).AddComponent<Image>().sprite = Blank("visor_left_closed");
		Ui("visor_right", s.cabin).AddComponent<Image>().sprite = Blank("visor_right_closed");
		Ui("cabin_top", s.cabin);
		Ui("menu", s.cabin);
		// Commands.Touch uses this position and size to place its touches.
		s.backImg = Ui("backImg", Ui("VirtualJoystick", s.cabin), 200, 200);
		s.backImg.transform.position = new Vector3(150, 150, 0);
		VirtualJoystick joystick = s.backImg.AddComponent<VirtualJoystick>();
		joystick.knob = (RectTransform)Ui("knob", s.backImg, 60, 60).transform;

		GameObject soundMenu = Hidden(Ui("soundMenu", null));
		Ui("sound", soundMenu).AddComponent<Image>();
		Texts(soundMenu, "record_km_current", "record_targets_current");

		GameObject endGame = Hidden(Ui("endGame", null));
		// end_inner and the continue button start hidden, while share_inner and its texts stay
		// visible inside endGame.
		GameObject endInner = Hidden(Ui("end_inner", endGame));
		Hidden(Ui("continue", endInner));
		Ui("share", endInner);
		GameObject shareInner = Ui("share_inner", endGame, 400, 300);
		Hidden(Ui("newrecord", shareInner));
		Texts(shareInner, "share_best", "share_result");

		s.tutorialMenu = Hidden(Ui("tutorialMenu", null));
		// Commands checks whether this Button is enabled before it allows "ok".
		s.tutorialMenu.AddComponent<Button>();
		GameObject tutorBack = Hidden(Ui("tutor_back", s.tutorialMenu));
		Texts(s.tutorialMenu, "tutor_text");

		GameObject recordMenu = Hidden(Ui("recordMenu", null));
		Texts(recordMenu, "record_best_targets", "record_best_distance", "record_all_targets", "record_all_distance");

		s.clouds = new GameObject("clouds");
		s.clouds.AddComponent<CloudGenerator>().cloud = cloud;
		s.terrain = new GameObject("terrain");
		TerrainGenerator terrainGenerator = s.terrain.AddComponent<TerrainGenerator>();
		terrainGenerator.tile = tile;
		terrainGenerator.airplane = s.airplane;

		AirplaneController controller = s.airplane.GetComponent<AirplaneController>();
		// The slider is found by name under the cabin, the same object that was created above.
		controller.forceSlider = SFun.getChildGameObject(s.cabin, "forceSlider").GetComponent<Slider>();
		controller.joystick = joystick;

		s.screens = s.controllers.AddComponent<ScreenController>();
		s.screens.startScreen = startScreen;
		s.screens.chooseMenu = chooseMenu;
		s.screens.gameScreen = gameScreen;
		s.screens.gameUI = gameUI;
		s.screens.soundMenu = soundMenu;
		s.screens.endGame = endGame;
		s.screens.tutorialMenu = s.tutorialMenu;
		s.screens.recordMenu = recordMenu;

		s.main = s.controllers.AddComponent<MainController>();
		s.main.wazzapsAds = ads.GetComponent<WazzappsAds>();
		s.main.ads = ads;
		s.main.audioSources = audio;
		s.main.terrainGen = s.terrain;
		s.main.cloudGen = s.clouds;
		s.main.newTarget = target;
		s.main.newPoint = point;
		s.main.airplane = s.airplane;
		// Status finds the green radar point by comparing against this exact colour.
		s.main.greenColor = new Color(0, 1, 0);
		// Index i holds sprite fuel_i, from empty at 0 to full at 8.
		s.main.fuelLevel = Sprites("fuel_0", "fuel_1", "fuel_2", "fuel_3", "fuel_4", "fuel_5", "fuel_6", "fuel_7", "fuel_8");
		// Left closed, left open, right closed, right open, in that order.
		s.main.visors = Sprites("visor_left_closed", "visor_left_open", "visor_right_closed", "visor_right_open");
		s.main.soundS = Sprites("sound_on", "sound_off", "sound_on_ru", "sound_off_ru");
		s.main.altUp = Blank("alt_up");
		s.main.altDown = Blank("alt_down");
		s.main.engineStartOn = Blank("engine_on");
		s.main.engineStartOff = Blank("engine_off");
		s.main.landingOn = Blank("gear_down");
		s.main.landingOff = Blank("gear_up");
		s.main.advText = advText.AddComponent<Text>();
		s.main.advImg = adv.AddComponent<Image>();

		s.tutorials = s.controllers.AddComponent<TutorialController>();
		s.tutorials.shine = shine;
		s.tutorials.tutorBack = tutorBack;
		s.controllers.AddComponent<LanguageController>();
		s.controllers.AddComponent<ShareBunch>();
		// Set last so that Current never points to a half-built scene.
		Current = s;
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// Each UI object gets a RectTransform sized 100x40 unless given a size. A null parent makes it
	/// a root.
	/// </summary>
	static GameObject Ui(string name, GameObject parent, float width = 100, float height = 40)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
		go.transform.SetParent(parent == null ? null : parent.transform);
		return go;
	}

	/// <summary>
	/// Returns the same object so that creation and hiding fit in one expression.
	/// </summary>
	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static void Texts(GameObject parent, params string[] names)
	{
		foreach (string name in names)
		{
			Ui(name, parent).AddComponent<Text>();
		}
	}

	/// <summary>A blank placeholder for a sprite of the game's art, named as the art is.</summary>
	public static Sprite Blank(string name)
	{
		// A 1x1 texture carrying the art's name. The sprite takes that name, which is what Status
		// prints for an Image.
		return Sprite.Create(new Texture2D(1, 1, TextureFormat.RGB24, false) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
	}

	static List<Sprite> Sprites(params string[] names)
	{
		// Keeps the given order, since the controllers index these lists.
		return new List<Sprite>(System.Array.ConvertAll(names, Blank));
	}
}
