/*
 * Shows the award for one challenge level: a label reading "match N victory", and for Index 3, 6
 * or 9 the award item with Qty1, Qty2 or Qty3 inside item box "1". CreateItem reuses an
 * ItemSmall_MB already under the box and only updates its properties, so repeated Data changes do
 * not stack items. ItemState is forwarded to every item box, and created boxes route clicks to
 * ItemBox_Click.
 */
using System;
using UnityEngine;
using GameSeed.Client.Core;
using ZGC.Business.View.UI;
using ZGC.Data.Base;
using ZGC.Business.Core.Helper;

public class ChallengeAwardItem_MB : MonoBehaviour
{
    public UILabel Label;

    private GamePRFCreator _ItemCreator;
    private GamePRFCreator _ItemBoxCreator;

    private void Awake()
    {
        _ItemBoxCreator = this.GetComponent<GamePRFCreator>();
        _ItemCreator = this.GetCrtr("ChallengeItem");
    }

    private void OnDataChange()
    {
        DChallengeLevelAward _Award = this.GetProp<DChallengeLevelAward>("Data");
        Debug.Log(_Award);
        // Any other Index shows no item. All three cases use the same ItemNr and differ only in
        // quantity.
        switch (this.GetProp<int>("Index"))
        {
            case 3:
                this.CreateItem(_ItemBoxCreator.Get("1").GetComponent<ItemBox_MB>().ItemContain, "Data", BaseDataHelper.GetItem(_Award.ItemNr), "Qty", _Award.Qty1);
                break;
            case 6:
                this.CreateItem(_ItemBoxCreator.Get("1").GetComponent<ItemBox_MB>().ItemContain, "Data", BaseDataHelper.GetItem(_Award.ItemNr), "Qty", _Award.Qty2);
                break;
            case 9:
                this.CreateItem(_ItemBoxCreator.Get("1").GetComponent<ItemBox_MB>().ItemContain, "Data", BaseDataHelper.GetItem(_Award.ItemNr), "Qty", _Award.Qty3);
                break;
        }
    }

    /// <summary>
    /// param is a flat key/value list such as "Data", item, "Qty", 5, passed unchanged to either
    /// Add or SetProps.
    /// </summary>
    private void CreateItem(GameObject parent, params object[] param)
    {
        ItemSmall_MB _ItemBox = parent.GetComponentInChildren<ItemSmall_MB>();
        if (_ItemBox == null)
        {
            _ItemCreator.Parent = parent;
            _ItemCreator.Add(param);
        }
        else
        {
            _ItemBox.SetProps(param);
        }
    }

    private void OnIndexChange()
    {
        // Index 6 gives "第[2bba00]6[-]场", a line break, then "胜利", with the number in green.
        Label.text = string.Format("第[2bba00]{0}[-]场{1}胜利", this.GetProp<int>("Index"), Environment.NewLine);
    }

    private void OnItemStateChange()
    {
        foreach (GameObject _ItemBoxGo in _ItemBoxCreator.GetAll())
        {
            // Every box gets the same ItemState value read from this object.
            _ItemBoxGo.SetProp("ItemState", this.GetProp<ItemStateType>("ItemState"));
        }
    }

    private void OnCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }
}
