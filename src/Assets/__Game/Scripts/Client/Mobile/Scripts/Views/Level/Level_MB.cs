/*
 * Drives the level-selection screen. It shows a row of level buttons and a panel of sub-level
 * buttons for the chosen level. It also has an info panel with up to three modes, their reward
 * items and a start button. Start builds the level row and clicks a level, and that click rebuilds
 * the sub-levels. A sub-level click switches to the info panel, where UpdateInfo clicks a mode and
 * UpdateMode fills that mode's text and items. Each step reads what the previous one stored in
 * GameData (DLevel, DSubLevel, DSubLevelMode, DSubLevelModeIndex), so the clicks only work in that
 * order.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using GameSeed.Client.Core;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;
using ZGC.Data.KV;
using ZGC.Data.PC;
using GameSeed.Communication;
using GameSeed.Chassis.Graphic.GUI.NGUI;
using GameSeed.Communication.Common;

public class Level_MB : MonoBehaviour
{
    #region Property GamePRFCreator

    /// <summary>
    /// Looked up by name in Awake; each one adds, removes, caches and finds the objects of one part
    /// of the screen.
    /// </summary>
    private GamePRFCreator _ButtonCreator;
    private GamePRFCreator _LevelLargeCreator;
    private GamePRFCreator _LevelSmallCreator;
    private GamePRFCreator _LevelModeCreator;
    private GamePRFCreator _ItemBoxCreator;
    private GamePRFCreator _ItemCreator;

    #endregion

    #region Property NGUI

    public GameObject Main;
    public GameObject LevelLarge;
    public GameObject LevelSmall;
    public GameObject Info;
    public UILabel T;
    public UILabel Description;
    public GameObject DescriptionContain;
    public UILabel DescriptionText;

    public UIScrollBar LevelLargeScrollBar;
    public UIScrollBar LevelSmallScrollBar;

    #endregion

    #region Property Local

    /// <summary>
    /// Set by LevelLarge_Click when the clicked level differs from the one already in
    /// GameData.DLevel; Start then leaves both scroll bars as they are instead of restoring saved
    /// values.
    /// </summary>
    private bool _DoNotLoadScroll;
    /// <summary>
    /// Layout of the sub-level panel as taken in Awake; CreateLevelSmall puts the panel back to
    /// this position and clip range on every rebuild.
    /// </summary>
    private Vector3 _LevelSmallPosition;
    private Vector4 _LevelSmallClipRange;

    #endregion

    #region GameSeed

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        _ButtonCreator = this.GetCrtr("InfoButton");
        _LevelLargeCreator = this.GetCrtr("LevelLarge");
        _LevelSmallCreator = this.GetCrtr("LevelSmall");
        _LevelModeCreator = this.GetCrtr("LevelMode");
        _ItemBoxCreator = this.GetCrtr("LevelItemBox");
        _ItemCreator = this.GetCrtr("LevelItem");

        // Needs _LevelSmallCreator from the lookup above, and is read before any drag has moved
        // the panel.
        _LevelSmallPosition = _LevelSmallCreator.Parent.transform.localPosition;
        _LevelSmallClipRange = _LevelSmallCreator.Parent.GetComponent<UIPanel>().clipRange;
    }

    /// <summary>
    /// Coroutine: the level row is built and a level clicked before the frame wait, and saved
    /// scroll values are applied only after the end of that frame.
    /// </summary>
    private IEnumerator Start()
    {
        NavToMain();
        CreateLevelLarge();
        yield return new WaitForEndOfFrame();

        if (!_DoNotLoadScroll)
        {
            LevelLargeScrollBar.scrollValue = GameSetting.UserSetting.LevelLargeScroll;
            LevelSmallScrollBar.scrollValue = GameSetting.UserSetting.LevelSmallScroll;
        }

        // Fast start after a passed level battle: clicks the sub-level whose Key matches
        // GameData.DSubLevel, which opens the info panel; UpdateInfo then clicks the remembered
        // mode and clears DBattleFastStart.
        if (GameData.DBattleFastStart && GameData.BattleForLevel && GameData.LastSubLevelModeIsPass)
        {
            var levelSmall = _LevelSmallCreator.GetAll().Find(ls => ls.GetProp<DSubLevel>("Data").Key == GameData.DSubLevel.Key);
            if (levelSmall != null)
            {
                levelSmall.GetComponent<GSUIClick>().Click();
            }
        }

        // The level-up popup waits until story playback ends, and DLevelUp is cleared so the popup
        // appears once.
        while (GameController.Storying)
        {
            yield return new WaitForEndOfFrame();
        }

        if (GameData.DLevelUp != null)
        {
            this.GetCrtr("PlayerLevelUp").Add("Data", GameData.DLevelUp);
            GameData.DLevelUp = null;
        }
    }

    /// <summary>
    /// Stores both scroll positions when the view is destroyed, so Start can restore them on the
    /// next visit.
    /// </summary>
    private void OnDestroy()
    {
        GameSetting.UserSetting.LevelLargeScroll = LevelLargeScrollBar.scrollValue;
        GameSetting.UserSetting.LevelSmallScroll = LevelSmallScrollBar.scrollValue;
        GameController.Controller.SaveUserSetting();
    }

    #region LevelLarge

    /// <summary>
    /// Rebuilds the level row from GameDataHelper: skipped levels are left out, and locked ones
    /// show ???? and are flagged Hide. It then clicks the last chosen level, or the last visible
    /// one, and hides the whole row when it holds a single level.
    /// </summary>
    private void CreateLevelLarge()
    {
        _LevelLargeCreator.RemoveAll();

        foreach (DLevel dLevel in GameDataHelper.GetDLevelList())
        {
            if (GameDataHelper.GetDLevelDisplaySkip(dLevel))
            {
                continue;
            }

            if (GameDataHelper.GetDLevelCanPlay(dLevel))
            {
                _LevelLargeCreator.Add("Data", dLevel, "Text", dLevel.Name);
            }
            else
            {
                _LevelLargeCreator.Add("Data", dLevel, "Text", "????", "Hide", true);
            }
        }

        _LevelLargeCreator.Parent.GetComponent<UIGrid>().repositionNow = true;

        GameObject go = _LevelLargeCreator.GetAll().Find(l => l.GetProp<DLevel>("Data").Level == GameSetting.UserSetting.LastLevelLarge);
        if (go != null && go.GetProp<bool>("Hide"))
        {
            go = null;
        }

        // Example: levels 1–3 are playable, level 4 is locked, and LastLevelLarge is 4. Level 4 is
        // Hide, so go becomes level 3, the last visible button.
        if (go == null)
        {
            go = _LevelLargeCreator.GetAll().FindAll(l => !l.GetProp<bool>("Hide")).ToList().Last();
        }
        
        go.GetComponent<GSUIClick>().Click();

        if (_LevelLargeCreator.GetAll().Count == 1)
        {
            _LevelLargeCreator.Parent.SetActive(false);
        }
        else
        {
            _LevelLargeCreator.Parent.SetActive(true);
        }
    }

    /// <summary>
    /// Setup of each level button: a fixed 140×60 size, LevelLarge_Click as the click method, and
    /// drag contents so dragging on a button scrolls the row.
    /// </summary>
    private void OnLevelLargeCreate(GameObject go)
    {
        go.SetProp("Size", new Vector3(140, 60));
        go.GetComponent<GSUIClick>().MethodName = "LevelLarge_Click";
        go.GetOrAddC<UIDragPanelContents>();
    }

    /// <summary>
    /// Clicking the selected level does nothing. Otherwise the level is marked selected and stored
    /// in GameData.DLevel. CreateLevelSmall is restarted by name and the level is saved as
    /// LastLevelLarge. The method then waits out any story before showing the tutorial.
    /// </summary>
    private IEnumerator LevelLarge_Click()
    {
        GameObject sender = this.GetSender();

        if (!sender.GetProp<bool>("Selected"))
        {
            LevelLargeSelected(sender);

            var level = sender.GetProp<DLevel>("Data");

            // Only a switch away from an already-set, different level turns off scroll restoring;
            // a first pick, with DLevel null, does not.
            if (GameData.DLevel != null && GameData.DLevel.Level != level.Level)
            {
                _DoNotLoadScroll = true;
            }

            GameData.DLevel = level;
            StopCoroutine("CreateLevelSmall");
            StartCoroutine("CreateLevelSmall");
            GameSetting.UserSetting.LastLevelLarge = GameData.DLevel.Level;
            GameController.Controller.SaveUserSetting();

            ShowStory(GameData.DLevel);

            while (GameController.Storying)
            {
                yield return new WaitForEndOfFrame();
            }

            ShowTutorial();
        }
    }

    /// <summary>
    /// Clears Selected on every visible level button, then sets it on go; hidden buttons are not
    /// touched.
    /// </summary>
    private void LevelLargeSelected(GameObject go)
    {
        foreach (GameObject item in _LevelLargeCreator.GetAll())
        {
            if (!item.GetProp<bool>("Hide"))
            {
                item.SetProp("Selected", false);
            }
        }

        go.SetProp("Selected", true);
    }

    #endregion

    #region LevelSmall

    /// <summary>
    /// Caches the current sub-level buttons, then takes one per DSubLevel of GameData.DLevel, with
    /// Enabled from whether it can be played. The panel is reset to the layout saved in Awake.
    /// Dragging is off during the early tutorial keys, and a finished drag advances a running
    /// tutorial.
    /// </summary>
    private void CreateLevelSmall()
    {
        _LevelSmallCreator.CacheAll();

        foreach (DSubLevel item in GameData.DLevel.List)
        {
            _LevelSmallCreator.GetCache("Data", item, "Text", item.Name, "Enabled", GameDataHelper.GetDSubLevelCanPlay(item));
        }

        _LevelSmallCreator.Parent.transform.localPosition = _LevelSmallPosition;
        _LevelSmallCreator.Parent.GetComponent<UIPanel>().clipRange = _LevelSmallClipRange;
        _LevelSmallCreator.Parent.GetComponent<UIDraggablePanel>().enabled = SubLevelCanScroll;
        _LevelSmallCreator.Parent.GetComponent<UIDraggablePanel>().onDragFinished = () =>
            {
                if (Tutorialing)
                {
                    HideTutorial();
                }
            };
    }

    /// <summary>
    /// The button's X, Y come from the saved setting for its Key under GameData.DLevel, so DLevel
    /// must already hold the level being built.
    /// </summary>
    private void OnLevelSmallCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "LevelSmall_Click";
        go.GetOrAddC<UIDragPanelContents>();

        SSubLevel setting = GameSetting.GetSubLevelSetting(GameSetting.GetLevelSetting(GameData.DLevel.Level), go.GetProp<DSubLevel>("Data").Key);
        go.transform.localPosition = new Vector3(setting.X, setting.Y);
    }

    /// <summary>
    /// Stores the clicked sub-level and opens the info panel, which fills the modes and clicks one.
    /// It then closes any tutorial step and plays the sub-level story if ShowStory allows.
    /// </summary>
    private IEnumerator LevelSmall_Click()
    {
        GameData.DSubLevel = this.GetSender().GetProp<DSubLevel>("Data");

        NavToInfo();
        HideTutorial();

        ShowStory(GameData.DLevel, GameData.DSubLevel);

        while (GameController.Storying)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    #endregion

    #region Info

    /// <summary>
    /// Places the two info buttons by object name; a button with any other name only gets the
    /// 120×60 size.
    /// </summary>
    private void OnInfoButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Prev":
                go.transform.localPosition = new Vector3(-255, 330);
                go.SetProp("Text", "返回");
                go.GetComponent<GSUIClick>().MethodName = "Prev_Click";
                break;
            case "Next":
                go.transform.localPosition = new Vector3(255, 330);
                go.SetProp("Text", "开始");
                go.GetComponent<GSUIClick>().MethodName = "Next_Click";
                break;
        }

        go.SetProp("Size", new Vector3(120, 60));
    }

    private void Prev_Click()
    {
        NavToMain();
    }

    /// <summary>
    /// Stops with a message when Val_Level_Next returns text; otherwise resets the play data,
    /// advances the tutorial and sends Next.
    /// </summary>
    private void Next_Click()
    {
        string msg = GameDataValidate.Val_Level_Next();

        if (!string.IsNullOrEmpty(msg))
        {
            GameMsgMgt.Instance.MsgStringInfo(msg);
            return;
        }

        GameData.DLevelPlayData = new DLevelPlayData();

        HideTutorial();

        this.Send("Next");
    }

    /// <summary>
    /// Marks the coming battle as a level battle and clears the other four battle flags before
    /// moving to the formation view.
    /// </summary>
    private void Next()
    {
        GameData.BattleForLevel = true;
        GameData.BattleForChallenge = false;
        GameData.BattleForArena = false;
        GameData.BattleForBoss = false;
        GameData.BattleForExplore = false;

        this.Send("GoToView", GSSendType.Local, "FormationView");
    }

    #endregion

    #region LevelMode

    /// <summary>
    /// Mode buttons are named "1" to "3", and that number is stored as ModeIndex; Convert.ToInt32
    /// throws for any other name.
    /// </summary>
    private void OnLevelModeCreate(GameObject go)
    {
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(-205, 240);
                go.SetProp("Text", "普通模式");
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, 240);
                go.SetProp("Text", "英雄模式");
                break;
            case "3":
                go.transform.localPosition = new Vector3(205, 240);
                go.SetProp("Text", "传奇模式");
                break;
        }

        go.SetProp("Size", new Vector3(190, 70));
        go.GetComponent<GSUIClick>().MethodName = "LevelMode_Click";
        go.SetProp("ModeIndex", Convert.ToInt32(go.name));
    }

    /// <summary>
    /// UpdateInfo clears Selected on all modes before clicking one, so its clicks always get past
    /// this check. Only a repeat user click on the current mode is ignored.
    /// </summary>
    private void LevelMode_Click()
    {
        GameObject sender = this.GetSender();
        if (sender.GetProp<bool>("Selected"))
        {
            return;
        }

        LevelModeSelected(sender);

        GameData.DSubLevelMode = sender.GetProp<DSubLevelMode>("Data");
        GameData.DSubLevelModeIndex = sender.GetProp<int>("ModeIndex");
        UpdateMode();
    }

    private void LevelModeSelected(GameObject go)
    {
        foreach (GameObject item in _LevelModeCreator.GetAll())
        {
            item.SetProp("Selected", false);
        }

        go.SetProp("Selected", true);
    }

    #endregion

    #region LevelItemBox

    private void OnLevelItemBoxCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "LevelItemBox_Click";
    }

    /// <summary>
    /// Opens an item detail view anchored to the box's item; a box with no item, or an item without
    /// Data, is ignored.
    /// </summary>
    private void LevelItemBox_Click()
    {
        ItemSmall_MB item = this.GetSender().GetComponentInChildren<ItemSmall_MB>();
        if (item == null)
        {
            return;
        }

        object data = item.GetProp("Data");
        if (data == null)
        {
            return;
        }

        this.GetCrtr("ItemDetailRO").Add("TargetTransform", item.transform, "Data", data);
    }

    #endregion

    /// <summary>
    /// Switches panels by scale: Info goes to AnimVect_0 and Main to AnimVect_1. NavToInfo does the
    /// reverse and refills the info panel.
    /// </summary>
    private void NavToMain()
    {
        Info.transform.localScale = GameSetting.AnimVect_0;
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    private void NavToInfo()
    {
        Info.transform.localScale = GameSetting.AnimVect_1;
        Main.transform.localScale = GameSetting.AnimVect_0;

        UpdateInfo();
    }

    /// <summary>
    /// Fills the info panel for GameData.DSubLevel. It sets each mode's data and pass state and
    /// shows modes 2 and 3 only when the player's level state has them. It then clears the
    /// selection and clicks one mode.
    /// </summary>
    private void UpdateInfo()
    {
        T.text = GameData.DSubLevel.Name;

        bool mode1IsPass = GameDataHelper.GetDSubLevelModePass(1);
        bool mode2IsPass = GameDataHelper.GetDSubLevelModePass(2);
        bool mode3IsPass = GameDataHelper.GetDSubLevelModePass(3);

        bool hasMode2 = GameDataHelper.GetDPlayerLevelState(GameData.DSubLevel).HasMode2;
        bool hasMode3 = GameDataHelper.GetDPlayerLevelState(GameData.DSubLevel).HasMode3;

        GameObject mode1 = _LevelModeCreator.Get("1");
        GameObject mode2 = _LevelModeCreator.Get("2");
        GameObject mode3 = _LevelModeCreator.Get("3");

        mode1.SetProp("Data", GameData.DSubLevel.Mode1);
        mode1.SetProp("Pass", mode1IsPass);
        mode1.SetProp("Selected", false);

        mode2.SetActive(hasMode2);
        mode2.SetProp("Data", GameData.DSubLevel.Mode2);
        mode2.SetProp("Pass", mode2IsPass);
        mode2.SetProp("Selected", false);

        mode3.SetActive(hasMode3);
        mode3.SetProp("Data", GameData.DSubLevel.Mode3);
        mode3.SetProp("Pass", mode3IsPass);
        mode3.SetProp("Selected", false);

        // A fast start clicks the remembered mode index once and clears the flag; an index outside
        // 1–3 clicks nothing.
        if (GameData.DBattleFastStart)
        {
            switch (GameData.DSubLevelModeIndex)
            {
                case 1:
                    mode1.GetComponent<GSUIClick>().Click();
                    break;
                case 2:
                    mode2.GetComponent<GSUIClick>().Click();
                    break;
                case 3:
                    mode3.GetComponent<GSUIClick>().Click();
                    break;
            }

            GameData.DBattleFastStart = false;
        }
        else
        {
            // Otherwise the next mode to play is picked. If mode 2 is passed and mode 3 exists,
            // mode 3 is clicked. If only mode 1 is passed and mode 2 exists, mode 2 is clicked. In
            // every other case mode 1 is clicked.
            if (mode2IsPass && hasMode3)
            {
                mode3.GetComponent<GSUIClick>().Click();
            }
            else if (mode1IsPass && hasMode2)
            {
                mode2.GetComponent<GSUIClick>().Click();
            }
            else
            {
                mode1.GetComponent<GSUIClick>().Click();
            }
        }
    }

    /// <summary>
    /// Redraws the parts that depend on GameData.DSubLevelMode. Every &amp; in the description
    /// becomes a line break, and the description box hides when the text is empty.
    /// </summary>
    private void UpdateMode()
    {
        string text = GameData.DSubLevelMode.Description;
        if (!string.IsNullOrEmpty(text) && text.Contains("&"))
        {
            text = text.Replace("&", Environment.NewLine);
        }

        DescriptionText.text = string.Format("[ff1919]{0}[-]", text);
        DescriptionContain.SetActive(!string.IsNullOrEmpty(text));

        // Rewards fill the boxes in order: copper always goes in box 1, then ItemNr1 and ItemNr2
        // take the next free boxes, so an ItemNr2 with no ItemNr1 lands in box 2. All rewards are
        // drawn dimmed (ALPHA) until the mode is passed.
        bool isPass = GameDataHelper.GetDSubLevelModePass(GameData.DSubLevelModeIndex);
        _ItemCreator.RemoveAll();
        CreateItem(_ItemBoxCreator.Get("1").GetComponent<ItemBox_MB>().ItemContain, "Data", BaseDataHelper.GetItem(GameData.COPPER_ITEM_NR), "Qty", GameData.DSubLevel.Copper, "ItemState", isPass ? ItemStateType.NORMAL : ItemStateType.ALPHA);

        int index = 2;
        if (!string.IsNullOrEmpty(GameData.DSubLevelMode.ItemNr1))
        {
            CreateItem(_ItemBoxCreator.Get(index.ToString()).GetComponent<ItemBox_MB>().ItemContain, "Data", BaseDataHelper.GetItem(GameData.DSubLevelMode.ItemNr1), "ItemState", isPass ? ItemStateType.NORMAL : ItemStateType.ALPHA);
            index++;
        }

        if (!string.IsNullOrEmpty(GameData.DSubLevelMode.ItemNr2))
        {
            CreateItem(_ItemBoxCreator.Get(index.ToString()).GetComponent<ItemBox_MB>().ItemContain, "Data", BaseDataHelper.GetItem(GameData.DSubLevelMode.ItemNr2), "ItemState", isPass ? ItemStateType.NORMAL : ItemStateType.ALPHA);
            index++;
        }

        _ItemBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;

        Description.text = string.Format("[2bba00]{0}级或以下[-] 的武将可在战斗中成长兵力{1}并且一定几率获得 [2bba00]宝箱[-] 与 [2bba00]铜币[-]", GameData.DSubLevel.StarLimitText, Environment.NewLine);
        // Next is enabled only when the same check that Next_Click runs returns no message.
        _ButtonCreator.Get("Next").SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Level_Next()));

        // Read by Start's fast-start check on the next visit to this view.
        GameData.LastSubLevelModeIsPass = isPass;
    }

    /// <summary>
    /// Updates the ItemSmall_MB already under parent with param; if there is none, it points the
    /// item creator at parent and adds one. The Parent change stays for later Add calls on that
    /// creator.
    /// </summary>
    private void CreateItem(GameObject parent, params object[] param)
    {
        ItemSmall_MB item = parent.GetComponentInChildren<ItemSmall_MB>();
        if (item != null)
        {
            item.SetProps(param);
        }
        else
        {
            _ItemCreator.Parent = parent;
            _ItemCreator.Add(param);
        }
    }

    #region Server Callback

    /// <summary>
    /// Waits until the controller stops updating level info, then rebuilds the level row, which
    /// clicks the saved level again.
    /// </summary>
    private IEnumerator M_LI(SocketCommand command)
    {
        while (GameController.Controller.UpdatingLevelInfo)
        {
            yield return new WaitForEndOfFrame();
        }

        CreateLevelLarge();
    }

    /// <summary>
    /// Passes its command on to M_LI, so both commands end in the same rebuild.
    /// </summary>
    private void M_FLI(SocketCommand command)
    {
        this.Send("M_LI", GSSendType.Message, command);
    }

    #endregion

    private void ShowTutorial()
    {
        GameController.Controller.Tutorial("LevelView", GameData.DPlayer.Level.ToString(), GameDataHelper.GetTutorialKey3());
    }

    /// <summary>
    /// Advances the tutorial only while one is running; it does nothing otherwise.
    /// </summary>
    private void HideTutorial()
    {
        if (GameController.Tutorialing)
        {
            GameController.Controller.TutorialNext();
        }
    }

    private bool Tutorialing
    {
        get 
        {
            return GameController.Tutorialing; 
        }
    }

    /// <summary>
    /// Sub-level dragging is off while the tutorial key is 0-1, 0-2 or 0-3, and on for any other
    /// key.
    /// </summary>
    private bool SubLevelCanScroll
    {
        get
        { 
            switch (GameDataHelper.GetTutorialKey3())
            {
                case "0-1":
                case "0-2":
                case "0-3":
                    return false;
                default:
                    return true;
            }
        }
    }

    private void ShowStory(DLevel dLevel)
    {
        ShowStory(dLevel, null);
    }

    /// <summary>
    /// A call without a sub-level plays a story only for a new level. Any call is skipped once mode
    /// 1 of the sub-level is passed. The story is keyed by level number and sub-level Key, with an
    /// empty key for the level itself.
    /// </summary>
    private void ShowStory(DLevel dLevel, DSubLevel dSubLevel)
    {
        if (dSubLevel == null && !GameDataHelper.GetDLevelIsNew(dLevel))
        {
            return;
        }

        if (GameDataHelper.GetDSubLevelModePass(dSubLevel, 1))
        {
            return;
        }

        GameController.Controller.Story(dLevel.Level, dSubLevel == null ? string.Empty : dSubLevel.Key);
    }

    #endregion
}
