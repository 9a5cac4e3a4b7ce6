/*
 * Runs a two-page friends screen, Main and Present, where the page shown is set by scaling one
 * page to `GameSetting.AnimVect_1` and the other to `AnimVect_0`. Button clicks post short string
 * commands through `GameService`, and methods of the same names take a `SocketCommand`, parse its
 * JSON `Data` into a result type, then either rebuild a list, update counters and button state, or
 * post a fresh list request. Lists are rebuilt by coroutines that wait frames before filling and
 * re-laying out the items. The handlers depend on state set earlier: the two button references and
 * `_friendName`.
 */
using GameSeed;
using GameSeed.Communication.Common;
using GameSeed.Data;
using GameSeed.Extend;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Core.Data;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Friend;
using ZGC.Data.Main;
using ZGC.Data.Warrior;

public class Friend_MB : MonoBehaviour
{
    public GameObject Main;
    public GameObject Present;

    public UILabel MainDescription;
    public UILabel PresentDescription;
    public UILabel MainQty;
    public UILabel MainQty2;
    public UILabel PresentQty;

    /// <summary>
    /// Creators filled by `CreateFriendItem` and `CreatePresentItem`, and whose `Parent` supplies
    /// the `UIGrid` and `UIDraggablePanel` those coroutines adjust.
    /// </summary>
    GamePRFCreator _FriendItemCreator;
    GamePRFCreator _PresentItemCreator;

    /// <summary>
    /// Captured only when the creation callbacks below see buttons named "SendPresent" or
    /// "ReceivePresent"; `F_L` and `F_PL` use them, so those buttons must exist before the list
    /// replies arrive.
    /// </summary>
    GameObject SendPresentButton, ReceivePresentButton;

