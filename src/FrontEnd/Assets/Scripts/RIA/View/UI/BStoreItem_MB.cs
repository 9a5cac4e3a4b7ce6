/*
 * Shows one store entry bought with gold and forwards its clicks to callbacks the owner stores as
 * properties. OnCreate wires the button to GoldBuy_Click, OnDataChange fills name, quantity and
 * image, and OnImageIDChange resolves the sprite.
 */
using UnityEngine;
using ZGC.Data.Store;
using ZGC.Data.Base;
using ZGC.Business.Core.Helper;

public class BStoreItem_MB : MonoBehaviour {

    public UILabel Name;
    public UILabel Qty;
    public UILabel QtyLabel;
    public UISprite Item;
    public UISprite ItemBG;

    private GameObject _Button;

    void OnCreate(GameObject go) {
        // Kept so OnDataChange can update the button's Enabled state later.
        this._Button = go;
        DBStoreItem data = this.GetProp<DBStoreItem>("Data");

        go.transform.localPosition = new Vector3(130, 0, -1);
        go.SetProp("Text", "金币购买");
        go.GetComponent<GSUIClick>().MethodName = "GoldBuy_Click";
        go.SetProp("Gold", data.Gold);
        go.SetProp("Enabled", data.Qty != 0);	//做商店时使用		
        go.SetProp("Size", new Vector3(130, 60));
        go.GetOrAddC<UIDragPanelContents>();
    }

    void CopperBuy_Click() {
        this.GetProp<System.Action<DBStoreItem>>("CopperButton_Click")(
            this.GetProp<DBStoreItem>("Data"));
    }

    void GoldBuy_Click() {
        this.GetProp<System.Action<DBStoreItem>>("GoldButton_Click")(
            this.GetProp<DBStoreItem>("Data"));
    }

    void OnDataChange() {
        DBStoreItem data = this.GetProp<DBStoreItem>("Data");
        DItem item = BaseDataHelper.GetItem(data.ItemNr);
        this.SetProp("ImageID", item.ImageID);
        this.Name.text = item.Name;

        // With zero left, the number is cleared and QtyLabel's text is replaced.
        if (data.Qty == 0) {
            this.Qty.text = string.Empty;
            this.QtyLabel.text = "已售完";
        } else {
            this.Qty.text = data.Qty.ToString();
        }

        // Null until OnCreate runs, and OnCreate then applies the same Qty != 0 rule.
        if (this._Button != null) {
            this._Button.SetProp("Enabled", data.Qty != 0);
        }
    }

    void OnImageIDChange() {
        string ImageID = this.GetProp<string>("ImageID");
        SItem setItem = GameSetting.GetItemSetting(ImageID);
        // An unknown image ID leaves the previous sprite in place.
        if (setItem != null) {
            this.Item.spriteName = setItem.ItemSpriteName;
        }
    }

    void BStoreItemBox_Click() {
        // Passes both this component and its data, so the handler can tell which row was clicked.
        this.GetProp<System.Action<BStoreItem_MB, DBStoreItem>>("Item_Click")(
            this, this.GetProp<DBStoreItem>("Data"));
    }
}
