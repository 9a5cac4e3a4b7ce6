/*
 * Shows a player's equipment item. The name, description, durability text and background sprite
 * come from the "Data" property, and an overlay shows the item's equip state.
 */
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;

public class Equip_MB : MonoBehaviour
{
    public UISprite BG;
    public UILabel Name;
    public UILabel Description;
    public UILabel Qty;

    public GameObject EquipStateContain;
    public GameObject EquipStateBG;
    public GameObject EquipState_Arranged;


    private EquipStateType _OldItemState;
    private EquipStateType _NewItemState;


    private void OnDataChange()
    {
        object obj = this.GetProp("Data");
        // Only DPlayerItem data is shown; any other value leaves the labels as they are. Qty
        // becomes the Depletion property and the item's ImageID becomes the ImageID property.
        if (obj is ZGC.Data.Main.DPlayerItem)
        {
            ZGC.Data.Main.DPlayerItem dPlayerItem = (ZGC.Data.Main.DPlayerItem)obj;
            DItem dItem = BaseDataHelper.GetItem(dPlayerItem.Nr);
            Name.text = GameDataHelper.ConvertSpaceToNewLine(dItem.Name);

            this.SetProp("Depletion", dPlayerItem.Qty);
            Description.text = GameDataHelper.ConvertSpaceToNewLine(dItem.Description);
            this.SetProp("ImageID", dItem.ImageID);
        }
    }

    private void OnDepletionChange()
    {
        string txt = string.Format("耐久 {0}", this.GetProp("Depletion"));
        // The text is the prefix, a space and the value. A one-digit value such as 7 gives 4
        // characters and scale 22, while 12 gives 5 characters and scale 18.
        Qty.transform.localScale = txt.Length > 4 ? new Vector3(18, 18) : new Vector3(22, 22);
        Qty.text = txt;
    }

    private void OnImageIDChange()
    {
        string imageID = this.GetProp<string>("ImageID");
        SItem item = GameSetting.GetItemSetting(imageID);
        if (item != null)
        { BG.spriteName = item.ItemSpriteName; }
    }

    private void OnEquipStateChange()
    {
        _NewItemState = this.GetProp<EquipStateType>("EquipState");
        // The overlays change only when the state differs from the last one seen. _OldItemState
        // starts at the enum's default value, so a first state equal to that default toggles
        // nothing.
        if (_NewItemState != _OldItemState)
        {
            EquipStateContain.SetActive(_NewItemState != EquipStateType.None);
            EquipStateBG.SetActive(_NewItemState != EquipStateType.None);
            EquipState_Arranged.SetActive(_NewItemState == EquipStateType.Arranged);
        }
        _OldItemState = _NewItemState;
    }
}
