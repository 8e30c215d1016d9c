/*
 * Keeps the player's progress in static fields mirrored to PlayerPrefs: currency, best score, item
 * counts, owned cars, character unlocks and upgrade levels, audio settings, daily reward and daily
 * mission state. Init must run once before any field is read. It loads each value with its default
 * and pushes the stored volumes to AudioPlayer.instance, so that instance must already exist. Each
 * update method changes the field and writes its key at once, Save flushes PlayerPrefs to storage,
 * and the get methods derive prices and ability values from the loaded upgrade levels.
 */
using UnityEngine;

public sealed class PlayerData {
    //player pref 
    private const string LAST_SPIDERMAN_ID = "last_spiderman_id";
    private const string GAME_GOLD = "game_gold";
    private const string GAME_DIAMOND = "game_diamond";
    private const string BEST_SCORE = "best_score";
    private const string ITEM_SPIDERWEB = "item_spiderweb";
    private const string ITEM_MAGNET = "item_magnet";
    private const string ITEM_BLOOD = "item_blood";
    private const string DOUBLE_REWARD = "double_reward";
    private const string SPIDERMAN_LOCKED = "spiderman_locked";
    private const string UPGRADE_LEVEL = "upgrade_level";
    private const string IS_SOUND_ON = "is_sound_on";
    private const string IS_MUSIC_ON = "is_music_on";
    private const string MUSIC_VOLUME = "music_volume";
    private const string SOUND_VOLUME = "sound_volume";
    private const string LAST_DAY_OF_YEAR = "last_day_of_year";
    private const string DAILYREWARDLEVEL = "dailyRewardLevel";
    private const string SHOW_GUIDE = "show_guide";
    private const string SHOW_UPGRADE = "show_upgrade";
    private const string BUY_THANKFULGIFT = "buy_thankfulgift";
    private const string IS_MISSION_INIT = "is_mission_init";
    private const string DAILY_MISSIONS = "daily_missions";
    private const string GAME_BUYEDCAR = "buyed_car";
    //end
    public const int SALT = 0;
    private const int SOUND_OFF = 0;
    private const int SOUND_ON = 1;
    private const byte LOCKED = 0;
    private const byte UNLOCK = 1;
 
    public const byte ABILITY_LIFE = 0;
    public const byte ABILITY_GOLD = 1;
    public const byte ABILITY_ITEM_LAST_TIME = 2;
    public const byte COST_UNLOCK_SPIDERMAN = 0;
    public const byte COST_UPGRADE_ABILITY = 1;
    public const byte MISSION_ID = 0;
    public const byte MISSION_PROGRESS = 1;
    public const byte MISSION_GETTED = 2;
    //for ability id, 0, life, 1, gold, 2, item life
    private static int[,] UPGRADE_ABILITY = new int[,] { { 1, 0, 0 }, { 2, 10, 10 }, { 3, 30, 30 }, { 4, 60, 60 }, { 5, 100, 100 } };
    /// <summary>
    /// Refers to the same array object as GameConfig.CAR_PRICE, so getCost reads the configured
    /// prices directly.
    /// </summary>
    private static int[] COST = GameConfig.CAR_PRICE;

    private PlayerData() {
    }

    public static int Coin = 0;
    public static int Diamond = 0;
    public static int BestScore = 0;
    public static int SpiderWeb = 0;
    public static int MagNet = 0;
    public static int Blood = 0;

    public static bool isDoubleReward = false;
    public static bool[] isSpiderManUnlock = new bool[GameConfig.SPIDERMAN_AMOUNT];
    public static int[] UpgradeLevel = new int[GameConfig.SPIDERMAN_AMOUNT];
    public static int LastSpiderManID = 0;

    public static bool isSoundOn = true;
    public static float soundVolume = 0f;
    public static float musicVolume = 0f;

    public static int last_day_of_year = 0;
    public static int dailyRewardLevel = 0;

    public static bool showGuide = false;
    public static bool showUpgrade = false;
    public static bool buyThankfulGift = false;
    public static bool isMissionInit = false;

    /// <summary>
    /// One row per mission, with columns indexed by MISSION_ID, MISSION_PROGRESS and
    /// MISSION_GETTED.
    /// </summary>
    public static int[,] DailyMissions = new int[GameConfig.MISSION_COUNT,3];
    #region car store




