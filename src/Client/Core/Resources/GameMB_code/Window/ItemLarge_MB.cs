/*
 * Large item display driven by a chain of props. Data is reduced to an item number in ItemNr,
 * ItemNr is looked up in base data to fill Name and Description and set ImageID, and ImageID
 * selects the background sprite from the item settings.
 */
using UnityEngine;
using GameSeed.Communication.Common;
using ZGC.Business.Core;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Business.Core.Helper;
using ZGC.Data.Main;
using ZGC.Data.Store;

/// <summary>
/// Require Script: PlayScene
/// </summary>
public class ItemLarge_MB : MonoBehaviour
{
    //表现物体
    public UISprite BG;

    public UILabel Name;
    public UILabel Description;

    #region OnDataChange
    void OnDataChange()
    {
        var data = this.GetProp("Data");
        // Each supported data type stores its number in a different field; a type not listed here
        // leaves ItemNr as it was.
        if (data is DPlayerItem)
        {
            this.SetProp("ItemNr", ((DPlayerItem)data).Nr);
        }
        else if (data is DItem)
        {
            this.SetProp("ItemNr", ((DItem)data).Nr);
        }
        else if (data is DStoreItem)
        {
            this.SetProp("ItemNr", ((DStoreItem)data).ItemNr);
        }
        else if (data is DBStoreItem)
        {
            this.SetProp("ItemNr", ((DBStoreItem)data).ItemNr);
        }
        else if (data is DTradingSearchResultItem)
        {
            this.SetProp("ItemNr", ((DTradingSearchResultItem)data).ItemNr);
        }
        else if (data is DTradingItem)
        {
            this.SetProp("ItemNr", ((DTradingItem)data).ItemNr);
        }
        else if (data is ZGC.Data.PC.DBattleItem)
        {
            this.SetProp("ItemNr", ((ZGC.Data.PC.DBattleItem)data).Nr);
        }
        else if (data is DArenaShopItem)
        {
            this.SetProp("ItemNr", ((DArenaShopItem)data).ItemNr);
        }
    }
    #endregion

    #region OnItemNrChange
    void OnItemNrChange()
    {
        string itemNr = this.GetProp<string>("ItemNr");
        // An empty or null number stops here, so the labels and image keep their previous values.
        if (string.IsNullOrEmpty(itemNr))
            return;

        DItem item = BaseDataHelper.GetItem(itemNr);
        Name.text = item.Name;
        Description.text = item.Description;
        this.SetProp("ImageID", item.ImageID);        
    }
    #endregion

    #region OnImageIDChange
    void OnImageIDChange()
    {
        string imageId = this.GetProp<string>("ImageID");
        SItem itemSetting = GameSetting.GetItemSetting(imageId);
        // With no setting for the image ID, the sprite is left unchanged.
        if (itemSetting != null)
            BG.spriteName = itemSetting.ItemSpriteName;
    }
    #endregion
}
