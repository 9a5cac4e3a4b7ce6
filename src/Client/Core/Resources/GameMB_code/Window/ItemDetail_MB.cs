/*
 * Item detail window: setting "Data" fills the description and sell price and creates an item box
 * with the item inside it, and buttons let the player use, sell or close. Use and sale are server
 * requests ("IW_UI", "IW_SI"), and their [SocketCommand] replies close the window on success or
 * show the parsed failure reason. DPlayerItem, DisplayUse, DisplaySale and TradePosition are read
 * here but never set in this class. Close_Click shrinks Main and removes the "ItemDetail"
 * creator's objects after the 0.25 s tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameSeed.Communication.Common;
using ZGC.Data;

using ZGC.Data.Main;
using ZGC.Business.Core.Helper;
using ZGC.Data.IW;
using ZGC.Data.Base;

/// <summary>
/// Require PRF_ : ItemDetail
/// </summary>
public class ItemDetail_MB : MonoBehaviour
{
    public GameObject Main;

    public UILabel Description;
    public UILabel Copper;

    //Prefabs
    GamePRFCreator _ItemBoxCreator;
    GamePRFCreator _ItemCreator;


    //Awake
    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        _ItemBoxCreator = this.GetCrtr("ItemDetailItemBox");
        _ItemCreator = this.GetCrtr("ItemDetailItem");
    }

    #region Start

    void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
    }
    #endregion

    #region OnDataChange

    void OnDataChange()
    {
        var data = this.GetProp("Data");

        if (data is DItem)
        {
            DItem item = (DItem)data;

            Description.text = item.Description;
            // Equipment ("Equim") is priced with the DPlayerItem quantity, so that prop must be
            // set for equipment; other items are priced for a single unit.
            int copper = item.Type == "Equim" ? ItemHelper.GetSellPrice(item.Nr, this.GetProp<DPlayerItem>("DPlayerItem").Qty) : ItemHelper.GetSellPrice(item.Nr, 1);
            Copper.text = copper > 0 ? string.Format("出售可得 [ff1919]{0}[-] 铜币", copper) : "不可出售";
            // CanTrade is what the Sale button's Enabled state reads when that button is created.
            this.SetProp("CanTrade", copper > 0);
        }

        // The box is created whether or not Data is a DItem; a non-DItem value still gets a box
        // but leaves the description and price untouched.
        _ItemBoxCreator.Add(new object[] { "Data", data });
    }
    #endregion

    #region OnXXCreate

    void OnItemDetailItemBoxCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(-160f, 0f);
        // Points the item creator at this box's ItemContain so the item is created inside the box;
        // this must happen before Add.
        _ItemCreator.Parent = go.GetComponent<ItemBox_MB>().ItemContain;
        _ItemCreator.Add(new object[] { "Data", go.GetProp("Data"), "Qty", string.Empty });
    }

    void OnItemDetailButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Use":
                go.transform.localPosition = new Vector3(-100f, -120f);
                go.SetProp("Text", "使用");
                go.SetProp("Size", new Vector3(180f, 60f));
                go.GetComponent<GSUIClick>().MethodName = "Use_Click";
                go.SetActive(this.GetProp<bool>("DisplayUse"));
                break;
            case "Sale":
                go.transform.localPosition = new Vector3(100f, -120f);
                go.SetProp("Text", "出售");
                go.SetProp("Enabled", this.GetProp<bool>("CanTrade"));
                // TradePosition replaces the position set two lines up, so that earlier value has
                // no effect.
                go.transform.localPosition = this.GetProp<Vector3>("TradePosition");
                go.SetProp("Size", new Vector3(180f, 60f));
                go.GetComponent<GSUIClick>().MethodName = "Sale_Click";
                go.SetActive(this.GetProp<bool>("DisplaySale"));
                break;
            case "Close":
                go.transform.localPosition = new Vector3(240f, 120f);
                go.SetProp("Text", "X");
                go.SetProp("Size", new Vector3(80f, 60f));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;
        }
    }
    #endregion

    #region Use_Click

    void Use_Click()
    {
        var item = this.GetProp("Data");
        // DBox is tested first, so a value matching both types opens the DrawBox window instead of
        // being used.
        if (item is DBox)
        { 
            this.GetCrtr("DrawBox").Add(new object[]{ "Data", item });
            this.Send("Close_Click");
        }
        else if (item is DItem)
        {
            GameService.Instance.PostGame("IW_UI", new DUserItem() { ItemNr = ((DItem)item).Nr, Qty = 1 });
        }
    }

    [SocketCommand]
    void IW_UI(SocketCommand command)
    {
        var result = ZGCJSONConverter.Instance.ConvertTo<DUseItemResult>(command.Data);

        if (result.IsSuccess)
            this.Send("Close_Click");
        else
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
    }
    #endregion

    #region Sale_Click

    void Sale_Click()
    {
        var sender = this.GetSender();
        // A disabled Sale button still reaches here, so the click is dropped unless the sending
        // button's Enabled prop is true.
        if (!sender.GetProp<bool>("Enabled"))
            return;

        var item = this.GetProp<DPlayerItem>("DPlayerItem");

        string itemType = BaseDataHelper.GetItem(item.Nr).Type;


        // Stackable items with more than one unit ask for a quantity up to Qty, showing the prompt
        // while the choice is 0 and a confirmation otherwise. Equipment and single items confirm a
        // sale of exactly 1.
        if (itemType != "Equim" && item.Qty > 1)
        {
            string txt = "请选择出售数量";
            GameMsgMgt.Instance.MsgNumberQuestion(txt, item.Qty, (qty) =>
                qty == 0 ? txt : string.Format("您确定出售 [ff1919]{0}[-] 个 [ff1919]{1}[-] 吗？", qty, BaseDataHelper.GetItem(item.Nr).Name)
                , qty => GameService.Instance.PostGame("IW_SI", new DSellItem() { ID = item.ID, Qty = qty }));
        }
        else
        {
            GameMsgMgt.Instance.MsgStringQuestion(string.Format("您确定出售 [ff1919]{0}[-] 吗？", BaseDataHelper.GetItem(item.Nr).Name),
                () => GameService.Instance.PostGame("IW_SI", new DSellItem() { ID = item.ID, Qty = 1 }));
        }
    }

    [SocketCommand]
    void IW_SI(SocketCommand command)
    {
        var result = ZGCJSONConverter.Instance.ConvertTo<DSellItemResult>(command.Data);

        if (result.IsSuccess)
            this.Send("Close_Click");
        else
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
    }


    #endregion
    IEnumerator Close_Click()
    {
        GSTweenExtends.ScaleTo(Main, "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("ItemDetail").RemoveAll();
    }
}
