using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game as the engine would: the loading scene fills its bar and opens mainscene, then
/// each typed line is a command (see the README).
/// </summary>
public static class Program
{
	public static void Main()
	{
		EngineHost.RegisterScene("mainscene", MainScene.Build);

		MainScene.BuildLoading();
		Image bar = GameObject.Find("loading_bar").GetComponent<Image>();
		while (MainScene.Current == null)
		{
			EngineHost.Step(Commands.FrameTime);
			if (bar != null)
			{
				Console.WriteLine("loading " + (int)(bar.fillAmount * 100) + "%");
			}
		}
		Console.WriteLine("mainscene is up");
		Console.WriteLine(Commands.Status());

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Console.WriteLine(Commands.Run(line));
		}
	}
}
