/*
 * Acts as the single scene-level controller: it switches full-screen views, keeps the shared
 * overlay views (player info, menu, chat) in step with the current view, and turns server commands
 * into updates of the static GameData model. Views are built through named GamePRFCreator
 * instances, with one main creator in _ViewCreator and reusable overlays cached in _SubCreators.
 * Command handlers take a SocketCommand, convert its JSON Data and write the result into GameData,
 * sometimes adding notices to the chat list. A key-counted lock shows a blocking overlay while
 * requests are pending. Tutorials and stories are queued into their own creators, and stories are
 * recorded in the saved user settings.
 */
using GameSeed;
using GameSeed.Client.Core;
using GameSeed.Communication.Common;
using GameSeed.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.Friend;
using ZGC.Data.Main;
using ZGC.Data.Msg;
using ZGC.Data.PC;
using ZGC.Data.Store;

public class GameController : MonoBehaviour
{
    #region UnityDefault
    /// <summary>
    /// Assigned in Awake, so the static members Tutorialing, Storying and GoToFormationByBoss need
    /// Awake to have run on this instance first.
    /// </summary>
    public static GameController Controller { get; private set; }
    /// <summary>
    /// Set while the quit sequence is running, so repeated Escape presses do not start a second
    /// Exit before LogOut clears it.
    /// </summary>
    private bool isEnterExit;

    private GamePRFCreator _ViewCreator;
    /// <summary>
    /// Key of the view shown before the current one; GoToPreView returns to it.
    /// </summary>
    private string _PreViewKey = null;
    /// <summary>
    /// Overlay creators keyed by view name; an entry is added the first time AddView builds it and
    /// is never removed afterwards.
    /// </summary>
    private Hashtable _SubCreators = new Hashtable();
    private GamePRFCreator _LockCreator;
    /// <summary>
    /// Keys of pending locks; the overlay stays up while this list is non-empty.
    /// </summary>
    private List<string> _LockKey = new List<string>();

    private void Awake()
    {
        Controller = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 0;

        // Adds the command listener and analytics components to this object when they are missing.
        this.GetOrAddC<GameCMDListener>();
        this.GetOrAddC<MobclickAgent>();
    }

    private void OnDestroy()
    {
        // Closes the main, login and game connections when the controller is destroyed.
        GameService.Instance.CloseMain();
        GameService.Instance.CloseLogin();
        GameService.Instance.CloseGame();
    }

