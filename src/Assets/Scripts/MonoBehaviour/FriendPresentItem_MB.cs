/*
 * Shows one friend present entry: the sender's name, the time as HH:mm, a received marker and an
 * icon. A click on it is forwarded to the parents.
 */
using UnityEngine;
using ZGC.Business.Core.Helper;

public class FriendPresentItem_MB : MonoBehaviour
{
    public UILabel Name;
    public UILabel Time;
    public GameObject StateContain;
    public UISprite BG;

    private void OnDataChange()
    {
        ZGC.Data.Friend.DFriendPresent dFriendPresent = this.GetProp<ZGC.Data.Friend.DFriendPresent>("Data");
        Name.text = dFriendPresent.Name;
        Time.text = string.Format(dFriendPresent.Time.ToString("HH:mm"));
        StateContain.SetActive(dFriendPresent.Receive);
        // The icon always comes from the GameData.PRESENT_ITEM_NR item, not from the present's own
        // data.
        this.SetProp("ImageID", BaseDataHelper.GetItem(GameData.PRESENT_ITEM_NR).ImageID);
    }

    private void OnImageIDChange()
    {
        string imageID = this.GetProp<string>("ImageID");
        SItem item = GameSetting.GetItemSetting(imageID);
        if (item != null)
        {
            BG.spriteName = item.ItemSpriteName;
        }
    }

    private void F_P_Click()
    {
        this.Send("FriendPresentItem_Present_Click", GSSendType.FromSelfUp);
    }
}
