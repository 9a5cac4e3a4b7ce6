/*
 * Runs a timed store screen: Start asks for the sale window text and the item list, and each list
 * reply rebuilds the item rows with callbacks for buying and for showing details. Buying goes
 * through a confirmation question, and the confirmed request sends the stored item number and gold
 * flag; a successful purchase reloads the list. The click, the question and the reply share state
 * through the DBStoreItem and IsGold properties on this object.
 */
using System;
using System.Collections.Generic;
using GameSeed.Communication.Common;
using UnityEngine;
using ZGC;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.Store;
using ZGC.Global;
using ZClient.Core.Resource;


public class BStore_MB : MonoBehaviour
{
    GamePRFCreator _BStoreItemCreator;

    public UILabel Description;
    public UILabel Description1;

    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        _BStoreItemCreator = this.GetCrtr("BStoreItem");
    }

    void Start()
    {
        // B_TI fills Description with the daily sale window; Refresh_Click then requests the list
        // that B_L handles.
        GameService.Instance.PostGame("B_TI", null);
        Refresh_Click();
    }

    void OnBStoreButtonCreate(GameObject go)
    {
        // Binds the refresh button to Refresh_Click, so it reloads the list like Start does.
        go.GetComponent<GSUIClick>().MethodName = "Refresh_Click";

        go.transform.localPosition = new Vector3(255f, 330f);

        go.SetProp("Text", "刷新");

        go.SetProp("Size", new Vector3(120f, 60));
    }

    void CreateBStoreItem(List<DBStoreItem> dBStoreItemList)
    {
        _BStoreItemCreator.CacheAll();

        foreach (DBStoreItem item in dBStoreItemList)
        {
            // Each row gets its data and two callbacks: the gold button calls
            // BStoreItem_Gold_Button_Click with the item, and the item click calls
            // BStoreItem_Item_Click with the row and the item.
            _BStoreItemCreator.GetCache("Data", item,
                                        "GoldButton_Click", (Action<DBStoreItem>)BStoreItem_Gold_Button_Click,
                                        "Item_Click", (Action<BStoreItem_MB, DBStoreItem>)BStoreItem_Item_Click);
                                    
        }

        _BStoreItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
    }

    void OnBStoreItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    void BStoreItem_Gold_Button_Click(DBStoreItem dBStoreItem)
    {
        // Items with Qty 0 are ignored, so no question is shown for them.
        if (dBStoreItem.Qty == 0)
            return;

        // These properties carry the choice into BStoreItem_Buy, its confirmation callback and the
        // B_B reply.
        this.SetProp("DBStoreItem", dBStoreItem);
        this.SetProp("IsGold", true);

        BStoreItem_Buy();
    }

    void BStoreItem_Buy()
    {
        // The question shows the item's gold price and the name looked up by ItemNr; the request
        // is posted only if the player confirms, and it reads the properties at that moment.
        GameMsgMgt.Instance.MsgStringQuestion(
            string.Format("您确定使用 [ff1919]{0}金币[-] 购买 [ff1919]{1}[-] 吗？",
                          this.GetProp<DBStoreItem>("DBStoreItem").Gold,
                          BaseDataHelper.GetItem(this.GetProp<DBStoreItem>("DBStoreItem").ItemNr).Name),
                    () => GameService.Instance.PostGame("B_B", new DBStoreBuy
                                {
                                    IsGold = this.GetProp<bool>("IsGold"),
                                    ItemNr = this.GetProp<DBStoreItem>("DBStoreItem").ItemNr
                                }));
    }

    void Refresh_Click()
    {
        GameService.Instance.PostGame("B_L");
    }

    void BStoreItem_Item_Click(BStoreItem_MB storeItem, DBStoreItem dBStoreItem)
    {
        // Rows with no data show nothing.
        if (dBStoreItem == null)
            return;

        // Card items open the card popup anchored to the row's Item transform; other items open
        // the item popup with the store data.
        DCard card = BaseDataHelper.GetCard(dBStoreItem.ItemNr);

        if (card != null)
        {
            this.GetCrtr("CardDetailRO").Add(
                "TargetTransform", storeItem.Item.transform,
                "Data", card);
        }
        else
        {
            this.GetCrtr("ItemDetailRO").Add(
                "TargetTransform", storeItem.Item.transform,
                "Data", dBStoreItem);
        }
    }


    void B_TI(SocketCommand command)
    {
        DBStoreTimeInfo result
            = ZGCJSONConverter.Instance.ConvertTo<DBStoreTimeInfo>(command.Data);

        // The window's start and end times are shown as HH:mm; this handler does not check for
        // success.
        Description.text = string.Format(
            "每天 [2bba00]2次[-] 随机更新高级装备、道具，数量有限{0}[2bba00]{1}[-] 至 [2bba00]{2}[-] 限时秒杀！",
            Environment.NewLine, 
            result.StartTime.ToString("HH:mm"), result.EndTime.ToString("HH:mm"));
    }

    void B_L(SocketCommand command)
    {
        DBStoreListResult result
            = ZGCJSONConverter.Instance.ConvertTo<DBStoreListResult>(command.Data);

        if (result.IsSuccess)
        {
            // Description1 is shown only when the list is empty.
            Description1.SetActive(result.List.Count <= 0);

            StopCoroutine("CreateBStoreItem");
            StartCoroutine("CreateBStoreItem", result.List);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    void B_B(SocketCommand command)
    {
        // The reply is routed by outcome: success reloads the list, a gold shortfall on a gold
        // purchase offers the charging view, E1106 gets a fixed message, and other failures show
        // the parsed reason.
        DStoreBuyResult result = ZGCJSONConverter.Instance.ConvertTo<DStoreBuyResult>(command.Data);

        if (result.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("购买成功");

            Refresh_Click();
        }
        else if (this.GetProp<bool>("IsGold") && result.FailReason == GameData.STORE_GOLD_INSUFFICIENT_FAILREASON)
        {
            // 点击金币充值购买的时候 金币不足
            GameMsgMgt.Instance.MsgStringQuestion("您没有足够的 [ff1919]金币[-] ，需要马上充值吗？",
                                                  () => this.Send("GoToView", GSSendType.Up, "ChargingView"));
        }
        else if (result.FailReason == "E1106")
        {
            GameMsgMgt.Instance.MsgStringInfo("您没有足够的铜币");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }
}
