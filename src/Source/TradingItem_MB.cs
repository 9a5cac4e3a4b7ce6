/// <summary>
/// TradingItem_MB 由产生器自动产生，请加入人工逻辑。
/// </summary>
using UnityEngine;
using ZGC.Data.Store;

/// <summary>
/// Fills a trading list row from the DTradingSearchResultItem in "Data": name, seller, unit price
/// and quantity, with the quantity caption relabelled for "Equim" items. The item's image ID is
/// stored in the "ImageID" property, and OnImageIDChange maps it to a sprite through GameSetting.
/// Clicking the row passes the row and its data to the callback stored in "Item_Click".
/// </summary>
public class TradingItem_MB : MonoBehaviour
{
	public UISprite Item;
	public UILabel Name;
	public UILabel Seller;
	public UILabel Price;
    public UILabel Qty;
    public UILabel QtyLabel;

	void OnDataChange()
	{
        var vModel = this.GetProp<DTradingSearchResultItem>("Data");
		var vItem = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(vModel.ItemNr);
		if (string.Equals(vItem.Type, "Equim"))
		{
			QtyLabel.text = "耐久";
		}
		this.SetProp("ImageID", vItem.ImageID);
		Name.text = vItem.Name;
        Seller.text = vModel.Seller;
        Price.text = vModel.Price.ToString();
        Qty.text = vModel.Qty.ToString();
    }

	void OnImageIDChange()
	{
		string mImageID = this.GetProp<string>("ImageID");
		var mItemSetting = GameSetting.GetItemSetting(mImageID);
		// If no setting exists for the ID, the sprite is left as it was.
		if (mItemSetting != null)
		{
			Item.spriteName = mItemSetting.ItemSpriteName;
		}
	}

    void TradingItemBox_Click()
    {
        this.GetProp<System.Action<TradingItem_MB, DTradingSearchResultItem>>("Item_Click").Invoke(this, this.GetProp<DTradingSearchResultItem>("Data"));
    }
}
