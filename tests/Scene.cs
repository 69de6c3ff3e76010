using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Wazzapps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a cleared engine, cleared saved values and the game's statics as at
/// launch, with the example's own main scene; commands go through the example's dispatcher.
/// </summary>
public static class Scene
{
	public static StringWriter Output;

	public static MainScene Start(string culture = "en-US")
	{
		EngineHost.Clear();
		WazzappsAds.Reset();
		MainController.allFuel = 90;
		MainController.startGame = MainController.engineOff = true;
		MainController.endGame = MainController.landingGearOff = MainController.buttonLoaded = false;
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		Output = new StringWriter();
		Console.SetOut(Output);
		MainScene.Build();
		EngineHost.Step(Commands.FrameTime);
		return MainScene.Current;
	}

	/// <summary>A started run, engine on at full throttle, with every tutorial already seen.</summary>
	public static MainScene Flying()
	{
		MainScene s = Start();
		for (int i = 1; i <= 11; i++)
		{
			PlayerPrefs.SetInt("tutor" + i, 1);
		}
		Do("play", "engine", "throttle 1", "wait 1");
		return s;
	}

	public static string Do(params string[] commands)
	{
		string shown = "";
		foreach (string command in commands)
		{
			shown = Commands.Run(command);
		}
		return shown;
	}

	public static GameObject Named(string name)
	{
		return Commands.Named(name);
	}

	public static string Text(string name)
	{
		return Named(name).GetComponent<UnityEngine.UI.Text>().text;
	}

	public static string SpriteName(string name)
	{
		return Named(name).GetComponent<UnityEngine.UI.Image>().sprite.name;
	}

	public static List<GameObject> Targets()
	{
		Transform screen = MainScene.Current.screens.gameScreen.transform;
		return Enumerable.Range(0, screen.childCount).Select(i => screen.GetChild(i).gameObject)
			.Where(go => go.GetComponent<SpriteRenderer>() != null).ToList();
	}

	public static GameObject Green()
	{
		return Targets().First(t => t.GetComponent<SpriteRenderer>().color == MainScene.Current.main.greenColor);
	}

	/// <summary>Puts the plane just before the target, heading straight at it, and flies a second.</summary>
	public static void FlyThrough(GameObject target)
	{
		MainScene.Current.airplane.transform.position = target.transform.position - new Vector3(0, 0, 5);
		Commands.Frames(1);
	}

	public static void MoveTo(float y, float z)
	{
		MainScene.Current.airplane.transform.position = new Vector3(0, y, z);
	}
}
