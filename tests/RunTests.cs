using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers of the run tests: a run on a chosen first segment, the car put somewhere, parts found.
/// </summary>
public abstract class RunPlay : Play
{
	protected const float Lane = Scenes.Lane;

	protected static Hero H { get { return Game.instance.hero; } }

	/// <summary>
	/// Into a run (on Road3, then the Fork, with the launch's seed); with a segment name, the run is
	/// restarted on that segment.
	/// </summary>
	protected static Hero Begin(string first = null)
	{
		StartRun();
		if (first != null)
			Again(first);
		return H;
	}

	protected static void Again(string first)
	{
		Game.instance.startScenes = new[] { first };
		Game.instance.restart();
		Run("wait 0");
	}

	/// <summary>
	/// The car put at x, z (y 50 lifts it over everything, so nothing is hit while time runs).
	/// </summary>
	protected static void Put(float x, float z, float y = 0.55f)
	{
		H.trans.position = new Vector3(x, y, z);
	}

	protected static T Live<T>(string name) where T : Component
	{
		return EngineHost.SceneObjects().Where(g => g.name == name && g.activeInHierarchy)
			.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	protected static bool Shown(string path)
	{
		return GameObject.Find("/UIRoot/GameUI/" + path) != null;
	}

	protected static float Bar(string name)
	{
		return GameObject.Find("/UIRoot/GameUI/" + name + "Bar/" + name).GetComponent<UISlider>().value;
	}

	protected static float Speed { get { return Hero._moveSpeed.z; } }

	protected static object Get(object o, string field)
	{
		return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}

	protected static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
	}
}

public class RunTests : RunPlay
{
	static void AtStart(float z)
	{
		GameObject[] road = EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.GetComponent<Scene>() != null).ToArray();
		Assert.Equal(2, road.Length);
		Assert.Contains(road[0].name, Scenes.Roads);
		Assert.Equal(Vector3.zero, road[0].transform.position);
		Assert.Equal(new Vector3(0, 0, Scenes.SegmentLength), road[1].transform.position);
		Assert.Single(EngineHost.SceneObjects(), g => g.GetComponent<Hero>() != null);
		Vector3 car = H.trans.position;
		Assert.Equal(new Vector3(0, 0.55f, 0), new Vector3(car.x, car.y, 0));
		Assert.InRange(car.z, 15, z);
		Assert.Equal("00", Label("ScoreNum"));
		Assert.Equal("00", Label("CoinNum"));
		AudioSource music = AudioPlayer.instance.GetComponent<AudioSource>();
		Assert.Same(AudioPlayer.instance.musics[1], music.clip);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void RunStartsAndRestarts()
	{
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try { StartRun(); }
		finally { Console.SetOut(stdout); }
		Assert.Contains("banner requested at Middle_Bottom", log.ToString());
		AtStart(18);
		Put(-Lane, 17);
		Run("wait 40");
		Assert.NotEqual("00", Label("ScoreNum"));
		Assert.NotEqual("00", Label("CoinNum"));
		// A run that went into another area starts again in the first, with its schedule ahead.
		Game g = Game.instance;
		g.curLevel = 2;
		Set(g, "totalSceneDis", 3000f);
		g.citySpecialScene.config[0].refreshed = true;
		g.restart();
		AtStart(15);
		Assert.Equal(0, g.curLevel);
		Assert.Equal(2 * Scenes.SegmentLength, Get(g, "totalSceneDis"));
		Assert.False(g.citySpecialScene.config[0].refreshed);
	}

	[Fact]
	public void CarDrivesSteersAndScores()
	{
		// Seed 1: nothing in the car's way while it steers.
		EngineHost.SetSeed(1);
		Hero h = Begin();
		// Two fixed steps fall in every sixth frame, each adding 0.01, until 30.
		Run("wait " + (5 - Time.frameCount % 6));
		float z = h.trans.position.z, speed = Speed;
		Run("wait 5");
		Assert.Equal(speed + 0.02f, Speed, 4);
		Assert.True(h.trans.position.z > z + speed * 0.19f);
		Hero._moveSpeed = new Vector3(0, 0, 30);
		Run("wait 5");
		Assert.Equal(30, Speed);
		Hero._moveSpeed = new Vector3(0, 0, 20);
		Run("down a", "wait 20");
		Assert.InRange(h.trans.position.x, Global.SIDEDIS[0] - 0.1f, Global.SIDEDIS[0]);
		Assert.True(Live<ParticleEmitter>("StonesLeft").emit);
		Run("up a", "wait 0");
		Assert.Null(Live<ParticleEmitter>("StonesLeft"));
		Run("press RightButton", "wait 40");
		Assert.InRange(h.trans.position.x, Global.SIDEDIS[1], Global.SIDEDIS[1] + 0.1f);
		Assert.NotNull(Live<ParticleEmitter>("StonesRight"));
		Run("release RightButton");
		Assert.Null(Live<ParticleEmitter>("StonesRight"));
		Vector3 cam = Find("Main Camera").transform.position;
		Assert.Equal(h.trans.position.x, cam.x, 3);
		Assert.Equal(h.trans.position.y + 1.1f, cam.y, 3);
		Assert.InRange(h.trans.position.z - cam.z, 3.8f, 3.8f + 30 * 0.02f);

		// The score: distance x 5 + coins x 4 + impacts x 500, not shown during a boss fight.
		Hero._moveSpeed = Vector3.zero;
		CameraFoll.moveDis = 100;
		GameUI.coin = 10;
		Hero.ImpactNum = 2;
		Run("wait 7");
		Assert.Equal("1,540", Label("ScoreNum"));
		Hero.fightingBoss = true;
		Hero.ImpactNum = 4;
		Run("wait 7");
		Assert.Equal("1,540", Label("ScoreNum"));
	}

