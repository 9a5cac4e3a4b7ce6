/*
 * Daily check-in panel. Start posts M_GDCI, and the M_GDCI handler fills one reward cell per entry
 * and enables the claim button only when today is unclaimed. The claim button posts M_DC, and a
 * successful M_DC response disables the button. Responses come back through methods named after
 * the commands they answer. Clicking a cell opens a card detail if its item number is a card,
 * otherwise an item detail.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSeed.Client.Core;
using GameSeed.Communication.Common;
using GameSeed.Communication;
using ZGC.Data.Msg;
using ZGC.Business.Core.Helper;

public class DayCheck_MB : MonoBehaviour
{
    private GamePRFCreator _ItemCreator;
    private GameObject _DayGetButton;

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _ItemCreator = this.GetCrtr("DayCheckItem");
    }

    private void Start()
    {
        GameService.Instance.PostGame("M_GDCI");
    }

    private void OnDayCheckSButtonCreate(GameObject go)
    {
        // The button reference is kept for ButtonEnabled, so the button must exist before either
        // response is handled.
        _DayGetButton = go;
        go.transform.localPosition = new Vector3(0, -353);
        go.SetProp("Text", "马上领取");
        go.SetProp("Size", new Vector3(200, 60));
        // The button starts disabled until M_GDCI reports that today is not yet claimed.
        go.SetProp("Enabled", false);
        go.GetComponent<GSUIClick>().MethodName = "DayGet_Click";
    }

    private void DayGet_Click()
    {
        //已领取 不再发请求
        if (!this.GetSender().GetProp<bool>("Enabled"))
        {
            return;
        }
        GameService.Instance.PostGame("M_DC");
    }

    private void M_GDCI(GameSeed.Communication.Common.SocketCommand command)
    {
        var _DataInfo = ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<ZGC.Data.Main.DDayCheckInfo>(command.Data);
        if (_DataInfo.IsSuccess)
        {
            // CacheAll runs before the loop, so each refresh starts from the creator's cache. Each
            // entry then takes a cell with its Nr, Qty, Day and Used values.
            _ItemCreator.CacheAll();
            for (int i = 0; i < _DataInfo.List.Count; i++)
            {
                _ItemCreator.GetCache("Data", _DataInfo.List[i].Nr, "Qty", _DataInfo.List[i].Qty, "Day", _DataInfo.List[i].Day, "HasCheck", _DataInfo.List[i].Used);
            }
            // The grid is repositioned because the cell count may have changed.
            _ItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
            // HasCheck true means today's reward is already taken, so the button is disabled.
            ButtonEnabled(!_DataInfo.HasCheck);
        }
        else
        {
            // On failure the cells and button stay as they were, and only the parsed reason is
            // shown.
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(_DataInfo.FailReason));
        }
    }

    private void M_DC(GameSeed.Communication.Common.SocketCommand command)
    {
        var _DataInfo = ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<ZGC.Data.Main.DDayCheckResult>(command.Data);
        if (_DataInfo.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("领取成功");
            // Disables the button and relabels it "今天已领取".
            ButtonEnabled(false);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(_DataInfo.FailReason));
        }
    }

    private void ButtonEnabled(bool enabled)
    {
        _DayGetButton.SetProp("Enabled", enabled);
        _DayGetButton.SetProp("Text", enabled ? "马上领取" : "今天已领取");
    }

    private void OnDayCheckItemCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }

    //物品及卡片查看
    void ItemBox_Click()
    {
        GameObject _Sender = this.GetSender();
        // Data is an item number string, and a cell with no Data does nothing.
        var _Data = _Sender.GetProp("Data");
        if(_Data == null)
        {
            return;
        }
        // The card lookup runs first, and a non-null card opens CardDetailRO anchored at the
        // clicked cell.
        ZGC.Data.Base.DCard _DCard = BaseDataHelper.GetCard((string)_Data);
        if (_DCard != null)
        {
            this.GetCrtr("CardDetailRO").Add("TargetTransform", _Sender.transform, "Data", _DCard);
            return;
        }
        // Any number that is not a card falls through to ItemDetailRO, anchored the same way.
        this.GetCrtr("ItemDetailRO").Add("TargetTransform", _Sender.transform, "Data", BaseDataHelper.GetItem((string)_Data));
    }
}
