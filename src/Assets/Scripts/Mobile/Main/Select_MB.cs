/*
 * Drives a selectable button. Text sets the label, and Enabled toggles the collider and picks the
 * normal or disabled background. Pressing swaps to the pressed background, and Size scales
 * background and collider together so the hit area matches the art.
 */
using UnityEngine;


/// <summary>
/// 选择界面
/// </summary>
public class Select_MB : MonoBehaviour
{
	public UISprite BG;
	public UILabel Text;

	public string BGSpriteName1;
	public string BGSpriteName2;
	public string BGSpriteName3;


	private void OnTextChange()
	{
		Text.text = this.GetProp<string>("Text");
	}

	private void OnEnabledChange()
	{
		bool enabled = this.GetProp<bool>("Enabled");
		this.GetComponent<BoxCollider>().enabled = enabled;
		BG.spriteName = enabled ? BGSpriteName1 : BGSpriteName3;
	}

	private void OnPress(bool isDown)
	{
		BG.spriteName = isDown ? BGSpriteName2 : BGSpriteName1;
	}

	private void OnSizeChange()
	{
		Vector3 size = this.GetProp<Vector3>("Size");
		BG.transform.localScale = size;
		this.GetComponent<BoxCollider>().size = size;
	}
}
