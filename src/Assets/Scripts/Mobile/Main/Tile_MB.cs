/*
 * Shows an item tile. Any of four item record types under Data is reduced to an ImageID, and the
 * ImageID is then resolved to a sprite.
 */
using UnityEngine;

using ZGC.Data.Main;
using ZGC.Data.Base;
using ZGC.Data.Store;
using ZGC.Business.Core.Helper;

/// <summary>
/// 格子物体
/// </summary>
public class Tile_MB : MonoBehaviour
{
	public UISprite BG;

	private void OnDataChange()
	{
		object data = this.GetProp("Data");
		// Player items and both store record types are looked up by item number to get the image,
		// while a DItem supplies it directly. Null or any other type changes nothing.
		if (data is DPlayerItem)
		{
			DPlayerItem dPlayerItem = (DPlayerItem)data;
			var dItem = BaseDataHelper.GetItem(dPlayerItem.Nr);
			this.SetProp("ImageID", dItem.ImageID);
		}
		else if (data is DItem)
		{
			DItem dItem = (DItem)data;
			this.SetProp("ImageID", dItem.ImageID);
		}
		else if (data is DStoreItem)
		{
			DStoreItem dStoreItem = (DStoreItem)data;
			var dItem = BaseDataHelper.GetItem(dStoreItem.ItemNr);
			this.SetProp("ImageID", dItem.ImageID);
		}
		else if (data is DBStoreItem)
		{
			DBStoreItem dBStoreItem = (DBStoreItem)data;
			var dItem = BaseDataHelper.GetItem(dBStoreItem.ItemNr);
			this.SetProp("ImageID", dItem.ImageID);
		}
	}

	private void OnImageIDChange()
	{
		string imageID = this.GetProp<string>("ImageID");
		SItem sItem = GameSetting.GetItemSetting(imageID);
		// An unknown image ID leaves the previous sprite in place.
		if (sItem != null)
		{
			this.BG.spriteName = sItem.ItemSpriteName;
		}
	}
}
