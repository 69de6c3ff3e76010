/*
 * Checks the rules under the jobs: order of target pickups, target layout, fuel and altitude
 * warnings, records, tutorial steps, the sound toggle and escape with an ad pending, each through
 * saved preferences, texts, sprites and logged output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
	[Fact]
	public void TargetsCountOnlyInOrder()
	{
		Scene.Flying();
		GameObject first = Scene.Green();
		GameObject second = Scene.Targets()[1];
		float fuel = MainController.allFuel;
		Scene.FlyThrough(second);
		Assert.Contains("fail", Scene.Output.ToString());
		// An out-of-order pass logs a failure, leaves the target in place and costs fuel.
		Assert.True(second != null && MainController.allFuel < fuel);
		Assert.Equal("", Scene.Text("targets_count"));
		Scene.FlyThrough(first);
		Scene.FlyThrough(second);
		Assert.Equal("2", Scene.Text("targets_count"));
		Assert.Equal(2, PlayerPrefs.GetInt("alltarget"));
	}

	[Fact]
	public void TargetsAreLaidFurtherWithCappedSpreads()
	{
		MainScene s = Scene.Start();
		s.main.startTargetCount = 25;
		Scene.Do("play");
		var targets = Scene.Targets().Select(t => t.transform.position).ToList();
		// With 25 targets the z values keep growing: index 9 to 10 is 1080 apart, while index 4 to
		// 9 averages 1200 per gap.
		Assert.Equal(new float[] { 1700, 6500, 12500, 13580, 30260 }, new[] { 0, 4, 9, 10, 24 }.Select(i => targets[i].z));
		for (int k = 1; k <= 25; k++)
		{
			// Target k may stray up to 20k sideways, capped at 400 from k = 20, and up to 20k from
			// height 960, capped at 200 from k = 10; for k = 3 both bounds are 60.
			Assert.InRange(targets[k - 1].x, -System.Math.Min(20 * k, 400), System.Math.Min(20 * k, 400));
			Assert.InRange(targets[k - 1].y - 960, -System.Math.Min(20 * k, 200), System.Math.Min(20 * k, 200));
		}
	}

	[Fact]
	public void FuelGaugeShowsEachTenAndWarnsUnderTen()
	{
		MainScene s = Scene.Flying();
		MainController.allFuel = 35;
		Scene.Do("wait 0.1");
		// 35 shows fuel_3 and 9.5 shows fuel_0, so the gauge shows the tens of the remaining fuel.
		Assert.Equal("fuel_3", Scene.SpriteName("fuel_level"));
		PlayerPrefs.SetInt("tutor7", 0);
		MainController.allFuel = 9.5f;
		Scene.Do("wait 0.1");
		Assert.Equal("fuel_0", Scene.SpriteName("fuel_level"));
		// Under ten the lamp lights and the warning sound plays; at 15 both stop.
		Assert.True(Scene.Named("fuel_lamp").activeSelf && s.main.fuelS.isPlaying);
		Assert.Equal(TutorialController.tutorText[6], Scene.Text("tutor_text"));
		Scene.Do("ok");
		MainController.allFuel = 15;
		Scene.Do("wait 0.1");
		Assert.False(Scene.Named("fuel_lamp").activeSelf || s.main.fuelS.isPlaying);
	}

	[Fact]
	public void AltitudeBandIsHeldBackOnTheRunwayAndItsLimitsEndTheRun()
	{
		MainScene s = Scene.Flying();
		Scene.MoveTo(100, 300);
		Scene.Do("wait 0.1");
		Assert.False(Scene.Named("altitude_lamp").activeSelf);
		Scene.MoveTo(100, 450);
		Scene.Do("wait 0.1");
		Assert.True(Scene.Named("altitude_lamp").activeSelf && s.main.altS.isPlaying);
		Scene.MoveTo(600, 600);
		Scene.Do("wait 0.1");
		Assert.False(Scene.Named("altitude_lamp").activeSelf || s.main.altS.isPlaying);
		Scene.MoveTo(45, 700);
		Scene.Do("wait 0.1");
		Assert.True(s.screens.endGame.activeSelf);
		Assert.False(Scene.Named("continue").activeSelf);
	}

	[Fact]
	public void BestRecordsAreOnlyRaised()
	{
		Scene.Flying();
		Scene.FlyThrough(Scene.Green());
		Scene.FlyThrough(Scene.Green());
		Scene.MoveTo(30, 100);
		Scene.Do("wait 0.1", "back", "play", "engine", "throttle 1", "wait 1");
		Scene.FlyThrough(Scene.Green());
		Scene.MoveTo(30, 100);
		Scene.Do("wait 0.1");
		// The second run took one target, so the best of two stays, newrecord stays hidden and the
		// all-time count sums to three.
		Assert.Equal(2, PlayerPrefs.GetInt("counttarget"));
		Assert.Equal("2", Scene.Text("share_best"));
		Assert.False(Scene.Named("newrecord").activeSelf);
		Assert.Equal(3, PlayerPrefs.GetInt("alltarget"));
		PlayerPrefs.SetInt("countkm", 50);
		Scene.Do("wait 0.1");
		Assert.Equal(50, PlayerPrefs.GetInt("countkm"));
	}

	[Fact]
	public void TutorialStepsAreMarkedDoneOnlyWhenClosedByThePlayer()
	{
		MainScene s = Scene.Start();
		Scene.Do("play", "back");
		// Leaving with Back before the step is closed leaves tutor1 unset, so step one shows
		// again.
		Assert.Equal(0, PlayerPrefs.GetInt("tutor1"));
		Scene.Do("play");
		Assert.Equal(TutorialController.tutorText[0], Scene.Text("tutor_text"));
		Assert.True(s.tutorialMenu.activeSelf);
	}

	[Fact]
	public void SoundToggleIsKeptAndOnlyUnmutesTheEngineWhenOn()
	{
		MainScene s = Scene.Flying();
		AudioSource engine = s.airplane.GetComponent<AirplaneCabin.Airplane.AirplaneAudio>().m_EngineSoundSource;
		Scene.Do("menu", "sound", "sound");
		Assert.Equal(0, PlayerPrefs.GetInt("disablesound"));
		Assert.False(s.main.clickS.mute);
		Assert.Equal("sound_on", Scene.SpriteName("sound"));
		// Two toggles turn sound back on, yet the engine stays muted while the menu is open and is
		// unmuted on close.
		Assert.True(engine.mute);
		Scene.Do("close");
		Assert.False(engine.mute);
	}

	[Fact]
	public void EscapeInARunWithAnAdReadyResetsOnlyWhenTheAdCloses()
	{
		MainScene s = Scene.Flying();
		Scene.Do("ad", "escape");
		string shown = Scene.Output.ToString();
		// The reset to the main menu must be logged after the ad closes, and exactly one
		// interstitial is shown.
		Assert.True(shown.IndexOf("[ads] ad shown and closed") < shown.LastIndexOf("[analytics] screen: Main Menu"));
		Assert.Single(shown.Split('\n'), l => l.StartsWith("[admob] interstitial shown"));
		Assert.True(s.screens.startScreen.activeSelf);
		Assert.Equal(new Vector3(0, 60, 0), s.airplane.transform.position);
	}
}
