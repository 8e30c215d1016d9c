/*
 * Drives the placed objects of a runner level: coins, power-ups, obstacles, moving cars and
 * people, gangs, crash boxes, police cars and a boss, with behaviour chosen by ItemType. Awake
 * caches the starting local pose and squares the distance thresholds. It also builds the rotation
 * vectors and registers the item with its root Scene's obstacle list when it has something to
 * animate. It then disables the component, so per-step work runs through the public updateState,
 * which reads fixedDeltaTime and branches on type. Pickups are handled in OnTriggerEnter. reset
 * restores the cached pose and flags for reuse, and throwAway, crashBox, hitBounce and changeScene
 * let other code change the item's state.
 */
using UnityEngine;
using System.Collections;

public class Item : MonoBehaviour
{
    /// <summary>
    /// Selects the branch taken in updateState and OnTriggerEnter; a Coin also skips obstacle
    /// registration in Awake and only hides its Double child in reset.
    /// </summary>
    public ItemType type = ItemType.Obstacle;
    public bool useSplineMove = false;
    public Spline spline = null;
    public float splineMoveSpeed = 0.2f;
    public WrapMode wrapMode = WrapMode.Once;
    public float angleYOffset = 180;
    public bool fixRotation = true;
    public float passedTime = 0;
    public bool moveForward = true;
    public bool useDirectMove = false;
    public float directMoveSpeed = 3;
    /// <summary>
    /// Entered in world units but squared in Awake so it can be compared with sqrMagnitude; 100
    /// becomes 10000, so a mover starts once the hero is within 100 units.
    /// </summary>
    public float startMoveDistance = 100.0f;
    /// <summary>
    /// Multiplies the unit axis chosen in Awake; Rotate receives it as degrees per call, not per
    /// second.
    /// </summary>
    public float rotateSpeed = -1;
    public rotateAxis axis = rotateAxis.Right;
    public float rotateAngle = -1;
    public Transform rotateObj = null;
    public Transform[] carWheels = null;
    /// <summary>
    /// Squared in Awake like startMoveDistance, so 50 becomes 2500.
    /// </summary>
    public float selfSoundDistance = 50;
    public Global.SOUND selfSound = Global.SOUND.None;
    public Global.SOUND heroSound = Global.SOUND.None;
    public Global.SOUND hitHeroSound = Global.SOUND.None;
    public rotateAxis wheelRotateAxis = rotateAxis.Right;
    public float wheelSpeed = 10;
    public Animation anim = null;
    public AnimationClip animClip = null;
    public float animSpeed = 1;
    /// <summary>
    /// Squared in Awake only when both anim and animClip are set, so 10 becomes 100.
    /// </summary>
    public float doingAnimDis = 10;
    /// <summary>
    /// Countdown in seconds for the Gang and CrashBox throw motion; reset restores 3.5 and crashBox
    /// shortens it to 1.
    /// </summary>
    float throwTime = 3.5f;
    public bool shakeCam = false;
    public bool lookCam = false;
    public float shakeAnimTime = 0.5f;
    public Transform[] crashedObjs = null; 

