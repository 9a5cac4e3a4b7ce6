/*
 * Popup listing a gift's contents. Start passes the DGiftResult from the "Data" property to
 * CreateGiftResultItem, which sets the title and rebuilds one item per entry, tagging each with
 * the list count and its index. Each item then positions itself from those two values and opens an
 * item detail when clicked. Pressing OK starts the close animation and calls the optional Close
 * callback right away.
 */
using System.Collections;
using System.Collections.Generic;
using GameSeed.Communication.Client;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;
using ZGC.Data.Main;

public class GiftResult_MB : MonoBehaviour
{
    public GameObject Main;
    public UILabel Title;

    private GamePRFCreator _ItemCreator;

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _ItemCreator = this.GetCrtr("GiftResultItem");
    }

    private void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
        StopCoroutine("CreateGiftResultItem");
        StartCoroutine("CreateGiftResultItem", this.GetProp<DGiftResult>("Data"));
    }

    private IEnumerator Close_Click()
    {
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);

        // Unlike the other close paths here, this one does not call the Close callback; OK_Click
        // does that.
        this.GetCrtr("GiftResult").RemoveAll();
    }

    private void OK_Click()
    {
        // The Close callback fires without waiting for the 0.25 s shrink in Close_Click.
        this.Send("Close_Click");
        if (this.GetProp<System.Action>("Close") != null) this.GetProp<System.Action>("Close")();
    }

    private void OnGiftResultSButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Next":
                go.SetProp("Text", "确定");
                go.transform.localPosition = new Vector3(0, -152.5f);
                go.SetProp("Size", new Vector3(150, 50));
                go.GetComponent<GSUIClick>().MethodName = "OK_Click";
                break;
            default:
                break;
        }
    }

    private void CreateGiftResultItem(DGiftResult dGiftResult)
    {
        Title.text = dGiftResult.Name;

        // Clearing first means a rerun replaces the items instead of appending to them.
        _ItemCreator.RemoveAll();

        for (int i = 0; i < dGiftResult.List.Count; i++)
        {
            _ItemCreator.Add("Data", dGiftResult.List[i].ItemNr, "ListCount", dGiftResult.List.Count, "Index", i, "Qty", dGiftResult.List[i].Qty);
        }
    }

    private void OnGiftResultItemCreate(GameObject go)
    {
        int count = go.GetProp<int>("ListCount");
        int index = go.GetProp<int>("Index");
        // Items are centred by count: one at x 0, two at -70 and 70, three at -120, 0 and 120.
        // With more than three, the positions are left unchanged.
        switch (count)
        {
            case 1:
                go.transform.localPosition = new Vector3(0, 0);
                break;
            case 2:
                if (index == 0)
                {
                    go.transform.localPosition = new Vector3(0 + -70, 0);
                }
                else
                {
                    go.transform.localPosition = new Vector3(0 + 70, 0);
                }
                break;
            case 3:
                if (index == 0)
                {
                    go.transform.localPosition = new Vector3(0 + -120, 0);
                }
                else if (index == 1)
                {
                    go.transform.localPosition = new Vector3(0 + 0, 0);
                }
                else
                {
                    go.transform.localPosition = new Vector3(0 + 120, 0);
                }
                break;
            default:
                break;
        }

        go.GetComponent<GSUIClick>().MethodName = "Item_Click";
    }

    private void Item_Click()
    {
        GameObject sender = this.GetSender();
        // The detail takes its data from the clicked item's DItem property.
        this.GetCrtr("ItemDetailRO").Add("TargetTransform", sender.transform, "Data", sender.GetProp("DItem"));
    }
}
