/*
 * Buy button for a store entry. Text and Enabled set the label, background and text colour, and
 * Size scales background and collider together. Gold or Copper shows a price with the matching
 * currency icon.
 */
using UnityEngine;


/// <summary>
/// 商店内项目对应的按钮
/// </summary>
public class StoreButton_MB : MonoBehaviour
{
	public UISprite BG;
	public UILabel Text;
	public UISprite Gold;
	public UISprite Copper;
	public UILabel Qty;

	public string BGSpriteName1;
	public string BGSpriteName2;

	public Color TextColor1;
	public Color TextColor2;

	private void OnTextChange()
	{
		Text.text = this.GetProp<string>("Text");
	}

	private void OnEnabledChange()
	{
		bool enabled = this.GetProp<bool>("Enabled");
		BG.spriteName = enabled ? BGSpriteName1 : BGSpriteName2;
		Text.color = enabled ? TextColor1 : TextColor2;
	}

	private void OnSizeChange()
	{
		Vector3 size = this.GetProp<Vector3>("Size");
		BG.transform.localScale = size;
		this.GetComponent<BoxCollider>().size = size;
	}

	/// <summary>
	/// Only positive prices change the display, so zero or negative leaves whatever was shown.
	/// Whenever a price is shown, the label is moved up by 10 and set to scale 28.
	/// </summary>
	private void OnGoldChange()
	{
		int gold = this.GetProp<int>("Gold");
		if (gold > 0)
		{
			GSExtends.SetActive(this.Qty, true);
			GSExtends.SetActive(this.Gold, true);
			GSExtends.SetActive(this.Copper, false);
			this.Qty.text = gold.ToString();
			this.Text.transform.localPosition = new Vector3(0, 10);
			this.Text.transform.localScale = new Vector3(28, 28);
		}
	}

	/// <summary>
	/// Mirrors OnGoldChange, so whichever of Gold or Copper is set last decides the icon and
	/// amount.
	/// </summary>
	private void OnCopperChange()
	{
		int copper = this.GetProp<int>("Copper");
		if (copper > 0)
		{
			GSExtends.SetActive(this.Qty, true);
			GSExtends.SetActive(this.Gold, false);
			GSExtends.SetActive(this.Copper, true);
			this.Qty.text = copper.ToString();
			this.Text.transform.localPosition = new Vector3(0, 10);
			this.Text.transform.localScale = new Vector3(28, 28);
		}
	}
}
