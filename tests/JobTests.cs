using System.Collections.Generic;
using System.Linq;
using AirplaneCabin.Airplane;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each job in shared/JOBS.md, in its order.</summary>
public class JobTests
{
	[Fact]
	public void Loading()
	{
		Scene.Start();
		// Scene.Start runs first, then EngineHost.Clear destroys every object and forgets
		// coroutines, pending loads and saved values, so only the loading scene built below is
		// present.
		EngineHost.Clear();
		EngineHost.RegisterScene("mainscene", MainScene.Build);
		MainScene.BuildLoading();
		Image bar = GameObject.Find("loading_bar").GetComponent<Image>();
		List<float> fills = new List<float>();
		while (MainScene.Current == null)
		{
			EngineHost.Step(Commands.FrameTime);
			fills.Add(bar.fillAmount);
		}
		// The stub advances a pending load by 0.25 each frame, so the bar is expected to read 0,
		// 0.25, 0.5 and 0.75 in the first four frames before the swap.
		Assert.Equal(new[] { 0, 0.25f, 0.5f, 0.75f }, fills.Take(4));
		// When the load finishes, the loading objects are destroyed and dropped from the scene
		// list, so Find no longer sees them.
		Assert.Null(GameObject.Find("loading"));
		Assert.NotNull(GameObject.Find("cabin"));
	}

	[Fact]
	public void StartUpAdAndLinks()
	{
		MainScene s = Scene.Start();
		Scene.Do("wait 2");
		// No ad appears within the first two seconds; it shows only after the "ad" command and
		// half a second more.
		Assert.DoesNotContain("[ads] ad shown", Scene.Output.ToString());
		Scene.Do("ad", "wait 0.5");
		Assert.Contains("[ads] ad shown", Scene.Output.ToString());
		Assert.NotEqual("", PlayerPrefs.GetString("wazzad_showtime"));
		Assert.Equal("More games", s.main.advText.text);
		Assert.Equal("more_games", s.main.advImg.sprite.name);
		Assert.True(Scene.Named("adv").activeSelf);
		Scene.Do("more", "adv");
		Assert.Contains("[application] open market://", Scene.Output.ToString());
		Assert.Contains("[ads] see-also button: open the more-games page", Scene.Output.ToString());
	}

	[Fact]
	public void StartARun()
	{
		MainScene s = Scene.Start();
		Scene.Do("play");
		Assert.True(s.screens.gameScreen.activeSelf);
		Assert.False(s.screens.startScreen.activeSelf);
		Assert.Equal(RigidbodyConstraints.None, s.airplane.GetComponent<Rigidbody>().constraints);
		// A new run scatters 500 clouds and lays five targets, each with one radar point, and the
		// first of them is the green one.
		Assert.Equal(500, s.clouds.transform.childCount);
		Assert.Equal(5, Scene.Targets().Count);
		Assert.Equal(5, Scene.Named("radar_points").transform.childCount);
		Assert.Same(Scene.Targets()[0], Scene.Green());
		Assert.Equal(TutorialController.tutorText[0], Scene.Text("tutor_text"));
		Assert.Contains("[analytics] screen: Game screen", Scene.Output.ToString());
	}

	[Fact]
	public void Fly()
	{
		MainScene s = Scene.Start();
		Scene.Do("play", "throttle 1", "stick 0 1", "wait 2");
		// Throttle and stick alone give no forward motion (z stays 0) until the engine is switched
		// on.
		Assert.Equal(0, s.airplane.transform.position.z);
		Scene.Do("engine");
		Assert.Equal("engine_on", Scene.SpriteName("engineoff"));
		Scene.Do("wait 3");
		Vector3 climbed = s.airplane.transform.position;
		// A run starts at height 60, so y above 60 shows a climb and z above 0 shows forward
		// flight.
		Assert.True(climbed.y > 60 && climbed.z > 0);
		Assert.True(int.Parse(Scene.Text("speedometer_score_text")) > 0);
		Assert.NotEqual(0, Scene.Named("speedometer_arrow").transform.rotation.eulerAngles.z);
		Assert.True(s.airplane.GetComponent<AirplaneAudio>().engineSound > 0.5f);
		Scene.Do("stick 1 0", "wait 1");
		Assert.NotEqual(0, Scene.Named("compass").transform.rotation.eulerAngles.z);
		Assert.NotEqual(0, Scene.Named("roll_back").transform.rotation.eulerAngles.z);
		Assert.True(s.airplane.transform.position.x > climbed.x);
		float level = s.airplane.transform.position.y;
		Scene.Do("stick 0 -1", "wait 1");
		Assert.True(s.airplane.transform.position.y < level);
		Scene.Do("engine", "wait 2");
		Assert.Equal("engine_off", Scene.SpriteName("engineoff"));
		Assert.True(s.airplane.GetComponent<AirplaneAudio>().engineSound < 0.5f);
	}