    /// <summary>
    /// One flag per car, 1 when owned, with car 0 owned from the start.
    /// </summary>
    public static int[] BuyedCar = new int[] { 1, 0, 0, 0, 0,0,0 };
    private static int[] defaultCar = new int[]{1,0,0,0,0,0,0};
    /// <summary>
    /// Marks the car as owned and rewrites every slot, using keys built by appending the index,
    /// such as buyed_car3 for car 3.
    /// </summary>
    public static void updateBuyedCar(int carid) {
        BuyedCar[carid] = 1;
        for (int i = 0; i < BuyedCar.Length; i++) {
            PlayerPrefs.SetInt(GAME_BUYEDCAR+i, BuyedCar[i]);
        }

    }
    #endregion
    private static bool isInit = false;
    /// <summary>
    /// Loads only once per session, because later calls see isInit already set and return at once.
    /// </summary>
    public static void Init() {
        if (isInit) {
            return;
        }
        isInit = true;
        Coin = PlayerPrefs.GetInt(GAME_GOLD, 0);
        Diamond = PlayerPrefs.GetInt(GAME_DIAMOND, 0);
        BestScore = PlayerPrefs.GetInt(BEST_SCORE, 0);
        // GetInt without a default yields 0 for a missing key, so on a fresh install every slot
        // reads as not owned.
        for (int i = 0; i < BuyedCar.Length; i++) {
            BuyedCar[i] = PlayerPrefs.GetInt(GAME_BUYEDCAR + i);
        }
        // If car 0 is unowned, no car data was ever saved, so the default ownership is installed
        // and written back.
        if (BuyedCar[0] == 0) {
            BuyedCar = defaultCar;
            updateBuyedCar(0);
        }
        SpiderWeb = PlayerPrefs.GetInt(ITEM_SPIDERWEB, 0);
        MagNet = PlayerPrefs.GetInt(ITEM_MAGNET, 0);
        Blood = PlayerPrefs.GetInt(ITEM_BLOOD, 0);
        // A stored 1 means true, and any other value reads as false.
        isDoubleReward = PlayerPrefs.GetInt(DOUBLE_REWARD, 0) == 1;
        LastSpiderManID = PlayerPrefs.GetInt(LAST_SPIDERMAN_ID, 0);

        for (int i = 0; i < GameConfig.SPIDERMAN_AMOUNT; i++) {
            // Keys append the character index, for example upgrade_level2 and spiderman_locked2
            // for character 2.
            UpgradeLevel[i] = PlayerPrefs.GetInt(UPGRADE_LEVEL + i, 0);
            isSpiderManUnlock[i] = PlayerPrefs.GetInt(SPIDERMAN_LOCKED + i, 0) == 1;
        }

        // Sound defaults to on and both volumes to 1 when never saved.
        isSoundOn = PlayerPrefs.GetInt(IS_SOUND_ON, 1) == 1;
        soundVolume = PlayerPrefs.GetFloat(SOUND_VOLUME, 1f);
        musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME, 1f);
        Debug.Log("music " + musicVolume + "sound" + soundVolume);
        AudioPlayer.instance.setMusicVolume(musicVolume);
        AudioPlayer.instance.setSoundVolume(soundVolume);
        // The first character is unlocked and saved on every start, whatever value was stored.
        updateIsSpiderManUnlock(0, true);

        last_day_of_year = PlayerPrefs.GetInt(LAST_DAY_OF_YEAR, 0);
        dailyRewardLevel = PlayerPrefs.GetInt(DAILYREWARDLEVEL, 0);

        // These three flags default to true when never saved.
        showGuide = PlayerPrefs.GetInt(SHOW_GUIDE,1) == 1;
        showUpgrade = PlayerPrefs.GetInt(SHOW_UPGRADE,1) == 1;
        buyThankfulGift = PlayerPrefs.GetInt(BUY_THANKFULGIFT,1) == 1;

        // The mission flag is stored inverted: 0 means initialized and the default 1 means not, so
        // a fresh install reads false.
        isMissionInit = PlayerPrefs.GetInt(IS_MISSION_INIT, 1) == 0;
       