    Transform trans;
    Vector3 objRotateSpeed;
    /// <summary>
    /// Shared by every Item; refreshed in reset and filled lazily in updateState when still null.
    /// </summary>
    static Hero hero = null;
    /// <summary>
    /// Scale a coin shrinks toward while it is being pulled to the hero.
    /// </summary>
    static Vector3 COIN_SCALE = new Vector3 (0.1f, 0.1f, 0.1f);
    Scene curScene;
    bool up = true;
    /// <summary>
    /// Stops OnTriggerEnter from acting twice for one item, and marks a coin or reward as already
    /// collected.
    /// </summary>
    bool hittedHero = false;
    bool startMove = false;
    /// <summary>
    /// Local-space velocity per second built in Awake as directMoveSpeed times 2 along forward or
    /// back; 3 gives 6 units per second.
    /// </summary>
    Vector3 directSpeed;
    Vector3 originPos;
    Vector3 originAngle;
    Vector3 originScale;
    float attractTime = 0;
    bool soundPlayed = false;
    bool hittedDie = false;
    bool hittedBounce = false;
    Transform goldDouble;
    bool isDouble = false;
    float totalRotateAngle = 0;
    Vector3 wheelRotateSpeed;
    bool throwed = false;
    Vector3 throwDir;
    Vector3 throwAxis;
    bool animPlayed = false;
    bool shaked = false;
    /// <summary>
    /// Seconds accumulated by checkMove and by the PoliceCar and Boss phase timers; cleared in
    /// reset.
    /// </summary>
    public float movedTime = 0;
    /// <summary>
    /// Local poses of crashedObjs captured in Awake, used by reset to put the pieces back after a
    /// crash.
    /// </summary>
    Vector3[] crashedObjPos = null;
    Vector3[] crashedObjAngle = null;
    /// <summary>
    /// Per-piece travel per call, rolled randomly in crashBox.
    /// </summary>
    Vector3[] crashDir = null;
    /// <summary>
    /// Set outside this class; read by the MoveObs, Obstacle, MovingCar, MovingMan, PoliceCar and
    /// Boss branches.
    /// </summary>
    public bool isHitHero = false;

    /// <summary>
    /// Forward speed in units per second for the PoliceCar and Boss branches.
    /// </summary>
    float policeSpeed = 0;

    /// <summary>
    /// The Boss branch spawns a new bomb only while this is null, so at most one is alive at a
    /// time.
    /// </summary>
    GameObject boom;

    public enum ItemType
	{
		MoveObs,
		Obstacle,
		Coin,		
		MovingCar,
		MovingMan,
        Spring,
        Magnet,
        Shield,
        Serum,
        DoubleCoin,
        DropObjCar,
        Hijack,
        CoinReward,
        Speed,
        Gang,
        CrashBox,
        PoliceCar,
        Boss
    }

    public enum rotateAxis
    {
       Left,
       Right,
       Forward,
       Back,
       Up,
       Down,
    }

    void Awake()
	{
		trans = transform;
        // Empty arrays become null so that later null checks alone mean there is nothing to
        // process.
        if(carWheels != null && carWheels.Length <= 0)
        {
            carWheels = null;
        }
        // Snapshots each piece's local pose before anything moves, so reset can reassemble the
        // box.
        if(crashedObjs != null)
        {
            if(crashedObjs.Length > 0)
            {
                crashedObjPos = new Vector3[crashedObjs.Length];
                crashedObjAngle = new Vector3[crashedObjs.Length];
                for(int i = crashedObjs.Length - 1; i >= 0; --i)
                {
                    Transform obj = crashedObjs[i];
                    crashedObjPos[i] = obj.localPosition;
                    crashedObjAngle[i] = obj.localEulerAngles;
                }
            }
            else
            {
                crashedObjs = null;
            }
        }
        // The Scene sits on the root object and may be absent; every later use checks for null.
        curScene = trans.root.GetComponent<Scene>();
        if (type == ItemType.Coin)
        {
            // Coins look up a child named Double; reset expects it to exist for every coin.
            goldDouble = trans.Find("Double");
        }
        else if (curScene != null)
        {
            // Items that move, spin, turn wheels or animate are registered with the scene's
            // obstacle list; static ones are taken off it.
            if (useSplineMove || useDirectMove || rotateObj != null || 
                carWheels != null || anim != null)
                curScene.addObstacle(this);		
            else
			    curScene.removeObstacle(this);
        }

        if (moveForward)
			directSpeed = directMoveSpeed * Vector3.forward * 2;
        else
			directSpeed = directMoveSpeed * Vector3.back * 2;

        policeSpeed = 0;

        // Squaring once here lets every distance test avoid a square root.
        startMoveDistance = startMoveDistance * startMoveDistance;
        selfSoundDistance = selfSoundDistance * selfSoundDistance;
		originPos = trans.localPosition;
		originAngle = trans.localEulerAngles;
        originScale = trans.localScale;

        // Turns the chosen axis into a unit vector and scales it by rotateSpeed; Up with -1 gives
        // (0,-1,0), one degree backward per Rotate call.
        switch (axis)
        {
            case rotateAxis.Left:
                objRotateSpeed = Vector3.left;
                break;
            case rotateAxis.Right:
                objRotateSpeed = Vector3.right;
                break;
            case rotateAxis.Forward:
                objRotateSpeed = Vector3.forward;
                break;
            case rotateAxis.Back:
                objRotateSpeed = Vector3.back;
                break;
            case rotateAxis.Up:
                objRotateSpeed = Vector3.up;
                break;
            case rotateAxis.Down:
                objRotateSpeed = Vector3.down;
                break;
        }
        objRotateSpeed *= rotateSpeed;

        // Same mapping for the wheels, scaled by wheelSpeed.
        switch (wheelRotateAxis)
        {
            case rotateAxis.Left:
                wheelRotateSpeed = Vector3.left;
                break;
            case rotateAxis.Right:
                wheelRotateSpeed = Vector3.right;
                break;
            case rotateAxis.Forward:
                wheelRotateSpeed = Vector3.forward;
                break;
            case rotateAxis.Back:
                wheelRotateSpeed = Vector3.back;
                break;
            case rotateAxis.Up:
                wheelRotateSpeed = Vector3.up;
                break;
            case rotateAxis.Down:
                wheelRotateSpeed = Vector3.down;
                break;
        }
        wheelRotateSpeed *= wheelSpeed;
        if (anim != null && animClip != null)
        {
            doingAnimDis = doingAnimDis * doingAnimDis;
        }

        // Disabling the component stops Unity's per-frame callbacks; behaviour comes from
        // updateState.
        enabled = false;
    }

