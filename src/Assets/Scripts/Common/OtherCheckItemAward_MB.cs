/*
 * Shows one reward: the DBattleItem in Data is looked up by Nr, the item and its ImageID are
 * stored as props, and the quantity is shown as "x N". OnImageIDChange then sets the sprite from
 * that ID.
 */
using UnityEngine;
using ZGC.Data.Main;
using ZGC.Data.PC;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;

public class OtherCheckItemAward_MB : MonoBehaviour
{
    public UISprite Item;
    public UILabel Qty;

    void OnDataChange()
    {
        DBattleItem data = this.GetProp<DBattleItem>("Data");
        DItem dItem = BaseDataHelper.GetItem(data.Nr);
        this.SetProp("DItem", dItem);
        this.SetProp("ImageID", dItem.ImageID);
        Qty.text = string.Format("x {0}", data.Qty);
    }

    void OnImageIDChange()
    {
        string value = this.GetProp<string>("ImageID");
        SItem sItem = GameSetting.GetItemSetting(value);
        // If no setting exists for the ID, the current sprite is kept.
        if (sItem != null)
        {
            Item.spriteName = sItem.ItemSpriteName;
        }
    }

}
