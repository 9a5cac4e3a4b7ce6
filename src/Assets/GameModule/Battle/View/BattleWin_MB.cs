/*
 * Builds the victory screen after a battle. Start takes the first pending result from GameData in
 * the order challenge, arena, level, boss, explore, stores it as Data and clears all five.
 * OnDataChange reads Data and hides the panels of the other modes. It moves the title background,
 * waits for the end of the frame, then lists rewards or arena honor and points, clears that mode's
 * setup state and picks the view Next_Click returns to. For level and explore rewards, CheckBox,
 * ShowDrawBox and CheckBoss form a chain: offer to open a gained box one copy at a time, then show
 * pending boss info once.
 */
using GameSeed.Client.Core;
using GameSeed.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;
using ZGC.Data.PC;

public class BattleWin_MB : MonoBehaviour
{
    #region 属性

    /// <summary>
    /// Mode panels; OnDataChange deactivates the three that do not match the result type.
    /// </summary>
    public GameObject Level;
    public GameObject Challenge;
    public GameObject Arena;
    public GameObject Boss;
    /// <summary>
    /// Title background, moved to y = 100 for challenge results and y = 200 for all others.
    /// </summary>
    public UISprite T_BG;
    /// <summary>
    /// Arena honor change, green with a plus sign when zero or more, red otherwise.
    /// </summary>
    public UILabel Arena_Proverb;
    public UILabel Arena_Pointer;

    #endregion 属性

    #region 变量

    /// <summary>
    /// Box creators for the level panel and the boss panel; explore rewards also use the boss
    /// panel's boxes.
    /// </summary>
    private GamePRFCreator _Level_ItemBoxCreator;
    private GamePRFCreator _Boss_ItemBoxCreator;
    private GamePRFCreator _ItemCreator;
    /// <summary>
    /// _Count copies of the box item _DBoxNr are offered one at a time, with _Index counting how
    /// many have been offered so far.
    /// </summary>
    private int _Count;
    private int _Index;
    private string _DBoxNr;
    /// <summary>
    /// Set by CheckBox when any gained item is a DBox.
    /// </summary>
    private bool _HasBox;

    #endregion 变量

    #region 响应消息

    /// <summary>
    /// View that Next_Click navigates to; empty until OnDataChange assigns it.
    /// </summary>
    private string viewKey = string.Empty;

    #endregion 响应消息

