/*
 * Runs a boss truck as a state machine. It waits at its start spot, rides out ahead of the hero,
 * then holds a fixed distance ahead while dropping cans and switching lanes, and finally pulls
 * away and resets. Update dispatches on TruckState each unpaused frame. SetState does the one-time
 * entry work, including the lane-change tweens whose completion returns the truck to DropCan. Cans
 * are reused by resource path or made through getCan, and Start registers the truck on its root
 * Scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31.GoKitLite;

public class Truck : MonoBehaviour
{
	public enum State
	{
		None,
		Wait,
		Appear,
		ChangeRoad,
		DropCan,
		DriveAway
	}
	public Transform trans;
	public Transform body;

    /// <summary>
    /// Every can spawned so far, hidden or not; CreateCan reuses hidden ones of the same path
    /// first.
    /// </summary>
    List<Can> canList = new List<Can>();
    /// <summary>
    /// Prefabs keyed by resource path, so each path goes through Resources.Load once until
    /// DestroyCanList clears the cache.
    /// </summary>
    Dictionary<string, Can> canPrefabs = new Dictionary<string, Can>();
    Dictionary<string, List<Can>> canPool = new Dictionary<string, List<Can>>();

	public static Truck instance;
	public State TruckState;
    public float activeDis; //开始出现的距离
    public float activeSpeed; //开始出现的速度
	public float driveAwaySpeed; //开走的速度
    public float attackDis; //开始丢罐子的距离
    public float changeRoadTime; //换跑道的时间
    public float canDis; //丢罐子的参数
    public float moveDis; //换跑道移动的距离
    public float hideDis; //开走消失的距离
	
	private float startCanDis;

	private float rockSpeed = 0;
	private float rockRotateY = 0;
	private float rockTarget = 0;

	private bool doOffset;
	private float offsetSpeed = 0;
	private float offsetDisZ = 0;
	private float offsetTarget = 0;

	/// <summary>
	/// How far ahead of the hero, along its heading, the truck sits in Appear and DriveAway.
	/// Entering Wait sets it to activeDis.
	/// </summary>
	private float distanceToSpiderMan;

	private Vector3 startPos;
	private Vector3 lastDropCanPos;
	private int roadIndex = 0; // 这里的0是中间，-1是左边，1是右边

    private void Start()
    {
        // If trans is assigned in the inspector, body must be assigned too, since Body is only
        // looked up here.
        if (trans == null)
        {
            trans = transform;
			body = transform.Find("Body");
        }

		instance = this;
		startPos = trans.localPosition;
		startCanDis = canDis;
		roadIndex = 0;

		rockTarget = Random.Range(3f, 5f);
		rockSpeed = rockTarget * Time.deltaTime * 3.0f;
		rockRotateY = 0;

		doOffset = false;
		offsetTarget = Random.Range(5f, 10f);
		offsetSpeed = offsetTarget * Time.deltaTime * 3.0f;
		offsetDisZ = 0;

		SetState(State.Wait);

		// Scene.recycleTruckCan goes through this field, so the truck must sit under a root object
		// that has a Scene.
		trans.root.GetComponent<Scene>().truck = this;
    }

    private void Update()
    {
		// 暂停
		if (GameUI.pauseGame)
			return;

		switch (TruckState)
		{
			case State.None:
			{
				break;
			}
			case State.Wait:
			{
				DoWait();
				break;
			}
			case State.Appear:
			{
				DoAppear();
				Rock();
				break;
			}
			case State.ChangeRoad:
			{
				Move();
				break;
			}
			case State.DropCan:
			{
			    DoDropCan();
				Move();
				Rock();
				break;
			}
			case State.DriveAway:
			{
				DoDriveAway();
				break;
			}
		}
	}

	private void Rock()
	{
		// Swings the body's yaw: it climbs toward a target of 3 to 5, then flips to one of -5 to
		// -3 and descends. The step is fixed when a target is picked and scales with that frame's
		// deltaTime. Target 4 at deltaTime 0.02 gives 0.24 a frame, about 17 frames to reach it.
		if(rockTarget > 0)
		{
			rockRotateY += rockSpeed;
			if(rockRotateY >= rockTarget)
			{
				rockTarget = Random.Range(-5f, -3f);
				rockSpeed = rockTarget * Time.deltaTime * 3.0f;
			}
		}
		else
		{
			rockRotateY += rockSpeed;
			if(rockRotateY <= rockTarget)
			{
				rockTarget = Random.Range(3f, 5f);
				rockSpeed = rockTarget * Time.deltaTime * 3.0f;
			}
		}

		Vector3 rotateLocal = body.localEulerAngles;
		rotateLocal.y = rockRotateY;
		body.localEulerAngles = rotateLocal;
	}

	private void SetState(State state)
	{
		TruckState = state;
		switch (TruckState)
		{
			case State.None:
			{
				break;
			}
			case State.Wait:
			{
				distanceToSpiderMan = activeDis;
				break;
			}
			case State.Appear:
			{
				break;
			}
			case State.ChangeRoad:
			{
				// A side lane always returns to the middle. From the middle, Random.Range(0, 2)
				// picks left or right with even odds, and the body leans toward the new lane.
				int road = 0;
				Vector3 rotate = body.localEulerAngles;
				switch(roadIndex)
				{
				    case -1:
					{
						road = 0;
						rotate.y = 15;
						rotate.z = -5;
						break;
					}
					case 0:
					{
                        road = Random.Range(0, 2) == 1 ? 1 : -1;

						if(road == 1)
						{
							rotate.y = 15;
							rotate.z = -5;
						}
						else
						{
							rotate.y = -15;
							rotate.z = 5;
						}

						break;
					}
					case 1:
					{
						road = 0;
						rotate.y = -15;
						rotate.z = 5;
						break;
					}
				}

				// The lean takes half of changeRoadTime and straightening the other half. The
				// lambda zeroes the captured rotate before the second tween.
				GoKitLite.instance.localRotationTo(body, changeRoadTime/2, rotate, 0, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler((transform) =>
				{
					rotate.y = 0;
					rotate.z = 0;
					GoKitLite.instance.localRotationTo(body, changeRoadTime/2, rotate, 0, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler((transform2) =>
					{
					});
				});
				// 2.67 is the lane width used for the body's x offset. DropCan resumes only after
				// this tween completes, and the lane index is updated at the same moment; a truck
				// that was reset meanwhile goes back to the middle lane and stays as it is.
				GoKitLite.instance.localPositionTo(body, changeRoadTime, new Vector3(2.67f * road, 0, 0), 0, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler((transform) =>
				{
					if (TruckState == State.Wait)
					{
						body.localPosition = new Vector3(0, 0, body.localPosition.z);
						return;
					}
					roadIndex = road;
					if (TruckState == State.ChangeRoad)
						SetState(State.DropCan);
				});
				break;
			}
			case State.DropCan:
			{
				// Measuring from here makes the first drop wait until the truck has moved another
				// canDis.
				lastDropCanPos = trans.position;
				break;
			}
			case State.DriveAway:
			{
				Hero.toolScore += GameConfig.TRUCK_SCORE;
				break;
			}
		}
	}

	private void Move()
	{
		// Pins the truck attackDis ahead of the hero along the hero's local forward, on the ground
		// plane.
		trans.position = Game.instance.hero.trans.position + (Game.instance.hero.trans.localRotation * Vector3.forward) * attackDis;
		Vector3 position = trans.position;
		position.y = 0;
		trans.position = position;

		// Each lane change allows one swing. The body moves along local z from where it is toward
		// offsetTarget. It then queues a target of the opposite sign, 5 to 10 ahead or behind, and
		// stops. For example, a target of 7 takes z from 0 to about 7, and the next swing may take
		// it to -8.
		if (doOffset)
		{
			if (offsetTarget > 0)
			{
				offsetDisZ += offsetSpeed;
				if(offsetDisZ >= offsetTarget)
				{
					offsetTarget = Random.Range(-10f, -5f);
					offsetSpeed = offsetTarget * Time.deltaTime * 3.0f;
					doOffset = false;
				}
			}
			else
			{
				offsetDisZ += offsetSpeed;
				if(offsetDisZ <= offsetTarget)
				{
					offsetTarget = Random.Range(5f, 10f);
					offsetSpeed = offsetTarget * Time.deltaTime * 3.0f;
					doOffset = false;
				}
			}
			
			position = body.localPosition;
			position.z = offsetDisZ;
			body.localPosition = position;
		}

		// Past moveDis beyond the start along local z, the truck straightens and drives away.
		if (trans.localPosition.z - startPos.z > moveDis)
		{
			Vector3 rotateLocal = body.localEulerAngles;
			rotateLocal.y = 0;
			body.localEulerAngles = rotateLocal;

			SetState(State.DriveAway);
		}
	}

	private void DoWait()
	{
		// The else branch runs only when the hero is at least activeDis away yet nearer than
		// attackDis. It creeps the truck forward at activeDis/3 units per second.
		if (Game.instance.hero != null && Vector3.Distance(trans.position, Game.instance.hero.trans.position) < activeDis)
		{
			SetState(State.Appear);
		}
		else if (Game.instance.hero != null && Vector3.Distance(trans.position, Game.instance.hero.trans.position) < attackDis)
		{
			trans.position += (Game.instance.hero.trans.localRotation * Vector3.forward) * activeDis * Time.deltaTime/3.0f;
			Vector3 position = trans.position;
			position.y = 0;
			trans.position = position;
		}
	}

	private void DoAppear()
	{
		// This starts at activeDis. With activeDis 20, attackDis 30 and activeSpeed 5, the truck
		// reaches drop position in 2 seconds.
		distanceToSpiderMan += activeSpeed * Time.deltaTime;
		
		Vector3 position = Game.instance.hero.trans.position + (Game.instance.hero.trans.localRotation * Vector3.forward) * distanceToSpiderMan;
		position.y = 0;
		trans.position = position;
		
		if (distanceToSpiderMan >= attackDis)
		{
			SetState(State.DropCan);
		}
	}

	private void DoDropCan()
	{
		if(Vector3.Distance(lastDropCanPos, trans.position) >= canDis)
		{
			// Parsed as (middle and 1-in-3) or side lane. roadIndex changes only when the move
			// tween ends, so the cans below follow the lane being left.
			if(roadIndex == 0 && Random.Range(0, 3) == 0 || roadIndex != 0)
			{
				SetState(State.ChangeRoad);
				doOffset = true;
			}

			lastDropCanPos = trans.position;

			switch(roadIndex)
			{
			    case -1:
				{
					if(Random.Range(0, 2) == 0)
					{
						// Cans start at the body's current world offset, from BOSS/Can1 or
						// BOSS/Can2. On the left lane, half the time one burning can drops on the
						// left; otherwise cans drop on left and middle, each burning at even odds.
						CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), true);
					}
					else
					{
						CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
						CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
					}
					break;
				}
				case 0:
				{
					// dropCount 0-9 picks the pattern. 0-2 (30%) gives one burning can in a random
					// lane. 3-6 (40%) gives two cans. 7-9 (30%) gives three cans, with the lane
					// dropRoad names never burning.
					int dropCount = Random.Range(0, 10);
					int dropRoad = 0;
					if(dropCount < 3)
					{
                        dropRoad = Random.Range(-1, 2);
						switch(dropRoad)
						{
						    case -1:
							{
								CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), true);
								break;
							}
							case 0:
							{
								CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), true);
								break;
							}
							case 1:
							{
								CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), true);
								break;
							}
						}
					}
					else if(dropCount < 7)
					{
                        dropRoad = Random.Range(-1, 2);
						switch(dropRoad)
						{
						    // dropRoad picks the pair: -1 gives left and middle, 0 gives both
						    // sides, 1 gives middle and right.
						    case -1:
							{
								CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								break;
							}
							case 0:
							{
								CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								break;
							}
							case 1:
							{
								CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								break;
							}
						}
					}
					else
					{
                        dropRoad = Random.Range(-1, 2);
						switch(dropRoad)
						{
						    case 1:
							{
								CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), false);
								break;
							}
							case 0:
							{
								CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), false);
								CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								break;
							}
							case -1:
							{
								CreateCan(trans.position + trans.localRotation * body.localPosition, -1, "BOSS/Can" + Random.Range(1, 3), false);
								CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
								break;
							}
						}
						break;
					}

					break;
				}
				case 1:
				{
					// Mirrors the left lane: one burning can on the right, or cans on middle and
					// right.
					if(Random.Range(0, 2) == 0)
					{
						CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), true);
					}
					else
					{
						CreateCan(trans.position + trans.localRotation * body.localPosition, 0, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
						CreateCan(trans.position + trans.localRotation * body.localPosition, 1, "BOSS/Can" + Random.Range(1, 3), Random.Range(0, 2) == 0);
					}
					break;
				}
			}
		}
	}

	private void DoDriveAway()
	{
		distanceToSpiderMan += driveAwaySpeed * Time.deltaTime;
		
		Vector3 position = Game.instance.hero.trans.position + (Game.instance.hero.trans.localRotation * Vector3.forward) * distanceToSpiderMan;
		position.y = 0;
		trans.position = position;

		// Reaching hideDis puts the truck back at its start in Wait.
		if (distanceToSpiderMan >= hideDis)
		{
			Reset();
		}
	}

	public void Destroy()
	{
		DestroyCanList(); //切换场景时卡车没消失，罐头尸体不能消失
		Reset();
	}

    public void DestroyCanList()
    {
        // With no cans this returns before SetState, leaving the truck's state as it was.
        if (canList.Count == 0)
            return;

        foreach (Can item in canList)
            item.destroy();

        canList.Clear();
        // Clearing the prefab cache makes getCan load prefabs again; canPool is left as it is.
        canPrefabs.Clear();
		SetState(State.Wait);
    }

	public void Reset()
	{
		// Entering Wait first reloads distanceToSpiderMan, and any lane-change tween still running
		// finds the truck in Wait.
		SetState(State.Wait);
		roadIndex = 0;
		
		rockTarget = Random.Range(3f, 5f);
		rockSpeed = rockTarget * Time.deltaTime * 3.0f;
		rockRotateY = 0;
		
		Vector3 rotateLocal = body.localEulerAngles;
		rotateLocal.y = 0;
		body.localEulerAngles = rotateLocal;

		doOffset = false;
		offsetTarget = Random.Range(5f, 10f);
		offsetSpeed = offsetTarget * Time.deltaTime * 3.0f;
		offsetDisZ = 0;
		
		Vector3 position = body.localPosition;
		position.x = 0;
		position.z = 0;
		body.localPosition = position;

		canDis = startCanDis;
		trans.localPosition = startPos;
	}

    /// <summary>
    /// Restarts the first can in canList with this path whose visiable is false. Only when none is
    /// free does it take one from getCan and track it.
    /// </summary>
    private void CreateCan(Vector3 startpos, int road, string canname, bool onFire)
    {
        foreach (Can item in canList)
        {
            if (item.name == canname && item.visiable == false)
            {
                item.init(startpos, road, onFire);
                return;
            }
        }

        Can can = getCan(canname);
        can.init(startpos, road, onFire);
        canList.Add(can);
    }

    public Can getCan(string canname)
    {
        Can can = null;
        // Pops the last pooled can for this path, else instantiates the cached prefab. Naming it
        // by path is how CreateCan matches reusable cans.
        if (canPool.ContainsKey(canname))
        {
            List<Can> buffer = canPool[canname];
            if (buffer.Count > 0)
            {
                can = buffer[buffer.Count - 1];
                buffer.RemoveAt(buffer.Count - 1);
            }
        }

        if (can == null)
        {
            if (!canPrefabs.ContainsKey(canname))
                canPrefabs.Add(canname, Resources.Load<Can>(canname));

            can = GameObject.Instantiate(canPrefabs[canname]) as Can;
        }

        can.name = canname;
        can.gameObject.SetActive(true);
        return can;
    }
}
