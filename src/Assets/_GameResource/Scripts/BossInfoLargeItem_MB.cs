/*
 * Shows an item icon. Data holds an item id, which is looked up to get its ImageID, and that
 * selects the sprite. An ImageID with no item setting leaves the sprite unchanged.
 */
using UnityEngine;

/// <summary>
/// 脚本缩写：BossInfoLargeItem_MB
/// </summary>
public class BossInfoLargeItem_MB : MonoBehaviour
{
    public UISprite Item;

    void OnDataChange()
    {
        var Data = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(this.GetProp<string>("Data"));
        this.SetProp("ImageID", Data.ImageID);
    }

    void OnImageIDChange()
    {
        var ImageID = this.GetProp<string>("ImageID");
        var Setting = GameSetting.GetItemSetting(ImageID);
        if (Setting != null)
            Item.spriteName = Setting.ItemSpriteName;
    }
}
