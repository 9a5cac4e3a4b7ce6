/*
 * Mirrors the Text property into the buff's label.
 */
using UnityEngine;

public class BattleBuff_MB : MonoBehaviour {

    public UISprite BG;
    public UILabel Text;

    void OnTextChange() {
        this.Text.text = this.GetProp<string>("Text");
    }
}
