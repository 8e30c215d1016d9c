/*
 * Drives the main menu, the car dealer and saved player data through the Play harness, and defines
 * PrivateField for fields the tests can't reach otherwise. The facts check what a launch shows and
 * logs, where each menu button leads and how back and Escape unwind it, buying cars against the
 * coin balance, which PlayerData values survive Save and a new Launch, the rules PlayerData
 * applies, the BaseUI back stack, and smaller scripts run in a bare scene. Save writes the prefs
 * file and Launch reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Private fields of the game and the stand-ins, for state a test arranges or has no other view of.
/// </summary>
static class PrivateField
{
	/// <summary>
	/// Static and instance, public and private, so one lookup finds any field declared on the type;
	/// a private field declared on a base class is not found.
	/// </summary>
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

	/// <summary>
	/// owner is either a Type, for a static field read with a null target, or an object whose
	/// runtime type is searched; an unknown name makes GetField return null and the next call throw
	/// NullReferenceException.
	/// </summary>
	public static object Get(object owner, string name)
	{
		Type type = owner as Type ?? owner.GetType();
		return type.GetField(name, All).GetValue(owner is Type ? null : owner);
	}

	/// <summary>
	/// Same lookup as Get; a value not assignable to the field's type makes SetValue throw.
	/// </summary>
	public static void Set(object owner, string name, object value)
	{
		Type type = owner as Type ?? owner.GetType();
		type.GetField(name, All).SetValue(owner is Type ? null : owner, value);
	}
}

public class MenuTests : Play
{
	/// <summary>
	/// panelList's local y shows the menu panel's slide: below -1000 at launch, -145 with the menu
	/// in, -1380 while the dealer is open.
	/// </summary>
	static Transform Panel()
	{
		return Find("panelList").transform;
	}

	[Fact]
	public void MainMenuShowsSavedValuesPlaysMusicSlidesPanelAndClearsData()
	{
		// Saved before Launch, so the menu must read them back from the prefs file.
		PlayerData.updateCoin(5);
		PlayerData.updateBestScore(12345);
		PlayerData.Save();
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		Launch();
		Console.SetOut(stdout);
		Assert.Contains("interstitial requested", log.ToString());
		Assert.Contains("banner requested at Middle_Top", log.ToString());
		// Coins print with at least two digits and the best score with thousands separators: 5 as
		// 05, 12345 as 12,345.
		Assert.Equal("05", Label("CoinsNum"));
		Assert.Equal("12,345", Label("BestScore"));
		AudioSource music = AudioPlayer.instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Same(AudioPlayer.instance.musics[0], music.clip);
		// The panel starts below -1000 and slides up to -145 within 15 frames.
		Assert.True(Panel().localPosition.y < -1000);
		Assert.Null(Find("free"));
		Run("wait 15");
		Assert.Equal(-145f, Panel().localPosition.y, 2);

		// The same scene with isClearData set, as a launch would load it.
		MethodInfo build = typeof(Scenes).GetMethod("BuildMain", BindingFlags.NonPublic | BindingFlags.Static);
		// BuildMain is private, so it is invoked by reflection inside a new registration for Main
		// that also sets isClearData before the scene runs.
		EngineHost.RegisterScene("Main", () =>
		{
			build.Invoke(null, null);
			Find("Main").GetComponent<Main>().isClearData = true;
		});
		// isInit is cleared before the load, as a fresh launch would have it.
		PrivateField.Set(typeof(PlayerData), "isInit", false);
		Application.LoadLevel("Main");
		Run("wait 0");
		// With isClearData set, both labels show 00 and the best_score key is gone from the prefs.
		Assert.Equal("00", Label("CoinsNum"));
		Assert.Equal("00", Label("BestScore"));
		Assert.False(PlayerPrefs.HasKey("best_score"));
	}

	[Fact]
	public void MenuButtonsRouteToTheirScreensAndClosingBringsTheMenuBack()
	{
		// Play and Car both open the dealer on the car named DHF with the panel at -1380; the
		// first is left by Close, the second by the back command, and either way the dealer goes
		// and the panel returns to -145.
		foreach (string button in new[] { "MainPlayBtn", "MainCarBtn" })
		{
			Run("tap " + button, "wait 15");
			Assert.Equal("DHF", Label("CarDealer/Name"));
			Assert.Equal("00", Label("CoinsNum"));
			Assert.Equal(-1380f, Panel().localPosition.y, 2);
			if (button == "MainPlayBtn")
				Run("tap Close");
			else
				BaseUI.OnBackCommand();
			Run("wait 15");
			Assert.Null(Label("CarDealer/Name"));
			Assert.Equal(-145f, Panel().localPosition.y, 2);
		}
		// Each entry is a button name and the popup title it opens, split on the space.
		string[] popups = { "help Help", "rank Rank", "rate Rate", "MainSettingBtn Option", "MainCareerBtn Lock", "MainShopBtn Shop" };
		for (int i = 0; i < popups.Length; i++)
		{
			string[] pair = popups[i].Split(' ');
			Run("tap " + pair[0]);
			Assert.Equal(pair[1], Label("Popup/" + pair[1] + "/Title"));
			// help and rank hide the menu, the others show over it.
			Assert.Equal(i >= 2, Label("CoinsNum") != null);
			// Even entries close by Close, odd ones by back plus a frame, so each way is tried on
			// a hiding popup and on an overlay.
			if (i % 2 == 0)
				Run("tap Close");
			else
			{
				BaseUI.OnBackCommand();
				Run("wait 0");
			}
			// Label matches any path ending in Title, so null means no popup title of any kind is
			// left.
			Assert.Null(Label("Title"));
			Assert.Equal("00", Label("CoinsNum"));
		}
		// Free coins and more leave the screen text unchanged.
		string menu = Host.Screen();
		Run("tap MainFreeCoinsBtn", "tap more");
		Assert.Equal(menu, Host.Screen());
		Assert.False(EngineHost.QuitRequested);
		// Back on the menu itself asks the engine to quit.
		BaseUI.OnBackCommand();
		Assert.True(EngineHost.QuitRequested);
		// Launch runs EngineHost.Reset, so QuitRequested is false again before the Escape checks.
		Launch();
		// Escape is back: it closes the screen on top, and on the menu it quits.
		Run("tap MainSettingBtn", "down Escape", "up Escape");
		Assert.Null(Label("Title"));
		Assert.Equal("00", Label("CoinsNum"));
		Assert.False(EngineHost.QuitRequested);
		Run("down Escape");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void CarDealerBrowsesBuysWithEnoughCoinsAndPlaysAnOwnedCar()
	{
		// 6000 coins cover the 5,000 car but not the 10,000 one.
		PlayerData.updateCoin(6000);
		PlayerData.Save();
		Launch();
		// Prev from the car shown first reaches a 400 KM/H rank S car; two Next from there reach
		// the 220 KM/H car for sale at 5,000.
		Run("tap MainCarBtn", "tap Prev");
		Assert.Equal("Speed : 400KM/H", Label("CarDealer/Speed"));
		Assert.Equal("S", Label("CarDealer/Rank"));
		Run("tap Next", "tap Next");
		Assert.Equal("Speed : 220KM/H", Label("CarDealer/Speed"));
		Assert.Equal("GOLD   +10%", Label("CarDealer/Gold"));
		Assert.Equal("5,000", Label("CarDealer/Price"));
		Assert.Equal("For sale", Label("CarDealer/State"));
		// Play on a car not owned stays on Main, and Buy then works in the dealer.
		Run("tap Play");
		Assert.Equal("Main", Application.loadedLevelName);
		Run("tap Buy");
		Assert.Equal("Owned", Label("CarDealer/State"));
		// 6000 minus the 5,000 price leaves 1000, and the car shows Owned.
		Assert.Equal(1000, PlayerData.Coin);

		Launch();
		Assert.Equal("1,000", Label("CoinsNum"));
		Run("tap MainCarBtn", "tap Next", "tap Next");
		Assert.Equal("10,000", Label("CarDealer/Price"));
		// Buy with 1000 coins on the 10,000 car changes neither its state nor the balance.
		Run("tap Buy");
		Assert.Equal("For sale", Label("CarDealer/State"));
		Assert.Equal(1000, PlayerData.Coin);
		// Prev from the 10,000 car shows an Owned car, and Play on it loads Game with SpiderMan1
		// as the hero.
		Run("tap Prev");
		Assert.Equal("Owned", Label("CarDealer/State"));
		Run("tap Play", "wait 1");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Same(Game.instance.hero.gameObject, Find("SpiderMan1"));
		Assert.NotNull(Label("GameUI/ScoreBar/ScoreNum"));
	}

	[Fact]
	public void SavedPlayerDataComesBackAfterANewLaunch()
	{
		// Each kind of saved value gets a value unlike its start one, so any value not brought
		// back by Launch shows in the assert.
		PlayerData.updateCoin(1234);
		PlayerData.updateDiamond(7);
		PlayerData.updateBestScore(4321);
		PlayerData.updateSpiderWeb(3);
		PlayerData.updateMagNet(4);
		PlayerData.updateBlood(5);
		PlayerData.updateIsDoubleReward(true);
		PlayerData.updateIsSpiderManUnlock(2, true);
		PlayerData.updateLastSpiderManID(2);
		PlayerData.updateUpgradeLevel(2, 3);
		PlayerData.updateMusicVolume(0.5f);
		PlayerData.updateSoundVolume(0.25f);
		PlayerData.updateLastDayOfYear(100);
		PlayerData.updateDailyRewardLevel(3);
		PlayerData.updateShowGuide(false);
		PlayerData.updateShowUpgrade(false);
		PlayerData.updateBuyThankfulGift(false);
		PlayerData.UpdateIsMissionInit(true);
		PlayerData.UpdateMissions(2, 1, 7);
		PlayerData.updateBuyedCar(4);
		PlayerData.updateBuyedCar(6);
		PlayerData.Save();
		Launch();
		Assert.Equal("1,234", Label("CoinsNum"));
		Assert.Equal("4,321", Label("BestScore"));
		// Expected values pair up in order with the reads below; the last three check cars 4 and 6
		// alongside car 0, which is owned from the start.
		Assert.Equal(new object[] { 1234, 7, 4321, 3, 4, 5, true, 2, 3, true, 100, 3, false, false, false, true, 7, 1, 1, 1 },
			new object[] { PlayerData.Coin, PlayerData.Diamond, PlayerData.BestScore, PlayerData.SpiderWeb, PlayerData.MagNet,
				PlayerData.Blood, PlayerData.isDoubleReward, PlayerData.LastSpiderManID, PlayerData.UpgradeLevel[2],
				PlayerData.isSpiderManUnlock[2], PlayerData.last_day_of_year, PlayerData.dailyRewardLevel, PlayerData.showGuide,
				PlayerData.showUpgrade, PlayerData.buyThankfulGift, PlayerData.isMissionInit, PlayerData.DailyMissions[2, 1],
				PlayerData.BuyedCar[4], PlayerData.BuyedCar[0], PlayerData.BuyedCar[6] });
		Assert.Equal(0.5f, PlayerData.musicVolume);
		Assert.Equal(0.25f, PlayerData.soundVolume);
		Assert.True(PlayerData.isSoundOn);
		// The menu music plays at the loaded music volume of 0.5.
		Assert.Equal(0.5f, AudioPlayer.instance.GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void PlayerDataRulesKeysSoundThresholdLockedIdsAbilitiesAndClearData()
	{
		// Nothing saved: sound on at full volume, car 0 owned, missions not initialised.
		Assert.True(PlayerData.isSoundOn);
		Assert.Equal(1f, PlayerData.soundVolume);
		Assert.Equal(1, PlayerData.BuyedCar[0]);
		Assert.False(PlayerData.isMissionInit);

		// Sound counts as off at 0.01 and on at 0.02, so the cut lies between; 0.005 then leaves
		// it off for the saved file.
		PlayerData.updateSoundVolume(0.01f);
		Assert.False(PlayerData.isSoundOn);
		PlayerData.updateSoundVolume(0.02f);
		Assert.True(PlayerData.isSoundOn);
		PlayerData.updateSoundVolume(0.005f);

		// Id 3 is not taken: LastSpiderManID stays 0.
		PlayerData.updateLastSpiderManID(3);
		Assert.Equal(0, PlayerData.LastSpiderManID);

		// Car 1 at level 0 reads 1, 0, 0 now and 2, 10, 10 after an upgrade; at level 4 both read
		// 5, 100, 100.
		PlayerData.updateUpgradeLevel(1, 0);
		Assert.Equal(new[] { 1, 0, 0, 2, 10, 10 }, new[] { 0, 1, 2 }.Select(a => PlayerData.getAbility(1, a))
			.Concat(new[] { 0, 1, 2 }.Select(a => PlayerData.getAbilityAfterUpgrade(1, a))));
		PlayerData.updateUpgradeLevel(1, 4);
		Assert.Equal(new[] { 5, 100, 100, 5, 100, 100 }, new[] { 0, 1, 2 }.Select(a => PlayerData.getAbility(1, a))
			.Concat(new[] { 0, 1, 2 }.Select(a => PlayerData.getAbilityAfterUpgrade(1, a))));

		PlayerData.UpdateIsMissionInit(true);
		PlayerData.UpdateMissions(2, 1, 7);
		PlayerData.UpdateMissions(3, 2, 1);
		PlayerData.Save();
		// The prefs file holds one key, type and value per line, tab separated, i for int and f
		// for float; array entries append their indexes to the key, as daily_missions21 for [2,
		// 1].
		string[] file = File.ReadAllLines(prefs);
		foreach (string line in new[] { "is_mission_init\ti\t0", "daily_missions21\ti\t7", "daily_missions32\ti\t1",
			"is_sound_on\ti\t0", "sound_volume\tf\t0.005", "upgrade_level1\ti\t4", "spiderman_locked0\ti\t1", "buyed_car0\ti\t1" })
			Assert.Contains(line, file);
		Launch();
		Assert.False(PlayerData.isSoundOn);
		Assert.Equal(1, PlayerData.DailyMissions[3, 2]);
		PlayerData.UpdateIsMissionInit(false);
		Assert.Equal(1, PlayerPrefs.GetInt("is_mission_init"));

		// ClearData removes the saved keys but leaves loaded values in memory: UpgradeLevel[1]
		// stays 4 until Save and a new Launch bring back level 0 and sound on.
		PlayerData.ClearData();
		Assert.Equal(4, PlayerData.UpgradeLevel[1]);
		Assert.False(PlayerPrefs.HasKey("upgrade_level1"));
		PlayerData.Save();
		Launch();
		Assert.Equal(0, PlayerData.UpgradeLevel[1]);
		Assert.True(PlayerData.isSoundOn);
	}

	[Fact]
	public void BackStackDropsDisabledScreensDownToAnEnabledOneOrNone()
	{
		// The static list of open screens that BaseUI keeps, bottom first.
		List<BaseUI> stack = (List<BaseUI>)PrivateField.Get(typeof(BaseUI), "_showList");
		Main main = Find("Main").GetComponent<Main>();
		Run("tap MainCarBtn", "tap MainShopBtn");
		Assert.Equal(new[] { "Main", "CarDealer", "Shop" }, stack.Select(ui => ui.name));
		// With Shop inactive and CarDealer's script disabled, one back command drops both and
		// stops at Main, which on the menu then quits.
		Find("Shop").SetActive(false);
		Find("CarDealer").GetComponent<CarDealer>().enabled = false;
		BaseUI.OnBackCommand();
		Assert.Equal(new BaseUI[] { main }, stack);
		Assert.True(EngineHost.QuitRequested);
		// Once Main is inactive too, back empties the list; back on an empty list leaves it empty.
		main.gameObject.SetActive(false);
		BaseUI.OnBackCommand();
		Assert.Empty(stack);
		BaseUI.OnBackCommand();
		Assert.Empty(stack);
	}

	[Fact]
	public void OtherScriptsDriveVehicleStepUvStripShadowsStartTrailAndPopupsBlockInput()
	{
		// A bare scene built here: one object with the vehicle, UV, trail and Test scripts, and a
		// three-level Model hierarchy for RemCastShadow.
		GameObject go = new GameObject("Scripts");
		VehicleControl vcl = go.AddComponent<VehicleControl>();
		go.AddComponent<ControllerCar>().vcl = vcl;
		Renderer sheet = go.AddComponent<Renderer>();
		go.AddComponent<UVAnim>();
		AnimationController anim = go.AddComponent<AnimationController>();
		WeaponTrail trail = go.AddComponent<WeaponTrail>();
		go.AddComponent<Test>().a = trail;
		GameObject model = new GameObject("Model");
		GameObject child = new GameObject("Child");
		GameObject leaf = new GameObject("Leaf");
		child.transform.parent = model.transform;
		leaf.transform.parent = child.transform;
		Renderer[] renderers = { model.AddComponent<Renderer>(), child.AddComponent<Renderer>(), leaf.AddComponent<Renderer>() };
		model.AddComponent<Animator>();
		child.AddComponent<Animator>();
		model.AddComponent<RemCastShadow>();

		Run("wait 16");
		// After 16 frames accel is 0.1, the texture offset is at 1.25, -0.25, all three renderers
		// have shadows off, and both Animators and RemCastShadow itself are gone.
		Assert.Equal(0.1f, vcl.accel);
		Vector2 uv = sheet.material.GetTextureOffset("_MainTex");
		Assert.Equal(1.25f, uv.x, 4);
		Assert.Equal(-0.25f, uv.y, 4);
		Assert.All(renderers, r => Assert.False(r.castShadows || r.receiveShadows));
		Assert.Null(model.GetComponent<Animator>());
		Assert.Null(child.GetComponent<Animator>());
		Assert.Null(model.GetComponent<RemCastShadow>());
		Assert.Contains(trail, (List<WeaponTrail>)PrivateField.Get(anim, "trails"));
		// The trail was added to the AnimationController and given the times 0.2, 0.4, 0.5 and
		// 0.2.
		Assert.Equal(new object[] { 0.2f, 0.4f, 0.5f, 0.2f }, new[] { "tweenTo", "fadeTime", "trailTime", "tweenTime" }.Select(f => PrivateField.Get(trail, f)));

		// A held for a frame steers -0.3, release sets 0; S lowers accel to 0.09; D gives accel
		// 0.1 and steer 0.1.
		Run("down A", "wait 1");
		Assert.Equal(-0.3f, vcl.steer, 4);
		Run("up A");
		Assert.Equal(0f, vcl.steer);
		Run("down S");
		Assert.Equal(0.09f, vcl.accel, 4);
		Run("up S", "down D");
		Assert.Equal(0.1f, vcl.accel, 4);
		Assert.Equal(0.1f, vcl.steer, 4);

		UICamera cam = Find("Camera").GetComponent<UICamera>();
		// While the rate popup is open the UI camera takes neither touch nor mouse; closing it by
		// back turns both on again.
		Run("tap rate");
		Assert.True(Find("Popup").activeSelf);
		Assert.False(cam.useTouch || cam.useMouse);
		BaseUI.OnBackCommand();
		Assert.False(Find("Popup").activeSelf);
		Assert.True(cam.useTouch && cam.useMouse);
	}
}