    private void Start()
    {
        // Enters the first view through name-based Send, which goes through the same path as later
        // view changes.
        this.Send("GoToView", GSSendType.Auto, "StartView");
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape does nothing during battle or formation, so those screens cannot be left
            // through the quit prompt.
            if (_ViewCreator.Key != "BattleView" && _ViewCreator.Key != "FormationView")
            {
                if (!isEnterExit)
                    this.Send("Exit");
            }
        }
    }

    /// <summary>
    /// When the app regains focus, this posts an empty request to the game service, unless a lock
    /// is pending or the player is still on a pre-game screen.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
            return;
        if (Locking)
            return;
        if (_ViewCreator != null)
        {
            switch (_ViewCreator.Key)
            {
                case "StartView":
                case "UpdateView":
                case "LoginView":
                case "ServerView":
                    break;
                default:
                    GameService.Instance.PostGame(null);
                    break;
            }
        }
    }

    /// <summary>
    /// Coroutine started through Send("Exit"); it closes an open popup and waits 0.25 s for it to
    /// close before the SDK quit prompt opens.
    /// </summary>
    private IEnumerator Exit()
    {
        isEnterExit = true;
        if (this.GetCrtr("Popup").Get() != null)
        {
            this.GetCrtr("Popup").Get().Send("Close_Click");
            yield return new WaitForSeconds(0.25f);
        }

        CallAndroidQuit();
    }

    /// <summary>
    /// Calls the Android SDK with "CallSdk" and 1; the callback reads "GetQuitData" and passes the
    /// result to LogOut.
    /// </summary>
    private void CallAndroidQuit()
    {
        GameAndroidSdk.Instance.CallAndroidSdk(
            () =>
            {
                LogOut(GameAndroidSdk.Instance.CallAndroidSdk<string>("GetQuitData"));
            }, "CallSdk", 1);
    }

    /// <summary>
    /// Clears the exit flag first, so a cancelled prompt lets Escape work again; it quits only when
    /// the SDK result matches the quit text exactly.
    /// </summary>
    private void LogOut(string result)
    {
        isEnterExit = false;
        if (result != "退出游戏")
            return;
        GameData.DReceiveMessageList.Clear();
        // Sends the logout command and closes the connection only if a client exists and is not
        // already closed, then quits the app.
        if (GameService.Instance.GameClient != null && GameService.Instance.GameClient.State != GameSeed.Communication.Common.ClientState.CLOSED)
        {
            GameService.Instance.PostGame("M_LO");
            GameService.Instance.CloseGame();
        }
        Application.Quit();
    }
    #endregion

    #region View Switch

    /// <summary>
    /// Closes any open chat panel before it compares keys, so chat closes even when the requested
    /// view is already shown.
    /// </summary>
    private void GoToView(string key)
    {
        if (this.GetCrtr("ChatView").Get() != null)
        {
            this.GetCrtr("ChatView").Get().Send("Close_Click");
        }
        if (_ViewCreator != null)
        {
            if (_ViewCreator.Key == key)
            {
                return;
            }
            else
            {
                // The previous key is stored before the current view is torn down; asking again
                // for the current key returns early and leaves it unchanged.
                _PreViewKey = _ViewCreator.Key;
                _ViewCreator.RemoveAll();
            }
        }

        // Chooses the overlays for each view: login, creation and battle screens get none and hide
        // the float button; the arena gets its own player-info header; every other view gets the
        // main header, menu and chat.
        switch (key)
        {
            case "StartView":
            case "UpdateView":
            case "LoginView":
            case "ServerView":
            case "CreateView":
            case "FormationView":
            case "BattleView":
            case "BattleWinView":
            case "BattleLoseView":
                RemoveView("ArenaPlayerInfoView");
                RemoveView("MainPlayerInfoView");
                RemoveView("MenuView");
                RemoveView("ChatView");
                CallAndroidFloatButton(false);
                break;
            case "ArenaView":
                AddView("ArenaPlayerInfoView");
                RemoveView("MainPlayerInfoView");
                RemoveView("MenuView");
                AddView("ChatView");
                CallAndroidFloatButton(true);
                break;
            default:
                RemoveView("ArenaPlayerInfoView");
                AddView("MainPlayerInfoView");
                AddView("MenuView");
                AddView("ChatView");
                CallAndroidFloatButton(true);
                break;
        }

        // Tells the chat overlay which navigation to use; this has effect only once ChatView has
        // been created through AddView.
        switch (key)
        {
            case "ArenaView":
                CustomView("ChatView", "NavToArena");
                break;
            default:
                CustomView("ChatView", "NavToMain");
                break;
        }

        // Music changes only after user settings are loaded; battle-result views have their own
        // tracks and all other views use "Main".
        if (GameSetting.UserSetting != null)
        {
            switch (key)
            {
                case "BattleView":
                    GameAudio.Instance.PlayMusic("Battle");
                    break;
                case "BattleWinView":
                    GameAudio.Instance.PlayMusic("Win");
                    break;
                case "BattleLoseView":
                    GameAudio.Instance.PlayMusic("Lose");
                    break;
                default:
                    GameAudio.Instance.PlayMusic("Main");
                    break;
            }
        }

        // The new main view is created last, after overlays and music are set.
        _ViewCreator = this.GetCrtr(key);
        _ViewCreator.Add();
    }

    /// <summary>
    /// Goes to the stored previous view; if it is the current one, GoToView returns without change.
    /// </summary>
    private void GoToPreView()
    {
        GoToView(_PreViewKey);
    }

    /// <summary>
    /// First use builds the overlay and caches its creator; later calls reactivate the existing
    /// object and send it "Enter" instead of building it again.
    /// </summary>
    private void AddView(string key)
    {
        if (_SubCreators.Contains(key))
        {
            (_SubCreators[key] as GamePRFCreator).Get().SetActive(true);
            (_SubCreators[key] as GamePRFCreator).Get().Send("Enter");
        }
        else
        {
            GamePRFCreator creator = this.GetCrtr(key);
            creator.Add();
            _SubCreators.Add(key, creator);
        }
    }

    /// <summary>
    /// Only hides and sends "Exit" to overlays that already exist; unknown keys are ignored, so
    /// removing a view that was never shown is harmless.
    /// </summary>
    private void RemoveView(string key)
    {
        if (_SubCreators.Contains(key))
        {
            (_SubCreators[key] as GamePRFCreator).Get().SetActive(false);
            (_SubCreators[key] as GamePRFCreator).Get().Send("Exit");
        }
    }

    /// <summary>
    /// Sends a named message to a cached overlay; does nothing when that overlay has not been
    /// created yet.
    /// </summary>
    private void CustomView(string key, string methodName)
    {
        if (_SubCreators.Contains(key))
        {
            (_SubCreators[key] as GamePRFCreator).Get().Send(methodName);
        }
    }
    #endregion

    #region Android
    /// <summary>
    /// Shows or hides the SDK float button by passing 4 when visible and 5 otherwise to "CallSdk".
    /// </summary>
    private void CallAndroidFloatButton(bool visible)
    {
        if (visible)
        {
            GameAndroidSdk.Instance.CallAndroidSdk("CallSdk", 4);
        }
        else
        {
            GameAndroidSdk.Instance.CallAndroidSdk("CallSdk", 5);
        }
    }
    #endregion

    #region Command Handler
    #region General
    /// <summary>
    /// Server says the account was logged in elsewhere: pending locks are cleared so the overlay
    /// cannot stay stuck, the game connection closes, and the player returns to the start view.
    /// </summary>
    private void M_I(SocketCommand command)
    {
        ClearLock();
        GameMsgMgt.Instance.MsgStringInfo("您的账号在别处登录");
        GameService.Instance.CloseGame();
        this.Send("GoToView", GSSendType.Auto, "StartView");
    }

    /// <summary>
    /// Same flow as M_I for the maintenance notice.
    /// </summary>
    private void M_M(SocketCommand command)
    {
        ClearLock();
        GameMsgMgt.Instance.MsgStringInfo("服务器维护中");
        GameService.Instance.CloseGame();
        this.Send("GoToView", GSSendType.Auto, "StartView");
    }
    #endregion

    #region Player
    /// <summary>
    /// True only while a player update handler is running; other code can check it to avoid reading
    /// a half-updated player.
    /// </summary>
    public bool UpdatingPlayerInfo { get; private set; }

    private void M_FPI(SocketCommand command)
    {
        UpdatingPlayerInfo = true;

        // Full player refresh: it replaces GameData.DPlayer with a new object.
        GameData.DPlayer = ZGCJSONConverter.Instance.ConvertTo<DPlayer>(command.Data);

        AmountHelper.Receive(GameData.DPlayer);
        UpdatingPlayerInfo = false;
    }

    /// <summary>
    /// Partial refresh: it copies fields into the existing DPlayer instance and merges its lists
    /// through helpers, so code holding that instance sees the new values.
    /// </summary>
    private void M_PI(SocketCommand command)
    {
        UpdatingPlayerInfo = true;
        DPlayer dPlayer = ZGCJSONConverter.Instance.ConvertTo<DPlayer>(command.Data);
        GameData.DPlayer.ArenaHonor = dPlayer.ArenaHonor;
        GameData.DPlayer.ChallengeLevel = dPlayer.ChallengeLevel;
        GameData.DPlayer.ChallengeState = dPlayer.ChallengeState;
        GameData.DPlayer.ChallengeSubLevel = dPlayer.ChallengeSubLevel;
        GameData.DPlayer.CharacterMaxQty = dPlayer.CharacterMaxQty;
        GameData.DPlayer.CopperCoin = dPlayer.CopperCoin;
        GameData.DPlayer.GoldCoin = dPlayer.GoldCoin;
        GameData.DPlayer.ID = dPlayer.ID;
        GameData.DPlayer.IsVIP = dPlayer.IsVIP;
        GameData.DPlayer.VIPCheck = dPlayer.VIPCheck;
        GameData.DPlayer.VIPEndDate = dPlayer.VIPEndDate;
        GameData.DPlayer.Level = dPlayer.Level;
        GameData.DPlayer.MaxSoldierAmount = dPlayer.MaxSoldierAmount;
        GameData.DPlayer.MinuteSoldierAmount = dPlayer.MinuteSoldierAmount;
        GameData.DPlayer.Name = dPlayer.Name;
        GameData.DPlayer.SoldierAmount = dPlayer.SoldierAmount;
        GameData.DPlayer.Receive = dPlayer.Receive;

        GameDataHelper.ReplaceDPlayerCharacterList(GameData.DPlayer.CharacterList, dPlayer.CharacterList);
        GameDataHelper.ReplaceDPlayerItemList(GameData.DPlayer.CardList, dPlayer.CardList);
        GameDataHelper.ReplaceDPlayerItemList(GameData.DPlayer.EquimList, dPlayer.EquimList);
        GameDataHelper.ReplaceDPlayerItemList(GameData.DPlayer.ItemList, dPlayer.ItemList);

        AmountHelper.Receive(GameData.DPlayer);
        UpdatingPlayerInfo = false;
    }
    #endregion

    #region Level
    public bool UpdatingLevelInfo { get; private set; }

    private void M_FLI(SocketCommand command)
    {
        UpdatingLevelInfo = true;

        // Full level refresh replaces the whole list.
        GameData.DPlayerLevelStateList = ZGCJSONConverter.Instance.ConvertTo<List<DPlayerLevelState>>(command.Data);

        UpdatingLevelInfo = false;
    }

    /// <summary>
    /// Merges by ID: each incoming state replaces the stored entry with the same ID, or is appended
    /// if none exists; e.g. stored IDs 1,2 plus incoming 2,3 give 1, new 2, 3.
    /// </summary>
    private void M_LI(SocketCommand command)
    {
        UpdatingLevelInfo = true;

        List<DPlayerLevelState> list = ZGCJSONConverter.Instance.ConvertTo<List<DPlayerLevelState>>(command.Data);
        foreach (DPlayerLevelState item in list)
        {
            DPlayerLevelState itm = GameData.DPlayerLevelStateList.Find(i => i.ID == item.ID);
            if (itm == null)
            {
                GameData.DPlayerLevelStateList.Add(item);
            }
            else
            {
                // Finds the index by reference to the entry found above, so the replacement goes
                // into that entry's slot.
                int index = GameData.DPlayerLevelStateList.FindIndex(i => i == itm);
                GameData.DPlayerLevelStateList[index] = item;
            }
        }

        UpdatingLevelInfo = false;
    }

    private void M_LU(SocketCommand command)
    {
        GameData.DLevelUp = ZGCJSONConverter.Instance.ConvertTo<DLevelUp>(command.Data);

        // Resets LastLevelLarge to 0 unless the battle used fast start; settings are saved in both
        // cases.
        if (GameData.DBattleFastStart == false)
            GameSetting.UserSetting.LastLevelLarge = 0;
        SaveUserSetting();
    }
    #endregion

    #region Mission
    /// <summary>
    /// Only successful results are queued; each one triggers ShowMissionComplete, which shows
    /// queued results one at a time.
    /// </summary>
    private void M_MC(SocketCommand command)
    {
        DMissionCompleteResult result = ZGCJSONConverter.Instance.ConvertTo<DMissionCompleteResult>(command.Data);
        if (result.IsSuccess)
        {
            GameData.DMissionCompleteResultList.Enqueue(result);
            this.Send("ShowMissionComplete");
        }
    }
    #endregion

    #region Trade

    private void M_TS(SocketCommand command)
    {
        GameData.DTradeSetting = ZGCJSONConverter.Instance.ConvertTo<DTradeSetting>(command.Data);
    }
    #endregion

    #region Message

    private void MS_R(SocketCommand command)
    {
        DReceiveMessage result = ZGCJSONConverter.Instance.ConvertTo<DReceiveMessage>(command.Data);
        GameData.DReceiveMessageList.Add(result);
    }
    #endregion

    #region PC

    private void C_P(SocketCommand command)
    {
        // Keeps only the enemy data from the play result for the upcoming challenge battle.
        DChallengePlayResult result = ZGCJSONConverter.Instance.ConvertTo<DChallengePlayResult>(command.Data);
        GameData.DChallengeEnemyData = result.EnemyData;
    }

    /// <summary>
    /// Clears the stored challenge enemy when this command arrives.
    /// </summary>
    private void C_R(SocketCommand command)
    {
        GameData.DChallengeEnemyData = null;
    }

    #endregion

    #region Commission

    /// <summary>
    /// One sale notice for a single item sold.
    /// </summary>
    private void T_SI(SocketCommand command)
    {
        DTradeSellInfo dTradeSellInfo = ZGCJSONConverter.Instance.ConvertTo<DTradeSellInfo>(command.Data);
        SendTradeSIMessage(dTradeSellInfo);

    }

    /// <summary>
    /// Batch of sale notices, each turned into its own chat message.
    /// </summary>
    private void T_OSI(SocketCommand command)
    {
        List<DTradeSellInfo> dTradeSellInfoList = ZGCJSONConverter.Instance.ConvertTo<List<DTradeSellInfo>>(command.Data);
        foreach (DTradeSellInfo dTradeSellInfo in dTradeSellInfoList)
        {
            SendTradeSIMessage(dTradeSellInfo);
        }
    }

    private void SendTradeSIMessage(DTradeSellInfo dTradeSellInfo)
    {
        // The amount shown is Price minus Commission, e.g. price 100 and commission 5 show 95; the
        // marker characters around each field are left for MessageHelper.TransferTo to process.
        string message = string.Format("您的 ╀{0}╂ 已卖出 ╀{1}╂ 个，共获得 ╀{2}金币╂", BaseDataHelper.GetItem(dTradeSellInfo.ItemNr).Name, dTradeSellInfo.Qty, (dTradeSellInfo.Price - dTradeSellInfo.Commission));

        GameData.DReceiveMessageList.Add(new DReceiveMessage()
        {
            Channel = "Notice",
            Sender = "系统消息",
            Message = MessageHelper.TransferTo(message)
        });

        // Asks the chat view to create its small item only when it is open; the message is already
        // in the list either way.
        GameObject obj = this.GetCrtr("ChatView").Get();
        if (obj != null)
            obj.Send("CreateSmallChatItem");
    }

    #endregion

    #region Friend

    private void F_MI(SocketCommand command)
    {
        DFriendInfo dFriendInfo = ZGCJSONConverter.Instance.ConvertTo<DFriendInfo>(command.Data);
        SendFriendMIMessage(dFriendInfo);
    }

    private void F_BOI(SocketCommand command)
    {
        DFriendInfo dFriendInfo = ZGCJSONConverter.Instance.ConvertTo<DFriendInfo>(command.Data);
        SendFriendBOIMessage(dFriendInfo);
    }

    /// <summary>
    /// Builds a notice that a player added you as a friend; Player is set so the notice is linked
    /// to that player.
    /// </summary>
    private void SendFriendMIMessage(DFriendInfo dFriendInfo)
    {
        string message = string.Format("玩家 ≌{0}∈ 加您为好友", dFriendInfo.Friend);

        GameData.DReceiveMessageList.Add(new DReceiveMessage()
        {
            Channel = "Notice",
            Sender = "系统消息",
            Message = MessageHelper.TransferTo(message),
            Player = dFriendInfo.Friend
        });

        GameObject obj = this.GetCrtr("ChatView").Get();
        if (obj != null)
            obj.Send("CreateSmallChatItem");
    }

    /// <summary>
    /// Same as SendFriendMIMessage, but for a player who ended the friendship.
    /// </summary>
    private void SendFriendBOIMessage(DFriendInfo dFriendInfo)
    {
        string message = string.Format("玩家 ≌{0}∈ 与您绝交", dFriendInfo.Friend);

        GameData.DReceiveMessageList.Add(new DReceiveMessage()
        {
            Channel = "Notice",
            Sender = "系统消息",
            Message = MessageHelper.TransferTo(message),
            Player = dFriendInfo.Friend
        });

        GameObject obj = this.GetCrtr("ChatView").Get();
        if (obj != null)
            obj.Send("CreateSmallChatItem");
    }

    #endregion

    #region HessBoss

    /// <summary>
    /// Empty data clears the boss info; a failed result shows its parsed reason and leaves the
    /// previous boss info in place.
    /// </summary>
    private void BS_I(SocketCommand command)
    {
        if (String.IsNullOrEmpty(command.Data))
        {
            GameData.DBossInfo = null;
            return;
        }
        DBossInfo dBossInfo = ZGCJSONConverter.Instance.ConvertTo<DBossInfo>(command.Data);
        if (dBossInfo.IsSuccess)
        {
            GameData.DBossInfo = dBossInfo;
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(dBossInfo.FailReason));
        }
    }

    #endregion

    #region Arena

    /// <summary>
    /// Stores the arena category IDs sent by the server.
    /// </summary>
    private void M_AMI(SocketCommand command)
    {
        GameData.ArenaCategoryList = ZGCJSONConverter.Instance.ConvertTo<List<int>>(command.Data);
    }

    #endregion

    #region Notice

    private void M_N(SocketCommand command)
    {
        // Stores the raw data string as the notice link, without parsing it.
        GameData.NoticeLink = command.Data;
    }

    #endregion
    #endregion

    #region Custom Method
    /// <summary>
    /// Waits while a mission-complete popup is open, then shows the next queued result; its Close
    /// callback sends this method again, so results play one after another until the queue is
    /// empty.
    /// </summary>
    private IEnumerator ShowMissionComplete()
    {
        while (this.GetCrtr("MissionComplete").Get() != null)
        {
            yield return new WaitForEndOfFrame();
        }
        if (GameData.DMissionCompleteResultList.Count > 0)
        {
            DMissionCompleteResult result = GameData.DMissionCompleteResultList.Dequeue();
            this.GetCrtr("MissionComplete").Add("Data", result, "Close", new Action(() =>
            {
                this.Send("ShowMissionComplete");
            }));
        }
    }
    #endregion

    #region Lock

    /// <summary>
    /// Commands in this list never raise the lock overlay.
    /// </summary>
    private List<string> _SkipLockKeys = new List<string>() {
        "L_SL","MS_S","B_H","M_LO",
        "A_GP","A_GP_N","A_GS","A_OF",
        "A_GSS","B_GSS",
        "B_R","B_AT"
    };
    public List<string> SkipLockKeys { get { return _SkipLockKeys; } }

    /// <summary>
    /// Adds a pending key unless it is skipped or already pending, so duplicate keys count once;
    /// the overlay is taken from cache only when the creator has no live instance.
    /// </summary>
    public void Lock(string key)
    {
        if (SkipLockKeys.Contains(key))
            return;

        if (_LockCreator == null)
        {
            _LockCreator = this.GetCrtr("Lock");
        }

        if (_LockKey.Contains(key))
            return;
        _LockKey.Add(key);

        if (_LockCreator.GetAll().Count == 0)
            _LockCreator.GetCache();
    }

    /// <summary>
    /// Removes one pending key; the overlay is cached away only after the last key is gone, e.g.
    /// Lock A, Lock B, UnLock A keeps it, UnLock B hides it.
    /// </summary>
    public void UnLock(string key)
    {
        if (_LockCreator == null)
        {
            _LockCreator = this.GetCrtr("Lock");
        }
        if (!_LockKey.Contains(key))
            return;
        _LockKey.Remove(key);
        if (_LockKey.Count == 0)
            _LockCreator.CacheAll();
    }

    /// <summary>
    /// Removes the overlay and drops every pending key at once, whatever their count.
    /// </summary>
    public void ClearLock()
    {
        if (_LockCreator == null)
        {
            _LockCreator = this.GetCrtr("Lock");
        }
        _LockCreator.RemoveAll();
        _LockKey.Clear();
    }

    /// <summary>
    /// Sends "Reset" to a newly created lock object.
    /// </summary>
    private void OnLockCreate(GameObject go)
    {
        go.Send("Reset");
    }

    public bool Locking { get { return _LockKey.Count > 0; } }
    #endregion

    #region UserSetting
    /// <summary>
    /// Saves the settings under the current player's ID, so DPlayer must be set first.
    /// </summary>
    public void SaveUserSetting()
    {
        GameSetting.SaveUserSetting(GameData.DPlayer.ID);
    }
    #endregion

    #region Tutorial

    /// <summary>
    /// The shorter overloads pad missing keys with empty strings, so Tutorial("A") builds the key
    /// "A---".
    /// </summary>
    public bool Tutorial(string key1)
    {
        return Tutorial(key1, string.Empty);
    }

    public bool Tutorial(string key1, string key2)
    {
        return Tutorial(key1, key2, string.Empty);
    }

    public bool Tutorial(string key1, string key2, string key3)
    {
        return Tutorial(key1, key2, key3, string.Empty);
    }

    public bool Tutorial(string key1, string key2, string key3, string key4)
    {
        string key = string.Format("{0}-{1}-{2}-{3}", key1, key2, key3, key4);
        // Returns false and shows nothing when no tutorial steps match; otherwise the steps are
        // queued into the Tutorial view along with the combined key.
        List<STutorial> list = GameSetting.GetTutorialSettingByKeys(key1, key2, key3, key4);
        if (list.Count == 0)
            return false;

        this.GetCrtr("Tutorial").Add("Data", new Queue<STutorial>(list), "Key", key);

        return true;
    }

    /// <summary>
    /// Advances the open tutorial; it needs a live Tutorial instance.
    /// </summary>
    public void TutorialNext()
    {
        this.GetCrtr("Tutorial").Get().Send("Next");
    }

    /// <summary>
    /// True while a tutorial instance exists.
    /// </summary>
    public static bool Tutorialing
    {
        get { return Controller.GetCrtr("Tutorial").Get() != null; }
    }

    #endregion

    #region Story

    /// <summary>
    /// Story(5) uses the key "5-" and looks up the battle-level story; a non-empty key2 picks the
    /// sub-battle story instead.
    /// </summary>
    public bool Story(int key1)
    {
        return Story(key1, string.Empty);
    }

    public bool Story(int key1, string key2)
    {
        string key = string.Format("{0}-{1}", key1, key2);
        // A story already recorded in the user settings is not shown again.
        if (GameSetting.UserSetting.StoryKeys.Contains(key))
            return false;
        DStoryPack storyPack = string.IsNullOrEmpty(key2) ? BaseDataHelper.GetBattleStory(key1) : BaseDataHelper.GetSubBattleStory(key1, key2);
        // An empty story pack returns false without recording the key, so a later call can still
        // show it.
        if (storyPack.List.Count == 0)
            return false;

        this.GetCrtr("Story").Add("Data", new Queue<DStory>(storyPack.List));

        // The key is recorded and saved only after the story has been queued for display.
        GameSetting.UserSetting.StoryKeys.Add(key);
        SaveUserSetting();
        return true;
    }

    /// <summary>
    /// True while a story instance exists.
    /// </summary>
    public static bool Storying
    {
        get { return Controller.GetCrtr("Story").Get() != null; }
    }

    #endregion

    #region Routing

    /// <summary>
    /// Stores the boss battle context and sets BattleForBoss as the only battle-mode flag, then
    /// queues the switch to the formation view through the static controller.
    /// </summary>
    public static void GoToFormationByBoss(bool isFriend, string friend)
    {
        GameData.DBossPlayData = new DBossPlayData() { IsFriend = isFriend, Friend = friend };
        GameData.BattleForArena = false;
        GameData.BattleForLevel = false;
        GameData.BattleForChallenge = false;
        GameData.BattleForBoss = true;
        GameData.BattleForBoss_IsFriend = isFriend;
        GameData.BattleForExplore = false;

        Controller.Send("GoToView", GSSendType.Enqueue, "FormationView");
    }

    #endregion

}
