/*
 * Plays scripted runs through the Play harness and checks the in-game HUD: the game-over banner
 * and result dialog, pause and its countdown, the power-up and item bars, the distance tip and the
 * energy bar. Each fact moves input and frames with Run commands, reads text through Label and
 * objects through Find, and reaches hidden state through PrivateField. Seeds set with EngineHost
 * before StartRun or a restart fix the road layout, so the frame counts in the asserts hold only
 * for those seeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Inherits a fresh launch per fact from Play, so each test starts on the main menu with the game's
/// statics back at their start values.
/// </summary>
public class HudTests : Play
{
	/// <summary>
	/// Read from Game.instance on each access rather than cached, so it follows whatever hero the
	/// game holds at that moment.
	/// </summary>
	static Hero Car
	{
		get { return Game.instance.hero; }
	}

	static float Z
	{
		get { return Car.transform.position.z; }
	}

	/// <summary>
	/// True only when the object exists and it and all its parents are active; an active object
	/// under an inactive parent counts as hidden.
	/// </summary>
	static bool Shown(string name)
	{
		GameObject go = Find(name);
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Checks done before each frame and stops early once it holds; when the limit of frames runs
	/// out, the final assert fails the test, and with 0 frames it only checks once.
	/// </summary>
	static void Until(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++)
			Run("wait 0");
		Assert.True(done());
	}

	/// <summary>
	/// A run from seed 6 starts on Road3: a swerve through its coin line (5 coins) and back into
	/// the middle lane, where a burning can from the truck ends the run; then the result dialog.
	/// </summary>
	static void CrashRun()
	{
		// The press lengths are tied to seed 6's layout: 10 frames left through the coins, 10
		// coasting, 9 right back into the crash lane; other lengths put the car on a different
		// route.
		Run("press LeftButton", "wait 10", "release LeftButton", "wait 10", "press RightButton", "wait 9", "release RightButton");
		// The banner must appear within 150 frames, then give way to the result dialog within 120
		// more, and be gone once the dialog shows.
		Until(() => Label("Tital/GameOver") != null, 150);
		Assert.Equal("GAME OVER", Label("Tital/GameOver"));
		Until(() => Label("ResultDlg/Score") != null, 120);
		Assert.Null(Label("Tital/GameOver"));
	}

	[Fact]
	public void FatalCrashShowsGameOverThenResultWithRestartAndClose()
	{
		EngineHost.SetSeed(6);
		StartRun();
		CrashRun();
		string score = Label("ScoreBar/ScoreNum");
		// The dialog's Score and Best both equal the HUD score, and Coins is the line's 5 coins
		// printed with two digits.
		Assert.Equal(new[] { score, "05", score }, new[] { "Score", "Coins", "Best" }.Select(l => Label("ResultDlg/" + l)));
		// Seeded again before Restart so the second run repeats the same layout and the same
		// crash.
		EngineHost.SetSeed(6);
		Run("tap Restart");
		Assert.Null(Label("ResultDlg/Score"));
		Assert.Equal("00", Label("CoinPanel/CoinNum"));
		Assert.False(Hero.deading);
		Assert.Equal(1f, Time.timeScale);
		// A restarted run starts like a fresh one: car 15 to 16 units in, at most 1 unit counted,
		// normal time and no coins.
		Assert.InRange(Z, 15f, 16f);
		Assert.InRange(Hero.getMoveDis(), 0, 1);

		CrashRun();
		// The second run scores the same, so Best still equals the first score.
		Assert.Equal(score, Label("ResultDlg/Best"));
		Run("tap Close", "wait 0");
		Assert.Equal("Main", Application.loadedLevelName);
		// The menu's 10 coins are the two runs' 5 coins each.
		Assert.Equal("10", Label("CoinsNum"));
		Assert.Equal(score, Label("BestScore"));
		// The crash's slow motion must not outlast the run it belongs to.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PauseStopsTimeAndCloseCountsDownThreeTwoOneBeforeGoingOn()
	{
		StartRun();
		Run("wait 10");
		// Before pausing, neither PauseNum nor any of its digit children named 0, 1 or 2 is shown.
		Assert.False(Shown("PauseNum") || Shown("0") || Shown("1") || Shown("2"));
		Run("tap Pause");
		// Pause sets timeScale to 0, so the 30 frames waited after it must move neither the car
		// nor the score.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameUI.pauseGame);
		Assert.Equal("Pause", Label("Popup/Pause/Title"));
		float z = Z;
		string score = Label("ScoreBar/ScoreNum");
		Run("wait 30");
		Assert.Equal(z, Z);
		Assert.Equal(score, Label("ScoreBar/ScoreNum"));

		// Taken while paused so the loop below can read PauseNum's children directly on each
		// frame.
		Transform num = Find("PauseNum").transform;
		List<string> digits = new List<string>();
		Run("tap Close");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Label("Popup/Pause/Title"));
		// Each frame joins the names of the active children among PauseNum's first three and
		// records the result only when it differs from the last entry, so a digit held for many
		// frames is counted once; the loop stops when pauseGame clears or after 60 frames.
		for (int i = 0; i < 60 && GameUI.pauseGame; i++)
		{
			string shown = num.gameObject.activeSelf ? string.Concat(Enumerable.Range(0, 3).Select(c => num.GetChild(c))
				.Where(c => c.gameObject.activeSelf).Select(c => c.name)) : "";
			if (shown != "" && (digits.Count == 0 || digits[digits.Count - 1] != shown))
				digits.Add(shown);
			Run("wait 0");
		}
		// The children show in the order 2, 1, 0, one at a time, and PauseNum is hidden once the
		// pause ends.
		Assert.Equal(new[] { "2", "1", "0" }, digits);
		Assert.False(GameUI.pauseGame);
		Assert.False(num.gameObject.activeSelf);
		z = Z;
		// After the countdown the car drives again: 14 frames cover 9 to 11 units and the score
		// moves.
		Run("wait 14");
		Assert.InRange(Z - z, 9f, 11f);
		Assert.NotEqual(score, Label("ScoreBar/ScoreNum"));
	}

	[Fact]
	public void HudMagnetBloodSwayAndBloodBar()
	{
		// Two magnets and one blood item are stocked before the run so the HUD buttons have items
		// to spend.
		PlayerData.updateMagNet(2);
		PlayerData.updateBlood(1);
		StartRun();
		UISlider bar = Find("Magnet").GetComponent<UISlider>();
		// The first tap spends one magnet, leaving 1, and 14 frames later the bar reads about 0.9.
		Run("tap MagNet", "wait 14");
		Assert.Equal("1", Label("MagNet/Num"));
		Assert.Equal(1, PlayerData.MagNet);
		Assert.True(GameUI.isMagNet() && Shown("MagnetBar"));
		Assert.InRange(bar.value, 0.88f, 0.92f);
		// A second tap spends the last magnet without pausing; a third with none left ends with
		// the game paused 5 frames later, and the bar then stays frozen.
		Run("tap MagNet");
		Assert.Equal("0", Label("MagNet/Num"));
		Assert.False(GameUI.pauseGame);
		Run("tap MagNet", "wait 5");
		Assert.True(GameUI.pauseGame);
		float frozen = bar.value;
		Run("wait 5");
		Assert.Equal(frozen, bar.value);

		UISprite blood = Find("BloodBar").GetComponent<UISprite>();
		// The fill is zeroed before each showBlood so the result comes from the stock: full with
		// one blood item, 0 after the tap has spent it.
		blood.fillAmount = 0;
		GameUI.showBlood();
		Assert.Equal(1f, blood.fillAmount);
		Run("tap Blood");
		Assert.Equal(0, PlayerData.Blood);
		blood.fillAmount = 0;
		GameUI.showBlood();
		Assert.Equal(0f, blood.fillAmount);

		GameUI ui = GameUI._instance;
		UISprite sway = Find("PropsTimebar").GetComponent<UISprite>();
		sway.fillAmount = 0;
		// DoSway shows FlyTimeList at the first ITEM_LAST_TIME_POSITION_X slot with a full bar;
		// UpdateSway sets the fill to the given fraction, and StopSway hides the list.
		ui.DoSway();
		Assert.True(Shown("FlyTimeList"));
		Assert.Equal(GameConfig.ITEM_LAST_TIME_POSITION_X[0], Find("FlyTimeList").transform.localPosition.x);
		Assert.Equal(1f, sway.fillAmount);
		ui.UpdateSway(0.4f);
		Assert.Equal(0.4f, sway.fillAmount);
		ui.StopSway();
		Assert.False(Shown("FlyTimeList"));
	}

	[Fact]
	public void TipSlidesInForThreeSecondsEveryThousandUnits()
	{
		// Seed 1: the left lane of the first segments is clear.
		EngineHost.SetSeed(1);
		StartRun();
		// Holding left for 14 frames on seed 1 counts 11 to 13 units in the clear lane.
		Run("press LeftButton", "wait 14");
		Assert.InRange(Hero.getMoveDis(), 11, 13);
		Transform tip = Find("Tip").transform;
		// Set just under 1000, so one frame crosses the mark and brings the tip in from below x
		// -500 to x 0 within 9 frames.
		PrivateField.Set(typeof(Hero), "curSplineDis", 999.9f);
		Run("wait 0");
		Assert.True(tip.gameObject.activeSelf);
		Assert.True(tip.localPosition.x < -500);
		Run("wait 9");
		Assert.Equal(0f, tip.localPosition.x);
		// The tip stays in place for the 84 frames so far and is hidden 14 frames later, still at
		// x 0.
		Run("wait 74");
		Assert.True(tip.gameObject.activeSelf);
		Assert.Equal(0f, tip.localPosition.x);
		Run("wait 14");
		Assert.False(tip.gameObject.activeSelf);
		Assert.Equal(0f, tip.localPosition.x);
		// No tip at 1500; crossing 2000 shows the next, so tips come once per thousand units.
		PrivateField.Set(typeof(Hero), "curSplineDis", 1500f);
		Run("wait 0");
		Assert.False(tip.gameObject.activeSelf);
		PrivateField.Set(typeof(Hero), "curSplineDis", 1999.9f);
		Run("wait 0");
		Assert.True(tip.gameObject.activeSelf);
		Until(() => !tip.gameObject.activeSelf, 100);
		Assert.False(Hero.deading);
		// A restarted run shows its first tip at 1000 again.
		Game.instance.restart();
		// After restart the first mark is 1000 again, not the next thousand of the old run.
		PrivateField.Set(typeof(Hero), "curSplineDis", 999.9f);
		Run("wait 0");
		Assert.True(tip.gameObject.activeSelf);
	}

	[Fact]
	public void PowerUpTimersRunFiveSecondsThenEndTheHeroEffects()
	{
		// Seed 1: no burning can and no pickup in the 200 units the nitro drives.
		EngineHost.SetSeed(1);
		StartRun();
		// The effects are started on the hero and their HUD bars through separate calls, the Use
		// methods and the GameUI do methods.
		Car.UseMagnet(true);
		Car.UseNitro(true);
		Car.UseShield(true);
		GameUI.doMagNet();
		GameUI.doNitro();
		GameUI.doShield();
		Run("wait 0");
		// The three bars sit side by side at x -800, 0 and 800.
		Assert.Equal(new[] { -800f, 0f, 800f }, new[] { "MagnetBar", "NitroBar", "ShieldBar" }.Select(b => Find(b).transform.position.x));
		// About half left after 75 frames, still running after 149 and all ended by 151, so each
		// timer lasts close to 150 frames.
		Run("wait 74");
		Assert.All(new[] { "Magnet", "Nitro", "Shield" }, s => Assert.InRange(Find(s).GetComponent<UISlider>().value, 0.48f, 0.52f));
		Run("wait 74");
		Assert.True(GameUI.isMagNet() && Car.nitroStarted && (bool)PrivateField.Get(Car, "shieldStarted"));
		Run("wait 2");
		Assert.False(GameUI.isMagNet() || Shown("MagnetBar") || Shown("NitroBar") || Shown("ShieldBar"));
		Assert.False(Car.nitroStarted || (bool)PrivateField.Get(Car, "magnetStarted") || (bool)PrivateField.Get(Car, "shieldStarted"));
		Assert.True(Car.nitroOver);
	}

	[Fact]
	public void EnergyBarFillsByTakedownsGivesNitroWhenFullAndDrains()
	{
		StartRun();
		UISlider energy = Find("Progress").GetComponent<UISlider>();
		// Each frame with isAddPower set adds 0.05, so 19 takedowns give 0.95 with the banner
		// shown and no nitro yet.
		for (int i = 0; i < 19; i++)
		{
			Car.isAddPower = true;
			Run("wait 0");
		}
		Assert.Equal(0.95f, energy.value, 4);
		Assert.Equal("TAKE DOWN", Label("Tital/TakeDown"));
		Assert.False(Car.nitroStarted);
		Car.isAddPower = true;
		Run("wait 0");
		// Full: a free nitro, and the bar starts draining in the same frame.
		Assert.True(Car.nitroStarted && Shown("NitroBar"));
		// The bar reads 0.9 after the filling frame and 0.81 the next, where the takedown flag is
		// cleared without adding.
		Assert.Equal(0.9f, energy.value, 4);
		Car.isAddPower = true;
		Run("wait 0");
		Assert.False(Car.isAddPower);
		Assert.Equal(0.81f, energy.value, 4);
		Until(() => energy.value == 0f, 60);
		Car.isAddPower = true;
		Run("wait 0");
		// Once drained to 0, a takedown adds 0.05 again.
		Assert.Equal(0.05f, energy.value, 4);
	}
}
