/*
 * Shows one claimable reward. The item number from Data is looked up, and the item and its ImageID
 * are stored as properties. OnImageIDChange then turns that ID into a sprite name, and the label
 * shows the quantity.
 */
using UnityEngine;

using ZGC.Data.PC;
using ZGC.Business.Core.Helper;
using GameSeed.Framework;

public class ArenaCheckItemAward_MB : MonoBehaviour
{

    public UISprite Item;

    public UILabel Qty;

    private void OnDataChange()
    {
        var data = this.GetProp<DBattleItem>("Data");

        var item = BaseDataHelper.GetItem(data.Nr);

        this.SetProp("DItem", item);

        this.SetProp("ImageID", item.ImageID);

        // A quantity of 5 shows as "x 5".
        Qty.text = string.Format("x {0}", data.Qty);
    }

    private void OnImageIDChange()
    {
        var imagePath = this.GetProp<string>("ImageID");

        var sItem = GameSetting.GetItemSetting(imagePath);

        // When no setting matches the ImageID, the sprite is left unchanged.
        if (sItem != null)
        {
            Item.spriteName = sItem.ItemSpriteName;
        }
    }

}
