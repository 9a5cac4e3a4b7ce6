/*
 * Shows one mission award. OnDataChange looks up the item record for the award's item number,
 * stores it as "DItem", and writes its ImageID for OnImageIDChange to map to a sprite. It also
 * sets the quantity label to "x" and the count, for example "x 3". An image ID with no setting
 * leaves the sprite unchanged.
 */
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;
using ZGC.Data.Main;

public class MissionItemAward_MB : UnityEngine.MonoBehaviour{

    public UISprite Item;
    public UILabel Qty;

    void OnDataChange(){

        DMissionInfoAward awardData = this.GetProp<DMissionInfoAward>("Data");

        DItem _DItemData = BaseDataHelper.GetItem(awardData.ItemNr);
        this.SetProp("DItem", _DItemData);
        this.SetProp("ImageID", _DItemData.ImageID);
        Qty.text = string.Format("x {0}", awardData.Qty);

    }

    void OnImageIDChange(){

        var prop = this.GetProp<string>("ImageID");
        SItem setting = GameSetting.GetItemSetting(prop); 
        if (setting != null) {            
            Item.spriteName = setting.ItemSpriteName;
        }
        
    }
    

}
