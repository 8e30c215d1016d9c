/*
 * Holds fixed tuning values and lookup tables: item durations, reward tables, per-hero description
 * rows, boss spawn offsets and resource paths, and purchase identifiers. The class cannot be
 * instantiated, and every member is a const or a static readonly value.
 */
using UnityEngine;

public sealed class GameConfig
{
	public const int SCREEN_WIDTH = 720;
	public const int SCREEN_HEIGHT = 1280;
	
	/// <summary>
	/// Evaluates to 0, 170, 340 and 510. The const referenced here is declared further down, which
	/// C# allows.
	/// </summary>
	public static readonly int[] ITEM_LAST_TIME_POSITION_X = {
		0, ITEM_LAST_TIME_DISTANCE_X, ITEM_LAST_TIME_DISTANCE_X * 2, ITEM_LAST_TIME_DISTANCE_X * 3
	};
	
	public const byte SPIDERMAN_AMOUNT = 5;	
	
	public const byte GAME_MAX_LIFE					= 5;
	public const byte GAME_SPIDERWEB_LIST 		= 10;
	public const byte GAME_MAGNET_LIST				= 10;	
	public const byte GAME_DOUBLECOIN_LIST		= 10;
	public const int GAME_REVIVE_DIAMOND 		= 10;
	public const byte UPGRADE_MAX_LEVEL 			= 4;
	public const int MISSION_COUNT					= 4;
	
	public const int REVIVE_GET_COIN				= 1000;
	
	public const byte ITEM_MAGNET_LAST_TIME							=	5;
	public const byte ITEM_NITRO_LAST_TIME							=	5;
	public const byte ITEM_SHIELD_LAST_TIME							=	5;
	public const byte ITEM_SPIDERWEB_LAST_TIME					=	15;
	public const byte ITEM_DOUBLECOIN_LAST_TIME					=	15;
	public const byte ITEM_BLOOD_LAST_TIME							=	15;
	public const int ITEM_LAST_TIME_DISTANCE_X					=	170;
	public const float ITEM_SHOW_BLOOD_TIME							=	3;
	
	public const int LOTTERY_COST = 1000;
	
	public const byte REWARD_TYPE_COIN			= 0;
	public const byte REWARD_TYPE_BLOOD			= 1;
	public const byte REWARD_TYPE_DIAMOND		= 2;
	public const byte REWARD_TYPE_MAGNET		= 3;
	public const byte REWARD_TYPE_SPIDERWEB	= 4;
	
	private GameConfig()
	{
	}
	
	public static readonly int[,] REWARD = {
		{REWARD_TYPE_COIN, 500},
		{REWARD_TYPE_BLOOD, 1},
		{REWARD_TYPE_DIAMOND, 1},
		{REWARD_TYPE_COIN, 800},
		{REWARD_TYPE_MAGNET, 1},
		{REWARD_TYPE_COIN, 2000},
		{REWARD_TYPE_DIAMOND, 3},
		{REWARD_TYPE_SPIDERWEB, 1}
	};
	
	/// <summary>
	/// Eight rising values ending at 1, one for each REWARD row. The gaps between neighbours give
	/// each row's share; for example, row 1 gets 0.435 − 0.36 = 0.075.
	/// </summary>
	public static readonly float[] REWARD_PROB = {
		0.36f,
		0.435f,
		0.525f,
		0.765f,
		0.84f,
		0.915f,
		0.925f,
		1f
	};
	
	public static readonly int[,] DAILY_REWARD = {
		{REWARD_TYPE_COIN, 500},
		{REWARD_TYPE_COIN, 1000},
		{REWARD_TYPE_MAGNET, 1},
		{REWARD_TYPE_SPIDERWEB, 1},
		{REWARD_TYPE_COIN, 2500},		
		{REWARD_TYPE_MAGNET, 2},
		{REWARD_TYPE_DIAMOND, 2}
	};
	/// <summary>
	/// Column indexes into SPIDERMAN_DESCRIPTION, which run from 0 to DESCRIPTION_CARRANK (8).
	/// </summary>
	public const byte DESCRIPTION_SPEED 			= 0;
	public const byte DESCRIPTION_ACC 				= 1;
	public const byte DESCRIPTION_GOLDBONUS   	= 2;
	public const byte DESCRIPTION_SCOREBONUS  	= 3;
	public const byte DESCRIPTION_PROPBONUS  		= 4;		
	public const byte DESCRIPTION_PRICE 			= 5;
	
	public static readonly int[] CAR_PRICE={
		0, 5000,10000,20000,50000,100000,1000000
	};
	
