/*
 * Runs a trading-market search panel with three tabs: card, equipment and scroll. Each tab's
 * filter buttons open one shared popup list. The chosen label is kept in a private field and shown
 * on its button. Awake resolves the creators, and Start clears the previous request and clicks the
 * tab stored in GameData.TradingSearchType. Next_Click checks the typed name, maps each label to
 * the value the server expects, and posts a DTradingSearch under the command "T_S"; the T_S method
 * parses the reply and either closes the panel or shows the failure reason. Clickable elements are
 * bound by method-name strings, so renaming a handler means changing the matching MethodName or
 * SelectMethod string too.
 */
using GameSeed.Client.Core;
using GameSeed.Communication.Common;
using GameSeed.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Store;

/// <summary>
/// Main is the panel root that is scaled on open and close; the other six objects are sub-panels.
/// Type_Click only ever shows Card, Equip or Scroll, and it scales Box, Rune and Amount to zero on
/// every tab change.
/// </summary>
public class TradingSearch_MB : MonoBehaviour {
    public GameObject Main;
    public GameObject Card;
    public GameObject Equip;
    public GameObject Box;
    public GameObject Scroll;
    public GameObject Rune;
    public GameObject Amount;

    #region Private Variables

    /// <summary>
    /// Holds the three tab buttons; Start searches them by Type and TypeSelected walks all of them.
    /// </summary>
    private GamePRFCreator _TypeCreator;
    /// <summary>
    /// One popup creator serves every filter button, and each *_Popup_Item_Click callback reads its
    /// choice back through _PopupCreator.Get().
    /// </summary>
    private GamePRFCreator _PopupCreator;
    /// <summary>
    /// Used to find a card filter button by name ("Job", "Star", …) so its Text can be refreshed
    /// after a popup choice.
    /// </summary>
    private GamePRFCreator _CardSelectCreator;
    /// <summary>
    /// Used to find an equipment filter button ("Prop1" to "Prop3", "Price") so its Text can be
    /// refreshed after a popup choice.
    /// </summary>
    private GamePRFCreator _EquipSelectCreator;
    /// <summary>
    /// Used to find the scroll "Job" or "Price" button so its Text can be refreshed after a popup
    /// choice.
    /// </summary>
    private GamePRFCreator _ScrollSelectCreator;

    /// <summary>
    /// Each select field holds the label currently chosen for one filter and starts at the first
    /// entry of its item list; for every filter except price and equipment properties, that first
    /// entry 全部 means no filter.
    /// </summary>
    private string _CardSelect_Job = "全部";

    /// <summary>
    /// Passed to the popup as Data, and the chosen entry is stored back as is, so GetJobValue sends
    /// these exact labels as the Job value; 13 entries in all.
    /// </summary>
    private string[] _CardSelect_Job_Items = new[] {
        "全部", "剑士", "步卒", "骑兵", "弓兵", "刺客", "说客", "战车", "投石车", "巫师", "军乐队", "策士", "军师"
    };

    private string _CardSelect_Star = "全部";

    /// <summary>
    /// GetStarValue sends the letter itself, so "S" goes out as "S".
    /// </summary>
    private string[] _CardSelect_Star_Items = new[] {
        "全部", "S", "A", "B", "C", "D", "E"
    };

    private string _CardSelect_Attack = "全部";

    /// <summary>
    /// GetPropertyValue reads only the last character of these labels and adds one, so every entry
    /// after 全部 must end in a single digit: "高于 3" is sent as "4".
    /// </summary>
    private string[] _CardSelect_Attack_Items = new[] {
        "全部", "高于 3", "高于 5", "高于 7"
    };

    private string _CardSelect_Defense = "全部";

    /// <summary>
    /// Parsed the same way as attack: "高于 5" is sent as "6".
    /// </summary>
    private string[] _CardSelect_Defense_Items = new[] {
        "全部", "高于 3", "高于 5", "高于 7"
    };

    private string _CardSelect_Wit = "全部";

    /// <summary>
    /// Parsed the same way as attack: "高于 7" is sent as "8".
    /// </summary>
    private string[] _CardSelect_Wit_Items = new[] {
        "全部", "高于 3", "高于 5", "高于 7"
    };

    private string _CardSelect_Speed = "全部";

    /// <summary>
    /// Parsed the same way as attack, last digit plus one.
    /// </summary>
    private string[] _CardSelect_Speed_Items = new[] {
        "全部", "高于 3", "高于 5", "高于 7"
    };

    private string _CardSelect_ActionPoint = "全部";

    /// <summary>
    /// GetActionPointValue also takes the last digit plus one: "高于 2" gives "3" and "高于 4" gives
    /// "5".
    /// </summary>
    private string[] _CardSelect_ActionPoint_Items = new[] {
        "全部", "高于 2", "高于 3", "高于 4"
    };

    private string _CardSelect_MaxGrowAmount = "全部";

    /// <summary>
    /// GetMaxGrowAmountValue matches whole labels and sends the number unchanged, so "高于 1000"
    /// gives "1000" with no one added.
    /// </summary>
    private string[] _CardSelect_MaxGrowAmount_Items = new[] {
        "全部", "高于 500", "高于 1000", "高于 1500", "高于 2000"
    };

