/*
 * Lists rewards the player can receive and lets the player claim them through server commands.
 * Start posts M_GRCI, and the M_GRCI method parses the reply, rebuilds the list and enables the
 * claim button only when the list has entries. The claim button posts M_RC, and the M_RC method
 * shows a success or failure message. Clicking an award opens a card detail if its Nr matches a
 * card, and an item detail otherwise.
 */
using UnityEngine;
using ZGC.Data.Main;
using GameSeed.Client.Core;
using GameSeed.Communication.Common;
using ZGC.Data.PC;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Business.Core.Helper;

public class OtherCheck_MB : MonoBehaviour
{

    GamePRFCreator _ItemCreator;
    

    void Awake()
    {
        // The command listener is added in Awake, before Start posts the first command.
        this.GetOrAddC<GameCMDListener>();
        _ItemCreator = this.GetCrtr("OtherCheckItem");
    }

    void Start()
    {
        GameService.Instance.PostGame("M_GRCI");
    }

    /// <summary>
    /// This field is set when the button is created and is read in M_GRCI to enable or disable the
    /// button.
    /// </summary>
    GameObject _OtherGetButton;
    void OnOtherCheckSButtonCreate(GameObject go)
    {
        _OtherGetButton = go;
        go.transform.localPosition = new Vector3(0, -353);
        go.SetProp("Text", "领取");
        go.SetProp("Size", new Vector3(200, 60));
        // The button stays disabled until an M_GRCI reply arrives with at least one entry.
        go.SetProp("Enabled", false);
        go.GetComponent<GSUIClick>().MethodName = "OtherGet_Click";
    }

    void OtherGet_Click()
    {
        // Clicks are ignored while the button is disabled.
        if (!this.GetSender().GetProp<bool>("Enabled"))
        {
            return;
        }
        GameService.Instance.PostGame("M_RC");
    }

    void M_GRCI(SocketCommand command)
    {
        DReceiveInfo data = ZGCJSONConverter.Instance.ConvertTo<DReceiveInfo>(command.Data);
        if (data.IsSuccess)
        {
            // The old items are cleared first so that a repeated reply does not duplicate entries.
            _ItemCreator.RemoveAll();
            for (int i = 0; i < data.List.Count; i++)
            {
                _ItemCreator.GetCache("Data", data.List[i]);
            }
            _ItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
            // An empty list leaves the claim button disabled.
            _OtherGetButton.SetProp("Enabled", data.List.Count > 0);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(data.FailReason));
        }
    }

    void M_RC(SocketCommand command)
    {
        DReceiveInfo data = ZGCJSONConverter.Instance.ConvertTo<DReceiveInfo>(command.Data);
        if (data.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("领取成功");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(data.FailReason));
        }
    }

    void OnOtherCheckItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    void OnOtherCheckItemAwardCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }

    void ItemBox_Click()
    {
        GameObject sender = this.GetSender();
        object data = sender.GetProp("Data");
        if (data == null)
        {
            return;
        }
        DCard dCard = BaseDataHelper.GetCard((data as DBattleItem).Nr);
        if (dCard != null)
        {
            this.GetCrtr("CardDetailRO").Add("TargetTransform", sender.transform, "Data", dCard);
        }
        else
        {
            this.GetCrtr("ItemDetailRO").Add("TargetTransform", sender.transform, "Data", data);
        }
    }
}
