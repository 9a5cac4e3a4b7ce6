/*
 * Builds the defeat screen shown after a battle. Start takes the first pending result from
 * GameData in the order challenge, arena, level, boss, explore, stores it as the Data property and
 * clears all five. The OnDataChange coroutine reads Data back and clears that mode's setup state.
 * It picks the view the confirm button returns to, and after an end-of-frame wait fills numbered
 * item boxes with each piece of equipment that lost durability. The remaining handlers set up the
 * confirm, item-box and side buttons and route their clicks to views, item details or a web link.
 */
using GameSeed.Client.Core;
using GameSeed.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.PC;

public class BattleLose_MB : MonoBehaviour
{
    #region 变量

    /// <summary>
    /// Creates the numbered item boxes; loss entry i is placed in the box named i+1.
    /// </summary>
    private GamePRFCreator _ItemBoxCreator;
    /// <summary>
    /// Creates the item icons; its Parent is repointed to a box's ItemContain before each Add, so
    /// one creator serves every box.
    /// </summary>
    private GamePRFCreator _ItemCreator;

    #endregion 变量

    #region 响应消息

    private static Dictionary<string, int> nq;
    /// <summary>
    /// View that Next_Click navigates to; set per result type in OnDataChange and left empty if no
    /// type matched.
    /// </summary>
    private string viewKey = string.Empty;

    #endregion 响应消息

