/*
 * Shows the details of one trade item in a popup and handles two kinds of data: a DPlayerItem the
 * player may list for sale, or a DTradingItem already on sale that can be withdrawn. The creator
 * callbacks place the buttons, item box, price input and quantity picker, and show each one only
 * for the kind of data it serves. OnDataChange fills the labels and, for sellable items, stores a
 * LimitGold minimum that OnSell_Click checks later. Edits to the price input are parsed into
 * _Price. Sell and take-off requests go to the game service, and the T_OS and T_TO replies close
 * the popup on success or show the failure reason.
 */
using System;
using System.Collections;
using GameSeed.Communication.Common;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.Main;
using ZGC.Data.Store;

public class TradingSelfItemDetail_MB : MonoBehaviour
{
    public GameObject Main;

    public UILabel Description;

    public UILabel Qty;

    public UILabel QtyLabel;

    public UILabel Price;

    public UILabel PriceLabel;

    public UISprite Currency;

    /// <summary>
    /// Creator of the price input; UpdateOKButton reads the text of its current instance.
    /// </summary>
    private GamePRFCreator _InputCreator;

    /// <summary>
    /// Creator of the quantity picker; OnSell_Click reads its "Value" property as the quantity to
    /// list.
    /// </summary>
    private GamePRFCreator _NumberCreator;

    /// <summary>
    /// Creator of the item icon placed inside the item box's ItemContain.
    /// </summary>
    private GamePRFCreator _ItemCreator;

    /// <summary>
    /// Last parsed asking price. It is 0 until the input is first parsed, and it is reset to 0
    /// whenever the text is not a valid integer.
    /// </summary>
    private int _Price;

    void Awake()
    {
        // Adds the GameCMDListener component, then caches the three child creators so the create
        // callbacks and click handlers can reach them.
        this.GetOrAddC<GameCMDListener>();

        this._InputCreator = this.GetCrtr("TradingSelfItemDetailInput");
        this._NumberCreator = this.GetCrtr("TradingSelfItemDetailNumber");
        this._ItemCreator = this.GetCrtr("TradingSelfItemDetailItem");
    }

