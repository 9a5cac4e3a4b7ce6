/*
 * A small battle speech bubble. Type picks one of four corner background sprites and a top or
 * bottom text position. ShowChatBox sets the text and pops the bubble in, and HideChatBox shrinks
 * it before clearing and hiding it.
 */
using UnityEngine;
using System.Collections;

public class BattleChatBoxSmall_MB : MonoBehaviour {

    public UISprite BG;
    public UILabel Text;
    public string BGSpriteName_TL;
    public string BGSpriteName_TR;
    public string BGSpriteName_BL;
    public string BGSpriteName_BR;
    public Vector3 TextLabelPosition_T;
    public Vector3 TextLabelPosition_B;

    void OnTypeChange() {
        BattleChatBoxSmallType type = this.GetProp<BattleChatBoxSmallType>("Type");
        // Both top types share TextLabelPosition_T and both bottom types share
        // TextLabelPosition_B. Any other value changes nothing.
        switch (type) {
            case BattleChatBoxSmallType.TopLeft:
                this.BG.spriteName = this.BGSpriteName_TL;
                this.Text.transform.localPosition = this.TextLabelPosition_T;
                break;
            case BattleChatBoxSmallType.TopRight:
                this.BG.spriteName = this.BGSpriteName_TR;
                this.Text.transform.localPosition = this.TextLabelPosition_T;
                break;
            case BattleChatBoxSmallType.BottomLeft:
                this.BG.spriteName = this.BGSpriteName_BL;
                this.Text.transform.localPosition = this.TextLabelPosition_B;
                break;
            case BattleChatBoxSmallType.BottomRight:
                this.BG.spriteName = this.BGSpriteName_BR;
                this.Text.transform.localPosition = this.TextLabelPosition_B;
                break;
        }
    }
    
    void ShowChatBox(string text) {
        this.Text.text = text;
        this.BG.SetActive(true);
        this.Text.SetActive(true);
        // Scales this whole object, not just BG, to full size.
        this.ScaleTo(new { scale = new Vector3(1f, 1f, 1f), time = 0.25f, easetype = "easeOutBack" });
    }

    IEnumerator HideChatBox() {
        this.ScaleTo(new { scale = new Vector3(0.001f, 0.001f, 1f), time = 0.25f, easetype = "easeInBack" });
        // The wait equals the 0.25 s tween, so the text is cleared and the parts hidden only after
        // the bubble has shrunk.
        yield return new WaitForSeconds(0.25f);
        this.Text.text = string.Empty;
        this.BG.SetActive(false);
        this.Text.SetActive(false);
    }
}
