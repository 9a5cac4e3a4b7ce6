/*
 * Drives the main menu: six main buttons, a pop-up row of sub-buttons for five of them, and
 * navigation to other views. Awake caches the two button creators, Start sends Enter, and Enter
 * binds the player data and scales Main into view. Each GameDataValidate.Val_Menu_* call returns
 * an empty string when a feature may be opened and a message otherwise. That rule decides both
 * which buttons are enabled and whether a click navigates or only shows the message. Menu_Click
 * handles every button, main or sub, by its GameObject name, and CreateSubMenu and DestroySubMenu
 * keep Trigger active while sub-buttons are shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSeed.Client;
using GameSeed.Data;
using GameSeed.Communication.Common;
using ZGC.Data;
using ZGC.Data.Main;

// 主菜单
public class Menu_MB : MonoBehaviour
{
    /// <summary>
    /// Creator for the main buttons named "1" to "6"; those names pick the sprites in
    /// OnMainMenuButtonCreate and the actions in Menu_Click.
    /// </summary>
    GamePRFCreator _MainMenuButtonCreator;
    /// <summary>
    /// Creator for the sub-buttons; CreateSubMenu empties and refills it with a new set of names
    /// each time a sub-menu opens.
    /// </summary>
    GamePRFCreator _SubMenuButtonCreator;
    public GameObject Main;   // 主菜单
    /// <summary>
    /// Active while a sub-menu is open; Menu_Click reads it to tell a second click on the same main
    /// button from a new click.
    /// </summary>
    public GameObject Trigger;// 触发器
    public UIPanel MainMenuPanel;// 主菜单panel
    public UIPanel SubMenuPanel;// 子菜单panel

    /// <summary>
    /// Background sprite pairs per main button: MNSpriteNameN_1 goes to BGSpriteName1 and
    /// MNSpriteNameN_2 to BGSpriteName2 of button "N".
    /// </summary>
    public string MNSpriteName1_1;
    public string MNSpriteName1_2;
    public string MNSpriteName2_1;
    public string MNSpriteName2_2;
    public string MNSpriteName3_1;
    public string MNSpriteName3_2;
    public string MNSpriteName4_1;
    public string MNSpriteName4_2;
    public string MNSpriteName5_1;
    public string MNSpriteName5_2;
    public string MNSpriteName6_1;
    public string MNSpriteName6_2;

    /// <summary>
    /// Last button passed through Menu_Click, compared with the next sender so that a main button
    /// toggles its own sub-menu.
    /// </summary>
    GameObject _Sender;
    #region System
    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _MainMenuButtonCreator = this.GetCrtr("MainMenuButton");
        _SubMenuButtonCreator = this.GetCrtr("SubMenuButton");
    }

    void Start()
    {
        // Runs Enter below by name; Enter is a coroutine because it waits for the end of the
        // frame.
        this.Send("Enter");
    }

    #endregion

    #region Transition

    IEnumerator Enter()
    {
        // The player data is bound before Main is scaled in; M_PI sets the same property again
        // when player info changes.
        this.SetProp("Data", GameData.DPlayer);
        // The scale change happens only at the end of the frame in which the data was bound.
        yield return new WaitForEndOfFrame();
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    void Exit()
    {
        // Reverses Enter by setting Main back to the other animation scale.
        Main.transform.localScale = GameSetting.AnimVect_0;
    }

    #endregion

    #region Data Binding
    /// <summary>
    /// Closes any open sub-menu, then enables each main button when at least one feature behind it
    /// passes validation, where an empty or null Val_Menu_* result means allowed. For example,
    /// button "2" stays enabled if Val_Menu_Level returns a message but Val_Menu_Challenge returns
    /// empty. Button "6" is set enabled unconditionally.
    /// </summary>
    void OnDataChange()
    {
        MenuTrigger_Click();
        _MainMenuButtonCreator.Get("1").SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Main()));
        _MainMenuButtonCreator.Get("2").SetProp("Enabled", 
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Level()) || 
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Challenge()));
        _MainMenuButtonCreator.Get("3").SetProp("Enabled",
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Arena()) || 
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_ArenaStore()) || 
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_ArenaExchange()));
        _MainMenuButtonCreator.Get("4").SetProp("Enabled",
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Character()) || 
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Warehouse()) || 
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Friend()) || 
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Memoir()) ||
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_EquipmentMix()) ||
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_CardMix())
            );
        _MainMenuButtonCreator.Get("5").SetProp("Enabled",
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Trading()) || 
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Shop()) || 
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_BShop()) ||
            string.IsNullOrEmpty(GameDataValidate.Val_Menu_Charging())
            );
        _MainMenuButtonCreator.Get("6").SetProp("Enabled", true);
    }

    void OnMainMenuButtonCreate(GameObject go)
    {
        // Button names "1" to "6" pick their sprite pair; any other name gets none, but is still
        // hooked up below.
        switch (go.name)
        {
            case "1": go.GetComponent<MenuLarge_MB>().BGSpriteName1 = MNSpriteName1_1; go.GetComponent<MenuLarge_MB>().BGSpriteName2 = MNSpriteName1_2; break;
            case "2": go.GetComponent<MenuLarge_MB>().BGSpriteName1 = MNSpriteName2_1; go.GetComponent<MenuLarge_MB>().BGSpriteName2 = MNSpriteName2_2; break;
            case "3": go.GetComponent<MenuLarge_MB>().BGSpriteName1 = MNSpriteName3_1; go.GetComponent<MenuLarge_MB>().BGSpriteName2 = MNSpriteName3_2; break;
            case "4": go.GetComponent<MenuLarge_MB>().BGSpriteName1 = MNSpriteName4_1; go.GetComponent<MenuLarge_MB>().BGSpriteName2 = MNSpriteName4_2; break;
            case "5": go.GetComponent<MenuLarge_MB>().BGSpriteName1 = MNSpriteName5_1; go.GetComponent<MenuLarge_MB>().BGSpriteName2 = MNSpriteName5_2; break;
            case "6": go.GetComponent<MenuLarge_MB>().BGSpriteName1 = MNSpriteName6_1; go.GetComponent<MenuLarge_MB>().BGSpriteName2 = MNSpriteName6_2; break;
            default: break;
        }
        // Each new button asks the grid to lay out its children again.
        _MainMenuButtonCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        OnMenuButtonCreate(go);
    }

    void OnSubMenuButtonCreate(GameObject go)
    {
        // Sets the label and enabled state of each sub-button from the same validator that
        // Menu_Click checks when it is clicked. "61" and "62" are not disabled here, and "99"
        // stores the player's level in Param for its click.
        switch (go.name)
        {
            case "21": go.SetProp("Text", "战役"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Level())); break;
            case "22": go.SetProp("Text", "探索"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Explore())); break;
            case "23": go.SetProp("Text", "副本"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Challenge())); break;
            case "31": go.SetProp("Text", "对战"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Arena())); break;
            case "32": go.SetProp("Text", "领卡"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_ArenaExchange())); break;
            case "33": go.SetProp("Text", "兑换"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_ArenaStore())); break;
            case "41": go.SetProp("Text", "好友"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Friend())); break;
            case "42": go.SetProp("Text", "武将"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Character())); break;
            case "43": go.SetProp("Text", "物品"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Warehouse())); break;
            case "44": go.SetProp("Text", "合成"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_CardMix())); break;
            case "45": go.SetProp("Text", "重铸"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_EquipmentMix())); break;
            case "46": go.SetProp("Text", "图鉴"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Memoir())); break;
            case "51": go.SetProp("Text", "交易"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Trading())); break;
            case "52": go.SetProp("Text", "商城"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Shop())); break;
            case "53": go.SetProp("Text", "黑市"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_BShop())); break;
            case "54": go.SetProp("Text", "充值"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Charging())); break;
            case "61": go.SetProp("Text", "设置"); break;
            case "62": go.SetProp("Text", "客服"); break;
            case "63": go.SetProp("Text", "礼包"); go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Gift())); break;
            case "99": go.SetProp("Text", "跳级"); go.SetProp("Param", GameData.DPlayer.Level); break;
        }
        _SubMenuButtonCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        OnMenuButtonCreate(go);
    }

    void OnMenuButtonCreate(GameObject go)
    {
        // Routes every menu button, main or sub, to the single Menu_Click handler, which tells
        // them apart by name.
        go.GetComponent<GSUIClick>().MethodName = "Menu_Click";
    }

    #endregion

    #region User Interface
    void Menu_Click()
    {
        GameObject go = this.GetSender();
        // A second click on the same button while its sub-menu is open closes that sub-menu and
        // stops, so a main button toggles its sub-menu.
        if (_Sender == go && Trigger.activeSelf)
        {
            this.Send("DestroySubMenu");
            return;
        }
        // Any other click closes the current sub-menu first, so at most one is shown; a click on a
        // sub-button also closes the sub-menu it belongs to.
        this.Send("DestroySubMenu");

        // Recorded before validation, so a blocked click still becomes the reference for the next
        // toggle check.
        _Sender = go;
        string val = string.Empty;
        switch (go.name)
        {
            case "1":
                // Every gated entry follows this pattern: a non-empty validation string is shown
                // as a message and the click ends without navigating and without advancing the
                // tutorial.
                val = GameDataValidate.Val_Menu_Main();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "MainView"); break;
            case "2":
                // Main buttons "2" to "6" only open sub-menus, whose names are the main digit plus
                // an index, e.g. "2" opens "21", "22", "23".
                this.Send("CreateSubMenu", GSSendType.TR, new string[] { "21", "22", "23" });
                break;
            case "21":
                val = GameDataValidate.Val_Menu_Level();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "LevelView"); break;
            case "22":
                val = GameDataValidate.Val_Menu_Explore();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "ExploreView"); break;
            case "23":
                val = GameDataValidate.Val_Menu_Challenge();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "ChallengeView"); break;
            case "3":
                this.Send("CreateSubMenu", GSSendType.TR, new string[] { "31", "32", "33" });
                break;
            case "31":
                val = GameDataValidate.Val_Menu_Arena();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                // Arena battle adds an ArenaMatch element instead of switching views.
                this.GetCrtr("ArenaMatch").Add();
                break;
            case "32":
                val = GameDataValidate.Val_Menu_ArenaExchange();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "ArenaExchangeView"); break;
            case "33":
                val = GameDataValidate.Val_Menu_ArenaStore();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "ArenaStoreView"); break;
            case "4":
                this.Send("CreateSubMenu", GSSendType.TR, new string[] { "41", "42", "43", "44", "45", "46" });
                break;
            case "41":
                val = GameDataValidate.Val_Menu_Friend();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "FriendView"); break;
            case "42":
                val = GameDataValidate.Val_Menu_Character();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "CharacterView"); break;
            case "43":
                val = GameDataValidate.Val_Menu_Warehouse();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "WarehouseView"); break;
            case "44":
                val = GameDataValidate.Val_Menu_CardMix();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "CardMixView"); break;
            case "45":
                val = GameDataValidate.Val_Menu_EquipmentMix();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "EquipmentMixView"); break;
            case "46":
                val = GameDataValidate.Val_Menu_Memoir();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "MemoirView"); break;
            case "5":
                this.Send("CreateSubMenu", GSSendType.TR, new string[] { "51", "52", "53", "54" });
                break;
            case "51":
                val = GameDataValidate.Val_Menu_Trading();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "TradingView"); break;
            case "52":
                val = GameDataValidate.Val_Menu_Shop();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "StoreView"); break;
            case "53":
                val = GameDataValidate.Val_Menu_BShop();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "BStoreView"); break;
            case "54":
                val = GameDataValidate.Val_Menu_Charging();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                this.Send("GoToView", GSSendType.Current, "ChargingView"); break;
            case "6":
                // The "99" sub-button is offered only when running in the editor.
                if (Application.isEditor)
                {
                    this.Send("CreateSubMenu", GSSendType.TR, new string[] { "61", "62", "63", "99" });
                }
                else
                {
                    this.Send("CreateSubMenu", GSSendType.TR, new string[] { "61", "62", "63" });
                }
                break;
            case "61":
                this.Send("GoToView", GSSendType.Current, "SettingView"); break;
            case "62":
                // On the "MI" platform the SDK contact call is made, and the contact view is still
                // opened afterwards.
                if (GameData.PlatForm == "MI")
                {
                    CallAndroidContact();
                }
                this.Send("GoToView", GSSendType.Current, "ContactView"); break;
            case "63":
                val = GameDataValidate.Val_Menu_Gift();
                if (!string.IsNullOrEmpty(val))
                {
                    GameMsgMgt.Instance.MsgStringInfo(val);
                    return;
                }
                // The Close callback runs when the gift element closes: a successful DGiftResult
                // is shown through GiftResult and then cleared, so it is not shown again on a
                // later close.
                this.GetCrtr("Gift").Add("Close", (System.Action)delegate()
                {
                    if (GameData.DGiftResult != null && GameData.DGiftResult.IsSuccess)
                    {
                        this.GetCrtr("GiftResult").Add("Data", GameData.DGiftResult);
                        GameData.DGiftResult = null;
                    }
                });
                break;
            case "99":
                // Sends "L_SL" with the level that was stored in Param when the button was
                // created.
                GameService.Instance.PostGame("L_SL", go.GetProp<int>("Param"));
                break;
            default:
                break;
        }
        // Reached only by clicks that did not return early, so blocked features do not advance the
        // tutorial.
        if (GameController.Tutorialing)
        {
            GameController.Controller.TutorialNext();
        }

    }

    /// <summary>
    /// Closes the sub-menu; OnDataChange also calls it, so a data refresh never leaves an old
    /// sub-menu open.
    /// </summary>
    void MenuTrigger_Click()
    {
        this.Send("DestroySubMenu");
    }

    /// <summary>
    /// Rebuilds the sub-menu: old buttons are removed, Names is set before the Adds, and one Add
    /// runs per entry. The grid is then laid out again and Trigger is shown. An empty array leaves
    /// no sub-buttons but still activates Trigger.
    /// </summary>
    void CreateSubMenu(string[] names)
    {
        GamePRFCreator spc = this.GetCrtr("SubMenuButton");
        spc.RemoveAll();
        spc.Names = names;
        for (int i = 0; i < names.Length; i++)
        {
            spc.Add();
        }
        spc.Parent.GetComponent<UIGrid>().repositionNow = true;
        Trigger.SetActive(true);
    }

    /// <summary>
    /// Removes all sub-buttons and hides Trigger, which is what Menu_Click checks for the toggle.
    /// </summary>
    void DestroySubMenu()
    {
        GamePRFCreator spc = this.GetCrtr("SubMenuButton");
        spc.RemoveAll();
        Trigger.SetActive(false);
    }

    #endregion

    #region SocketCommand
    // 更新玩家数据
    IEnumerator M_PI(SocketCommand command)
    {
        // Polls once per frame until the controller finishes updating player info, so Data is
        // rebound only after that update is done.
        while (GameController.Controller.UpdatingPlayerInfo)
        {
            yield return new WaitForEndOfFrame();
        }
        this.SetProp("Data", GameData.DPlayer);
    }

    void M_FPI(SocketCommand command)
    {
        // Forwards to M_PI with the same command, so both commands end in the same wait-and-rebind
        // step.
        this.Send("M_PI", GSSendType.TR, command);
    }
    #endregion

    #region Private
    /// <summary>
    /// 调用安卓平台的联系我们按钮
    /// </summary>
    void CallAndroidContact()
    {
        GameAndroidSdk.Instance.CallAndroidSdk("CallSdk", 98);
    }
    #endregion
}
