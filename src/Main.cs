/*
 * Runs the main menu. Awake can wipe player data and then loads it, so the data is ready before
 * Start fills the coin and best-score labels. Start sets up the local DB and a mediator, clears
 * the shared back list and destroys a child named "free". It then shows itself, which slides the
 * button panel up from below the screen and asks for ads. Clicks are routed by the name of the hit
 * object to Facade notifications. The back key acts on the topmost shown screen; on this menu it
 * asks to exit instead of hiding.
 */
using UnityEngine;
using Prime31.GoKitLite;
using GoKitLiteEasing;
using IceEngine.Json;
using IceEngine.Patterns;
using System;
using System.Collections.Generic;

public class Main : BaseUI
{
    public Transform panelList;
    List<Transform> btns;

    public Transform carCamera;
    public Transform player;

    public bool isClearData;

    public void initUI()
    {
        initState();

        AudioPlayer.instance.playMusic(0);
    }

    public void initState()
    {
        UpdateCoin();
        UpdateScore();
    }

    public void UpdateCoin()
    {
        // The custom format "0,0" adds group separators and shows at least two digits, so 5 shows
        // as "05" and 12345 as "12,345" where the culture uses commas.
        coinsNum.text = string.Format("{0:0,0}", PlayerData.Coin);
    }

    public void UpdateScore()
    {
        bestScore.text = string.Format("{0:0,0}", PlayerData.BestScore);
    }

    /// <summary>
    /// The base version would hide the menu. Here back sends the exit request instead, so the menu
    /// stays in the show list.
    /// </summary>
    protected override void _OnBackCommand()
    {
        Facade.Instance.SendNotification(Notifications.SHOW_EXIT);
    }

    public override void Show()
    {
        base.Show();

        ShowPanelList();

        UnityFacade.instance().showInterstitial();
        UnityFacade.instance().showBanner(UnityFacade.BannerPos.Middle_Top);
    }

    Transform top;
    public UILabel coinsNum;
    UILabel bestScore;
    string[] btnNames = new string[]
    {
        "panelList",
    };

    void Awake()
    {
        if (isClearData)
        {
            PlayerData.ClearData();
        }

        PlayerData.Init();
    }


    // Use this for initialization
    void Start()
    {
        LocalDB.Init();
        Facade.Instance.RegisterMediator(new MainMediator());

        Application.targetFrameRate = 30;

        // The list is static, so it outlives scene loads; stale entries are cleared before Show
        // adds this screen.
        ClearShowList();

        top = transform.Find("TopList");
        coinsNum = top.Find("Coins").Find("CoinsNum").GetComponent<UILabel>();
        bestScore = top.Find("HiScore/BestScore").GetComponent<UILabel>();

        initUI();

        // remove 1st screen
        Transform panel = transform.FindChild("free");
        if (panel != null)
        {
            UnityEngine.Object.Destroy(panel.gameObject);
        }

        if (btns == null)
        {
            Transform trans = transform;

            btns = new List<Transform>();
            foreach (string btnName in btnNames)
            {
                // FindChild searches only direct children and returns null when the name is
                // missing, so btns can hold null entries.
                btns.Add(trans.FindChild(btnName));
            }
        }

        Show();
    }

    // Update is called once per frame
    void Update()
    {
        // Back closes the screen on top; on the menu itself it asks to quit.
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {    
            BaseUI.OnBackCommand();
        }
    }

	#region Click

    void OnClick()
    {
        Facade app = Facade.Instance;
        
        // UICamera.lastHit is the raycast that produced this click, so the switch acts on
        // whichever collider was touched, not on this object.
        GameObject go = UICamera.lastHit.collider.gameObject;
        switch (go.name)
        {
            case "MainPlayBtn":
                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(0);
                }
                app.SendNotification(Notifications.SHOW_SELECT_CAR);
                // Play and car dealer only slide the panel away and keep the menu in the back
                // list. Help and rank call Hide, which removes the menu from that list.
                HidePanelList();
                break;
            case "MainCarBtn":
                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(0);
                }
				app.SendNotification(Notifications.SHOW_CARDEALER);
                HidePanelList();
                break;
            case "help":
                app.SendNotification(Notifications.SHOW_HELP);
			    Hide();
                break;
            case "more":
                break;
            case "rank":
                app.SendNotification(Notifications.SHOW_RANK);
			    Hide();
                break;
            case "rate":
                app.SendNotification(Notifications.SHOW_RATE, this.gameObject);
                break;
            case "MainSettingBtn":
                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(0);
                }
				app.SendNotification(Notifications.SHOW_OPTION);
                break;
            case "MainFreeCoinsBtn":
                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(0);
                }
                break;

			case "MainCareerBtn":
				if (PlayerData.isSoundOn)
				{
					AudioPlayer.instance.playSound(0);
				}
                app.SendNotification(Notifications.SHOW_LOCK);
				break;

			case "MainShopBtn":
				if (PlayerData.isSoundOn)
				{
					AudioPlayer.instance.playSound(0);
				}
                app.SendNotification(Notifications.SHOW_SHOP);
				break;
        }
	}
    #endregion

    public void ShowPanelList()
    {
        Vector3 v = panelList.localPosition;
        // The panel first jumps below the screen and then tweens up to y -145 over half a second.
        // With a screen 720 high it starts at -820.
        v.y = -100 - Screen.height;
        panelList.localPosition = v;

        v.y = -145;
        GoKitLite.instance.localPositionTo(panelList, 0.5f, v, 0, GoKitLiteEasing.Linear.EaseNone);
    }

    public void HidePanelList()
    {
        Vector3 v = panelList.localPosition;
        // No reset comes first, so a hide that starts during the show tween moves on from wherever
        // the panel is at that moment.
        v.y = -100 - Screen.height;
        GoKitLite.instance.localPositionTo(panelList, 0.5f, v, 0, GoKitLiteEasing.Linear.EaseNone);
    }
}
