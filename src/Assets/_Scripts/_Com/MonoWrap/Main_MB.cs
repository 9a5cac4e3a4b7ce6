/*
 * Drives the main screen. It lays out the menu buttons and the six formation card slots as their
 * creators produce them, fills the slots from the saved or tutorial formation, and shows a sliding
 * boss panel. Start clears the selected item and character and unlocks "EnterMain". After the
 * frame ends, it loads the formation, starts the tutorial and opens any pending notice link. Menu
 * buttons check a GameDataValidate rule when created, to set Enabled, and again when clicked,
 * where a non-empty message is shown instead of acting. Boss info is polled every 10 seconds
 * through a restartable coroutine, and player-info commands reload the formation once the
 * controller has finished updating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSeed.Communication.Common;
using GameSeed.Data;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Main;

public class Main_MB : MonoBehaviour
{
    #region Properties
    private GamePRFCreator _SCardSmallCreator;

    /// <summary>
    /// Boss简要按钮
    /// </summary>
    private BossInfoSmall_MB _BossInfoSmall;

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        // Hides the second background layer of the shared BG object while this screen is shown.
        this.GetCrtr("BG").Get().GetComponent<BG_MB>().BG2.SetActive(false);
        // Cached for LoadFormation, which walks and fills the slot objects this creator holds.
        _SCardSmallCreator = this.GetCrtr("MainSCardSmall");
    }

    IEnumerator Start()
    {
        // Clears the previously selected item and character, so nothing chosen earlier carries
        // into this screen.
        GameData.DPlayerItem = null;
        GameData.DPlayerCharacter = null;

        GameController.Controller.UnLock("EnterMain");
        yield return new WaitForEndOfFrame();

        LoadFormation();

        ShowTutorial();

        // The notice opens only for players above level 0, and only once: the link is emptied
        // after use, so a later Start does not reopen it.
        if (GameData.DPlayer.Level > 0 && !string.IsNullOrEmpty(GameData.NoticeLink))
        {
            CallAndroidWebView(GameData.NoticeLink);
            GameData.NoticeLink = string.Empty;
        }
    }

    #region MainSButton_MBC Message
    private void OnMainSButtonCreate(GameObject go) 
    {
        // Each known button name gets its position, caption and click method, and Enabled is true
        // when the matching validator returns an empty message. Unlisted names still get the size
        // set below.
        switch (go.name)
        {
            #region Help
            case "Help":
                go.transform.localPosition = new Vector3(-125, -180);

                go.SetProp("Text", "帮助");
                go.GetComponent<GSUIClick>().MethodName = "Help_Click";
                go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Main_Help()));
                break;
            #endregion

            #region Bonus
            case "Bonus":
                go.transform.localPosition = new Vector3(-205, -100);
                go.SetProp("Text", "礼品");
                go.GetComponent<GSUIClick>().MethodName = "Bonus_Click";
                go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Main_Bonus()));
                break;
            #endregion

            #region Mission
            case "Mission":
                go.transform.localPosition = new Vector3(-45, -100);
                go.SetProp("Text", "任务");
                go.GetComponent<GSUIClick>().MethodName = "Mission_Click";
                go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Main_Mission()));
                break;
            #endregion

            #region Shop
            case "Shop":
                go.transform.localPosition = new Vector3(-205, -260);
                go.SetProp("Text", "商城");
                go.GetComponent<GSUIClick>().MethodName = "Shop_Click";
                go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Main_Shop()));
                break;
            #endregion

            #region Trading
            case "Trading":
                go.transform.localPosition = new Vector3(-45, -260);
                go.SetProp("Text", "交易所");
                go.GetComponent<GSUIClick>().MethodName = "Trading_Click";
                go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Main_Trading()));
                break;
            #endregion
        }
        go.SetProp("Size", new Vector3(140, 70));
    }

    #region Help
    private void Help_Click()
    {
        // Help opens the information link without a click-time validator check, unlike the other
        // buttons.
        CallAndroidWebView(GameData.ImformationLink);
    }
    #endregion

    #region call android webView
    private void CallAndroidWebView(string url)
    {
        GameAndroidSdk.Instance.CallAndroidSdk("CallSdk", 99, url);
    }
    #endregion

    private void Bonus_Click()
    {
        // Validation is repeated at click time; a non-empty message is shown and the popup is not
        // opened. Trading, Shop and Mission follow the same pattern.
        string msg = GameDataValidate.Val_Main_Bonus();
        if (!string.IsNullOrEmpty(msg))
        {
            GameMsgMgt.Instance.MsgStringInfo(msg);
            return;
        }
        this.GetCrtr("Bonus").Add();
    }

    private void Trading_Click()
    {
        string msg = GameDataValidate.Val_Main_Trading();
        if (!string.IsNullOrEmpty(msg))
        {
            GameMsgMgt.Instance.MsgStringInfo(msg);
            return;
        }
        this.Send("GoToView", GSSendType.Level, "TradingView");
    }

    private void Shop_Click()
    {
        string msg = GameDataValidate.Val_Main_Shop();
        if (!string.IsNullOrEmpty(msg))
        {
            GameMsgMgt.Instance.MsgStringInfo(msg);
            return;
        }
        this.Send("GoToView", GSSendType.Level, "StoreView");
    }

    private void Mission_Click()
    {
        string msg = GameDataValidate.Val_Main_Mission();
        if (!string.IsNullOrEmpty(msg))
        {
            GameMsgMgt.Instance.MsgStringInfo(msg);
            return;
        }
        // Mission data is requested from the server by posting "M_MI"; M_MI below builds the
        // Mission popup from a command of that name.
        GameService.Instance.PostGame("M_MI");
    }
    #endregion

    #region MainSCardSmall_MBC Message
    private void OnMainSCardSmallCreate(GameObject go)
    {
        // Slots "1" to "6" form two rows of three, at x -170, 0 and 170, with y 235 for the first
        // row and y 70 for the second. So "5" sits at (0, 70).
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(-170, 235);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, 235);
                break;
            case "3":
                go.transform.localPosition = new Vector3(170, 235);
                break;
            case "4":
                go.transform.localPosition = new Vector3(-170, 70);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0, 70);
                break;
            case "6":
                go.transform.localPosition = new Vector3(170, 70);
                break;
        }
        // The numeric name becomes the slot's Position, which LoadFormation matches against
        // formation entries.
        go.SetProp("Position", Convert.ToInt32(go.name));
        go.GetComponent<GSUIClick>().MethodName = "SCardSmall_Click";
    }

    private void SCardSmall_Click()
    {
        var go = this.GetSender();
        // The slot's character is stored globally before the null check, so tapping an empty slot
        // leaves GameData.DPlayerCharacter null.
        GameData.DPlayerCharacter = go.GetProp<DPlayerCharacter>("Data");
        if (GameData.DPlayerCharacter == null) return;
        // Opens CardDetail anchored to the tapped card, then advances the tutorial if one is
        // running.
        this.GetCrtr("CardDetail").Add("TargetTransform", go.transform, "Data", GameData.DPlayerCharacter);
        this.HideTutorial();
    }
    #endregion

    #region BossInfoSmall_MBC Message

    private void OnMainBossInfoSmallCreate(GameObject go)
    {
        _BossInfoSmall = go.GetComponent<BossInfoSmall_MB>();
        // The panel starts off to the right at x 500; RefreshBossInfo slides it in to x 210 when a
        // boss is shown.
        go.transform.localPosition = new Vector3(500, -170, -1);
        go.GetOrAddC<GSUIClick>().MethodName = "BossInfoSmall_Click";

        // Cancelling first keeps a single 10-second schedule even if this runs again, with the
        // first check made at once.
        CancelInvoke("UpdateBossInfo");
        InvokeRepeating("UpdateBossInfo", 0, 10);
    }

    private void UpdateBossInfo()
    {
        // Stopping before starting keeps only one RefreshBossInfo running, so show and hide
        // animations do not overlap.
        StopCoroutine("RefreshBossInfo");
        StartCoroutine("RefreshBossInfo");    
    }

    private IEnumerator RefreshBossInfo()
    {
        yield return new WaitForSeconds(0.25f);
        if (GameData.DBossInfo != null)
        {
            // The panel shows only while GetBossTime gives at least one minute. For example, 30
            // seconds is 0.5 TotalMinutes and falls through to the hide path.
            if (GameDataHelper.GetBossTime(GameData.DBossInfo).TotalMinutes >= 1)
            {
                _BossInfoSmall.SetProp("Data", GameData.DBossInfo);
                _BossInfoSmall.MoveTo("x", 210f, "easetype", "easeOutBack", "time", 0.25f);
                yield return new WaitForSeconds(0.25f);
                _BossInfoSmall.ChatBoxContain.ScaleTo("scale", GameSetting.AnimVect_1, "time", 0.25f, "easetype", "easeOutBack");
                yield break;
            }
        }
        // Clearing the shared boss info also makes BossInfoSmall_Click ignore taps. The hide runs
        // in reverse order, chat box first and then the slide out, before Data is set to null.
        GameData.DBossInfo = null;
        _BossInfoSmall.ChatBoxContain.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        _BossInfoSmall.MoveTo("x", 500f, "easetype", "easeInBack", "time", 0.25f);
        yield return new WaitForSeconds(0.25f);
        _BossInfoSmall.SetProp("Data", GameData.DBossInfo);
    }

    private void BossInfoSmall_Click()
    {
        // Taps do nothing when there is no boss or it is already defeated.
        if (GameData.DBossInfo == null) return;
        if (GameData.DBossInfo.IsDefeat) return;
        this.GetCrtr("BossInfoLarge").Add("Data", GameData.DBossInfo);
    }
    #endregion

    #endregion

    #region PrivateMethods

    /// <summary>
    /// 加载阵型
    /// </summary>
    private void LoadFormation()
    {
        // Each slot is filled from the saved LastFormation unless the tutorial key selects a fixed
        // formation; keys 0-4, 0-5 and 0-6 all use the 0-4 formation.
        foreach (var go in _SCardSmallCreator.GetAll())
        {
            int position = go.GetProp<int>("Position");
            List<SFormation> Formations = GameSetting.UserSetting.LastFormation;

            switch (GameDataHelper.GetTutorialKey3())
            {
                case "0-2":
                    Formations = GameSetting.Tutorial_0_2_Formation;
                    break;
                case "0-3":
                    Formations = GameSetting.Tutorial_0_3_Formation;
                    break;
                case "0-4":
                    Formations = GameSetting.Tutorial_0_4_Formation;
                    break;
                case "0-5":
                    Formations = GameSetting.Tutorial_0_4_Formation;
                    break;
                case "0-6":
                    Formations = GameSetting.Tutorial_0_4_Formation;
                    break;
                default:
                    break;
            }

            SFormation formationSetting = Formations.Find(fs => fs.Position == position);

            // A slot with no formation entry keeps whatever it showed before.
            if (formationSetting == null) continue;

            DPlayerCharacter dpc = GameData.DPlayer.CharacterList.Find(c => c.ID == formationSetting.CharacterID);
            // If the entry's character ID is not in the player's list, the slot is emptied.
            // Otherwise the slot gets the character, with a Tips state when that character can
            // level up.
            if (dpc == null)
            {
                _SCardSmallCreator.Get(position.ToString()).SetProp("Data", null);
                _SCardSmallCreator.Get(position.ToString()).SetProp("CharacterState", CharacterStateType.None);
            }
            else
            {
                _SCardSmallCreator.Get(position.ToString()).SetProp("Data", dpc);
                _SCardSmallCreator.Get(position.ToString()).SetProp("CharacterState", GameDataHelper.CheckCharacterCanLevelUp(dpc.Nr) ? CharacterStateType.Tips : CharacterStateType.None);
            }
        }
    }

    #endregion

    #region Receive Msg

    private IEnumerator M_PI(SocketCommand command)
    {
        // Waits until the controller has finished updating player info, so the formation is read
        // from current data.
        while (GameController.Controller.UpdatingPlayerInfo)
        {
            yield return new WaitForEndOfFrame();
        }
        LoadFormation();
    }
    private void M_FPI(SocketCommand command)
    {
        // Runs M_PI as a coroutine with the same command.
        this.Send("M_PI", GSSendType.Coroutine, command);
    }

    private void M_MI(SocketCommand command)
    {
        // On success, opens the Mission popup with the returned list; on failure, shows the parsed
        // fail reason.
        DMissionInfoResult r = ZGCJSONConverter.Instance.ConvertTo<DMissionInfoResult>(command.Data);
        if (r.IsSuccess)
        {
            this.GetCrtr("Mission").Add("Data", r.List);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(r.FailReason));
        }
    }

    private void BS_I(SocketCommand command)
    {
        // Restarts the boss polling schedule, which also runs one check at once.
        CancelInvoke("UpdateBossInfo");
        InvokeRepeating("UpdateBossInfo", 0, 10);
    }
    #endregion

    #region tutorial
    private void ShowTutorial()
    {
        // Keys 0-5 and 0-6 pass an extra "1" argument when their GetTutorialShowBy check holds;
        // every other case calls Tutorial with three arguments.
        if (GameDataHelper.GetTutorialKey3() == "0-5" && GameDataHelper.GetTutorialShowBy0_4())
        {
            GameController.Controller.Tutorial("MainView", GameData.DPlayer.Level.ToString(), GameDataHelper.GetTutorialKey3(), "1");
        }
        else if (GameDataHelper.GetTutorialKey3() == "0-6" && GameDataHelper.GetTutorialShowBy0_5())
        {
            GameController.Controller.Tutorial("MainView", GameData.DPlayer.Level.ToString(), GameDataHelper.GetTutorialKey3(), "1");
        }
        else
        {
            GameController.Controller.Tutorial("MainView", GameData.DPlayer.Level.ToString(), GameDataHelper.GetTutorialKey3());
        }
    }

    private void HideTutorial()
    {
        // Only advances when a tutorial is active, so card taps outside a tutorial change nothing
        // here.
        if (GameController.Tutorialing)
        {
            GameController.Controller.TutorialNext();
        }
    }
    #endregion
}