        for (int i = 0; i < GameConfig.MISSION_COUNT; i++) {
            // Keys join the prefix, the mission index and the field, so the progress of mission 1
            // is stored under daily_missions11.
            DailyMissions[i, MISSION_ID] = PlayerPrefs.GetInt(DAILY_MISSIONS + i + MISSION_ID, 0);
            DailyMissions[i, MISSION_PROGRESS] = PlayerPrefs.GetInt(DAILY_MISSIONS + i + MISSION_PROGRESS, 0);
            DailyMissions[i, MISSION_GETTED] = PlayerPrefs.GetInt(DAILY_MISSIONS + i + MISSION_GETTED, 0);
        }
    }
    #region  save data
    /// <summary>
    /// Each update below sets the field and its PlayerPrefs key together, but nothing reaches
    /// storage until Save.
    /// </summary>
    public static void updateCoin(int coin) {
        Coin = coin;
        PlayerPrefs.SetInt(GAME_GOLD, coin);
    }

    public static void updateDiamond(int diamond) {
        Diamond = diamond;
        PlayerPrefs.SetInt(GAME_DIAMOND, diamond);
    }

    public static void updateBestScore(int score) {
        BestScore = score;
        PlayerPrefs.SetInt(BEST_SCORE, score);
    }

    public static void updateSpiderWeb(int spiderweb) {
        SpiderWeb = spiderweb;
        PlayerPrefs.SetInt(ITEM_SPIDERWEB, spiderweb);
    }

    public static void updateMagNet(int magnet) {
        MagNet = magnet;
        PlayerPrefs.SetInt(ITEM_MAGNET, magnet);
    }

    public static void updateBlood(int blood) {
        Blood = blood;
        PlayerPrefs.SetInt(ITEM_BLOOD, blood);
    }

    public static void updateIsDoubleReward(bool isdoublereward) {
        isDoubleReward = isdoublereward;
        PlayerPrefs.SetInt(DOUBLE_REWARD, isdoublereward ? 1 : 0);
    }

    public static void updateShowGuide(bool showguide) {
        showGuide = showguide;
        PlayerPrefs.SetInt(SHOW_GUIDE, showGuide ? 1 : 0);
    }
    public static void updateShowUpgrade(bool showupgrade) {
        showUpgrade = showupgrade;
        PlayerPrefs.SetInt(SHOW_UPGRADE, showUpgrade ? 1 : 0);
    }
    public static void updateBuyThankfulGift(bool buythankfulgift) {
        buyThankfulGift = buythankfulgift;
        PlayerPrefs.SetInt(BUY_THANKFULGIFT, buyThankfulGift ? 1 : 0);
    }

    public static void updateIsSpiderManUnlock(int spidermanid, bool isspidermanunlock) {
        isSpiderManUnlock[spidermanid] = isspidermanunlock;
        PlayerPrefs.SetInt(SPIDERMAN_LOCKED + spidermanid, isspidermanunlock ? 1 : 0);
    }

    /// <summary>
    /// The call is ignored for a locked character, so the saved selection only ever names an
    /// unlocked one.
    /// </summary>
    public static void updateLastSpiderManID(int lastspidermanid) {
        if (isSpiderManUnlock[lastspidermanid]) {
            LastSpiderManID = lastspidermanid;
            PlayerPrefs.SetInt(LAST_SPIDERMAN_ID, lastspidermanid);
        }
    }

    public static void updateUpgradeLevel(int spidermanid, int level) {
        UpgradeLevel[spidermanid] = level;
        PlayerPrefs.SetInt(UPGRADE_LEVEL + spidermanid, level);
    }

    public static void updateIsSoundOn(bool issoundon) {
        isSoundOn = issoundon;
        PlayerPrefs.SetInt(IS_SOUND_ON, issoundon ? 1 : 0);
    }

   

    public static void updateLastDayOfYear(int day) {
        last_day_of_year = day;
        PlayerPrefs.SetInt(LAST_DAY_OF_YEAR, day);
    }

    public static void updateDailyRewardLevel(int level) {
        dailyRewardLevel = level;
        PlayerPrefs.SetInt(DAILYREWARDLEVEL, dailyRewardLevel);
    }
    #endregion
    #region get properties
    public static int getCost(int carid) {
        return COST[carid];
    }

    public static int getAbility(int spidermanid, int ability) {
        // Looks up the row for the character's current level, so with level 1 and ABILITY_GOLD
        // this returns 10.
        return UPGRADE_ABILITY[UpgradeLevel[spidermanid], ability];
    }

    public static int getAbilityAfterUpgrade(int spidermanid, int ability) {
        // At the maximum level the current row is returned instead of the next one, so the preview
        // stays inside the table; at level 1 the gold preview is UPGRADE_ABILITY[2,1], which is
        // 30.
        if (UpgradeLevel[spidermanid] == GameConfig.UPGRADE_MAX_LEVEL) {
            return UPGRADE_ABILITY[GameConfig.UPGRADE_MAX_LEVEL, ability];
        }
        else {
            return UPGRADE_ABILITY[UpgradeLevel[spidermanid] + 1, ability];
        }
    }
    #endregion
    #region audio volume changed
    public static void updateSoundVolume(float soundvolume) {
        soundVolume = soundvolume;
        // Any volume above 0.01 counts as sound on, so 0.005 turns the sound flag off while 0.005
        // is still stored as the volume.
        updateIsSoundOn(soundVolume > 0.01f);
        AudioPlayer.instance.setSoundVolume(soundVolume);
        PlayerPrefs.SetFloat(SOUND_VOLUME, soundVolume);
    }

    public static void updateMusicVolume(float musicvolume) {
        musicVolume = musicvolume;
        AudioPlayer.instance.setMusicVolume(musicVolume);
        PlayerPrefs.SetFloat(MUSIC_VOLUME, musicVolume);
    }
    #endregion 
    #region missions
    public static void UpdateIsMissionInit(bool ismissioninit) {
        isMissionInit = ismissioninit;
        // Writes the same inverted encoding that Init reads back.
        PlayerPrefs.SetInt(IS_MISSION_INIT, isMissionInit ? 0 : 1);
    }

    /// <summary>
    /// The field must be MISSION_ID, MISSION_PROGRESS or MISSION_GETTED, and the key is built
    /// exactly as in Init so the value reloads into the same cell.
    /// </summary>
    public static void UpdateMissions(int id, int field, int value) {
        DailyMissions[id, field] = value;
        PlayerPrefs.SetInt(DAILY_MISSIONS + id + field, value);
    }
    #endregion
    public static void Save() {
        // The update methods only set PlayerPrefs values, and this call writes them to storage.
        PlayerPrefs.Save();
    }

    public static void ClearData() {
        // Deletes every stored key, but the static fields keep their current values, and Init will
        // not reload them because isInit stays set.
        PlayerPrefs.DeleteAll();
    }
}
