/*
 * Fills one friend list row from a DPlayerFriend: name, VIP mark, level, online state, present
 * marker and boss icon. It forwards the row's delete, chat and boss clicks to its parents.
 */
using UnityEngine;

public class FriendItem_MB : MonoBehaviour
{

    public UILabel Name;
    public GameObject NameContain;
    public UILabel Level;
    public UILabel Rank;
    public UISprite BossIcon;
    public UISprite Vip;
    public UILabel Present;

    public UILabel OnlineLabel;
    public UISprite OnlineSprite;

    public UILabel OfflineLabel;
    public UISprite OfflineSprite;

    public UISprite Chat;

    private void OnDataChange()
    {
        ZGC.Data.Friend.DPlayerFriend dPlayerFriend = this.GetProp<ZGC.Data.Friend.DPlayerFriend>("Data");
        Name.text = dPlayerFriend.Name;
        Vip.SetActive(dPlayerFriend.IsVip);
        // Asks the UITable to lay out the name and VIP icon again, since the VIP icon may just
        // have been shown or hidden.
        NameContain.GetComponent<UITable>().repositionNow = true;

        Level.text = dPlayerFriend.Level.ToString();

        // The online and offline marks exclude each other, and chat is offered only to friends who
        // are logged in.
        OnlineLabel.SetActive(dPlayerFriend.IsLogin);
        OnlineSprite.SetActive(dPlayerFriend.IsLogin);

        OfflineLabel.SetActive(!dPlayerFriend.IsLogin);
        OfflineSprite.SetActive(!dPlayerFriend.IsLogin);

        Chat.SetActive(dPlayerFriend.IsLogin);

        Present.SetActive(dPlayerFriend.Present);

        // BossState 0 hides the icon, 1 and 3 share the F_B sprite, and 2 uses F_B_2. Any other
        // value leaves the icon as it was.
        switch (dPlayerFriend.BossState)
        {
            case 0:
                BossIcon.SetActive(false);
                break;
            case 1:
            case 3:
                BossIcon.spriteName = "F_B";
                BossIcon.SetActive(true);
                break;
            case 2:
                BossIcon.spriteName = "F_B_2";
                BossIcon.SetActive(true);
                break;
            default:
                break;
        }
    }

    private void F_D_Click()
    {
        this.Send("FriendItem_Delete_Click", GSSendType.FromSelfUp);
    }

    private void F_C_Click()
    {
        this.Send("FriendItem_Chat_Click", GSSendType.FromSelfUp);
    }

    private void F_B_Click()
    {
        this.Send("FriendItem_Boss_Click", GSSendType.FromSelfUp);
    }
}