    #region Unity 消息

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _Level_ItemBoxCreator = this.GetCrtr("BattleWinLevelItemBox");
        _Boss_ItemBoxCreator = this.GetCrtr("BattleWinBossItemBox");
        _ItemCreator = this.GetCrtr("BattleWinItem");
    }

    private void Start()
    {
        // Only the first non-null result is shown; the others are discarded by the clears below.
        if (GameData.DChallengeBattleResult != null)
        {
            this.SetProp("Data", GameData.DChallengeBattleResult);
        }
        else if (GameData.DArenaBattleResult != null)
        {
            this.SetProp("Data", GameData.DArenaBattleResult);
        }
        else if (GameData.DLevelPlayResult != null)
        {
            this.SetProp("Data", GameData.DLevelPlayResult);
        }
        else if (GameData.DBossPlayResult != null)
        {
            this.SetProp("Data", GameData.DBossPlayResult);
        }
        else if (GameData.DExploreBattleResult != null)
        {
            this.SetProp("Data", GameData.DExploreBattleResult);
        }

        // All five are cleared regardless, so a result is consumed by one screen.
        GameData.DChallengeBattleResult = null;
        GameData.DArenaBattleResult = null;
        GameData.DLevelPlayResult = null;
        GameData.DBossPlayResult = null;
        GameData.DExploreBattleResult = null;
    }

    #region 属性

    #region OnBattleWinButtonCreate - 战胜后的确定按钮

    private void OnBattleWinButtonCreate(GameObject go)
    {
        go.SetProp("Text", "确定");
        // Placed at y = -240 and routed by method name to Next_Click.
        go.transform.localPosition = new Vector3(0, -240);
        go.GetComponent<GSUIClick>().MethodName = "Next_Click";
        go.SetProp("Size", new Vector3(180, 60));
    }

    private void Next_Click()
    {
        this.Send("GoToView", GSSendType.Parent, viewKey);
    }

    #endregion OnBattleWinButtonCreate - 战胜后的确定按钮

    #endregion 属性

    #endregion Unity 消息

    private IEnumerator OnDataChange()
    {
        var data = this.GetProp("Data");

        // Level rewards fill the level panel's boxes in order: copper first, then each gained item
        // in the next numbered box.
        if (data is DLevelPlayResult)
        {
            T_BG.transform.localPosition = new Vector3(0, 200, 0);
            Challenge.SetActive(false);
            Arena.SetActive(false);
            Boss.SetActive(false);

            yield return new WaitForEndOfFrame();
            var dd = data as DLevelPlayResult;

            int index = 1;

            // Copper takes box "1" only when above zero: copper 50 with two items fills boxes 1, 2
            // and 3, while copper 0 puts the items in 1 and 2.
            if (dd.Copper > 0)
            {
                _ItemCreator.Parent = _Level_ItemBoxCreator.Get(index.ToString()).GetComponent<ItemBox_MB>().ItemContain;
                _ItemCreator.Add(new object[]
                {
                    "Data", BaseDataHelper.GetItem(GameData.COPPER_ITEM_NR),
                    "Qty", dd.Copper
                });
                index++;
            }

            for (int i = 0; i < dd.GainItemList.Count; i++)
            {
                _ItemCreator.Parent = _Level_ItemBoxCreator.Get(index.ToString()).GetComponent<ItemBox_MB>().ItemContain;
                _ItemCreator.Add(new object[]
                {
                    "Data", BaseDataHelper.GetItem(dd.GainItemList[i].Nr),
                    "Qty", dd.GainItemList[i].Qty
                });
                index++;
            }

            // Box offers run only when the user's BoxTips setting is on and something was gained;
            // otherwise it goes straight to the boss check.
            if (GameSetting.UserSetting.BoxTips && dd.GainItemList.Count > 0)
            {
                CheckBox(dd.GainItemList);
            }
            else
            {
                CheckBoss();
            }

            GameData.DLevelPlayData = null;

            if (GameData.DSubLevel.Key == "0-4" || GameData.DSubLevel.Key == "0-5")
            {
                // 0-4、0-5 的战斗胜利界面并非由其自身跳转
                // 如果这里也跳转至战斗其所在的界面，就会重复了
                GameData.DontNavToLevelView = true;
                viewKey = "MainView";
            }
            else
            {
                viewKey = "LevelView";
            }
        }
        else if (data is DChallengeBattleResult)
        {

            T_BG.transform.localPosition = new Vector3(0, 100, 0);
            Level.SetActive(false);
            Arena.SetActive(false);
            Boss.SetActive(false);

            // Challenge wins list no rewards; only the setup state is cleared.
            yield return new WaitForEndOfFrame();

            GameData.DChallengeEnemyData = null;
            GameData.DBattleFastStart = false;

            viewKey = "ChallengeView";
        }
        else if (data is ZGC.Data.Arena.DArenaBattleResult)
        {

            T_BG.transform.localPosition = new Vector3(0, 200, 0);
            Level.SetActive(false);
            Challenge.SetActive(false);
            Boss.SetActive(false);

            yield return new WaitForEndOfFrame();
            var dd = data as ZGC.Data.Arena.DArenaBattleResult;

            // The [rrggbb]…[-] text is NGUI colour markup: honor 5 shows a green "+5", honor -3 a
            // red "-3".
            if (dd.Honor >= 0)
                Arena_Proverb.text = string.Format("[2bba00]+{0}[-]", dd.Honor);
            else
                Arena_Proverb.text = string.Format("[ff1919]{0}[-]", dd.Honor);

            if (dd.Point >= 0)
                Arena_Pointer.text = string.Format("积分：[2bba00]+{0}[-]", dd.Point);
            else
                Arena_Pointer.text = string.Format("积分：[ff1919]{0}[-]", dd.Point);

            GameData.DArenaMatch = null;
            GameData.DBattleTeamStatus = null;
            GameData.DBattleFastStart = false;

            viewKey = "ArenaView";
        }
        else if (data is DBossPlayResult)
        {
            T_BG.transform.localPosition = new Vector3(0, 200, 0);
            Level.SetActive(false);
            Challenge.SetActive(false);
            Arena.SetActive(false);

            yield return new WaitForEndOfFrame();
            var dd = data as DBossPlayResult;

            int index = 1;

            // Boss rewards have no copper entry and skip the box and boss checks.
            for (int i = 0; i < dd.GainItemList.Count; i++)
            {
                _ItemCreator.Parent = _Boss_ItemBoxCreator.Get(index.ToString()).GetComponent<ItemBox_MB>().ItemContain;
                _ItemCreator.Add(new object[]
                {
                    "Data", BaseDataHelper.GetItem(dd.GainItemList[i].Nr),
                    "Qty", dd.GainItemList[i].Qty
                });
                index++;
            }

            GameData.DBattleFastStart = false;

            if (GameData.BattleForBoss_IsFriend)
                viewKey = "FriendView";
            else
                viewKey = "MainView";
        }
        else if (data is ZGC.Data.Explore.DExploreBattleResult)
        {

            T_BG.transform.localPosition = new Vector3(0, 200, 0);
            Level.SetActive(false);
            Challenge.SetActive(false);
            Arena.SetActive(false);

            yield return new WaitForEndOfFrame();
            var dd = data as ZGC.Data.Explore.DExploreBattleResult;

            int index = 1;

            // Explore rewards come from List and go into the boss panel's boxes.
            for (int i = 0; i < dd.List.Count; i++)
            {
                _ItemCreator.Parent = _Boss_ItemBoxCreator.Get(index.ToString()).GetComponent<ItemBox_MB>().ItemContain;
                _ItemCreator.Add(new object[]
                {
                    "Data", BaseDataHelper.GetItem(dd.List[i].Nr),
                    "Qty", dd.List[i].Qty
                });
                index++;
            }

            if (GameSetting.UserSetting.BoxTips && dd.List.Count > 0)
            {
                CheckBox(dd.List);
            }
            else
            {
                CheckBoss();
            }

            GameData.DBattleFastStart = false;
            viewKey = "ExploreView";
        }

        // The generic battle result is cleared after the reward display.
        GameData.DPCBattleResult = null;
    }

    #region OnBattleWinItemBoxCreate - 战胜后的物品框

    private void OnBattleWinLevelItemBoxCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }

    private void OnBattleWinBossItemBoxCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }

    private void ItemBox_Click()
    {
        GameObject obj = this.GetSender();
        ItemSmall_MB itemBox = obj.GetComponentInChildren<ItemSmall_MB>();

        if (itemBox == null)
        {
            return;
        }

        object itemData = itemBox.GetProp("Data");

        if (itemData == null)
        {
            return;
        }

        // Item Data is cast to DItem; a card lookup by the same Nr decides between the card detail
        // and the item detail popup.
        DItem data = (DItem)itemData;

        #region 卡牌类型改变判断

        DCard card = BaseDataHelper.GetCard(data.Nr);
        if (card != null)
        {
            this.GetCrtr("CardDetailRO").Add(new object[]
            {
                "TargetTransform", obj.transform,
                "Data", card
            });
        }
        else
        {
            this.GetCrtr("ItemDetailRO").Add(new object[]
            {
                "TargetTransform", obj.transform,
                "Data", data
            });
        }

        #endregion 卡牌类型改变判断
    }

    #endregion OnBattleWinItemBoxCreate - 战胜后的物品框

    #region BOSS召唤部分 把启动宝箱部分集成进来

    private void CheckBox(List<DBattleItem> itemList)
    {
        // Scans every gained item for one whose definition is a DBox and records its number and
        // quantity; when several are boxes, the last one found is kept.
        foreach (DBattleItem battleItemData in itemList)
        {
            var dItem = BaseDataHelper.GetItem(battleItemData.Nr);
            DBox dBox = dItem as DBox;

            if (dBox == null)
            {
                continue;
            }

            _Count = battleItemData.Qty;
            _Index = 0;
            _DBoxNr = battleItemData.Nr;
            _HasBox = true;
        }
        // With no box the boss check runs at once; otherwise the first box offer starts.
        if (!_HasBox)
        {
            CheckBoss();
        }
        else
        {
            ShowDrawBox();
        }
    }

    private void ShowDrawBox()
    {
        // Stops once every copy has been offered: with Qty 2, the first call moves _Index 0→1, the
        // second 1→2, and the third sees 2 == 2 and calls CheckBoss.
        if (_Index == _Count)
        {
            CheckBoss();
            return;
        }

        _Index++;

        DBox box = BaseDataHelper.GetItem(_DBoxNr) as DBox;
        // Accepting opens DrawBox, whose Close callback re-enters ShowDrawBox for the next copy;
        // declining skips the remaining copies and goes to CheckBoss.
        GameMsgMgt.Instance.MsgItemQuestion(
            box,
            string.Format("恭喜您获得 [2bba00]{0}[-] ，需要马上使用吗？", box.Name),
            () =>
            {
                this.GetCrtr("DrawBox").Add(new object[]
                {
                    "Data", box,
                    "Close", new Action(() =>
                    {
                        ShowDrawBox();
                    })
                });
            },
            () =>
            {
                CheckBoss();
            });
    }

    private void CheckBoss()
    {
        // Boss info appears only when flagged, present and not yet defeated; the flag is then
        // cleared so it appears once.
        if (GameData.NeedShowBossInfo && GameData.DBossInfo != null && !GameData.DBossInfo.IsDefeat)
        {
            this.GetCrtr("BossInfoLarge").Add(new object[]
            {
                "Data", GameData.DBossInfo
            });

            GameData.NeedShowBossInfo = false;
        }
    }

    #endregion BOSS召唤部分 把启动宝箱部分集成进来
}
