/*
 * Renders a generic button from its properties: Text, Enabled (which picks one of two background
 * sprites and text colours), Size, TextSize and TextOffset.
 */
using UnityEngine;

/// <summary>
/// 脚本缩写：Button_MB
/// </summary>
public class Button_MB : MonoBehaviour
{
    public UISprite BG;
    public UILabel Text;

    public string BGSpriteName1;
    public string BGSpriteName2;
    public Color TextColor1;
    public Color TextColor2;

    void OnTextChange()
    {
        Text.text = this.GetProp<string>("Text");
    }

    void OnEnabledChange()
    {
        var Enabled = this.GetProp<bool>("Enabled");
        BG.spriteName = Enabled ? BGSpriteName1 : BGSpriteName2;
        Text.color = Enabled ? TextColor1 : TextColor2;
    }

    void OnSizeChange()
    {
        var Size = this.GetProp<Vector3>("Size");
        BG.transform.localScale = Size;
        // The collider takes the same size as the background, so the clickable area matches what
        // is drawn.
        GetComponent<BoxCollider>().size = Size;
    }

    void OnTextSizeChange()
    {
        Text.transform.localScale = this.GetProp<Vector3>("TextSize");
    }

    void OnTextOffsetChange()
    {
        var TextOffset = this.GetProp<Vector3>("TextOffset");
        // The offset is added to the current position, so setting (0, 5, 0) twice moves the label
        // by 10.
        Text.transform.localPosition += TextOffset;
    }
}
