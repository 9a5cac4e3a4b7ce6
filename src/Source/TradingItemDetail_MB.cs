/// <summary>
/// TradingItemDetail_MB 由产生器自动产生，请加入人工逻辑。
/// 组件介绍：物品细节脚本
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZGC.Data.Store;
/// <summary>
/// Shows a detail popup for one trading search result held in the "Data" property. It builds a
/// close button, a buy button, an item box and a quantity picker through creator callbacks. The
/// picker reports changes through NumberValueChange, which recomputes the total price label.
/// Buy_Click asks for confirmation and then posts a "T_B" request. The T_B handler closes the popup
/// on success, offers the charging view when gold is insufficient, and otherwise shows the parsed
/// failure reason.
/// </summary>
public class TradingItemDetail_MB : MonoBehaviour
{
	public GameObject Main;
	public UILabel Price;
	public UILabel QtyLabel;
    public UILabel Qty;

	/// <summary>
	/// Holds the quantity picker; NumberValueChange and Buy_Click read its "Value" through Get().
	/// </summary>
	GamePRFCreator _NumberCreator;
	GamePRFCreator _ItemCreator;

	void Awake()
	{
		this.GetOrAddC<GameCMDListener>();
		_NumberCreator = this.GetCrtr("TradingItemDetailNumber");
		_ItemCreator = this.GetCrtr("TradingItemDetailItem");
	}

	void Start()
	{
		// Sets the starting scale that Close_Click later tweens down to GameSetting.AnimVect_0.
		Main.transform.localScale = GameSetting.AnimVect_1;
	}

	IEnumerator Close_Click()
	{
		Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
		// The wait matches the 0.25 second tween, so the popup is removed only after the shrink
		// animation has finished.
		yield return new WaitForSeconds(0.25f);
        this.GetCrtr("TradingItemDetail").RemoveAll();
    }

	void OnTradingItemDetailButtonCreate(GameObject go)
	{
		go.transform.localPosition = new Vector3(240f, 140f);
		go.SetProp("Text", "X");
		go.SetProp("Size", new Vector3(80f, 60f));
		go.GetComponent<GSUIClick>().MethodName = "Close_Click";
	}

	void OnTradingItemDetailSButtonCreate(GameObject go)
	{
		go.transform.localPosition = new Vector3(0f, -140f);
		go.SetProp("Text", "购买");
        go.SetProp("Size", new Vector3(180f, 60f));
        go.GetComponent<GSUIClick>().MethodName = "Buy_Click";
    }

	void OnTradingItemDetailItemBoxCreate(GameObject go)
	{
		go.transform.localPosition = new Vector3(-220f, 0f);
		// Parent must be set before Add so that the item icon is created inside the box's
		// ItemContain.
		_ItemCreator.Parent = go.GetComponent<ItemBox_MB>().ItemContain;
        var vModel = this.GetProp<DTradingSearchResultItem>("Data");
        var vItem = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(vModel.ItemNr);
		_ItemCreator.Add("Data", vItem, "Qty",string.Empty);
		go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
	}

	void ItemBox_Click()
	{
		// The sender is the clicked box, and its item is found among the box's children. The
		// method returns silently if there is no ItemSmall_MB or the item has no Data.
		ItemSmall_MB vSenderItem = GSSenderExtend.GetSender(this).GetComponentInChildren<ItemSmall_MB>();
		if (vSenderItem == null)
		{
			return;
		}
		var vItem = vSenderItem.GetProp("Data");
		if (vItem == null)
		{
			return;
		}

		// An item that also has a card record opens the card detail; otherwise it opens the item
		// detail. Both are anchored to the clicked item's transform.
		var vCard = ZGC.Business.Core.Helper.BaseDataHelper.GetCard(((ZGC.Data.Base.DItem)vItem).Nr);
		if (vCard != null)
		{
			this.GetCrtr("CardDetailRO").Add("TargetTransform", vSenderItem.transform, "Data", vCard);
		}
		else
		{
			this.GetCrtr("ItemDetailRO").Add("TargetTransform", vSenderItem.transform, "Data", vItem);
		}
    }

	void OnTradingItemDetailNumberCreate(GameObject go)
	{
		go.transform.localPosition = new Vector3(10f, 25f);
        // A minimum of 1 means at least one unit is always bought. "Equim" items hide the picker
        // because their Qty shows durability (see OnDataChange); other items can pick up to the
        // listed Qty.
        go.SetProp("Min", 1);
        var vModel = this.GetProp<DTradingSearchResultItem>("Data");
        var vItem = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(vModel.ItemNr);
        if (string.Equals(vItem.Type, "Equim"))
		{
			go.SetActive(false); 
		}
		else
		{
			go.SetProp("Max", vModel.Qty);
		}
	}

	void OnDataChange()
	{
		var mModel = this.GetProp<DTradingSearchResultItem>("Data");
		var vItem = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(mModel.ItemNr);
		// Only "Equim" items relabel the quantity caption and show the model's Qty; other items
		// leave both labels unchanged.
		if (string.Equals(vItem.Type, "Equim"))
		{
			QtyLabel.text = "耐久";
			Qty.text = mModel.Qty.ToString();
		}
    }

	void NumberValueChange()
	{
		int mValue = _NumberCreator.Get().GetProp<int>("Value");
        var vModel = this.GetProp<DTradingSearchResultItem>("Data");
        // For example, a Value of 3 and a unit Price of 50 give a label of "150".
        var vPrice = mValue * (vModel.Price);
        Price.text = vPrice.ToString();
	}
	


	void Buy_Click()
	{
        var vModel = this.GetProp<DTradingSearchResultItem>("Data");
        var vItem = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(vModel.ItemNr);
        var vQty = _NumberCreator.Get().GetProp<int>("Value");
        // The message shows Price.text, which is the total last computed by NumberValueChange, not
        // the unit price.
        GameMsgMgt.Instance.MsgStringQuestion(string.Format("您确定使用 [ff1919]{0}金币[-] 购买 [ff1919]{1}[-] 个 {2} 吗？", Price.text, vQty, vItem.Name),
            () =>
            {
                // The ID and quantity are read again when the user confirms, not at the moment
                // Buy_Click ran.
                GameService.Instance.PostGame("T_B", new DTradingBuy() { ID = this.GetProp<DTradingSearchResultItem>("Data").ID, Qty = _NumberCreator.Get().GetProp<int>("Value") });
            });
    }

    void T_B(GameSeed.Communication.Common.SocketCommand command)
    {
        // The command's Data is JSON that is converted to DTradingBuyResult before its IsSuccess
        // and FailReason are checked.
        var vModel = ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<DTradingBuyResult>(command.Data);
        if (vModel.IsSuccess)
        {
            GSSenderExtend.Send(this, "Close_Click");
        }
        else if (vModel.FailReason == GameData.TRADING_GOLD_INSUFFICIENT_FAILREASON)
        {
            GameMsgMgt.Instance.MsgStringQuestion("您没有足够的 [ff1919]金币[-] ，需要马上充值吗？",
                () =>
                {
                    GSSenderExtend.Send(this, "Close_Click");
                    // The popup closes first, and then GoToView is sent upward with
                    // "ChargingView".
                    GSSenderExtend.Send(this, "GoToView", GSSendType.Up, "ChargingView");
                });
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(vModel.FailReason));
        }
    }
}