    void colliderWithSpeed()
    {
        // A spring grants nitro only when it is not already running.
        if (!hero.nitroStarted)
        {
            hero.eatSpeed();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        
        // The hero is recognised by its root object's name prefix, and hittedHero limits this to
        // one contact.
        if(!hittedHero && col.transform.root.name.StartsWith("SpiderMan"))
        {
            hittedHero = true;
            // A positive value means the pickup was consumed and must be removed from the scene
            // and recycled below.
            int removeValue = -1;
            switch(type)
            {
                case ItemType.Magnet:
                    if (PlayerData.isSoundOn)
                        AudioPlayer.instance.playSound(7);
                    hero.UseMagnet(true);
                    removeValue = 1;
                    GameUI.doMagNet();
                    gameObject.SetActive(false);
                    break;
                case ItemType.Shield:
                    if (PlayerData.isSoundOn)
                        AudioPlayer.instance.playSound(7);
                    hero.UseShield(true);
                    gameObject.SetActive(false);
                    removeValue = 1;
                    GameUI.doShield();
                    break;
                case ItemType.Serum:
                    // During a hijack the serum stays visible, but removeValue is still set, so it
                    // is removed and recycled all the same.
                    if(!Hero.hijackState)
                        gameObject.SetActive(false);
                    removeValue = 1;
                    break;
                case ItemType.DoubleCoin:
                    gameObject.SetActive(false);
                    removeValue = 1;
                    break;
                case ItemType.Speed:
                    if (PlayerData.isSoundOn)
                        AudioPlayer.instance.playSound(4);
                    hero.UseNitro(true);
                    gameObject.SetActive(false);
                    removeValue = 1;
                    GameUI.doNitro();
                    break;
                case ItemType.Spring:
                    colliderWithSpeed();
                    break;
                // Gang does nothing on contact and CrashBox shatters; neither sets removeValue, so
                // both stay in the scene.
                case ItemType.Gang:
                    break;
                case ItemType.CrashBox:
                    crashBox();
                    break;
            }
            // Recycling happens only when the item belongs to a scene.
            if(removeValue > 0 && curScene != null)
            {
                curScene.removeObstacle(this);
                Game.instance.recycleItem(this);
            }
        }
    }

    public void reset()
    {
        hittedDie = false;
        hittedBounce = false;
        hittedHero = false;
        startMove = false;
        passedTime = 0;
        hero = Game.instance.hero;
		attractTime = 0;
		soundPlayed = false;
		trans.localScale = originScale;
        isDouble = false;
        totalRotateAngle = 0;
        throwed = false;
        throwTime = 3.5f;
        animPlayed = false;
        shaked = false;
        movedTime = 0;
		// Coins keep their current position; only their Double child is hidden.
		if (type == ItemType.Coin)
		{
			goldDouble.gameObject.SetActive (false);
		}
		else
		{
			trans.localPosition = originPos;
	        trans.localEulerAngles = originAngle;
	        trans.localScale = originScale;
            // Re-registers with the scene, since pickups and finished throws take the item off the
            // obstacle list.
            if(curScene != null)
	            curScene.addObstacle(this);
            if(crashedObjs != null)
            {
                // Puts each crashed piece back at the pose saved in Awake.
                for(int i = crashedObjs.Length - 1; i >= 0; --i)
                {
                    Transform obj = crashedObjs[i];
                    obj.localEulerAngles = crashedObjAngle[i];
                    obj.localPosition = crashedObjPos[i];
                }
            }
            // Only Serum and CoinReward are reactivated here.
            switch(type)
            {
				case ItemType.Serum:
				case ItemType.CoinReward:
					gameObject.SetActive(true);
					break;
            }
		}
    }

    public void updateState()
    {
        // Keeps objects on the IgnoreCollider layer from colliding with each other; it is
        // re-applied on every call.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("IgnoreCollider"), LayerMask.NameToLayer("IgnoreCollider"));
        float deltaTime = Time.fixedDeltaTime;
        if(hero == null)
            hero = Game.instance.hero;
        // Sets soundPlayed once, the first time the hero comes within selfSoundDistance (already
        // squared).
        if (!soundPlayed && selfSound != Global.SOUND.None && PlayerData.isSoundOn && (hero.body.position - trans.position).sqrMagnitude < selfSoundDistance)
        {
            soundPlayed = true;
        }

        switch (type)
        {
            case ItemType.Coin:
                if (!hittedHero)
                {
					Vector3 heroPos = hero.body.position;
					float sqrDistance = 4;
					Vector3 itemPos = trans.position;
					// A coin within 25 units of cycleGold is recycled at once.
					if((hero.cycleGold.position - itemPos).sqrMagnitude < 25 * 25)
					{
						curScene.recycleCoin(this);
						break;
					}
					// Coins more than 50 units from the hero neither spin nor attract.
					if ((heroPos - itemPos).sqrMagnitude > 50 * 50)
						break;
					rotateObj.Rotate (objRotateSpeed, Space.Self);
					float attractSpeed = 0.3f;
					// With the magnet the pull radius grows to about 17.3 units (square root of
					// 300) and height is ignored. In a hijack it shrinks to about 3.9 units and
					// collection comes after 0.1 seconds instead of 0.3.
					if (GameUI.isMagNet())
					{
						sqrDistance = 300f;
						itemPos.y = heroPos.y;
					}
					else if(Hero.hijackState)
					{
						sqrDistance = 15f;
						attractSpeed = 0.1f;
					}
					// Aims one unit above the hero's body.
					heroPos.y += 1;
					float sqrValue = (heroPos - itemPos).sqrMagnitude;
					if (sqrValue < sqrDistance)
					{
						// At a fixed step of 0.02, x and z close 16 percent of the gap each call
						// and y closes 40 percent, while the coin shrinks toward COIN_SCALE.
						trans.localScale = Vector3.Lerp (trans.localScale, COIN_SCALE, deltaTime * 2);
						attractTime += deltaTime;
						itemPos.y = trans.position.y;
						heroPos.x = Mathf.Lerp (itemPos.x, heroPos.x, deltaTime * 8);
						heroPos.y = Mathf.Lerp (itemPos.y, heroPos.y, deltaTime * 20);
						heroPos.z = Mathf.Lerp (itemPos.z, heroPos.z, deltaTime * 8);
						trans.position = heroPos;
						// Collected once it has been pulled for longer than attractSpeed or comes
						// within about 1.41 units (square root of 2).
						if (attractTime > attractSpeed || sqrValue < 2)
						{
							if (PlayerData.isSoundOn)
								AudioPlayer.instance.playSound (6);
                            // Double reward adds 2 gold instead of 1.
                            if(PlayerData.isDoubleReward)
                            {
                                GameUI.updateGold (2);
                            }
                            else
                            {
                                GameUI.updateGold (1);
                            }
							attractTime = 0;
							hittedHero = true;
							hero.eatGold();
							curScene.recycleCoin (this);
						}
						else if (sqrValue < 9)
						{
							// Inside 3 units a second, stronger pull closes 60 percent of the
							// remaining gap per call at a 0.02 step.
							heroPos = hero.body.position;
							heroPos.y += 1;
							itemPos = trans.position;
							itemPos.x = Mathf.Lerp (itemPos.x, heroPos.x, deltaTime * 30);
							itemPos.y = Mathf.Lerp (itemPos.y, heroPos.y, deltaTime * 30);
							itemPos.z = Mathf.Lerp (itemPos.z, heroPos.z, deltaTime * 30);
							trans.position = itemPos;
						}
					}
                }
                break;
            case ItemType.MoveObs:
                if(isHitHero)
                {
                    // Gives one random sideways velocity change between -5 and 5, plus up 1 and
                    // forward 25, then clears isHitHero so it is applied once; the object is
                    // destroyed after 1.5 seconds.
                    float xForce=UnityEngine.Random.Range(-5f,5f);
                    gameObject.rigidbody.AddForce (xForce, 1f, 25f, ForceMode.VelocityChange);
                    isHitHero = false;
                    StartCoroutine(WaitAndDestroy(1.5f));
                }
                break;
            case ItemType.Obstacle: 
                if (isHitHero)
                {
                    // Under nitro the obstacle turns off gravity and is carried along throwDir and
                    // spun about throwAxis each call, both set by throwAway.
                    if(hero.nitroStarted)
                    {
                        if(trans != null)
                        {
                            gameObject.rigidbody.useGravity = false;

                            trans.Translate(throwDir, Space.World);
                            trans.Rotate(throwAxis, Space.World);

                            StartCoroutine(WaitAndDestroy(2f));
                        }
                    }
                    else
                    {
                        if(trans != null)
                        {
                            // Without nitro it gets one upward and forward kick, after which
                            // isHitHero is cleared.
                            gameObject.rigidbody.AddForce (0f, 4f, 8f, ForceMode.VelocityChange);
                            isHitHero = false;
                        }
                    }     
                }
                break;
            case ItemType.MovingCar:
			case ItemType.MovingMan:
                if (!isHitHero)
                {
                    Vector3 heroPos = hero.body.position;
                    Vector3 itemPos = trans.position;
                    // Movers farther than 50 units from the hero are frozen.
                    if ((heroPos - itemPos).sqrMagnitude > 50 * 50)
                        break;
                    if (startMove)
                    {
                        checkMove(deltaTime);
                    }
                    else if ((hero.body.position - trans.position).sqrMagnitude < startMoveDistance)
                    {
                        startMove = true;
                    }
                }
                else
                {
                    throwed = true;
                }
                if(throwed)
                {
                    if(trans != null)
                    {
                        // A thrown car or person drifts at a fifth of throwDir per call while
                        // spinning.
                        trans.Translate(throwDir * 0.2f, Space.World);
                        trans.Rotate(throwAxis, Space.World);

                        StartCoroutine(WaitAndDestroy(2f));
                    }
                }
			    break;
            case ItemType.Magnet:
                if(!hittedHero && rotateObj != null)
                    rotateObj.Rotate(objRotateSpeed, Space.Self);
                break;
            case ItemType.Shield:
                if (!hittedHero && rotateObj != null)
                    rotateObj.Rotate(objRotateSpeed, Space.Self);
                break;
            case ItemType.Serum:
            case ItemType.DoubleCoin:
                if (!hittedHero && rotateObj != null)
                    rotateObj.Rotate(objRotateSpeed, Space.Self);
                break;
            case ItemType.CoinReward:
                if(!hittedHero)
				{
					// Collected within 2 units (squared distance 4) unless a hijack is running;
					// the reward is granted through Game.coinReward and the object is hidden.
					if(!Hero.hijackState && (hero.body.position - trans.position).sqrMagnitude < 4)
					{
	                    hittedHero = true;
	                    if(curScene != null)
	                        curScene.removeObstacle(this);
						Game.instance.coinReward(true);
						gameObject.SetActive(false);
					}
					if(rotateObj != null)
                    rotateObj.Rotate(objRotateSpeed, Space.Self);
				}
                break;
            case ItemType.Hijack:
                if(startMove)
				{
					checkMove(deltaTime);
					// While moving, the hijack item flags itself once the hero comes within 10
					// units outside a hijack.
					if(!hittedHero && !Hero.hijackState && (hero.body.position - trans.position).sqrMagnitude < 10 * 10)
					{
						hittedHero = true;
					}
				}
				else if(useDirectMove || useSplineMove)
				{
					if ((hero.body.position - trans.position).sqrMagnitude < startMoveDistance)
					{
						startMove = true;
					}
				}
                break;
            case ItemType.Gang:
                if (throwed)
                {
                    // A thrown gang member flies for throwTime seconds, then leaves the obstacle
                    // list.
                    if(throwTime > 0)
                    {
                        throwTime -= deltaTime;
                        trans.Translate(throwDir, Space.World);
                        trans.Rotate(throwAxis, Space.World);
                    }
                    else if(curScene != null)
                    {
                        curScene.removeObstacle(this);
                    }
                }
                else
                {
                    if(startMove)
					{
						checkMove(deltaTime);
					}
					else if(useDirectMove || useSplineMove)
					{
						if ((hero.body.position - trans.position).sqrMagnitude < startMoveDistance)
						{
							startMove = true;
                            // Starting to move also plays Jump, unless Jump is already the
                            // configured clip.
                            if (anim != null && animClip != null && !animClip.name.Equals("Jump"))
                                anim.Play("Jump");
						}
					}
                    // The configured clip plays once, at animSpeed, when the hero comes within
                    // doingAnimDis.
                    if(anim != null && animClip != null && !animPlayed)
                    {
					    if((hero.body.position - trans.position).sqrMagnitude < doingAnimDis)
					    {
						    animPlayed = true;
						    anim.Stop ();
						    anim[animClip.name].speed = animSpeed;
						    anim.Play (animClip.name, PlayMode.StopSameLayer);						
					    }
                    }
                }
                break;
            case ItemType.CrashBox:
                if(throwed)
                {
                    // For one second after crashBox, each piece moves by its own random direction
                    // per call; the box then leaves the obstacle list.
                    if(throwTime > 0)
                    {
                        throwTime -= deltaTime;
                        for(int i = crashedObjs.Length - 1; i >= 0; --i)
                            crashedObjs[i].Translate(crashDir[i], Space.World);
                    }
                    else if(curScene != null)
                    {
                        curScene.removeObstacle(this);
                    }
                }
                break;
            case ItemType.PoliceCar:
                if(!isHitHero)
                {
                    Vector3 heroPos = hero.body.position;
                    Vector3 itemPos = trans.position;
                    
                    // For the first 10 seconds the car jumps to 25 units per second whenever it is
                    // less than 5 units ahead of the hero, and otherwise slows by 1 unit per
                    // second.
                    if(movedTime < 10)
                    {
                        if (itemPos.z < heroPos.z + 5)
                        {
                            policeSpeed = 25;
                        }
                        else
                        {
                            policeSpeed -= 1 * deltaTime;
                        }
                        movedTime += deltaTime;
                        trans.Translate(new Vector3(0, 0, 1) * policeSpeed * deltaTime, Space.Self);
                    }
                    else if(movedTime < 20)
                    {
                        movedTime += deltaTime;
                        if(policeSpeed >= 0)
                        {
                            policeSpeed -= 0.1f;
                        }
                        trans.Translate(new Vector3(0, 0, 1) * policeSpeed * deltaTime, Space.Self);
                    }
                    else
                    {
                        policeSpeed = 0;
                    }
                }
                else
                {
                    throwed = true;
                    // Once hit, the car is taken off the game's police car list and thrown like
                    // other movers.
                    Game.instance.policeCar.Remove(this);
                }
                if(throwed)
                {
                    if(trans != null)
                    {
                        trans.Translate(throwDir * 0.2f, Space.World);
                        trans.Rotate(throwAxis, Space.World);

                        StartCoroutine(WaitAndDestroy(2f));
                    }
                }
                break;
            case ItemType.Boss:
                if(!isHitHero)
                {
                    Vector3 heroPos = hero.body.position;
                    Vector3 itemPos = trans.position;

                    // The boss follows the hero's x and stays 5 units above it, keeping its own z.
                    trans.position = new Vector3(Game.instance.hero.transform.position.x, Game.instance.hero.transform.position.y + 5f, trans.position.z);

                    // Every 600th frame a bomb is spawned at the boss if the boss is ahead of the
                    // hero and no bomb is alive.
                    if (Time.frameCount % 600 == 0)
                    {
                        if(trans.position.z > Game.instance.hero.trans.position.z && boom == null)
                        {
                            boom = (GameObject)Instantiate(Resources.Load("Props/Boom"));
                            boom.transform.position = trans.position;
                        }
                    }
                    if (boom != null)
                    {
                        // The bomb falls along local (0,-1,-0.1) scaled by the hero's forward
                        // speed until it is at or below height 1.
                        if (boom.transform.position.y > 1)
                        {
                            boom.transform.Translate(new Vector3(0, -1, -0.1f) * Hero._moveSpeed.z * deltaTime, Space.Self);
                        }
                    }

                    // For the first 20 seconds the boss runs at 50 while within 30 units ahead of
                    // the hero, and otherwise matches the hero's speed.
                    if(movedTime < 20)
                    {
                        if (itemPos.z < heroPos.z + 30)
                        {
                            policeSpeed = 50;
                        }
                        else
                        {
                            policeSpeed = Hero._moveSpeed.z;
                        }
                        movedTime += deltaTime;
                        trans.Translate(new Vector3(0, 0, 1) * policeSpeed * deltaTime, Space.Self);
                    }
                    else if(movedTime < 40)
                    {
                        movedTime += deltaTime;
                        if(policeSpeed >= 20)
                        {
                            policeSpeed -= 0.1f;
                        }
                        trans.Translate(new Vector3(0, 0, 1) * policeSpeed * deltaTime, Space.Self);
                    }
                    else if (movedTime >= 40)
                    {
                        movedTime += deltaTime;
                        policeSpeed = 20;
                        trans.Translate(new Vector3(0, 0, 1) * policeSpeed * deltaTime, Space.Self);
                    }
                    if(boom != null)
                    {
                        // A bomb left 20 units behind the hero is destroyed, which frees the slot
                        // for the next one.
                        if(boom.transform.position.z < Game.instance.hero.trans.position.z - 20)
                        {
                            Destroy(boom);
                        }
                    }
                }
                break;
        }
    }

    IEnumerator WaitAndDestroy(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // After the wait, only a MovingCar spawns the explosion prefab at its position before the
        // whole object is destroyed, so it is never reused through reset.
        if(trans.gameObject.GetComponent<Item>().type == ItemType.MovingCar)
        {
            Vector3 boomPos = trans.position;
            GameObject explosionPrefab = Resources.Load("Props/ExplodeEffect") as GameObject;
            //when the object is a car, add explode effect when the car is destroy.
            Instantiate(explosionPrefab, boomPos, Quaternion.identity);
            
        }
        Destroy(trans.gameObject);
    }

    void showGangAttackAnim()
    {
        // Plays Attack when the hero is within about 12.2 units (square root of 150), unless
        // Attack is the configured clip.
        if((hero.body.position - trans.position).sqrMagnitude < 150 && !animClip.name.Equals("Attack"))
        {
            anim.Play("Attack");
        }
    }

	void checkMove(float deltaTime)
    {
        // Advances movedTime and moves the item by directSpeed scaled to this step in its own
        // local space.
        movedTime += deltaTime;        

        trans.Translate(directSpeed * deltaTime, Space.Self);

        // Wheels turn by wheelRotateSpeed degrees per call only while passedTime is below 1; reset
        // sets it back to 0.
        if (carWheels != null && passedTime < 1)
        {
            for(int i = carWheels.Length - 1; i >= 0; --i)
            {
                carWheels[i].Rotate(wheelRotateSpeed, Space.Self);
            }
        }
    }

    public void throwAway(Vector3 dir)
    {
        // Marks the item as hit and thrown so the updateState branches switch to throw motion.
        hittedHero = true;      
        throwed = true;
        // Travel is the reverse of dir. The spin axis uses that reversed vector at a tenth of its
        // size before it is flattened to horizontal, so dir (0,1,-2) gives throwDir (0,0,2) and
        // throwAxis (0,-0.1,0.2).
        throwDir = -dir;
        throwAxis = throwDir * 0.1f;
        throwDir = new Vector3(throwDir.x, 0, throwDir.z);
        Game.instance.shakeCamera(new Vector2(0.05f, 0.03f));
        // Re-registers with the scene so the throw keeps being animated.
        if(curScene != null)
        {
            curScene.addObstacle(this);
        }
    }

    public void hitBounce()
    {
        // Ignores repeat bounces while a hit or bounce is already in progress.
        if(hittedHero || hittedBounce)
            return;
        hittedBounce = true;
        hero.checkSide();
		// The callback passed to IceTimer.Start with 0.05 clears both flags, so the item can
		// bounce the hero again.
		IceTimer.Start(0.05f, 1, null, () =>{
            hittedHero = false;
            hittedBounce = false;
		}, true);
    }

    public void hitDie()
    {
        Debug.Log("Hero Die!!!!!!!!!");
        // Sets the hero's static death flag; this item's own state is left unchanged.
        Hero.deading = true;
    }

    Vector3 absVector3(Vector3 vector)
    {
        // Returns the vector with each component made non-negative.
        vector.x = Mathf.Abs(vector.x);
        vector.y = Mathf.Abs(vector.y);
        vector.z = Mathf.Abs(vector.z);
        return vector;
    }

    public void remFromObstacle()
    {
        // Takes the item off its scene's obstacle list, if it has a scene.
        if(curScene != null)
            curScene.removeObstacle(this);
    }

    public void resetHijack()
    {
		if(curScene != null)
		{
        	// Moves the item back under its current scene before the usual reset.
        	trans.parent = curScene.transform;
		}
        reset();
    }

    public void gangDie()
    {
        // Restarts the configured clip at animSpeed; anim and animClip must both be set.
        anim.Stop();
        anim[animClip.name].speed = animSpeed;
        anim.Play(animClip.name, PlayMode.StopSameLayer);
    }

    void crashBox()
    {
        throwed = true;
        // Shortens the throw countdown to one second and shakes the camera harder than throwAway
        // does.
        throwTime = 1f;
        Game.instance.shakeCamera(new Vector2(0.07f, 0.04f));
        if(crashDir == null)
        {
            // The direction array is allocated on the first crash and reused afterwards;
            // crashedObjs must be non-null here.
            crashDir = new Vector3[crashedObjs.Length];
        }
        for(int i = crashDir.Length - 1; i >= 0; --i)
        {
            Vector3 randomDir = crashDir[i];
            randomDir.x = Random.Range(-0.5f, 0.5f);
            // Each crash rolls new directions: up to 0.5 units sideways per call and mostly
            // upward, between -0.005 and 0.2.
            randomDir.y = Random.Range(-0.005f, 0.2f);
            randomDir.z = Random.Range(-0.5f, 0.5f);
            crashDir[i] = randomDir;
        }
        // Re-registers so the scattering pieces are animated.
        if(curScene != null)
        {
            curScene.addObstacle(this);
        }
    }

	public void changeScene(Scene scene, bool removeOrigin)
	{
        // When leaving the old scene, the item is removed from it and reset before curScene is
        // switched; otherwise only the reference changes.
        if(removeOrigin)
        {
            if(curScene != null)
                curScene.removeItem(this, false);
            reset();
        }
        curScene = scene;
    }
}
