/*
 * Drives the arena screen: it switches among its sub-panels, posts arena requests through
 * GameService and renders the replies in handlers that share the posted command names. Awake
 * fetches the prefab creators, and Start opens the Rank tab, asks for the opening times and polls
 * the matching-player count every three seconds. The Matching property and the _Players count
 * decide the Match button's text and whether Match and Leave are enabled; queueing, cancelling and
 * the opponent-fled notice change that state through server replies. A match reply stops the
 * polling, closes open detail popups, marks the battle as an arena battle and moves to the
 * formation view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GameSeed.Communication.Common;
using UnityEngine;
using ZGC;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Arena;
using DCard = ZGC.Data.Base.DCard;
using DBattleItem = ZGC.Data.PC.DBattleItem;
using DPlayer = ZGC.Data.PC.DPlayer;
using ZClient.Core.Resource;


public class Arena_MB : MonoBehaviour
{
    public UILabel MainDescription;
    public UILabel MainDescription2;
    public UILabel MainDescription2Label;
    public GameObject Main;
    public UILabel Log_T;
    public GameObject Rank;
    public GameObject Store;
    public UILabel CardQty;
    public UILabel CardUpdate;
    public GameObject Lottery;
    public GameObject Award;
    public UILabel AwardDescription;

    GamePRFCreator _MainButtonCreator;
    GamePRFCreator _MainSButtonCreator;
    GamePRFCreator _MainLogInfoCreator;
    GamePRFCreator _RankInfoCreator;
    GamePRFCreator _StoreCardLargeCreator;
    GamePRFCreator _StoreButtonCreator;
    GamePRFCreator _LotteryItemCreator;
    GamePRFCreator _LotteryPositionItemCreator;
    GamePRFCreator _AwardItemCreator;

    /// <summary>
    /// Latest count of players in the matching queue, set by the A_GP and A_GP_N replies and read
    /// by OnMatchingChange.
    /// </summary>
    int _Players;
    /// <summary>
    /// Tab currently shown; each NavTo method compares against it, so clicking the open tab again
    /// neither resets the panels nor re-posts that tab's request.
    /// </summary>
    ArenaType _Type;

    void Awake()
    {
        // Ensures a GameCMDListener is on this object before Start posts any request.
        this.GetOrAddC<GameCMDListener>();

        _MainButtonCreator = this.GetCrtr("ArenaMainButton");
        _MainSButtonCreator = this.GetCrtr("ArenaMainSButton");
        _MainLogInfoCreator = this.GetCrtr("ArenaLogInfo");
        _RankInfoCreator = this.GetCrtr("ArenaRankInfo");
        _StoreCardLargeCreator = this.GetCrtr("ArenaStoreCardLarge");
        _StoreButtonCreator = this.GetCrtr("ArenaStoreButton");
        _LotteryItemCreator = this.GetCrtr("ArenaLotteryItem");
        _LotteryPositionItemCreator = this.GetCrtr("ArenaLotteryPositionItem");
        _AwardItemCreator = this.GetCrtr("ArenaAwardItem");
    }

    void Start()
    {
        // Simulates a click on the Rank sub-button, so the screen opens through NavToRank, which
        // also marks that button selected and requests the ranking.
        _MainSButtonCreator.Get("Rank").GetComponent<GSUIClick>().Click();

        // Requests the opening times; A_GS fills the description and re-checks the Match button.
        GameService.Instance.PostGame("A_GS");

        // Cancelling before InvokeRepeating keeps a single polling schedule; the poll fires at
        // once and then every 3 seconds until A_M or A_M_N cancels it.
        CancelInvoke("GetMatchingPlayers");
        InvokeRepeating("GetMatchingPlayers", 0, 3);
    }

    #region 页面导航

    void NavToMain()
    {
        if (_Type == ArenaType.Main)
            return;
        _Type = ArenaType.Main;

        // GetSender is the clicked sub-button; Selected clears the flag on all sub-buttons and
        // then sets it on this one.
        Selected(this.GetSender());

        // Only the panel for the chosen tab gets AnimVect_1; the other four get AnimVect_0.
        Main.transform.localScale = GameSetting.AnimVect_1;
        Rank.transform.localScale = GameSetting.AnimVect_0;
        Store.transform.localScale = GameSetting.AnimVect_0;
        Lottery.transform.localScale = GameSetting.AnimVect_0;
        Award.transform.localScale = GameSetting.AnimVect_0;

        // Hands the current player data to this object before the battle log is fetched.
        this.SetProp("Data", GameData.DPlayer);

        // The A_GL reply replaces the log list with at most four entries for the current arena
        // category.
        GameService.Instance.PostGame("A_GL", GameData.ArenaCategory);
    }

    void NavToRank()
    {
        if (_Type == ArenaType.Rank)
            return;
        _Type = ArenaType.Rank;

        Selected(this.GetSender());

        Main.transform.localScale = GameSetting.AnimVect_0;
        Rank.transform.localScale = GameSetting.AnimVect_1;
        Store.transform.localScale = GameSetting.AnimVect_0;
        Lottery.transform.localScale = GameSetting.AnimVect_0;
        Award.transform.localScale = GameSetting.AnimVect_0;

        GameService.Instance.PostGame("A_GR", GameData.ArenaCategory);
    }

    void NavToAward()
    {
        if (_Type == ArenaType.Award)
            return;
        _Type = ArenaType.Award;

        Selected(this.GetSender());

        Main.transform.localScale = GameSetting.AnimVect_0;
        Rank.transform.localScale = GameSetting.AnimVect_0;
        Store.transform.localScale = GameSetting.AnimVect_0;
        Lottery.transform.localScale = GameSetting.AnimVect_0;
        Award.transform.localScale = GameSetting.AnimVect_1;

        GameService.Instance.PostGame("A_GA", GameData.ArenaCategory);
    }

    void Selected(GameObject go)
    {
        // Clearing every sub-button first leaves exactly one selected after the next line.
        foreach (var e in _MainSButtonCreator.GetAll())
            e.SetProp("Selected", false);
        go.SetProp("Selected", true);
    }

    #endregion

    #region 竞技场主页菜单

    #region 按钮

    /// <summary>
    /// Configures the two top buttons by GameObject name as the creator builds them; Match starts
    /// disabled and is enabled later once validation passes or the player is queued, while Leave
    /// starts enabled. Every button gets a 120 by 60 size.
    /// </summary>
    void OnArenaMainButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Match":
                go.SetProp("Text", "匹配");
                go.transform.localPosition = new Vector3(255f, 330f);
                go.GetComponent<GSUIClick>().MethodName = "Next_Click";

                go.SetProp("Enabled", false);
                break;
            case "Leave":
                go.SetProp("Text", "主页");
                go.transform.localPosition = new Vector3(-255f, 330f);
                go.GetComponent<GSUIClick>().MethodName = "Prev_Click";

                go.SetProp("Enabled", true);
                break;
            default:
                break;
        }
        go.SetProp("Size", new Vector3(120f, 60));
    }

    /// <summary>
    /// Places the tab buttons along the bottom and binds each to its navigation method by name; an
    /// unknown name only gets the 200 by 60 size.
    /// </summary>
    void OnArenaMainSButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Main":
                go.SetProp("Text", "战绩");
                go.transform.localPosition = new Vector3(-210f, -375f);
                go.GetComponent<GSUIClick>().MethodName = "NavToMain";
                break;
            case "Rank":
                go.SetProp("Text", "排名");
                go.transform.localPosition = new Vector3(0, -375f);
                go.GetComponent<GSUIClick>().MethodName = "NavToRank";
                break;
            case "Lottery":
                go.SetProp("Text", "抽奖");
                go.transform.localPosition = new Vector3(80f, -375f);
                go.GetComponent<GSUIClick>().MethodName = "NavToLottery";
                break;
            case "Store":
                go.SetProp("Text", "兑换");
                go.transform.localPosition = new Vector3(210f, -375f);
                go.GetComponent<GSUIClick>().MethodName = "NavToStore";
                break;
            case "Award":
                go.SetProp("Text", "比武大会");
                go.transform.localPosition = new Vector3(210f, -375f);
                go.GetComponent<GSUIClick>().MethodName = "NavToAward";
                break;
            default:
                break;
        }
        go.SetProp("Size", new Vector3(200f, 60));
    }

    void Prev_Click()
    {
        // OnMatchingChange disables Leave while matching, so this guard blocks leaving the view
        // while queued.
        if (!this.GetSender().GetProp<bool>("Enabled"))
            return;

        this.Send("GoToView", GSSendType.Up, "MainView");
    }

    void Next_Click()
    {
        // The same button toggles: while Matching it cancels the queue, otherwise it tries to join
        // it.
        if (this.GetProp<bool>("Matching"))
        {
            GameService.Instance.PostGame("A_CQ");
        }
        else
        {
            // A non-empty message from the validator blocks queueing and is shown instead.
            string msg = GameDataValidate.Val_Arena_Next();
            if (!string.IsNullOrEmpty(msg))
            {
                GameMsgMgt.Instance.MsgStringInfo(msg);
                return;
            }

            // The A_Q_N reply sets Matching to true only when the server reports CanQueue.
            GameService.Instance.PostGame("A_Q_N", GameData.ArenaCategory);
        }
    }

    #endregion

    #region 玩家信息

    /// <summary>
    /// Places the player info near the top and binds the current player data to it.
    /// </summary>
    void OnArenaPlayerInfoCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(0, 440f);

        go.SetProp("Data", GameData.DPlayer);
    }

    #endregion

    #region 战绩

    void OnArenaLogInfoCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "Log_Click";
    }

    void Log_Click()
    {
        var sender = this.GetSender();
        var data = sender.GetProp<DPlayerArenaLog>("Data");

        // Log entries with this result open no detail popup.
        if (data.Result == "逃跑")
            return;

        // Opens the detail popup for the clicked log; A_M and A_M_N close it if a match starts.
        this.GetCrtr("ArenaLogDetail").Add("Data", data);
    }

    #endregion

    #region 对手

    /// <summary>
    /// Refreshes the matching UI from Matching and _Players: Match reads as cancel while queued,
    /// the description shows the count or a no-players notice when it is zero, Match stays enabled
    /// while queued or when validation returns no message, and Leave is enabled only when not
    /// queued.
    /// </summary>
    void OnMatchingChange()
    {
        var flag = this.GetProp<bool>("Matching");
        _MainButtonCreator.Get("Match").SetProp("Text", flag ? "取消" : "匹配");

        MainDescription.text = _Players == 0 ? "没有玩家在匹配" : string.Format("有 [2bba00]{0}[-] 个玩家正在匹配", _Players);

        _MainButtonCreator.Get("Match").SetProp("Enabled", flag || string.IsNullOrEmpty(GameDataValidate.Val_Arena_Next()));
        _MainButtonCreator.Get("Leave").SetProp("Enabled", !flag);
    }

    void GetMatchingPlayers()
    {
        // Polled every 3 seconds from Start; the A_GP_N reply updates _Players.
        GameService.Instance.PostGame("A_GP_N", GameData.ArenaCategory);
    }

    #endregion

    #endregion

    #region 排名菜单

    void OnArenaRankInfoCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    #endregion

    #region 抽奖菜单


    void ItemBox_Click()
    {
        var sender = this.GetSender();
        object data = sender.GetProp("Data");

        if (data == null)
            return;

        // Items whose number resolves to a card show the card popup; anything else shows the item
        // popup with the raw DBattleItem.
        DCard card = BaseDataHelper.GetCard(((DBattleItem)data).Nr);

        if (card != null)
        {
            this.GetCrtr("CardDetailRO").Add("TargetTransform", sender.transform,
                                        "Data", card);
        }
        else
        {
            this.GetCrtr("ItemDetailRO").Add("TargetTransform", sender.transform,
                                        "Data", data);
        }
    }

    #endregion

    #region 比武大会

    void OnArenaAwardItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    /// <summary>
    /// Award reward slots reuse ItemBox_Click, so their Data must be a DBattleItem or null.
    /// </summary>
    void OnArenaAwardItemAwardCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }

    #endregion


    void A_GL(SocketCommand command)
    {
        DArenaGetLogResult result = ZGCJSONConverter.Instance.ConvertTo<DArenaGetLogResult>(command.Data);

        if (result.IsSuccess)
        {
            // Clearing first keeps rows from a previous fetch from piling up.
            _MainLogInfoCreator.RemoveAll();

            // Caps the list at four rows: 7 logs show the first 4, while 2 logs show both.
            int count = result.List.Count > 4 ? 4 : result.List.Count;
            for (int i = 0; i < count; i++)
            {
                DPlayerArenaLog item = result.List[i];

                _MainLogInfoCreator
                    .Add("Data", item);
            }

            // Asks the grid to lay out the rows again after they changed.
            _MainLogInfoCreator.Parent.GetComponent<UIGrid>().repositionNow = true;

            // The no-battles notice appears only when the server list is empty; otherwise the
            // label is cleared.
            if (result.List.Count == 0)
                Log_T.text = "您还没有进行过对战";
            else
                Log_T.text = string.Empty;
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    // 获取设定（开放时间）成功 A_GS
    void A_GS(SocketCommand command)
    {
        DArenaGetSettingResult result = ZGCJSONConverter.Instance.ConvertTo<DArenaGetSettingResult>(command.Data);

        if (result.IsSuccess)
        {
            // Keeps the opening windows in GameData; the loop below walks the same list.
            GameData.DArenaSettingList = result.List;

            StringBuilder text = new StringBuilder();

            if (GameData.DArenaSettingList.Count > 0)
            {
                for (int i = 0; i < GameData.DArenaSettingList.Count; i++)
                {
                    DArenaSetting item = result.List[i];

                    // Zero-pads each hour and minute to two digits: SHour 9, SMinute 5, EHour 21,
                    // EMinute 30 gives 09:05 to 21:30, with both times colored.
                    text.AppendFormat("[2bba00]{0}:{1}[-] 至 [2bba00]{2}:{3}[-]",
                        item.SHour < 10 ? "0" + item.SHour : item.SHour.ToString(),
                        item.SMinute < 10 ? "0" + item.SMinute : item.SMinute.ToString(),
                        item.EHour < 10 ? "0" + item.EHour : item.EHour.ToString(),
                        item.EMinute < 10 ? "0" + item.EMinute : item.EMinute.ToString());

                    // A line break goes between windows but not after the last, so no empty
                    // trailing line appears.
                    if (i < GameData.DArenaSettingList.Count - 1)
                        text.AppendLine();
                }
            }

            MainDescription2.text = text.ToString();
            MainDescription2Label.text = "开放时间";

            // Re-checks the Match button now that the opening times are known, with the same rule
            // as OnMatchingChange.
            _MainButtonCreator.Get("Match").SetProp("Enabled", this.GetProp<bool>("Matching") || string.IsNullOrEmpty(GameDataValidate.Val_Arena_Next()));
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    // 获取匹配玩家成功 A_GP
    [System.Obsolete("改为A_GP_N")]
    void A_GP(SocketCommand command)
    {
        DArenaGetPlayersResult result = ZGCJSONConverter.Instance.ConvertTo<DArenaGetPlayersResult>(command.Data);

        if (result.IsSuccess)
        {
            // Takes the count from the Value field and refreshes the matching UI.
            _Players = result.Value;

            OnMatchingChange();
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    // 获取匹配玩家成功 A_GP_N
    void A_GP_N(SocketCommand command)
    {
        DNewArenaGetPlayersResult result = ZGCJSONConverter.Instance.ConvertTo<DNewArenaGetPlayersResult>(command.Data);

        if (result.IsSuccess)
        {
            // Takes the count from the Players field, then refreshes the matching UI.
            _Players = result.Players;

            OnMatchingChange();

            _MainButtonCreator.Get("Match").SetProp("Enabled", this.GetProp<bool>("Matching") || string.IsNullOrEmpty(GameDataValidate.Val_Arena_Next()));
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    [System.Obsolete("改为A_Q_N")]
    void A_Q(SocketCommand command)
    {
        DQueueResult result = ZGCJSONConverter.Instance.ConvertTo<DQueueResult>(command.Data);

        // A refusal leaves Matching unchanged and only shows the reason.
        if (result.CanQueue)
        {
            this.SetProp("Matching", result.CanQueue);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    void A_Q_N(SocketCommand command)
    {
        DQueueResult result = ZGCJSONConverter.Instance.ConvertTo<DQueueResult>(command.Data);

        // Success puts the screen into matching mode; a refusal leaves Matching unchanged and only
        // shows the reason.
        if (result.CanQueue)
        {
            this.SetProp("Matching", result.CanQueue);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    void A_CQ(SocketCommand command)
    {
        DCancelQueueResult result = ZGCJSONConverter.Instance.ConvertTo<DCancelQueueResult>(command.Data);

        if (result.IsSuccess)
        {
            // Leaves matching mode and asks for a fresh player count at once instead of waiting
            // for the next poll.
            this.SetProp("Matching", false);
            GameService.Instance.PostGame("A_GP_N", GameData.ArenaCategory);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }


    [System.Obsolete("改为A_M_N")]
    IEnumerator A_M(SocketCommand command)
    {
        GameData.DArenaMatch = ZGCJSONConverter.Instance.ConvertTo<DArenaMatch>(command.Data);
        GameData.TimeWatch = new TimeWatch(GameData.DArenaMatch.Seconds);
        GameAudio.Instance.PlaySound("Match");

        if (this.GetCrtr("ArenaLogDetail").Get() != null)
            this.GetCrtr("ArenaLogDetail").Get().Send("Close_Click");

        if (this.GetCrtr("CardDetailRO").Get() != null)
            this.GetCrtr("CardDetailRO").Get().Send("Close_Click");

        CancelInvoke("GetMatchingPlayers");
        yield return new WaitForSeconds(0.25f);

        GameData.BattleForLevel = false;
        GameData.BattleForChallenge = false;
        GameData.BattleForArena = true;
        GameData.BattleForBoss = false;
        GameData.BattleForExplore = false;
        this.Send("GoToView", GSSendType.Up, "FormationView");
    }

    /// <summary>
    /// Handles a found match: stores it, starts a timer from its Seconds, closes any open log or
    /// card popup, stops the polling, then after a quarter second marks the battle as an arena
    /// battle and switches to the formation view.
    /// </summary>
    IEnumerator A_M_N(SocketCommand command)
    {
        GameData.DArenaMatch = ZGCJSONConverter.Instance.ConvertTo<DArenaMatch>(command.Data);
        GameData.TimeWatch = new TimeWatch(GameData.DArenaMatch.Seconds);
        GameAudio.Instance.PlaySound("Match");

        var logDetail = this.GetCrtr("ArenaLogDetail");
        if (logDetail.Get() != null)
            logDetail.Get().Send("Close_Click");

        var cardDetail = this.GetCrtr("CardDetailRO");
        if (cardDetail.Get() != null)
            cardDetail.Get().Send("Close_Click");

        // Stops the poll so no more A_GP_N requests go out once the match is found.
        CancelInvoke("GetMatchingPlayers");
        yield return new WaitForSeconds(0.25f);

        // Clears every other battle mode flag, so only BattleForArena is set.
        GameData.BattleForLevel = false;
        GameData.BattleForChallenge = false;
        GameData.BattleForArena = true;
        GameData.BattleForBoss = false;
        GameData.BattleForExplore = false;
        this.Send("GoToView", GSSendType.Up, "FormationView");
    }

    /// <summary>
    /// When the opponent flees, shows a notice and cancels the queue; the A_CQ reply then clears
    /// Matching and refreshes the count.
    /// </summary>
    void A_BS(SocketCommand command)
    {
        GameMsgMgt.Instance.MsgStringInfo("敌人已逃跑");

        GameService.Instance.PostGame("A_CQ");
    }

    // 获取排行成功 A_GR
    void A_GR(SocketCommand command)
    {
        DArenaGetRankResult result = ZGCJSONConverter.Instance.ConvertTo<DArenaGetRankResult>(command.Data);

        if (result.IsSuccess)
        {
            // Rebuilds the ranking list from scratch on each fetch.
            _RankInfoCreator.RemoveAll();

            foreach (var item in result.List)
            {
                _RankInfoCreator.Add("Data", item);
            }

            _RankInfoCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    void A_GA(SocketCommand command)
    {
        DArenaAwardInfo result = ZGCJSONConverter.Instance.ConvertTo<DArenaAwardInfo>(command.Data);

        if (result.IsSuccess)
        {
            _AwardItemCreator.RemoveAll();

            for (int i = 0; i < result.List.Count; i++)
            {
                _AwardItemCreator.GetCache("Data", result.List[i]);
            }

            _AwardItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;

            // Format slots: {0} is a line break, {1} and {2} are the start and end dates as
            // month/day, {3} the arena category, {4} the minimum match count and {5} the matches
            // already played; with MinMatch 10 and ArenaAwardMatch 3 it reports 10 required and 3
            // done.
            AwardDescription.text = string.Format("比武时间：[2bba00]{1}[-] 至 [2bba00]{2}[-]{0}最少要在 [2bba00]{3}[-] 兵力分场对战 [2bba00]{4}[-] 次（已对战 [2bba00]{5}[-] 次）",
                System.Environment.NewLine,
                result.StartDate.ToString("MM/dd"),
                result.EndDate.ToString("MM/dd"),
                GameData.ArenaCategory,
                result.MinMatch,
                GameData.ArenaAwardMatch);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }
}
