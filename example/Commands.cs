/*
 * Turns one typed line into a game action, steps the engine and reports what the screen then
 * shows. Run takes the first word as the command and the rest as arguments, then calls the current
 * MainScene's controllers, the joystick or the engine host. Touch keeps MainScene.touching so that
 * stick presses, drags and releases come in the right order. Named finds objects by name under six
 * UI roots, and Status reads texts, sprites, angles and active flags through it. MainScene.Current
 * must be set before Run or Status is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Wazzapps;

/// <summary>
/// Turns a typed command into the tap, key or touch it stands for, runs a few frames and tells
/// what the screen shows.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Seconds of engine time in one step, used by Frames and by the program's loading loop.
	/// </summary>
	public const float FrameTime = 0.05f;

	/// <summary>
	/// Steps the engine round(seconds / FrameTime) times. For example, 0.25 / 0.05 gives 5 steps
	/// and "wait 1" gives 20. A value under half a frame, or a negative one, gives no steps at all.
	/// </summary>
	public static void Frames(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
		{
			EngineHost.Step(FrameTime);
		}
	}

	/// <summary>
	/// Unknown, unreadable or refused commands return a message at once without stepping any
	/// frames. Every other command runs its action, steps `seconds` (0.25 unless "wait" changed it)
	/// and returns Status.
	/// </summary>
	public static string Run(string line)
	{
		MainScene s = MainScene.Current;
		// Empty entries are dropped, so doubled spaces still give one word each. An empty line
		// gives no words, maps to "" and falls to the unknown-command case.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float seconds = 0.25f;
		try
		{
			switch (words.Length == 0 ? "" : words[0])
			{
				case "play": s.screens.ShowGameScreen(); s.main.StartGame(); break;
				case "choose": s.screens.ShowChooseScreen(); break;
				case "engine": s.main.engineOffClick(); break;
				case "gear": s.main.landingGearOffClick(); break;
				// Passes the second word on unparsed. A missing word throws
				// IndexOutOfRangeException, which is caught below.
				case "visor": s.main.visorClick(words[1]); break;
				// Clamped to the slider's -1..1 range, where -1 is idle throttle, so "throttle 3"
				// sets 1.
				case "throttle": Named("forceSlider").GetComponent<Slider>().value = Mathf.Clamp(Number(words[1]), -1, 1); break;
				// x and y are fractions of the stick's half width and half height, and exactly 0 0
				// lets go.
				case "stick": Touch(s, Number(words[1]), Number(words[2])); break;
				// Only changes how long the frames run. "wait 0.5" steps 10 frames and performs no
				// action.
				case "wait": seconds = Number(words[1]); break;
				case "ok":
					// Refused while the tutorial is hidden or its Button is disabled, and no
					// frames pass.
					if (!s.tutorialMenu.activeSelf || !s.tutorialMenu.GetComponent<Button>().enabled)
					{
						return "the tutorial has nothing to tap now";
					}
					s.tutorials.closeTutor();
					break;
				case "menu": s.screens.ShowSoundMenu(); break;
				case "close": s.screens.CloseSoundMenu(); break;
				case "sound": s.main.EnableSound(); break;
				case "back": s.main.Back(); break;
				case "records": s.screens.ShowRecordMenu(); break;
				case "closerecords": s.screens.CloseRecordMenu(); break;
				case "share": s.screens.Share(); break;
				case "continue":
					// activeInHierarchy also needs end_inner and endGame to be active, because the
					// button sits inside them.
					if (!Named("continue").activeInHierarchy)
					{
						return "no continue button is shown";
					}
					s.main.continueClick();
					break;
				case "more": s.screens.MoreGames(); break;
				case "adv": s.screens.StartAdv(); break;
				case "escape": EngineHost.PressKey(KeyCode.Escape); break;
				// Only sets the flag that WazzappsAds.isAdReady reads. The game sees it during the
				// frames that follow.
				case "ad": WazzappsAds.AdLoaded = true; break;
				default: return "unknown command: " + line;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			// FormatException comes from a non-numeric argument and IndexOutOfRangeException from
			// a missing one. Other exceptions are not caught here.
			return "could not read: " + line;
		}
		// Frames run after the action so the status shows its effect.
		Frames(seconds);
		return Status();
	}

	static float Number(string word)
	{
		// Invariant culture reads "0.5" with a dot whatever the system locale is.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>The finger at x, y of the stick's radius; 0 0 lets go.</summary>
	static void Touch(MainScene s, float x, float y)
	{
		// The point is the stick's centre plus x half widths and y half heights. With backImg
		// 200x200 at (150, 150), "stick 1 0" gives (250, 150), which VirtualJoystick reads back as
		// input (1, 0).
		RectTransform back = (RectTransform)s.backImg.transform;
		PointerEventData touch = new PointerEventData { position = new Vector2(back.position.x + x * back.rect.width / 2, back.position.y + y * back.rect.height / 2) };
		// The first touch sends a pointer down and later touches send drags. A release sends a
		// pointer up only if a press is open.
		if (x == 0 && y == 0)
		{
			if (s.touching)
			{
				s.backImg.GetComponent<IPointerUpHandler>().OnPointerUp(touch);
			}
			s.touching = false;
			return;
		}
		if (s.touching)
		{
			s.backImg.GetComponent<IDragHandler>().OnDrag(touch);
		}
		else
		{
			s.backImg.GetComponent<IPointerDownHandler>().OnPointerDown(touch);
		}
		s.touching = true;
	}

	/// <summary>A cockpit or menu object, also while a tutorial has lifted it out of its place.</summary>
	public static GameObject Named(string name)
	{
		// Searches the roots in this order and returns the first match, so a name under two roots
		// resolves to the earlier one. It returns null when no root holds the name, and the
		// helpers below use the result directly.
		MainScene s = MainScene.Current;
		return new[] { s.cabin, s.tutorialMenu, s.screens.endGame, s.screens.soundMenu, s.screens.recordMenu, s.screens.startScreen }
			.Select(root => SFun.getChildGameObject(root, name)).FirstOrDefault(go => go != null);
	}

	static string TextOf(string name)
	{
		return Named(name).GetComponent<Text>().text;
	}

	static string SpriteOf(string name)
	{
		Sprite sprite = Named(name).GetComponent<Image>().sprite;
		// Prints "-" for an Image with no sprite.
		return sprite == null ? "-" : sprite.name;
	}

	static string OnOff(string name)
	{
		// Checks activeSelf, so an object reports "on" even while its parent is hidden.
		return Named(name).activeSelf ? "on" : "off";
	}

	static string Angle(string name)
	{
		// Truncates the z Euler angle to an int. Euler angles run from 0 to 360, so a tilt of -10
		// degrees reads 350.
		return ((int)Named(name).transform.rotation.eulerAngles.z).ToString();
	}

	/// <summary>One line of what the screen shows, and a line for each open panel.</summary>
	public static string Status()
	{
		MainScene s = MainScene.Current;
		ScreenController sc = s.screens;
		Vector3 p = s.airplane.transform.position;
		// Several of these roots can be active at once. Their keys are joined with commas, and the
		// brackets stay empty when none is active.
		var screens = new Dictionary<string, GameObject> {
			{ "start", sc.startScreen }, { "choose", sc.chooseMenu }, { "game", sc.gameScreen }, { "menu", sc.soundMenu },
			{ "end", sc.endGame }, { "tutorial", sc.tutorialMenu }, { "records", sc.recordMenu } };
		List<string> lines = new List<string> {
			string.Format(CultureInfo.InvariantCulture,
				"[{0}] plane ({1:F0}, {2:F0}, {3:F0}) speed {4} to target {5} targets {6} fuel {7:F1} fuel lamp {8} altitude lamp {9}",
				string.Join(", ", screens.Where(e => e.Value.activeSelf).Select(e => e.Key)), p.x, p.y, p.z,
				TextOf("speedometer_score_text"), TextOf("altup_text"), TextOf("targets_count"), MainController.allFuel,
				OnOff("fuel_lamp"), OnOff("altitude_lamp")) };
		if (sc.gameScreen.activeSelf)
		{
			Transform points = Named("radar_points").transform;
			// The first radar point whose colour equals main.greenColor, or null, which prints
			// "-".
			Image green = Enumerable.Range(0, points.childCount).Select(i => points.GetChild(i).GetComponent<Image>()).FirstOrDefault(i => i.color == s.main.greenColor);
			lines.Add(string.Format(CultureInfo.InvariantCulture,
				"  cockpit: engine {0} gear {1} visors {2} {3} gauge {4} arrow {5} needle {6} compass {7} roll {8} radar {9} green point {14} digits {10:F0} engine sound {11:F2} clouds {12} ground tiles {13}",
				SpriteOf("engineoff"), SpriteOf("landinggearoff_btn"), SpriteOf("visor_left"), SpriteOf("visor_right"), SpriteOf("fuel_level"),
				SpriteOf("altup_arrow"), Angle("speedometer_arrow"), Angle("compass"), Angle("roll_back"), Angle("radar_points"),
				((RectTransform)Named("altitude_digits").transform).anchoredPosition.y, s.airplane.GetComponent<AirplaneCabin.Airplane.AirplaneAudio>().engineSound,
				s.clouds.transform.childCount, s.terrain.transform.childCount,
				green == null ? "-" : ((RectTransform)green.transform).anchoredPosition.x.ToString("F0", CultureInfo.InvariantCulture)
					+ " " + ((RectTransform)green.transform).anchoredPosition.y.ToString("F0", CultureInfo.InvariantCulture)));
		}
		if (sc.startScreen.activeSelf)
		{
			// The preference is read as a long in DateTime's binary form and printed as hours,
			// minutes and seconds.
			string adShown = PlayerPrefs.GetString("wazzad_showtime");
			lines.Add("  start: title " + SpriteOf("title") + (Named("adv").activeSelf ? ", adv \"" + TextOf("adv_text") + "\" " + SpriteOf("adv") : "")
				+ (adShown == "" ? "" : ", start-up ad shown at " + DateTime.FromBinary(long.Parse(adShown)).ToString("HH:mm:ss")));
		}
		if (sc.soundMenu.activeSelf)
		{
			lines.Add("  menu: " + TextOf("record_km_current") + ", targets " + TextOf("record_targets_current") + ", sound icon " + SpriteOf("sound") + (s.main.clickS.mute ? ", sources muted" : ""));
		}
		if (sc.recordMenu.activeSelf)
		{
			lines.Add("  records: best " + TextOf("record_best_targets") + " targets, " + TextOf("record_best_distance")
				+ "; all " + TextOf("record_all_targets") + " targets, " + TextOf("record_all_distance"));
		}
		if (sc.endGame.activeSelf)
		{
			lines.Add("  end: result " + TextOf("share_result") + " best " + TextOf("share_best")
				+ (Named("newrecord").activeSelf ? " new record" : "") + (Named("continue").activeSelf ? " [continue]" : "")
				+ (Named("end_inner").activeSelf ? " [inner shown]" : ""));
		}
		if (sc.tutorialMenu.activeSelf)
		{
			// Active direct children of the tutorial menu other than its text, that is, objects
			// shown above the tutorial.
			IEnumerable<string> over = Enumerable.Range(0, s.tutorialMenu.transform.childCount)
				.Select(i => s.tutorialMenu.transform.GetChild(i).gameObject).Where(go => go.activeSelf && go.name != "tutor_text").Select(go => go.name);
			lines.Add("  tutorial: " + TextOf("tutor_text") + " [over the tutorial: " + string.Join(", ", over) + "]");
		}
		return string.Join(Environment.NewLine, lines);
	}
}