    /// <summary>
    /// GetPriceValue maps this label to "Low"; the Price item goes into every card request.
    /// </summary>
    private string _CardSelect_Price = "从低到高";

    /// <summary>
    /// Only these two labels have a mapping in GetPriceValue.
    /// </summary>
    private string[] _CardSelect_Price_Items = new[] {
        "从低到高", "从高到低"
    };

    /// <summary>
    /// Shared by all three equipment property popups; GetPropValue maps each "+" entry to a server
    /// name and 无 to no filter.
    /// </summary>
    private string[] _EquipSelect_Prop_Items = new[] {
        "无", "+ 攻击", "+ 防御", "+ 智力", "+ 速度", "+ 物伤", "+ 物免", "+ 兵力", "+ 自动恢复", "+ 行动点"
    };

    /// <summary>
    /// Each property slot keeps its own choice; nothing stops two slots from holding the same
    /// property.
    /// </summary>
    private string _EquipSelect_Prop1 = "无";

    private string _EquipSelect_Prop2 = "无";

    private string _EquipSelect_Prop3 = "无";

    /// <summary>
    /// Mapped by GetPriceValue to "Low" or "High"; always added to equipment requests.
    /// </summary>
    private string _EquipSelect_Price = "从低到高";

    private string[] _EquipSelect_Price_Items = new[] {
        "从低到高", "从高到低"
    };

    private string _ScrollSelect_Job = "全部";

    /// <summary>
    /// Same labels as the card job list, also sent unchanged by GetJobValue.
    /// </summary>
    private string[] _ScrollSelect_Job_Items = new[] {
        "全部", "剑士", "步卒", "骑兵", "弓兵", "刺客", "说客", "战车", "投石车", "巫师", "军乐队", "策士", "军师"
    };

    /// <summary>
    /// Mapped by GetPriceValue; always added to scroll requests.
    /// </summary>
    private string _ScrollSelect_Price = "从低到高";

    private string[] _ScrollSelect_Price_Items = new[] {
        "从低到高", "从高到低"
    };

    #endregion Private Variables

    #region Unity Methods

    /// <summary>
    /// Adds the command listener and resolves each creator once, before Start and the click
    /// handlers use them. Each creator name here has a callback in this class named
    /// On&lt;name&gt;Create that lays out the objects it creates.
    /// </summary>
    private void Awake() {
        this.GetOrAddC<GameCMDListener>();
        _TypeCreator = this.GetCrtr("TradingSearchTabItem");
        _PopupCreator = this.GetCrtr("Popup");
        _CardSelectCreator = this.GetCrtr("TradingSearchCardSelect");
        _EquipSelectCreator = this.GetCrtr("TradingSearchEquipSelect");
        _ScrollSelectCreator = this.GetCrtr("TradingSearchScrollSelect");
    }

    private void Start() {
        // Resets the shared request; only Next_Click sets it again.
        GameData.DTradingSearch = null;

        // The first opening, or any opening with no stored type, falls back to the card tab.
        if (string.IsNullOrEmpty(GameData.TradingSearchType)) {
            GameData.TradingSearchType = "Card";
        }

        // Simulates a click on the tab whose Type prop equals the stored type, which runs
        // Type_Click to select it and show its sub-panel. The stored value has to be one of the
        // Type props set in OnTradingSearchTabItemCreate ("Card", "Equim", "Scroll") so that Find
        // has a tab to return.
        _TypeCreator.GetAll().Find(t => t.GetProp<string>("Type") == GameData.TradingSearchType).GetComponent<GSUIClick>().Click();

        // The panel is shown at full scale at once; only closing is animated.
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    /// <summary>
    /// Coroutine run by the close button and, after a successful search, by T_S. It shrinks Main
    /// with an ease-in-back curve over 0.25 seconds and waits the same 0.25 seconds so the
    /// animation can finish. Then it removes every object of the "TradingSearch" creator.
    /// </summary>
    private IEnumerator Close_Click() {
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");

        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("TradingSearch").RemoveAll();
    }

    #endregion Unity Methods

    #region Creators Callback

    /// <summary>
    /// Prev becomes the "X" button at (240, 325) bound to Close_Click, and Next becomes the confirm
    /// button at (0, -325) bound to Next_Click; any other name is left as created.
    /// </summary>
    private void OnTradingSearchButtonCreate(GameObject go) {//交易所搜索->
        switch (go.name) {
            case "Prev":
                go.SetProp("Text", "X");
                go.transform.localPosition = new Vector3(240, 325);
                go.SetProp("Size", new Vector3(80, 60));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;

            case "Next":
                go.SetProp("Text", "确定");
                go.transform.localPosition = new Vector3(0, -325);
                go.SetProp("Size", new Vector3(180, 60));
                go.GetComponent<GSUIClick>().MethodName = "Next_Click";
                break;
        }
    }

    /// <summary>
    /// Builds a new request on every confirm. The list holds Item/Value pairs in a fixed order, and
    /// an optional filter is added only when its mapped value is non-empty. Price is always the
    /// last item.
    /// </summary>
    private void Next_Click() {
        GameData.DTradingSearch = new DTradingSearch() {
            List = new List<DTradingSearchItem>()
        };

        // Cases match the tab Type props, not object names. With any other stored value no case
        // runs, and the request is posted with no Type and an empty list.
        switch (GameData.TradingSearchType) {
            case "Card":
                GameData.DTradingSearch.Type = "Card";

                // Gets the name input from its creator; the check below runs on the raw text, but
                // the value sent is trimmed.
                GameObject cardSearch = this.GetCrtr("TradingSearchCardInput").Get();
                string CardName = cardSearch.GetComponent<UIInput>().text;
                // An empty name adds no Name item. If NameHelper returns a message, it is shown
                // and the method returns before anything is posted.
                if (!string.IsNullOrEmpty(CardName)) {
                    string error = NameHelper.CheckSearchContent(CardName);
                    if (!string.IsNullOrEmpty(error)) {
                        GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(error));
                        return;
                    }
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Name",
                        Value = CardName.Trim()
                    });
                }

