/*
 * One daily check-in reward cell, where each handler maps a property onto the display. Data is
 * looked up as an item number, which gives DItem and ImageID. ImageID picks the sprite, left
 * unchanged when no setting matches. Qty shows "x n", Day shows "第n天", and HasCheck toggles the
 * claimed marker.
 */
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;

public class DayCheckItem_MB : MonoBehaviour
{
    public UISprite Item;
    public UILabel Qty;
    public UILabel Day;
    public GameObject State; //已领取显示

    private void OnDataChange()
    {
        // The item number must resolve, because the result is dereferenced without a check.
        DItem _DItem = BaseDataHelper.GetItem(this.GetProp<string>("Data"));
        this.SetProp("DItem", _DItem);
        this.SetProp("ImageID", _DItem.ImageID);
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

    private void OnQtyChange()
    {
        Qty.text = string.Format("x {0}", this.GetProp<int>("Qty"));
    }

    private void OnDayChange()
    {
        Day.text = string.Format("第{0}天", this.GetProp<int>("Day"));
    }

    private void OnHasCheckChange()
    {
        State.SetActive(this.GetProp<bool>("HasCheck"));
    }
}