    #region Unity 消息

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _ItemBoxCreator = this.GetCrtr("BattleLoseItemBox");
        _ItemCreator = this.GetCrtr("BattleLoseItem");
    }

    private void Start()
    {
        // Only the first non-null result is shown; any others that were also set are dropped by
        // the clears below.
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

        // All five are cleared whether or not one was used, so each result is consumed by a single
        // screen.
        GameData.DChallengeBattleResult = null;
        GameData.DArenaBattleResult = null;
        GameData.DLevelPlayResult = null;
        GameData.DBossPlayResult = null;
        GameData.DExploreBattleResult = null;
    }

    #region 属性

    #region OnBattleLoseButtonCreate - 战败后的确定按钮

    private void OnBattleLoseButtonCreate(GameObject go)
    {
        go.SetProp("Text", "确定");
        // Placed below the loss list at y = -420; the click is routed by method name to
        // Next_Click.
        go.transform.localPosition = new Vector3(0, -420);
        go.GetComponent<GSUIClick>().MethodName = "Next_Click";
        go.SetProp("Size", new Vector3(180, 60));
    }

    private void Next_Click()
    {
        // Asks the parent to switch to the view chosen in OnDataChange.
        this.Send("GoToView", GSSendType.Parent, viewKey);
    }

    #endregion OnBattleLoseButtonCreate - 战败后的确定按钮

    #endregion 属性

    #endregion Unity 消息

    /// <summary>
    /// Each branch takes the loss list and clears the GameData field holding that mode's opponent
    /// or match setup. Explore results supply no loss list here, so an empty list is used and no
    /// boxes are filled.
    /// </summary>
    private IEnumerator OnDataChange()
    {
        var data = this.GetProp("Data");
        List<DPlayLossEquim> loseEquimList = null;

        if (data is DLevelPlayResult)
        {
            loseEquimList = (data as DLevelPlayResult).LossEquimList;
            GameData.DLevelPlayData = null;

            viewKey = "LevelView";
        }
        else if (data is DChallengeBattleResult)
        {
            loseEquimList = (data as DChallengeBattleResult).LossEquimList;
            GameData.DChallengeEnemyData = null;

            viewKey = "ChallengeView";
        }
        else if (data is ZGC.Data.Arena.DArenaBattleResult)
        {
            loseEquimList = (data as ZGC.Data.Arena.DArenaBattleResult).LossEquimList;
            GameData.DArenaMatch = null;
            GameData.DBattleTeamStatus = null;

            viewKey = "ArenaView";
        }
        else if (data is DBossPlayResult)
        {
            loseEquimList = (data as DBossPlayResult).LossEquimList;

            // A boss fight returns to FriendView when GameData.BattleForBoss_IsFriend is set,
            // otherwise to MainView.
            if(GameData.BattleForBoss_IsFriend)
                viewKey = "FriendView";
            else
                viewKey = "MainView";
        }
        else if (data is ZGC.Data.Explore.DExploreBattleResult)
        {
            loseEquimList = new List<DPlayLossEquim>();
            viewKey = "ExploreView";
        }


        // The item boxes are looked up only after this end-of-frame wait.
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < loseEquimList.Count; i++)
        {
            // Box names start at 1: with two losses the icons go into boxes "1" and "2".
            _ItemCreator.Parent = _ItemBoxCreator.Get((i + 1).ToString()).GetComponent<ItemBox_MB>().ItemContain;
            // Qty shows durability as old>new, so OldHP 30 and NewHP 0 give "30>0"; a NewHP of 0
            // also marks the icon Dead.
            _ItemCreator.Add(new object[]
            {
                "Data", BaseDataHelper.GetItem(loseEquimList[i].ItemNr),
                "Qty", string.Format("{0}>{1}", loseEquimList[i].OldHP, loseEquimList[i].NewHP),
                "ItemState", loseEquimList[i].NewHP == 0 ? ItemStateType.Dead : ItemStateType.None
            });
        }

        // The generic battle result is cleared once the losses are listed.
        GameData.DPCBattleResult = null;
    }

    #region OnBattleLoseItemBoxCreate - 战败后的物品框

    private void OnBattleLoseItemBoxCreate(GameObject go)
    {
        // Every box routes its click to ItemBox_Click.
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }

    private void ItemBox_Click()
    {
        // GetSender gives the clicked box; a box without an ItemSmall_MB child or without Data is
        // ignored.
        GameObject obj = this.GetSender();
        ItemSmall_MB itemBox = obj.GetComponentInChildren<ItemSmall_MB>();

        if (itemBox == null)
        {
            return;
        }

        object data = itemBox.GetProp("Data");

        if (data == null)
        {
            return;
        }

        // Opens the item detail popup anchored to the clicked box.
        this.GetCrtr("ItemDetailRO").Add(new object[]
        {
            "TargetTransform", obj.transform,
            "Data", data
        });
    }

    #endregion OnBattleLoseItemBoxCreate - 战败后的物品框

    #region OnBattleLoseSButtonCreate - 战败后按钮

    private void OnBattleLoseSButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "1":
                go.SetProp("Text", "强化武将");
                go.transform.localPosition = new Vector3(215, -190);
                // Enabled only when the validator returns an empty string; a non-empty string is
                // the message shown on click instead.
                go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Character()));
                go.GetComponent<GSUIClick>().MethodName = "SButton1_Click";
                break;

            case "2":
                go.SetProp("Text", "探索");
                go.transform.localPosition = new Vector3(215, -265);
                go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Explore()));
                go.GetComponent<GSUIClick>().MethodName = "SButton2_Click";
                break;

            case "3":
                go.SetProp("Text", "帮助");
                go.transform.localPosition = new Vector3(215, -340);
                // The help button has no Enabled check.
                go.GetComponent<GSUIClick>().MethodName = "SButton3_Click";
                break;
        }

        // Every case gets the 150×60 size; a name other than "1"–"3" gets only this size.
        go.SetProp("Size", new Vector3(150, 60));
    }

    private void SButton1_Click()
    {
        // Re-checks at click time and shows the validator text instead of navigating when it is
        // non-empty.
        string strTips = GameDataValidate.Val_Menu_Character();
        if (!string.IsNullOrEmpty(strTips))
        {
            GameMsgMgt.Instance.MsgStringInfo(strTips);
            return;
        }
        this.Send("GoToView", GSSendType.Parent, "CharacterView");
    }

    private void SButton2_Click()
    {
        string strTips = GameDataValidate.Val_Menu_Explore();
        if (!string.IsNullOrEmpty(strTips))
        {
            GameMsgMgt.Instance.MsgStringInfo(strTips);
            return;
        }
        this.Send("GoToView", GSSendType.Parent, "ExploreView");
    }

    private void SButton3_Click()
    {
        // Passes GameData.ImformationLink to the Android SDK bridge.
        CallAndroidWebView(GameData.ImformationLink);
    }

    private void CallAndroidWebView(string url)
    {
        GameAndroidSdk.Instance.CallAndroidSdk("CallSdk", 99, url);
    }

    #endregion OnBattleLoseSButtonCreate - 战败后按钮
}
