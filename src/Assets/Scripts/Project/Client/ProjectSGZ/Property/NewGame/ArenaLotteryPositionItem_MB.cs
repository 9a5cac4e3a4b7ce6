/*
 * Shows one lottery slot in one of two states, chosen by whether the slot's DLotteryPosition
 * already carries an item number.
 */
using GameSeed.Client.Core;
using ZGC.Business.Core.Helper;
using ZGC.Data.Arena;
using ZGC.Data.Base;
using UnityEngine;

public class ArenaLotteryPositionItem_MB : MonoBehaviour
{
    public UILabel Bottom;
    public UILabel Top;
    public UISprite Item;
    public UISprite Character;
    void OnDataChange()
    {
        DLotteryPosition data = this.GetProp<DLotteryPosition>("Data");
        // When no item has been drawn yet, the slot shows a fixed prompt and takes its dialog and
        // character image from the separate "LotteryItem" property. That property has to be set
        // before "Data", because it is read here.
        if (string.IsNullOrEmpty(data.ItemNr))
        {
            this.Top.text = "点击获得奖励";
            LotteryItem lotteryItem = this.GetProp<LotteryItem>("LotteryItem");
            this.Bottom.text = lotteryItem.Dialog;
            this.SetProp("CharacterImageID", lotteryItem.ImageNr);
        }
        else
        {
            // For a drawn item, the name goes in the top label and the quantity in the bottom
            // label, both scaled to 20×20. The item icon arrives through the ItemImageID property.
            DItem item = BaseDataHelper.GetItem(data.ItemNr);
            this.SetProp("ItemImageID", item.ImageID);
            this.Top.text = item.Name;
            this.Top.transform.localScale = new Vector3(20, 20);

            this.Bottom.text = data.Qty.ToString();
            this.Bottom.transform.localScale = new Vector3(20, 20);
        }
    }
    void OnCharacterImageIDChange()
    {
        string imageID = this.GetProp<string>("CharacterImageID");
        SCharacter sCharacter = GameSetting.GetCharacterSetting(imageID);
        // The character sprite's atlas is loaded from the path in its setting before the sprite
        // name is set, because the sprite name only has meaning within that atlas.
        this.Character.atlas = GameResource.GetPrefab<UIAtlas>(sCharacter.AtlasPath);
        this.Character.spriteName = sCharacter.SpriteName;
        this.Character.SetActive(true);
    }
    void OnItemImageIDChange()
    {
        string imageID = this.GetProp<string>("ItemImageID");
        SItem sItem = GameSetting.GetItemSetting(imageID);
        this.Item.spriteName = sItem.ItemSpriteName;
        // The item sprite is made visible only here, once an image id has been supplied.
        this.Item.SetActive(true);
    }
}