    void Start()
    {
        // Starts at full scale; Close_Click later shrinks the popup to AnimVect_0.
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    /// <summary>
    /// Waits the same 0.25 seconds as the shrink animation before removing every instance from the
    /// TradingSelfItemDetail creator, so the popup is destroyed only after the animation has
    /// played.
    /// </summary>
    IEnumerator Close_Click()
    {
        Main.ScaleTo(new object[] { "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack" });
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("TradingSelfItemDetail")
            .RemoveAll();
    }

    /// <summary>
    /// OnSell and TakeOff share one position. At most one of them is active, because each is shown
    /// only for its own data type; if Data is neither type, both stay hidden.
    /// </summary>
    void OnTradingSelfItemDetailButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "OnSell":
                go.transform.localPosition = new Vector3(0f, -150f);
                go.SetProp("Text", "确定");
                go.SetProp("Size", new Vector3(180f, 60f));
                go.GetComponent<GSUIClick>()
                  .MethodName = "OnSell_Click";
                go.SetActive(this.GetProp("Data") is DPlayerItem);
                break;

            case "TakeOff":
                go.transform.localPosition = new Vector3(0f, -150f);
                go.SetProp("Text", "下架");
                go.SetProp("Size", new Vector3(180f, 60f));
                go.GetComponent<GSUIClick>()
                  .MethodName = "TakeOff_Click";
                go.SetActive(this.GetProp("Data") is DTradingItem);
                break;

            case "Close":
                go.transform.localPosition = new Vector3(240f, 150f);
                go.SetProp("Text", "X");
                go.SetProp("Size", new Vector3(80f, 60f));
                go.GetComponent<GSUIClick>()
                  .MethodName = "Close_Click";
                break;
        }
    }

    /// <summary>
    /// Places the item box and picks its click handler by data type. Any Data that is not a
    /// DPlayerItem is cast to DTradingItem, so the listing's ItemNr is resolved to base item data
    /// for the icon.
    /// </summary>
    void OnTradingSelfItemDetailItemBoxCreate(GameObject go)
    {
        // Parent is set before Add so the icon is created inside this box's ItemContain.
        this._ItemCreator.Parent = go.GetComponent<ItemBox_MB>().ItemContain;
        var data = this.GetProp("Data");
        if (data is DPlayerItem)
        {
            go.transform.localPosition = new Vector3(-220f, 10f);
            this._ItemCreator.Add("Data", data, "Qty", string.Empty);
            go.GetComponent<GSUIClick>()
              .MethodName = "DPlayerItem_ItemBox_Click";
        }
        else
        {
            go.transform.localPosition = new Vector3(-150f, 10f);
            var item = BaseDataHelper.GetItem(((DTradingItem)data).ItemNr);
            this._ItemCreator.Add("Data", item, "Qty", string.Empty);
            go.GetComponent<GSUIClick>()
              .MethodName = "DTradingItem_ItemBox_Click";
        }
    }

    /// <summary>
    /// Finds the icon under the clicked box and looks up a card by the player item's Nr. If a card
    /// exists, the card detail opens; otherwise the item detail opens. Both are anchored to the
    /// icon's transform.
    /// </summary>
    void DPlayerItem_ItemBox_Click()
    {
        var itemSmall = this.GetSender().GetComponentInChildren<ItemSmall_MB>();
        if (itemSmall == null) return;
        var data = itemSmall.GetProp("Data");
        if (data == null) return;
        var card = BaseDataHelper.GetCard(((DPlayerItem)data).Nr);
        if (card != null)
            this.GetCrtr("CardDetailRO")
                .Add("TargetTransform", itemSmall.transform, "Data", card);
        else
            this.GetCrtr("ItemDetailRO")
                .Add("TargetTransform", itemSmall.transform, "Data", data);
    }

    void DTradingItem_ItemBox_Click()
    {
        var itemSmall = this.GetSender().GetComponentInChildren<ItemSmall_MB>();
        if (itemSmall == null) return;
        var data = itemSmall.GetProp("Data");
        if (data == null) return;
        // This icon holds the base data returned by GetItem, so the card check is a type test here
        // rather than a lookup.
        var card = data as DCard;
        if (card != null)
            this.GetCrtr("CardDetailRO")
                .Add("TargetTransform", itemSmall.transform, "Data", card);
        else
            this.GetCrtr("ItemDetailRO")
                .Add("TargetTransform", itemSmall.transform, "Data", data);
    }

    /// <summary>
    /// The price input exists only for DPlayerItem. Its value changes are sent to Input_Input,
    /// which re-parses the price.
    /// </summary>
    void OnTradingSelfItemDetailInputCreate(GameObject go)
    {
        var data = this.GetProp("Data");
        if (data is DPlayerItem)
        {
            go.transform.localPosition = new Vector3(-70f, -35f);
            go.SetProp("Size", new Vector3(340f, 60f));
            go.SetProp("TextMaxWidth", 248);
            var gSUIInput = go.GetOrAddC<GSUIInput>();
            gSUIInput.SendType = GSSendType.Value;
            gSUIInput.MethodName = "Input_Input";
        }
        else
        {
            go.SetActive(false);
        }
    }

    void Input_Input()
    {
        this.UpdateOKButton();
    }

    /// <summary>
    /// The quantity picker has a minimum of 1 and a maximum of GetQtyByDPlayerItem. It is hidden
    /// for listings and for "Equim" items.
    /// </summary>
    void OnTradingSelfItemDetailNumberCreate(GameObject go)
    {
        var data = this.GetProp("Data");
        if (data is DPlayerItem)
        {
            go.transform.localPosition = new Vector3(10f, 45f);
            go.SetProp("Min", 1);
            var item = BaseDataHelper.GetItem(((DPlayerItem)data).Nr);
            if (item.Type == "Equim")
                go.SetActive(false);
            else
                go.SetProp("Max", GameDataHelper.GetQtyByDPlayerItem((DPlayerItem)data));
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Only the price is re-parsed here; the quantity is read from the picker when the item is
    /// sold.
    /// </summary>
    void NumberValueChange()
    {
        this.UpdateOKButton();
    }

    /// <summary>
    /// Strips every "|" from the input text before parsing. For example, "12|50" becomes "1250", so
    /// _Price is 1250. Text such as "abc" fails to parse and leaves _Price at 0.
    /// </summary>
    void UpdateOKButton()
    {
        var text = this._InputCreator.Get().GetComponent<Input_MB>().Text.text;
        int.TryParse(text.Replace("|", string.Empty), out this._Price);
    }

    /// <summary>
    /// Rejects a price below the LimitGold set by OnDataChange. With a limit of 500, a price of 499
    /// shows the message and returns, while 500 is posted.
    /// </summary>
    void OnSell_Click()
    {
        var limitGold = this.GetProp<int>("LimitGold");
        if (this._Price < limitGold)
        {
            GameMsgMgt.Instance.MsgStringInfo("上架单价不符合要求");
            return;
        }

        // Sends item ID, picker quantity and parsed price under "T_OS"; the reply arrives in the
        // T_OS method below.
        GameService.Instance.PostGame("T_OS", new DTradingOnSell
        {
            ItemID = this.GetProp<DPlayerItem>("Data").ID,
            Qty = this._NumberCreator.Get().GetProp<int>("Value"),
            Price = this._Price
        });
    }

    void TakeOff_Click()
    {
        // Sends only the listing's ID under "T_TO"; T_TO below handles the reply.
        GameService.Instance.PostGame("T_TO", this.GetProp<DTradingItem>("Data").ID);
    }

    /// <summary>
    /// Fills the labels for either data type. A listing only shows its values. A sellable item also
    /// gets a description with its minimum price and trade tax.
    /// </summary>
    void OnDataChange()
    {
        var data = this.GetProp("Data");
        if (data is DTradingItem)
        {
            var tradingItem = (DTradingItem)data;
            var item = BaseDataHelper.GetItem(tradingItem.ItemNr);
            // For "Equim" items the quantity label text is replaced with "耐久", so the number shown
            // is read as durability.
            if (item.Type == "Equim")
                this.QtyLabel.text = "耐久";

            this.Qty.text = tradingItem.Qty.ToString();
            this.Price.text = tradingItem.Price.ToString();
            // For listings, both labels move to x -60 and the currency sprite to x 170, keeping
            // their current y.
            this.QtyLabel.transform.localPosition = new Vector3(-60f, this.QtyLabel.transform.localPosition.y, -1f);
            this.PriceLabel.transform.localPosition = new Vector3(-60f, this.PriceLabel.transform.localPosition.y, -1f);
            this.Currency.transform.localPosition = new Vector3(170f, this.Currency.transform.localPosition.y);
            this.Description.text = string.Empty;
        }
        else if (data is DPlayerItem)
        {
            var playerItem = (DPlayerItem)data;
            var item = BaseDataHelper.GetItem(playerItem.Nr);
            // Each sellable type computes LimitGold and stores it as a property before building
            // the description from TaxRate and MinTax. Items of any other type leave LimitGold and
            // Description untouched.
            if (item.Type == "Equim")
            {
                this.QtyLabel.text = "耐久";
                this.Qty.text = playerItem.Qty.ToString();
                // Moves the quantity value to x 265 for equipment.
                this.Qty.transform.localPosition = new Vector3(265f, this.Qty.transform.localPosition.y, -1f);
                var limitGold = GameDataHelper.GetSellLimitGold(playerItem);
                this.SetProp("LimitGold", limitGold);
                this.Description.text = string.Format("装备售价不能低于 [2bba00]{3}金币[-]{0}每次交易收取 [2bba00]{1}[-] 手续费（最少收取 [2bba00]{2}金币[-]）",
                                                      Environment.NewLine,
                                                      GameData.DTradeSetting.TaxRate,
                                                      GameData.DTradeSetting.MinTax,
                                                      limitGold);
            }
            else if (item.Type == "Card")
            {
                // Looks up the card by the base item's Nr; its StarText fills placeholder {3} of
                // the description.
                var card = BaseDataHelper.GetCard(item.Nr);
                var limitGold = GameDataHelper.GetSellLimitGold(playerItem);
                this.SetProp("LimitGold", limitGold);
                this.Description.text = string.Format("[2bba00]{3}级[-] 武将卡售价不能低于 [2bba00]{4}金币[-]{0}每次交易收取 [2bba00]{1}[-] 手续费（最少收取 [2bba00]{2}金币[-]）",
                                                      Environment.NewLine,
                                                      GameData.DTradeSetting.TaxRate,
                                                      GameData.DTradeSetting.MinTax,
                                                      card.StarText,
                                                      limitGold);
            }
            else if (item.Type == "Scroll")
            {
                var limitGold = GameDataHelper.GetSellLimitGold(playerItem);
                this.SetProp("LimitGold", limitGold);
                this.Description.text = string.Format("卷轴售价不能低于 [2bba00]{3}金币[-]{0}每次交易收取 [2bba00]{1}[-] 手续费（最少收取 [2bba00]{2}金币[-]）",
                                                      Environment.NewLine,
                                                      GameData.DTradeSetting.TaxRate,
                                                      GameData.DTradeSetting.MinTax,
                                                      limitGold);
            }
        }
    }

    /// <summary>
    /// Parses the T_OS reply. On success it sends Close_Click so the shrink animation runs;
    /// otherwise it shows the failure reason parsed by MsgCore.
    /// </summary>
    void T_OS(SocketCommand command)
    {
        var result = ZGCJSONConverter.Instance.ConvertTo<DTradingOnSellResult>(command.Data);
        if (result.IsSuccess)
            this.Send("Close_Click");
        else
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
    }

    void T_TO(SocketCommand command)
    {
        // Same handling for the take-off reply.
        var result = ZGCJSONConverter.Instance.ConvertTo<DTradingTakeOffResult>(command.Data);
        if (result.IsSuccess)
            this.Send("Close_Click");
        else
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
    }
}
