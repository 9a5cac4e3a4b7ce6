/*
 * Shows one reward entry of a mission result. OnDataChange looks up the item record for the item
 * number in "Data", stores it as "DItem", and sets "ImageID", which OnImageIDChange maps to a
 * sprite. "Qty" is shown as "x" followed by the count.
 */
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;

public class MissionCompleteItem_MB : MonoBehaviour{
    
    public UISprite Item;
    public UILabel Qty;
    
    void OnDataChange(){

        DItem _DItemData = BaseDataHelper.GetItem(this.GetProp<string>("Data"));
        this.SetProp("DItem", _DItemData);
        this.SetProp("ImageID", _DItemData.ImageID);

    }

    void OnImageIDChange(){

        var prop = this.GetProp<string>("ImageID");
        SItem setting = GameSetting.GetItemSetting(prop);
        if (setting != null) {            
            Item.spriteName = setting.ItemSpriteName;
        }
        
    }
    
    void OnQtyChange(){
        
        Qty.text = string.Format("x {0}", this.GetProp<int>("Qty"));

    }

}