	public const byte DESCRIPTION_CARLEVEL			=6;
	public const byte DESCRIPTION_CARNAME			=7;
	public const byte DESCRIPTION_CARRANK     =8;
	
	/// <summary>
	/// One row per hero and nine columns in DESCRIPTION_* order. The price column holds text, and
	/// the first hero's price is empty.
	/// </summary>
	public static readonly string[,] SPIDERMAN_DESCRIPTION = {
		{"Speed : 200KM/H", 	"ACC : 200", 	" ", 			" ", 			" ",			string.Empty,  "1","DHF","B"},
		{"Speed : 220KM/H", 	"ACC : 200", 	"GOLD   +10%", 	" ", 			" ", " 5000","1","DHF","B"},
		{"Speed : 250KM/H", 	"ACC : 220", 	"GOLD    +5% ", "SCORE    +10%", 	" ", "10000","1","DHF","B"},
		{"Speed : 300KM/H", 	"ACC : 250", 	"GOLD   +15% ", "SCORE     +10%", 	" ", "20000","1","DHF","A"},
		{"Speed : 350KM/H", 	"ACC : 300", 	"GOLD   +15% ", "SCORE     +15%", 	" ", "50000","1","DHF","A"},
		{"Speed : 400KM/H", 	"ACC : 350", 	"GOLD   +25% ", "SCORE     +25%", 	"PROP    +2S", "100000","1","DHF","S"}
	};
	
	public static readonly string[] SPIDERMAN_UPGRADE_MAX = {
		" "
	};
	/// <summary>
	/// Game.FixedUpdate sends the police at every ADDPOLICENUM-th crash and the boss at every
	/// ADDBOSSNUM-th.
	/// </summary>
	public const byte ADDPOLICENUM = 3;
	/// <summary>
	/// With steps 3 and 5, a crash count of 15 triggers both the police and the boss.
	/// </summary>
	public const byte ADDBOSSNUM = 5;
	//Boss
	public static readonly Vector3 BOMB_INIT_LEFT_POSITION_TO_BOSS = new Vector3(0.4f,2.5f,-1f);
	public static readonly Vector3 BOMB_INIT_RIGHT_POSITION_TO_BOSS = new Vector3(-0.4f,2.5f,-1f);
	public static readonly Vector3 LIGHT_INIT_LEFT_POSITION_TO_BOSS = new Vector3(0.3f,1.7f,-1f);
	public static readonly Vector3 LIGHT_INIT_RIGHT_POSITION_TO_BOSS = new Vector3(-0.3f,1.7f,-1f);
	public static readonly Vector3 CAN_POS  = new Vector3(0.03f,1.55f,1.6f);
	public const float BOMB_X_OFFSET = 2.67f;
	public const string BOMB_RED = "BOSS/Goblin_Boom_1";
	public const string BOMB_GREEN = "BOSS/Goblin_Boom_2";
	public const string BOMB_LIGHT_BALL = "BOSS/Lightningball";
	public const string CAN = "BOSS/Can";

	public static readonly string[] BOSS_NAME = { "哈利.奥斯本", "麦克斯.韦狄龙"	};
	public const int BOSS_SCORE = 10000;
	public const int BOMB_SCORE = 50;
	public const int TRUCK_SCORE = 5000;

	/// <summary>
	/// Purchase identifiers numbered 0 to 14, one per offer.
	/// </summary>
	public const int BILLING_EXPRESS_PACKAGE=0;
	public const int BILLING_5000_COIN_PACKAGE=1;
	public const int BILLING_20_DIAMOND_PACKAGE=2;
    public const int BILLING_70_DIAMOND_PACKAGE = 3;
	public const int BILLING_140_DIAMOND_PACKAGE=4;
	public const int BILLING_DOUBLE_COIN=5;
	public const int BILLING_ITEM_PACKAGE=6;
	public const int BILLING_SPIDERMAN_3=7;
	public const int BILLING_UPGRADE_2=8;
	public const int BILLING_UPGRADE_FULL=9;
	public const int BILLING_REVIVE=10;
	public const int BILLING_SUPERREVIVE=11;

	public const int BILLING_THANKFULGIFT=12;
	public const int BILLING_SUPERGIFT=13;
	public const int BILLING_TUHAO=14;

	public const int RANK_LIST_COUNT = 20;

	/// <summary>
	/// Status texts for a code-redemption flow: one while a request is in progress, one on failure
	/// and one on success.
	/// </summary>
	public const string CDKEY_CONNECTING = "正在处理,请稍后...";
	public const string CDKEY_FAILED = "兑换失败！";
	public const string CDKEY_SUCCESS = "兑换成功！";
}
