/*
 * Fills one row of the player's trade listings from a DTradingItem: the name comes from its base
 * item, price and quantity from the listing, and the icon from ImageID. Clicks go to an Item_Click
 * callback set by the owner, which receives this row and its listing.
 */
using System;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Store;

public class TradingSelfItem_MB : MonoBehaviour
{
    public UILabel Name;

    public UILabel Price;

    public UILabel PriceLabel;

    public UILabel Qty;

    public UILabel QtyLabel;

    public UISprite Item;

    public UISprite ItemBG;

    public UISprite ItemBR;

    public UISprite Currency;

    void OnDataChange()
    {
        var data = this.GetProp<DTradingItem>("Data");
        var item = BaseDataHelper.GetItem(data.ItemNr);
        // For "Equim" items the quantity is labelled as durability.
        if (item.Type == "Equim")
            this.QtyLabel.text = "耐久";

        // Stored as a property; OnImageIDChange resolves it through GameSetting.GetItemSetting and
        // leaves the sprite unchanged when no setting is found.
        this.SetProp("ImageID", item.ImageID);
        this.Name.text = item.Name;

        this.Price.text = data.Price.ToString();
        this.Qty.text = data.Qty.ToString();
    }

    void OnImageIDChange()
    {
        var imageID = this.GetProp<string>("ImageID");
        SItem item = GameSetting.GetItemSetting(imageID);
        if (item != null)
        {
            Item.spriteName = item.ItemSpriteName;
        }
    }

    /// <summary>
    /// Item_Click must be set before the row is clicked.
    /// </summary>
    void TradingItemBox_Click() { this.GetProp<Action<TradingSelfItem_MB, DTradingItem>>("Item_Click").Invoke(this, this.GetProp<DTradingItem>("Data")); }
}
