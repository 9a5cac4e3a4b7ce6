/*
 * Shows one store entry and owns its buy button. OnCreate receives the button object, labels it,
 * wires its click to Buy_Click and sets its price, tag and enabled state from the DStoreItem under
 * Data. OnDataChange refreshes name, image and limit, and also the button's enabled state once the
 * button exists. Clicks on the button or the entry call back with the current data through
 * delegates stored under Button_Click and Item_Click.
 */
using UnityEngine;
using System;


using ZGC.Business.Core.Helper;
using ZGC.Data.Store;


/// <summary>
/// 商店内项目
/// </summary>
public class StoreItem_MB : MonoBehaviour
{
	public UILabel Name;
	public UILabel Type;
	public UISprite Item;
	public UISprite ItemBG;
	public UISprite TypeBG;

	public UILabel Qty;
	public UILabel QtyLabel;

	public string CurrencySpriteName1;
	public string CurrencySpriteName2;

	/// <summary>
	/// Null until OnCreate runs, which is why OnDataChange checks it.
	/// </summary>
	private GameObject _Button;

	private void OnCreate(GameObject go)
	{
		_Button = go;
		go.transform.localPosition = new Vector3(130f, 0f, -1f);
		go.SetProp("Text", "购买");
		go.GetComponent<GSUIClick>().MethodName = "Buy_Click";
		go.SetProp("Size", new Vector3(130f, 60f));
		DStoreItem dStoreItem = this.GetProp<DStoreItem>("Data");
		go.SetProp("Gold", dStoreItem.Gold.Value);
		GSExtends.SetActive(this.Type, !string.IsNullOrEmpty(dStoreItem.Type));
		GSExtends.SetActive(this.TypeBG, !string.IsNullOrEmpty(dStoreItem.Type));
		this.Type.text = dStoreItem.Type;
		// No purchase limit means the button is always enabled, and a limit of 0 disables it:
		// LimitQty 3 enables, LimitQty 0 disables.
		go.SetProp("Enabled", dStoreItem.LimitQty.HasValue ? dStoreItem.LimitQty.Value != 0 : true);
		go.GetOrAddC<UIDragPanelContents>();
	}

	private void Buy_Click()
	{
		// The handler is read at click time, so it can be replaced after creation.
		Action<DStoreItem> buttonClick = this.GetProp<Action<DStoreItem>>("Button_Click");
		DStoreItem dStoreItem = this.GetProp<DStoreItem>("Data");
		buttonClick(dStoreItem);
	}

	private void OnDataChange()
	{
		DStoreItem dStoreItem = this.GetProp<DStoreItem>("Data");
		var dItem = BaseDataHelper.GetItem(dStoreItem.ItemNr);
		this.SetProp("ImageID", dItem.ImageID);
		this.Name.text = dItem.Name;
		// The fallback text is only set here, because both quantity labels are hidden when there
		// is no limit.
		this.Qty.text = dStoreItem.LimitQty.HasValue ? dStoreItem.LimitQty.Value.ToString() : "无";
		GSExtends.SetActive(this.Qty, dStoreItem.LimitQty.HasValue);
		GSExtends.SetActive(this.QtyLabel, dStoreItem.LimitQty.HasValue);

		if (this._Button != null)
		{
			this._Button.SetProp("Enabled", dStoreItem.LimitQty.HasValue ? dStoreItem.LimitQty.Value != 0 : true);
		}
	}

	private void OnImageIDChange()
	{
		string imageID = this.GetProp<string>("ImageID");
		SItem sItem = GameSetting.GetItemSetting(imageID);
		if (sItem != null)
		{
			this.Item.spriteName = sItem.ItemSpriteName;
		}
	}

	/// <summary>
	/// 点击某一项
	/// </summary>
	private void StoreItemBox_Click()
	{
		Action<StoreItem_MB, DStoreItem> itemClick = this.GetProp<Action<StoreItem_MB, DStoreItem>>("Item_Click");
		DStoreItem data = this.GetProp<DStoreItem>("Data");

		itemClick(this, data);
	}
}
