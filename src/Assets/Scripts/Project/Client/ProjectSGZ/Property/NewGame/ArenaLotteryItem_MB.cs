/*
 * Shows an arena lottery item icon: the item id in "Data" is looked up, and its image id is stored
 * in "ImageID", which OnImageIDChange turns into a sprite name.
 */
using GameSeed.Client.Core;
using ZGC.Business.Core.Helper;
using ZGC.Data.Arena;
using ZGC.Data.Base;
using UnityEngine;

public class ArenaLotteryItem_MB : MonoBehaviour
{
    public UISprite Item;
    void OnDataChange()
    {
        DItem item = BaseDataHelper.GetItem(this.GetProp<string>("Data"));
        this.SetProp("ImageID", item.ImageID);
    }
    void OnImageIDChange()
    {
        string imageID = this.GetProp<string>("ImageID");
        SItem sItem = GameSetting.GetItemSetting(imageID);
        // If the image id has no item setting, the sprite stays as it was.
        if (sItem != null)
        {
            this.Item.spriteName = sItem.ItemSpriteName;
        }
    }
}
