/*
 * Popup listing the items gained from an exploration. The "Data" list of DBattleItem fills
 * numbered item boxes, or the Content text shows when the list is empty. Clicking a box opens a
 * card or item detail. The single button shrinks the popup, removes it and then calls an optional
 * Close callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;
using ZGC.Data.PC;

public class ExploreResult_MB : MonoBehaviour
{
    public GameObject Main;
    public UILabel Content;
    public GameObject ItemContain;

    private GamePRFCreator _ItemBoxCreator;
    private GamePRFCreator _ItemCreator;

    private void Awake()
    {
        _ItemBoxCreator = this.GetCrtr("ExploreResultItemBox");
        _ItemCreator = this.GetCrtr("ExploreResultItem");
    }

    private void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    private IEnumerator Close_Click()
    {
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("ExploreResult").RemoveAll();

        if (this.GetProp<System.Action>("Close") != null) this.GetProp<System.Action>("Close")();
    }

    private void OnExploreResultButtonCreate(GameObject go)
    {
        go.SetProp("Text", "确定");
        go.GetComponent<GSUIClick>().MethodName = "Close_Click";
        go.transform.localPosition = new Vector3(0, -120);
        go.SetProp("Size", new Vector3(180, 60));
    }

    private IEnumerator OnDataChange()
    {
        List<DBattleItem> dBattleItemList = this.GetProp<List<DBattleItem>>("Data");
        ItemContain.SetActive(dBattleItemList.Count > 0);
        Content.SetActive(dBattleItemList.Count == 0);

        yield return new WaitForEndOfFrame();
        // After waiting for the end of the frame, item i goes into box i+1; for example, item 0
        // goes into box "1".
        for (int i = 0; i < dBattleItemList.Count; i++)
        {
            _ItemCreator.Parent = _ItemBoxCreator.Get((i + 1).ToString()).GetComponent<ItemBox_MB>().ItemContain;
            _ItemCreator.Add("Data", dBattleItemList[i]);
        }
    }

    private void OnExploreResultItemBoxCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }

    private void ItemBox_Click()
    {
        GameObject sender = this.GetSender();
        ItemSmall_MB itemSmall_MB = sender.GetComponentInChildren<ItemSmall_MB>();
        // An empty box, or one whose small item has no data, ignores the click.
        if (itemSmall_MB == null) return;
        object obj = itemSmall_MB.GetProp("Data");
        if (obj == null) return;

        // An item whose Nr resolves to a card opens the card detail. Any other item opens the item
        // detail with the DBattleItem itself.
        DCard dCard = BaseDataHelper.GetCard(((DBattleItem)obj).Nr);

        if (dCard != null)
        {
            this.GetCrtr("CardDetailRO").Add("TargetTransform", sender.transform, "Data", dCard);
        }
        else
        {
            this.GetCrtr("ItemDetailRO").Add("TargetTransform", sender.transform, "Data", obj);
        }
    }
}
