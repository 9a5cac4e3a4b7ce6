/*
 * Shows one recharge reward. It looks the item up by number, stores DItem and ImageID as
 * properties, and shows "x qty". OnImageIDChange maps ImageID to a sprite and keeps the current
 * sprite when no setting matches.
 */
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Business.View.UI;
using ZGC.Data.Base;
using ZGC.Data.Main;

public class ChargingItemAward_MB : MonoBehaviour
{
    public UISprite Item;
    public UILabel Qty;

    private void OnDataChange()
    {
        DChargingAward _ChargingAwardInfo = this.GetProp<DChargingAward>("Data");
        // Data must be set and its ItemNr must resolve, because both are dereferenced without a
        // check.
        DItem _DItem = BaseDataHelper.GetItem(_ChargingAwardInfo.ItemNr);
        this.SetProp("DItem", _DItem);
        this.SetProp("ImageID", _DItem.ImageID);
        Qty.text = string.Format("x {0}", _ChargingAwardInfo.Qty);
    }

    private void OnImageIDChange()
    {
        string _ImageID = this.GetProp<string>("ImageID");
        SItem _SItem = GameSetting.GetItemSetting(_ImageID);
        if (_SItem != null)
        {
            Item.spriteName = _SItem.ItemSpriteName;
        }
    }
}