	[Fact]
	public void CollectTargetsInOrder()
	{
		Scene.Flying();
		GameObject first = Scene.Green();
		float fuel = MainController.allFuel;
		Scene.FlyThrough(first);
		// The variable still holds a reference to the destroyed target, so this uses the
		// overloaded == that treats a destroyed object as null; Assert.Null would see a live
		// reference.
		Assert.True(first == null);
		Assert.Equal("1", Scene.Text("targets_count"));
		Assert.InRange(MainController.allFuel, fuel + 8, fuel + 10);
		// The list stays at five after a pickup, so a new target replaces the collected one.
		Assert.Equal(5, Scene.Targets().Count);
		Assert.Equal(Scene.Targets()[0], Scene.Green());
		Assert.Equal(5, Scene.Named("radar_points").transform.childCount);
		// The altitude arrow points up when the next green target is above the camera and down
		// otherwise.
		Assert.Equal(Scene.Green().transform.position.y > MainScene.Current.camera.transform.position.y ? "alt_up" : "alt_down", Scene.SpriteName("altup_arrow"));
	}

	[Fact]
	public void Fuel()
	{
		Scene.Flying();
		float fuel = MainController.allFuel;
		Scene.Do("wait 2");
		// Fuel is expected to burn at about one unit a second.
		Assert.InRange(fuel - MainController.allFuel, 1.95f, 2.05f);
		// The gauge shows the tens digit: about 88 of roughly 90 remains after two seconds, which
		// gives fuel_8.
		Assert.Equal("fuel_8", Scene.SpriteName("fuel_level"));
		MainController.allFuel = 0.5f;
		Scene.Do("wait 1");
		Assert.True(MainScene.Current.screens.endGame.activeSelf);
		Assert.True(Scene.Named("continue").activeSelf);
	}

	[Fact]
	public void Continue()
	{
		MainScene s = Scene.Flying();
		Scene.FlyThrough(Scene.Green());
		MainController.allFuel = 0.1f;
		// Continuing shows an interstitial, refills fuel to about 90 and keeps the target count.
		Scene.Do("wait 1.5", "continue");
		Assert.Contains("[admob] interstitial shown", Scene.Output.ToString());
		Assert.False(s.screens.endGame.activeSelf);
		Assert.InRange(MainController.allFuel, 89, 90);
		float z = s.airplane.transform.position.z;
		Scene.Do("wait 1");
		Assert.True(s.airplane.transform.position.z > z);
		Assert.Equal("1", Scene.Text("targets_count"));
		Assert.True(MainController.allFuel < 89);
	}

	[Fact]
	public void Altitude()
	{
		MainScene s = Scene.Flying();
		Scene.MoveTo(100, 450);
		Scene.Do("wait 0.1");
		float low = ((RectTransform)Scene.Named("altitude_digits").transform).anchoredPosition.y;
		Assert.True(Scene.Named("altitude_lamp").activeSelf);
		// Resetting tutor8 makes tutorial step 8 show again; its text is tutorText[7].
		PlayerPrefs.SetInt("tutor8", 0);
		// A higher second MoveTo argument is expected to raise the altitude digits.
		Scene.MoveTo(1400, 600);
		Scene.Do("wait 0.1");
		Assert.True(((RectTransform)Scene.Named("altitude_digits").transform).anchoredPosition.y > low);
		Assert.Equal(TutorialController.tutorText[7], Scene.Text("tutor_text"));
		Scene.Do("ok");
		Scene.MoveTo(1600, 700);
		Scene.Do("wait 0.1");
		Assert.True(s.screens.endGame.activeSelf);
		Assert.False(Scene.Named("continue").activeSelf);
	}

