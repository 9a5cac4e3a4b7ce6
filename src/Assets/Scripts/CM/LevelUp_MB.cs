/*
 * Runs the character level-up screen. GameData.LevelUpType picks the panel: the main list of
 * choices, or one of the two-property, action-point, skill, revival, scroll or troop-amount
 * panels. Each panel collects a selection, and UpdateTarget previews the result on a Target card
 * beside the unchanged Source card. Next_Click asks for confirmation, then NextYes_Click posts one
 * request to GameService. The IW_* coroutines read the reply; on success they wait for the _M_PI
 * flag set by M_PI before sending GoToPreView upwards. Click handlers are wired by method-name
 * strings on GSUIClick, so renaming a handler needs the matching string changed too.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using GameSeed.Communication.Common;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.BaseType;
using ZGC.Data.IW;
using ZGC.Data.Main;
using ZGC.Data.MsgException;
using ZGC.Business.Core.Helper;

public class LevelUp_MB : MonoBehaviour
{
    /// <summary>
    /// Prefab creators fetched in Awake by name. The code below uses them to look up objects by
    /// name (Get), list them (GetAll), add new ones from name/value pairs (Add) or clear them
    /// (RemoveAll).
    /// </summary>
    private GamePRFCreator _ButtonCreator;
    private GamePRFCreator _CardLargeCreator;
    private GamePRFCreator _LevelUpItemButtonCreator;
    private GamePRFCreator _LevelUpPropertySelectCreator;
    private GamePRFCreator _LevelUpSkillSelectCreator;
    private GamePRFCreator _LevelUpSkillItemSelectCreator;
    private GamePRFCreator _ArrowCreator;
    private GamePRFCreator _LevelUpAmountNumberCreator;
    private GamePRFCreator _LevelUpScrollSelectCreator;

    /// <summary>
    /// Scene references: the large card area, the arrow shown between Source and Target, and the
    /// column of level-up item buttons that the NavTo methods move between x 0 and x 370.
    /// </summary>
    public GameObject CardLarge;
    public GameObject Arrow;
    public GameObject LevelUpItem;

    /// <summary>
    /// Panel roots are shown and hidden through localScale. The matching NavTo method sets its
    /// panel to GameSetting.AnimVect_1, and NavToMain sets every one except Revival back to
    /// AnimVect_0.
    /// </summary>
    public GameObject Property;
    public GameObject ActionPoint;
    public GameObject MaxAmount;
    public GameObject Skill;
    public UIScrollBar SkillScrollBar;

    public GameObject Revival;

    public GameObject Scroll;

    public GameObject Amount;

    /// <summary>
    /// The NavTo methods rewrite this for the panel being shown. The per-panel description labels
    /// below are filled by UpdateTarget or the skill item click.
    /// </summary>
    public UILabel Description;

    public UILabel MaxAmountDescription;

    public UILabel ActionPointDescription;

    public UILabel SkillDescription;

    public UILabel RevivalDescription;

    public UILabel AmountDescription;

    public UILabel Title;

    /// <summary>
    /// Fetches every creator before Start runs, because Start's NavTo call already reads cards,
    /// buttons and selectors through them.
    /// </summary>
    private void Awake()
    {
        // Makes sure this object has a GameCMDListener component.
        gameObject.GetOrAddC<GameCMDListener>();

        _ButtonCreator = this.GetCrtr("LevelUpButton");
        _CardLargeCreator = this.GetCrtr("LevelUpCardLarge");
        _LevelUpItemButtonCreator = this.GetCrtr("LevelUpItemButton");
        _LevelUpPropertySelectCreator = this.GetCrtr("LevelUpPropertySelect");
        _LevelUpSkillSelectCreator = this.GetCrtr("LevelUpSkillSelect");
        _LevelUpSkillItemSelectCreator = this.GetCrtr("LevelUpSkillItemSelect");
        _ArrowCreator = this.GetCrtr("LevelUpArrow");
        _LevelUpAmountNumberCreator = this.GetCrtr("LevelUpAmountNumber");
        _LevelUpScrollSelectCreator = this.GetCrtr("LevelUpScrollSelect");
    }

    /// <summary>
    /// The caller sets GameData.LevelUpType before the view opens. Revival, Scroll and Amount jump
    /// straight to their panel, and every other value, including the sub-types, shows the main
    /// list. The tutorial is requested after the panel is laid out.
    /// </summary>
    private void Start()
    {
        switch (GameData.LevelUpType)
        {
            case LevelUpType.Revival:
                NavToRevival();
                break;

            case LevelUpType.Scroll:
                NavToScroll();
                break;
            case LevelUpType.Amount:
                NavToAmount();
                break;

            default:
                NavToMain();
                break;
        }

        ShowTutorial();
    }

    #region [PROP CHANGE]

    /// <summary>
    /// Copies the object's LevelUpType property into GameData, because every other method here
    /// branches on GameData.LevelUpType rather than on the property.
    /// </summary>
    private void OnLevelUpTypeChange()
    {
        GameData.LevelUpType = gameObject.GetProp<LevelUpType>("LevelUpType");
    }

    #endregion

    #region [LEVEL UP CARD]
    /// <summary>
    /// Source sits at x -160 and shows the current character. Target is parked at x 500 until a
    /// NavTo method moves it to x 160, and its Data comes only from UpdateTarget.
    /// </summary>
    private void OnLevelUpCardLargeCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Source":
                go.transform.localPosition = new Vector3(-160f, 60f);
                go.SetProp("Data", GameData.DPlayerCharacter);
                break;
            case "Target":
                go.transform.localPosition = new Vector3(500f, 60f);

                break;
        }
        // Turns off every BoxCollider under each card, so the cards only display data and never
        // take clicks.
        BoxCollider[] boxColliders = go.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider boxCollider in boxColliders)
        {
            boxCollider.enabled = false;
        }
    }
    #endregion

    #region [LEVEL UP MAIN]

    /// <summary>
    /// Places Prev at the top left and Next at the top right, each with its label. Next starts
    /// disabled, and each panel enables it once its selection is complete.
    /// </summary>
    private void OnLevelUpButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Prev":
                go.transform.localPosition = new Vector3(-255f, 330f);
                go.SetProp("Text", "返回");
                go.GetComponent<GSUIClick>().MethodName = "Prev_Click";
                break;
            case "Next":
                go.transform.localPosition = new Vector3(255f, 330f);
                go.SetProp("Text", "确定");
                go.GetComponent<GSUIClick>().MethodName = "Next_Click";
                go.SetProp("Enabled", false);
                break;
        }

        go.SetProp("Size", new Vector3(120f, 60f));
    }

    /// <summary>
    /// The four entry types leave the view by sending GoToPreView upwards. The three sub-panels
    /// reached from the main list reset the type to Main first, so NavToMain and later reads of
    /// GameData.LevelUpType agree.
    /// </summary>
    private void Prev_Click()
    {
        switch (GameData.LevelUpType)
        {
            case LevelUpType.Main:
            case LevelUpType.Revival:
            case LevelUpType.Scroll:
            case LevelUpType.Amount:
                this.Send("GoToPreView", GSSendType.Upwards);
                break;
            case LevelUpType.TwoProperty:
            case LevelUpType.ActionPoint:
            case LevelUpType.Skill:
                GameData.LevelUpType = LevelUpType.Main;
                NavToMain();
                break;
        }
    }

    /// <summary>
    /// Only builds and shows confirmation dialogs; the request itself is sent by NextYes_Click from
    /// inside the final dialog's callback.
    /// </summary>
    private void Next_Click()
    {
        // Clicks still arrive while Next is disabled, so the Enabled property is checked here.
        if (!this.GetSender().GetProp<bool>("Enabled"))
        {
            return;
        }

        if (Tutorialing)
        {
            HideTutorial();
        }

        string strQuestion = string.Empty;
        switch (GameData.LevelUpType)
        {
            case LevelUpType.TwoProperty:
            case LevelUpType.ActionPoint:
                // The cost text depends on LP. With LP above 0 it costs one point. Otherwise it
                // shows the card count from GameDataHelper.GetLevelUpCardQty(Level) and the coin
                // amount from BaseDataHelper.GetLevelupAmount(Level, Star).
                strQuestion = GameData.DPlayerCharacter.LP > 0 ? "升级需要花费 [ff1919]1点[-] 升级点，确定升级吗？" : string.Format("升级需要花费 [ff1919]{0}张 {1}[-] 武将卡与 [ff1919]{2}[-] 铜币，确定升级吗？", GameDataHelper.GetLevelUpCardQty(GameData.DPlayerCharacter.Level), GameData.DPlayerCharacter.Name, BaseDataHelper.GetLevelupAmount(GameData.DPlayerCharacter.Level, GameData.DPlayerCharacter.Star));
                GameMsgMgt.Instance.MsgStringQuestion(strQuestion, () =>
                {
                    NextYes_Click();
                });
                break;
            case LevelUpType.Skill:
                strQuestion = GameData.DPlayerCharacter.LP > 0 ? "升级需要花费 [ff1919]1点[-] 升级点，确定升级吗？" : string.Format("升级需要花费 [ff1919]{0}张 {1}[-] 武将卡与 [ff1919]{2}[-] 铜币，确定升级吗？", GameDataHelper.GetLevelUpCardQty(GameData.DPlayerCharacter.Level), GameData.DPlayerCharacter.Name, BaseDataHelper.GetLevelupAmount(GameData.DPlayerCharacter.Level, GameData.DPlayerCharacter.Star));
                // _IsCoverSkill is true when the chosen slot already holds a skill. In that case
                // an overwrite question comes first, and the cost question only opens if that one
                // is accepted.
                if (_IsCoverSkill)
                {
                    // The old skill name comes from the selected slot's Text and the new one from
                    // the selected skill item's Text. This needs one of each to be selected, which
                    // LevelUpSkillItemSelect_Click requires before it enables Next.
                    GameMsgMgt.Instance.MsgStringQuestion(string.Format("原有技能 [ff1919]{0}[-] 将会被新技能 [ff1919]{1}[-] 覆盖，确定继续吗？", _LevelUpSkillSelectCreator.GetAll().Find(s => s.GetProp<bool>("Selected")).GetProp<string>("Text"), _LevelUpSkillItemSelectCreator.GetAll().Find(si => si.GetProp<bool>("Selected")).GetProp<string>("Text")), () =>
                    {
                        GameMsgMgt.Instance.MsgStringQuestion(strQuestion, () =>
                        {
                            NextYes_Click();
                        });
                    });
                }
                else
                {
                    GameMsgMgt.Instance.MsgStringQuestion(strQuestion, () =>
                    {
                        NextYes_Click();
                    });
                }
                break;
            case LevelUpType.Revival:
                // Revival names the character and the item from GameData.DPlayerItem.Nr, so
                // DPlayerItem must be set on this path.
                GameMsgMgt.Instance.MsgStringQuestion(string.Format("确定对 [ff1919]{0}[-] 使用 [ff1919]{1}[-] 吗？", GameData.DPlayerCharacter.Name, BaseDataHelper.GetItem(GameData.DPlayerItem.Nr).Name), () =>
                    {
                        NextYes_Click();
                    });
                break;
            case LevelUpType.Scroll:
                // Same two-step overwrite flow as the skill case. The new skill is named by the
                // scroll item's name, and the old one by the selected scroll slot's Text.
                if (_IsCoverSkill)
                {
                    GameMsgMgt.Instance.MsgStringQuestion(string.Format("原有技能 [ff1919]{0}[-] 将会被新技能 [ff1919]{1}[-] 覆盖，确定继续吗？", _LevelUpScrollSelectCreator.GetAll().Find(s => s.GetProp<bool>("Selected")).GetProp<string>("Text"), BaseDataHelper.GetItem(GameData.DPlayerItem.Nr).Name), () =>
                    {
                        GameMsgMgt.Instance.MsgStringQuestion(string.Format("确定对 [ff1919]{0}[-] 使用 [ff1919]{1}[-] 吗？", GameData.DPlayerCharacter.Name, BaseDataHelper.GetItem(GameData.DPlayerItem.Nr).Name), () =>
                        {
                            NextYes_Click();
                        });
                    });
                }
                else
                {
                    GameMsgMgt.Instance.MsgStringQuestion(string.Format("确定对 [ff1919]{0}[-] 使用 [ff1919]{1}[-] 吗？", GameData.DPlayerCharacter.Name, BaseDataHelper.GetItem(GameData.DPlayerItem.Nr).Name), () =>
                    {
                        NextYes_Click();
                    });
                }
                break;
            case LevelUpType.Amount:
                // The quantity shown is the number widget's current Value, the same value
                // NextYes_Click later sends as Qty.
                GameMsgMgt.Instance.MsgStringQuestion(string.Format("确定对 [ff1919]{0}[-] 使用 [ff1919]{1}张 兵符[-] 吗？", GameData.DPlayerCharacter.Name, _LevelUpAmountNumberCreator.Get().GetProp<int>("Value")), () =>
                    {
                        NextYes_Click();
                    });
                break;
        }
    }

    /// <summary>
    /// Sends one request per level-up type. Each command string (IW_CLU, IW_CR, IW_CS, IW_UI) has a
    /// handler of the same name in the COMMAND region.
    /// </summary>
    private void NextYes_Click()
    {
        switch (GameData.LevelUpType)
        {
            case LevelUpType.TwoProperty:
                // Exactly two selectors are selected here, because LevelUpPropertySelect_Click
                // caps selection at two and enables Next only at two. Value1 and Value2 follow
                // GetAll order, not click order.
                List<GameObject> twoPropertyList = _LevelUpPropertySelectCreator.GetAll().FindAll(ps => ps.GetProp<bool>("Selected"));

                // Level is the character's current level, not the previewed level + 1.
                GameService.Instance.PostGame("IW_CLU", new DCharacterLevelUp()
                {
                    Item = "TwoProperty",
                    CharacterID = GameData.DPlayerCharacter.ID,
                    ItemNr = GameData.DPlayerCharacter.Nr,
                    Value1 = twoPropertyList[0].GetProp<string>("Property"),
                    Value2 = twoPropertyList[1].GetProp<string>("Property"),
                    Level = GameData.DPlayerCharacter.Level
                });
                break;

            case LevelUpType.ActionPoint:
                GameService.Instance.PostGame("IW_CLU", new DCharacterLevelUp()
                {
                    Item = "ActionPoint",
                    CharacterID = GameData.DPlayerCharacter.ID,
                    ItemNr = GameData.DPlayerCharacter.Nr,
                    Level = GameData.DPlayerCharacter.Level
                });
                break;

            case LevelUpType.Skill:
                GameService.Instance.PostGame("IW_CLU", new DCharacterLevelUp()
                {
                    Item = "Skill",
                    CharacterID = GameData.DPlayerCharacter.ID,
                    ItemNr = GameData.DPlayerCharacter.Nr,
                    Value1 = _LevelUpSkillItemSelectCreator.GetAll().Find(si => si.GetProp<bool>("Selected")).GetProp<string>("Text"),
                    Value2 = _LevelUpSkillSelectCreator.GetAll().Find(s => s.GetProp<bool>("Selected")).name,
                    Level = GameData.DPlayerCharacter.Level
                });
                break;
            case LevelUpType.Revival:
                GameService.Instance.PostGame("IW_CR", GameData.DPlayerCharacter.ID);
                break;
            case LevelUpType.Scroll:
                GameService.Instance.PostGame("IW_CS", new DCharacterScroll()
                {
                    CharacterID = GameData.DPlayerCharacter.ID,
                    Nr = GameData.DPlayerItem.Nr,
                    SkillPosition = Convert.ToInt32(_LevelUpScrollSelectCreator.GetAll().Find(ss => ss.GetProp<bool>("Selected")).name),
                    Level = GameData.DPlayerCharacter.Level
                });
                break;
            case LevelUpType.Amount:
                // Troop amount goes through the item-use command with the rune item number. Qty is
                // the number widget's Value, which NumberValueChange keeps above 0 before enabling
                // Next.
                GameService.Instance.PostGame("IW_UI", new DUserItem()
                {
                    CharacterID = GameData.DPlayerCharacter.ID,
                    ItemNr = GameData.RUNE_ITEM_NR,
                    Qty = _LevelUpAmountNumberCreator.Get().GetProp<int>("Value")
                });
                break;

        }
    }

    #endregion

    #region [LEVEL UP ITEM BUTTON]

    /// <summary>
    /// Button layout and label come from the Data string. Enabled was already passed in by
    /// NavToMain from the level-up item data, so this handler does not touch it.
    /// </summary>
    private void OnLevelUpItemButtonCreate(GameObject go)
    {
        switch (go.GetProp<string>("Data"))
        {
            case "TwoProperty":
                go.transform.localPosition = new Vector3(150f, 180f);
                go.SetProp("Text", "两项属性+1");
                break;
            case "ActionPoint":
                go.transform.localPosition = new Vector3(150f, 60f);
                go.SetProp("Text", "行动点+1");
                break;
            case "Skill":
                go.transform.localPosition = new Vector3(150f, -60f);
                go.SetProp("Text", "获得一个技能");
                break;
        }

        go.SetProp("Size", new Vector3(280f, 60f));
        go.GetComponent<GSUIClick>().MethodName = "LevelUpItemButton_Click";
    }

    /// <summary>
    /// Sets GameData.LevelUpType before navigating, because the NavTo methods and UpdateTarget
    /// branch on it. A disabled button returns without changing anything.
    /// </summary>
    private void LevelUpItemButton_Click()
    {
        GameObject senderGo = this.GetSender();
        if (!senderGo.GetProp<bool>("Enabled"))
        {
            return;
        }

        switch (senderGo.GetProp<string>("Data"))
        {
            case "TwoProperty":
                GameData.LevelUpType = LevelUpType.TwoProperty;
                NavToTwoProperty();
                break;
            case "ActionPoint":
                GameData.LevelUpType = LevelUpType.ActionPoint;
                NavToActionPoint();
                break;
            case "Skill":
                GameData.LevelUpType = LevelUpType.Skill;
                NavToSkill();
                break;
        }
    }

    #endregion

    #region [LEVEL UP PROPERTY SELECT]

    /// <summary>
    /// Restores the main layout each time it is entered, both from Start and when returning from a
    /// sub-panel. The Source and Target cards return to their starting positions, and Next is
    /// disabled again.
    /// </summary>
    private void NavToMain()
    {
        Title.text = "武将升级";
        Description.text = "请选择需要的升级项";
        LevelUpItem.transform.localPosition = Vector3.zero;

        _CardLargeCreator.Get("Source").transform.localPosition = new Vector3(-160f, 60f);
        _CardLargeCreator.Get("Target").transform.localPosition = new Vector3(500f, 60f);
        Arrow.SetActive(false);
        _ButtonCreator.Get("Next").SetProp("Enabled", false);
        // The item buttons are cleared and rebuilt from GameData.DCharacterLevelUpData.Items on
        // every visit. Without RemoveAll, returning from a sub-panel would add duplicates.
        _LevelUpItemButtonCreator.RemoveAll();
        foreach (DCharacterLevelUpItem levelUpItem in GameData.DCharacterLevelUpData.Items)
        {
            _LevelUpItemButtonCreator.Add(new object[4]
            {
                "Data",
                levelUpItem.Item,
                "Enabled",
                levelUpItem.Enable
            });
        }

        Property.transform.localScale = GameSetting.AnimVect_0;
        ActionPoint.transform.localScale = GameSetting.AnimVect_0;
        MaxAmount.transform.localScale = GameSetting.AnimVect_0;
        Skill.transform.localScale = GameSetting.AnimVect_0;
        Scroll.transform.localScale = GameSetting.AnimVect_0;
        Amount.transform.localScale= GameSetting.AnimVect_0;
    }

    /// <summary>
    /// Calls UpdateTarget before any property is selected, so the first preview shows only Level +
    /// 1. Next stays disabled from NavToMain until two properties are picked.
    /// </summary>
    private void NavToTwoProperty()
    {
        Title.text = "武将升级";
        UpdateTarget();
        // The cap is 10 + Revival; for example, Revival 2 gives a cap of 12 for each of the four
        // properties.
        Description.text = string.Format("请选择两项需要的属性，各属性上限是 [ff1919]{0}[-]", GetCharacterMaxPropertyValue(GameData.DPlayerCharacter));
        LevelUpItem.transform.localPosition = new Vector3(370f, 0f);

        _CardLargeCreator.Get("Target").transform.localPosition = new Vector3(160f, 60f);
        Arrow.SetActive(true);

        Property.transform.localScale = GameSetting.AnimVect_1;

        GameObject A = _LevelUpPropertySelectCreator.Get("A");
        // A property already at the cap is disabled. With Revival 2, Attack 12 disables A while
        // Defense 11 leaves D enabled. Every selector's Selected flag is cleared so no earlier
        // choice carries over.
        A.SetProp("Enabled", GetCharacterMaxPropertyValue(GameData.DPlayerCharacter) == GameData.DPlayerCharacter.Attack ? false : true);
        A.SetProp("Selected", false);
        GameObject D = _LevelUpPropertySelectCreator.Get("D");
        D.SetProp("Enabled", GetCharacterMaxPropertyValue(GameData.DPlayerCharacter) == GameData.DPlayerCharacter.Defense ? false : true);
        D.SetProp("Selected", false);
        GameObject W = _LevelUpPropertySelectCreator.Get("W");
        W.SetProp("Enabled", GetCharacterMaxPropertyValue(GameData.DPlayerCharacter) == GameData.DPlayerCharacter.Wit ? false : true);
        W.SetProp("Selected", false);
        GameObject S = _LevelUpPropertySelectCreator.Get("S");
        S.SetProp("Enabled", GetCharacterMaxPropertyValue(GameData.DPlayerCharacter) == GameData.DPlayerCharacter.Speed ? false : true);
        S.SetProp("Selected", false);
    }

    /// <summary>
    /// There is nothing to choose, so Next is enabled at once. UpdateTarget fills
    /// ActionPointDescription with the before and after values.
    /// </summary>
    private void NavToActionPoint()
    {
        Title.text = "武将升级";
        UpdateTarget();
        Description.text = "行动点上限是 [ff1919]6[-] 点";
        LevelUpItem.transform.localPosition = new Vector3(370f, 0f);

        _CardLargeCreator.Get("Target").transform.localPosition = new Vector3(160f, 60f);
        Arrow.SetActive(true);
        _ButtonCreator.Get("Next").SetProp("Enabled", true);

        ActionPoint.transform.localScale = GameSetting.AnimVect_1;
    }

    /// <summary>
    /// Does not call UpdateTarget, and the Skill case there changes nothing anyway. The Source card
    /// moves off to x -500 to make room for the skill tree.
    /// </summary>
    private void NavToSkill()
    {
        Title.text = "武将升级";
        Description.text = "请选择技能位置与技能";
        LevelUpItem.transform.localPosition = new Vector3(370f, 0f);

        _CardLargeCreator.Get("Source").transform.localPosition = new Vector3(-500f, 60f);
        Arrow.SetActive(false);
        Skill.transform.localScale = GameSetting.AnimVect_1;
        // Clicks slot "1" through its GSUIClick, which runs LevelUpSkillSelect_Click. That selects
        // the slot, builds its skill tree, sets _IsCoverSkill and disables Next.
        _LevelUpSkillSelectCreator.Get("1").GetComponent<GSUIClick>().Click();

        HideTutorial();
    }

    /// <summary>
    /// Next is enabled immediately, because revival needs no selection. UpdateTarget writes the
    /// raised caps into RevivalDescription.
    /// </summary>
    private void NavToRevival()
    {
        Title.text = "武将转生";
        UpdateTarget();
        Description.text = "转生后武将上限能力得到提升";
        LevelUpItem.transform.localPosition = new Vector3(370f, 0f);

        _CardLargeCreator.Get("Target").transform.localPosition = new Vector3(160f, 60f);
        Arrow.SetActive(true);
        _ButtonCreator.Get("Next").SetProp("Enabled", true);

        Revival.transform.localScale = GameSetting.AnimVect_1;
    }

    /// <summary>
    /// Casts the item from GameData.DPlayerItem.Nr to DScroll, which throws an InvalidCastException
    /// if the item is not a scroll. Slot 4 is enabled only when the scroll's CanSkill4 is true.
    /// </summary>
    private void NavToScroll()
    {
        Title.text = "使用卷轴";
        UpdateTarget();
        Description.text = string.Format("请选择需要学习 [ff1919]{0}[-] 的技能位置", BaseDataHelper.GetItem(GameData.DPlayerItem.Nr).Name);
        LevelUpItem.transform.localPosition = new Vector3(370f, 0f);

        _CardLargeCreator.Get("Target").transform.localPosition = new Vector3(160f, 60f);
        Arrow.SetActive(true);
        _ButtonCreator.Get("Next").SetProp("Enabled", false);
        _LevelUpScrollSelectCreator.Get("4").SetProp("Enabled", ((DScroll)BaseDataHelper.GetItem(GameData.DPlayerItem.Nr)).CanSkill4);
        Scroll.transform.localScale = GameSetting.AnimVect_1;
    }

    /// <summary>
    /// Next stays disabled until NumberValueChange sees a Value above 0.
    /// </summary>
    private void NavToAmount()
    {
        Title.text = "使用兵符";
        UpdateTarget();
        Description.text = "请选择需要使用多少兵符";
        LevelUpItem.transform.localPosition = new Vector3(370f, 0f);

        _CardLargeCreator.Get("Target").transform.localPosition = new Vector3(160f, 60f);
        Arrow.SetActive(true);
        _ButtonCreator.Get("Next").SetProp("Enabled", false);

        Amount.transform.localScale = GameSetting.AnimVect_1;
    }

    /// <summary>
    /// The Property string set here is what NextYes_Click sends as Value1 and Value2. The object
    /// names A, D, W and S are what UpdateTarget looks up.
    /// </summary>
    private void OnLevelUpPropertySelectCreate(GameObject go)
    {
        switch (go.name)
        {
            case "A":
                go.SetProp("Text", "攻击+1");
                go.transform.localPosition = new Vector3(-150f, -170f);
                go.SetProp("Property", "Attack");
                break;
            case "D":
                go.SetProp("Text", "防御+1");
                go.transform.localPosition = new Vector3(150f, -170f);
                go.SetProp("Property", "Defense");
                break;
            case "W":
                go.SetProp("Text", "智力+1");
                go.transform.localPosition = new Vector3(-150f, -240f);
                go.SetProp("Property", "Wit");
                break;
            case "S":
                go.SetProp("Text", "速度+1");
                go.transform.localPosition = new Vector3(150f, -240f);
                go.SetProp("Property", "Speed");
                break;
        }

        go.SetProp("Size", new Vector3(280f, 60f));
        go.GetComponent<GSUIClick>().MethodName = "LevelUpPropertySelect_Click";
    }

    /// <summary>
    /// A third selection is refused, but deselecting is always allowed. For example, with A and D
    /// selected, clicking W does nothing; clicking A clears it, leaving one selected and Next
    /// disabled.
    /// </summary>
    private void LevelUpPropertySelect_Click()
    {
        GameObject senderGo = this.GetSender();
        if (_LevelUpPropertySelectCreator.GetAll().FindAll(ps => ps.GetProp<bool>("Selected")).Count == 2 && !senderGo.GetProp<bool>("Selected"))
        {
            return;
        }

        senderGo.SetProp("Selected", !senderGo.GetProp<bool>("Selected"));

        // The preview is refreshed after every toggle. Next is enabled only at exactly two
        // selected.
        UpdateTarget();
        _ButtonCreator.Get("Next").SetProp("Enabled", _LevelUpPropertySelectCreator.GetAll().FindAll(ps => ps.GetProp<bool>("Selected")).Count == 2);
    }
    #endregion

    #region [LEVEL UP SKILL SELECT]
    /// <summary>
    /// _IsCoverSkill is shared by the skill and scroll panels. It is set when a slot is clicked and
    /// read by Next_Click to decide on the overwrite question.
    /// </summary>
    private bool _IsCoverSkill;
    /// <summary>
    /// Each slot shows its current skill or "--" when empty. IsEmpty records emptiness so a click
    /// can set _IsCoverSkill.
    /// </summary>
    private void OnLevelUpSkillSelectCreate(GameObject go)
    {
        switch (go.name)
        {
            case "1":
                go.SetProp("Text", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill1) ? "--" : GameData.DPlayerCharacter.Skill1);
                go.SetProp("IsEmpty", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill1));
                go.transform.localPosition = new Vector3(-240f, 210f);
                break;
            case "2":
                go.SetProp("Text", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill2) ? "--" : GameData.DPlayerCharacter.Skill2);
                go.SetProp("IsEmpty", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill2));
                go.transform.localPosition = new Vector3(-80f, 210f);
                break;
            case "3":
                go.SetProp("Text", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill3) ? "--" : GameData.DPlayerCharacter.Skill3);
                go.SetProp("IsEmpty", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill3));
                go.transform.localPosition = new Vector3(80f, 210f);
                break;
            case "4":
                go.SetProp("Text", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill4) ? "--" : GameData.DPlayerCharacter.Skill4);
                go.SetProp("IsEmpty", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill4));
                go.transform.localPosition = new Vector3(240f, 210f);
                break;
        }

        go.SetProp("Size", new Vector3(155f, 60f));
        go.SetProp("TextSize", new Vector3(24f,24f));
        go.GetComponent<GSUIClick>().MethodName = "LevelUpSkillSelect_Click";
    }

    /// <summary>
    /// Clicking the already selected slot is ignored, so its tree is not rebuilt. Choosing a new
    /// slot rebuilds the tree, clears the description and disables Next, because the previously
    /// selected skill item is removed with the old tree.
    /// </summary>
    private void LevelUpSkillSelect_Click()
    {
        GameObject senderGo = this.GetSender();
        if (senderGo.GetProp<bool>("Selected"))
        {
            return;
        }

        _IsCoverSkill = !senderGo.GetProp<bool>("IsEmpty");

        LevelUpSkillSelected(senderGo);
        CreateLevelUpSkillItemSelect(Convert.ToInt32(senderGo.name));
        SkillDescription.text = string.Empty;
        _ButtonCreator.Get("Next").SetProp("Enabled", false);
        // The scroll position resets to the start only when the content overflows, that is when
        // barSize is below 1.
        if (SkillScrollBar.barSize < 1)
        {
            SkillScrollBar.scrollValue = 0.0f;
        }

        // Choosing slot 2 advances the tutorial step.
        if (Convert.ToInt32(senderGo.name) == 2)
        {
            HideTutorial();
        }
    }

    private void LevelUpSkillSelected(GameObject go)
    {
        foreach (GameObject _LevelUpSkillSelectGo in _LevelUpSkillSelectCreator.GetAll())
        {
            _LevelUpSkillSelectGo.SetProp("Selected", false);
        }

        go.SetProp("Selected", true);
    }
    #endregion

    #region [LEVEL UP SKILL ITEM SELECT]

    /// <summary>
    /// Arrows and skill items are cleared together, because each item's create handler adds its own
    /// arrows. Only tree entries whose Position equals the slot are added; for example, slot 3
    /// shows only entries with Position 3.
    /// </summary>
    private void CreateLevelUpSkillItemSelect(int position)
    {
        _ArrowCreator.RemoveAll();
        _LevelUpSkillItemSelectCreator.RemoveAll();

        List<DLevelUpSkillTreeItem> levelUpSkillTreeItems = BaseDataHelper.GetLevelUpSkillTree(GameData.DPlayerCharacter).FindAll(s => s.Position == position);

        foreach (DLevelUpSkillTreeItem levelUpSkillTreeItem in levelUpSkillTreeItems)
        {
            // Position is passed along so the item's create handler can pick the layout key.
            // Enabled mirrors CanLearn, so unlearnable skills can still be clicked but cannot
            // enable Next.
            _LevelUpSkillItemSelectCreator.Add(new object[10]
                {
                    "Data",levelUpSkillTreeItem,
                    "Type",levelUpSkillTreeItem.Type,
                    "Text",levelUpSkillTreeItem.Skill,
                    "Enabled",levelUpSkillTreeItem.CanLearn,
                    "Position", position
                });
        }
    }

    /// <summary>
    /// Builds the layout key from Job plus a suffix. Slot 1 uses 1, slots 2 and 3 share 2, and slot
    /// 4 uses 3; for example, slot 3 gives "{Job}2". Any other position leaves the key empty.
    /// </summary>
    private void OnLevelUpSkillItemSelectCreate(GameObject go)
    {
        int position = go.GetProp<int>("Position");
        string nr = string.Empty;
        switch (position)
        {
            case 1:
                nr = string.Format("{0}1", GameData.DPlayerCharacter.Job);
                break;
            case 2:
            case 3:
                nr = string.Format("{0}2", GameData.DPlayerCharacter.Job);
                break;
            case 4:
                nr = string.Format("{0}3", GameData.DPlayerCharacter.Job);
                break;
        }

        // The skill item setting is matched by the item's Text (the skill name). It supplies the
        // item's X/Y position and its arrow data.
        SSkill skillSetting = GameSetting.GetSkillSetting(nr);
        SSkillItem skillItemSetting = GameSetting.GetSkillItemSetting(skillSetting, go.GetProp<string>("Text"));

        go.transform.localPosition = new Vector3(skillItemSetting.X, skillItemSetting.Y);

        CreateArrow(skillItemSetting, true);
        // Adds the NGUI drag-contents component so dragging on an item scrolls its panel.
        go.GetOrAddC<UIDragPanelContents>();
        go.GetComponent<GSUIClick>().MethodName = "LevelUpSkillItemSelect_Click";
    }

    /// <summary>
    /// Reselecting the same item is ignored. Next is enabled only when a slot is selected and the
    /// selected item is Enabled, so an unlearnable skill shows its description but leaves Next off.
    /// </summary>
    private void LevelUpSkillItemSelect_Click()
    {
        GameObject senderGo = this.GetSender();
        if (senderGo.GetProp<bool>("Selected"))
        {
            return;
        }

        LevelUpSkillItemSelected(senderGo);

        SkillDescription.text = GameDataHelper.LevelUpSkillDescription(senderGo.GetProp<string>("Text"));

        _ButtonCreator.Get("Next").SetProp("Enabled", _LevelUpSkillSelectCreator.GetAll().FindAll(s => s.GetProp<bool>("Selected")).Count > 0 && _LevelUpSkillItemSelectCreator.GetAll().FindAll(si => si.GetProp<bool>("Selected") && si.GetProp<bool>("Enabled")).Count > 0);

        HideTutorial();
    }

    private void LevelUpSkillItemSelected(GameObject go)
    {
        foreach (GameObject _LevelUpSkillItemSelectGo in _LevelUpSkillItemSelectCreator.GetAll())
        {
            _LevelUpSkillItemSelectGo.SetProp("Selected", false);
        }

        go.SetProp("Selected", true);
    }

    #endregion

    #region [ARROW]

    /// <summary>
    /// Adds up to four arrows, one for each ASn that is nonzero. Each arrow's anchor is (APXn,
    /// APYn) and its size is (ASXn, ASYn).
    /// </summary>
    private void CreateArrow(SSkillItem skillItemSetting, bool enabled)
    {
        if (skillItemSetting.AS1 != 0)
        {
            _ArrowCreator.Add(new object[8] 
                { 
                    "ArrowState",GetArrowState(skillItemSetting.AS1),
                    "Enabled",enabled,
                    "AP",new Vector3(skillItemSetting.APX1,skillItemSetting.APY1),
                    "Size",new Vector3(skillItemSetting.ASX1,skillItemSetting.ASY1)
                });
        }
        if (skillItemSetting.AS2 != 0)
        {
            _ArrowCreator.Add(new object[8] 
                { 
                    "ArrowState",GetArrowState(skillItemSetting.AS2),
                    "Enabled",enabled,
                    "AP",new Vector3(skillItemSetting.APX2,skillItemSetting.APY2),
                    "Size",new Vector3(skillItemSetting.ASX2,skillItemSetting.ASY2)
                });
        }
        if (skillItemSetting.AS3 != 0)
        {
            _ArrowCreator.Add(new object[8] 
                { 
                    "ArrowState",GetArrowState(skillItemSetting.AS3),
                    "Enabled",enabled,
                    "AP",new Vector3(skillItemSetting.APX3,skillItemSetting.APY3),
                    "Size",new Vector3(skillItemSetting.ASX3,skillItemSetting.ASY3)
                });
        }
        if (skillItemSetting.AS4 != 0)
        {
            _ArrowCreator.Add(new object[8] 
                { 
                    "ArrowState",GetArrowState(skillItemSetting.AS4),
                    "Enabled",enabled,
                    "AP",new Vector3(skillItemSetting.APX4,skillItemSetting.APY4),
                    "Size",new Vector3(skillItemSetting.ASX4,skillItemSetting.ASY4)
                });
        }
    }

    /// <summary>
    /// Maps 1 to Left and 3 to Right; every other value, including 2, gives Middle.
    /// </summary>
    private ArrowStateType GetArrowState(int arrowState)
    {
        switch (arrowState)
        {
            case 1:
                return ArrowStateType.Left;
            case 3:
                return ArrowStateType.Right;
            default:
                return ArrowStateType.Middle;
        }
    }

    /// <summary>
    /// Places the arrow at the anchor point passed as AP when it was added.
    /// </summary>
    private void OnLevelUpArrowCreate(GameObject go)
    {
        go.transform.localPosition = go.GetProp<Vector3>("AP");
    }
    #endregion

    #region [AMOUNT]

    private void OnLevelUpAmountNumberCreate(GameObject go)
    {
        // Max is the smaller of the two rune counts. For example, 5 and 3 give a Max of 3; Min is
        // 0.
        go.SetProp("Max", Mathf.Min(GameDataHelper.GetRuneItemCount(), GameDataHelper.GetCharacterRuneItemCount(GameData.DPlayerCharacter)));
        go.SetProp("Min", 0);

        go.transform.localPosition = new Vector3(-200f, -210f);
    }

    /// <summary>
    /// Returns early outside the Amount panel. Otherwise it refreshes the preview and enables Next
    /// only for a Value above 0, so confirming zero runes is not possible.
    /// </summary>
    private void NumberValueChange()
    {
        if (GameData.LevelUpType != LevelUpType.Amount)
        {
            return;
        }

        // Advances the tutorial once the player first picks a positive amount.
        if (Tutorialing&& _LevelUpAmountNumberCreator.Get().GetProp<int>("Value") > 0)
        {
            HideTutorial();
        }

        UpdateTarget();
        _ButtonCreator.Get("Next").SetProp("Enabled", _LevelUpAmountNumberCreator.Get().GetProp<int>("Value") > 0);
    }

    #endregion

    #region[SCROLL]

    /// <summary>
    /// Slot 1 is created disabled and never gets IsEmpty set. Slot 4's Enabled is set later by
    /// NavToScroll from CanSkill4.
    /// </summary>
    private void OnLevelUpScrollSelectCreate(GameObject go)
    {
        switch (go.name)
        {
            case "1":
                go.SetProp("Text", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill1) ? "--" : GameData.DPlayerCharacter.Skill1);
                go.transform.localPosition = new Vector3(-150f, -170f);
                go.SetProp("Enabled", false);
                break;
            case "2":
                go.SetProp("Text", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill2) ? "--" : GameData.DPlayerCharacter.Skill2);
                go.transform.localPosition = new Vector3(150f, -170f);
                go.SetProp("IsEmpty", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill2));
                break;
            case "3":
                go.SetProp("Text", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill3) ? "--" : GameData.DPlayerCharacter.Skill3);
                go.transform.localPosition = new Vector3(-150f, -240f);
                go.SetProp("IsEmpty", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill3));
                break;
            case "4":
                go.SetProp("Text", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill4) ? "--" : GameData.DPlayerCharacter.Skill4);
                go.transform.localPosition = new Vector3(150f, -240f);
                go.SetProp("IsEmpty", string.IsNullOrEmpty(GameData.DPlayerCharacter.Skill4));
                break;
        }

        go.SetProp("Size", new Vector3(280f, 60f));
        go.GetComponent<GSUIClick>().MethodName = "LevelUpScrollSelect_Click";
    }

    /// <summary>
    /// Reselecting the current slot is ignored. Any other selected slot enables Next and sets
    /// _IsCoverSkill from the slot's IsEmpty.
    /// </summary>
    private void LevelUpScrollSelect_Click()
    {
        GameObject senderGo = this.GetSender();
        if (senderGo.GetProp<bool>("Selected"))
        {
            return;
        }

        _IsCoverSkill = !senderGo.GetProp<bool>("IsEmpty");
        LevelUpScrollSelected(senderGo);
        UpdateTarget();
        _ButtonCreator.Get("Next").SetProp("Enabled", true);
    }

    private void LevelUpScrollSelected(GameObject go)
    {
        foreach (GameObject _LevelUpScrollSelectGo in _LevelUpScrollSelectCreator.GetAll())
        {
            _LevelUpScrollSelectGo.SetProp("Selected", false);
        }

        go.SetProp("Selected", true);
    }
    #endregion

    #region [Target]

    /// <summary>
    /// Builds a new DPlayerCharacter from the listed fields of GameData.DPlayerCharacter, so the
    /// preview never changes the stored character. Only the listed fields are copied. The pending
    /// change for the current type is applied, and the result becomes the Target card's Data.
    /// </summary>
    private void UpdateTarget()
    {
        DPlayerCharacter dPlayerCharacter = null;
        DCard dCard = (DCard)BaseDataHelper.GetItem(GameData.DPlayerCharacter.Nr);
        dPlayerCharacter = new DPlayerCharacter()
         {
             ActionPoint = GameData.DPlayerCharacter.ActionPoint,
             Attack = GameData.DPlayerCharacter.Attack,
             Defense = GameData.DPlayerCharacter.Defense,
             ID = GameData.DPlayerCharacter.ID,
             Job = GameData.DPlayerCharacter.Job,
             Level = GameData.DPlayerCharacter.Level,
             MaxAmount = GameData.DPlayerCharacter.MaxAmount,
             MaxGrowAmount = GameData.DPlayerCharacter.MaxGrowAmount,
             Name = GameData.DPlayerCharacter.Name,
             Nr = GameData.DPlayerCharacter.Nr,
             Revival = GameData.DPlayerCharacter.Revival,
             Skill1 = GameData.DPlayerCharacter.Skill1,
             Skill2 = GameData.DPlayerCharacter.Skill2,
             Skill3 = GameData.DPlayerCharacter.Skill3,
             Skill4 = GameData.DPlayerCharacter.Skill4,
             Speed = GameData.DPlayerCharacter.Speed,
             Star = GameData.DPlayerCharacter.Star,
             Wit = GameData.DPlayerCharacter.Wit
         };

        // Revival adds 1 to Revival and half of the card's base MaxGrowAmount; for example, a base
        // of 400 adds 200. This runs before the switch, so the Revival case reads the raised
        // values.
        if (GameData.LevelUpType == LevelUpType.Revival)
        {
            dPlayerCharacter.Revival = GameData.DPlayerCharacter.Revival + 1;
            dPlayerCharacter.MaxGrowAmount += Convert.ToInt32(dCard.MaxGrowAmount * 50 / 100);
        }

        switch (GameData.LevelUpType)
        {
            // Adds 1 level, and each selected property gains 1 unless it already equals the cap.
            // For example, with Revival 1 (cap 11), Attack 10 becomes 11, while Attack 11 stays
            // 11.
            case LevelUpType.TwoProperty:
                dPlayerCharacter.Level++;
                if (_LevelUpPropertySelectCreator.Get("A").GetProp<bool>("Selected"))
                {
                    dPlayerCharacter.Attack = (dPlayerCharacter.Attack == GetCharacterMaxPropertyValue(GameData.DPlayerCharacter)) ? GetCharacterMaxPropertyValue(GameData.DPlayerCharacter) : dPlayerCharacter.Attack + 1;
                }

                if (_LevelUpPropertySelectCreator.Get("D").GetProp<bool>("Selected"))
                {
                    dPlayerCharacter.Defense = (dPlayerCharacter.Defense == GetCharacterMaxPropertyValue(GameData.DPlayerCharacter)) ? GetCharacterMaxPropertyValue(GameData.DPlayerCharacter) : dPlayerCharacter.Defense + 1;
                }

                if (_LevelUpPropertySelectCreator.Get("W").GetProp<bool>("Selected"))
                {
                    dPlayerCharacter.Wit = (dPlayerCharacter.Wit == GetCharacterMaxPropertyValue(GameData.DPlayerCharacter)) ? GetCharacterMaxPropertyValue(GameData.DPlayerCharacter) : dPlayerCharacter.Wit + 1;
                }

                if (_LevelUpPropertySelectCreator.Get("S").GetProp<bool>("Selected"))
                {
                    dPlayerCharacter.Speed = (dPlayerCharacter.Speed == GetCharacterMaxPropertyValue(GameData.DPlayerCharacter)) ? GetCharacterMaxPropertyValue(GameData.DPlayerCharacter) : dPlayerCharacter.Speed + 1;
                }
                break;
            case LevelUpType.ActionPoint:
                dPlayerCharacter.Level++;
                // Action points gain 1 up to 6: 4 becomes 5, and 6 stays 6.
                dPlayerCharacter.ActionPoint = (dPlayerCharacter.ActionPoint == 6) ? 6 : dPlayerCharacter.ActionPoint + 1;

                ActionPointDescription.text = string.Format(@"行动点 {1} -> [2bba00]{2}[-]",
                    Environment.NewLine,
                    GameData.DPlayerCharacter.ActionPoint,
                    dPlayerCharacter.ActionPoint
                );
                break;
            case LevelUpType.Skill:
                break;
            case LevelUpType.Revival:
                // Compares current and previewed caps. With Revival 1, max level goes from 10 + 2
                // × 1 = 12 to 14, and the property cap goes from 11 to 12.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(@"等级上限 {0} -> [2bba00]{1}[-]", GetCharacterMaxLevelValue(GameData.DPlayerCharacter), GetCharacterMaxLevelValue(dPlayerCharacter));
                sb.AppendLine();
                sb.AppendFormat(@"攻防智速上限 {0} -> [2bba00]{1}[-]", GetCharacterMaxPropertyValue(GameData.DPlayerCharacter), GetCharacterMaxPropertyValue(dPlayerCharacter));
                sb.AppendLine();
                sb.AppendFormat(@"兵力成长上限 {0} -> [2bba00]{1}[-]", GameData.DPlayerCharacter.MaxGrowAmount, dPlayerCharacter.MaxGrowAmount);
                RevivalDescription.text = sb.ToString();
                break;
            case LevelUpType.Scroll:
                // Adds 1 level, and the selected slot takes the scroll's skill. With no slot
                // selected, only Level changes.
                dPlayerCharacter.Level++;
                string skill = ((DScroll)BaseDataHelper.GetItem(GameData.DPlayerItem.Nr)).Skill;

                if (_LevelUpScrollSelectCreator.Get("1").GetProp<bool>("Selected"))
                {
                    dPlayerCharacter.Skill1 = skill;
                }
                if (_LevelUpScrollSelectCreator.Get("2").GetProp<bool>("Selected"))
                {
                    dPlayerCharacter.Skill2 = skill;
                }
                if (_LevelUpScrollSelectCreator.Get("3").GetProp<bool>("Selected"))
                {
                    dPlayerCharacter.Skill3 = skill;
                }
                if (_LevelUpScrollSelectCreator.Get("4").GetProp<bool>("Selected"))
                {
                    dPlayerCharacter.Skill4 = skill;
                }
                break;
            case LevelUpType.Amount:
                // Each rune adds RUNE_AMOUNT, clamped to MaxGrowAmount. If RUNE_AMOUNT were 100,
                // MaxAmount 900 with 3 runes gives 1200, which MaxGrowAmount 1100 cuts to 1100.
                int maxAmount = GameData.DPlayerCharacter.MaxAmount + GameData.RUNE_AMOUNT * _LevelUpAmountNumberCreator.Get().GetProp<int>("Value");
                dPlayerCharacter.MaxAmount = maxAmount > dPlayerCharacter.MaxGrowAmount ? dPlayerCharacter.MaxGrowAmount : maxAmount;

                AmountDescription.text = string.Format(@"兵力 : {0} -> [2bba00]{1}[-]",
                    GameData.DPlayerCharacter.MaxAmount,
                    dPlayerCharacter.MaxAmount
                );
                break;
        }

        _CardLargeCreator.Get("Target").SetProp("Data", dPlayerCharacter);
    }

    /// <summary>
    /// The cap for each of attack, defense, wit and speed: 10 plus one per revival.
    /// </summary>
    private int GetCharacterMaxPropertyValue(DPlayerCharacter dPlayerCharacter)
    {
        return 10 + dPlayerCharacter.Revival;
    }

    /// <summary>
    /// The level cap: 10 plus two per revival.
    /// </summary>
    private int GetCharacterMaxLevelValue(DPlayerCharacter dPlayerCharacter)
    {
        return 10 + dPlayerCharacter.Revival * 2;
    }
    #endregion

    #region [COMMAND]

    /// <summary>
    /// On success it shows a message, then polls every frame until M_PI has set _M_PI, and only
    /// then sends GoToPreView upwards and clears GameData.DPlayerItem and
    /// GameData.DPlayerCharacter. On failure it shows the parsed reason and stops, leaving both
    /// values in place so the player can try again.
    /// </summary>
    private IEnumerator IW_CLU(SocketCommand command)
    {
        DCharacterResult dCharacterResult = ZGCJSONConverter.Instance.ConvertTo<DCharacterResult>(command.Data);

        if (dCharacterResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("武将升级成功");
            while (!_M_PI)
            {
                yield return new WaitForEndOfFrame();
            }
            this.Send("GoToPreView", GSSendType.Upwards);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(dCharacterResult.FailReason));
            yield break;
        }
        
        GameData.DPlayerItem = null;
        GameData.DPlayerCharacter = null;
    }

    /// <summary>
    /// Handles the troop-amount reply with the same success wait and failure handling as IW_CLU.
    /// </summary>
    private IEnumerator IW_UI(SocketCommand command)
    {
        DUseItemResult dUseItemResult = ZGCJSONConverter.Instance.ConvertTo<DUseItemResult>(command.Data);

        if (dUseItemResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("武将使用兵符成功");
            while (!_M_PI)
            {
                yield return new WaitForEndOfFrame();
            }
            this.Send("GoToPreView", GSSendType.Upwards);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(dUseItemResult.FailReason));
            yield break;
        }

        GameData.DPlayerItem = null;
        GameData.DPlayerCharacter = null;
    }

    /// <summary>
    /// Handles the scroll reply with the same flow as IW_CLU.
    /// </summary>
    private IEnumerator IW_CS(SocketCommand command)
    {
        DCharacterResult dCharacterResult = ZGCJSONConverter.Instance.ConvertTo<DCharacterResult>(command.Data);

        if (dCharacterResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("武将学习卷轴成功");
            while (!_M_PI)
            {
                yield return new WaitForEndOfFrame();
            }
            this.Send("GoToPreView", GSSendType.Upwards);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(dCharacterResult.FailReason));
            yield break;
        }

        GameData.DPlayerItem = null;
        GameData.DPlayerCharacter = null;
    }

    /// <summary>
    /// A "revival level insufficient" failure gets its own message with a required level. Revival 0
    /// through 3 map to levels 5 through 8; level starts at 0 and is only set for those four
    /// values.
    /// </summary>
    private IEnumerator IW_CR(SocketCommand command)
    {
        DCharacterResult dCharacterResult = ZGCJSONConverter.Instance.ConvertTo<DCharacterResult>(command.Data);

        if (dCharacterResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("武将转生成功");
            while (!_M_PI)
            {
                yield return new WaitForEndOfFrame();
            }
            this.Send("GoToPreView", GSSendType.Upwards);
        }
        else if (dCharacterResult.FailReason == GameData.REVIVAL_LEVEL_INSUFFICIENT_FAILREASON)
        {
            int level = 0;
            switch (GameData.DPlayerCharacter.Revival)
            {
                case 0:
                    level = 5;
                    break;
                case 1:
                    level = 6;
                    break;
                case 2:
                    level = 7;
                    break;
                case 3:
                    level = 8;
                    break;
            }
            GameMsgMgt.Instance.MsgStringInfo(string.Format("您必须到达{0}级才能进行转生", level));
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(dCharacterResult.FailReason));
        }
    }

    /// <summary>
    /// Set to true by M_PI and never reset in this class. The IW_* success paths wait on it before
    /// leaving the view.
    /// </summary>
    private bool _M_PI;
    /// <summary>
    /// Waits frame by frame while GameController.Controller.UpdatingPlayerInfo is true, then raises
    /// _M_PI so a waiting success handler can continue.
    /// </summary>
    private IEnumerator M_PI(SocketCommand command)
    {
        while (GameController.Controller.UpdatingPlayerInfo)
        {
            yield return new WaitForEndOfFrame();
        }
        _M_PI = true;
    }

    /// <summary>
    /// Forwards the command to this object's own M_PI handler through Send.
    /// </summary>
    private void M_FPI(SocketCommand command)
    {
        this.Send("M_PI", GSSendType.Self, command);
    }
    #endregion

    #region [Teaching]

    /// <summary>
    /// The tutorial key is made of the view name, the player's level as a string and
    /// GameDataHelper.GetTutorialKey3().
    /// </summary>
    private void ShowTutorial()
    {
        Debug.Log(1);
        GameController.Controller.Tutorial("LevelUpView", GameData.DPlayer.Level.ToString(), GameDataHelper.GetTutorialKey3());
    }

    /// <summary>
    /// Advances the tutorial only while one is running. The many calls from click handlers do
    /// nothing otherwise.
    /// </summary>
    private void HideTutorial()
    {
        Debug.Log(2);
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
    #endregion
}
