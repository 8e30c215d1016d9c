/*
 * Drives the player car: FixedUpdate moves it along +z at the shared static _moveSpeed, steers it
 * sideways from the A and D keys, and runs the timers in UpdateState. OnCollisionEnter chooses how
 * a hit plays out from the collider's tag and name and from the nitro and shield flags. A fatal
 * hit sets deading and slows Time.timeScale to 0.4, and then ResumeTime, called every fixed step,
 * starts one coroutine that restores the time scale and blows the car apart. Awake caches child
 * transforms that every later method uses. init(scene) resets the state for a new run and must
 * come before startRun, which moves on to curScene.nextScene. Many fields are static, so GameUI,
 * Game and CameraFoll read and write them directly, and they persist across instances.
 */
using UnityEngine;
using System.Collections;

public class Hero : MonoBehaviour
{
    public bool cankickGang = false;
    private float camDis;
    private float originCamH;
    private float camH;
    /// <summary>
    /// Only x is written, always as 2.67 times roadIdx, so it holds the lateral offset of the
    /// chosen lane (-2.67, 0 or 2.67).
    /// </summary>
    private Vector3 direction = Vector3.zero;
    public WrapMode wrapMode = WrapMode.Once;

    public DirectInput curDirect = DirectInput.Null;
    public float jumpForce = 5f;
    public float springForce = 12f;
    [HideInInspector]
    public Transform trans;
    [HideInInspector]
    public Transform body;
    private Transform detectGroundObj;
    private BoxCollider upCollider;
    private Vector3 curTouchPos;
    private bool activeInput = false;
    /// <summary>
    /// A value of -1 means no flash countdown is running; flash() sets it to 1.5 seconds.
    /// </summary>
    private float flashTime = -1f;
    private float flashInterval = 0.1f;
    private float initSpeed = 0.16f;
    public float moveSpeed = 0.16f;
    private int groundLayerMask;
    private float passedTime = 0;
    [HideInInspector]
    public Scene curScene;
    private Spline curSpline;
    private float curSplineLen;
    private string curStateName;
    private Rigidbody rigid;
    private bool startShowing = true;
    private bool readyShow = true;
    private float updateUITime = 0.2f;
    [HideInInspector]
    public Transform cycleGold;
    public Transform WheelFL;
    public Transform WheelFR;
    public Transform WheelBL;
    public Transform WheelBR;
    private Transform detectOtherObj;
    private Ray ray = new Ray();
    private float initRunSoundTime = 0.5f;
    private float runSoundTime = 0.5f;
    public Transform centerOfMass;
    private Transform shadow;

    private float goldEffectTime = 0.1f;
    private bool canUpdateDis = true;
    private bool camFollowY = true;
    private bool roofLinking;
    private bool roofLinkHeroTurn;
    private bool roofLinkCamTurn;
    private Vector3 pauseVelocity;
    private bool pauseGravityState;
    private bool paused = false;
    private float hijackTime = 0;
    private Transform car;
    private Item carItem;
    private bool hijacked = false;
    private int giveFiveTimes = 0;
    private bool speedState = false;
    private float speedTime;
    private float keyInputTime;
	/// <summary>
	/// Static flag shared by all code. While it is true, Update skips keyboard input and
	/// FixedUpdate stops moving the car and calls dead() instead. init() clears it.
	/// </summary>
	public static bool deading = false;
    public static bool isDead = false;
    public static bool flashState = false;
    public static bool hijackState = false;
    public static bool rewardState = false;
    /// <summary>
    /// Height of the current spline's start point. flash() and startRun use it as the floor for the
    /// car's y, and coinReward lifts the car 5 above it.
    /// </summary>
    public static float curSceneY = 0;
    /// <summary>
    /// Lane index: -1 is left, 0 is centre and 1 is right. checkSide, checkNearRoad and coinReward
    /// write it.
    /// </summary>
    public static int roadIdx = 0;
    public static bool fightingBoss = false;
    public static int toolScore = 0;

    //玩家总移动距离=总距离+片段距离
    private static float totalMoveDis = 0;
    private static float curSplineDis = 0;

    private Transform magnet;
    private bool magnetStarted = false;
    private Transform shieldEffect;
    private bool shieldStarted = false;
    private Transform goldEffect;
    private Transform nitro;
    public bool isAddPower = false;
    public bool nitroStarted = false;
    public bool nitroOver = false;
    private Transform dust;

    public static int ImpactNum = 0;	//撞车数量.

    private float magnetTime = 0;
    /// <summary>
    /// Base forward speed. It seeds _moveSpeed and is the speed that hideGuide restores.
    /// </summary>
    public static float velocity = 20f;

    /// <summary>
    /// Per-second world displacement applied in FixedUpdate. Only z is ever non-zero. Being static,
    /// it keeps its value between runs unless something sets it again.
    /// </summary>
    public static Vector3 _moveSpeed = new Vector3(0f, 0f, velocity);

    private bool guidePausing = false;
    private float guidePauseTime = 0f;

    private Transform leftStone;
    private Transform rightStone;
    private ParticleEmitter leftStoneEmit;
    private ParticleEmitter rightStoneEmit;

    private Ray rayForward;
    private Ray rayBack;

    private Transform explodeEffect;
    private bool isRay = false;
    private bool tweenTimeScale;

