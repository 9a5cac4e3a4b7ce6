/*
 * Tab button whose look follows Enabled and Selected. Enabled tabs show the normal or selected
 * background. Disabled tabs show the third sprite and the second text colour, and have no active
 * collider. Awake sets Enabled so the tab starts enabled.
 */
using UnityEngine;

/// <summary>
/// TabItem界面
/// </summary>
public class TabItem_MB : MonoBehaviour
{
	public UISprite BG;
	public UILabel Text;

	public string BGSpriteName1;
	public string BGSpriteName2;
	public string BGSpriteName3;

	public Color TextColor1;
	public Color TextColor2;

	void Awake()
	{ 
		this.SetProp("Enabled", true);
	}

	private void OnTextChange()
	{
		Text.text = this.GetProp<string>("Text");
	}

	private void OnEnabledChange()
	{
		bool enabled = this.GetProp<bool>("Enabled");
		GetComponent<BoxCollider>().enabled = enabled;
		BG.spriteName = enabled ? BGSpriteName1 : BGSpriteName3;
		Text.color = enabled ? TextColor1 : TextColor2;
	}

	private void OnSelectedChange()
	{
		bool selected = this.GetProp<bool>("Selected");
		// Selection is ignored while disabled, so the disabled background is kept.
		if (this.GetProp<bool>("Enabled"))
		{
			BG.spriteName = selected ? BGSpriteName2 : BGSpriteName1;
		}
	}

	private void OnSizeChange()
	{
		Vector3 size = this.GetProp<Vector3>("Size");
		BG.transform.localScale = size;
		this.GetComponent<BoxCollider>().size = size;
	}

	private void OnTextSizeChange()
	{
		Vector3 textSize = this.GetProp<Vector3>("TextSize");
		Text.transform.localScale = textSize;
	}
}
