/*
 * Runs the battle screen. It lays out card boxes, the action queue, buffs, chat bubbles and
 * floating HUD text from prefab creators, then redraws them from each DBattleTeamStatus. Level,
 * challenge, boss and explore battles run on a local BattleMgt, whose action, result and end
 * events fill the same properties that arena battles fill from server commands.
 * OnDBattleTeamStatusChange reads the DBattleTeamStatus property and starts
 * UpdateDBattleTeamStatus, which animates the change and then reports readiness, either through
 * BattleMgt.Ready or by posting B_R. On the player's turn, picking a skill button and then a
 * highlighted card box sends the action. War-end handling and the result commands switch to the
 * win or lose view.
 */
using GameSeed.Client.Core;
using GameSeed.Communication.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Battle;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Arena;
using ZGC.Data.Battle;
using ZGC.Data.Explore;
using ZGC.Data.PC;

public class Battle_MB : MonoBehaviour
{
    /// <summary>
    /// One prefab creator per widget kind, all filled in Awake. The S and O pairs split self and
    /// opponent sides, and each creator's Parent is the container that the code below slides,
    /// scales or re-parents.
    /// </summary>
    private GamePRFCreator _SCardBoxCreator;
    private GamePRFCreator _OCardBoxCreator;
    private GamePRFCreator _SChatBoxSmallCreator;
    private GamePRFCreator _OChatBoxSmallCreator;
    private GamePRFCreator _SBuffCreator;
    private GamePRFCreator _OBuffCreator;
    private GamePRFCreator _HUDTextCreator;
    private GamePRFCreator _EffectCreator;
    private GamePRFCreator _QueueCreator;
    private GamePRFCreator _SkillButtonCreator;
    private GamePRFCreator _CardSmallCreator;
    private GamePRFCreator _CardLargeCreator;
    
    public GameObject Main;
    public GameObject AutoFightContain;
    public GameObject FieldTypeContain;
    public UISprite FieldType;
    public string FieldTypeSpriteName1;
    public string FieldTypeSpriteName2;
    public string FieldTypeSpriteName3;
    public UILabel Round;
    public UISlider Score;
    