    void Awake()
    {
		// Every child looked up here (Body, DetectGround, UpCollider, Stones, Explode and the
		// rest) must exist, because later code uses these references without null checks.
		Application.targetFrameRate = 30;
        trans = transform;
        body = trans.Find("Body");
        rigid = rigidbody;
        detectGroundObj = body.Find("DetectGround");
        detectOtherObj = body.Find("DetectOther");
        upCollider = body.Find("UpCollider").GetComponent<BoxCollider>();
        upCollider.enabled = true;
        shadow = body.Find("Shadow");
        shieldEffect = body.Find("Shield");
        goldEffect = body.Find("Gold");
        cycleGold = body.Find("Cycle");
        magnet = body.Find("Magnet");
        nitro = body.Find("Nitro");

        dust = body.Find("Dust");

        leftStone = body.Find("StonesLeft");
        rightStone = body.Find("StonesRight");
        leftStoneEmit = leftStone.GetComponent<ParticleEmitter>();
        rightStoneEmit = rightStone.GetComponent<ParticleEmitter>();

        explodeEffect = trans.Find("Explode");
        explodeEffect.gameObject.SetActive(false);

        // Used by the downward ground rays, so both ground and obstacle surfaces count as footing.
        groundLayerMask = LayerMask.GetMask(
            "Ground",
            "Obstacle");
    }
	/// <summary>
	/// Set by any fatal collision. It blocks a second "Die" death and arms the one-time time-scale
	/// restore in ResumeTime.
	/// </summary>
	bool isBoom = false;
    /// <summary>
    /// Makes sure the body explosion force and the effect in CarBoom happen only once per run.
    /// </summary>
    bool bodyBoom = false;

    // Use this for initialization
    void Start()
    {
        // Same start placement and effect reset as init(), so the car is positioned correctly even
        // before init runs.
        trans.position = new Vector3(0, 0.55f, 15);
        leftStone.gameObject.SetActive(false);
        rightStone.gameObject.SetActive(false);

		isBoom = false;
        bodyBoom = false;
        tweenTimeScale = false;
    }
	
    void Update()
    {
        // Input is read per rendered frame, because GetKeyDown and GetKeyUp are only reliable in
        // Update. The result is stored in curDirect, which the physics step consumes.
        if (!Hero.deading)
        {
            KeyInput();
        }
    }    

    void WheelRotate()
    {
        if (WheelFL!=null&&WheelFR!=null&&WheelBL!=null&&WheelBR!=null)
        {
            // Each wheel turns a fixed 10 degrees per physics step whatever the speed, so the spin
            // rate follows the fixed step rate and not how fast the car goes.
            WheelFL.Rotate(Vector3.right*10,Space.Self);
            WheelFR.Rotate(Vector3.right * 10, Space.Self);
            WheelBL.Rotate(Vector3.right * 10, Space.Self);
            WheelBR.Rotate(Vector3.right * 10, Space.Self);
        }
    }

    void FixedUpdate()
    {
        if (!Hero.deading)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so at 20 units/s and a
            // 0.02 s step the car advances 0.4 per step. curSplineDis accumulates the same
            // distance.
            trans.position += _moveSpeed * Time.deltaTime;
            curSplineDis += _moveSpeed.z * Time.deltaTime;
            // Slow acceleration ramp that stops at 30 and pauses during nitro. The test uses the
            // rendered-frame counter, so every fixed step that runs during a qualifying frame adds
            // 0.01. At a 30 fps target that is about five qualifying frames per second, roughly
            // +0.05 units/s each second.
            if (Time.frameCount % 6==0 && _moveSpeed.z < 30 && !nitroStarted)
            {
                _moveSpeed = new Vector3(0f, 0f, _moveSpeed.z + 0.01f);
            }
            WheelRotate();
            UpdateDirect();
            UpdateState();
            if (centerOfMass != null)
            {
                // Reapplied every step so a centerOfMass marker moved at runtime keeps steering
                // the rigidbody's balance.
                trans.rigidbody.centerOfMass = centerOfMass.localPosition;
            }
        }
        else
        {
            // Only reasserts the flag; the death sequence itself is driven from OnCollisionEnter
            // and ResumeTime.
            dead();
        }

