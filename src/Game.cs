/*
 * Runs an endless track made of pooled segment prefabs. It keeps two consecutive segments in
 * curScenes, each starting where the previous spline ends. Awake stores the singleton and camera
 * references. Start then calls init, which clears old segments, resets the run flags, builds the
 * starting chain and spawns the hero, before handing the hero the first segment. Each
 * createNextScene call recycles the given segment, shifts the array and attaches a new segment
 * after the remaining one. The new segment is chosen by fork side, the area's special schedule or
 * the distance band. FixedUpdate drives the camera shake, the tool timer, segment updates, and
 * police or boss spawning from the crash count.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Schedule of special segments for one area. createNextScene reads it only when the upcoming
	/// segment has no fork, and an entry's refreshed flag keeps it from firing again until
	/// resetSpecialScenes clears it.
	/// </summary>
	[Serializable]
	public class SpecialScene
	{
		[Serializable]
		public class SceneConfig
		{
			public bool isBoss;
			public bool changeLevel;
			/// <summary>
			/// Trigger distance, compared with totalSceneDis plus a 20-unit lookahead. With dis
			/// 500, a total of 485 fires (505 &gt; 500) but 480 does not.
			/// </summary>
			public float dis;
			/// <summary>
			/// For boss entries this is an ordered chain: the first name fires on trigger, then
			/// each later name follows the one before it. For other entries one name is drawn at
			/// random.
			/// </summary>
			public string[] names;
			[HideInInspector]
			public bool refreshed = false;
		}
		
		public SceneConfig[] config;
	}
	
	public static Game instance = null;
	
	[HideInInspector]
	public Hero hero;
	public string[] levelPath = new string[]{"City","Roof","Electric"};
	public string[] startScenes = new string[]{  };
	public float camDis = 2;
	public float camHeight = 1;
	[HideInInspector]
	private static Camera mainCam;
	public static float camFar;
	public static Transform mainCamTrans;
	public float startSpeed = 0.5f;
	public SpecialScene citySpecialScene;
	public SpecialScene roofSpecialScene;
	public SpecialScene elecSpecialScene;
	
	private float totalSceneDis = 0;
	public int curLevel = 0;
	/// <summary>
	/// Two slots chained through nextScene. Slot 0 is the segment the hero is initialised on, and
	/// slot 1 is attached at its end.
	/// </summary>
	private Scene[] curScenes = new Scene[2];
	/// <summary>
	/// Prefabs loaded once per segment name and reused. Instances are pooled under the same name,
	/// which getScene writes into scene.name.
	/// </summary>
	private Dictionary<string, Scene> scenePrefabs = new Dictionary<string, Scene>();
	private Dictionary<string, List<Scene>> scenePool = new Dictionary<string, List<Scene>>();
	private Dictionary<string, Item> itemPrefabs = new Dictionary<string, Item>();
	private Dictionary<string, List<Item>> itemPool = new Dictionary<string, List<Item>>();
		
	/// <summary>
	/// Scratch list of unfired non-boss entries, cleared and refilled on each createNextScene pass.
	/// </summary>
	private List<SpecialScene.SceneConfig>  unRefreshSpecial = new List<SpecialScene.SceneConfig>();
		
	private int heroIdx;	
	private int originNodeCount;
	
	private bool reviveSkillUsed = false;
	
	/// <summary>
	/// 是否准备好
	/// </summary>
	public static bool isReady = false;
	/// <summary>
	/// 哥布林是否挑战过
	/// </summary>
	public static bool goblinFighted = false;
	public static bool eManFighted = false;
	
	private bool rewardChanging = false;
	
	/// <summary>
	/// 是否在播放动画
	/// </summary>
	public static bool isPlayingCG = false;
	
	/// <summary>
	/// 金币/钻石及补给奖励点
	/// </summary>
	public Transform[] coinRewardTrans;

	private bool camShaking=false;
	private Vector2 shakePos;
	private float camShakeTime;
	private Transform realCamTrans;

	/// <summary>
	/// Multiplier for the 5000-unit distance step that triggers gc in createNextScene.
	/// </summary>
	private int gcTimes = 1;
	public bool sceneTest;

	public bool addPoliceCar;
	public bool addBoss;
	
	void Awake()
	{	
		PlayerData.Init();
		Application.targetFrameRate = 30;
		instance = this;
		mainCam = Camera.main;
		realCamTrans = mainCam.transform;
		mainCamTrans = realCamTrans;
		camFar = mainCam.farClipPlane;
		isReady = false;		
		enabled = true;		
		Application.runInBackground = false;
	}
	
	void Start()
	{	
		Application.targetFrameRate = 30;
		IceTimer.Start(2, 1, null, delegate () {}, true);
		init();
		hero.init(curScenes[0]);
	}
	
	private float generateToolTime=0f;
	public static bool canGenerateTool = false;
	
	void FixedUpdate()
	{	
		float dt = Time.fixedDeltaTime;
		// Each step moves the camera's local x and y to a random point within ±shakePos. After
		// more than 0.2 s of accumulated time it resets to rest.
		if(camShaking)
		{
			Vector3 pos = realCamTrans.localPosition;
			pos.x = UnityEngine.Random.Range(-shakePos.x, shakePos.x);
			pos.y = UnityEngine.Random.Range(-shakePos.y, shakePos.y);
			realCamTrans.localPosition = pos;
			if(camShakeTime > 0.2f)
			{
				stopShakeCam();
			}
			else 
			{
				camShakeTime += Time.fixedDeltaTime;
			}
		}
		
		// The tool flag turns on after just over 30 s without it and stays on until it is set
		// false again.
		if(!canGenerateTool)
		{
			generateToolTime += Time.fixedDeltaTime;
			if(generateToolTime>30f)
			{
				generateToolTime = 0;
				canGenerateTool = true;
			}
		}
		
		for(int i=curScenes.Length-1; i>=0; --i)
		{
			curScenes[i].updateState();			
		}		
	
		// Fires when the crash count is a positive multiple of the step and the flag is false. The
		// flag then blocks repeats at the same count until it is set false again.
		if(Hero.ImpactNum%GameConfig.ADDPOLICENUM==0&&addPoliceCar==false&&Hero.ImpactNum>0)
		{
			AddPolice();
			addPoliceCar = true;
		}
		if (policeCar.Count > 0)
		{
			for (int i = policeCar.Count -1; i>=0; --i)
			{
				policeCar[i].updateState();
			}
		}
		if(Hero.ImpactNum%GameConfig.ADDBOSSNUM==0 && addBoss==false&&Hero.ImpactNum>0)
		{
			AddBoss();
			addBoss = true;
		}
		if (bossPlane.Count > 0 )
		{
			for (int i=bossPlane.Count -1;i>=0;--i)
			{
				bossPlane[i].updateState();
			}
		}
		
	}
	
	/// <summary>
	/// Order matters here. Old segments are destroyed first, flags and the area are reset, special
	/// configs are cleared before initScenes consumes them, and the hero is spawned last.
	/// </summary>
	private void init()
	{		
		if(hero!=null)
			Destroy(hero.gameObject);
		
		// The first non-null slot triggers a release that nulls every slot, so the release runs at
		// most once.
		for(int i=curScenes.Length-1; i>=0; --i)
		{
			if(curScenes[i] != null)
			{
				releaseScenes(true);
			}
		}
		
		isReady = false;
		reviveSkillUsed = false;
		goblinFighted = false;
		eManFighted = false;
		rewardChanging = false;
		generateToolTime = 0f;
		canGenerateTool = false;
		// A new run starts in the first area with its whole schedule ahead.
		curLevel = 0;
		totalSceneDis = 0;
		resetSpecialScenes();
		initScenes();
		gcTimes = 1;
		initHero();		
	}		
	
	private void initScenes()
	{
		// When called from init the slots are already null here; otherwise area 0 recycles live
		// segments, and other areas destroy them.
		if(curLevel == 0)
		{
			for(int i=curScenes.Length-1; i>=0; --i)
			{
				if(curScenes[i] != null)
				{
					recycleScene(curScenes[i]);
					curScenes[i] = null;
				}
			}		
		}
		else 
		{
			releaseScenes(true);
		}
				
		// Expects startScenes to hold at least one name. The first segment sits at the world
		// origin with no rotation.
		Scene scene = curScenes[0] = getScene(startScenes[UnityEngine.Random.Range(0, startScenes.Length)]);
		Transform trans = scene.transform;
		trans.position = Vector3.zero;
		trans.eulerAngles = Vector3.zero;
		
		for(int i=1; i<curScenes.Length; ++i)
		{
			if(scene == null)
				break;
			trans = getScene(scene.within1200Scenes[UnityEngine.Random.Range(0, scene.within1200Scenes.Length)]).transform;
			// Each following segment starts at the last node of the previous spline and takes that
			// spline's end orientation, so the track joins seamlessly.
			trans.position = scene.spline.splineNodesArray[scene.spline.splineNodesArray.Count -1].transform.position;
			trans.rotation = scene.spline.GetOrientationOnSpline(1);
			scene.nextScene = trans.GetComponent<Scene>();
			scene = scene.nextScene;
			curScenes[i] = scene;
		}
	}
	
	private void initHero()
	{
		heroIdx = CarDealer.carId;
		hero = (Hero)Instantiate(Resources.Load<Hero>("Hero/SpiderMan" + heroIdx));
		hero.gameObject.SetActive(true);
		hero.name = "SpiderMan" + heroIdx;
	}
	
	/// <summary>
	/// Takes the most recently pooled instance if one exists. Otherwise it instantiates from the
	/// cached prefab, loading the prefab from the current area's folder only the first time a name
	/// is seen.
	/// </summary>
	private Scene getScene(string sceneName)
	{		
		Scene scene = null;
		List<Scene> list = null;
		bool pooled = false;
		
		if(scenePool.ContainsKey(sceneName))
		{
			list = scenePool[sceneName];
			if(list.Count > 0)
			{
				scene = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);				
				pooled = true;
			}
		}		
		
		if(!pooled)
		{
			if(!scenePrefabs.ContainsKey(sceneName))
			{			
				scene = Resources.Load<Scene>("Scene/" + levelPath[curLevel] + "/" + sceneName);
				scenePrefabs.Add(sceneName, scene);
			}
			
			scene = (Scene)Instantiate(scenePrefabs[sceneName]);		
			scene.name = sceneName;
		}
		
		scene.gameObject.SetActive(true);
		// Every fetched segment advances the run distance by its spline length, including those in
		// the starting chain.
		totalSceneDis += scene.spline.Length;					
		scene.reset();
		return scene;
	}
	
	/// <summary>
	/// 模块轮换
	/// </summary>
	public void createNextScene(Scene scene)
	{	
		// A segment with nothing after it cannot have a successor chosen.
		if(scene.nextScene == null)
			return ;

		string nextSceneName = null;
		bool nextChangeLevel = false;
		
		// If the upcoming segment forks, the hero's lane picks between its right and left
		// successor lists, and the special schedule is skipped for that pass.
		if(scene.nextScene.rightSpline!=null)
		{
			if(Hero.roadIdx == 1)
			{
				nextSceneName = scene.nextScene.rightScenes[UnityEngine.Random.Range(0, scene.nextScene.rightScenes.Length)];
			}
			else 
			{
				nextSceneName = scene.nextScene.leftScenes[UnityEngine.Random.Range(0, scene.nextScene.leftScenes.Length)];
			}
		}
		else
		{		
			unRefreshSpecial.Clear();
			
			string specialSceneName = null;	
			SpecialScene special = null;
			SpecialScene.SceneConfig sceneConfig = null;
			
			// curLevel must stay in 0–2 here. changeLevel keeps it in that range.
			if(curLevel == 0)
				special = citySpecialScene;
			else if(curLevel == 1)
				special = roofSpecialScene;
			else if(curLevel == 2)
				special = elecSpecialScene;
			
			
			// Scanning runs from the last config down. A boss entry that picks or continues stops
			// the scan, so lower entries are not collected on that pass.
			for(int i=special.config.Length-1; i>=0; --i)
			{
				sceneConfig = special.config[i];		
						
				if(sceneConfig.isBoss)
				{					
					if(sceneConfig.refreshed)
					{
						// While a boss fight runs, or the area's boss is still unbeaten, the chain
						// advances to the name after the upcoming segment. A name missing from the
						// chain gives index -1 and restarts at names[0]; the last name yields no
						// pick, and the distance band is used instead.
						if(Hero.fightingBoss || (curLevel == 0 && !goblinFighted) || (curLevel == 1 && !eManFighted))
						{
							int idx = getElementIdx(sceneConfig.names, scene.nextScene.name);
							if(idx+1 >= 0 && idx+1<sceneConfig.names.Length)
							{
								specialSceneName = sceneConfig.names[idx + 1];
							}
							
							break;
						}
					}
					else 
					{						
						if(totalSceneDis + 20 > sceneConfig.dis)	
						{
							sceneConfig.refreshed = true;
							specialSceneName = sceneConfig.names[0];		
							break;
						}
					}
				}
				else 
				{
					// Non-boss entries that have not fired yet are gathered so that only the
					// nearest one is tested.
					if(!sceneConfig.refreshed)
					{
						unRefreshSpecial.Add(sceneConfig);
					}
				}			
			}
			
			// A changeLevel entry supplies no name. The band pick still runs, and the area
			// switches only after the new segment is placed.
			if(unRefreshSpecial.Count > 0)
			{
				sceneConfig = getMinSpecial();
				
				if(totalSceneDis + 20 > sceneConfig.dis)
				{
					sceneConfig.refreshed = true;
					
					if(sceneConfig.changeLevel)
					{						
						nextChangeLevel = true;
					}
					else 
					{
						specialSceneName = sceneConfig.names[UnityEngine.Random.Range(0, sceneConfig.names.Length)];
					}
				}
			}
			
			// Distance bands choose the successor list. For example, a total of 1500 falls below
			// 2380 and uses within2400Scenes.
			if(specialSceneName != null)
			{
				nextSceneName = specialSceneName;
			}
			else if(totalSceneDis < 1180)
			{				
				nextSceneName = scene.nextScene.within1200Scenes[UnityEngine.Random.Range(0, scene.nextScene.within1200Scenes.Length)];
			}			
			else if(totalSceneDis < 2380)
			{
				nextSceneName = scene.nextScene.within2400Scenes[UnityEngine.Random.Range(0, scene.nextScene.within2400Scenes.Length)];
			}
			else if(totalSceneDis < 3580)
			{
				nextSceneName = scene.nextScene.within3600Scenes[UnityEngine.Random.Range(0, scene.nextScene.within3600Scenes.Length)];
			}
			else 
			{
				nextSceneName = scene.nextScene.above3600Scenes[UnityEngine.Random.Range(0, scene.nextScene.above3600Scenes.Length)];
			}
		}			
		
		if(nextSceneName == null)
		{
			return ;
		}
			
		// A pick that matches the current segment's name is thrown away and the choice is made
		// again, so the same prefab never runs twice in a row; this recursion ends only once a
		// different name is drawn. A level change this pick came with still happens.
		if(nextSceneName.Equals(scene.name))
		{
			createNextScene(scene);
			if(nextChangeLevel)
				changeLevel();
			return ;
		}
			
		recycleScene(scene);	
		Scene curScene = getScene(nextSceneName);
		
		// Boss segments are taken back out of the distance total, so they do not move the schedule
		// forward.
		if(curScene.isBossScene)
		{
			totalSceneDis -= curScene.spline.Length;
		}
		
		// With two slots, this copies slot 1 into slot 0. The new segment then fills slot 1 behind
		// it.
		int curSceneCount = curScenes.Length;
		for(int i=0; i<curSceneCount; ++i)
		{
			if(i+1 < curSceneCount)
				curScenes[i] = curScenes[i+1];
		}		
		
		scene = curScenes[curSceneCount - 1 - 1];
		
		// The new segment attaches to the end of the spline the hero takes. That is the right
		// branch when the remaining segment forks and roadIdx is 1, and the main spline otherwise.
		if(scene.rightSpline!=null)
		{
			if(Hero.roadIdx == 1)
			{				
				curScene.transform.rotation = scene.rightSpline.GetOrientationOnSpline(1);
				curScene.transform.position = scene.rightSpline.splineNodesArray[scene.rightSpline.splineNodesArray.Count -1].transform.position;
			}
			else
			{	
				curScene.transform.rotation = scene.spline.GetOrientationOnSpline(1);
				curScene.transform.position = scene.spline.splineNodesArray[scene.spline.splineNodesArray.Count -1].transform.position;
			}
		}
		else
		{	
			curScene.transform.rotation = scene.spline.GetOrientationOnSpline(1);
			curScene.transform.position = scene.spline.splineNodesArray[scene.spline.splineNodesArray.Count -1].transform.position;
		}
		
		curScenes[curSceneCount - 1 - 1].nextScene = curScene;
		curScenes[curSceneCount - 1] = curScene;
		curScene.nextScene = null;
				
		if(nextChangeLevel)
		{
			changeLevel();
		}
		
		// Collection is skipped during boss fights and runs once each time the distance passes
		// another multiple of 5000.
		if(!Hero.fightingBoss && totalSceneDis > gcTimes*5000)
		{
			++gcTimes;
			gc();
		}		
	}
		
	public void heroHitObstacle(int lossLife)
	{
		if(Hero.isDead || Hero.deading)
			return ;	
	}		
	
	
	/// <summary>
	/// Uses the same pop-or-instantiate pattern as getScene, with prefabs loaded from the Props
	/// folder, and resets the item before returning it.
	/// </summary>
	public Item getItem(string prefabName)
	{		
		Item item = null;
		List<Item> list = null;
		bool pooled = false;
		
		if(itemPool.ContainsKey(prefabName))
		{
			list = itemPool[prefabName];
			if(list.Count>0)
			{
				item = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);				
				pooled = true;
			}
		}
		
		if(!pooled)
		{
			if(!itemPrefabs.ContainsKey(prefabName))
			{
				itemPrefabs.Add(prefabName, Resources.Load<Item>("Props/" + prefabName));
			}
			
			item = (Item)Instantiate(itemPrefabs[prefabName]);
		}
		
		item.name = prefabName;
		item.gameObject.SetActive(true);
		item.reset();	
		return item;
	}
	
	/// <summary>
	/// The Contains check keeps an item from being pooled twice. A pooled item is detached from its
	/// parent and hidden.
	/// </summary>
	public void recycleItem(Item item)
	{
		List<Item> list = null;
		if(itemPool.ContainsKey(item.name))
		{
			list = itemPool[item.name];
		}
		else 
		{
			list = new List<Item>();
			itemPool.Add(item.name, list);
		}
		
		if(!list.Contains(item))
		{
			list.Add(item);				
			item.transform.parent = null;
			item.gameObject.SetActive(false);
		}
	}

	public List<Item> policeCar = new List<Item>();

	/// <summary>
	/// Keeps at most one police car. It reuses the existing one, places it 4 units to the side
	/// opposite the hero's x, and restarts its move timer.
	/// </summary>
	public void AddPolice()
	{
		if (policeCar.Count < 1)
		{
			Item item = Game.instance.getItem("PoliceCar");
			if(!policeCar.Contains(item))
			{
				policeCar.Add(item);
			}
		}

		if (policeCar.Count > 0 ) 
		{
			for (int i = policeCar.Count -1; i>=0; --i)
			{
				Transform itemTrans = policeCar[i].transform;
				if (Game.instance.hero.transform.position.x > 0f)
				{
					itemTrans.position = (Game.instance.hero.transform.position + new Vector3(-4,0,0));
				}
				else
				{
					itemTrans.position = (Game.instance.hero.transform.position + new Vector3(4,0,0));
				}
				policeCar[i].movedTime = 0 ;

			}
		}
	}
	private List<Item> bossPlane = new List<Item>();
	/// <summary>
	/// Like AddPolice, but places the boss 5 units above the hero. An x of exactly 0 counts as the
	/// positive side here.
	/// </summary>
	public void AddBoss()
	{
		if(bossPlane.Count<1)
		{
			Item item = Game.instance.getItem("Boss");
			if(!bossPlane.Contains(item))
			{
				bossPlane.Add(item);
			}
		}    
		if (bossPlane.Count > 0 ) 
		{
			for (int i = bossPlane.Count -1; i>=0; --i)
			{
				Transform itemTrans = bossPlane[i].transform;
				if (Game.instance.hero.transform.position.x >= 0)
				{
					itemTrans.position = (Game.instance.hero.transform.position + new Vector3(-4,5,0));
				}
				else
				{
					itemTrans.position = (Game.instance.hero.transform.position + new Vector3(4,5,0));
				}
				bossPlane[i].movedTime = 0 ;
				
			}
		}
	}

	
	/// <summary>
	/// Maps v into a range using a Unity wrap mode. With start 2, end 5 and v 7: Loop gives
	/// Repeat(7,3)+2 = 3, PingPong gives 1+2 = 3, and Clamp gives 5. Any other mode returns v
	/// unchanged.
	/// </summary>
	public static float WrapValue(float v, float start, float end, WrapMode wMode)
	{		
		switch(wMode)
		{
		case WrapMode.Once:					
		case WrapMode.ClampForever:	
			return Mathf.Clamp(v, start, end);			
		case WrapMode.Default:
		case WrapMode.Loop:
			return Mathf.Repeat(v, end-start) + start;		
		case WrapMode.PingPong:				
			return Mathf.PingPong(v, end-start) + start;
		}
		
		return v;
	}	
	
	/// <summary>
	/// Destroys the hero and segments, resets the run's score, coin and time scale, reinitialises
	/// the UI, then follows the same path as Start.
	/// </summary>
	public void restart()
	{		
		Dispose();
		GameUI.coin = 0;
		GameUI.score = 0;
		Time.timeScale = 1f;
		GameUI._instance.init(false);
		init();
		hero.init(curScenes[0]);
	}
	
	private void Dispose()
	{
		if(hero!=null)
			DestroyObject(hero.gameObject);
		
		for(int i=curScenes.Length-1; i>=0; --i)
		{
			if(curScenes[i] != null)
			{
				releaseScenes(true);
			}
		}
	}
		
	/// <summary>
	/// The pool key is the instance name. The Contains check stops a second recycle from re-running
	/// coin and truck cleanup.
	/// </summary>
	public void recycleScene(Scene scene)
	{			
		List<Scene> list = null;
		string prefabName = scene.name;
		
		if(scenePool.ContainsKey(prefabName))
		{
			list = scenePool[prefabName];
		}
		else 
		{
			list = new List<Scene>();
			scenePool.Add(prefabName, list);
		}
		
		if(!list.Contains(scene))
		{
			list.Add(scene);		
			scene.recycleCoins();
			if(scene.truck != null)
				scene.truck.Destroy();
			scene.gameObject.SetActive(false);
		}
	}	
		
	private void changeLevel()
	{		
		// Areas cycle 0, 1, 2 and back to 0; distance, boss flags and special configs reset so each
		// area's schedule starts over.
		++curLevel;
		if(curLevel >= 3)
		{
			curLevel = 0;
		}
		
		totalSceneDis = 0;
		goblinFighted = false;
		eManFighted = false;
		resetSpecialScenes();
	}
	
	/// <summary>
	/// Clears refreshed on all three areas' configs, not only the current one.
	/// </summary>
	private void resetSpecialScenes()
	{
		foreach(SpecialScene special in new SpecialScene[]{citySpecialScene, roofSpecialScene, elecSpecialScene})
		{
			for(int i=special.config.Length-1; i>=0; --i)
			{
				special.config[i].refreshed = false;
			}
		}
	}
		
	/// <summary>
	/// Destroys every pooled segment and drops its pool key and cached prefab. allScene also
	/// destroys the live segments and nulls their slots. A prefab is reloaded from the current
	/// area's folder the next time its name is requested.
	/// </summary>
	public void releaseScenes(bool allScene)
	{		
		Scene scene = null;
		List<Scene> list = null;
		
		List<string> releasePrefabKeys = new List<string>();		
		
		//释放还在池子中的预设
		foreach(KeyValuePair<string, List<Scene>> pair in scenePool)
		{
			list = pair.Value;
			for(int i=list.Count -1; i>=0; --i)
			{
				scene = list[i];
				if(scene != null)
				{
					if(!releasePrefabKeys.Contains(scene.name))
					{
						releasePrefabKeys.Add(scene.name);
					}					
					if(scenePrefabs.ContainsKey(scene.name))
					{
						scenePrefabs.Remove(scene.name);
					}
					Destroy(scene.gameObject);
				}
			}
		}		
		
		for(int i = releasePrefabKeys.Count -1; i>=0; --i)
		{
			scenePool.Remove(releasePrefabKeys[i]);
		}	
			
		//释放当前场景内的预设
		if(allScene)
		{
			for(int i=curScenes.Length-1; i>=0; --i)
			{
				scene = curScenes[i];
				if(scene != null)
				{
					if(scenePrefabs.ContainsKey(scene.name))
					{
						scenePrefabs.Remove(scene.name);
					}
					Destroy(scene.gameObject);
				}
				curScenes[i] = null;
			}
		}
		
		gc();
	}
	
	public void gamePause()
	{
		if(hero!=null)
			hero.gamePause();
	}
	
	public void gameResume()
	{
		if(hero!=null)
		hero.gameResume();
	}
	
	/// <summary>
	/// Marks the area-0 boss as beaten only if a fight was running, which ends the boss-chain
	/// continuation for that area.
	/// </summary>
	public void goblinDead()
	{		
		gc();
		
		if(Hero.fightingBoss)
		{			
			goblinFighted = true;
			Hero.fightingBoss = false;
		}
	}
	
	/// <summary>
	/// Applies the layer to the object and, recursively, to all of its descendants.
	/// </summary>
	public static void setLayer(Transform obj, int layer)
	{
		obj.gameObject.layer = layer;
		for(int i=obj.childCount-1; i>=0; --i)
		{
			setLayer(obj.GetChild(i), layer);
		}
	}
	
	public void coinReward(bool show)
	{	
		if(rewardChanging)
			return ;
		
		rewardChanging = true;	
		
	}
	
	/// <summary>
	/// Returns the entry with the smallest trigger distance, or null when the list is empty.
	/// </summary>
	private SpecialScene.SceneConfig getMinSpecial()
	{
		if(unRefreshSpecial.Count <= 0)
			return null;
		
		int idx = 0;
		float minDis = unRefreshSpecial[0].dis;
		
		for(int i=unRefreshSpecial.Count-1; i>=0; --i)
		{
			if(unRefreshSpecial[i].dis < minDis)
			{
				idx = i;
				minDis = unRefreshSpecial[i].dis;
			}
		}
		
		return unRefreshSpecial[idx];
	}
	
	public static void gc()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	/// <summary>
	/// Ignored while a shake is running. Negative amplitudes are made positive so the random ranges
	/// stay valid.
	/// </summary>
	public void shakeCamera(Vector2 shakePos)
	{
		if(camShaking)
			return ;
		
		camShaking = true;
		camShakeTime = 0;
		
		shakePos.x = Mathf.Abs(shakePos.x);
		shakePos.y = Mathf.Abs(shakePos.y);
		
		this.shakePos = shakePos;
	}
	
	private void stopShakeCam()
	{		
		camShaking = false;
		camShakeTime = 0;
		realCamTrans.localPosition = Global.VECTOR_ZERO;
	}
	
	/// <summary>
	/// Searches from the end, so it returns the last match. It returns -1 when there is none.
	/// </summary>
	public int getElementIdx(string[] strs, string str)
	{		
		for(int i=strs.Length-1; i>=0; --i)
		{
			if(strs[i].Equals(str))
			{
				return i;
			}
		}
		
		return -1;
	}
}