                // 兵种
                string job = GetJobValue(_CardSelect_Job);
                // GetJobValue returns empty for 全部, so no Job item is added; any other label is
                // sent as written.
                if (!string.IsNullOrEmpty(job)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Job",
                        Value = job
                    });
                }

                // 星级
                string star = GetStarValue(_CardSelect_Star);
                // Star letters go out unchanged; 全部 adds nothing.
                if (!string.IsNullOrEmpty(star)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Star",
                        Value = star
                    });
                }

                // 攻击
                string attack = GetPropertyValue(_CardSelect_Attack);
                // Sends one more than the shown threshold: with "高于 5" selected, GetPropertyValue
                // returns "6". Defense, Wit and Speed below use the same rule.
                if (!string.IsNullOrEmpty(attack)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Attack",
                        Value = attack
                    });
                }

                // 防御
                string defense = GetPropertyValue(_CardSelect_Defense);
                if (!string.IsNullOrEmpty(defense)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Defense",
                        Value = defense
                    });
                }

                // 智力
                string Wit = GetPropertyValue(_CardSelect_Wit);
                if (!string.IsNullOrEmpty(Wit)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Wit",
                        Value = Wit
                    });
                }

                // 速度
                string speed = GetPropertyValue(_CardSelect_Speed);
                if (!string.IsNullOrEmpty(speed)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Speed",
                        Value = speed
                    });
                }

                // 行动点
                string actionPoint = GetActionPointValue(_CardSelect_ActionPoint);
                // Also the last digit plus one, so "高于 3" sends "4".
                if (!string.IsNullOrEmpty(actionPoint)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "ActionPoint",
                        Value = actionPoint
                    });
                }

                // 兵力成长上限
                string maxGrowAmount = GetMaxGrowAmountValue(_CardSelect_MaxGrowAmount);
                // The grow-limit filter goes under the item name "Amount", and its value is the
                // shown threshold unchanged.
                if (!string.IsNullOrEmpty(maxGrowAmount)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Amount",
                        Value = maxGrowAmount
                    });
                }

                // 价格
                GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                    Item = "Price",
                    Value = GetPriceValue(_CardSelect_Price)
                });

                break;

            // "Equim" is the Type prop given to the Equip tab, so this case label has to stay
            // equal to the string set in OnTradingSearchTabItemCreate.
            case "Equim":
                GameData.DTradingSearch.Type = "Equim";

                // The equipment name gets the same validation and trimming as the card name.
                GameObject equimSearch = this.GetCrtr("TradingSearchEquipInput").Get();
                string equipName = equimSearch.GetComponent<UIInput>().text;

                if (!string.IsNullOrEmpty(equipName)) {
                    string error = NameHelper.CheckSearchContent(equipName);
                    if (!string.IsNullOrEmpty(error)) {
                        GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(error));
                        return;
                    }
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Name",
                        Value = equipName.Trim()
                    });
                }

                // 属性1
                string prop1 = GetPropValue(_EquipSelect_Prop1);
                // Each slot is mapped on its own, and 无 maps to empty, so unused slots send
                // nothing and the numbering of sent items can skip, for example Property1 and
                // Property3 only.
                if (!string.IsNullOrEmpty(prop1)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Property1",
                        Value = prop1
                    });
                }

                // 属性2
                string prop2 = GetPropValue(_EquipSelect_Prop2);
                if (!string.IsNullOrEmpty(prop2)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Property2",
                        Value = prop2
                    });
                }

                // 属性3
                string prop3 = GetPropValue(_EquipSelect_Prop3);
                if (!string.IsNullOrEmpty(prop3)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Property3",
                        Value = prop3
                    });
                }

                // 价格
                GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                    Item = "Price",
                    Value = GetPriceValue(_EquipSelect_Price)
                });

                break;

            // Scroll requests carry only a name, a job and the price order.
            case "Scroll":
                GameData.DTradingSearch.Type = "Scroll";

                // The scroll name gets the same validation and trimming as the card name.
                GameObject scrollSearch = this.GetCrtr("TradingSearchScrollInput").Get();
                string scrollName = scrollSearch.GetComponent<UIInput>().text;

                if (!string.IsNullOrEmpty(scrollName)) {
                    string error = NameHelper.CheckSearchContent(scrollName);
                    if (!string.IsNullOrEmpty(error)) {
                        GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(error));
                        return;
                    }
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Name",
                        Value = scrollName.Trim()
                    });
                }

                // 兵种
                string scrollJob = GetJobValue(_ScrollSelect_Job);
                if (!string.IsNullOrEmpty(scrollJob)) {
                    GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                        Item = "Job",
                        Value = scrollJob
                    });
                }

                // 价格
                GameData.DTradingSearch.List.Add(new DTradingSearchItem {
                    Item = "Price",
                    Value = GetPriceValue(_ScrollSelect_Price)
                });

                break;
        }

        // Posts the request under "T_S", the same name as the T_S method below.
        // GameData.DTradingSearch keeps the request after it is posted.
        GameService.Instance.PostGame("T_S", GameData.DTradingSearch);
    }

    /// <summary>
    /// Places the three tabs in one row at y 250, 185 units apart, and gives each a display Text
    /// and a Type prop; the Equip tab's Type is "Equim". Every tab, whatever its name, gets the
    /// same size and the Type_Click handler.
    /// </summary>
    private void OnTradingSearchTabItemCreate(GameObject go) {
        switch (go.name) {
            case "Card":
                go.transform.localPosition = new Vector3(-185, 250);
                go.SetProp("Text", "武将卡");
                go.SetProp("Type", "Card");
                break;

            case "Equip":
                go.transform.localPosition = new Vector3(0, 250);
                go.SetProp("Text", "装备");
                go.SetProp("Type", "Equim");
                break;

            case "Scroll":
                go.transform.localPosition = new Vector3(185, 250);
                go.SetProp("Text", "卷轴");
                go.SetProp("Type", "Scroll");
                break;
        }
        go.SetProp("Size", new Vector3(185, 60));
        go.GetComponent<GSUIClick>().MethodName = "Type_Click";
    }

    /// <summary>
    /// Clicking the tab that is already selected does nothing. Otherwise the selection mark,
    /// GameData.TradingSearchType and the visible sub-panel change together.
    /// </summary>
    private void Type_Click() {
        GameObject sender = this.GetSender();

        if (sender.GetProp<bool>("Selected")) {
            return;
        }

        TypeSelected(sender);
        // Stores the Type prop ("Equim" for the Equip tab), which is the value Next_Click and
        // Start match on.
        GameData.TradingSearchType = sender.GetProp<string>("Type");

        // Switches on the object name rather than the Type prop, so the Equip case is spelled
        // "Equip" here. Box, Rune and Amount are hidden in all three cases.
        switch (sender.name) {
            case "Card":
                Card.transform.localScale = GameSetting.AnimVect_1;
                Equip.transform.localScale = GameSetting.AnimVect_0;
                Box.transform.localScale = GameSetting.AnimVect_0;
                Scroll.transform.localScale = GameSetting.AnimVect_0;
                Rune.transform.localScale = GameSetting.AnimVect_0;
                Amount.transform.localScale = GameSetting.AnimVect_0;
                break;

            case "Equip":
                Card.transform.localScale = GameSetting.AnimVect_0;
                Equip.transform.localScale = GameSetting.AnimVect_1;
                Box.transform.localScale = GameSetting.AnimVect_0;
                Scroll.transform.localScale = GameSetting.AnimVect_0;
                Rune.transform.localScale = GameSetting.AnimVect_0;
                Amount.transform.localScale = GameSetting.AnimVect_0;
                break;

            case "Scroll":
                Card.transform.localScale = GameSetting.AnimVect_0;
                Equip.transform.localScale = GameSetting.AnimVect_0;
                Box.transform.localScale = GameSetting.AnimVect_0;
                Scroll.transform.localScale = GameSetting.AnimVect_1;
                Rune.transform.localScale = GameSetting.AnimVect_0;
                Amount.transform.localScale = GameSetting.AnimVect_0;
                break;
        }
    }

    /// <summary>
    /// Clears Selected on every tab before setting it on the given one, so at most one tab is
    /// marked at a time.
    /// </summary>
    private void TypeSelected(GameObject go) {
        foreach (GameObject item in _TypeCreator.GetAll()) {
            item.SetProp("Selected", false);
        }
        go.SetProp("Selected", true);
    }

    /// <summary>
    /// The name inputs of all three tabs use this same position and size; only one sub-panel is
    /// visible at a time.
    /// </summary>
    private void OnTradingSearchCardInputCreate(GameObject go) {
        go.transform.localPosition = new Vector3(-190, 170);
        go.SetProp("Size", new Vector3(460f, 60f));
    }

    /// <summary>
    /// Lays out six filter buttons in two columns at x -110 and 190, with rows 70 units apart from
    /// y 100 down to -40. The three wider buttons go below them at x 100. Each button's Text comes
    /// from its current field, so a re-created button shows the stored choice.
    /// </summary>
    private void OnTradingSearchCardSelectCreate(GameObject go) {
        switch (go.name) {
            case "Job":
                go.transform.localPosition = new Vector3(-110, 100);
                go.SetProp("Size", new Vector3(160, 60));
                go.GetComponent<GSUIClick>().MethodName = "CardSelect_Job_Click";
                go.SetProp("Text", _CardSelect_Job);
                break;

            case "Star":
                go.transform.localPosition = new Vector3(190, 100);
                go.SetProp("Size", new Vector3(160, 60));
                go.GetComponent<GSUIClick>().MethodName = "CardSelect_Star_Click";
                go.SetProp("Text", _CardSelect_Star);
                break;

            case "Attack":
                go.transform.localPosition = new Vector3(-110, 30);
                go.SetProp("Size", new Vector3(160, 60));
                go.GetComponent<GSUIClick>().MethodName = "CardSelect_Attack_Click";
                go.SetProp("Text", _CardSelect_Attack);
                break;

            case "Defense":
                go.transform.localPosition = new Vector3(190, 30);
                go.SetProp("Size", new Vector3(160, 60));
                go.GetComponent<GSUIClick>().MethodName = "CardSelect_Defense_Click";
                go.SetProp("Text", _CardSelect_Defense);
                break;

            case "Wit":
                go.transform.localPosition = new Vector3(-110, -40);
                go.SetProp("Size", new Vector3(160, 60));
                go.GetComponent<GSUIClick>().MethodName = "CardSelect_Wit_Click";
                go.SetProp("Text", _CardSelect_Wit);
                break;

            case "Speed":
                go.transform.localPosition = new Vector3(190, -40);
                go.SetProp("Size", new Vector3(160, 60));
                go.GetComponent<GSUIClick>().MethodName = "CardSelect_Speed_Click";
                go.SetProp("Text", _CardSelect_Speed);
                break;

            case "ActionPoint":
                go.transform.localPosition = new Vector3(100, -110);
                go.SetProp("Size", new Vector3(340, 60));
                go.GetComponent<GSUIClick>().MethodName = "CardSelect_ActionPoint_Click";
                go.SetProp("Text", _CardSelect_ActionPoint);
                break;

            case "MaxGrowAmount":
                go.transform.localPosition = new Vector3(100, -180);
                go.SetProp("Size", new Vector3(340, 60));
                go.GetComponent<GSUIClick>().MethodName = "CardSelect_MaxGrowAmount_Click";
                go.SetProp("Text", _CardSelect_MaxGrowAmount);
                break;

            case "Price":
                go.transform.localPosition = new Vector3(100, -250);
                go.SetProp("Size", new Vector3(340, 60));
                go.GetComponent<GSUIClick>().MethodName = "CardSelect_Price_Click";
                go.SetProp("Text", _CardSelect_Price);
                break;
        }
    }

    /// <summary>
    /// Opens the shared popup with the job list and marks the current choice as SelectItem. The
    /// popup calls back CardSelect_Job_Popup_Item_Click on this object by name, and Popup_Close to
    /// dismiss it. Only the two job lists use TwoLine true.
    /// </summary>
    private void CardSelect_Job_Click() {
        _PopupCreator.Add(
            "TwoLine", true,
            "Caption", "兵种",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "CardSelect_Job_Popup_Item_Click",
            "SelectItem", _CardSelect_Job,
            "Data", _CardSelect_Job_Items
        );
    }

    /// <summary>
    /// Reads the popup's SelectedData. A changed value is stored, the popup is closed, and the Job
    /// button's label is updated; choosing the current value only closes the popup.
    /// </summary>
    private IEnumerator CardSelect_Job_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_CardSelect_Job != selectedData) {
            _CardSelect_Job = selectedData;

            Popup_Close();

            // The button label is set only after the frame in which the close request was sent has
            // ended.
            yield return new WaitForEndOfFrame();

            _CardSelectCreator.Get("Job").SetProp("Text", _CardSelect_Job);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern as the job filter, with the rarity letters on a single-line layout.
    /// </summary>
    private void CardSelect_Star_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "珍稀度",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "CardSelect_Star_Popup_Item_Click",
            "SelectItem", _CardSelect_Star,
            "Data", _CardSelect_Star_Items
        );
    }

    /// <summary>
    /// Stores a changed star choice and refreshes the Star button after the frame ends; an
    /// unchanged choice only closes the popup.
    /// </summary>
    private IEnumerator CardSelect_Star_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_CardSelect_Star != selectedData) {
            _CardSelect_Star = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _CardSelectCreator.Get("Star").SetProp("Text", _CardSelect_Star);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern, with the attack thresholds.
    /// </summary>
    private void CardSelect_Attack_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "攻击",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "CardSelect_Attack_Popup_Item_Click",
            "SelectItem", _CardSelect_Attack,
            "Data", _CardSelect_Attack_Items
        );
    }

    /// <summary>
    /// The stored label is converted to a number only later, in Next_Click, through
    /// GetPropertyValue.
    /// </summary>
    private IEnumerator CardSelect_Attack_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_CardSelect_Attack != selectedData) {
            _CardSelect_Attack = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _CardSelectCreator.Get("Attack").SetProp("Text", _CardSelect_Attack);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern, with the defense thresholds.
    /// </summary>
    private void CardSelect_Defense_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "防御",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "CardSelect_Defense_Popup_Item_Click",
            "SelectItem", _CardSelect_Defense,
            "Data", _CardSelect_Defense_Items
        );
    }

    /// <summary>
    /// Stores a changed defense choice and refreshes the Defense button after the frame ends.
    /// </summary>
    private IEnumerator CardSelect_Defense_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_CardSelect_Defense != selectedData) {
            _CardSelect_Defense = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _CardSelectCreator.Get("Defense").SetProp("Text", _CardSelect_Defense);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern, with the wit thresholds.
    /// </summary>
    private void CardSelect_Wit_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "智力",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "CardSelect_Wit_Popup_Item_Click",
            "SelectItem", _CardSelect_Wit,
            "Data", _CardSelect_Wit_Items
        );
    }

    /// <summary>
    /// Stores a changed wit choice and refreshes the Wit button after the frame ends.
    /// </summary>
    private IEnumerator CardSelect_Wit_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_CardSelect_Wit != selectedData) {
            _CardSelect_Wit = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _CardSelectCreator.Get("Wit").SetProp("Text", _CardSelect_Wit);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern, with the speed thresholds.
    /// </summary>
    private void CardSelect_Speed_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "速度",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "CardSelect_Speed_Popup_Item_Click",
            "SelectItem", _CardSelect_Speed,
            "Data", _CardSelect_Speed_Items
        );
    }

    /// <summary>
    /// Stores a changed speed choice and refreshes the Speed button after the frame ends.
    /// </summary>
    private IEnumerator CardSelect_Speed_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_CardSelect_Speed != selectedData) {
            _CardSelect_Speed = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _CardSelectCreator.Get("Speed").SetProp("Text", _CardSelect_Speed);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern, with the action-point thresholds.
    /// </summary>
    private void CardSelect_ActionPoint_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "行动点",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "CardSelect_ActionPoint_Popup_Item_Click",
            "SelectItem", _CardSelect_ActionPoint,
            "Data", _CardSelect_ActionPoint_Items
        );
    }

    /// <summary>
    /// Stores a changed action-point choice and refreshes the ActionPoint button after the frame
    /// ends.
    /// </summary>
    private IEnumerator CardSelect_ActionPoint_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_CardSelect_ActionPoint != selectedData) {
            _CardSelect_ActionPoint = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _CardSelectCreator.Get("ActionPoint").SetProp("Text", _CardSelect_ActionPoint);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern, with the grow-limit thresholds.
    /// </summary>
    private void CardSelect_MaxGrowAmount_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "兵力成长上限",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "CardSelect_MaxGrowAmount_Popup_Item_Click",
            "SelectItem", _CardSelect_MaxGrowAmount,
            "Data", _CardSelect_MaxGrowAmount_Items
        );
    }

    /// <summary>
    /// Stores a changed grow-limit choice and refreshes the MaxGrowAmount button after the frame
    /// ends.
    /// </summary>
    private IEnumerator CardSelect_MaxGrowAmount_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_CardSelect_MaxGrowAmount != selectedData) {
            _CardSelect_MaxGrowAmount = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _CardSelectCreator.Get("MaxGrowAmount").SetProp("Text", _CardSelect_MaxGrowAmount);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern, with the two price orders.
    /// </summary>
    private void CardSelect_Price_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "价格",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "CardSelect_Price_Popup_Item_Click",
            "SelectItem", _CardSelect_Price,
            "Data", _CardSelect_Price_Items
        );
    }

    /// <summary>
    /// Stores a changed price order and refreshes the Price button after the frame ends.
    /// </summary>
    private IEnumerator CardSelect_Price_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_CardSelect_Price != selectedData) {
            _CardSelect_Price = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _CardSelectCreator.Get("Price").SetProp("Text", _CardSelect_Price);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same position and size as the card name input.
    /// </summary>
    private void OnTradingSearchEquipInputCreate(GameObject go) {
        go.transform.localPosition = new Vector3(-190, 170);
        go.SetProp("Size", new Vector3(460, 60));
    }

    /// <summary>
    /// Stacks four wide buttons at x 60 from y 100 downward in 70-unit steps, each labeled with its
    /// current choice.
    /// </summary>
    private void OnTradingSearchEquipSelectCreate(GameObject go) {
        switch (go.name) {
            case "Prop1":
                go.transform.localPosition = new Vector3(60, 100);
                go.SetProp("Size", new Vector3(420, 60));
                go.GetComponent<GSUIClick>().MethodName = "EquipSelect_Prop1_Click";
                go.SetProp("Text", _EquipSelect_Prop1);
                break;

            case "Prop2":
                go.transform.localPosition = new Vector3(60, 30);
                go.SetProp("Size", new Vector3(420, 60));
                go.GetComponent<GSUIClick>().MethodName = "EquipSelect_Prop2_Click";
                go.SetProp("Text", _EquipSelect_Prop2);
                break;

            case "Prop3":
                go.transform.localPosition = new Vector3(60, -40);
                go.SetProp("Size", new Vector3(420, 60));
                go.GetComponent<GSUIClick>().MethodName = "EquipSelect_Prop3_Click";
                go.SetProp("Text", _EquipSelect_Prop3);
                break;

            case "Price":
                go.transform.localPosition = new Vector3(60, -110);
                go.SetProp("Size", new Vector3(420, 60));
                go.GetComponent<GSUIClick>().MethodName = "EquipSelect_Price_Click";
                go.SetProp("Text", _EquipSelect_Price);
                break;
        }
    }

    /// <summary>
    /// All three property popups show _EquipSelect_Prop_Items but write back into their own field.
    /// </summary>
    private void EquipSelect_Prop1_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "属性1",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "EquipSelect_Prop1_Popup_Item_Click",
            "SelectItem", _EquipSelect_Prop1,
            "Data", _EquipSelect_Prop_Items
        );
    }

    /// <summary>
    /// Stores a changed first-slot property and refreshes the Prop1 button after the frame ends.
    /// </summary>
    private IEnumerator EquipSelect_Prop1_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_EquipSelect_Prop1 != selectedData) {
            _EquipSelect_Prop1 = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _EquipSelectCreator.Get("Prop1").SetProp("Text", _EquipSelect_Prop1);
        } else {
            Popup_Close();
        }
    }

    private void EquipSelect_Prop2_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "属性2",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "EquipSelect_Prop2_Popup_Item_Click",
            "SelectItem", _EquipSelect_Prop2,
            "Data", _EquipSelect_Prop_Items
        );
    }

    /// <summary>
    /// Stores a changed second-slot property and refreshes the Prop2 button after the frame ends.
    /// </summary>
    private IEnumerator EquipSelect_Prop2_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_EquipSelect_Prop2 != selectedData) {
            _EquipSelect_Prop2 = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _EquipSelectCreator.Get("Prop2").SetProp("Text", _EquipSelect_Prop2);
        } else {
            Popup_Close();
        }
    }

    private void EquipSelect_Prop3_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "属性3",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "EquipSelect_Prop3_Popup_Item_Click",
            "SelectItem", _EquipSelect_Prop3,
            "Data", _EquipSelect_Prop_Items
        );
    }

    /// <summary>
    /// Stores a changed third-slot property and refreshes the Prop3 button after the frame ends.
    /// </summary>
    private IEnumerator EquipSelect_Prop3_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_EquipSelect_Prop3 != selectedData) {
            _EquipSelect_Prop3 = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _EquipSelectCreator.Get("Prop3").SetProp("Text", _EquipSelect_Prop3);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern, with the two price orders for equipment.
    /// </summary>
    private void EquipSelect_Price_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "价格",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "EquipSelect_Price_Popup_Item_Click",
            "SelectItem", _EquipSelect_Price,
            "Data", _EquipSelect_Price_Items
        );
    }

    /// <summary>
    /// Stores a changed equipment price order and refreshes the Price button after the frame ends.
    /// </summary>
    private IEnumerator EquipSelect_Price_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_EquipSelect_Price != selectedData) {
            _EquipSelect_Price = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _EquipSelectCreator.Get("Price").SetProp("Text", _EquipSelect_Price);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same position and size as the card name input.
    /// </summary>
    private void OnTradingSearchScrollInputCreate(GameObject go) {
        go.transform.localPosition = new Vector3(-190, 170);
        go.SetProp("Size", new Vector3(460, 60));
    }

    /// <summary>
    /// Two wide buttons at x 40, 70 units apart, each labeled with its current choice.
    /// </summary>
    private void OnTradingSearchScrollSelectCreate(GameObject go) {
        switch (go.name) {
            case "Job":
                go.transform.localPosition = new Vector3(40, 100);
                go.SetProp("Size", new Vector3(460, 60));
                go.GetComponent<GSUIClick>().MethodName = "ScrollSelect_Job_Click";
                go.SetProp("Text", _ScrollSelect_Job);
                break;

            case "Price":
                go.transform.localPosition = new Vector3(40, 30);
                go.SetProp("Size", new Vector3(460, 60));
                go.GetComponent<GSUIClick>().MethodName = "ScrollSelect_Price_Click";
                go.SetProp("Text", _ScrollSelect_Price);
                break;
        }
    }

    /// <summary>
    /// Same two-line job popup as the card tab, but it keeps its own choice in _ScrollSelect_Job.
    /// </summary>
    private void ScrollSelect_Job_Click() {
        _PopupCreator.Add(
            "TwoLine", true,
            "Caption", "兵种",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "ScrollSelect_Job_Popup_Item_Click",
            "SelectItem", _ScrollSelect_Job,
            "Data", _ScrollSelect_Job_Items
        );
    }

    /// <summary>
    /// Stores a changed scroll job and refreshes the Job button after the frame ends.
    /// </summary>
    private IEnumerator ScrollSelect_Job_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_ScrollSelect_Job != selectedData) {
            _ScrollSelect_Job = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();

            _ScrollSelectCreator.Get("Job").SetProp("Text", _ScrollSelect_Job);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Same popup pattern, with the two price orders for scrolls.
    /// </summary>
    private void ScrollSelect_Price_Click() {
        _PopupCreator.Add(
            "TwoLine", false,
            "Caption", "价格",
            "Target", this,
            "CloseMethod", "Popup_Close",
            "SelectMethod", "ScrollSelect_Price_Popup_Item_Click",
            "SelectItem", _ScrollSelect_Price,
            "Data", _ScrollSelect_Price_Items
        );
    }

    /// <summary>
    /// Stores a changed scroll price order and refreshes the Price button after the frame ends.
    /// </summary>
    private IEnumerator ScrollSelect_Price_Popup_Item_Click() {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (_ScrollSelect_Price != selectedData) {
            _ScrollSelect_Price = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();
            _ScrollSelectCreator.Get("Price").SetProp("Text", _ScrollSelect_Price);
        } else {
            Popup_Close();
        }
    }

    /// <summary>
    /// Sends "Close_Click" to the popup returned by _PopupCreator.Get(); every popup callback ends
    /// up here, whether or not the choice changed.
    /// </summary>
    private void Popup_Close() {
        _PopupCreator.Get().Send("Close_Click");
    }

    #endregion Creators Callback

    #region Utility Methods

    /// <summary>
    /// 全部 becomes empty so Next_Click skips the Star item; any other label passes through
    /// unchanged.
    /// </summary>
    private string GetStarValue(string starSelect) {
        if (starSelect == "全部") {
            return string.Empty;
        }
        return starSelect;
    }

    /// <summary>
    /// 全部 is checked first because it has no trailing digit to parse.
    /// </summary>
    private string GetPropertyValue(string propertySelect) {

        if (propertySelect == "全部") {
            return string.Empty;
        }

        // Takes only the last character and adds one: "高于 7" gives 7, then 8, then "8". The
        // thresholds must therefore be single digits.
        return (Convert.ToInt32(propertySelect.Substring(propertySelect.Length - 1, 1)) + 1).ToString();
    }

    private string GetActionPointValue(string actionPointSelect) {
        if (actionPointSelect == "全部") {
            return string.Empty;
        }

        // Same last-digit-plus-one rule: "高于 2" gives "3".
        return (Convert.ToInt32(actionPointSelect.Substring(actionPointSelect.Length - 1, 1)) + 1).ToString();
    }

    private string GetMaxGrowAmountValue(string maxGrowAmountSelect) {
        // Matches whole labels; 全部 and any unlisted label fall to the default, which yields no
        // filter.
        switch (maxGrowAmountSelect) {
            case "高于 500":
                return "500";

            case "高于 1000":
                return "1000";

            case "高于 1500":
                return "1500";

            case "高于 2000":
                return "2000";

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// "无","+ 攻击","+ 防御","+ 智力","+ 速度","+ 物伤","+ 物免","+ 兵力","+ 自动恢复","+ 行动点"
    /// </summary>
    private string GetPropValue(string propSelect) {
        // 无 and any unlisted label return empty, which Next_Click treats as no filter for that
        // slot; "+ 自动恢复" and "+ 行动点" map to "Recover" and "AP".
        switch (propSelect) {
            case "+ 攻击":
                return "Attack";

            case "+ 防御":
                return "Defense";

            case "+ 智力":
                return "Wit";

            case "+ 速度":
                return "Speed";

            case "+ 物伤":
                return "Hurt";

            case "+ 物免":
                return "Protect";

            case "+ 兵力":
                return "Amount";

            case "+ 自动恢复":
                return "Recover";

            case "+ 行动点":
                return "AP";

            default:
                return string.Empty;
        }
    }

    private string GetLevelValue(string levelSelect) {
        if (levelSelect == "全部") {
            return string.Empty;
        }
        return levelSelect.Substring(levelSelect.Length - 1, 1);
    }

    /// <summary>
    /// 全部 becomes empty so no Job item is added; any other label is sent as is.
    /// </summary>
    private string GetJobValue(string jobSelect) {
        if (jobSelect == "全部") {
            return string.Empty;
        }

        return jobSelect;
    }

    private string GetPriceValue(string priceSelect) {
        // Any label other than the two sort orders gives empty, which Next_Click still adds as the
        // Price value because it adds Price without a check.
        switch (priceSelect) {
            case "从低到高":
                return "Low";

            case "从高到低":
                return "High";

            default:
                return string.Empty;
        }
    }

    #endregion Utility Methods

    #region Listeners

    /// <summary>
    /// Shares its name with the command Next_Click posts, and parses command.Data as a
    /// DTradingSearchResult. On success it sends Close_Click to this object, which shrinks and
    /// removes the panel. On failure it shows FailReason, and the panel stays open with its filters
    /// intact.
    /// </summary>
    private void T_S(SocketCommand command) {
        DTradingSearchResult result = ZGCJSONConverter.Instance.ConvertTo<DTradingSearchResult>(command.Data);

        if (result.IsSuccess) {
            this.Send("Close_Click");
        } else {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    #endregion Listeners
}
