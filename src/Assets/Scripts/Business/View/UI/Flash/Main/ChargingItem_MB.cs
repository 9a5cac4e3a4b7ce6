/*
 * One recharge package row. It shows the package name, a gold award plus an optional copper award
 * in the currency container, and each listed award in the item container, all spawned through the
 * ChargingItemAward creator. OnCreate turns a created button into a "充值" button whose click passes
 * this row's Data to the Button_Click callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Common.Core.DataEntity;
using ZGC.Business.Core.Helper;
using ZGC.Business.View.UI;
using ZGC.Data.Main;
using ZGC.Data;

public class ChargingItem_MB : MonoBehaviour
{
    public UILabel Name;
    public GameObject CurrencyItemAwardContain;
    public GameObject ItemAwardContain;

    private GamePRFCreator _AwardItemCreator;

    private void OnCreate(GameObject go)
    {
        // Placed at x 220, z -1. UIDragPanelContents lets a drag that starts on the button still
        // scroll the panel.
        go.transform.localPosition = new Vector3(220, 0, -1);
        go.SetProp("Text", "充值");
        go.GetComponent<GSUIClick>().MethodName = "Charging_Click";
        go.GetOrAddC<UIDragPanelContents>();
    }

    private void Charging_Click()
    {
        Action<DChargingCombo> _ChargingAction = this.GetProp<Action<DChargingCombo>>("Button_Click");
        if (_ChargingAction != null)
            _ChargingAction(this.GetProp<DChargingCombo>("Data"));
    }

    private void Awake()
    {
        _AwardItemCreator = this.GetCrtr("ChargingItemAward");
    }

    private void OnDataChange()
    {
        DChargingCombo _ChargingInfo = this.GetProp<DChargingCombo>("Data");
        Name.text = _ChargingInfo.Name;

        // The creator's Parent is shared state, so it is set before each Add to steer the award
        // into the right container.
        _AwardItemCreator.Parent = CurrencyItemAwardContain;
        // Gold is always added, even when its amount is zero. Copper is added only when positive.
        _AwardItemCreator.Add("Data", new DChargingAward()
        {
            ItemNr = GameData.GOLD_ITEM_NR,
            Qty = _ChargingInfo.Gold,
        });
        if (_ChargingInfo.Copper > 0)
        {
            _AwardItemCreator.Add("Data", new DChargingAward()
            {
                ItemNr = GameData.COPPER_ITEM_NR,
                Qty = _ChargingInfo.Copper,
            });
        }
        foreach (var item in _ChargingInfo.List)
        {
            // Parent is reassigned on each pass, and an empty List adds no item awards.
            _AwardItemCreator.Parent = ItemAwardContain;
            _AwardItemCreator.Add("Data", item);
        }
    }
}
