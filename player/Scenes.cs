// The host's part that Unity would do: it loads the scenes "Main" and "Game" and the prefabs under
// Resources from asset files. Here they are built in code, as blank placeholders holding only the objects,
// components, names, tags, layers and field values that the game's scripts look up. No game logic.
using System;
using UnityEngine;

public static class Scenes
{
	public const int Ground = 8, Obstacle = 9, IgnoreCollider = 10;
	public const float Lane = 2.67f, SegmentLength = 100;
	// Road segments, the same names in every area (City, Roof, Electric); each follows any other.
	public static readonly string[] Roads = { "Road1", "Road2", "Road3" };
	// Also in every area: a fork (a second, right-hand spline), the goblin boss's segment and the boss
	// road after it (the boss configs name both, no list does), and the tutorial segment, which no list
	// names (Hero.hideGuide drops the speed to its spline value).
	public const string Fork = "Fork", BossRoad = "BossRoad", BossExit = "BossExit", Guide = "Guide";
	static readonly string[] Areas = { "City", "Roof", "Electric" };

	public static void Register()
	{
		EngineHost.RegisterLayer("Ground", Ground);
		EngineHost.RegisterLayer("Obstacle", Obstacle);
		EngineHost.RegisterLayer("IgnoreCollider", IgnoreCollider);
		EngineHost.RegisterScene("Main", BuildMain);
		EngineHost.RegisterScene("Game", BuildGame);

		EngineHost.RegisterPrefab("AudioPlayer", () => Add<AudioPlayer>(Node("AudioPlayer"), a =>
		{
			a.musics = Clips(2);
			a.sounds = Clips(11);
		}).gameObject);
		for (int i = 0; i < GameConfig.SPIDERMAN_DESCRIPTION.GetLength(0); i++)
		{
			int id = i;
			EngineHost.RegisterPrefab("Hero/SpiderMan" + id, () => Car("SpiderMan" + id));
		}
		foreach (string area in Areas)
		{
			for (int i = 0; i < Roads.Length; i++)
			{
				int idx = i;
				EngineHost.RegisterPrefab("Scene/" + area + "/" + Roads[idx], () => Segment(idx));
			}
			EngineHost.RegisterPrefab("Scene/" + area + "/" + Fork, ForkSegment);
			EngineHost.RegisterPrefab("Scene/" + area + "/" + BossRoad, BossSegment);
			EngineHost.RegisterPrefab("Scene/" + area + "/" + BossExit, () =>
			{
				GameObject seg = Road(BossExit);
				Add<Scene>(seg, s => s.isBossScene = true);
				return seg;
			});
			EngineHost.RegisterPrefab("Scene/" + area + "/" + Guide, GuideSegment);
		}

		EngineHost.RegisterPrefab("Props/Coin", () =>
		{
			GameObject coin = ItemNode("Coin", null, Item.ItemType.Coin, false);
			Node("Double", coin);
			return coin;
		});
		EngineHost.RegisterPrefab("Props/DoubleCoins", () => ItemNode("DoubleCoins", null, Item.ItemType.DoubleCoin, true));
		EngineHost.RegisterPrefab("Props/Magnet", () => ItemNode("Magnet", null, Item.ItemType.Magnet, true));
		EngineHost.RegisterPrefab("Props/Shield", () => ItemNode("Shield", null, Item.ItemType.Shield, true));
		EngineHost.RegisterPrefab("Props/Speed", () => ItemNode("Speed", null, Item.ItemType.Speed, true));
		EngineHost.RegisterPrefab("Props/Spring", () => ItemNode("Spring", null, Item.ItemType.Spring, true));
		EngineHost.RegisterPrefab("Props/PoliceCar", () => Vehicle("PoliceCar", null, 0, 0, Item.ItemType.PoliceCar));
		EngineHost.RegisterPrefab("Props/Boss", () => ItemNode("Boss", null, Item.ItemType.Boss, false));
		EngineHost.RegisterPrefab("Props/Boom", () =>
		{
			GameObject boom = Box("Boom", null, Vector3.zero, new Vector3(1, 1, 1), false);
			boom.tag = "Boom";
			return boom;
		});
		EngineHost.RegisterPrefab("Props/ExplodeEffect", () => Node("ExplodeEffect"));
		for (int i = 1; i <= 2; i++)
		{
			string name = "Can" + i;
			EngineHost.RegisterPrefab("BOSS/" + name, () =>
			{
				GameObject can = Box(name, null, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1), false);
				can.layer = Obstacle;
				Node("Fire", can);
				can.AddComponent<Can>();
				return can;
			});
		}
		foreach (string path in new[] { GameConfig.BOMB_RED, GameConfig.BOMB_GREEN })
			EngineHost.RegisterPrefab(path, () =>
			{
				GameObject bomb = Box(path.Substring(5), null, Vector3.zero, new Vector3(1, 1, 1), false);
				bomb.tag = "Boom";
				bomb.AddComponent<Bomb>();
				return bomb;
			});
	}

	// ---- Main: the menu ----
	static void BuildMain()
	{
		GameObject root = UIRoot();
		GameObject main = Node("Main", root);
		GameObject top = Node("TopList", main);
		Label("CoinsNum", Node("Coins", top));
		Label("BestScore", Node("HiScore", top));
		GameObject panel = Node("panelList", main);
		foreach (string b in Words("MainPlayBtn MainCarBtn help rank rate MainSettingBtn MainCareerBtn MainShopBtn MainFreeCoinsBtn more"))
			Button(b, panel);
		Node("free", main);
		Add<Main>(main, m => m.panelList = panel.transform);

		GameObject dealer = Node("CarDealer", root);
		foreach (string l in Words("Name Speed Acc Gold Score Prop Price Rank State"))
			Label(l, dealer);
		foreach (string b in Words("Prev Next Buy Play Close"))
			Button(b, dealer);
		dealer.AddComponent<CarDealer>();
		dealer.SetActive(false);

		GameObject popup = Node("Popup", root);
		Node("Background", popup);
		foreach (string p in Words("Help Rank Rate Option Lock Shop"))
			Popup(p, popup, Notifications.SHOW_MAIN);
		popup.SetActive(false);
	}

	// ---- Game: a run ----
	static void BuildGame()
	{
		GameObject cam = Node("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraFoll>();

		Add<Game>(Node("Game"), g =>
		{
			g.startScenes = Roads;
			g.citySpecialScene = Special(true);
			g.roofSpecialScene = Special(false);
			g.elecSpecialScene = Special(true);
		});

		GameObject root = UIRoot();
		GameObject ui = Node("GameUI", root);
		GameObject tital = Node("Tital", ui);
		Label("Miss", tital, "NEAR MISS");
		Label("GameOver", tital, "GAME OVER");
		Label("TakeDown", tital, "TAKE DOWN");
		foreach (string bar in Words("Magnet Nitro Shield"))
		{
			GameObject slider = Node(bar, Node(bar + "Bar", ui));
			slider.AddComponent<UISlider>();
			slider.AddComponent<UISprite>();
		}
		Node("Progress", Node("EnergyBar", ui)).AddComponent<UISlider>();
		GameObject score = Node("ScoreBar", ui);
		Label("ScoreX", score, "x1");
		Label("ScoreNum", score, "00");
		Label("CoinNum", Node("CoinPanel", Node("CoinBar", ui)), "00");
		Label("Num", Button("MagNet", ui), "0");
		GameObject pauseNum = Node("PauseNum", ui);
		foreach (string n in Words("0 1 2"))
			Node(n, pauseNum).SetActive(false);
		pauseNum.SetActive(false);
		Node("Tip", ui).SetActive(false);
		Node("PropsTimebar", Node("FlyTimeList", ui)).AddComponent<UISprite>();
		Node("BloodBar", ui).AddComponent<UISprite>();
		foreach (string b in Words("Pause Blood LeftButton RightButton"))
			Button(b, ui);

		GameObject popup = Node("Popup", root);
		Node("Background", popup);
		Popup("Pause", popup, Notifications.RESUME_GAME);
		GameObject result = Node("ResultDlg", popup);
		foreach (string l in Words("Score Coins Best"))
			Label(l, result);
		foreach (string b in Words("Restart Close"))
			Button(b, result);
		ResultDlg dlg = result.AddComponent<ResultDlg>();
		result.SetActive(false);
		popup.SetActive(false);
		Add<GameUI>(ui, g => g.resultDlg = dlg);
	}

	// The boss segments come after 600 units of road, the area changes after 2000. Only areas whose
	// boss can be beaten have them: nothing sets Game.eManFighted, the roof's boss.
	static Game.SpecialScene Special(bool boss)
	{
		Game.SpecialScene.SceneConfig change = new Game.SpecialScene.SceneConfig { changeLevel = true, dis = 2000, names = new string[0] };
		return new Game.SpecialScene
		{
			config = !boss ? new[] { change } : new[]
			{
				new Game.SpecialScene.SceneConfig { isBoss = true, dis = 600, names = new[] { BossRoad, BossExit } },
				change,
			}
		};
	}

	// ---- prefabs ----
	// A car: Hero on a Rigidbody with a BoxCollider, and the child objects Hero.Awake finds.
	static GameObject Car(string name)
	{
		GameObject car = Node(name);
		car.AddComponent<Rigidbody>();
		Collider(car, new Vector3(0, 0.5f, 0), new Vector3(1.6f, 1, 3.6f), false);
		GameObject body = Node("Body", car);
		Node("DetectGround", body, 0, 0.1f, 0);
		Node("DetectOther", body, 0, 0.1f, 1.5f);
		Box("UpCollider", body, new Vector3(0, 1.2f, 0), new Vector3(1.2f, 0.4f, 2), true);
		foreach (string n in Words("Shadow Shield Gold Magnet Nitro Dust"))
			Node(n, body);
		Node("Cycle", body, 0, 0, -30);
		foreach (string n in Words("StonesLeft StonesRight"))
			Node(n, body).AddComponent<ParticleEmitter>();
		Node("Explode", car);
		car.AddComponent<Hero>();
		return car;
	}

	// A road segment along +z: spline, ground, flag at the end, tool spots, then per segment a coin
	// line, obstacles and pickups (segment 2 also has the boss truck).
	static GameObject Segment(int idx)
	{
		GameObject seg = Road(Roads[idx]);
		Transform[] tools = new Transform[3];
		for (int i = 0; i < 3; i++)
			tools[i] = Node("ToolPos" + i, seg, (i - 1) * Lane, 1, 40).transform;
		Coins(seg, idx == 2 ? -1 : 0, 20);
		switch (idx)
		{
			case 0:
				Vehicle("Barrier", seg, 0, 75, Item.ItemType.Obstacle);
				Pickup("Shield", seg, Item.ItemType.Shield, 1, 50);
				break;
			case 1:
				Vehicle("Barrier", seg, -Lane, 60, Item.ItemType.Obstacle);
				Add<Item>(Vehicle("Car", seg, Lane, 70, Item.ItemType.MovingCar), it =>
				{
					it.useDirectMove = true;
					it.directMoveSpeed = 3;
					it.startMoveDistance = 40;
				});
				Pickup("Magnet", seg, Item.ItemType.Magnet, 0, 45);
				break;
			case 2:
				Vehicle("Car", seg, 0, 80, Item.ItemType.MovingCar);
				Pickup("Speed", seg, Item.ItemType.Speed, 1, 50);
				GameObject truck = Node("Truck", seg, 0, 0, 35);
				Node("Body", truck);
				Add<Truck>(truck, t =>
				{
					t.activeDis = 15; t.activeSpeed = 10; t.driveAwaySpeed = 40; t.attackDis = 20;
					t.changeRoadTime = 1; t.canDis = 8; t.moveDis = 60; t.hideDis = 40;
				});
				break;
		}
		Add<Scene>(seg, s => s.toolPos = tools);
		return seg;
	}

	// A plain segment: spline, ground, the flag at the end and the follower lists (every road and
	// the fork).
	static GameObject Road(string name)
	{
		GameObject seg = Node(name);
		Path(seg);
		// Ground reaches a little past both ends so the car never drops between segments.
		Box("Collider", seg, new Vector3(0, -0.5f, SegmentLength / 2), new Vector3(4 * Lane, 1, SegmentLength + 10), false).layer = Ground;
		Box("Flag", seg, new Vector3(0, 1, SegmentLength - 2), new Vector3(4 * Lane, 4, 1), true).AddComponent<SceneFlag>();
		Add<Scene>(seg, s =>
		{
			string[] next = { Roads[0], Roads[1], Roads[2], Fork };
			s.within1200Scenes = s.within2400Scenes = s.within3600Scenes = s.above3600Scenes = next;
		});
		return seg;
	}

	static void Path(GameObject seg)
	{
		seg.AddComponent<Spline>();
		Node("Node0", seg).AddComponent<SplineNode>();
		Node("Node1", seg, 0, 0, SegmentLength).AddComponent<SplineNode>();
	}

	// A fork: a right-hand spline beside the road; the car's lane picks the follower.
	static GameObject ForkSegment()
	{
		GameObject seg = Road(Fork);
		Path(Node("Right", seg, Lane));
		// Two names each, so a pick that repeats the segment before can be drawn again.
		Add<Scene>(seg, s => { s.leftScenes = new[] { Roads[0], Roads[2] }; s.rightScenes = new[] { Roads[1], Roads[2] }; });
		return seg;
	}

	// The goblin fight's clip: the events Group forwards, in seconds from the segment coming into play
	// (then the car is about 100 units before it): it starts as the car comes up to the segment, before
	// the segment after it is chosen, and ends while the car is on it.
	static readonly string[] fight = Words("Appear AttackPrepare AttackLeft AttackLeftOver AttackRight AttackRightOver AttackDouble AttackDoubleOver AttackNear AttackFly AttackRetreat FlyPose Fly Hurt Skydive");
	static readonly float[] fightTimes = { 1.5f, 2, 2.3f, 2.6f, 3, 3.3f, 3.6f, 3.9f, 4.2f, 4.5f, 4.8f, 5.1f, 5.3f, 5.6f, 6 };

	// The goblin boss's segment: the boss model (its clip's events reach Boss through Group),
	// its bombs, a bomb trigger and the launcher lights.
	static GameObject BossSegment()
	{
		GameObject seg = Road(BossRoad);
		GameObject goblin = Node("Goblin", seg, 0, 3, 60);
		goblin.AddComponent<Boss>();
		GameObject group = Node("Group", goblin);
		group.AddComponent<Group>();
		AnimationClip clip = new AnimationClip { name = "Fight" };
		for (int i = 0; i < fight.Length; i++)
			clip.AddEvent(new AnimationEvent { time = fightTimes[i], functionName = fight[i] });
		Add<Animation>(group, a => a.clip = clip);
		Zone("Bomb", seg, -Lane, 50, false).AddComponent<Bomb>();
		Zone("BombTrigger", seg, 0, 40, true).AddComponent<BombTrigger>();
		Node("Lights", seg, 0, 4, 70).AddComponent<Lights>();
		Add<Scene>(seg, s => s.isBossScene = true);
		return seg;
	}

	// The tutorial: a step zone, then the zone that ends the guide.
	static GameObject GuideSegment()
	{
		GameObject seg = Road(Guide);
		Add<GuideItem>(Zone("GuideLeft", seg, 0, 30, true), g => g.guideType = GuideItem.GuideType.Left);
		Add<GuideItem>(Zone("GuideEnd", seg, 0, 60, true), g => g.guideType = GuideItem.GuideType.End);
		return seg;
	}

	// A box across the road (or a lane's width when not a trigger) at x, z of the segment.
	static GameObject Zone(string name, GameObject seg, float x, float z, bool trigger)
	{
		GameObject zone = Node(name, seg, x, 1, z);
		Collider(zone, Vector3.zero, trigger ? new Vector3(4 * Lane, 4, 1) : Vector3.one, trigger);
		return zone;
	}

	static void Coins(GameObject seg, int lane, float z)
	{
		Node("Generate", seg, lane * Lane, 1, z).AddComponent<GenerateObj>();
	}

	static void Pickup(string name, GameObject seg, Item.ItemType type, int lane, float z)
	{
		ItemNode(name, seg, type, true).transform.localPosition = new Vector3(lane * Lane, 0, z);
	}

	// An OBS-tagged Item on a Rigidbody with a "Die" collider at its back (the side the runner comes
	// from) and a "Bounce" collider along its body.
	static GameObject Vehicle(string name, GameObject parent, float x, float z, Item.ItemType type)
	{
		GameObject v = Node(name, parent, x, 0, z);
		v.tag = "OBS";
		v.layer = Obstacle;
		Add<Rigidbody>(v, r => r.useGravity = false);
		Box("Die", v, new Vector3(0, 0.75f, -1.7f), new Vector3(1.8f, 1.5f, 1), false).layer = Obstacle;
		Box("Bounce", v, new Vector3(0, 0.75f, 0.2f), new Vector3(2, 1.5f, 2.4f), false).layer = Obstacle;
		Add<Item>(v, it => it.type = type);
		return v;
	}

	// An Item with a spinning child "Model"; pickups get a trigger box.
	static GameObject ItemNode(string name, GameObject parent, Item.ItemType type, bool trigger)
	{
		GameObject go = Node(name, parent);
		GameObject model = Node("Model", go, 0, 1, 0);
		if (trigger)
			Collider(go, new Vector3(0, 1, 0), new Vector3(1.5f, 2, 1.5f), true);
		Add<Item>(go, it => { it.type = type; it.rotateObj = model.transform; });
		return go;
	}

	// ---- helpers ----
	static GameObject UIRoot()
	{
		GameObject root = Node("UIRoot");
		GameObject cam = Node("Camera", root);
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();
		return root;
	}

	static void Popup(string name, GameObject parent, int closeNotification)
	{
		GameObject p = Node(name, parent);
		Label("Title", p, name);
		Button("Close", p);
		Add<PopupDlg>(p, d => d.closeNotification = closeNotification);
		p.SetActive(false);
	}

	public static GameObject Node(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Button(string name, GameObject parent)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<BoxCollider>();
		return go;
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		return Add<UILabel>(Node(name, parent), l => l.text = text);
	}

	static GameObject Box(string name, GameObject parent, Vector3 center, Vector3 size, bool trigger)
	{
		GameObject go = Node(name, parent);
		Collider(go, center, size, trigger);
		return go;
	}

	static void Collider(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		Add<BoxCollider>(go, b => { b.center = center; b.size = size; b.isTrigger = trigger; });
	}

	static T Add<T>(GameObject go, Action<T> set) where T : Component
	{
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		set(c);
		return c;
	}

	static AudioClip[] Clips(int n)
	{
		AudioClip[] clips = new AudioClip[n];
		for (int i = 0; i < n; i++)
			clips[i] = new AudioClip();
		return clips;
	}

	static string[] Words(string s)
	{
		return s.Split(' ');
	}
}