    /// <summary>
    /// Written by `FriendItem_Boss_Click` and read by `BS_FI`; if a second boss click comes before
    /// the first reply, the reply opens with the later name.
    /// </summary>
    String _friendName = null;

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        _FriendItemCreator = this.GetCrtr("FriendItem");
        _PresentItemCreator = this.GetCrtr("FriendPresentItem");
    }

    private void Start()
    {
        NavToMain();
    }

    /// <summary>
    /// Each page switch also requests that page's list again, so its data is refreshed every time
    /// it is shown, including on `Start`.
    /// </summary>
    void NavToMain()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
        Present.transform.localScale = GameSetting.AnimVect_0;

        RefreshFriendList_Click();
    }

    void NavToPresent()
    {
        Main.transform.localScale = GameSetting.AnimVect_0;
        Present.transform.localScale = GameSetting.AnimVect_1;

        RefreshPresentList_Click();
    }

    /// <summary>
    /// `MethodName` holds the name of a click handler in this class, such as "Make_Click"; buttons
    /// with other names still get the shared size at the end.
    /// </summary>
    void OnFriendMainButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Make":
                go.GetComponent<GSUIClick>().MethodName = "Make_Click";
                go.transform.localPosition = new Vector3(255f, 330f);
                go.SetProp("TextSize", new Vector3(26f, 26f));
                go.SetProp("Text", "添加好友");
                break;
            case "Present":
                go.GetComponent<GSUIClick>().MethodName = "Present_Click";
                go.transform.localPosition = new Vector3(-255f, 330f);
                go.SetProp("TextSize", new Vector3(26f, 26f));
                go.SetProp("Text", "我的援助");
                break;
            default:
                break;
        }

        go.SetProp("Size", new Vector3(120f, 60f));
    }

    void OnFriendPresentButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Main":
                go.GetComponent<GSUIClick>().MethodName = "Main_Click";
                go.transform.localPosition = new Vector3(-255f, 330f);
                go.SetProp("Text", "返回");
                break;
            default:
                break;
        }

        go.SetProp("Size", new Vector3(120f, 60f));
    }

    void OnFriendMainSButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "SendPresent":
                this.SendPresentButton = go;
                go.GetComponent<GSUIClick>().MethodName = "SendPresent_Click";
                go.transform.localPosition = new Vector3(225, -280f);
                go.SetProp("Text", "援助好友");
                // The button starts disabled; `F_L` sets it from the friend list.
                go.SetProp("Enabled", false);
                break;
            default:
                break;
        }
        
        go.SetProp("Size", new Vector3(180f, 60f));
    }

    void OnFriendPresentSButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "ReceivePresent":
                this.ReceivePresentButton = go;
                go.GetComponent<GSUIClick>().MethodName = "ReceivePresent_Click";
                go.transform.localPosition = new Vector3(225f, -280f);
                go.SetProp("Text", "接收援助");
                go.SetProp("Enabled", false);
                break;
            default:
                break;
        }

        go.SetProp("Size", new Vector3(180f, 60f));
    }

    /// <summary>
    /// When the add-friend view closes, the list is refreshed only if the shared `DFriendResult`
    /// reports success. It is then cleared so a later close with no new result does not refresh
    /// again.
    /// </summary>
    void Make_Click()
    {
        this.GetCrtr("FriendMake").Add("Close", new Action(() => {
            if (GameData.DFriendResult != null &&
                GameData.DFriendResult.IsSuccess)
            {
                RefreshFriendList_Click(); // 添加完好友后，刷新好友列表数据

                GameData.DFriendResult = null;
            }
        }));
    }

    void Present_Click()
    {
        NavToPresent();
    }

    void Main_Click()
    {
        NavToMain();
    }

    void SendPresent_Click()
    {
        GameObject go = this.GetSender();
        // Disabled buttons still reach this handler, so the `Enabled` property is checked here and
        // the request is skipped when it is false.
        if (!go.GetProp<bool>("Enabled"))
        {
            return;
        }

        // The send request goes out only from the confirm action of the question dialog.
        GameMsgMgt.Instance.MsgStringQuestion(String.Format("您确定给每位好友援助 [2bba00]粮草[-] 吗？{0}（不需要消耗您的粮草）", System.Environment.NewLine), new Action(() =>
        {
            GameService.Instance.PostGame("F_SP");
        }));
    }

    void ReceivePresent_Click()
    {
        GameObject go = this.GetSender();
        if (!go.GetProp<bool>("Enabled"))
        {
            return;
        }

        GameService.Instance.PostGame("F_RP");
    }

    /// <summary>
    /// First `CacheAll`, then one frame passes before each friend is taken with `GetCache`, with
    /// its data and `Selected` set to false. On an empty list no item is taken, and the grid is
    /// still repositioned.
    /// </summary>
    IEnumerator CreateFriendItem(List<DPlayerFriend> dPlayerFriendList)
    {
        _FriendItemCreator.CacheAll();
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < dPlayerFriendList.Count; i++)
        {
            DPlayerFriend data = dPlayerFriendList[i];

            _FriendItemCreator.GetCache("Data", data, "Selected", false);
        }

        // The grid lays itself out after `repositionNow` is set. The next frame is awaited so the
        // scroll bar change below applies to the new layout.
        _FriendItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        yield return new WaitForEndOfFrame();
        // Moves the scroll value down by 0.0001 rather than setting a fixed position, so the
        // current scroll position is kept almost unchanged.
        _FriendItemCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue
            = _FriendItemCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue - 0.0001f;
    }

    /// <summary>
    /// Each created row gets a `UIDragPanelContents` so dragging on it can move the list.
    /// </summary>
    void OnFriendItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    /// <summary>
    /// Follows the same order as `CreateFriendItem` for present entries, without a `Selected`
    /// property.
    /// </summary>
    IEnumerator CreatePresentItem(List<DFriendPresent> dFriendPresentList)
    {
        _PresentItemCreator.CacheAll();
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < dFriendPresentList.Count; i++)
        {
            DFriendPresent data = dFriendPresentList[i];

            _PresentItemCreator.GetCache("Data", data);
        }

        _PresentItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        yield return new WaitForEndOfFrame();
        _PresentItemCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue
            = _PresentItemCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue - 0.0001f;
    }

    void OnFriendPresentItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    void RefreshFriendList_Click()
    {
        GameService.Instance.PostGame("F_L");
    }

    void RefreshPresentList_Click()
    {
        GameService.Instance.PostGame("F_PL");
    }

    void FriendItem_Delete_Click()
    {
        GameObject go = this.GetSender();
        DPlayerFriend friend = go.GetProp<DPlayerFriend>("Data");
        if (friend == null)
        {
            return;
        }

        // The friend's name is shown in the question and sent with the remove command only after
        // confirmation; the reply goes to `F_BO`.
        GameMsgMgt.Instance.MsgStringQuestion(String.Format("您确定删除好友 [ff1919]{0}[-] 吗？", friend.Name), new Action(() =>
        {
            GameService.Instance.PostGame("F_BO", friend.Name);
        }));
    }

    void FriendItem_Chat_Click()
    {
        GameObject go = this.GetSender();
        DPlayerFriend friend = go.GetProp<DPlayerFriend>("Data");
        if (friend == null)
        {
            return;
        }

        // The chat view is first sent its panel click and then given the friend's name as
        // `Receiver`.
        GSSenderExtend.Send(this.GetCrtr("ChatView").Get(), "Char_SmallPanel_Click");
        this.GetCrtr("ChatView").Get().SetProp("Receiver", friend.Name);
    }

    void FriendItem_Boss_Click() {
        var go = this.GetSender();
        var f = go.GetProp<DPlayerFriend>("Data");
        if (f == null) return;

        // A `BossState` of 3 stops the request and shows the limit message instead.
        if(f.BossState == 3) {
            GameMsgMgt.Instance.MsgStringInfo("每天只能助剿斗神 [2bba00]15[-] 次");
            return;
        }
        
        // The name is kept so `BS_FI` can pass it to the boss panel when the reply arrives.
        _friendName = f.Name;
        GameService.Instance.PostGame("BS_FI", _friendName);
    }

    void FriendPresentItem_Present_Click()
    {
        GameObject go = this.GetSender();

        this.GetCrtr("ItemDetailRO").Add(
            "TargetTransform", go.transform,
            "Data", BaseDataHelper.GetItem(GameData.PRESENT_ITEM_NR)
        );
    }

    void F_L(SocketCommand command) {
        DFriendListResult result = ZGCJSONConverter.Instance.ConvertTo<DFriendListResult>(command.Data);
        if (result.IsSuccess) {
            // Unity stops by name only those coroutines started by name, which is why both calls
            // use the string form. Stopping first keeps two fills from interleaving when replies
            // come close together.
            StopCoroutine("CreateFriendItem");
            StartCoroutine("CreateFriendItem", result.List);
            this.MainDescription.SetActive(result.List.Count == 0);

            // The counter takes one colour below the cap and the other at or above it. For
            // example, 12 friends give "12 / 50" in the first colour, and 50 give "50 / 50" in the
            // second.
            int maxQty = 50;
            if (result.List.Count < maxQty) {
                MainQty.text = String.Format("[2bba00]{0} / {1}[-]", result.List.Count, maxQty);
            }
            else {
                MainQty.text = String.Format("[ff1919]{0} / {1}[-]", result.List.Count, maxQty);
            }

            // The same colour rule applies to `result.Boss` against 15. For example, a `Boss` of
            // 15 is shown in the over-cap colour.
            int maxQty2 = 15;
            if (result.Boss < maxQty2) {
                MainQty2.text = String.Format("[2bba00]{0} / {1}[-]", result.Boss, maxQty2);
            }
            else {
                MainQty2.text = String.Format("[ff1919]{0} / {1}[-]", result.Boss, maxQty2);
            }

            // Sending is enabled only if at least one friend has `Present` false. For example,
            // three friends who all have `Present` true leave the button disabled.
            SendPresentButton.SetProp("Enabled", result.List.Count > 0 && result.List.Find(dpf => !dpf.Present) != null);
        }
        else {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }
    
    /// <summary>
    /// These replies carry no data that is read here; each one only requests the friend list again.
    /// </summary>
    void F_MI(SocketCommand command) {
        RefreshFriendList_Click();
    }

    void F_BOI(SocketCommand command) {
        RefreshFriendList_Click();
    }

    /// <summary>
    /// A successful receive refreshes the present list, which also resets the receive button
    /// through `F_PL`.
    /// </summary>
    void F_RP(SocketCommand command) {
        DFriendResult result = ZGCJSONConverter.Instance.ConvertTo<DFriendResult>(command.Data);
        if (result.IsSuccess) {
            GameMsgMgt.Instance.MsgStringInfo("接收援助成功");
            RefreshPresentList_Click();
        } else {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    void F_PL(SocketCommand command) {
        DFriendPresentListResult result = ZGCJSONConverter.Instance.ConvertTo<DFriendPresentListResult>(command.Data);
        if (result.IsSuccess) {
            StopCoroutine("CreatePresentItem");
            StartCoroutine("CreatePresentItem", result.List);
            PresentDescription.SetActive(result.List.Count == 0);

            // `UsedQty` is counted against 10. The receive button depends instead on `result.Qty`,
            // so a `Qty` of 0 disables it whatever `UsedQty` is.
            int maxQty = 10;
            if (result.UsedQty < maxQty) {
                PresentQty.text = String.Format("[2bba00]{0} / {1}[-]", result.UsedQty, maxQty);
            }
            else {
                PresentQty.text = String.Format("[ff1919]{0} / {1}[-]", result.UsedQty, maxQty);
            }

            ReceivePresentButton.SetProp("Enabled", result.Qty > 0);
        }
        else {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }
    
    /// <summary>
    /// A successful send refreshes the friend list, and that refresh sets the send button's state
    /// again.
    /// </summary>
    void F_SP(SocketCommand command) {
        DFriendResult result = ZGCJSONConverter.Instance.ConvertTo<DFriendResult>(command.Data);
        if (result.IsSuccess) {
            GameMsgMgt.Instance.MsgStringInfo("援助好友成功");
            RefreshFriendList_Click();
        }
        else {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    void F_BO(SocketCommand command) {
        DFriendResult result = ZGCJSONConverter.Instance.ConvertTo<DFriendResult>(command.Data);
        if (result.IsSuccess) {
            RefreshFriendList_Click();
        }
        else {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    void BS_FI(SocketCommand command) {
        DBossInfo result = ZGCJSONConverter.Instance.ConvertTo<DBossInfo>(command.Data);
        if (result.IsSuccess) {
            // The result is stored in shared `GameData` before the large boss panel opens with
            // `IsFriend` true and the name saved by the last boss click.
            GameData.DBossInfo_IsFriend = result;
            if (GameData.DBossInfo_IsFriend != null) {
                this.GetCrtr("BossInfoLarge").Add(
                    "IsFriend", true,
                    "Data", GameData.DBossInfo_IsFriend,
                    "Friend", _friendName);
            }
        }
        else {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }
}