    /// <summary>
    /// Twelve queue slots spaced 60 units apart downward. A queue entry with 1-based Index n sits
    /// at slot n-1, so Index 3 sits at y = -120, and an Index outside 1..12 falls outside this
    /// array.
    /// </summary>
    private Vector3[] _QueuePos = new Vector3[]
    {
        #region 行动序列位置
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, -60f, 0f),
        new Vector3(0f, -120f, 0f),
        new Vector3(0f, -180f, 0f),
        new Vector3(0f, -240f, 0f),
        new Vector3(0f, -300f, 0f),
        new Vector3(0f, -360f, 0f),
        new Vector3(0f, -420f, 0f),
        new Vector3(0f, -480f, 0f),
        new Vector3(0f, -540f, 0f),
        new Vector3(0f, -600f, 0f),
        new Vector3(0f, -660f, 0f)
        #endregion
    };

    private int _ActionRound = -1;
    
    public UILabel SelfName;
    public UILabel OppName;
    public UILabel Time;
    public UILabel SelfAmend;
    public UILabel OppAmend;
    public GameObject DragDropBG;
    public GameObject ActionSkillContain;
    public UILabel ActionSkill;
    public GameObject BattleStartContain;
    public UISprite BattleStartBG;
    public UISprite BattleStart;
    public GameObject ProverbContain;
    public UILabel ProverbText;
    public UISprite ProverbItem;
    public string ProverbSpriteName1;
    public string ProverbSpriteName2;
    public GameObject AnimTrigger;
    /// <summary>
    /// Built only for non-arena battles, in CreateBattleMgt. Arena battles never assign it, so the
    /// arena code paths do not touch it.
    /// </summary>
    private BattleMgt _BattleMgt;
    public UISprite BG;

    #region Battle_MB_Event

    #region Battle_MB_Management

    private void Awake()
    {
        // Adds the command listener. The methods in the ReceiveMessage region carry the same names
        // as the command strings posted through GameService (L_BR, B_R, B_GSS and so on).
        this.GetOrAddC<GameCMDListener>();
        
        _SCardBoxCreator = this.GetCrtr("BattleSCardBox");
        _OCardBoxCreator = this.GetCrtr("BattleOCardBox");
        _SChatBoxSmallCreator = this.GetCrtr("BattleSChatBoxSmall");
        _OChatBoxSmallCreator = this.GetCrtr("BattleOChatBoxSmall");
        _HUDTextCreator = this.GetCrtr("BattleHUDText");
        _EffectCreator = this.GetCrtr("BattleEffect");
        _SBuffCreator = this.GetCrtr("BattleSBuff");
        _OBuffCreator = this.GetCrtr("BattleOBuff");
        _QueueCreator = this.GetCrtr("BattleQueue");
        _SkillButtonCreator = this.GetCrtr("BattleSkillButton");
        _CardSmallCreator = this.GetCrtr("BattleCardSmall");
        _CardLargeCreator = this.GetCrtr("BattleCardLarge");
    }

    /// <summary>
    /// Runs as a coroutine so the battle setup happens only after one WaitForEndOfFrame. The arena
    /// repeating B_H post is started before that wait, once a second from time zero.
    /// </summary>
    private IEnumerator Start()
    {
        GameController.Controller.UnLock("EnterBattle");
        if (GameData.BattleForArena)
        {
            InvokeRepeating("SendHeart", 0f, 1f);
        }

        yield return new WaitForEndOfFrame();

        // The four local battle kinds all build a BattleMgt. The arena branch builds none; instead
        // it feeds the already loaded GameData.DBattleTeamStatus into the same property that the
        // later server updates use.
        if (GameData.BattleForLevel)
        {
            CreateBattleMgt();
        }
        else if (GameData.BattleForChallenge)
        {
            CreateBattleMgt();
        }
        else if (GameData.BattleForArena)
        {
            this.SetProp("DBattleTeamStatus", GameData.DBattleTeamStatus);
        }
        else if (GameData.BattleForBoss)
        {
            CreateBattleMgt();
        }
        else if (GameData.BattleForExplore)
        {
            CreateBattleMgt();
        }
    }

    #endregion
    #region Battle_MB_BattleSCardBox_Created

    private void OnBattleSCardBoxCreate(GameObject go)
    {
        // Self boxes are named "1" to "6". Boxes 1 to 3 form the row at y = -150 and boxes 4 to 6
        // the row at y = -340, with x at -95, 35 and 165 from left to right. A name outside this
        // set keeps its prefab position.
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(-95f, -150f);
                break;

            case "2":
                go.transform.localPosition = new Vector3(35f, -150f);
                break;

            case "3":
                go.transform.localPosition = new Vector3(165f, -150f);
                break;

            case "4":
                go.transform.localPosition = new Vector3(-95f, -340f);
                break;

            case "5":
                go.transform.localPosition = new Vector3(35f, -340f);
                break;

            case "6":
                go.transform.localPosition = new Vector3(165f, -340f);
                break;
        }
        // Every box accepts drops and routes clicks to CardBox_Click. The collider is sized 130 by
        // 190 to cover the card.
        go.GetOrAddC<GameDragDrop>().AllowDrop = true;
        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
        go.GetComponent<BoxCollider>().size = new Vector3(130f, 190f, 0f);
        // Position is the numeric name; CreateCardSmall matches it against
        // GameDataHelper.LMRFBToPosition to find a role's box. Convert.ToInt32 throws a
        // FormatException for a name that is not a number.
        go.SetProp("Position", System.Convert.ToInt32(go.name));
    }

    #endregion
    #region Battle_MB_BattleOCardBox_Created

    private void OnBattleOCardBoxCreate(GameObject go)
    {
        // Mirror of the self layout, with y flipped positive and x reversed. Opponent box 1 sits
        // at (165, 150), across from self box 1 at (-95, -150).
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(165f, 150f);
                break;

            case "2":
                go.transform.localPosition = new Vector3(35f, 150f);
                break;

            case "3":
                go.transform.localPosition = new Vector3(-95f, 150f);
                break;

            case "4":
                go.transform.localPosition = new Vector3(165f, 340f);
                break;

            case "5":
                go.transform.localPosition = new Vector3(35f, 340f);
                break;

            case "6":
                go.transform.localPosition = new Vector3(-95f, 340f);
                break;
        }
        go.GetOrAddC<GameDragDrop>().AllowDrop = true;
        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
        go.GetComponent<BoxCollider>().size = new Vector3(130f, 190f, 0f);
        go.SetProp("Position", System.Convert.ToInt32(go.name));
    }

    #endregion
    #region Battle_MB_BattleSChatBoxSmall_Created

    private void OnBattleSChatBoxSmallCreate(GameObject go)
    {
        // Self chat bubbles follow the same 1 to 6 numbering as the self card boxes, with their
        // rows at y = -95 and y = -280. Type selects which corner the bubble's tail points from,
        // either BottomRight or BottomLeft.
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(20f, -95f);
                go.SetProp("Type", BattleChatBoxSmallType.BottomRight);
                break;

            case "2":
                go.transform.localPosition = new Vector3(165f, -95f);
                go.SetProp("Type", BattleChatBoxSmallType.BottomRight);
                break;

            case "3":
                go.transform.localPosition = new Vector3(40f, -95f);
                go.SetProp("Type", BattleChatBoxSmallType.BottomLeft);
                break;

            case "4":
                go.transform.localPosition = new Vector3(20f, -280f);
                go.SetProp("Type", BattleChatBoxSmallType.BottomRight);
                break;

            case "5":
                go.transform.localPosition = new Vector3(165f, -280f);
                go.SetProp("Type", BattleChatBoxSmallType.BottomRight);
                break;

            case "6":
                go.transform.localPosition = new Vector3(40f, -280f);
                go.SetProp("Type", BattleChatBoxSmallType.BottomLeft);
                break;
        }
        go.SetProp("Position", System.Convert.ToInt32(go.name));
        // Bubbles start at scale zero, which hides them until ShowChatBox is sent to them.
        go.transform.localScale = GameSetting.AnimVect_0;
    }

    #endregion
    #region Battle_MB_BattleOChatBoxSmall_Created

    private void OnBattleOChatBoxSmallCreate(GameObject go)
    {
        // Opponent bubbles use the positive rows, y = 95 and y = 280, with Top tail types,
        // matching the flipped opponent boxes.
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(40f, 95f);
                go.SetProp("Type", BattleChatBoxSmallType.TopLeft);
                break;

            case "2":
                go.transform.localPosition = new Vector3(165f, 95f);
                go.SetProp("Type", BattleChatBoxSmallType.TopRight);
                break;

            case "3":
                go.transform.localPosition = new Vector3(20f, 95f);
                go.SetProp("Type", BattleChatBoxSmallType.TopRight);
                break;

            case "4":
                go.transform.localPosition = new Vector3(40f, 280f);
                go.SetProp("Type", BattleChatBoxSmallType.TopLeft);
                break;

            case "5":
                go.transform.localPosition = new Vector3(165f, 280f);
                go.SetProp("Type", BattleChatBoxSmallType.TopRight);
                break;

            case "6":
                go.transform.localPosition = new Vector3(20f, 280f);
                go.SetProp("Type", BattleChatBoxSmallType.TopRight);
                break;
        }
        go.SetProp("Position", System.Convert.ToInt32(go.name));
        go.transform.localScale = GameSetting.AnimVect_0;
    }

    #endregion
    #region Battle_MB_BattleHUDText_Created

    private void OnBattleHUDTextCreate(GameObject go)
    {
        // Target must be set before creation, as ShowHUDText does. The text is placed 50 units
        // above the target's local position.
        Vector3 tempPos = go.GetProp<GameObject>("Target").transform.localPosition;
        go.transform.localPosition = new Vector3(tempPos.x, tempPos.y + 50f, tempPos.z);
    }

    #endregion
    #region Battle_MB_BattleEffect_Created

    private void OnBattleEffectCreate(GameObject go)
    {
        // Effects start at the Source object's local position, which every ShowEffect overload
        // passes in.
        go.transform.localPosition = go.GetProp<GameObject>("Source").transform.localPosition;
    }

    #endregion
    #region Battle_MB_BattlesBuff_Created

    private void OnBattleSBuffCreate(GameObject go)
    {
        // Buff slots "1" to "8" stack downward 28 units apart from y = -98, in front of the card
        // at z = -1. Any other name deactivates the buff, so at most eight are visible.
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(0f, -98f, -1f);
                break;

            case "2":
                go.transform.localPosition = new Vector3(0f, -126f, -1f);
                break;

            case "3":
                go.transform.localPosition = new Vector3(0f, -154f, -1f);
                break;

            case "4":
                go.transform.localPosition = new Vector3(0f, -182f, -1f);
                break;

            case "5":
                go.transform.localPosition = new Vector3(0f, -210f, -1f);
                break;

            case "6":
                go.transform.localPosition = new Vector3(0f, -238f, -1f);
                break;

            case "7":
                go.transform.localPosition = new Vector3(0f, -266f, -1f);
                break;

            case "8":
                go.transform.localPosition = new Vector3(0f, -294f, -1f);
                break;
            default:
                go.SetActive(false);
                break;
        }
    }
    
    private void OnBattleOBuffCreate(GameObject go)
    {
        // The opponent stack grows upward from y = 68, again 28 units apart. As on the self side,
        // names past "8" are hidden.
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(0f, 68f, -1f);
                break;

            case "2":
                go.transform.localPosition = new Vector3(0f, 96f, -1f);
                break;

            case "3":
                go.transform.localPosition = new Vector3(0f, 124f, -1f);
                break;

            case "4":
                go.transform.localPosition = new Vector3(0f, 152f, -1f);
                break;

            case "5":
                go.transform.localPosition = new Vector3(0f, 180f, -1f);
                break;

            case "6":
                go.transform.localPosition = new Vector3(0f, 208f, -1f);
                break;

            case "7":
                go.transform.localPosition = new Vector3(0f, 236f, -1f);
                break;

            case "8":
                go.transform.localPosition = new Vector3(0f, 264f, -1f);
                break;
            default:
                go.SetActive(false);
                break;
        }
    }

    #endregion
    #region Battle_MB_BattleSkillButton_Created

    private void OnBattleSkillButtonCreate(GameObject go)
    {
        // Four skill buttons sit 90 units apart, centred on x = 0. OnDBattleSkillListChange looks
        // them up by these same names, "1" to "4".
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(-135f, 0f, 0f);
                break;

            case "2":
                go.transform.localPosition = new Vector3(-45f, 0f, 0f);
                break;

            case "3":
                go.transform.localPosition = new Vector3(45f, 0f, 0f);
                break;

            case "4":
                go.transform.localPosition = new Vector3(135f, 0f, 0f);
                break;

        }
        go.GetComponent<GSUIClick>().MethodName = "SkillButton_Click";
    }

    #endregion
    #region Battle_MB_BattleQueue_Created

    private void OnBattleQueueCreate(GameObject go)
    {
        // Index is 1-based: Index 1 goes to _QueuePos[0]. Naming the object after its Index keeps
        // the name equal to the creation order.
        go.transform.localPosition = _QueuePos[go.GetProp<int>("Index") - 1];
        go.name = go.GetProp("Index").ToString();
    }

    #endregion
    #region Battle_MB_BattleCardLarge_Created

    private void OnBattleCardLargeCreate(GameObject go)
    {
        // The large cards start far off screen, above or below, and at scale zero. Disabling every
        // child collider keeps them from taking clicks meant for the card boxes underneath.
        switch (go.name)
        {
            case "Top":
                go.transform.localPosition = new Vector3(100f, 840f);
                break;

            case "Bottom":
                go.transform.localPosition = new Vector3(-100f, -840f);
                break;

        }
        go.transform.localScale = GameSetting.AnimVect_0;

        foreach (var boxCollider in go.GetComponentsInChildren<BoxCollider>())
        {
            boxCollider.enabled = false;
        }
    }
    #endregion
    #region Battle_MB_BattleMgt

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    private void CreateBattleMgt()
    {
        // The event handlers are attached before Init, so any event raised while Init runs already
        // reaches this screen.
        _BattleMgt = new BattleMgt(GameData.DBattle);

        _BattleMgt.Team1ActionEvent += _BattleMgt_Team1ActionEvent;
        _BattleMgt.Team1ActionResultEvent += _BattleMgt_Team1ActionResultEvent;
        _BattleMgt.Team1WarEndEvent += _BattleMgt_Team1WarEndEvent;
        _BattleMgt.Init();

        // The field badge picks one of three sprite names. The two High variants share the second
        // sprite and the two Great variants share the third; any other type leaves the sprite
        // unchanged.
        switch (GameData.DBattle.BattlefieldType)
        {
            case DBattlefieldType.Normal:
                FieldType.spriteName = FieldTypeSpriteName1;
                break;

            case DBattlefieldType.High1:
            case DBattlefieldType.High2:
                FieldType.spriteName = FieldTypeSpriteName2;
                break;

            case DBattlefieldType.Great1:
            case DBattlefieldType.Great2:
                FieldType.spriteName = FieldTypeSpriteName3;
                break;
        }
    }

    #endregion
    #region Battle_MB_DragDropSender

    private GameObject _dragDropSender;
    /// <summary>
    /// The currently chosen skill button. The setter clears Selected on the previous object before
    /// marking the new one, so at most one button shows as selected. Assigning null deselects
    /// everything, and assigning the same button again leaves it selected.
    /// </summary>
    private GameObject _DragDropSender
    {
        get
        {
            return _dragDropSender;
        }
        set
        {
            if (_dragDropSender != null)
            {
                _dragDropSender.SetProp("Selected", false);
            }
            _dragDropSender = value;
            if (_dragDropSender != null)
            {
                _dragDropSender.SetProp("Selected", true);
            }
        }
    }

    #endregion

    #region Battle_MB_Action

    /// <summary>
    /// Copies the local BattleMgt's turn data into properties. B_WA fills the same four properties
    /// for arena turns, so both paths end in OnDBattleSkillListChange, and DBattleSkillList is set
    /// last.
    /// </summary>
    private void _BattleMgt_Team1ActionEvent(object sender, ActionEventArgs e)
    {
        this.SetProp("IsSelf", e.IsSelf);
        this.SetProp("IsAuto", e.IsAuto);
        this.SetProp("ActionID", e.角色.ID);
        this.SetProp("DBattleSkillList", e.技能List);
    }

    /// <summary>
    /// Named after the DBattleSkillList property that both turn handlers set last. Skill buttons
    /// and the auto-fight toggle appear only on a manual turn of the player's own side. The acting
    /// card is zoomed on every turn, including opponent and auto turns.
    /// </summary>
    private void OnDBattleSkillListChange()
    {
        var isSelf = this.GetProp<bool>("IsSelf");
        var isAuto = this.GetProp<bool>("IsAuto");
        if (isSelf && !isAuto)
        {
            var dBattleSkillList = this.GetProp<List<DBattleSkill>>("DBattleSkillList");

            // Buttons 1 to 4 map to list entries 0 to 3. With two skills, buttons 1 and 2 get data
            // while 3 and 4 are hidden, and skills past the fourth get no button.
            for (int i = 1; i <= 4; i++)
            {
                if (i > dBattleSkillList.Count)
                {
                    _SkillButtonCreator.Get(i.ToString()).SetActive(false);
                }
                else
                {
                    _SkillButtonCreator.Get(i.ToString()).SetActive(true);
                    _SkillButtonCreator.Get(i.ToString()).SetProp("Data", dBattleSkillList[i - 1]);
                }
            }

            _SkillButtonCreator.Parent.transform.localScale = GameSetting.AnimVect_1;

            // Auto fight is offered only outside the arena.
            AutoFightContain.SetActive(!GameData.BattleForArena);
        }
        ShowCardBoxForSkill(this.GetProp<string>("ActionID"));
    }

    /// <summary>
    /// A click on the already selected button cancels the choice. Otherwise the button becomes the
    /// selection, and a skill that needs no target (TargetList null) fires at once with an empty
    /// target list. A skill with targets waits for CardBox_Click. The acting card shows the skill's
    /// ActionPoint cost either way.
    /// </summary>
    private void SkillButton_Click()
    {
        var sender = this.GetSender();
        if (_DragDropSender == sender)
        {
            ClearDragDrop();
        }
        else
        {
            _DragDropSender = sender;
            var dBattleSkill = _DragDropSender.GetProp<DBattleSkill>("Data");
            if (dBattleSkill.TargetList != null)
            {
                this.Send("UpdateCardBoxSR_BR", GSSendType.SendMessage, dBattleSkill.TargetList);
            }
            else
            {
                SkillAttack(dBattleSkill, new List<string>());
            }
            ShowCardSmallUseAP(this.GetProp<string>("ActionID"), dBattleSkill.ActionPoint);
        }
        HideTutorial();
    }

    private void ClearDragDrop()
    {
        // An empty target list turns every box's SR_BG off, which undoes the target highlighting.
        this.Send("UpdateCardBoxSR_BR", GSSendType.SendMessage, new List<DBattleSkillTarget>());
        // Only the queue container's z is reset, to -25; its x and y stay as they are.
        _QueueCreator.Parent.transform.localPosition = new Vector3(
            _QueueCreator.Parent.transform.localPosition.x, 
            _QueueCreator.Parent.transform.localPosition.y, 
            -25f);
        
        _DragDropSender = null;

        HideCardSmallUseAP(this.GetProp<string>("ActionID"));
    }

    /// <summary>
    /// SR_BG marks boxes that cannot be targeted. With a non-empty list, an empty box or a card
    /// whose ID is not among the targets gets SR_BG on, so only valid targets stay clear. A null or
    /// empty list turns SR_BG off everywhere. CardBox_Click treats a box with SR_BG off as a valid
    /// target.
    /// </summary>
    private void UpdateCardBoxSR_BR(List<DBattleSkillTarget> dBattleSkillTargetList)
    {
        var cardBoxList = _SCardBoxCreator.GetAll();
        cardBoxList.AddRange(_OCardBoxCreator.GetAll());
        foreach (var cardBox in cardBoxList)
        {
            var boxComp = cardBox.GetComponent<CardBox_MB>();
            if (dBattleSkillTargetList != null && dBattleSkillTargetList.Count > 0)
            {
                var cardSmall = cardBox.GetComponentInChildren<CardSmall_MB>();
                if (cardSmall != null)
                {
                    boxComp.SR_BG.SetActive(
                        dBattleSkillTargetList.FindAll(st => st.Role.ID == cardSmall.GetProp<string>("ID"))
                    .Count == 0
                    );
                }
                else
                {
                    boxComp.SR_BG.SetActive(true);
                }
            }
            else
            {
                boxComp.SR_BG.SetActive(false);
            }
        }
    }

    private void AutoFight_Click()
    {
        if (Tutorialing)
        {
            HideTutorial();
        }

        // Auto fight starts only after the player accepts the confirmation dialog. The tutorial
        // step is advanced both before the dialog and again inside the callback, since the dialog
        // may be answered during a later step.
        GameMsgMgt.Instance.MsgStringQuestion("您确定要转为自动战斗吗？", () =>
        {
            if (Tutorialing)
            {
                HideTutorial();
            }
            // Hands control of team 1 to BattleMgt, then hides the manual controls and clears any
            // pending skill choice.
            _BattleMgt.AutoFight(_BattleMgt.Get队伍1ID());
            _SkillButtonCreator.Parent.transform.localScale = GameSetting.AnimVect_0;
            AutoFightContain.SetActive(false);
            this.Send("ClearDragDrop");
        });
    }

    #endregion

    #endregion
    #region Battle_MB_NetEvent

    /// <summary>
    /// A finished local action yields a new team status. Storing it in the same property the arena
    /// commands use sends both paths through OnDBattleTeamStatusChange.
    /// </summary>
    private void _BattleMgt_Team1ActionResultEvent(object sender, ActionResultEventArgs e)
    {
        this.SetProp("DBattleTeamStatus", e.队伍状态);
    }

    #endregion

    /// <summary>
    /// The first flag is true while UpdateDBattleTeamStatus is animating. The second is true while
    /// the arena reset below is running; it keeps a later change waiting until that reset is done.
    /// </summary>
    private bool _IsRunningUpdateDBattleTeamStatus = false;
    private bool _IsRunningChangeDBattleTeamStatus = false;

    private IEnumerator OnDBattleTeamStatusChange()
    {
        var teamStatus = this.GetProp<DBattleTeamStatus>("DBattleTeamStatus");

        // The loop waits a frame at a time while an arena reset is in progress, then either does
        // the reset itself or starts the normal update and leaves.
        while (true)
        {
            if (!_IsRunningChangeDBattleTeamStatus)
            {
                // Arena only: when a status with HasStart arrives while an update is still
                // animating, the update is stopped and the board is rebuilt from the new status
                // instead of being animated step by step.
                if (_IsRunningUpdateDBattleTeamStatus && GameData.BattleForArena && teamStatus.HasStart)
                {
                    _IsRunningChangeDBattleTeamStatus = true;
                    this.StopCoroutine("UpdateDBattleTeamStatus");

                    // Running tweens are cancelled before each slide so they do not fight the new
                    // MoveTo. The self boxes drop to y = -600, the opponent boxes rise to 600 and
                    // the queue moves to x = -450, all within 0.25 s, before the 0.3 s wait.
                    LeanTween.cancel(_SCardBoxCreator.Parent);
                    _SCardBoxCreator.Parent.MoveTo("y", -600f, "time", 0.25f, "easetype", "easeInBack");

                    LeanTween.cancel(_OCardBoxCreator.Parent);
                    _OCardBoxCreator.Parent.MoveTo("y", 600f, "time", 0.25f, "easetype", "easeInBack");

                    LeanTween.cancel(_QueueCreator.Parent);
                    _QueueCreator.Parent.MoveTo("x", -450f, "time", 0.25f, "easetype", "easeInBack");
                    
                    yield return new WaitForSeconds(0.3f);

                    ActionSkillContain.transform.localScale = GameSetting.AnimVect_0;

                    // All skill zooms and target marks are cleared while the board is off screen,
                    // so no highlight from the aborted animation survives the rebuild.
                    foreach (var self in teamStatus.SelfList)
                    {
                        HideCardBoxForSkillTarget(self.ID);
                    }
                    foreach (var self in teamStatus.SelfList)
                    {
                        HideCardBoxForSkill(self.ID);
                    }
                    foreach (var opponent in teamStatus.OpponentList)
                    {
                        HideCardBoxForSkillTarget(opponent.ID);
                    }
                    foreach (var opponent in teamStatus.OpponentList)
                    {
                        HideCardBoxForSkill(opponent.ID);
                    }

                    UpdateCardSmall(teamStatus.SelfList);
                    UpdateCardSmall(teamStatus.OpponentList);
                    // The queue is created only if it has no entries yet; otherwise the existing
                    // entries are repositioned.
                    if (teamStatus.ActionQueue.Count > 0
                        && _QueueCreator.GetAll().Count == 0)
                    {
                        CreateQueue(teamStatus.ActionQueue);
                    }
                    else
                    {
                        UpdateQueue(teamStatus.ActionQueue);
                    }
                    UpdateInfo(teamStatus);

                    // Slides everything back: the boxes to y = 0 and the queue to x = -240. After
                    // 0.3 s, readiness is posted, the start-state poll begins and both flags are
                    // released.
                    _SCardBoxCreator.Parent.MoveTo("y", 0f, "time", 0.25f, "easetype", "easeOutBack");

                    _OCardBoxCreator.Parent.MoveTo("y", 0f, "time", 0.25f, "easetype", "easeOutBack");

                    _QueueCreator.Parent.MoveTo("x", -240f, "time", 0.25f, "easetype", "easeOutBack");

                    yield return new WaitForSeconds(0.3f);

                    SendReady();
                    SendGetStartState();
                    _IsRunningUpdateDBattleTeamStatus = false;
                    _IsRunningChangeDBattleTeamStatus = false;
                    yield break;
                }

                #region 动态调用 UpdateDBattleTeamStatus
                else
                {
                    // The normal path: the update runs as its own coroutine, and this loop ends
                    // without waiting for it.
                    StartCoroutine("UpdateDBattleTeamStatus");
                    break;
                }
                #endregion
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 显示队伍状态：首个状态布置卡牌、队列与信息；之后的状态不带行动，因此各卡牌自上次显示以来的变化
    /// 即为行动（行动角色造成的兵力损失或治疗）。之后战斗继续。
    /// </summary>
    private IEnumerator UpdateDBattleTeamStatus()
    {
        // Set first so that an arena HasStart status arriving mid-animation is detected by
        // OnDBattleTeamStatusChange.
        _IsRunningUpdateDBattleTeamStatus = true;
        var teamStatus = this.GetProp<DBattleTeamStatus>("DBattleTeamStatus");
        var roleList = new List<DBattleRole>(teamStatus.SelfList);
        roleList.AddRange(teamStatus.OpponentList);

        // No small cards means this is the first status. Cards must exist before CreateQueue,
        // which copies each queue entry's fields from its card.
        if (_CardSmallCreator.GetAll().Count == 0)
        {
            CreateCardSmall(teamStatus.SelfList, true);
            CreateCardSmall(teamStatus.OpponentList, false);
            CreateQueue(teamStatus.ActionQueue);
            CreateInfo(teamStatus);

            // The start banner shows for one second. The tutorial is then keyed by the current
            // round number.
            BattleStartContain.transform.localScale = GameSetting.AnimVect_1;
            yield return new WaitForSeconds(1f);
            BattleStartContain.transform.localScale = GameSetting.AnimVect_0;

            ShowTutorial(teamStatus.CurrentRound.ToString(), string.Empty);
        }
        else
        {
            // Finds the acting role by the ActionID stored for the current turn. If no role
            // matches, the skill label is left blank.
            var actor = roleList.Find(r => r.ID == this.GetProp<string>("ActionID"));
            ActionSkill.text = actor != null ? actor.Name : string.Empty;
            ActionSkillContain.transform.localScale = GameSetting.AnimVect_1;

            foreach (var role in roleList)
            {
                // The card still holds the previous Data here, because UpdateCardSmall runs only
                // after this loop. For example, a previous Amount of 120 and a new one of 90 shows
                // "-30" in red, while an unchanged 90 gives a green 0, which ShowGreenHUDText
                // skips.
                var preRole = FindCardSmallByID(role.ID).GetProp<DBattleRole>("Data");
                if (role.Amount < preRole.Amount)
                {
                    ShowRedHUDText(FindCardBoxByID(role.ID), preRole.Amount - role.Amount);
                }
                else
                {
                    ShowGreenHUDText(FindCardBoxByID(role.ID), role.Amount - preRole.Amount);
                }
                // Every role whose Amount changed, other than the actor, gets the target mark. The
                // reference comparison works because actor was taken from this same roleList.
                if (role.Amount != preRole.Amount && role != actor)
                {
                    ShowCardBoxForSkillTarget(role.ID);
                }
            }
            UpdateCardSmall(teamStatus.SelfList);
            UpdateCardSmall(teamStatus.OpponentList);
            UpdateQueue(teamStatus.ActionQueue);
            UpdateInfo(teamStatus);

            // The skill label and target marks stay up for 0.75 s, then are cleared before the
            // battle moves on.
            yield return new WaitForSeconds(0.75f);

            ActionSkillContain.transform.localScale = GameSetting.AnimVect_0;
            if (actor != null)
            {
                HideCardBoxForSkill(actor.ID);
            }
            roleList.ForEach(r => HideCardBoxForSkillTarget(r.ID));
        }

        _IsRunningUpdateDBattleTeamStatus = false;
        // Readiness goes to the server in the arena and straight to BattleMgt for team 1
        // otherwise. In both cases, this is what moves the battle to its next step.
        if (GameData.BattleForArena)
        {
            SendReady();
        }
        else
        {
            _BattleMgt.Ready(_BattleMgt.Get队伍1ID());
        }
    }

    private void CreateInfo(DBattleTeamStatus teamStatus)
    {
        SelfName.text = FormatPlayerName(teamStatus.Name);
        OppName.text = FormatPlayerName(teamStatus.OpponentName);

        // MaxRound is stored before Round because the Round display reads MaxRound.
        this.SetProp("MaxRound", teamStatus.MaxRound);
        this.SetProp("Round", teamStatus.CurrentRound);
        this.SetProp("Amend", teamStatus.BattlefieldAmend);
        this.SetProp("Score", teamStatus.Score);
    }

    private void UpdateInfo(DBattleTeamStatus teamStatus)
    {
        this.SetProp("Round", teamStatus.CurrentRound);
        this.SetProp("Score", teamStatus.Score);
        this.SetProp("Amend", teamStatus.BattlefieldAmend);
    }
    
    /// <summary>
    /// Maps a score of -1000..1000 onto slider values 0..1: a score of 0 gives 0.5 and a score of
    /// 500 gives 0.75. The bar bounces from its current value to the new one over 0.5 s.
    /// </summary>
    private void OnScoreChange()
    {
        var score = this.GetProp<int>("Score");
        this.ValueTo("from", Score.sliderValue, "to", (score + 1000f) / 2000f, "time", 0.5f, "easetype", "easeOutBounce", "onupdate", "ScoreIntegerAnimateUpdate");
    }


    /// <summary>
    /// Clamps the animated value near the ends: anything above 0.9825 is held at 0.9825, and
    /// anything below 0.0175 is replaced by a fixed low value.
    /// </summary>
    private void ScoreIntegerAnimateUpdate(float value)
    {
        if(value > 0.9825f)
        {
            Score.sliderValue = 0.9825f;
        }
        else if (value < 0.0175f)
        {
            Score.sliderValue = 0.01725f;
        }
        else
        {
            Score.sliderValue = value;
        }
    }

    private void OnRoundChange()
    {
        // Shows rounds left as MaxRound minus (Round - 1). With Round 3 of 10 the label shows 8.
        // Once Round exceeds MaxRound the count reaches 0 or less and the battle-over text is
        // shown instead.
        var round = this.GetProp<int>("Round") - 1;
        var maxRound = this.GetProp<int>("MaxRound");
        Round.text = maxRound - round > 0 ? string.Format("剩余{0}{1}{0}回合", System.Environment.NewLine, maxRound - round) : string.Format("战斗{0}结束", System.Environment.NewLine);
    }

    /// <summary>
    /// One signed amend drives both labels: a positive value is shown on the self side, and a
    /// negative value is shown on the opponent side as its absolute value. For example, -15 gives
    /// the opponent "防御+15%". Zero clears both labels.
    /// </summary>
    private void OnAmendChange()
    {
        var amend = this.GetProp<int>("Amend");
        if (amend > 0)
        {
            SelfAmend.text = string.Format("防御+{0}%", amend);
        }
        else
        {
            SelfAmend.text = string.Empty;
        }

        if (amend < 0)
        {
            OppAmend.text = string.Format("防御+{0}%", Mathf.Abs(amend));
        }
        else
        {
            OppAmend.text = string.Empty;
        }
    }

    /// <summary>
    /// Animates a single queue entry's move. New positions are first written to TempIndex, and
    /// FindBattleQueueByIndex keeps searching the old Index values until the commit loop at the end
    /// copies every non-zero TempIndex into Index. Keep is a no-op.
    /// </summary>
    private void ChangeQueue(GameObject battleQueue, DBPosState posState, int nextPos)
    {
        if (posState == DBPosState.Keep)
        {
            return;
        }
        int maxIndex = 0;
        var index = battleQueue.GetProp<int>("Index");
        switch (posState)
        {
            // Inserts the entry at nextPos. Every entry from nextPos to the highest Index slides
            // down one slot; with nextPos 2 and a highest Index of 5, entries 2..5 move to slots
            // 2..5 and become 3..6. The inserted entry then drops into slot nextPos-1 and grows
            // after a 0.25 s delay.
            case DBPosState.Increase:
                _QueueCreator.GetAll().ForEach(q =>
                {
                    if (q.GetProp<int>("Index") > maxIndex)
                    {
                        maxIndex = q.GetProp<int>("Index");
                    }
                });
                for (int i = nextPos; i <= maxIndex; i++)
                {
                    GameObject queue = FindBattleQueueByIndex(i);
                    queue.MoveTo("y", _QueuePos[i].y, "time", 0.2f);
                    queue.SetProp("TempIndex", i + 1);                    
                }
                battleQueue.MoveTo("y", _QueuePos[nextPos - 1].y, "time", 0.2f);
                battleQueue.ScaleTo("scale", GameSetting.AnimVect_1, "time", 0.2f, "delay", 0.25f);
                battleQueue.SetProp("TempIndex", nextPos);
                break;
            // Removes the entry. It shrinks and its TempIndex is set to -1, so its Index ends at
            // -1. Every later entry moves up one slot after 0.25 s, so entries 4 and 5 become 3
            // and 4 when entry 3 is removed.
            case DBPosState.Unused:
                battleQueue.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.2f);
                battleQueue.SetProp("TempIndex", -1);
                _QueueCreator.GetAll().ForEach(q =>
                {
                    if (q.GetProp<int>("Index") > maxIndex)
                    {
                        maxIndex = q.GetProp<int>("Index");
                    }
                });
                for (int i = battleQueue.GetProp<int>("Index") + 1; i <= maxIndex; i++)
                {
                    if (i - 2 < 0)
                    {
                        continue;
                    }
                    GameObject queue = FindBattleQueueByIndex(i);
                    queue.MoveTo("y", _QueuePos[i - 2].y, "time", 0.2f, "delay", 0.25f);
                    queue.SetProp("TempIndex", i - 1);
                }
                break;
            // Moves the entry from index to nextPos. It steps out to x = 150, moves to the new
            // slot after 0.25 s, and comes back to x = 0 after 0.5 s.
            case DBPosState.Change:
                Vector3 targetPos = _QueuePos[nextPos - 1];
                battleQueue.MoveTo("x", 150f, "time", 0.2f);
                battleQueue.MoveTo("y", targetPos.y, "time", 0.2f, "delay", 0.25f);
                battleQueue.SetProp("TempIndex", nextPos);
                // Moving down from 2 to 4 shifts entries 3 and 4 up to 2 and 3. Moving up from 4
                // to 2 shifts entries 2 and 3 down to 3 and 4.
                if (nextPos > index)
                {
                    for (int i = index + 1; i <= nextPos; i++)
                    {
                        if (i - 2 < 0)
                        {
                            continue;
                        }
                        GameObject queue = FindBattleQueueByIndex(i);
                        queue.MoveTo("y", _QueuePos[i - 2].y, "time", 0.2f, "delay", 0.25f);
                        queue.SetProp("TempIndex", i - 1);
                    }
                }
                else if (nextPos < index)
                {
                    for (int i = nextPos; i < index; i++)
                    {
                        GameObject queue = FindBattleQueueByIndex(i);
                        queue.MoveTo("y", _QueuePos[i].y, "time", 0.2f, "delay", 0.25f);
                        queue.SetProp("TempIndex", i + 1);
                    }
                }
                battleQueue.MoveTo("x", 0f, "time", 0.2f, "delay", 0.5f);
                break;
        }
        foreach(var queue in _QueueCreator.GetAll())
        {
            if (queue.GetProp<int>("TempIndex") != 0)
            {
                queue.SetProp("Index", queue.GetProp<int>("TempIndex"));
                queue.SetProp("TempIndex",0);
            }
        }
    }

    private void CreateQueue(List<string> queueList)
    {
        // Rebuilds the queue from scratch in list order with 1-based Index. IsSelf, Name, ID and
        // Sequence are copied from each ID's small card, so the cards must already exist.
        _QueueCreator.RemoveAll();
        for (int i = 0; i < queueList.Count; i++)
        {
            var id = queueList[i];
            var cardSmall = FindCardSmallByID(id);
            _QueueCreator.Add(
                "IsSelf", cardSmall.GetProp<bool>("IsSelf"),
                "Name", cardSmall.GetProp<string>("Name"),
                "Index", i + 1,
                "ID", cardSmall.GetProp<string>("ID"),
                "Sequence", cardSmall.GetProp("Sequence")
            );
        }
    }

    /// <summary>
    /// Places each listed ID at slot i with Index i+1 and marks it Handled. Entries not in the list
    /// shrink to scale zero with Index 0. For example, list [b, a] with entries a, b, c puts b
    /// first and a second, and hides c.
    /// </summary>
    private void UpdateQueue(List<string> queueList)
    {
        for (int i = 0; i < queueList.Count; i++)
        {
            var id = queueList[i];
            var battleQueue = FindBattleQueueByID(id);
            battleQueue.transform.localPosition = _QueuePos[i];
            battleQueue.transform.localScale = GameSetting.AnimVect_1;
            battleQueue.SetProp("Index", i + 1);
            battleQueue.SetProp("Handled", true);
        }
        foreach (var battleQueue in _QueueCreator.GetAll().FindAll(q => !q.GetProp<bool>("Handled")))
        {
            battleQueue.transform.localScale = GameSetting.AnimVect_0;
            battleQueue.SetProp("Index", 0);
        }
        // Clears Handled for the next call and refreshes each entry's Sequence from its card.
        foreach (var battleQueue in _QueueCreator.GetAll())
        {
            battleQueue.SetProp("Handled", false);
            var cardSmall = FindCardSmallByID(battleQueue.GetProp<string>("ID"));
            battleQueue.SetProp("Sequence", cardSmall.GetProp("Sequence"));
        }
    }

    /// <summary>
    /// Converts the transform's position to world and back to viewport coordinates, and keeps only
    /// x and y.
    /// </summary>
    private Vector3 GetTargetPos(Transform transform)
    {
        Vector3 tempPos = Camera.main.WorldToViewportPoint(Camera.main.ViewportToWorldPoint(transform.position));
        return new Vector3(tempPos.x, tempPos.y);
    }

    /// <summary>
    /// Each of these four helpers looks up the box holding the card with this ID. Zoom is driven by
    /// messages to the box, while target marking toggles the box's SR_BR_2 object.
    /// </summary>
    private void ShowCardBoxForSkill(string id)
    {
        FindCardBoxByID(id).Send("ZoomIn", GSSendType.SendMessage);
    }
    private void HideCardBoxForSkill(string id)
    {
        FindCardBoxByID(id).Send("ZoomOut", GSSendType.SendMessage);
    }
    private void ShowCardBoxForSkillTarget(string id)
    {
        FindCardBoxByID(id).GetComponent<CardBox_MB>().SR_BR_2.SetActive(true);
    }
    private void HideCardBoxForSkillTarget(string id)
    {
        FindCardBoxByID(id).GetComponent<CardBox_MB>().SR_BR_2.SetActive(false);
    }

    /// <summary>
    /// Places one small card per role into the box whose Position matches the role's front/behind
    /// and left/middle/right slot. The same position number is used to tag the matching chat bubble
    /// with the role ID.
    /// </summary>
    private void CreateCardSmall(List<DBattleRole> roleList, bool isSelf)
    {
        GamePRFCreator cardBoxCreator = isSelf ? _SCardBoxCreator : _OCardBoxCreator;
        GamePRFCreator chatBoxCreator = isSelf ? _SChatBoxSmallCreator : _OChatBoxSmallCreator;
        for (int i = 0; i < roleList.Count; i++)
        {
            DBattleRole role = roleList[i];
            int position = GameDataHelper.LMRFBToPosition(role.FrontBehind, role.LeftMiddleRight);
            var cardBox = cardBoxCreator.GetAll().Find(cb => cb.GetProp<int>("Position") == position);
            // The creator's Parent is switched to this box's card container before Add, so the new
            // card is created inside that box.
            _CardSmallCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
            _CardSmallCreator.Add(
                    "Data", role,
                    "ID", role.ID,
                    "IsSelf", isSelf,
                    "Name", role.Name,
                    "CardBox", cardBox,
                    "Sequence", role.Sequence
                );
            var chatBox = chatBoxCreator.Get(position.ToString());
            chatBox.SetProp("ID", role.ID);
        }
    }

    /// <summary>
    /// Replaces each card's Data and Sequence. Data is what the next update compares against to
    /// find Amount changes.
    /// </summary>
    private void UpdateCardSmall(List<DBattleRole> roleList)
    {
        foreach (var role in roleList)
        {
            var cardSmall = FindCardSmallByID(role.ID);
            cardSmall.SetProp("Data", role);
            cardSmall.SetProp("Sequence", role.Sequence);
        }
    }

    /// <summary>
    /// UseAPState carries the AP cost to display on the acting card; 0 clears it.
    /// </summary>
    private void ShowCardSmallUseAP(string id, int ap)
    {
        FindCardSmallByID(id).SetProp("UseAPState", ap);
    }
    private void HideCardSmallUseAP(string id)
    {
        FindCardSmallByID(id).SetProp("UseAPState", 0);
    }

    private void ShowChatBoxSmall(GameObject chatBoxSmall,string dialogText,GameObject cardSmall)
    {
        bool isPlayer = !cardSmall.GetProp<DBattleRole>("Data").IsNPC;
        chatBoxSmall.Send("ShowChatBox", GSSendType.SendMessage, dialogText);
    }
    private void HideChatBoxSmall(GameObject chatBoxSmall)
    {
        chatBoxSmall.Send("HideChatBox", GSSendType.SendMessage);
    }

    /// <summary>
    /// A zero change shows nothing. Otherwise the text gets a sign and color: "-30" in red here,
    /// "+30" in green in ShowGreenHUDText.
    /// </summary>
    private void ShowRedHUDText(GameObject go, int value)
    {
        if (value == 0)
        {
            return;
        }
        ShowHUDText(go, string.Format("-{0}", value), Color.red);
    }

    private void ShowGreenHUDText(GameObject go, int value)
    {
        if (value == 0)
        {
            return;
        }
        ShowHUDText(go, string.Format("+{0}", value), Color.green);
    }

    private void ShowWhiteHUDText(GameObject go, string value)
    {
        ShowHUDText(go, value, Color.white);
    }
    
    /// <summary>
    /// Every HUD text is a new creator item. Its placement above Target happens in
    /// OnBattleHUDTextCreate.
    /// </summary>
    private void ShowHUDText(GameObject go, string value, Color color)
    {
        _HUDTextCreator.Add(
             "Target", go,
             "Text", value,
             "Color", color
        );
    }

    /// <summary>
    /// Dialog is never shown in the arena. Elsewhere it needs the user's Dialog setting on and a
    /// non-zero value.
    /// </summary>
    private bool CanShowDialog(int value)
    {
        if (GameData.BattleForArena)
        {
            return false;
        }
        return GameSetting.UserSetting.Dialog && value != 0;
    }

    /// <summary>
    /// Local battles show the item sprite from settings, when one is found, with "+ qty". The arena
    /// shows a fixed sprite with "+ 2" for VIP players and "+ 1" otherwise.
    /// </summary>
    private void UpdateSpecialDialog(GameObject cardSmall, string imageID, int qty)
    {
        if (GameData.BattleForLevel || GameData.BattleForChallenge || GameData.BattleForBoss || GameData.BattleForExplore) 
        {
            var item = GameSetting.GetItemSetting(imageID);
            if (item != null)
            {
                ProverbItem.spriteName = item.ItemSpriteName;
            }
            ProverbText.text = string.Format("+ {0}", qty);
        }
        else if (GameData.BattleForArena)
        {
            ProverbItem.spriteName = ProverbSpriteName2;
            ProverbText.text = GameData.DPlayer.IsVIP ? "+ 2" : "+ 1";
        }
        
        // The panel restarts at y = -245 at full opacity and rises to 245 over 1.5 s. The 0.25 s
        // fade begins at 1.25 s, so it ends just as the rise ends.
        ProverbContain.transform.localPosition = new Vector3(ProverbContain.transform.localPosition.x, -245f, ProverbContain.transform.localPosition.z);
        ProverbContain.GetComponent<UIPanel>().alpha = 1f;
        ProverbContain.MoveTo("y", 245f, "time", 1.5f);
        this.ValueTo("from", 1f, "to", 0f, "onupdate", "ChangingSpecialDialogRewardContain", "time", 0.25f, "delay", 1.25f);
    }

    private void ChangingSpecialDialogRewardContain(float value)
    {
        ProverbContain.GetComponent<UIPanel>().alpha = value;
    }

    /// <summary>
    /// Adds one buff widget per string on the chosen side. Slot placement and the eight-slot limit
    /// come from the buff create handlers.
    /// </summary>
    private void CreateBuff(List<string> buffList, bool isSelf)
    {
        GamePRFCreator buffCreator = isSelf ? _SBuffCreator : _OBuffCreator;
        foreach (var buff in buffList)
        {
            buffCreator.Add("Text", buff);
        }
    }

    /// <summary>
    /// The overloads fill in a null target and key, and a framerate of 20 when none is given.
    /// </summary>
    private void ShowEffect(GameObject go, string key1)
    {
        ShowEffect(go, key1, null, null);
    }

    private void ShowEffect(GameObject go, string key1, int framerate)
    {
        ShowEffect(go, key1, null, null, framerate);
    }

    private void ShowEffect(GameObject go, string key1, GameObject target, string key2)
    {
        ShowEffect(go, key1, target, key2, 20);
    }

    private void ShowEffect(GameObject go, string key1, GameObject target, string key2, int framerate)
    {
        _EffectCreator.Add(
            "Source", go,
            "Key1", key1,
            "Target", target,
            "Key2", key2,
            "Framerate", framerate
       );
    }

    private void PlaySound(string key)
    {
        GameAudio.Instance.PlaySound(key);
    }

    /// <summary>
    /// Clears the skill buttons and records the win flag before posting the result. The L_BR, C_BR,
    /// BS_BR and E_BR handlers read this flag when the server replies. Explore posts only the bool;
    /// the arena posts nothing here and ends through A_BR.
    /// </summary>
    private void _BattleMgt_Team1WarEndEvent(object sender, WarEndEventArgs e)
    {
        _SkillButtonCreator.RemoveAll();

        GameData.DPCBattleResult = new DPCBattleResult()
        {
            IsWin = e.Data战斗结果.Result == DBattleCoreResult.Win
        };
        if (GameData.BattleForChallenge)
        {
            GameService.Instance.PostGame("C_BR", GameData.DPCBattleResult);
        }
        else if (GameData.BattleForLevel)
        {
            GameService.Instance.PostGame("L_BR", GameData.DPCBattleResult);
        }
        else if (GameData.BattleForBoss)
        {
            GameService.Instance.PostGame("BS_BR", GameData.DPCBattleResult);
        }
        else if (GameData.BattleForExplore)
        {
            GameService.Instance.PostGame("E_BR", GameData.DPCBattleResult.IsWin);
        }
    }

    /// <summary>
    /// With a skill chosen, a click on a box whose SR_BG is off (a valid target) finds that card's
    /// target entry and attacks with the IDs of its ChainRoleList. A click on an invalid box is
    /// ignored. With no skill chosen, the click opens the card's detail popup. Empty boxes and
    /// cards without Data do nothing.
    /// </summary>
    private void CardBox_Click()
    {
        var sender = this.GetSender();
        HideTutorial();
        var cardBox = sender.GetComponent<CardBox_MB>();
        var cardSmall = cardBox.GetComponentInChildren<CardSmall_MB>();
        if(cardSmall == null)
        {
            return;
        }
        var data = cardSmall.GetProp("Data");
        if(data == null)
        {
            return;
        }
        if (_DragDropSender != null)
        {
            if (!cardBox.SR_BG.activeSelf)
            {
                DBattleSkill dBattleSkill = _DragDropSender.GetProp<DBattleSkill>("Data");
                DBattleSkillTarget dbsTarget = dBattleSkill.TargetList.Find(st => st.Role.ID == cardBox.GetComponentInChildren<CardSmall_MB>().GetProp<string>("ID"));
                var targetList = new List<string>();
                foreach (var r in dbsTarget.ChainRoleList)
                {
                    targetList.Add(r.ID);
                }
                SkillAttack(dBattleSkill, targetList);
            }
        }
        else
        {
            ShowCardDetailRO(cardSmall.transform, data);
        }
    }

    /// <summary>
    /// Local battles act through BattleMgt, and the arena posts B_AT with the same role, skill and
    /// targets. In both cases the skill buttons and auto toggle are then hidden, and the selection
    /// is cleared.
    /// </summary>
    private void SkillAttack(DBattleSkill dBattleSkill, List<string> targetList)
    {
        if (GameData.BattleForLevel || GameData.BattleForChallenge || GameData.BattleForBoss || GameData.BattleForExplore)
        {
            _BattleMgt.Action(this.GetProp<string>("ActionID"), dBattleSkill.Name, targetList, false);
        }
        else if (GameData.BattleForArena)
        {
            GameService.Instance.PostGame("B_AT", new DBattleAction()
            {
                RoleID = this.GetProp<string>("ActionID"),
                Skill = dBattleSkill.Name,
                TargetIDList = targetList
            });
        }
        _SkillButtonCreator.Parent.transform.localScale = GameSetting.AnimVect_0;
        AutoFightContain.SetActive(false);
        this.Send("ClearDragDrop");
    }

    private void ShowCardDetailRO(Transform transform, object data)
    {
        // A role with equipment gets the battle detail popup along with its item data. Any other
        // data gets the plain card detail popup.
        if (data is DBattleRole && !string.IsNullOrEmpty((data as DBattleRole).Equipment))
        {
            this.GetCrtr("BattleRoleDetailRO").Add(
                "TargetTransform", transform,
                "CardData", data,
                "ItemData", ZGC.Business.Core.Helper.BaseDataHelper.GetItem((data as DBattleRole).Equipment)
            );
        }
        else
        {
            this.GetCrtr("CardDetailRO").Add(
                "TargetTransform", transform,
                "Data", data
            );
        }
    }

    /// <summary>
    /// Closes whichever detail popups are open, so the tutorial shown after it is not covered.
    /// </summary>
    private void HideCardDetailRO()
    {
        var cardDetailRO = this.GetCrtr("CardDetailRO").Get();
        if (cardDetailRO != null)
        {
            cardDetailRO.Send("Close_Click");
        }
        var battleRoleDetailRO = this.GetCrtr("BattleRoleDetailRO").Get();
        if (battleRoleDetailRO != null)
        {
            battleRoleDetailRO.Send("Close_Click");
        }
    }

    #region BattleForArena

    /// <summary>
    /// Posts B_R and retries it. A 3-unit watch is polled every 0.3 s, and on timeout the polling
    /// is cancelled before SendReady starts it again, so only one repeating call exists. The B_R
    /// command from the server stops the retries.
    /// </summary>
    private void SendReady()
    {
        GameService.Instance.PostGame("B_R");
        _ReadyWatch = new ZGC.Business.Core.Helper.TimeWatch(3);
        InvokeRepeating("UpdateReadyTime", 0f, 0.3f);
    }

    private TimeWatch _ReadyWatch;
    private void UpdateReadyTime()
    {
        if (_ReadyWatch.IsTimeOut())
        {
            ClearReadyTime();
            SendReady();
        }
    }

    private void ClearReadyTime()
    {
        CancelInvoke("UpdateReadyTime");
    }

    private void SendHeart()
    {
        GameService.Instance.PostGame("B_H");
    }

    private void ClearHeart()
    {
        CancelInvoke("SendHeart");
    }

    private TimeWatch _TimeWatch;
    /// <summary>
    /// Shows the remaining time as minutes and zero-padded seconds: 65 remaining reads "1 : 05". On
    /// timeout, any pending skill choice is cleared and the display stops.
    /// </summary>
    private void UpdateTime()
    {
        var ts = new System.TimeSpan(0, 0, _TimeWatch.RemainSecond);
        Time.text = string.Format("{0} : {1}", ts.Minutes, ts.Seconds < 10 ? "0" + ts.Seconds.ToString() : ts.Seconds.ToString());
        if (_TimeWatch.IsTimeOut())
        {
            this.Send("ClearDragDrop");
            ClearTime();
        }
    }

    private void ClearTime()
    {
        CancelInvoke("UpdateTime");
        Time.text = string.Empty;
    }

    /// <summary>
    /// Starts polling B_GSS once a second. The flag is never reset in this class, so later calls
    /// return at once and only one poll runs.
    /// </summary>
    private void SendGetStartState()
    {
        if (_GetStartState)
        {
            return;
        }
        _GetStartState = true;
        InvokeRepeating("UpdateGetStartState", 0f, 1f);
    }

    private bool _GetStartState = false;
    private void UpdateGetStartState()
    {
        GameService.Instance.PostGame("B_GSS");
    }

    #endregion

    #region ReceiveMessage

    /// <summary>
    /// Each local result handler acts only in its own battle mode. A successful server reply leads
    /// to the win or lose view, chosen by the IsWin flag stored at war end, and a failure shows the
    /// server's reason. L_BR, C_BR and E_BR wait one frame first; BS_BR does not.
    /// </summary>
    private IEnumerator L_BR(SocketCommand command)
    {
        if (GameData.BattleForLevel)
        {
            yield return new WaitForEndOfFrame();
            GameData.DLevelPlayResult = ZGCJSONConverter.Instance.ConvertTo<DLevelPlayResult>(command.Data);
            if (GameData.DLevelPlayResult.IsSuccess)
            {
                if (GameData.DPCBattleResult.IsWin)
                {
                    this.Send("GoToView", GSSendType.CallFunc, "BattleWinView");
                }
                else
                {
                    this.Send("GoToView", GSSendType.CallFunc, "BattleLoseView");
                }
            }
            else
            {
                GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DLevelPlayResult.FailReason));
            }
        }
    }

    private IEnumerator C_BR(SocketCommand command)
    {
        if (GameData.BattleForChallenge)
        {
            yield return new WaitForEndOfFrame();
            GameData.DChallengeBattleResult = ZGCJSONConverter.Instance.ConvertTo<DChallengeBattleResult>(command.Data);
            if (GameData.DChallengeBattleResult.IsSuccess)
            {
                if (GameData.DPCBattleResult.IsWin)
                {
                    this.Send("GoToView", GSSendType.CallFunc, "BattleWinView");
                }
                else
                {
                    this.Send("GoToView", GSSendType.CallFunc, "BattleLoseView");
                }
            }
            else
            {
                GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DChallengeBattleResult.FailReason));
            }
        }
    }

    private void BS_BR(SocketCommand command)
    {
        if (!GameData.BattleForBoss) return;

        GameData.DBossPlayResult = ZGCJSONConverter.Instance.ConvertTo<DBossPlayResult>(command.Data);
        if (GameData.DBossPlayResult.IsSuccess)
        {
            if (GameData.DPCBattleResult.IsWin)
            {
                this.Send("GoToView", GSSendType.CallFunc, "BattleWinView");
            }
            else
            {
                this.Send("GoToView", GSSendType.CallFunc, "BattleLoseView");
            }
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DBossPlayResult.FailReason));
        }
    }

    private IEnumerator E_BR(SocketCommand command)
    {
        if (GameData.BattleForExplore)
        {
            yield return new WaitForEndOfFrame();
            GameData.DExploreBattleResult = ZGCJSONConverter.Instance.ConvertTo<DExploreBattleResult>(command.Data);
            if (GameData.DExploreBattleResult.IsSuccess)
            {
                if (GameData.DPCBattleResult.IsWin)
                {
                    this.Send("GoToView", GSSendType.CallFunc, "BattleWinView");
                }
                else
                {
                    this.Send("GoToView", GSSendType.CallFunc, "BattleLoseView");
                }
            }
            else
            {
                GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DExploreBattleResult.FailReason));
            }
        }
    }

    #region Battle_MB_BattleForArena

    /// <summary>
    /// Unlike the local modes, the arena picks win or lose from the server's own Result.
    /// </summary>
    private void A_BR(SocketCommand command)
    {
        if (!GameData.BattleForArena)
        {
            return;
        }
        GameData.DArenaBattleResult = ZGCJSONConverter.Instance.ConvertTo<DArenaBattleResult>(command.Data);
        if (GameData.DArenaBattleResult.Result == DBattleCoreResult.Win)
        {
            this.Send("GoToView", GSSendType.CallFunc, "BattleWinView");
        }
        else
        {
            this.Send("GoToView", GSSendType.CallFunc, "BattleLoseView");
        }
    }

    private void B_WA(SocketCommand command)
    {
        if (!GameData.BattleForArena)
        {
            return;
        }
        // Fills the same turn properties as _BattleMgt_Team1ActionEvent. A manual turn also starts
        // a countdown from the server's Seconds, updated every 0.3 s.
        DBattleWaitAction dBattleWaitAction = ZGCJSONConverter.Instance.ConvertTo<DBattleWaitAction>(command.Data);
        this.SetProp("IsSelf", dBattleWaitAction.IsSelf);
        this.SetProp("IsAuto", dBattleWaitAction.IsAuto);
        this.SetProp("ActionID", dBattleWaitAction.RoleID);
        this.SetProp("DBattleSkillList", dBattleWaitAction.SkillList);
        if (!dBattleWaitAction.IsAuto)
        {
            _TimeWatch = new ZGC.Business.Core.Helper.TimeWatch(dBattleWaitAction.Seconds);
            InvokeRepeating("UpdateTime", 0f, 0.3f);
        }
    }

    /// <summary>
    /// A new arena status stops the turn countdown, is stored in GameData, and is pushed into the
    /// property that drives the update animation.
    /// </summary>
    private void B_GTS(SocketCommand command)
    {
        if (!GameData.BattleForArena)
        {
            return;
        }
        ClearTime();
        GameData.DBattleTeamStatus = ZGCJSONConverter.Instance.ConvertTo<DBattleTeamStatus>(command.Data);
        this.SetProp("DBattleTeamStatus", GameData.DBattleTeamStatus);
    }

    private void B_AT(SocketCommand command)
    {
        if (!GameData.BattleForArena)
        {
            return;
        }
        ClearTime();
    }

    private void B_R(SocketCommand command)
    {
        if (!GameData.BattleForArena)
        {
            return;
        }
        ClearReadyTime();
    }

    private void B_GSS(SocketCommand command)
    {
        if (!GameData.BattleForArena)
        {
            return;
        }
        // A Data of the literal "null" means no start state yet, so polling goes on. Any other
        // value stops the poll and is handled like B_GTS.
        if (command.Data != "null")
        {
            CancelInvoke("UpdateGetStartState");
            ClearTime();
            GameData.DBattleTeamStatus = ZGCJSONConverter.Instance.ConvertTo<DBattleTeamStatus>(command.Data);
            this.SetProp("DBattleTeamStatus", GameData.DBattleTeamStatus);
        }
    }

    #endregion

    private void BS_I(SocketCommand command)
    {
        GameData.NeedShowBossInfo = true;
    }

    #endregion

    #region UTILITY

    /// <summary>
    /// Puts each character on its own line for a vertical name label: "Ann" becomes "A", "n", "n"
    /// joined by newlines, with no trailing newline. An empty name gives an empty string.
    /// </summary>
    private string FormatPlayerName(string name)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < name.Length; i++)
        {
            if (i == name.Length - 1)
            {
                sb.Append(name[i]);
            }
            else
            {
                sb.AppendLine(name[i].ToString());
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// The lookups below return null when nothing matches. The box search checks self boxes before
    /// opponent boxes, and a box counts only if it holds a small card with this ID.
    /// </summary>
    private GameObject FindCardSmallByID(string id)
    {
        return _CardSmallCreator.GetAll().Find(cs => cs.GetProp<string>("ID") == id);
    }

    private GameObject FindChatBoxSmallByID(string id)
    {
        var chatBoxSmall = _SChatBoxSmallCreator.GetAll().Find(cbs => cbs.GetProp<string>("ID") == id);
        if (chatBoxSmall == null)
        {
            chatBoxSmall = _OChatBoxSmallCreator.GetAll().Find(cbs => cbs.GetProp<string>("ID") == id);
        }
        return chatBoxSmall;
    }

    private GameObject FindCardBoxByID(string id)
    {
        var cardBox = _SCardBoxCreator.GetAll().Find(cb => cb.GetComponentInChildren<CardSmall_MB>() != null && cb.GetComponentInChildren<CardSmall_MB>().GetProp<string>("ID") == id);
        if (cardBox == null)
        {
            cardBox = _OCardBoxCreator.GetAll().Find(cb => cb.GetComponentInChildren<CardSmall_MB>() != null && cb.GetComponentInChildren<CardSmall_MB>().GetProp<string>("ID") == id);
        }
        return cardBox;
    }

    private GameObject FindBattleQueueByID(string id)
    {
        return _QueueCreator.GetAll().Find(q => q.GetProp<string>("ID") == id);
    }

    private GameObject FindBattleQueueByIndex(int index)
    {
        return _QueueCreator.GetAll().Find(q => q.GetProp<int>("Index") == index);
    }

    /// <summary>
    /// The tutorial runs only in level, boss and explore battles, and only for a player whose Level
    /// is 0 or below. Detail popups are closed first.
    /// </summary>
    private void ShowTutorial(string key3,string key4)
    {
        if (GameData.BattleForChallenge || GameData.BattleForArena) 
        {
            return;
        }
        if (GameData.DPlayer.Level > 0)
        {
            return;
        }
        HideCardDetailRO();
        GameController.Controller.Tutorial("BattleView", GameData.DSubLevel.Key, key3, key4);
    }

    private void HideTutorial()
    {
        if (Tutorialing)
        {
            GameController.Controller.TutorialNext();
        }
    }

    /// <summary>
    /// Always false in challenge and arena battles, so HideTutorial never advances a tutorial
    /// there.
    /// </summary>
    private bool Tutorialing
    {
        get
        {
            if (GameData.BattleForChallenge || GameData.BattleForArena)
            {
                return false;
            }
            return GameController.Tutorialing;
        }
    }
    #endregion
}
