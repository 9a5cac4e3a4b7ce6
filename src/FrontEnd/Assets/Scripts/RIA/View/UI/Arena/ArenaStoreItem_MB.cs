/*
 * Shows one honor-shop entry and its buy button, and hands clicks to callbacks the owner stores as
 * properties. OnCreate wires the button, OnDataChange fills name, quantity and image, and
 * OnImageIDChange maps the image ID to a sprite.
 */
using UnityEngine;
using ZGC.Data.Store;
using ZGC.Data.Base;
using ZGC.Business.Core.Helper;

public class ArenaStoreItem_MB : MonoBehaviour {

    public UILabel Name;
    public UILabel Qty;
    public UILabel QtyLabel;
    public UISprite Item;
    public UISprite ItemBG;

    private GameObject _Button;

    void OnCreate(GameObject go) {
        // The button is kept so later OnDataChange calls can enable or disable it.
        this._Button = go;
        DArenaShopItem data = this.GetProp<DArenaShopItem>("Data");

        go.transform.localPosition = new Vector3(130, 0, -1);
        go.SetProp("Text", "荣誉兑换");
        go.GetComponent<GSUIClick>().MethodName = "HonorBuy_Click";
        go.SetProp("Honor", data.Honor);
        go.SetProp("Enabled", data.Qty != 0);	//做商店时使用		
        go.SetProp("Size", new Vector3(150, 60));
        // UIDragPanelContents lets a drag that starts on the button scroll the containing NGUI
        // panel.
        go.GetOrAddC<UIDragPanelContents>();
    }

    void HonorBuy_Click() {
        this.GetProp<System.Action<DArenaShopItem>>("HonorButton_Click")(
            this.GetProp<DArenaShopItem>("Data"));
    }

    void OnDataChange() {
        DArenaShopItem data = this.GetProp<DArenaShopItem>("Data");
        DItem item = BaseDataHelper.GetItem(data.ItemNr);
        this.SetProp("ImageID", item.ImageID);
        this.Name.text = item.Name;

        // A quantity of zero blanks the number and replaces QtyLabel's text.
        if (data.Qty == 0) {
            this.Qty.text = string.Empty;
            this.QtyLabel.text = "已兑换完";
        } else {
            this.Qty.text = data.Qty.ToString();
        }

        // _Button is null until OnCreate has run. In that case OnCreate sets Enabled from the data
        // itself by the same Qty != 0 rule.
        if (this._Button != null) {
            this._Button.SetProp("Enabled", data.Qty != 0);
        }
    }

    void OnImageIDChange() {
        string ImageID = this.GetProp<string>("ImageID");
        SItem setItem = GameSetting.GetItemSetting(ImageID);
        if (setItem != null) {
            this.Item.spriteName = setItem.ItemSpriteName;
        }
    }

    void ArenaStoreItemBox_Click() {
        this.GetProp<System.Action<ArenaStoreItem_MB, DArenaShopItem>>("Item_Click")(
            this, this.GetProp<DArenaShopItem>("Data"));
    }
}