	[Fact]
	public void LandingGear()
	{
		MainScene s = Scene.Start();
		Scene.Do("play", "engine", "throttle 1", "stick 0 1", "wait 10");
		Assert.Equal(TutorialController.tutorText[3], Scene.Text("tutor_text"));
		Scene.Do("gear");
		Assert.Equal("gear_up", Scene.SpriteName("landinggearoff_btn"));
		Assert.True(s.main.landingS.isPlaying);
		Assert.False(s.tutorialMenu.activeSelf);
		Assert.Equal(RigidbodyConstraints.None, s.airplane.GetComponent<Rigidbody>().constraints);

		s = Scene.Flying();
		Scene.Do("gear");
		// FreezeAll makes EngineHost.Step skip moving the plane's body while the gear is toggled
		// here.
		Assert.Equal(RigidbodyConstraints.FreezeAll, s.airplane.GetComponent<Rigidbody>().constraints);
		Scene.Do("gear");
		Assert.Equal("gear_down", Scene.SpriteName("landinggearoff_btn"));
		Assert.Equal(61, s.airplane.transform.position.y);
		Assert.True(s.airplane.transform.position.z < 10);
	}

	[Fact]
	public void Visors()
	{
		Scene.Start();
		Scene.Do("visor left");
		Assert.Equal("visor_left_open", Scene.SpriteName("visor_left"));
		Scene.Do("visor left", "visor right");
		Assert.Equal("visor_left_closed", Scene.SpriteName("visor_left"));
		Assert.Equal("visor_right_open", Scene.SpriteName("visor_right"));
	}

	[Fact]
	public void Tutorials()
	{
		MainScene s = Scene.Start();
		Scene.Do("play");
		GameObject engine = Scene.Named("engineoff");
		// While a tutorial step highlights the engine button, the button sits under the tutorial
		// menu, and it returns to the cabin once pressed.
		Assert.Same(s.tutorialMenu.transform, engine.transform.parent);
		Assert.True(Scene.Named("tutor_back").activeSelf);
		// The glow is an instantiated copy, so its name carries the stub's "(Clone)" suffix.
		Vector2 glow = Scene.Named("shine(Clone)").GetComponent<RectTransform>().sizeDelta;
		Assert.Equal(250, glow.x);
		Scene.Do("engine");
		Assert.Same(s.cabin.transform, engine.transform.parent);
		Assert.Equal(TutorialController.tutorText[1], Scene.Text("tutor_text"));
		Scene.Do("stick 0 1");
		Assert.Equal(TutorialController.tutorText[2], Scene.Text("tutor_text"));
		Scene.Do("throttle 1");
		Assert.False(s.tutorialMenu.activeSelf);
		// Finishing the third step stores tutor3 as 1 and closes the menu; the next play does not
		// reopen it.
		Assert.Equal(1, PlayerPrefs.GetInt("tutor3"));
		Scene.Do("back", "play");
		Assert.False(s.tutorialMenu.activeSelf);
	}

	[Fact]
	public void EndOfRun()
	{
		MainScene s = Scene.Flying();
		Scene.FlyThrough(Scene.Green());
		Scene.MoveTo(30, 1000);
		Scene.Do("wait 0.1");
		Assert.Equal("1", Scene.Text("share_result"));
		Assert.Equal("1", Scene.Text("share_best"));
		Assert.True(Scene.Named("newrecord").activeSelf);
		// The end panel's inner part appears only after a further second.
		Assert.False(Scene.Named("end_inner").activeSelf);
		Scene.Do("wait 1");
		Assert.True(Scene.Named("end_inner").activeSelf);
		Assert.True(s.main.endS.isPlaying);
	}

	[Fact]
	public void Share()
	{
		Scene.Start();
		PlayerPrefs.SetInt("counttarget", 7);
		Scene.Do("share");
		Assert.Contains("[share] I flew by 7 points", Scene.Output.ToString());
		Assert.Contains("(image 400x300)", Scene.Output.ToString());
	}

