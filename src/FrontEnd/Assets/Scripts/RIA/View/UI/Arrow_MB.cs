/*
 * Draws one segment of an arrow strip. Its sprite and drawing depth depend on the ArrowState
 * position and the Enabled flag, and Size sets the sprite's scale.
 */
using UnityEngine;

public class Arrow_MB : MonoBehaviour {

    public UISprite BG;
    public string SpriteName_1_1;
    public string SpriteName_1_2;
    public string SpriteName_2_1;
    public string SpriteName_2_2;
    public string SpriteName_3_1;
    public string SpriteName_3_2;

    void OnEnabledChange() {
        this.Refresh();
    }

    void OnArrowStateChange() {
        this.Refresh();
    }

    void Refresh() {
        object o = this.GetProp<object>("ArrowState");
        // Refresh does nothing until ArrowState is set, whatever Enabled holds.
        if (o == null) {
            return;
        }

        bool enabled = this.GetProp<bool>("Enabled");
        // Suffix _1 is the enabled sprite and _2 the disabled one. The middle segment's depth (4
        // or 2) is one above the sides' (3 or 1), so it overlaps its neighbours in the same state.
        switch ((ArrowStateType)o) {
            case ArrowStateType.Left:
                this.BG.spriteName = enabled ? SpriteName_1_1 : SpriteName_1_2;
                this.BG.depth = enabled ? 3 : 1;
                break;
            case ArrowStateType.Middle:
                this.BG.spriteName = enabled ? SpriteName_2_1 : SpriteName_2_2;
                this.BG.depth = enabled ? 4 : 2;
                break;
            case ArrowStateType.Right:
                this.BG.spriteName = enabled ? SpriteName_3_1 : SpriteName_3_2;
                this.BG.depth = enabled ? 3 : 1;
                break;
            default:
                break;
        }
    }

    void OnSizeChange() {
        this.BG.transform.localScale = this.GetProp<Vector3>("Size");
    }
}
