/*
 * Holds one track segment's runtime contents: its spline, optional side spline, truck, scene flags
 * and the items placed on it. Items move between an active obstacle list and a removed list, and
 * coins are tracked separately. updateState ticks obstacles, generators and coins, and may spawn
 * one pickup tool at the hero's lane. reset recycles the tools this scene spawned and returns
 * every registered part to its start state. removeItem takes an item out of all item lists and can
 * hand it back to Game.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Scene : MonoBehaviour
{
	public bool isBossScene;
	public string[] within1200Scenes; //前1200m
	public string[] within2400Scenes; //前2400m
	public string[] within3600Scenes; //前3600m
	public string[] above3600Scenes; //后3600m
	public string[] leftScenes;
	public string[] rightScenes;
	public Transform[] toolPos;
	[HideInInspector]
	public Spline spline;
	[HideInInspector]
	public Scene nextScene;
	[HideInInspector]
	public List<SceneFlag> sceneFlags;
	[HideInInspector]
	public Spline rightSpline;
	[HideInInspector]
	public Truck truck;

	/// <summary>
	/// Lanes allowed in this scene. A lane's position in this array is also its slot in toolPos, so
	/// with the default {-1, 0, 1} lane 1 uses toolPos[2].
	/// </summary>
	public int[] enableRoad = { -1, 0, 1 };
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so each name here is equally likely
	/// for a new tool.
	/// </summary>
	public string[] toolNames = { "DoubleCoins", "Magnet", "Shield" };
	
	[HideInInspector]
	public List<GenerateObj> objGenerater = new List<GenerateObj>();
	[HideInInspector]
	public List<BombTrigger> bombTriggers = new List<BombTrigger>();
	[HideInInspector]
	public List<Bomb> bombs = new List<Bomb>();
	[HideInInspector]
	public List<GuideItem> guideItems = new List<GuideItem>();
		// 发射器
	[HideInInspector]
	public List<Lights> lights = new List<Lights>();

	private float splineLen;

	List<Item> coins = new List<Item>();
	List<Item> obstacles = new List<Item>();
	/// <summary>
	/// Obstacles taken out of play: updateState no longer ticks them, but reset still resets them.
	/// addObstacle and removeObstacle keep an item in at most one of the two lists.
	/// </summary>
	List<Item> removedObstacles = new List<Item>();
	List<Item> generatedTools = new List<Item>();

	private void Awake()
	{
		spline = transform.GetComponent<Spline>();
		if (spline != null) {
			splineLen = spline.Length;
		}

		Transform t = transform.Find("Right");
		if (t != null) {
			rightSpline = t.GetComponent<Spline>();
		}

		enabled = false;
	}
	
	public void reset()
	{
		//recycle tools
		if (generatedTools.Count > 0)
		{
			// Walk backwards because removeItem deletes from generatedTools during the loop.
			// removeItem also drops the tools from obstacles, so the obstacle reset below skips
			// them.
			for (int i = generatedTools.Count - 1; i >= 0; --i)
			{
				removeItem(generatedTools[i], true);
			}
			generatedTools.Clear();
		}

		for (int i = sceneFlags.Count - 1; i >= 0; --i)
		{
			sceneFlags[i].reset();
		}

		for (int i = obstacles.Count - 1; i >= 0; --i)
		{
			obstacles[i].reset();
		}

		for (int i = removedObstacles.Count - 1; i >= 0; --i)
		{
			removedObstacles[i].reset();
		}

		for (int i = objGenerater.Count - 1; i >= 0; --i)
		{
			objGenerater[i].reset();
		}

		for (int i = bombTriggers.Count - 1; i >= 0; --i)
		{
			bombTriggers[i].Reset();
		}

		for (int i = bombs.Count - 1; i >= 0; --i)
		{
			bombs[i].Reset();
		}

		for (int i = guideItems.Count - 1; i >= 0; --i)
		{
			guideItems[i].reset();
		}

		// 发射器
		for (int i = lights.Count - 1; i >= 0; --i)
		{
			lights[i].Reset();
		}
	}

	public void updateState()
	{
		for (int i = obstacles.Count - 1; i >= 0; --i)
		{
			obstacles[i].updateState();
		}

		for (int i = objGenerater.Count - 1; i >= 0; --i)
		{
			objGenerater[i].updateState();
		}

		for (int i = coins.Count - 1; i >= 0; --i)
		{
			coins[i].updateState();
		}

		// One tool at the car's lane when the game allows a new one.
		int idx = searchRoad(Hero.roadIdx);
		// searchRoad gives -1 for a lane not in enableRoad, and toolPos may be short or hold
		// nulls, so each check skips the spawn instead of failing.
		if (Game.canGenerateTool && idx >= 0 && idx < toolPos.Length && toolPos[idx] != null)
		{
			Item tool = Game.instance.getItem(toolNames[Random.Range(0, toolNames.Length)]);
			tool.changeScene(this, false);
			tool.transform.position = toolPos[idx].position;
			generatedTools.Add(tool);
			// Adding the tool as an obstacle makes updateState tick it, and its generatedTools
			// entry lets reset recycle it.
			addObstacle(tool);
			Game.canGenerateTool = false;
		}
	}

	public void addCoin(Item coin)
	{

		if (!coins.Contains(coin))
			coins.Add(coin);
	}

	public void recycleCoins()
	{
		for (int i = coins.Count - 1; i >= 0; --i)
		{
			Item item = coins[i];
			if (item != null)
			{
				Game.instance.recycleItem(item);
			}
		}

		coins.Clear();
	}

	public void recycleCoin(Item coin)
	{
		coins.Remove(coin);
		Game.instance.recycleItem(coin);
	}

	/// <summary>
	/// Scans from the end, so a lane listed twice resolves to its last index. For example, roadIdx
	/// 0 with {-1, 0, 1} returns 1.
	/// </summary>
	public int searchRoad(int roadIdx)
	{
		for (int i = (enableRoad.Length - 1); i >= 0; i--)
		{
			if (roadIdx == enableRoad[i])
			{
				return i;
			}
		}

		return -1;
	}

	public void recycleTruckCan()
	{
		truck.DestroyCanList();
	}

	public void removeObstacle(Item item)
	{
		obstacles.Remove(item);
		if (!removedObstacles.Contains(item))
			removedObstacles.Add(item);
	}

	public void addObstacle(Item item)
	{
		removedObstacles.Remove(item);
		if (!obstacles.Contains(item))
			obstacles.Add(item);
	}

	/// <summary>
	/// Unlike removeObstacle, this forgets the item entirely, so reset no longer touches it.
	/// recycle true also passes it to Game.recycleItem.
	/// </summary>
	public void removeItem(Item item, bool recycle)
	{
		obstacles.Remove(item);
		removedObstacles.Remove(item);
		generatedTools.Remove(item);

		if (recycle)
			Game.instance.recycleItem(item);
	}
}