	[Fact]
	public void InGameMenuAndSound()
	{
		MainScene s = Scene.Flying();
		Scene.Do("menu");
		float z = s.airplane.transform.position.z;
		Scene.Do("wait 1");
		// The menu pauses the run, so there is no forward motion during the wait.
		Assert.Equal(z, s.airplane.transform.position.z);
		Assert.Equal("0 km", Scene.Text("record_km_current"));
		Scene.Do("sound");
		Assert.Equal(1, PlayerPrefs.GetInt("disablesound"));
		Assert.True(s.main.clickS.mute && s.airplane.GetComponent<AirplaneAudio>().m_EngineSoundSource.mute);
		Assert.Equal("sound_off", Scene.SpriteName("sound"));
		Scene.Do("close", "wait 1");
		Assert.True(s.airplane.transform.position.z > z);
		// The engine stays muted after the menu closes because sound is off.
		Assert.True(s.airplane.GetComponent<AirplaneAudio>().m_EngineSoundSource.mute);
	}

	[Fact]
	public void Records()
	{
		Scene.Start();
		PlayerPrefs.SetInt("counttarget", 4);
		PlayerPrefs.SetInt("countkm", 3);
		PlayerPrefs.SetInt("alltarget", 12);
		PlayerPrefs.SetInt("allkm", 20);
		Scene.Do("wait 1", "records");
		Assert.Equal(new[] { "4", "3 km", "12", "20 km" },
			new[] { "record_best_targets", "record_best_distance", "record_all_targets", "record_all_distance" }.Select(Scene.Text));
		Scene.Do("closerecords", "play");
		Scene.MoveTo(700, 2500);
		Scene.Do("wait 0.1", "back", "wait 1", "records");
		// The all-time distance grows from the seeded 20 km to 22 km after the run.
		Assert.Equal("22 km", Scene.Text("record_all_distance"));
	}

	[Fact]
	public void BackAndEscape()
	{
		MainScene s = Scene.Flying();
		Scene.MoveTo(30, 100);
		Scene.Do("wait 1.5", "back");
		Assert.True(s.screens.startScreen.activeSelf);
		Assert.Equal(new Vector3(0, 60, 0), s.airplane.transform.position);
		Assert.Empty(Scene.Targets());
		Assert.Equal(0, s.clouds.transform.childCount + s.terrain.transform.childCount);
		Assert.Equal(90, MainController.allFuel);
		Assert.Equal("engine_off", Scene.SpriteName("engineoff"));
		// Only the output after the last Back click is searched, so the interstitial must come
		// after that click.
		Assert.Contains("[admob] interstitial shown", Scene.Output.ToString().Split("[analytics] event: Game click / Back").Last());
		Scene.Do("escape");
		// In the stub, Application.Quit sets QuitRequested instead of ending the process.
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void World()
	{
		MainScene s = Scene.Flying();
		Scene.Do("wait 3");
		Assert.True(s.terrain.transform.childCount >= 3);
		Scene.MoveTo(900, 3500);
		Scene.Do("wait 0.1");
		// Clouds are expected to double to 1000 further along and to thin out below 700 further
		// still.
		Assert.Equal(1000, s.clouds.transform.childCount);
		Scene.MoveTo(900, 9000);
		Scene.Do("wait 0.1");
		Assert.True(s.clouds.transform.childCount < 700);
	}

	[Fact]
	public void Language()
	{
		// The stub's Application.systemLanguage reads the current UI culture; the Russian sprites
		// and texts below rely on ru-RU selecting Russian.
		Scene.Start("ru-RU");
		Scene.Do("play", "menu");
		Assert.Equal("title_ru", Scene.SpriteName("title"));
		Assert.Equal("0 км", Scene.Text("record_km_current"));
		Assert.Equal("sound_on_ru", Scene.SpriteName("sound"));
		Assert.StartsWith("Нажмите", Scene.Text("tutor_text"));
		Scene.Do("share");
		Assert.Contains("[share] Я пролетел 0 точек", Scene.Output.ToString());
	}

	[Fact]
	public void Analytics()
	{
		Scene.Start();
		Scene.Do("records", "closerecords", "play", "menu", "close");
		// Substring(12) strips "[analytics] " (11 characters and a space); each screen change is
		// logged before the click event that caused it.
		Assert.Equal(new[] { "screen: Record screen", "event: Game click / Record Menu", "screen: Main menu", "event: Game click / Close record",
			"screen: Game screen", "event: Game click / Start", "screen: Sound menu", "event: Game click / Sound menu", "screen: Game screen", "event: Game click / Close Menu" },
			Scene.Output.ToString().Split('\n').Where(l => l.StartsWith("[analytics] screen") || l.StartsWith("[analytics] event")).Select(l => l.Substring(12).Trim()));
	}
}
