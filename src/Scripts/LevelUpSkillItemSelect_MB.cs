/*
 * Skill option button whose three background sprites depend on its "Type". OnTypeChange copies one
 * of four sprite sets into the working fields. OnEnabledChange then picks the normal or disabled
 * sprite and text color, and OnSelectedChange swaps in the highlight sprite only while enabled.
 * "Type" must be handled before "Enabled" or "Selected", since those handlers read the working
 * fields.
 */
using UnityEngine;

public class LevelUpSkillItemSelect_MB : MonoBehaviour{
    
    public UISprite BG;
    public UILabel Text;

    public string AttackSpriteName1;
    public string AttackSpriteName2;
    public string AttackSpriteName3;

    public string PowerAttackSpriteName1;
    public string PowerAttackSpriteName2;
    public string PowerAttackSpriteName3;

    public string AssistSpriteName1;
    public string AssistSpriteName2;
    public string AssistSpriteName3;

    public string WaitSpriteName1;
    public string WaitSpriteName2;
    public string WaitSpriteName3;
   
    /// <summary>
    /// These are the working sprites for the current type: 1 is normal, 2 is selected and 3 is
    /// disabled. They stay null until a known type is set.
    /// </summary>
    string _SpriteName1;
    string _SpriteName2;
    string _SpriteName3;
   
    public Color TextColor1;
    public Color TextColor2;

    void OnTypeChange(){
        
        switch (this.GetProp<string>("Type")) {
            case "Attack":
                _SpriteName1 = AttackSpriteName1;
                _SpriteName2 = AttackSpriteName2;
                _SpriteName3 = AttackSpriteName3;
                break;
            case "PowerAttack":
                _SpriteName1 = PowerAttackSpriteName1;
                _SpriteName2 = PowerAttackSpriteName2;
                _SpriteName3 = PowerAttackSpriteName3;
                break;
            case "Assist":
                _SpriteName1 = AssistSpriteName1;
                _SpriteName2 = AssistSpriteName2;
                _SpriteName3 = AssistSpriteName3;
                break;
            // "Passive" maps to the Wait sprite set.
            case "Passive":
                _SpriteName1 = WaitSpriteName1;
                _SpriteName2 = WaitSpriteName2;
                _SpriteName3 = WaitSpriteName3;
                break;
            // An unknown type leaves the previous sprite set in place.
            default:
                break;
        }

    }
    void OnTextChange(){
        
        Text.text = this.GetProp<string>("Text");
        
    }

    void OnEnabledChange(){
        
        bool prop = this.GetProp<bool>("Enabled");

        BG.spriteName = prop ? _SpriteName1 : _SpriteName3;
        Text.color = prop ? TextColor1 : TextColor2;

    }

    void OnSelectedChange(){

        bool prop = this.GetProp<bool>("Selected");

        if (this.GetProp<bool>("Enabled")) {
            BG.spriteName = prop ? _SpriteName2 : _SpriteName1;
        }

    }

}
