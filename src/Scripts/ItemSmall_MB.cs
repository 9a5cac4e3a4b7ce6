/*
 * Fills a small item tile from whatever record is stored under "Data", branching on its runtime
 * type: player items, base equipment, base items, store items, store items with a quantity, and
 * battle items. Each branch sets the name label directly and writes the "Qty", "ImageID" and
 * sometimes "Depletion" properties. OnQtyChange, OnDepletionChange and OnImageIDChange read those
 * properties to update the shared Qty label and the background sprite. OnItemStateChange shows the
 * frame overlay that matches the "ItemState" property.
 */
using UnityEngine;

public class ItemSmall_MB : MonoBehaviour{
    
    public UISprite BG;
    public UILabel Name;
    public UILabel Qty;
    
    public GameObject ItemStateContain;
    
    public GameObject ItemStateBG;
    public GameObject ItemState_Gain;
    public GameObject ItemState_Damage;
    public GameObject ItemState_CardGain;
    
    /// <summary>
    /// Holds the state applied by the previous OnItemStateChange call; it starts at the enum's
    /// default zero value.
    /// </summary>
    ItemStateType _OldItemState;
    ItemStateType _NewItemState;

    //设置数据
    void OnDataChange(){

        // Null, or any type not tested below, falls through every branch and leaves the tile
        // unchanged.
        var Data = this.GetProp("Data");

        if (Data is ZGC.Data.Main.DPlayerItem) {

            var dData = (ZGC.Data.Main.DPlayerItem) Data;

            //名称
            var DItemData = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(dData.Nr);
            Name.text = GameDataHelper.ConvertSpaceToNewLine(DItemData.Name);
            //数量
            this.SetProp("Qty", dData.Qty);
            //耐久
            if (DItemData.Type == "Equim") {
                this.SetProp("Depletion", dData.Qty);
            }
            //物品图片
            this.SetProp("ImageID", DItemData.ImageID);


        } else if (Data is ZGC.Data.Base.DEquim) {

            var dData = (ZGC.Data.Base.DEquim) Data;

            //名称
            Name.text = GameDataHelper.ConvertSpaceToNewLine(dData.Name);
            //数量(固定为1)
            this.SetProp("Qty", 1);
            //耐久
            this.SetProp("Depletion", dData.Depletion);
            //物品图片
            this.SetProp("ImageID", dData.ImageID);

        } else if (Data is ZGC.Data.Base.DItem) {
            
            var dData = (ZGC.Data.Base.DItem) Data;

            //名称
            Name.text = GameDataHelper.ConvertSpaceToNewLine(dData.Name);
            //数量(固定为1)
            this.SetProp("Qty", 1);
            //物品图片
            this.SetProp("ImageID", dData.ImageID);

        } else if (Data is ZGC.Data.Store.DStoreItem ) {
            
            var dData = (ZGC.Data.Store.DStoreItem) Data;
            //名称
            var DItemData = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(dData.ItemNr);
            Name.text = GameDataHelper.ConvertSpaceToNewLine(DItemData.Name);
            //数量(固定为∞)
            this.SetProp("Qty", "∞");
            //物品图片
            this.SetProp("ImageID", DItemData.ImageID);

        } else if (Data is ZGC.Data.Store.DBStoreItem) {
            
            var dData = (ZGC.Data.Store.DBStoreItem) Data;
            //名称
            var DItemData = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(dData.ItemNr);
            Name.text = GameDataHelper.ConvertSpaceToNewLine(DItemData.Name);
            //数量
            this.SetProp("Qty", dData.Qty);
            //物品图片
            this.SetProp("ImageID", DItemData.ImageID);

        } else if (Data is ZGC.Data.PC.DBattleItem) {

            var dData = (ZGC.Data.PC.DBattleItem) Data;
            //名称
            var DItemData = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(dData.Nr);
            Name.text = GameDataHelper.ConvertSpaceToNewLine(DItemData.Name);
            //数量
            this.SetProp("Qty", dData.Qty);
            //物品图片
            this.SetProp("ImageID", DItemData.ImageID);

        }
        
    }

    //个数发生变化
    void OnQtyChange(){

        var prop = this.GetProp("Qty").ToString();
        // Long text gets the smaller scale: "12345" (5 characters) uses 18, and "999" uses 22.
        Qty.transform.localScale = prop.Length > 4 ? new Vector3(18f, 18f) : new Vector3(22f, 22f);
        Qty.text = prop;
        
    }

    //耐久发生变化
    void OnDepletionChange(){

        // The prefix counts toward Length: a one-digit value gives 4 characters and scale 22,
        // while two or more digits give 18. This handler writes the same Qty label as OnQtyChange,
        // so whichever runs later sets the text.
        var prop = string.Format("耐久 {0}", this.GetProp("Depletion"));
        Qty.transform.localScale = prop.Length > 4 ? new Vector3(18f, 18f) : new Vector3(22f, 22f);
        Qty.text = prop;
        
    }

    void OnImageIDChange(){

        var prop = this.GetProp<string>("ImageID");
        SItem setting = GameSetting.GetItemSetting(prop);
        // An image ID with no item setting leaves the previous background sprite in place.
        if (setting != null) {
            
            BG.spriteName = setting.ItemSpriteName;

        }
        
    }
    
    //物品边框状态变化
    void OnItemStateChange(){
        
        _NewItemState = this.GetProp<ItemStateType>("ItemState");
        // The overlays are toggled only when the state actually changes. None hides the container
        // and background, and each other state shows just its own overlay.
        if (_NewItemState != _OldItemState) {
            
            ItemStateContain.SetActive(_NewItemState != ItemStateType.None);

            ItemStateBG.SetActive(_NewItemState != ItemStateType.None);
            ItemState_Gain.SetActive(_NewItemState == ItemStateType.Gain);
            ItemState_Damage.SetActive(_NewItemState == ItemStateType.Damage);
            ItemState_CardGain.SetActive(_NewItemState == ItemStateType.CardGain);

        }
        _OldItemState = _NewItemState;
        
    }

}
