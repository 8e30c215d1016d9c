/*
 * Tests the road of segments through the run harness. The road is the two live segments held in
 * the game's private curScenes, plus the segment pool, plus the choice of each next segment by
 * distance, special configs, forks and level changes. Tests advance frames with Run("wait n"),
 * place the car with Put, and then check the chain, positions, pool reuse and static game state.
 * Next edits the segment ahead before each call, so the following call edits the segment that call
 * just made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using SceneConfig = Game.SpecialScene.SceneConfig;

public class RoadTests : RunPlay
{
	/// <summary>
	/// Read by reflection on every access, so it always reflects the latest chain. The tests treat
	/// index 0 as the segment being driven and index 1 as the one ahead.
	/// </summary>
	static Scene[] Chain { get { return (Scene[])Get(Game.instance, "curScenes"); } }

	/// <summary>
	/// A segment from the game's pool (or a new one), as the road takes it.
	/// </summary>
	static Scene Seg(string name)
	{
		// Calls the private getScene by reflection. A segment given to recycleScene comes back
		// from here as the same object.
		return (Scene)typeof(Game).GetMethod("getScene", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Game.instance, new object[] { name });
	}

	/// <summary>
	/// The segment made after the first one at that distance, the second one's lists being Guide,
	/// BossRoad, Road1 and far from 0, 1180, 2380 and 3580 on.
	/// </summary>
	static string Next(float dis, string far = "Road2")
	{
		// The next pick reads the lists of the segment ahead, so overwriting them fixes what each
		// distance band yields. For example, 1179 falls in the within-1200 band and gives Guide,
		// while 1180 falls in the next band and gives BossRoad.
		Scene next = Chain[1];
		next.within1200Scenes = new[] { "Guide" };
		next.within2400Scenes = new[] { "BossRoad" };
		next.within3600Scenes = new[] { "Road1" };
		next.above3600Scenes = new[] { far };
		// Written directly so each band edge can be hit exactly.
		Set(Game.instance, "totalSceneDis", dis);
		Game.instance.createNextScene(Chain[0]);
		return Chain[1].name;
	}

	[Fact]
	public void FlagMakesTheNextSegmentAndReleasesTheOld()
	{
		// The launch's seed gives Road3, then the fork; past it the middle lane takes the left list.
		Begin();
		Scene old = Chain[0], fork = Chain[1];
		Assert.Equal("Fork", fork.name);
		// The car is placed in the middle lane near the end of the first segment, so the next
		// frame passes its flag.
		Put(0, 96.5f);
		Run("wait 0");
		Assert.False(old.gameObject.activeSelf);
		Assert.Same(fork, Chain[0]);
		Assert.Equal("Road1", Chain[1].name);
		// The third segment starts at z 200, straight after the fork.
		Assert.Equal(new Vector3(0, 0, 200), Chain[1].transform.position);
		// The old segment is already inactive but is destroyed only after 12 to 15 more frames.
		// Unity's overloaded == makes a destroyed object compare equal to null.
		Run("wait 12");
		Assert.False(old == null);
		Run("wait 3");
		Assert.True(old == null);
		Assert.True(Chain[1].gameObject.activeInHierarchy);
	}

	[Fact]
	public void NextSegmentByDistanceSpecialsBossAndFork()
	{
		Begin("Road1");
		Game g = Game.instance;
		Scene first = Chain[0];
		// With no specials, only the distance lists decide the pick.
		g.citySpecialScene.config = new SceneConfig[0];
		Assert.Equal("Guide", Next(1179));
		Assert.Equal("BossRoad", Next(1180));
		Assert.Equal("BossRoad", Next(2379));
		Assert.Equal("Road1", Next(2380));
		// The first segment was released by the earlier calls, and the pool hands back that same
		// object for Road1.
		Assert.Same(first, Chain[1]);
		Assert.Equal("Road1", Next(3579));
		Assert.Equal("Road2", Next(3580));

		// A collection once per 5000 units, none during a boss fight.
		Hero.fightingBoss = true;
		Next(5001, "Road3");
		// gcTimes reads 1 after the call made during the boss fight and 2 after the one made
		// outside it.
		Assert.Equal(1, Get(g, "gcTimes"));
		Hero.fightingBoss = false;
		Next(5001, "Guide");
		Assert.Equal(2, Get(g, "gcTimes"));

		// A boss sequence runs name by name, then the lists again.
		g.citySpecialScene.config = new[] { new SceneConfig { isBoss = true, dis = 100, names = new[] { "BossRoad", "Road3" } } };
		Assert.Equal("BossRoad", Next(200));
		Assert.Equal("Road3", Next(200));
		Assert.Equal("Guide", Next(200));

		// Specials come smallest distance first; a level change moves to the next area.
		g.citySpecialScene.config = new[]
		{
			new SceneConfig { dis = 500, names = new[] { "Road3" } },
			new SceneConfig { dis = 300, names = new[] { "Fork" } },
			new SceneConfig { changeLevel = true, dis = 700, names = new string[0] },
		};
		// The entries are sorted by dis, so Fork (300) goes before Road3 (500), even though it is
		// listed second.
		Assert.Equal("Fork", Next(600));

		// After a fork the car's lane picks the list and the spline the next one starts at.
		Vector3 end = Chain[1].transform.position + new Vector3(0, 0, Scenes.SegmentLength);
		Chain[1].rightScenes = new[] { "Road2" };
		Hero.roadIdx = 1;
		Assert.Equal("Road2", Next(600));
		Assert.Equal(end + new Vector3(Lane, 0, 0), Chain[1].transform.position);
		Assert.Equal("Road3", Next(600));
		Assert.Equal(0, g.curLevel);
		// Next(690) reaches the changeLevel entry (dis 700), raising curLevel from 0 to 1 and
		// resetting totalSceneDis to 0.
		Assert.Equal("Guide", Next(690));
		Assert.Equal(1, g.curLevel);
		Assert.Equal(0f, Get(g, "totalSceneDis"));

		// A level change holds when its pick repeats the segment being left and is drawn again.
		g.roofSpecialScene.config = new[] { new SceneConfig { changeLevel = true, dis = 0, names = new string[0] } };
		// The draw repeats while it returns the name being left, so the 20 copies are skipped
		// until Fork comes up. With the roof config's change at dis 0, curLevel moves from 1 to 2.
		Chain[1].within1200Scenes = Enumerable.Repeat(Chain[0].name, 20).Append("Fork").ToArray();
		g.createNextScene(Chain[0]);
		Assert.Equal("Fork", Chain[1].name);
		Assert.Equal(2, g.curLevel);

		// Back in an area it has been in, its level change comes again.
		g.citySpecialScene.config = new[] { g.citySpecialScene.config[2] };
		g.elecSpecialScene.config = g.roofSpecialScene.config;
		Next(0);
		Next(0);
		Assert.Equal(0, g.curLevel);
		Next(690);
		Assert.Equal(1, g.curLevel);
	}

	[Fact]
	public void WrapValueClampsLoopsAndPingPongs()
	{
		// Once clamps 7 down to the top of the range, 5. ClampForever raises 1 to the bottom of
		// the range, 2.
		Assert.Equal(5, Game.WrapValue(7, 2, 5, WrapMode.Once));
		Assert.Equal(2, Game.WrapValue(1, 2, 5, WrapMode.ClampForever));
		// The third argument is the number of decimal places compared.
		Assert.Equal(3, Game.WrapValue(4, 2, 5, WrapMode.Loop), 4);
		Assert.Equal(3, Game.WrapValue(4, 2, 5, WrapMode.Default), 4);
		Assert.Equal(4, Game.WrapValue(4, 2, 5, WrapMode.PingPong), 4);
		// (WrapMode)3 matches none of the modes used above, and 9 comes back unchanged.
		Assert.Equal(9, Game.WrapValue(9, 2, 5, (WrapMode)3));
	}

	[Fact]
	public void ItemPoolHandsARecycledItemOutOnce()
	{
		Begin();
		Item coin = Game.instance.getItem("Coin");
		// The second recycle must not put the coin in the pool twice. Otherwise the second getItem
		// would return the same coin.
		Game.instance.recycleItem(coin);
		Game.instance.recycleItem(coin);
		Assert.False(coin.gameObject.activeSelf);
		Assert.Same(coin, Game.instance.getItem("Coin"));
		Assert.True(coin.gameObject.activeSelf);
		Assert.NotSame(coin, Game.instance.getItem("Coin"));
	}

	[Fact]
	public void GuideZonesSetTheStepAndTheEndTurnsTheGuideOff()
	{
		Begin("Guide");
		Assert.True(PlayerData.showGuide);
		// By 20 frames the car is in the left guide zone, and by 70 frames it has reached the end
		// zone. There showGuide is cleared and stored as 0 under show_guide, whose read here
		// defaults to 1.
		Run("wait 20");
		Assert.Equal(GuideItem.GuideType.Left, GuideItem.curGuideType);
		Run("wait 50");
		Assert.Equal(GuideItem.GuideType.None, GuideItem.curGuideType);
		Assert.False(PlayerData.showGuide);
		Assert.Equal(0, PlayerPrefs.GetInt("show_guide", 1));
		Assert.InRange(Speed, Hero.velocity, Hero.velocity + 0.2f);
	}

	[Fact]
	public void TruckDropsCansThatTheCarMeetsAndDrivesAway()
	{
		// Seed 12 starts on Road3; the car keeps to the left lane, drives through plain cans and
		// into a burning one before the flag.
		EngineHost.SetSeed(12);
		Begin();
		Put(-Lane, H.trans.position.z);
		Scene road = Chain[0];
		Truck truck = Live<Truck>("Truck");
		List<Truck.State> states = new List<Truck.State> { truck.TruckState };
		HashSet<Can> hidden = new HashSet<Can>();
		bool reused = false, lanes = false, passed = false;
		Can crash = null;
		for (int i = 0; i < 200 && (crash == null || states.Last() != Truck.State.Wait); i++)
		{
			Run("wait 0");
			if (truck.TruckState != states.Last())
				states.Add(truck.TruckState);
			// Any sideways offset of the truck body means it is changing lanes.
			lanes |= truck.body.localPosition.x != 0;
			foreach (Can can in EngineHost.SceneObjects().Select(o => o.GetComponent<Can>()).Where(c => c != null))
			{
				Assert.StartsWith("BOSS/Can", can.name);
				if (!can.gameObject.activeSelf)
					hidden.Add(can);
				else
				{
					// A can seen inactive and later active again has been reused from a pool.
					reused |= hidden.Contains(can);
					// A lit Fire child makes a can deadly ("Boom"), while a plain can is
					// "Untagged".
					Assert.Equal(can.transform.Find("Fire").gameObject.activeSelf ? "Boom" : "Untagged", can.tag);
					// A can counts as met when it is in the car's left lane and within 2.5 units
					// of the car's z.
					bool inLane = can.transform.position.x == -Lane && Mathf.Abs(can.transform.position.z - H.trans.position.z) < 2.5f;
					passed |= inLane && can.tag == "Untagged" && !Hero.deading;
					if (inLane && Hero.deading && crash == null)
						crash = can;
				}
			}
		}
		Assert.Equal(new[] { Truck.State.Wait, Truck.State.Appear, Truck.State.DropCan }, states.Take(3));
		Assert.Contains(Truck.State.ChangeRoad, states);
		Assert.Equal(new[] { Truck.State.DriveAway, Truck.State.Wait }, states.Skip(states.Count - 2));
		Assert.True(lanes && reused && passed);
		Assert.Equal("Boom", crash.tag);
		Assert.Equal("GAME OVER", Label("Tital/GameOver"));
		// The car died before the flag, so the first segment is still live and the car's z lies
		// between 50 and 98.
		Assert.True(road.gameObject.activeSelf);
		Assert.InRange(H.trans.position.z, 50, 98);
		Assert.Equal(new Vector3(0, 0, 35), truck.transform.localPosition);
		// A lane change still under way neither brings it back nor keeps it off the middle lane.
		Run("wait 30");
		Assert.Equal(Truck.State.Wait, truck.TruckState);
		Assert.Equal(Vector3.zero, truck.body.localPosition);
		// The tool score is read after the truck has returned to Wait.
		Assert.Equal(5000, Hero.toolScore);
		// Recycling the segment takes the truck's cans with it.
		Game.instance.recycleScene(road);
		Assert.DoesNotContain(EngineHost.SceneObjects(), o => o.GetComponent<Can>() != null);
	}

	[Fact]
	public void GoblinFightsAsItsRoadComesThenTheRoadGoesOnIntoTheNextArea()
	{
		// A played run, every obstacle taken out of the car's way before each frame.
		Begin();
		List<string> road = new List<string>();
		List<Boss.State> fight = new List<Boss.State>();
		float fightFrom = 0, fightTo = 0, bossRoad = 0;
		while (H.trans.position.z < 2300)
		{
			// Hiding every obstacle and bomb outside the car's own hierarchy before each frame
			// keeps the car alive, so the run can reach z 2300.
			foreach (GameObject o in EngineHost.SceneObjects())
				if (o.activeInHierarchy && (o.tag == "OBS" || o.tag == "Boom") && o.transform.root != H.transform)
					o.SetActive(false);
			Run("wait 0");
			Assert.False(Hero.deading);
			if (road.Count == 0 || Chain[1].name != road.Last())
				road.Add(Chain[1].name);
			if (Chain[0].name == "BossRoad")
				bossRoad = Chain[0].transform.position.z;
			if (Boss.instance != null && (fight.Count == 0 || Boss.instance.state != fight.Last()))
			{
				fight.Add(Boss.instance.state);
				if (Boss.instance.state == Boss.State.Appear)
				{
					Assert.True(Hero.fightingBoss);
					fightFrom = H.trans.position.z;
				}
				if (Boss.instance.state == Boss.State.Skydive)
				{
					Assert.True(Game.goblinFighted && !Hero.fightingBoss);
					fightTo = H.trans.position.z;
				}
			}
		}
		// After any leading None states, the fight passes through every Boss state after the first
		// enum value, once each and in order.
		Assert.Equal(Enum.GetValues<Boss.State>().Skip(1), fight.SkipWhile(s => s == Boss.State.None));
		Assert.Equal(2, EngineHost.SceneObjects().Count(o => o.name == "Goblin_Boom_1(Clone)"));
		Assert.Equal(2, EngineHost.SceneObjects().Count(o => o.name == "Goblin_Boom_2(Clone)"));
		// The fight starts before the car reaches the goblin's road and ends on it.
		Assert.InRange(fightFrom, bossRoad - 100, bossRoad);
		Assert.InRange(fightTo, bossRoad, bossRoad + 98);
		int boss = road.IndexOf("BossRoad");
		Assert.Equal("BossExit", road[boss + 1]);
		// After BossExit only plain roads and the fork follow, and the level is 1.
		Assert.All(road.Skip(boss + 2), n => Assert.Contains(n, Scenes.Roads.Append(Scenes.Fork)));
		Assert.Equal(1, Game.instance.curLevel);
	}

	static int Coins(Scene road)
	{
		// Only active coins that are direct children of the segment are counted.
		return EngineHost.SceneObjects().Count(o => o.name == "Coin" && o.activeSelf && o.transform.parent == road.transform);
	}

	[Fact]
	public void ReusedSegmentsComeBackAsAtStart()
	{
		Begin("Road1");
		Scene road = Chain[0], boss = Seg("BossRoad"), guide = Seg("Guide");
		Run("wait 35");
		Transform barrier = road.transform.Find("Barrier");
		// The barrier, tool, flag, boss parts and guide zone are all put out of their starting
		// state before recycling. After recycling they are checked back one by one.
		barrier.localPosition = Vector3.one;
		Game.canGenerateTool = true;
		road.updateState();
		// With canGenerateTool set, updateState places one item at the segment's second tool
		// position.
		GameObject tool = EngineHost.SceneObjects().Single(o => o.activeSelf && o.transform.position == road.toolPos[1].position && o.GetComponent<Item>() != null);
		SceneFlag flag = road.transform.Find("Flag").GetComponent<SceneFlag>();
		Set(flag, "cycled", true);
		string[] parts = { "Bomb", "BombTrigger", "Lights" };
		Vector3[] at = parts.Select(p => boss.transform.Find(p).localPosition).ToArray();
		foreach (string p in parts)
		{
			boss.transform.Find(p).localPosition = Vector3.zero;
			boss.transform.Find(p).gameObject.SetActive(false);
		}
		GuideItem zone = guide.transform.Find("GuideLeft").GetComponent<GuideItem>();
		Set(zone, "hittedHero", true);
		GuideItem.curGuideType = GuideItem.GuideType.Left;
		// After 35 frames the car has taken this segment's coins.
		Assert.Equal(0, Coins(road));

		foreach (Scene s in new[] { road, boss, guide })
		{
			Game.instance.recycleScene(s);
			Assert.Same(s, Seg(s.name));
		}
		Assert.Equal(new Vector3(0, 0, 75), barrier.localPosition);
		Assert.False(tool.activeSelf);
		Assert.False((bool)Get(flag, "cycled"));
		for (int i = 0; i < parts.Length; i++)
		{
			Assert.True(boss.transform.Find(parts[i]).gameObject.activeSelf);
			Assert.Equal(at[i], boss.transform.Find(parts[i]).localPosition);
		}
		Assert.False((bool)Get(zone, "hittedHero"));
		Assert.Equal(GuideItem.GuideType.None, GuideItem.curGuideType);
		// With the car back at z 15, updateState lays the segment's 5 coins out again.
		Put(0, 15);
		road.updateState();
		Assert.Equal(5, Coins(road));
	}
}
