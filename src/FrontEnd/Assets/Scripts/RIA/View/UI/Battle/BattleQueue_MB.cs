/*
 * One entry of the battle turn order: shows a name and a sequence value, and picks the self or
 * opponent background from IsSelf.
 */
using UnityEngine;

public class BattleQueue_MB : MonoBehaviour {
    
    public UISprite BG;
    public UILabel Name;
    public UILabel Sequence;
    public string SelfSpriteName;
    public string OppSpriteName;

    void OnNameChange() {
        this.Name.text = this.GetProp<string>("Name");
    }

    void OnSequenceChange() {
        this.Sequence.text = this.GetProp<object>("Sequence").ToString();
    }

    void OnIsSelfChange() {
        bool isself = this.GetProp<bool>("IsSelf");
        this.BG.spriteName = isself ? this.SelfSpriteName : this.OppSpriteName;
    }
}