	[Fact]
	public void CoinsArePulledCountedAndRecycled()
	{
		Begin("Road1");
		float pulse = 0;
		for (int i = 0; i < 36; i++)
		{
			Run("wait 0");
			pulse = Math.Max(pulse, Find("CoinPanel").transform.localScale.x);
		}
		Assert.Equal("05", Label("CoinNum"));
		Assert.Equal(1.1f, pulse, 3);
		Assert.Equal(1, Find("CoinPanel").transform.localScale.x);

		// Beside the line the coins are passed and recycled; a magnet pulls them in from there.
		Again("Road1");
		Put(Lane, 15);
		Run("wait 35");
		Assert.Equal("00", Label("CoinNum"));
		Assert.DoesNotContain(EngineHost.SceneObjects(), g => g.name == "Coin" && g.activeInHierarchy && g.transform.parent == H.curScene.transform);
		PlayerData.isDoubleReward = true;
		Again("Road1");
		GameUI.doMagNet();
		Put(Lane, 15);
		Run("wait 35");
		Assert.Equal("10", Label("CoinNum"));
	}

	[Fact]
	public void ToolPlacedAtTheCarsLaneEveryThirtySeconds()
	{
		Begin("Road1");
		Put(0, 15, 50);
		Hero.roadIdx = 1;
		Func<GameObject[]> tools = () => EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.transform.position.y == 1
			&& g.GetComponent<Item>() != null && H.curScene.toolNames.Contains(g.name)).ToArray();
		Run("wait 895");
		Assert.Empty(tools());
		Run("wait 5");
		Assert.Equal(new Vector3(Lane, 1, 140), Assert.Single(tools()).transform.position);
		Assert.False(Game.canGenerateTool);
	}

	/// <summary>
	/// The car takes the pickup at lane x, z of the first segment, then is lifted clear of the road.
	/// </summary>
	static void Pick(string road, float x, float z)
	{
		Again(road);
		Put(x, z - 3);
		Run("wait 1");
		Put(x, z, 50);
	}

	[Fact]
	public void PickupsRunFiveSecondsOnTheHud()
	{
		Begin();
		Pick("Road2", 0, 45);
		Assert.True(GameUI.isMagNet());
		Assert.True(H.body.Find("Magnet").gameObject.activeSelf);
		Run("wait 73");
		Assert.Equal(0.5f, Bar("Magnet"), 0.05f);
		Run("wait 80");
		Assert.False(Shown("MagnetBar"));
		Assert.False(GameUI.isMagNet());
		Run("wait 21");
		Assert.False(H.body.Find("Magnet").gameObject.activeSelf);

		Pick("Road1", Lane, 50);
		Assert.True(H.body.Find("Shield").gameObject.activeSelf);
		Assert.True((bool)Get(H, "shieldStarted"));
		Run("wait 73");
		Assert.Equal(0.5f, Bar("Shield"), 0.05f);
		Run("wait 80");
		Assert.False(Shown("ShieldBar"));
		Assert.False((bool)Get(H, "shieldStarted"));
		Assert.False(H.body.Find("Shield").gameObject.activeSelf);

		// A spring doubles the speed for 0.5 s.
		float speed = Speed;
		Game.instance.getItem("Spring").transform.position = H.trans.position + Vector3.forward;
		Run("wait 0");
		Assert.Equal(2 * speed, Speed, 0.05f);
		Run("wait 15");
		Assert.Equal(speed, Speed, 0.05f);

		// Nitro: 40 for 5 s, then the speed from before.
		Pick("Road3", Lane, 50);
		Assert.Equal(40, Speed);
		Assert.True(Shown("NitroBar"));
		Run("wait 153");
		Assert.False(Shown("NitroBar"));
		Assert.Equal(speed, Speed, 0.05f);
	}

	[Fact]
	public void NitroTakenAgainReturnsToTheSpeedBeforeTheFirst()
	{
		Begin();
		float speed = Speed;
		Pick("Road3", Lane, 50);
		Run("wait 30");
		Game.instance.getItem("Speed").transform.position = H.trans.position + Vector3.forward;
		Run("wait 0");
		Assert.Equal(40, Speed);
		Run("wait 153");
		Assert.False(Shown("NitroBar"));
		Assert.Equal(speed, Speed, 0.05f);
		// Once the camera is back the speed creeps up again.
		Run("wait 90");
		Assert.True(Speed > speed + 0.1f);
	}

	static void Saved()
	{
		Assert.Equal("GAME OVER", Label("GameOver"));
		Assert.Equal(0.4f, Time.timeScale);
		Assert.Equal(GameUI.coin, PlayerPrefs.GetInt("game_gold"));
		Assert.Equal(GameUI.score, PlayerPrefs.GetInt("best_score"));
		Run("wait 75");
		Assert.Equal(Label("ScoreNum"), Label("ResultDlg/Score"));
		Assert.Equal("05", Label("ResultDlg/Coins"));
	}

	[Fact]
	public void DieAtABarrierEndsTheRun()
	{
		Begin("Road1");
		Run("wait 84");
		Saved();
		Assert.Equal(71, H.trans.position.z, 0.5f);
	}

	[Fact]
	public void BoomEndsTheRunLikeDie()
	{
		Begin("Road1");
		Run("wait 35");
		GameObject boom = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Props/Boom"));
		boom.transform.position = H.trans.position + new Vector3(0, 0.5f, 2.5f);
		Run("wait 0");
		Saved();
		Run("wait 40");
		Assert.True(H.transform.Find("Explode").gameObject.activeSelf);
		Assert.Equal(1, Time.timeScale);
		// One slow motion resume, not a new one every step while the car lies there.
		Type engine = typeof(EngineHost).Assembly.GetType("UnityEngine.Engine");
		Assert.DoesNotContain(((System.Collections.IEnumerable)PrivateField.Get(engine, "coroutines")).Cast<object>(), c => PrivateField.Get(c, "owner") == H);
	}

	[Fact]
	public void SideShieldAndNitroCrashes()
	{
		// A car struck on its side: an impact, the takedown banner and energy, gone after 2 s.
		Begin("Road3");
		Item car = Live<Item>("Car");
		Put(car.transform.position.x + 1.75f, car.transform.position.z);
		Run("wait 0");
		Assert.Equal(1, Hero.ImpactNum);
		Assert.Equal("TAKE DOWN", Label("TakeDown"));
		Assert.Equal(0.05f, GameObject.Find("/UIRoot/GameUI/EnergyBar/Progress").GetComponent<UISlider>().value, 3);
		Assert.False(Hero.deading);
		Put(0, 85, 50);
		Run("wait 61");
		Assert.True(car == null);
		Assert.NotNull(Find("ExplodeEffect(Clone)"));
		Assert.Null(Label("TakeDown"));

		// With a shield the barrier's back throws it, the shield ends and the car goes on.
		Pick("Road1", Lane, 50);
		Put(0, 70);
		Run("wait 2");
		GameObject barrier = Live<Item>("Barrier").gameObject;
		Assert.Equal(new Vector3(0, 4, 8), barrier.rigidbody.velocity);
		Assert.True(barrier.transform.Find("Die").GetComponent<BoxCollider>().isTrigger);
		Assert.False(Shown("ShieldBar"));
		Assert.False(Hero.deading);

		// Under nitro the barrier is knocked ahead.
		Again("Road1");
		H.UseNitro(true);
		Put(0, 70);
		Run("wait 2");
		Assert.InRange(Live<Item>("Barrier").transform.position.z, 80, 100);
		Assert.False(Hero.deading);
	}

	[Fact]
	public void PoliceEveryThirdImpactBossPlaneEveryFifth()
	{
		Begin();
		Put(0, 20, 50);
		Hero.ImpactNum = 3;
		Game.instance.addPoliceCar = true;
		Run("wait 0");
		Assert.Null(Live<Item>("PoliceCar"));
		Game.instance.addPoliceCar = false;
		Run("wait 0");
		Item police = Live<Item>("PoliceCar");
		Assert.Equal(H.trans.position.x + 4, police.transform.position.x);
		Run("wait 0");
		Assert.Single(Game.instance.policeCar);
		Assert.Null(Live<Item>("Boss"));

		Hero.ImpactNum = 5;
		Run("wait 0");
		Item boss = Live<Item>("Boss");
		Assert.Equal(H.trans.position.y + 5, boss.transform.position.y, 0.01f);
		Run("wait " + (599 - Time.frameCount % 600));
		GameObject bomb = Find("Boom(Clone)");
		float y = bomb.transform.position.y;
		Run("wait 0");
		Assert.True(bomb.transform.position.y < y);
	}

	[Fact]
	public void LaneChangesWithHysteresis()
	{
		Hero h = Begin();
		float[] x = { 1.7f, 1.8f, 0.6f, 0.6f, 0.4f, -1.7f, -1.8f, -0.6f, -0.6f, -0.4f };
		int[] lane = { 0, 1, 1, 1, 0, 0, -1, -1, -1, 0 };
		for (int i = 0; i < x.Length; i++)
		{
			h.body.localPosition = new Vector3(x[i], 0, 0);
			h.checkSide();
			Assert.Equal(lane[i], Hero.roadIdx);
		}
	}
}