		// This runs every fixed step; while isBoom is true the resume coroutine starts only once.
		ResumeTime ();
    }
    /// <summary>
    /// Direction passed to Item.throwAway. It is a field, so a "Bounce" hit while steering neither
    /// left nor right reuses the value from the previous collision.
    /// </summary>
    Vector3 directFly;

    void OnCollisionEnter(Collision collision)
    {
        // Only the first contact point decides the outcome, so a collision touching several
        // colliders is classified by just one of them.
        ContactPoint contact = collision.contacts[0];
        // Contacts with colliders named "Collider" are ignored completely: no death, no throw and
        // no impact count.
        if (contact.otherCollider.name == "Collider")
        {
            return;
        }
        GameObject go = contact.otherCollider.gameObject;
        // A "Boom" tagged object kills the car even under nitro or shield, because it is checked
        // first. Like the "Die" branch it shows game over and saves coin and best score.
        if (contact.otherCollider.gameObject.tag == "Boom")
        {
            isBoom = true;
            // The sideways kick is forced to at least magnitude 1. For example, a roll of 0.4
            // becomes 3 and a roll of -2.1 stays -2.1, so the wreck always visibly veers.
            float boomX = UnityEngine.Random.Range(-3f, 3f);
            if (boomX > -1 && boomX < 1)
            {
                boomX = 3;
            }
            if (PlayerData.isSoundOn)
            {
                AudioPlayer.instance.playSound(9);
            }
            // A VelocityChange force ignores mass: the car instantly gains (boomX, 8, 10) m/s,
            // which launches it up, forward and to the side.
            trans.gameObject.rigidbody.AddForce(boomX, 8, 10, ForceMode.VelocityChange);
            trans.Rotate(new Vector3(-5, 1, 5), Space.Self);
            Hero.deading = true;
            GameUI._instance.ShowGameOver();
            PlayerData.updateCoin(PlayerData.Coin + GameUI.coin);
            if (GameUI.score > PlayerData.BestScore)
            {
                PlayerData.updateBestScore(GameUI.score);
            }
            // Slow motion for the crash. ResumeTime's coroutine puts it back to 1 after 1.5 scaled
            // seconds.
            Time.timeScale = .4f;
            return;
        }
		// Under nitro, obstacle cars are knocked away instead of stopping the car. Only colliders
		// whose parent is tagged "OBS" are handled; any other contact does nothing here.
		if (nitroStarted) {
            if (go.transform.parent != null && go.transform.parent.tag == "OBS")
            {
                if (go.GetComponent<BoxCollider>() != null)
                {
                    // Turning the obstacle's box into a trigger stops further physical contact
                    // with it, so the same car cannot be hit again or push the player while it
                    // flies off.
                    go.GetComponent<BoxCollider>().isTrigger = true;
                }
                
                if (contact.otherCollider.name == "Bounce")
                {
                    // The impact counter feeds the score (500 per hit) and the spawn flags. For
                    // example, if GameConfig.ADDPOLICENUM were 5, hits 1 to 4 would clear Game's
                    // addPoliceCar and addBoss, and hit 5 would leave them as they are.
                    ImpactNum++;
                    if (ImpactNum % GameConfig.ADDPOLICENUM != 0)
                    {
                        Game.instance.addPoliceCar = false;
                        Game.instance.addBoss = false;
                    }

                    // Glancing "Bounce" hits throw the other car back and away from the side the
                    // player is steering toward. Any other collider name throws it straight back
                    // at (0,0,-3).
                    if (curDirect == DirectInput.Left)
                    {
                        directFly = new Vector3(1f, 0, -1f);
                    }
                    else if (curDirect == DirectInput.Right)
                    {
                        directFly = new Vector3(-1f, 0, -1f);
                    }
                }
                else
                {
                    directFly = new Vector3(0f, 0, -3f);
                }

                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(10);
                }
                // The "OBS" parent must carry an Item component; it is marked as hit so its own
                // logic knows the player struck it.
                Item item = go.transform.parent.GetComponent<Item>();
                item.isHitHero = true;
                item.throwAway(directFly);
            }
		}
		//无保护，直接撞死
		else if (contact.otherCollider.name == "Die" && !isBoom)
        {
            //有保护罩，整体撞飞，状态不变
            if (shieldStarted)
            {
                if (go.transform.parent != null && go.transform.parent.tag == "OBS")
                {
                    go.GetComponent<BoxCollider>().isTrigger = true;
                    if (contact.otherCollider.name == "Bounce")
                    {
                        if (curDirect == DirectInput.Left)
                        {
                            directFly = new Vector3(1f, 0, -1f);
                        }
                        else if (curDirect == DirectInput.Right)
                        {
                            directFly = new Vector3(-1f, 0, -1f);
                        }
                    }
                    else
                    {
                        directFly = new Vector3(0f, 0, -3f);
                    }
                    if (PlayerData.isSoundOn)
                    {
                        AudioPlayer.instance.playSound(8);
                    }
                    Item item = go.transform.parent.GetComponent<Item>();
                    item.isHitHero = true;
                    item.throwAway(directFly);
                }

                // Setting the remaining shield time to zero on GameUI makes one absorbed crash use
                // up the shield.
                GameUI._instance.shieldLastTime = 0;
            }
            //无保护罩，动画后死亡
            else
            {
                // Same crash sequence as the "Boom" branch: launch, slow motion, game over, and
                // saving the coin total and the best score.
                isBoom = true;
                float boomX = UnityEngine.Random.Range(-3f, 3f);
                if (boomX > -1 && boomX < 1)
                {
                    boomX = 3;
                }
                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(9);
                }
                trans.gameObject.rigidbody.AddForce(boomX, 8, 10, ForceMode.VelocityChange);
                trans.Rotate(new Vector3(-5, 1, 5), Space.Self);
                Hero.deading = true;
				GameUI._instance.ShowGameOver();
                PlayerData.updateCoin(PlayerData.Coin + GameUI.coin );
                    if (GameUI.score > PlayerData.BestScore)
                    {
                        PlayerData.updateBestScore(GameUI.score);
                    }
                Time.timeScale = .4f;
            }
            return;
        }
        //撞车
        else if (go.transform.parent != null && go.transform.parent.tag == "OBS")
        {
            // Ordinary obstacle contact without nitro or shield. Only MovingCar and PoliceCar
            // items react; other item types are marked as hit and nothing more happens.
            Item item = go.transform.parent.GetComponent<Item>();
            item.isHitHero = true;
            if (contact.otherCollider.name == "Bounce")
            {
                if (curDirect == DirectInput.Left)
                {
                    directFly = new Vector3(1f, 0, -1f);
                }
                else if (curDirect == DirectInput.Right)
                {
                    directFly = new Vector3(-1f, 0, -1f);
                }
            }
            else
            {
                directFly = new Vector3(0f, 0, -3f);
            }

            if (item.type == Item.ItemType.MovingCar || item.type == Item.ItemType.PoliceCar)
            {
                Quaternion bodyDirf = Quaternion.Euler(0, 0, 0);
                // With a factor of 0.1 times the step (0.002 at 0.02 s) this single call barely
                // moves the rotation toward straight.
                trans.rotation = Quaternion.Lerp(trans.rotation, bodyDirf, 0.1f * Time.deltaTime);
                item.throwAway(directFly);
                // Kicks the player car back toward the side it came from, so a side-swipe bounces
                // it off instead of overlapping the other car.
                BackOriginPos();
                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(8);
                }
                if (!Hero.deading)
                {
                    // Flags the hit for other code to read as earned power, but only while the car
                    // is not in its death sequence.
                    isAddPower = true;
                }
                ImpactNum++;
                if (ImpactNum % GameConfig.ADDPOLICENUM != 0)
                {
                    Game.instance.addPoliceCar = false;
                    Game.instance.addBoss = false;
                }
            }
        }
    }

    /// <summary>
    /// Only acts while steering left or right. The 5 m/s sideways velocity change points opposite
    /// the steering direction, and the matching stone effect runs until WaitAndResumePos hides it
    /// 0.1 s later.
    /// </summary>
    public void BackOriginPos()
    {
        if (curDirect == DirectInput.Left)
        {            
            ShowLeftStone();            
            trans.gameObject.rigidbody.AddForce(5,0,0, ForceMode.VelocityChange);
            StartCoroutine(WaitAndResumePos(0.1f));
        }
        if (curDirect == DirectInput.Right)
        {
            ShowRightStone();
            trans.gameObject.rigidbody.AddForce(-5, 0, 0, ForceMode.VelocityChange);
            StartCoroutine(WaitAndResumePos(0.1f));
        }
    }

    /// <summary>
    /// After the wait it hides both stone effects and nudges the rotation toward straight once. The
    /// Lerp uses a tiny factor, so most straightening comes from UpdateDirect.
    /// </summary>
    IEnumerator WaitAndResumePos(float waitTime)
    {        
        yield return new WaitForSeconds(waitTime);
        Quaternion bodyDirf = Quaternion.Euler(0, 0, 0);
        trans.rotation = Quaternion.Lerp(trans.rotation, bodyDirf, Time.deltaTime * 1);
        HideLeftStone();
        HideRightStone();
    }

	/// <summary>
	/// The tweenTimeScale latch makes sure the restore coroutine starts once per death even though
	/// this runs on every physics step. init() and Start() clear the latch.
	/// </summary>
	public void ResumeTime(){
        if (isBoom && !tweenTimeScale)
        {
            tweenTimeScale = true;
            StartCoroutine(WaitAndResumeTimeScale(1.5f));
        }
		
	}
	IEnumerator WaitAndResumeTimeScale(float waitTime){
        
	    // WaitForSeconds counts scaled time, so with the crash time scale of 0.4, 1.5 seconds here
	    // takes 3.75 real seconds.
	    yield return new WaitForSeconds(waitTime);
		Time.timeScale=1;
        CarBoom();
	}

    /// <summary>
    /// Breaks the car apart. Each wheel gets its own Rigidbody and an outward VelocityChange kick,
    /// then the body gets an explosion force and the explosion child is shown.
    /// </summary>
    public void CarBoom()
    {
        // A wheel that already has a Rigidbody is skipped, so a repeated call does not add a
        // second component or kick it again.
        if (WheelFL != null && !(WheelFL.gameObject.rigidbody))
        {
            Rigidbody tmpFL = WheelFL.gameObject.AddComponent("Rigidbody") as Rigidbody;
            tmpFL.AddForce(-2, 5, 8, ForceMode.VelocityChange);
        }

            if (WheelFR != null && !(WheelFR.gameObject.rigidbody))
            {
                Rigidbody tmpFR = WheelFR.gameObject.AddComponent("Rigidbody") as Rigidbody;
                tmpFR.AddForce(2, 4, 8, ForceMode.VelocityChange);
            }
            if (WheelBL != null && !(WheelBL.gameObject.rigidbody))
            {
                Rigidbody tmpBL = WheelBL.gameObject.AddComponent("Rigidbody") as Rigidbody;
                tmpBL.AddForce(2, 4, 6, ForceMode.VelocityChange);
            }
            if (WheelBR != null && !(WheelBR.gameObject.rigidbody))
            {
                Rigidbody tmpBR = WheelBR.gameObject.AddComponent("Rigidbody") as Rigidbody;
                tmpBR.AddForce(2, 5, 6, ForceMode.VelocityChange);
            }
            // The body blast and the effect happen only on the first call per run; init() resets
            // bodyBoom.
            if (!bodyBoom)
            {
                Vector3 explosionPos = trans.position;
                trans.gameObject.rigidbody.AddExplosionForce(50000f, explosionPos, 0f, 50000f);
                bodyBoom = true;
                explodeEffect.gameObject.SetActive(true);
            }
    }

    /// <summary>
    /// Resets the car for a new run on the given scene. scene.spline must be set, because its
    /// length and start height are read right away. It also zeroes the static distance and impact
    /// counters and the camera's travelled distance.
    /// </summary>
    public void init(Scene scene)
    {
        rigid.useGravity = true;
        rigid.velocity = Global.VECTOR_ZERO;
        upCollider.enabled = true;
        deading = false;
        isDead = false;
        flashState = false;
        activeInput = false;
        flashTime = -1f;
        shadow.gameObject.SetActive(true);
        runSoundTime = initRunSoundTime = 0.5f;
        goldEffectTime = 0.1f;
        shieldEffect.gameObject.SetActive(false);
        goldEffect.gameObject.SetActive(false);
        magnet.gameObject.SetActive(false);
        nitro.gameObject.SetActive(false);

        curScene = scene;
        curSpline = scene.spline;
        curSplineLen = curSpline.Length;
        curSceneY = curSpline.GetPositionOnSpline(0).y;
        trans.position = new Vector3(0, 0.55f, 15);
        leftStone.gameObject.SetActive(false);
        rightStone.gameObject.SetActive(false);
		
		isBoom = false;
        bodyBoom = false;
        tweenTimeScale = false;

        // Resetting these three shared counters makes getMoveDis and the score in updateUI start
        // again from zero.
        CameraFoll.moveDis = 0;
        totalMoveDis = curSplineDis = 0;
        ImpactNum = 0;
    }

	/// <summary>
	/// The per-press checks catch W and S, which only set Up or Down on the frame they are pressed.
	/// The held checks then let A take priority over D on every frame both are down.
	/// </summary>
	private void KeyInput(){
        if (Input.GetKeyDown("a"))
        {
            curDirect = DirectInput.Left;
            keyInputTime = 0;
        }
        else if (Input.GetKeyDown("d"))
        {
            curDirect = DirectInput.Right;
            keyInputTime = 0;
        }
        else if (Input.GetKeyDown("w"))
        {
            curDirect = DirectInput.Up;
            keyInputTime = 0;
        }
        else if (Input.GetKeyDown("s"))
        {
            curDirect = DirectInput.Down;
            keyInputTime = 0;
        }

        // Holding A or D overrides an Up or Down set by a press on the same frame, so the lateral
        // keys win.
        if (Input.GetKey("a"))
        {
            curDirect = DirectInput.Left;
            keyInputTime = 0;
        }
        else if (Input.GetKey("d"))
        {
            curDirect = DirectInput.Right;
            keyInputTime = 0;
        }

        // Releasing A (or D) clears the direction even if the other key is still held. The held
        // check on the next frame then restores it: for example, release A while holding D gives
        // Null for one frame, then Right.
        if (Input.GetKeyUp("a"))
        {
            curDirect = DirectInput.Null;
            keyInputTime = 0;
        }
        else if (Input.GetKeyUp("d"))
        {
            curDirect = DirectInput.Null;
            keyInputTime = 0;
        }
    }

    /// <summary>
    /// Turns curDirect into sideways motion each physics step. Inside the road edges
    /// Global.SIDEDIS[0] and [1] the car yaws 15 degrees and slides. Past an edge it straightens,
    /// is eased back to the edge, and shows the scraping stone effect on that side. Up and Down
    /// have no branch, so they leave the car as it is.
    /// </summary>
    private void UpdateDirect()
    {
        if (curDirect == DirectInput.Null)
        {
            Quaternion bodyDirn = Quaternion.Euler(0, 0, 0);
            // Eases back to straight ahead. With a 0.02 s step the factor is 0.16, closing about
            // 16% of the remaining angle per step.
            trans.rotation = Quaternion.Lerp(trans.rotation, bodyDirn, Time.deltaTime * 8);
            HideLeftStone();
            HideRightStone();
        }

        if (curDirect == DirectInput.Left)
        {
            if (trans.position.x >= Global.SIDEDIS[0])
            {
                HideRightStone();
                Quaternion bodyDirl = Quaternion.Euler(0, -15, 0);
                trans.rotation = Quaternion.Lerp(trans.rotation, bodyDirl, Time.deltaTime * 5);
                trans.position -= new Vector3(Global.MOVEDIS[0], 0,0)* Time.deltaTime*5;
            }
            else
            {
                ShowLeftStone();
                Quaternion bodyDirn = Quaternion.Euler(0, 0, 0);
                trans.rotation = Quaternion.Lerp(trans.rotation, bodyDirn, Time.deltaTime * 8);
                // Pulls x back toward the edge by a fifth of the step per call (10% at 0.02 s), so
                // overshoot past the boundary decays smoothly instead of snapping.
                trans.position = Vector3.Lerp(trans.position, new Vector3(Global.SIDEDIS[0], trans.position.y, trans.position.z), Time.deltaTime * 5);
            }
        }
        if (curDirect == DirectInput.Right)
        {
            if (trans.position.x <= Global.SIDEDIS[1])
            {
                HideLeftStone();
                Quaternion bodyDirr = Quaternion.Euler(0, 15, 0);
                trans.rotation = Quaternion.Lerp(trans.rotation, bodyDirr, Time.deltaTime * 5);
                trans.position += new Vector3(Global.MOVEDIS[0], 0, 0) * Time.deltaTime * 5;
            }
            else
            {
                ShowRightStone();
                Quaternion bodyDirn = Quaternion.Euler(0, 0, 0);
                trans.rotation = Quaternion.Lerp(trans.rotation, bodyDirn, Time.deltaTime * 8);
                trans.position = Vector3.Lerp(trans.position, new Vector3(Global.SIDEDIS[1], trans.position.y, trans.position.z), Time.deltaTime * 5);
            }
        }

    }

    /// <summary>
    /// Showing or hiding a stone activates the object and toggles the emitter together, so the
    /// particles stop when the object is hidden.
    /// </summary>
    void ShowLeftStone()
    {
        leftStone.gameObject.SetActive(true);
        leftStoneEmit.emit = true;
    }

    void HideLeftStone()
    {
        leftStone.gameObject.SetActive(false);
        leftStoneEmit.emit = false;
    }

    void ShowRightStone()
    {
        rightStone.gameObject.SetActive(true);
        rightStoneEmit.emit = true;
    }

    void HideRightStone()
    {
        rightStone.gameObject.SetActive(false);
        rightStoneEmit.emit = false;
    }

    /// <summary>
    /// Ray origins 1 unit up and 1.5 ahead of or 0.5 behind the car's pivot, so sideways probes
    /// check the front and the rear of the car.
    /// </summary>
    Vector3 _rayTransF = new Vector3(0f, 1f, 1.5f);
    Vector3 _rayTransB = new Vector3(0f, 1f, -0.5f);

    /// <summary>
    /// Casts two 0.5-long rays to the car's left, and a hit by either counts. The hit collider's
    /// parent is read without a check, so any object hit must have a parent.
    /// </summary>
    public void raycastLeft()
    {
        rayForward = new Ray(trans.position + _rayTransF, -trans.right);
        rayBack = new Ray(trans.position + _rayTransB, -trans.right);
        RaycastHit hit;
        if (Physics.Raycast(rayForward, out hit, .5f) || Physics.Raycast(rayBack, out hit, .5f))
        {
            Debug.DrawLine(ray.origin, hit.point);
            GameObject go = hit.collider.gameObject.transform.parent.gameObject;
            if (go.tag == "OBS")
            {
                Item item = go.GetComponent<Item>();
            } 
        }
    }

    public void raycastRight()
    {
        rayForward = new Ray(trans.position + _rayTransF, trans.right);
        rayBack = new Ray(trans.position + _rayTransB, trans.right);
        RaycastHit hit;
        if (Physics.Raycast(rayForward, out hit, .5f) || Physics.Raycast(rayBack, out hit, .5f))
        {
            GameObject go = hit.collider.gameObject.transform.parent.gameObject;
            if (go.tag == "OBS")
            {
                Item item = go.GetComponent<Item>();
            }   
        }
    }

    /// <summary>
    /// Casts straight down from the DetectGround marker against ground and obstacle layers. This
    /// and isDetectedOther share the ray field, so each call overwrites the other's origin.
    /// </summary>
    private bool isGrounded(float dis = 0.4f)
    {
        ray.origin = detectGroundObj.position;
        ray.direction = Global.VECTOR_DOWN;
        if (Physics.Raycast(ray, dis, groundLayerMask))
        {
            return true;
        }
        return false;
    }

    private bool isDetectedOther(float dis = 0.6f)
    {
        ray.origin = detectOtherObj.position;
        ray.direction = Global.VECTOR_DOWN;
        if (Physics.Raycast(ray, dis, groundLayerMask))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only sets the static flag. The crash effects live in OnCollisionEnter and CarBoom.
    /// </summary>
    public void dead()
    {
        deading = true;
    }

    /// <summary>
    /// Starts or refreshes a 1.5 s flash state. On a repeat call while flashing, only the timer is
    /// refreshed and the position is left alone. On a fresh start the car is lifted to at least the
    /// spline's start height, so it is never below the track.
    /// </summary>
    public void flash()
    {
        if (flashState)
        {
            flashTime = 1.5f;
            return;
        }
        Vector3 vec = trans.position;
        if (vec.y < curSceneY)
        {
            vec.y = curSceneY;
        }
        trans.position = vec;
        flashState = true;
        flashTime = 1.5f;
        flashInterval = 0.1f;
    }

    public void shakeCamera()
    {
    }

    /// <summary>
    /// Runs once per physics step and advances every timer by the fixed step: UI refresh, flash,
    /// gold effect, hijack, and speed boost.
    /// </summary>
    private void UpdateState()
    {
        float deltatime = Time.fixedDeltaTime;
        if (!fightingBoss)
        {
            // The score UI refreshes every 0.2 s rather than every step, and pauses entirely
            // during a boss fight.
            updateUITime -= deltatime;
            if (updateUITime < 0)
            {
                updateUITime = 0.2f;
                updateUI();
            }
        }

        // When the 1.5 s run out, flashState clears and flashTime returns to the -1 sentinel.
        // flashInterval only cycles at 0.1 s while active.
        if (flashState)
        {
            flashTime -= deltatime;
            if (flashTime > 0)
            {
                flashInterval -= deltatime;
                if (flashInterval <= 0)
                {
                    flashInterval = 0.1f;
                }
            } else
            {
                flashState = false;
                flashTime = -1;
            }
        }

        // The gold pickup effect stays visible for the time eatGold set (0.2 s) and is hidden the
        // step the countdown crosses zero. It is not touched again until the next eatGold.
        if (goldEffectTime > 0)
        {
            goldEffectTime -= deltatime;
            if (goldEffectTime < 0)
            {
                goldEffect.gameObject.SetActive(false);
            }
        }
        // When the hijack timer ends, the car is snapped to the nearest lane, released from its
        // parent, made to jump with jumpForce and enter the flash state, and its speed is
        // restored. hijackTime is then set to 0.8 so the branch below keeps updating the abandoned
        // car.
        if (hijackState)
        {
            hijackTime -= deltatime;
            if (hijackTime < 0)
            {
                hijackState = false;
                body.localEulerAngles = Global.VECTOR_ZERO;
                checkNearRoad();
                car.parent = null;
                hijackTime = 0.8f;
                upCollider.enabled = true;
                rigid.AddForce(0f, jumpForce, 0f, ForceMode.VelocityChange);
                flash();
                resetSpeed();
            }
        }
        else if (carItem != null && hijackTime > 0)
        {
            // Still runs when hijackState is false: for 0.8 s after leaving a hijacked car, that
            // car keeps updating, then it is recycled and the player flashes again.
            hijackTime -= deltatime;
            carItem.updateState();
            if (hijackTime < 0)
            {
                recycleHijackCar();
                flash();
            }
        }
        // A speed pickup lasts 0.5 s, after which resetSpeed returns z to the saved
        // CameraFoll.tempSpeed.
        if (speedState)
        {
            speedTime -= deltatime;
            if (speedTime < 0)
            {
                speedState = false;
                resetSpeed();
            }
        }
    }

    /// <summary>
    /// The lane change uses hysteresis: leaving the centre needs an offset past 1.7, returning
    /// needs one back inside 0.5. The car therefore does not flicker between lanes near a boundary.
    /// Lanes sit 2.67 apart.
    /// </summary>
    public void checkSide()
    {
        float tmpx = body.localPosition.x;
        if (roadIdx == 0)
        {
            if (tmpx < -1.7f)
            {
                roadIdx = -1;
                Game.instance.shakeCamera(new Vector2(.1f,.1f));
            }

            else if (tmpx > 1.7f)
            {
                roadIdx = 1;
                Game.instance.shakeCamera(new Vector2(.1f, .1f));
            }
        }
        else if (roadIdx == -1)
        {
            if (tmpx > -0.5f)
            {
                roadIdx = 0;
                Game.instance.shakeCamera(new Vector2(.1f, .1f));
            }
        }
        else if (roadIdx == 1)
        {
            if (tmpx < 0.5f)
            {
                roadIdx = 0;
                Game.instance.shakeCamera(new Vector2(.1f, .1f));
            }
        }
        // For example, roadIdx -1 gives a target offset of -2.67.
        direction.x = 2.67f * roadIdx;
    }

    /// <summary>
    /// Moves on to the next scene's spline and puts the car at its start height. The new speed is
    /// 21 divided by the spline length: a 210-long spline gives 0.1.
    /// </summary>
    public void startRun()
    {
        passedTime = 0;
        curScene = curScene.nextScene;
        curSpline = curScene.spline;
        curSplineLen = curSpline.Length;
        curSceneY = curSpline.GetPositionOnSpline(0f).y;
        rigid.useGravity = true;
        upCollider.enabled = true;
        Vector3 tempVec = trans.position;
        tempVec.y = curSceneY;
        trans.position = tempVec;
        initSpeed = 21 / curSplineLen;
        setMoveSpeed(initSpeed);
        runSoundTime = initRunSoundTime = 0.5f;
        startShowing = false;
        // Starts an IceTimer with 0.7 and 1 whose callback calls GameUI.showBlood.
        IceTimer.Start (0.7f, 1, null, () => GameUI.showBlood(), true);
    }

    /// <summary>
    /// Score is distance times 5 plus coins times 4 plus 500 per impact. For example, 100 distance,
    /// 10 coins and 2 impacts give 500 + 40 + 1000 = 1540.
    /// </summary>
    private void updateUI()
    {
        GameUI.score = (int)(CameraFoll.moveDis * 5 + GameUI.coin * 4 + ImpactCar());
        GameUI.updateScore();
    }

    public int ImpactCar()
    {
        return ImpactNum * 500;
    }

    /// <summary>
    /// Sets the forward speed to 1.5 times the speed chosen by the last startRun.
    /// </summary>
    public void startSway()
    {
        setMoveSpeed(initSpeed * 1.5f);
    }

    /// <summary>
    /// Returns forward speed to the value saved by eatSpeed or by UseNitro. Both write the same
    /// CameraFoll.tempSpeed, so whichever saved last wins.
    /// </summary>
    void resetSpeed()
    {
        _moveSpeed.z = CameraFoll.tempSpeed;
    }

    public void UseMagnet(bool use)
    {
        if (use)
        {
            if (!magnetStarted)
            {
                magnetStarted = true;
                // The ring is deactivated first so ShowMagnet's activeSelf guard lets the pulse
                // loop start.
                magnet.gameObject.SetActive(false);
                StartMagnetEffect();
            }
        }
        else
        {
            magnetStarted = false;
        }
    }

    public void UseNitro(bool use)
    {
        if (use)
        {
            // The speed is saved only when nitro starts, so a second nitro keeps the speed from
            // before the first.
            if (!nitroStarted)
            {
                CameraFoll.tempSpeed = _moveSpeed.z;
                nitroStarted = true;
                // Deactivated first for the same reason as the magnet: ShowNitro returns early if
                // the object is already active.
                nitro.gameObject.SetActive(false);
                StartNitroEffect();
            }
        }
        else
        {
            nitroStarted = false;
            nitroOver = true;
        }
    }

    void FarCamera()
    {
    }

    /// <summary>
    /// The started flag makes repeat activations do nothing until the shield is turned off.
    /// </summary>
    public void UseShield(bool use)
    {
        if (use)
        {
            if (!shieldStarted)
            {
                shieldStarted = true;
                shieldEffect.gameObject.SetActive(true);
                StartShieldEffect();
            }
        }
        else
        {
            shieldStarted = false;
            shieldEffect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each pickup restarts the 0.2 s gold effect timer counted down in UpdateState.
    /// </summary>
    public void eatGold()
    {
        goldEffectTime = 0.2f;
        goldEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stores the gravity and velocity state and then freezes the rigidbody. The paused guard stops
    /// a second call from overwriting the saved velocity with zero.
    /// </summary>
    public void gamePause()
    {
        if (!paused)
        {
            paused = true;
            pauseGravityState = rigid.useGravity;
            pauseVelocity = rigid.velocity;
            rigid.useGravity = false;
            rigid.velocity = Global.VECTOR_ZERO;
        }
    }

    /// <summary>
    /// Restores exactly what gamePause stored; without a matching pause it does nothing.
    /// </summary>
    public void gameResume()
    {
        if (paused)
        {
            paused = false;
            rigid.useGravity = pauseGravityState;
            rigid.velocity = pauseVelocity;
        }
    }

    /// <summary>
    /// Setting flashTime to -1 makes the next UpdateState step see a non-positive time and clear
    /// flashState.
    /// </summary>
    public void cancelFlash()
    {
        if (flashState)
        {
            flashInterval = 1;
            flashTime = -1;
        }
    }

    /// <summary>
    /// While hijacking, the device's tilt steers the body's yaw at 8 degrees per unit, clamped to
    /// ±15. For example, 2.5 would give 20 and is clamped to 15. Outside an active hijack the body
    /// is set back to zero rotation.
    /// </summary>
    private void gravityInput()
    {
        if (hijackState)
        {
            Vector3 rot = body.localEulerAngles; 
            if (hijacked)
            {
                rot.y = Input.acceleration.x * 8;
                if (rot.y > 15)
                {
                    rot.y = 15;
                }
                else if (rot.y < -15)
                {
                    rot.y = -15;
                }
            }
            else
            {
                rot = Global.VECTOR_ZERO;
            }
            body.localEulerAngles = rot;
        }
    }

    /// <summary>
    /// Hands the hijacked car back to its Item reset and returns it to the Obstacle layer, so it
    /// can be collided with again. Both references are cleared, which also ends the countdown
    /// branch in UpdateState.
    /// </summary>
    public void recycleHijackCar()
    {
        if (car != null)
        {
            carItem.resetHijack();
            Game.setLayer(car, LayerMask.NameToLayer("Obstacle"));
            car = null;
            carItem = null;
        }
    }

    /// <summary>
    /// Snaps to the nearest lane by splitting at half the 2.67 lane spacing: for example, x of 1.4
    /// gives lane 1 and x of -1.0 gives lane 0.
    /// </summary>
    private void checkNearRoad()
    {
        Vector3 localpos = body.localPosition;
        if (localpos.x < -1.335f)
        {
            roadIdx = -1;
        }
        else if (localpos.x > 1.335f)
        {
            roadIdx = 1;
        }
        else
        {
            roadIdx = 0;
        }
        direction.x = 2.67f * roadIdx;
    }

    /// <summary>
    /// Distance is the sum of the two static counters, truncated to an int.
    /// </summary>
    public static int getMoveDis()
    {
        return (int)(totalMoveDis + curSplineDis);
    }

    /// <summary>
    /// Both directions first recentre the body and the lane. Showing parks the car at y 1000 with
    /// the camera at Global.COIN_CAM_POS. Hiding puts the car back on the spline at the current
    /// progress, 5 above the start height, places the camera behind and above it, and starts a
    /// flash.
    /// </summary>
    public void coinReward(bool show)
    {
        rewardState = show;
        body.localPosition = Global.VECTOR_ZERO;
        body.localEulerAngles = Global.VECTOR_ZERO;
        roadIdx = 0;
        direction.x = 2.67f * roadIdx;
        if (show)
        {
            Game.mainCamTrans.eulerAngles = Global.VECTOR_ZERO;
            Game.mainCamTrans.position = Global.COIN_CAM_POS;
            trans.eulerAngles = Global.VECTOR_ZERO;
            Vector3 vec = Global.VECTOR_ZERO;
            vec.y = 1000;
            trans.position = vec;
        }
        else
        {
            trans.rotation = curSpline.GetOrientationOnSpline(Game.WrapValue(passedTime, 0f, 1f, wrapMode));
            trans.position = curSpline.GetPositionOnSpline(Game.WrapValue(passedTime, 0f, 1f, wrapMode));
            Vector3 vec = trans.position;
            vec.y = curSceneY + 5;
            trans.position = vec;

            vec = Global.NORMAL_CAM_ANGLE;
            vec.y = trans.eulerAngles.y;
            Game.mainCamTrans.eulerAngles = vec;
            // The camera sits camDis behind the body along the camera's own forward axis, then its
            // height is set to camH above the car.
            vec = body.position - Game.mainCamTrans.rotation * Global.VECTOR_FORWARD * camDis;
            vec.y = trans.position.y + camH;
            Game.mainCamTrans.position = vec;
            flash();
        }
    }

    /// <summary>
    /// Keeps the body on the lane's x during the coin reward, easing toward 2.3 per lane. Leaving
    /// the 998 to 1095 height band ends the reward through Game.instance.coinReward(false).
    /// </summary>
    private void rewardMove()
    {
        Vector3 localpos = body.localPosition;
        localpos.y = 0f;
        localpos.z = 0f;
        curDirect = DirectInput.Null;
        localpos.x = Mathf.Lerp(localpos.x, 2.3f * roadIdx, Time.fixedDeltaTime * 10);
        body.localPosition = localpos;

        if (trans.position.y > 1095 || trans.position.y < 998)
        {
            Game.instance.coinReward(false);
        }
    }

    /// <summary>
    /// Doubles the forward speed for 0.5 s, for example from 20 to 40. A second pickup during the
    /// boost is ignored, so the speed cannot compound to four times.
    /// </summary>
    public void eatSpeed()
    {
        if (!speedState)
        {
            CameraFoll.tempSpeed = _moveSpeed.z;
            setMoveSpeed(_moveSpeed.z * 2);
            speedState = true;
            speedTime = 0.5f;
        }
    }

	/// <summary>
	/// Only the z component changes; x and y of the shared movement vector stay zero.
	/// </summary>
	private void setMoveSpeed(float newSpeed){
			_moveSpeed.z = newSpeed;
	}

    void StartMagnetEffect()
    {
        magnetTime = 0;
        if (magnetStarted)
        {            
            ShowMagnet();
            IceTimer.Start(0.4f, 1, null, () =>
            {
            }, true);
        }
    }

    void StartNitroEffect()
    {
        if (nitroStarted)
        {
            ShowNitro();
            IceTimer.Start(0.4f, 1, null, () => 
            {
            }, true);
        }
    }

    void StartShieldEffect()
    {
        Debug.Log("start shield");
    }

    /// <summary>
    /// Pulses the magnet ring by scaling it from 1 to 0.8 over 0.7 s, hiding it, and starting again
    /// while magnetStarted stays true. The activeSelf check stops overlapping tweens from stacking.
    /// </summary>
    void ShowMagnet()
    {
        if(magnet.gameObject.activeSelf){return;}
        magnet.localScale = new Vector3(1, 1, 1);
        magnet.gameObject.SetActive(true);
        Prime31.GoKitLite.GoKitLite.instance.scaleTo(magnet, .7f, new Vector3(0.8f, 0.8f, 0.8f), 0, null,false).setCompletionHandler(c => {
            magnet.gameObject.SetActive(false); 
            if(magnetStarted)ShowMagnet();
        });
    }

    /// <summary>
    /// Same repeat pulse as the magnet, but the tween runs to scale 1, so the effect blinks on and
    /// off instead of shrinking.
    /// </summary>
    void ShowNitro()
    {
        if (nitro.gameObject.activeSelf) { return; }
        nitro.localScale = new Vector3(1, 1, 1);
        nitro.gameObject.SetActive(true);
        Prime31.GoKitLite.GoKitLite.instance.scaleTo(nitro, .7f, new Vector3(1f, 1f, 1f), 0, null, false).setCompletionHandler(c =>
        {
            nitro.gameObject.SetActive(false);
            if (nitroStarted) ShowNitro();
        });
    }

    public void showGuide()
    {
        guidePausing = true;
        guidePauseTime = 0f;
    }

    /// <summary>
    /// Ends the guide pause and clears the current guide type on GuideItem.
    /// </summary>
    public void hideGuide()
    {
        guidePausing = false;
        // Leaving the guide restores the run's starting speed.
        guidePauseTime = 10f;
        setMoveSpeed(velocity);
        GuideItem.curGuideType = GuideItem.GuideType.None;
    }

    /// <summary>
    /// Steering direction read by UpdateDirect. Null means straighten, and Up and Down have no
    /// movement handling.
    /// </summary>
    public enum DirectInput
    {
        Null,
        Left,
        Right,
        Up,
        Down
    }
}
