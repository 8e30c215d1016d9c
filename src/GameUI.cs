/*
 * Runs the in-game HUD for a level: score, coins, the blood bar, timed bars for the magnet, nitro
 * and shield power-ups, an energy bar, pop-up titles, a resume countdown and distance tips. Awake
 * stores the instance in a static field and caches child transforms by path, so every static
 * property and static helper works only after Awake has run. Each frame, Update first advances
 * tips and the countdown. Unless the game is paused, it then calls UpdateSliced, which lays out
 * the active item bars, runs down their timers and tells the hero when one expires. The fly-time
 * bar is tracked in ItemLastTimeList, whose list index picks its x slot from
 * GameConfig.ITEM_LAST_TIME_POSITION_X.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Prime31.GoKitLite;

public class GameUI :BaseUI
{
	/// <summary>
	/// Set in Awake. Every static member below dereferences it, so any call made before Awake
	/// throws a NullReferenceException.
	/// </summary>
	public static GameUI _instance = null;

    private int _spidermanId;
    public static int spidermanId
    {
        get{
            return _instance._spidermanId;
        }

        set{
            _instance._spidermanId = value;
        }
    }

    /// <summary>
    /// Score and coin live on the HUD instance behind static accessors. init(false) resets both to
    /// 0, while a revive keeps them.
    /// </summary>
    private int _score;
    public static int score
    {
        get
        {
            return _instance._score;
        }

        set
        {
            _instance._score = value;
        }
    }

    private int _coin;
    public static int coin
    {
        get
        {
            return _instance._coin;
        }

        set
        {
            _instance._coin = value;
        }
    }

    public enum BossList
    {
        Max,
        Harry,
    }
    
    /// <summary>
    /// While true, Update stops before UpdateSliced, so item timers and the energy drain freeze. It
    /// is cleared only when the resume countdown passes below zero.
    /// </summary>
    public static bool pauseGame = false;
    private static List<Transform> LifeList = new List<Transform>();
    /// <summary>
    /// Order matters: entry i is placed at ITEM_LAST_TIME_POSITION_X[i], and updateItemLastTimePos
    /// re-packs the entries after a removal.
    /// </summary>
    private List<Transform> ItemLastTimeList = new List<Transform>();
    public bool isSuperRivive = false;
    #region Transform of Init
    private Transform trans;
    //分数
    private Transform ScorePanel;
    private Transform scoreBar;
    private UILabel scoreTimes;
    private UILabel scoreNum;
    //金币
    private Transform coinBar;
    private Transform CoinPanel;
    private UILabel coinNum;
    private UILabel magnetlabel;
    //暂停
    private Transform Pause;
	//双倍时间
	private Transform DoubleCoinTimeList;
	//蛛丝冷却
	private UISprite SpiderWebBar;
	//双倍物品时间
	private UISprite DoubleCoinBar;
	//血量
	private UISprite BloodBar;

	//磁铁
	private Transform magnetBar;
    private Transform magnet;
	private UISprite magnetSprite;
    private UISlider magnetSlider;
    /// <summary>
    /// The total is the full duration, and the last time is what remains; the slider shows last
    /// divided by total.
    /// </summary>
    private float magNetTotalTime;
    private float magNetLastTime;
    private float magNetSpaceTime;
    private float addMagnetTime;
	private static bool isDoingMagNet = false;
    //氮气
    private Transform nitroBar;
    private Transform nitro;
	private UISprite nitroSprite;
    private UISlider nitroSlider;
    private float nitroTotalTime;
    private float nitroLastTime;
	private static bool isDoingNitro = false;
    //护盾
	private Transform shieldBar;
    private Transform shield;
	private UISprite shieldSprite;
    private UISlider shieldSlider;
    private float shieldTotalTime;
    public float shieldLastTime;
	private static bool isDoingShield = false;
	//能量条
	private Transform powerBar;
    private Transform power;
    private UISlider powerSlider;
    private bool isPowerFull = false;


	private Transform titleLabel;
	private Transform nearMissLabel;
	private Transform gameOverLabel;
	private Transform takeDownLabel;
    /// <summary>
    /// Highest whole thousand the score has reached this run; updateScore only ever raises it.
    /// </summary>
    private int ThousandScore = 0;

	private Transform FlyTimeList;
    private UISprite PropsTimebar;


    private Transform Tip;
    private UISprite NegativeBar;
    private UISprite PositiveBar;

    private Transform PauseNum;
    /// <summary>
    /// When set, Update runs the resume countdown. countdownTime falls continuously, and
    /// countdownLastTime holds the last integer step shown.
    /// </summary>
    private bool isCountdown = false;
    private List<Transform> PauseNumList = new List<Transform>();
    private float countdownTime;
    private int countdownLastTime;

    //guide move distance for tip
    private int movedis = 0;
    /// <summary>
    /// Tip state: whether a tip is on screen and how many seconds it has left before it slides out.
    /// </summary>
    private bool isShowTips = false;
    private float tiplasttime = 0f;
    #endregion

    private int reviveTimes = 0;           //复活次数
    private int useMagnetTimes = 0;        //磁石使用的次数

    public ResultDlg resultDlg;

    /// <summary>
    /// Registers GameMediator with the facade and caches HUD children by path. Transform.Find
    /// returns null for a missing path, so a renamed child fails here on the next dereference.
    /// </summary>
    void Awake()
    {
        _instance = this;
        IceEngine.Patterns.Facade.Instance.RegisterMediator(new GameMediator());

        trans = transform;
        
        //-----Init Tital-----
        titleLabel = trans.Find("Tital");
        nearMissLabel = titleLabel.Find("Miss");
		gameOverLabel = titleLabel.Find("GameOver");
		takeDownLabel = titleLabel.Find("TakeDown");
        nearMissLabel.gameObject.SetActive(false);
        gameOverLabel.gameObject.SetActive(false);
		takeDownLabel.gameObject.SetActive(false);
        
        //-----Init Bar-----
		magnetBar = trans.Find("MagnetBar");
		magnet = magnetBar.Find("Magnet");
		// The item bars start hidden and become visible only when doMagNet, doNitro or doShield
		// starts their timer.
		magnetBar.gameObject.SetActive(false);
		magnetSlider = magnet.GetComponent<UISlider>();
        magnetSprite = magnet.GetComponent<UISprite>();

		nitroBar = trans.Find("NitroBar");
		nitro = nitroBar.Find("Nitro");
		nitroBar.gameObject.SetActive(false);
		nitroSprite = nitro.GetComponent<UISprite>();
		nitroSlider = nitro.GetComponent<UISlider>();

		shieldBar = trans.Find("ShieldBar");
		shield = shieldBar.Find("Shield");
		shieldBar.gameObject.SetActive(false);
		shieldSprite = shield.GetComponent<UISprite>();
		shieldSlider = shield.GetComponent<UISlider>();
        

        powerBar = trans.Find("EnergyBar");
        power = powerBar.Find("Progress");
        powerSlider = power.GetComponent<UISlider>();
        powerSlider.value = 0f;
		//-----Init UIPanel-----
        #region UI
        scoreBar = trans.Find("ScoreBar");
        scoreTimes = scoreBar.Find("ScoreX").GetComponent<UILabel>();
        scoreNum = scoreBar.Find("ScoreNum").GetComponent<UILabel>();
		//----Init CoinBar-----
		coinBar = trans.Find("CoinBar");
        CoinPanel = coinBar.Find("CoinPanel");

        coinNum = CoinPanel.Find("CoinNum").GetComponent<UILabel>();
        magnetlabel = trans.Find("MagNet/Num").GetComponent<UILabel>();
        BloodBar = trans.Find("BloodBar").GetComponent<UISprite>();
        Tip = trans.Find("Tip");
        FlyTimeList = trans.Find("FlyTimeList");
        PropsTimebar = FlyTimeList.Find("PropsTimebar").GetComponent<UISprite>();
        PauseNum = trans.Find("PauseNum");
        // Child order matters. Update shows the child whose index equals the integer countdown
        // value, which goes 2, then 1, then 0.
        for (int i = 0; i < PauseNum.childCount; i++)
        {
            PauseNumList.Add(PauseNum.GetChild(i));
        }
		#endregion

        // A fresh start clears score, coins and counters instead of counting a revive.
        init(false);
    }

	void Start()
	{
        // Shows an interstitial ad and a bottom-centre banner through UnityFacade once the scene
        // starts.
        UnityFacade.instance().showInterstitial();
        UnityFacade.instance().showBanner(UnityFacade.BannerPos.Middle_Bottom);
    }

	/// <summary>
	/// Hides the result dialog and refreshes the labels. With isrevive false it zeroes score, coin,
	/// ThousandScore and movedis; with true it keeps them and increments reviveTimes.
	/// </summary>
	public void init(bool isrevive)
	{
        if (resultDlg != null)
        {
            resultDlg.Hide();
        }

        if (!isrevive)
        {
            score = 0;
            coin = 0;
            ThousandScore = 0;
            movedis = 0;
        }
        else
        {
            reviveTimes++;
        }

		// Copies coinNum's scale with x and y forced to 1 and applies it to both number labels, so
		// z comes from coinNum.
		ScaleNum();
        updateScore();
        // The "0,0" format pads to at least two digits and groups thousands: 0 shows as "00", 5 as
        // "05" and 1234 as "1,234", with the separator following the current culture.
        coinNum.text = String.Format("{0:0,0}", coin);

        // Reapplies the saved music volume, which defaults to 1 when nothing is stored, then
        // starts music track 1.
        PlayerData.updateMusicVolume(PlayerPrefs.GetFloat("music_volume", 1f));
        AudioPlayer.instance.playMusic(1);
	}

    public void ScaleNum()
    {
        Vector3 pos = coinNum.transform.localScale;
        pos.y = pos.x = 1f;
        scoreNum.transform.localScale = coinNum.transform.localScale = pos;
    }

    public void initItemAmount()
    {
    }


    void Update()
    {
        ShowTips();

        if (isCountdown)
        {
            // The countdown runs at double speed, so the three units take 1.5 seconds of real
            // time.
            countdownTime -= Time.deltaTime * 2;
            // The inner block acts only when the value drops below the last integer shown.
            // Crossing 3, 2 and 1 shows digits 2, 1 and 0, and crossing 0 resumes the game.
            if (countdownTime < countdownLastTime)
            {
                if (countdownTime < 0f)
                {
                    isCountdown = false;
                    PauseNum.gameObject.SetActive(false);
                    pauseGame = false;
                    Game.instance.gameResume();
                    // Returns at once, so UpdateSliced waits until the next frame after the
                    // resume.
                    return;
                }

                // Truncation picks the digit: a countdownTime of 2.9 selects child 2.
                countdownLastTime = (int)countdownTime;
                PauseNum.gameObject.SetActive(true);
                for (int i = 0; i < PauseNumList.Count; i++)
                {
                    if (i == countdownLastTime)
                    {
                        PauseNumList[i].gameObject.SetActive(true);
                        // Pops the digit in at 1.5 scale and tweens it back to 1 over 0.5 seconds;
                        // the other digits are hidden.
                        Vector3 pos = new Vector3(1.5f, 1.5f, 1.5f);
                        PauseNumList[i].localScale = pos;
                        GoKitLite.instance.scaleTo(PauseNumList[i], .5f, pos / 1.5f);
                    }
                    else
                    {
                        PauseNumList[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        
        if (pauseGame)
        {
            return;
        }

        UpdateSliced();
    }

    /// <summary>
    /// First places the visible item bars in world space: one bar at x 0, two at x ±400, three at
    /// -800, 0 and 800, all at y -700. With no bar active, nothing moves. Then it advances each
    /// active timer and the energy bar.
    /// </summary>
    public void UpdateSliced()
    {
		//------Item Icon------
		//1 
		if (isDoingMagNet && isDoingNitro && isDoingShield)
		{
			magnetBar.position = new Vector3(-800f, -700f, 0f);
			nitroBar.position = new Vector3(0f, -700f, 0f);
			shieldBar.position = new Vector3(800f, -700f, 0f);
		}
		//2
		else if (isDoingMagNet && !isDoingNitro && !isDoingShield)
		{
			magnetBar.position = new Vector3(0f, -700f, 0f);
		}
		else if (!isDoingMagNet && isDoingNitro && !isDoingShield)
		{
			nitroBar.position = new Vector3(0f, -700f, 0f);
		}
		else if (!isDoingMagNet && !isDoingNitro && isDoingShield)
		{
			shieldBar.position = new Vector3(0f, -700f, 0f);
		}
		//3
		else if (isDoingMagNet && isDoingNitro && !isDoingShield)
		{
			magnetBar.position = new Vector3(-400f, -700f, 0f);
			nitroBar.position = new Vector3(400f, -700f, 0f);
		}
		else if (isDoingMagNet && !isDoingNitro && isDoingShield)
		{
			magnetBar.position = new Vector3(-400f, -700f, 0f);
			shieldBar.position = new Vector3(400f, -700f, 0f);
		}
		else if (!isDoingMagNet && isDoingNitro && isDoingShield)
		{
			nitroBar.position = new Vector3(-400f, -700f, 0f);
			shieldBar.position = new Vector3(400f, -700f, 0f);	
		}

        //------update slide top------
        //1 magnet
		if (isDoingMagNet)
		{
			// The expiry check runs before the decrement. On the frame the remaining time is
			// negative, the bar hides, the layout re-packs and the hero's magnet is switched off.
			if (magNetLastTime < 0f)
			{
				isDoingMagNet = false;
				_instance.ItemLastTimeList.Remove(magnetBar);
				magnetBar.gameObject.SetActive(false);	
				updateItemLastTimePos();
	            Game.instance.hero.UseMagnet(false);
			}
			else
			{
				// For example, 3 seconds left of 10 gives a slider value of 0.3.
				magnetSlider.value = magNetLastTime / magNetTotalTime;
			}
			magNetLastTime -= Time.deltaTime;
		}
		//2 nitro
		if (isDoingNitro)
		{
			if (nitroLastTime < 0f)
			{
				isDoingNitro = false;
				_instance.ItemLastTimeList.Remove(nitroBar);
				nitroBar.gameObject.SetActive(false);
				updateItemLastTimePos();
	            Game.instance.hero.UseNitro(false);
			}
			else
			{
				nitroSlider.value = nitroLastTime / nitroTotalTime;
			}
			nitroLastTime -= Time.deltaTime;
		}
		//3 shield
		if (isDoingShield)
		{
			if (shieldLastTime < 0f)
			{
				isDoingShield = false;
				_instance.ItemLastTimeList.Remove(shieldBar);
				shieldBar.gameObject.SetActive(false);
				updateItemLastTimePos();
                Game.instance.hero.UseShield(false);
			}
			else
			{
				shieldSlider.value = shieldLastTime / shieldTotalTime;
			}
			shieldLastTime -= Time.deltaTime;
		}
        //4 power
        if (Game.instance.hero.isAddPower)
        {
            AddPower();
        }

        // Once the bar is full, it drains with a lerp factor of 3*deltaTime. At 60 fps, 1.0
        // becomes about 0.95 on the first frame. Below 0.05 it snaps to 0 and filling is allowed
        // again.
        if (isPowerFull)
        {
            if (powerSlider.value > 0f)
            {
                powerSlider.value = Mathf.Lerp(powerSlider.value, 0f,3f*Time.deltaTime);
            }
            if (powerSlider.value < 0.05f)
            {
                powerSlider.value = 0f;
                isPowerFull = false;
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name. Pause cancels any running countdown before it
    /// sends PAUSE_GAME.
    /// </summary>
    public void OnClick(GameObject gameobj)
    {
        switch (gameobj.name)
        {  
            case "Pause":
                isCountdown = false;
                IceEngine.Patterns.Facade.Instance.SendNotification(Notifications.PAUSE_GAME);
                break;
			case "MagNet":
				// Uses one stored magnet when any are left. Otherwise it pauses the game rather
				// than starting the effect.
				if (PlayerData.MagNet > 0)
				{
					PlayerData.updateMagNet(PlayerData.MagNet - 1);
                    magnetlabel.text = PlayerData.MagNet.ToString();
                    useMagnetTimes++;
                    doMagNet();
				}
                else
                {
                    isCountdown = false;
                    pauseGame = true;
                    Game.instance.gamePause();
                }
				break;
            case "Blood":
                PlayerData.updateBlood(PlayerData.Blood - 1);
                break;
            case "LeftButton":
                Debug.Log("1111");
                break;
        }
    }

    /// <summary>
    /// Steering lasts while a button is held, and releasing either button sets the direction back
    /// to Null.
    /// </summary>
    public void OnPressed(GameObject gameObject)
    {
        switch(gameObject.name)
        {
            case "LeftButton":
                Game.instance.hero.curDirect = Hero.DirectInput.Left;
                break;
            case "RightButton":
                Game.instance.hero.curDirect = Hero.DirectInput.Right;
                break;
        }
    }

    public void OnReleased(GameObject gameObject)
    {
        switch (gameObject.name)
        {
            case "LeftButton":
                Game.instance.hero.curDirect = Hero.DirectInput.Null;
                break;
            case "RightButton":
                Game.instance.hero.curDirect = Hero.DirectInput.Null;
                break;
        }
    }

    #region UIRelated
    /// <summary>
    /// Refills the blood bar only when PlayerData.Blood is at least 1; otherwise the bar is left as
    /// it is.
    /// </summary>
    public static void showBlood()
    {
        if (PlayerData.Blood < 1)
        {
            return;
        }
        _instance.BloodBar.fillAmount = 1f;
    }

	/// <summary>
	/// Starting the effect again while it runs resets the timer to the full GameConfig duration
	/// instead of adding time.
	/// </summary>
	public static void doMagNet()
	{
		isDoingMagNet = true;
		_instance.magnetSlider.value = 1f;
		_instance.magNetLastTime = _instance.magNetTotalTime = GameConfig.ITEM_MAGNET_LAST_TIME;
		_instance.magnetBar.gameObject.SetActive(true);
	}
    public static bool isMagNet()
    {
        return isDoingMagNet;
    }
	public static void doNitro()
	{
		isDoingNitro = true;
		_instance.nitroSlider.value = 1f;
		_instance.nitroLastTime = _instance.nitroTotalTime = GameConfig.ITEM_NITRO_LAST_TIME;
		_instance.nitroBar.gameObject.SetActive(true);
	}

	public static void doShield()
	{
		isDoingShield = true;
		_instance.shieldSlider.value = 1f;
		_instance.shieldLastTime = _instance.shieldTotalTime = GameConfig.ITEM_SHIELD_LAST_TIME;
		_instance.shieldBar.gameObject.SetActive(true);
	}

    /// <summary>
    /// Each call adds 0.05, so about 20 calls fill the bar. Reaching full grants a nitro, and calls
    /// made while full only clear the hero's flag.
    /// </summary>
    public void AddPower()
    {
        
        if (powerSlider.value < 1f && isPowerFull == false)
        {
            powerSlider.value += 0.05f;
            ShowTakeDown();
            if (powerSlider.value >= 1f)
            {
                isPowerFull = true;
                Game.instance.hero.UseNitro(true);
                doNitro();
            }
        }
        Game.instance.hero.isAddPower = false;
    }

	/// <summary>
	/// Shows the label only if it is hidden: it scales to 1 over 0.1 seconds and hides again after
	/// 1 second. Triggers that come while it is showing are ignored.
	/// </summary>
	public void ShowTakeDown()
	{
		Vector3 pos = Vector3.zero;
		pos.y = pos.x = .1f;

		if (!takeDownLabel.gameObject.activeSelf)
		{
			takeDownLabel.gameObject.SetActive(true);
			pos.y = pos.x = 1f;
			GoKitLite.instance.scaleTo(takeDownLabel, .1f, pos);
			StartCoroutine(WaitAndActive(1f, takeDownLabel));
		}
	}

    /// <summary>
    /// Hides any TakeDown label first so the two titles don't overlap. One second after the
    /// game-over title appears, WaitAndActive opens the result dialog.
    /// </summary>
    public void ShowGameOver()
    {
		if (takeDownLabel.gameObject.activeSelf)
		{
			takeDownLabel.gameObject.SetActive(false);
		}
        Vector3 pos = Vector3.zero;
        pos.y = pos.x = .1f;

        if (!gameOverLabel.gameObject.activeSelf)
        {
            gameOverLabel.gameObject.SetActive(true);
		    pos.y = pos.x = 1f;
		    GoKitLite.instance.scaleTo(gameOverLabel, .1f, pos);
            StartCoroutine(WaitAndActive(1f, gameOverLabel));
        }
    }

    /// <summary>
    /// Hides the given label after the wait. Only the game-over label then opens resultDlg.
    /// </summary>
    private IEnumerator WaitAndActive(float waitTime,Transform tran)
    {
        yield return new WaitForSeconds(waitTime);
        tran.gameObject.SetActive(false);
        if (tran == gameOverLabel)
        {
            resultDlg.Show();
        }
    }

    /// <summary>
    /// The x slot comes from the list count before the append, so the bar takes the next free slot.
    /// With an empty list it uses ITEM_LAST_TIME_POSITION_X[0].
    /// </summary>
    public void DoSway()
    {
		PropsTimebar.fillAmount = 1f;   
		FlyTimeList.gameObject.SetActive(true);
		FlyTimeList.localPosition = new Vector3(GameConfig.ITEM_LAST_TIME_POSITION_X[_instance.ItemLastTimeList.Count],FlyTimeList.localPosition.y,FlyTimeList.localPosition.z);
		_instance.ItemLastTimeList.Add(FlyTimeList);
    }

    /// <summary>
    /// rate is used directly as the fill amount, from 0 to 1.
    /// </summary>
    public void UpdateSway(float rate)
    {
		PropsTimebar.fillAmount = rate;
    }

    public void StopSway()
    {
		_instance.ItemLastTimeList.Remove(FlyTimeList);
		FlyTimeList.gameObject.SetActive(false);
		updateItemLastTimePos();
    }

    /// <summary>
    /// Moves entry i to slot x i and keeps each bar's own y and z.
    /// </summary>
    private void updateItemLastTimePos()
    {
        for (int i = 0; i < ItemLastTimeList.Count; i++)
        {
			ItemLastTimeList[i].localPosition = new Vector3(GameConfig.ITEM_LAST_TIME_POSITION_X[i],ItemLastTimeList[i].localPosition.y,ItemLastTimeList[i].localPosition.z);
        }
    }

	/// <summary>
	/// Integer division gives the thousands: a score of 2500 gives 2, which raises ThousandScore
	/// only if it was lower.
	/// </summary>
	public static void updateScore()
	{
		int temp = score / 1000;
		if (temp > _instance.ThousandScore)
		{
			_instance.ThousandScore = temp;
		}
		_instance.scoreNum.text = String.Format("{0:0,0}",score);
	}

	/// <summary>
	/// Pulses CoinPanel to 1.1 and back to 1, with each tween taking 0.1 seconds. The completion
	/// lambda reuses the captured scale vector. The new total is then formatted like the score.
	/// </summary>
	public static void updateGold(int increase)
	{        
        Vector3 scale = Vector3.zero;
		scale.y = scale.x = 1.1f;
		GoKitLite.instance.scaleTo(_instance.CoinPanel, .1f, scale).setCompletionHandler ((a) => 
		{
			scale.y = scale.x = 1f;
			GoKitLite.instance.scaleTo(_instance.CoinPanel,.1f,scale);
		});

		coin += increase;
		_instance.coinNum.text = String.Format("{0:0,0}",coin);
	}
	#endregion
    #region PauseUI
    /// <summary>
    /// Starts the countdown at 3 with every digit hidden, and Update resumes the game when it ends.
    /// The game stays paused until then.
    /// </summary>
    public void Resume()
    {
        isCountdown = true;
        countdownTime = 3f;
        countdownLastTime = 3;
        foreach(Transform num in PauseNumList)
        {
            num.gameObject.SetActive(false);
        }
    }
    #endregion
    #region Tips
    /// <summary>
    /// Each time the hero's move distance passes a new multiple of 1000, the tip slides in from the
    /// left over 0.2 seconds. For example, 2300 gives 2, which beats a movedis of 1. The tip then
    /// holds for 3 seconds and slides out to the right.
    /// </summary>
    public void ShowTips()
    {
        if (isShowTips)
        {
            tiplasttime -= Time.deltaTime;
            if (tiplasttime < 0f)
            {
                isShowTips = false;
                Vector3 tippos = Tip.localPosition;
                // The tip slides a screen width out to the right, then resets to x=0 while hidden,
                // ready for the next slide-in from the left.
                tippos.x += GameConfig.SCREEN_WIDTH;
                GoKitLite.instance.localPositionTo(Tip, .2f, tippos).setCompletionHandler((a) =>
                {
                    Tip.gameObject.SetActive(false);
                    tippos.x = 0f;
                    Tip.localPosition = tippos;
                });
            }
        }
        else if (Hero.getMoveDis()/1000 > movedis)
        {
            Tip.gameObject.SetActive(true);
            tiplasttime = 3f;
            isShowTips = true;
            movedis = Hero.getMoveDis()/1000;
            Vector3 pos = Tip.localPosition;
            // Jumps the tip one screen width to the left, then tweens it back to x 0 so it enters
            // from the left.
            pos.x = pos.x - GameConfig.SCREEN_WIDTH;
            Tip.localPosition = pos;
            pos.x = 0f;
            GoKitLite.instance.localPositionTo(Tip, .2f, pos);
        }
    }
    
    #endregion
}
