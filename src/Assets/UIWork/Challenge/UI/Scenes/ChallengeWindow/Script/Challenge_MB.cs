/*
 * Runs the daily challenge window. The window shows the rules and rewards, lets the player pick a
 * difficulty, and starts or continues a nine-fight run by posting commands to the game service.
 * Start reads GameData.DPlayer.ChallengeState and either simulates a click on a mode button or
 * pushes the player as "Data". Each mode click stores its difficulty in _Hard and redraws through
 * OnDataChange. OnDataChange picks one of four layouts from the state, or goes straight to
 * FormationView once enemy data is set. The command handlers at the bottom react to server replies
 * and redraw again when player info is updated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSeed.Communication.Common;
using ZGC.Business.Core;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.PC;

public class Challenge_MB : MonoBehaviour
{
    public UILabel Description;

    public UILabel Wait_T;
    public UILabel NotStart_T;

    public GameObject NotStartContain;
    public GameObject WaitContain;

    /// <summary>
    /// One creator per prefab group. The matching On...Create methods below set up each created
    /// object by its name.
    /// </summary>
    private GamePRFCreator _ButtonCreator;
    private GamePRFCreator _SButtonCreator;
    private GamePRFCreator _TotalAwardItemBoxCreator;
    private GamePRFCreator _ChallengeAwardItemCreator;
    private GamePRFCreator _ItemCreator;
    private GamePRFCreator _ModeCreator;

    private int _Hard;//副本难度：1 简单 2 正常 3 困难

    private void Awake()
    {
        // Adds the listener component. The C_*, M_PI and M_FPI methods below take SocketCommand
        // arguments, so they have names a command can match.
        this.GetOrAddC<GameCMDListener>();
        _ButtonCreator = this.GetCrtr("ChallengeButton");
        _SButtonCreator = this.GetCrtr("ChallengeSButton");
        _TotalAwardItemBoxCreator = this.GetCrtr("ChallengeTotalAwardItemBox");
        _ChallengeAwardItemCreator = this.GetCrtr("ChallengeAwardItem");
        _ItemCreator = this.GetCrtr("ChallengeItem");
        _ModeCreator = this.GetCrtr("ChallengeMode");
    }

    private IEnumerator Start()
    {
        // Waits until the end of the frame before it touches the mode buttons that were fetched in
        // Awake.
        yield return new WaitForEndOfFrame();
        // A fresh run defaults to Normal. The simulated click goes through Mode_Click, which sets
        // _Hard and redraws.
        if (GameData.DPlayer.ChallengeState == "NotStart")
        {
            _ModeCreator.Get("Normal").GetComponent<GSUIClick>().Click();
        }
        else if (GameData.DPlayer.ChallengeState == "Success")
        {
            // The last digit of ChallengeLevel is the difficulty already played. For example, 152
            // % 10 = 2 selects Normal and disables the other two, so the finished difficulty
            // cannot be changed. Digits other than 1–3 select nothing.
            switch (GameData.DPlayer.ChallengeLevel % 10)
            {
                case 1:
                    _ModeCreator.Get("Easy").GetComponent<GSUIClick>().Click();
                    _ModeCreator.Get("Normal").SetProp("Enabled", false);
                    _ModeCreator.Get("Hard").SetProp("Enabled", false);
                    break;
                case 2:
                    _ModeCreator.Get("Normal").GetComponent<GSUIClick>().Click();
                    _ModeCreator.Get("Easy").SetProp("Enabled", false);
                    _ModeCreator.Get("Hard").SetProp("Enabled", false);
                    break;
                case 3:
                    _ModeCreator.Get("Hard").GetComponent<GSUIClick>().Click();
                    _ModeCreator.Get("Easy").SetProp("Enabled", false);
                    _ModeCreator.Get("Normal").SetProp("Enabled", false);
                    break;
                default:
                    break;
            }
        }
        else
        {
            this.SetProp("Data", GameData.DPlayer);
        }
    }

    private void OnChallengeButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Start":
                go.SetProp("Text", "开始");
                go.transform.localPosition = new Vector3(255, 330);
                go.GetComponent<GSUIClick>().MethodName = "Start_Click";
                break;
        }
        go.SetProp("Size", new Vector3(120, 60));
        go.SetActive(false);
    }

    private void OnChallengeSButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Continue":
                go.SetProp("Text", "下一场");
                go.transform.localPosition = new Vector3(255, 330);
                go.GetComponent<GSUIClick>().MethodName = "Continue_Click";
                break;
        }
        go.SetProp("Size", new Vector3(120, 60));
        go.SetActive(false);
    }

    private void OnChallengeModeCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Easy":
                go.SetProp("Text", "简单");
                go.transform.localPosition = new Vector3(-200, 170);
                // The "Hard" prop carries the difficulty value that Mode_Click copies into _Hard.
                go.SetProp("Hard", 1);
                break;
            case "Normal":
                go.SetProp("Text", "正常");
                go.transform.localPosition = new Vector3(0, 170);
                go.SetProp("Hard", 2);
                break;
            case "Hard":
                go.SetProp("Text", "困难");
                go.transform.localPosition = new Vector3(200, 170);
                go.SetProp("Hard", 3);
                break;
        }
        go.SetProp("Size", new Vector3(190, 70));
        go.GetComponent<GSUIClick>().MethodName = "Mode_Click";
    }
    private void Mode_Click()
    {
        GameObject sender = this.GetSender();
        // Clicking the mode that is already selected does nothing, so no extra redraw happens.
        if (sender.GetProp<bool>("Selected"))
        {
            return;
        }
        Selected(sender);
        _Hard = sender.GetProp<int>("Hard");
        Refresh();
    }

    private void Selected(GameObject go)
    {
        // Clears every mode first, so at most one mode stays selected.
        foreach (GameObject one in _ModeCreator.GetAll())
        {
            one.SetProp("Selected", false);
        }

        go.SetProp("Selected", true);
    }

    private void Refresh()
    {
        OnDataChange();
    }

    private void OnDataChange()//未挑战、闯关成功、闯关失败
    {
        Debug.Log(GameData.DChallengeEnemyData + " " + GameData.DPlayer.ChallengeState);
        // Non-null enemy data means a fight has been granted. That skips all the layouts and jumps
        // to the formation view in the else branch.
        if (GameData.DChallengeEnemyData == null)
        {
            if (GameData.DPlayer.ChallengeState == "NotStart")
            {
                Description.text = string.Format("每天只能挑战 [2bba00]1[-] 次副本，副本共有 [2bba00]9[-] 场战斗。" + System.Environment.NewLine + "战斗对手不固定，对手强度会逐渐增强。" + System.Environment.NewLine + "胜出第 [2bba00]3[-] 、[2bba00]6[-] 、[2bba00]9[-] 场可获得奖励");
                _ButtonCreator.Get("Start").SetActive(true);
                _SButtonCreator.Get("Continue").SetActive(false);
                _ButtonCreator.Get("Start").SetProp("Text", "开始");

                // All three reward slots get the same award record, built from the player's level
                // and the chosen _Hard. Only the Index (3, 6, 9) tells them apart.
                GameObject award1 = _ChallengeAwardItemCreator.Get("1");
                award1.SetProp("Index", 3);
                award1.SetProp("Data", BaseDataHelper.GetChallengeAward(GameData.DPlayer.Level, _Hard));

                GameObject award2 = _ChallengeAwardItemCreator.Get("2");
                award2.SetProp("Index", 6);
                award2.SetProp("Data", BaseDataHelper.GetChallengeAward(GameData.DPlayer.Level, _Hard));

                GameObject award3 = _ChallengeAwardItemCreator.Get("3");
                award3.SetProp("Index", 9);
                award3.SetProp("Data", BaseDataHelper.GetChallengeAward(GameData.DPlayer.Level, _Hard));

                // Here and in the other branches, the two containers swap scales between
                // AnimVect_0 and AnimVect_1 to switch between the wait layout and the not-started
                // layout.
                WaitContain.transform.localScale = GameSetting.AnimVect_0;
                NotStartContain.transform.localScale = GameSetting.AnimVect_1;
            }
            else if (GameData.DPlayer.ChallengeState == "Success")
            {
                Description.text = string.Format("恭喜您，今天的副本已攻破了！");
                _ButtonCreator.Get("Start").SetActive(false);
                _SButtonCreator.Get("Continue").SetActive(false);

                GameObject award1 = _ChallengeAwardItemCreator.Get("1");
                award1.SetProp("Index", 3);
                // ChallengeLevel packs the level and the difficulty together. For example, 152
                // gives level 15 (/10) and difficulty 2 (%10). The slots are then marked as
                // gained.
                award1.SetProp("Data", BaseDataHelper.GetChallengeAward(GameData.DPlayer.ChallengeLevel / 10, GameData.DPlayer.ChallengeLevel % 10));
                award1.SetProp("ItemState", ItemStateType.Gain);

                GameObject award2 = _ChallengeAwardItemCreator.Get("2");
                award2.SetProp("Index", 6);
                award2.SetProp("Data", BaseDataHelper.GetChallengeAward(GameData.DPlayer.ChallengeLevel / 10, GameData.DPlayer.ChallengeLevel % 10));
                award2.SetProp("ItemState", ItemStateType.Gain);

                GameObject award3 = _ChallengeAwardItemCreator.Get("3");
                award3.SetProp("Index", 9);
                award3.SetProp("Data", BaseDataHelper.GetChallengeAward(GameData.DPlayer.ChallengeLevel / 10, GameData.DPlayer.ChallengeLevel % 10));
                award3.SetProp("ItemState", ItemStateType.Gain);

                WaitContain.transform.localScale = GameSetting.AnimVect_0;
                NotStartContain.transform.localScale = GameSetting.AnimVect_1;
            }
            else if (GameData.DPlayer.ChallengeState == "Wait" || GameData.DPlayer.ChallengeState == "Battle")
            {
                // i is the number of fights already won and j is the number of wins left before
                // the next reward fight. For example, sub-level 5 gives i = 4 and j = 3 - (4 % 3)
                // = 2, so the next reward is at fight 6. Sub-level 1 gives i = 0 and j = 3.
                int i = GameData.DPlayer.ChallengeSubLevel - 1;
                int j = 3 - ((GameData.DPlayer.ChallengeSubLevel - 1) % 3);
                // With no wins yet, the message leaves out the win count.
                if (i == 0)
                {
                    Description.text = string.Format("恭喜！" + System.Environment.NewLine + "只需继续胜利 [ff1919]{0}[-] 场就能获得以下奖励", j, System.Environment.NewLine);
                }
                else
                {
                    Description.text = string.Format("恭喜！您已胜利 [2bba00]{0}[-] 场，" + System.Environment.NewLine + "只需继续胜利 [ff1919]{1}[-] 场就能获得以下奖励", i, j, System.Environment.NewLine);
                }

                _ButtonCreator.Get("Start").SetActive(true);
                _SButtonCreator.Get("Continue").SetActive(false);
                _ButtonCreator.Get("Start").SetProp("Text", "下一场");

                int sublevel = GameData.DPlayer.ChallengeLevel % 10;
                DChallengeLevelAward data = BaseDataHelper.GetChallengeAward(GameData.DPlayer.ChallengeLevel / 10, sublevel);

                int Qty = 0;
                // The current sub-level picks which reward bracket to show: 1–3 uses Qty1, 4–6
                // uses Qty2 and 7–9 uses Qty3. Above 9, Qty stays 0 and Wait_T keeps its old text.
                if (GameData.DPlayer.ChallengeSubLevel <= 3)
                {
                    Wait_T.text = string.Format("第 [2bba00]{0}[-] 场胜利奖励", 3);
                    Qty = data.Qty1;
                }
                else if (GameData.DPlayer.ChallengeSubLevel <= 6)
                {
                    Wait_T.text = string.Format("第 [2bba00]{0}[-] 场胜利奖励", 6);
                    Qty = data.Qty2;
                }
                else if (GameData.DPlayer.ChallengeSubLevel <= 9)
                {
                    Wait_T.text = string.Format("第 [2bba00]{0}[-] 场胜利奖励", 9);
                    Qty = data.Qty3;
                }
                // The reward item goes into the first total-award box. CreateItem reuses that
                // box's item if one already exists.
                CreateItem(_TotalAwardItemBoxCreator.Get("1").GetComponent<ItemBox_MB>().ItemContain, "Data", BaseDataHelper.GetItem(data.ItemNr), "Qty", Qty);

                WaitContain.transform.localScale = GameSetting.AnimVect_1;
                NotStartContain.transform.localScale = GameSetting.AnimVect_0;
            }
            else if (GameData.DPlayer.ChallengeState == "Fail")
            {
                // The failed fight counts toward the remaining wins. For example, a loss at fight
                // 4 shows 3 - (3 % 3) = 3 more wins needed.
                Description.text = string.Format("第 [ff1919]{0}[-] 场战斗失败，" + System.Environment.NewLine + "您可以使用续关功能继续挑战副本，" + System.Environment.NewLine + "只需继续胜利 [ff1919]{1}[-] 场就能获得以下奖励", GameData.DPlayer.ChallengeSubLevel, 3 - ((GameData.DPlayer.ChallengeSubLevel - 1) % 3), System.Environment.NewLine);
                _ButtonCreator.Get("Start").SetActive(false);
                _SButtonCreator.Get("Continue").SetActive(true);
                _SButtonCreator.Get("Continue").SetProp("Text", "续关");
                // The "Gold" value matches the 20-gold cost shown in the Continue_Click
                // confirmation.
                _SButtonCreator.Get("Continue").SetProp("Gold", 20);

                int sublevel = GameData.DPlayer.ChallengeLevel % 10;
                DChallengeLevelAward data = BaseDataHelper.GetChallengeAward(GameData.DPlayer.ChallengeLevel / 10, sublevel);

                int Qty = 0;
                if (GameData.DPlayer.ChallengeSubLevel <= 3)
                {
                    Wait_T.text = string.Format("第 [2bba00]{0}[-] 场胜利奖励", 3);
                    Qty = data.Qty1;
                }
                else if (GameData.DPlayer.ChallengeSubLevel <= 6)
                {
                    Wait_T.text = string.Format("第 [2bba00]{0}[-] 场胜利奖励", 6);
                    Qty = data.Qty2;
                }
                else if (GameData.DPlayer.ChallengeSubLevel <= 9)
                {
                    Wait_T.text = string.Format("第 [2bba00]{0}[-] 场胜利奖励", 9);
                    Qty = data.Qty3;
                }

                CreateItem(_TotalAwardItemBoxCreator.Get("1").GetComponent<ItemBox_MB>().ItemContain, "Data", BaseDataHelper.GetItem(data.ItemNr), "Qty", Qty);

                WaitContain.transform.localScale = GameSetting.AnimVect_1;
                NotStartContain.transform.localScale = GameSetting.AnimVect_0;
            }
        }

        else//开战
        {
            // Only the challenge battle flag is set, so the other battle modes are switched off
            // before the formation view opens. C_P repeats the same sequence.
            GameData.BattleForLevel = false;
            GameData.BattleForChallenge = true;
            GameData.BattleForArena = false;
            GameData.BattleForBoss = false;
            GameData.BattleForExplore = false;

            this.Send("GoToView", GSSendType.Bubble, "FormationView");
        }
    }

    private void CreateItem(GameObject parent, params object[] param)
    {
        // Keeps a single item per parent. The first call creates one under the parent, and later
        // calls only update its props.
        ItemSmall_MB item = parent.GetComponentInChildren<ItemSmall_MB>();
        if (item == null)
        {
            // The creator's Parent is shared state and must be set before Add, so the new item
            // lands in this box.
            _ItemCreator.Parent = parent;
            _ItemCreator.Add(param);
        }
        else
        {
            item.SetProps(param);
        }
    }

    private void Start_Click()
    {
        // Sends the chosen difficulty. The reply has the same name as the C_P handler.
        GameService.Instance.PostGame("C_P", _Hard);
    }

    private void Continue_Click()
    {
        // The server call is made only if the player confirms the dialog.
        GameMsgMgt.Instance.MsgStringQuestion("您确定使用 [ff1919]20金币[-] 续关吗？", () =>
        {
            GameService.Instance.PostGame("C_C");
        });
    }

    private void Stop_Click()
    {
        GameMsgMgt.Instance.MsgStringQuestion("确定拿走已累积奖励，结束副本吗？", () =>
        {
            GameService.Instance.PostGame("C_L");
        });
    }

    private void OnChallengeTotalAwardItemBoxCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }

    private void ItemBox_Click()
    {
        // Empty boxes and items without data are ignored, so no detail popup opens for them.
        ItemSmall_MB itemSmall_MB = this.GetSender().GetComponentInChildren<ItemSmall_MB>();
        if (itemSmall_MB == null)
        {
            return;
        }
        object data = itemSmall_MB.GetProp("Data");
        if (data == null)
        {
            return;
        }
        this.GetCrtr("ItemDetailRO").Add("TargetTransform", itemSmall_MB.transform, "Data", data);
    }

    //==========================命令处理方法==========================

    private void C_P(SocketCommand command)
    {
        // On success, the enemy data is stored first. Later redraws through OnDataChange then also
        // route to the formation view.
        DChallengePlayResult result = ZGCJSONConverter.Instance.ConvertTo<DChallengePlayResult>(command.Data);
        if (result.IsSuccess)
        {
            GameData.DChallengeEnemyData = result.EnemyData;

            GameData.BattleForLevel = false;
            GameData.BattleForChallenge = true;
            GameData.BattleForArena = false;
            GameData.BattleForBoss = false;
            GameData.BattleForExplore = false;

            this.Send("GoToView", GSSendType.Bubble, "FormationView");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    private void C_C(SocketCommand command)
    {
        DChallengeContinueResult result = ZGCJSONConverter.Instance.ConvertTo<DChallengeContinueResult>(command.Data);
        // Success needs no action here. Only the failure reason is shown.
        if (result.IsSuccess)
        {
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    private void C_L(SocketCommand command)
    {
        DChallengeLeaveResult result = ZGCJSONConverter.Instance.ConvertTo<DChallengeLeaveResult>(command.Data);
        if (result.IsSuccess)
        {
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    private void C_R(SocketCommand command)
    {
        // Pushes the current player data back into this window as its "Data" prop.
        this.SetProp("Data", GameData.DPlayer);
    }

    private IEnumerator M_PI(SocketCommand command)
    {
        // Polls once per frame until the controller finishes updating player info, so the pushed
        // data is the fresh copy.
        while (GameController.Controller.UpdatingPlayerInfo)
        {
            yield return new WaitForEndOfFrame();
        }
        this.SetProp("Data", GameData.DPlayer);
    }

    private void M_FPI(SocketCommand command)
    {
        // Forwards the command straight to M_PI, so both commands share the same wait-then-push
        // path.
        this.Send("M_PI", GSSendType.Immediate, command);
    }
}
