/*
 * Holds the game's shared session state in one static class: version and platform constants, item
 * numbers, state strings and server fail-reason codes, plus settable properties for login, server,
 * player, level, battle, arena, boss, friend and trading data. Most members are plain static
 * auto-properties that other code writes and later reads, so a value lives until it is overwritten
 * or until Reset clears it. A few fill themselves: PlatForm and LotteryItemList fetch once and
 * cache, and DLogin builds a fresh object on every read. Assigning DBossInfo also sets or clears
 * DBossInfoTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameSeed.Data;
using ZGC.Data.Main;
using ZGC.Business.Core.Helper;
using ZGC.Data.Msg;
using ZGC.Data.Login;
using ZGC.Data.Arena;
using ZGC.Data.IW;
using ZGC.Data.Store;
using ZGC.Data.Explore;
using ZGC.Data.Base;
using ZGC.Data.PC;
using ZGC.Data;
using ZGC.Data.Friend;

public static class GameData
{
    /// <summary>
    /// The integer is the dotted OUTER_VERSION with its dots removed (1.5.5 gives 155).
    /// </summary>
    public const int INNER_VERSION = 155;
    public const string OUTER_VERSION = "1.5.5";
    public const string PLATFORM = "Gameseed";
    public const string PLATFORM_MI = "MI";

    public static string ContactData { get; set; } // 联系我们
    public static string ImformationLink { get; set; } // 信息更新地址
    public static string NoticeLink { get; set; } // 公告地址


    /// <summary>
    /// These share the value "None" with DBATTLE_GUARD_STATE_NONE, so a plain string comparison
    /// cannot tell the two "None" states apart.
    /// </summary>
    public const string DBATTLE_PROPERTY_STATE_UP = "Up";
    public const string DBATTLE_PROPERTY_STATE_DOWN = "Down";
    public const string DBATTLE_PROPERTY_STATE_NONE = "None";

    public const string DBATTLE_GUARD_STATE_ALL = "All";
    public const string DBATTLE_GUARD_STATE_ROW = "Row";
    public const string DBATTLE_GUARD_STATE_NONE = "None";

    public const string REVIVAL_ITEM_NR = "311"; // 复活道具编号
    public const string ADVANCED_REVIVAL_ITEM_NR = "312"; // 高级复活道具编号

    public const string COPPER_ITEM_NR = "999";
    public const string GOLD_ITEM_NR = "996";
    public const string HONOR_ITEM_NR = "995";
    public const string AMOUNT_ITEM_NR = "998";
    public const string RUNE_ITEM_NR = "308";
    public const int RUNE_AMOUNT = 10;

    public const string CLEAN_ITEM_NR = "321"; // 普通扫荡道具编号
    public const string ADVANCED_CLEAN_ITEM_NR = "322"; // 高级扫荡道具编号

    public const string PRESENT_ITEM_NR = "319"; // 赠送好友道具

    public const string TUTORIAL_ITEM_NR_1 = "C101";
    public const string TUTORIAL_ITEM_NR_2 = "C104";
    public const string TUTORIAL_ITEM_NR_3 = "C103";

    public const string CHALLENGE_STATE_NOTSTART = "NotStart";
    public const string CHALLENGE_STATE_WAIT = "Wait";
    public const string CHALLENGE_STATE_FAIL = "Fail";
    public const string CHALLENGE_STATE_SUCCESS = "Success";
    public const string CHALLENGE_STATE_BATTLE = "Battle";
    
    /// <summary>
    /// Error codes that a server result is compared against to pick the matching insufficiency
    /// case.
    /// </summary>
    public const string STORE_GOLD_INSUFFICIENT_FAILREASON = "E1106";
    public const string TRADING_GOLD_INSUFFICIENT_FAILREASON = "E1119";
    public const string REVIVAL_LEVEL_INSUFFICIENT_FAILREASON = "E1075";

#region Game
    /// <summary>
    /// Backing cache for PlatForm; Reset does not clear it, so it keeps its value after returning
    /// to the login screen.
    /// </summary>
    private static string _Platform;

    /// <summary>
    /// 分包类型
    /// </summary>
    public static string PlatForm {
        get {
            // The SDK is called only while the cache is null or empty, so if the call yields an
            // empty string it is repeated on every read.
            if (string.IsNullOrEmpty(_Platform)) {
                _Platform = GameAndroidSdk.Instance.CallAndroidSdk<string>("GetPlatformData", new object[0]);
            }
            return _Platform;
        }
    }

    /// <summary>
    /// 是否已经登陆游戏
    /// </summary>
    public static bool IsLoginedGame { get; set; }

    /// <summary>
    /// A new DLogin is built on every read, so changes made to a returned instance are not kept,
    /// and PID is copied as it is at that moment, so PID must be set before reading this.
    /// </summary>
    public static DLogin DLogin {
        get {
            DLogin login = new DLogin {
                PID = PID,
            };

            login.DeviceModel = SystemInfo.deviceModel;
            login.OperatingSystem = SystemInfo.operatingSystem;
            login.SystemMemorySize = SystemInfo.systemMemorySize.ToString();
            login.DeviceUID = SystemInfo.deviceUniqueIdentifier;
            // Calls the Android SDK directly on each read instead of using the cached PlatForm
            // value.
            login.Platform = GameAndroidSdk.Instance.CallAndroidSdk<string>("GetPlatformData", new object[0]);

            return login;
        }
    }

    public static List<KeyValue> KeyValueList { get; set; }

    public static DCheckVersionResult DCheckVersionResult { get; set; }

    public static DLoginUser DLoginUser { get; set; }

    public static List<DServer> DServerList { get; set; } 

    public static DServer DServer { get; set; } 

    public static string PID { get; set; } //当前登录帐号

    public static string UserID { get; set; } //当前登录帐号对应得ID

    public static DCreatePlayer DCreatePlayer { get; set; }

    public static List<DPlayerActivity> DPlayerActivityList { get; set; }

    public static DPlayer DPlayer { get; set; }

    public static DLevelUp DLevelUp { get; set; } // 角色升级数据

    public static List<DPlayerLevelState> DPlayerLevelStateList { get; set; } //关卡状态

    /// <summary>
    /// Exposed through a getter only, so every caller shares this one list; Reset empties it with
    /// Clear rather than replacing it, which keeps references held elsewhere valid.
    /// </summary>
    private static List<DReceiveMessage> _DReceiveMessageList = new List<DReceiveMessage>();
    public static List<DReceiveMessage> DReceiveMessageList {
        get { return _DReceiveMessageList; }
    }
    
    public static DLevel DLevel { get; set; } //当前完成的大关

    public static DSubLevel DSubLevel { get; set; } //当前完成的小关

    public static DSubLevelMode DSubLevelMode { get; set; } //选择的小关

    /// <summary>
    /// Index paired with DSubLevelMode; Reset puts it back to 0 rather than a "none" marker.
    /// </summary>
    public static int DSubLevelModeIndex { get; set; } //选择的小关

    public static DLevelPlayData DLevelPlayData { get; set; } //关卡挑战返回的数据

    public static DChallengeEnemyData DChallengeEnemyData { get; set; } 

    public static DArenaMatch DArenaMatch { get; set; }

    public static DBattleTeamStatus DBattleTeamStatus { get; set; }

    public static TimeWatch TimeWatch { get; set; }

    public static bool DBattleFastStart { get; set; } //快速战斗

    public static bool LastSubLevelModeIsPass { get; set; }
    
    public static int FormationUsedAmount { get; set; } //阵型使用次数

    public static DBattle DBattle { get; set; }

    public static DPCBattleResult DPCBattleResult { get; set; }

    public static DLevelPlayResult DLevelPlayResult { get; set; }

    public static DChallengeBattleResult DChallengeBattleResult { get; set; }

    public static DArenaBattleResult DArenaBattleResult { get; set; }

    public static DBossPlayResult DBossPlayResult { get; set; }

    public static DExploreBattleResult DExploreBattleResult { get; set; }

    public static bool DontNavToLevelView { get; set; }//战斗胜利跳转到LevelView

    public static LevelUpType LevelUpType { get; set; }

    public static DPlayerCharacter DPlayerCharacter { get; set; }

    public static DPlayerItem DPlayerItem { get; set; }

    public static DCharacterLevelUpData DCharacterLevelUpData { get; set; }
    /// <summary>
    /// 道具与战士交易中选择Public还是Private
    /// </summary>
    public static string TradingSearchType { get; set; }
    public static DTradingSearch DTradingSearch { get; set; }

    /// <summary>
    /// 预备抽卡池
    /// </summary>
    private static List<LotteryItem> _LotteryItemList;
    /// <summary>
    /// Filled from LotteryHelper.GetList on the first read and then reused; Reset does not clear
    /// _LotteryItemList, so the same pool survives a return to login.
    /// </summary>
    public static List<LotteryItem> LotteryItemList {
        get {
            if (_LotteryItemList == null) {
                _LotteryItemList = LotteryHelper.GetList();
            }
            return _LotteryItemList;
        }
    }

    /// <summary>
    /// 闯关开始战斗标志
    /// </summary>
    public static bool BattleForLevel { get; set; }

    /// <summary>
    /// 挑战开始战斗标志
    /// </summary>
    public static bool BattleForChallenge { get; set; }

    /// <summary>
    /// 竞技场开始战斗标志
    /// </summary>
    public static bool BattleForArena { get; set; }

    /// <summary>
    /// 星球BOSS开始战斗标志
    /// </summary>
    public static bool BattleForBoss { get; set; }

    public static bool BattleForBoss_IsFriend { get; set; }

    /// <summary>
    /// 探索开始战斗标志
    /// </summary>
    public static bool BattleForExplore { get; set; }

    /// <summary>
    /// 已经完成的任务队列，每次战斗后，查看该队列中是否有大于等于DTime的任务
    /// </summary>
    private static Queue<DMissionCompleteResult> _DMissionCompleteResultList = new Queue<DMissionCompleteResult>();
    /// <summary>
    /// Like the message list, this is one shared Queue instance that Reset empties with Clear, so
    /// items are dequeued in the order they were enqueued.
    /// </summary>
    public static Queue<DMissionCompleteResult> DMissionCompleteResultList {
        get { return _DMissionCompleteResultList; }
    }
    
    /// <summary>
    /// 要赠送给好友的礼物
    /// </summary>
    public static DGiftResult DGiftResult { get; set; }

    /// <summary>
    /// 好友相关
    /// </summary>
    public static DFriendResult DFriendResult { get; set; }

    private static DBossInfo _DBossInfo;
    public static DBossInfo DBossInfo {
        get {
            return _DBossInfo;
        }
        // The setter keeps DBossInfoTime in step with the value: a non-null value stamps the local
        // DateTime.Now at assignment, and null clears the time.
        set {
            _DBossInfo = value;
            if (_DBossInfo == null) {
                DBossInfoTime = null;
            } else {
                DBossInfoTime = DateTime.Now;
            }
        }
    }
    /// <summary>
    /// Only the DBossInfo setter can change this, so it is null exactly when DBossInfo was last set
    /// to null or never set.
    /// </summary>
    public static DateTime? DBossInfoTime { get; private set; }
    /// <summary>
    /// Unlike DBossInfo, this one has no timestamp and is a plain auto-property.
    /// </summary>
    public static DBossInfo DBossInfo_IsFriend { get; set; }

    public static DBossPlayData DBossPlayData { get; set; }

    public static bool NeedShowBossInfo { get; set; }

    /// <summary>
    /// 是否已获取竞技场信息
    /// </summary>
    public static bool RequestedActivityInfo { get; set; }

    /// <summary>
    /// 重置游戏数据（返回登录界面时需要）
    /// </summary>
    public static void Reset()
    {
        // Clears session data so a new login starts from empty state; constants, PlatForm's cache,
        // LotteryItemList, the contact and link strings, FormationUsedAmount and DTradeSetting are
        // not touched here.
        RequestedActivityInfo = false;
        NeedShowBossInfo = false;
        DBossPlayData = null;
        DBossInfo_IsFriend = null;
        // Assigned through the property rather than the field, so the setter also clears
        // DBossInfoTime.
        DBossInfo = null;
        DFriendResult = null;
        DGiftResult = null;
        BattleForBoss_IsFriend = false;
        BattleForBoss = false;
        BattleForArena = false;
        BattleForChallenge = false; 
        BattleForLevel = false;
        BattleForExplore = false;
        DTradingSearch = null;
        TradingSearchType = null;
        DCharacterLevelUpData = null;
        DPlayerItem = null;
        DPlayerCharacter = null;
        DBattle = null;
        DPCBattleResult = null;
        DLevelPlayResult = null;
        DChallengeBattleResult = null;
        DArenaBattleResult = null;
        DBossPlayResult = null;
        DExploreBattleResult = null;
        // Cleared in place because the property has no setter; the same queue object stays in use.
        DMissionCompleteResultList.Clear();
        DontNavToLevelView = false;
        LastSubLevelModeIsPass = false;
        DBattleFastStart = false;
        // Emptied in place for the same reason as the mission queue above.
        DReceiveMessageList.Clear();
        DLevel = null;
        DSubLevel = null;
        DSubLevelMode = null;
        DSubLevelModeIndex = 0;
        DLevelPlayData = null;
        DChallengeEnemyData = null;
        DArenaMatch = null;
        DBattleTeamStatus = null;
        TimeWatch = null;
        KeyValueList = null;
        DCheckVersionResult = null;
        DLoginUser = null;
        DServerList = null;
        DServer = null;
        // PID is cleared, so a DLogin read after Reset carries a null PID until PID is set again.
        PID = null;
        UserID = null;
        DCreatePlayer = null;
        DPlayerActivityList = null;
        DPlayer = null;
        DLevelUp = null;
        // Cleared along with the login data above it, so after Reset the game reads as not logged
        // in.
        IsLoginedGame = false;
        // The arena settings are declared after this region but are still reset here, along with
        // the two arena integers set back to 0.
        DArenaSettingList = null;
        ArenaCategoryList = null;
        ArenaCategory = 0;
        ArenaAwardMatch = 0;
    }
#endregion

    /// <summary>
    /// Not cleared by Reset, so it keeps its last value across a return to the login screen.
    /// </summary>
    public static DTradeSetting DTradeSetting { get; set; }

    public static List<DArenaSetting> DArenaSettingList { get; set; }

    public static List<int> ArenaCategoryList { get; set; }

    public static int ArenaCategory { get; set; }

    public static int ArenaAwardMatch { get; set; }
}
