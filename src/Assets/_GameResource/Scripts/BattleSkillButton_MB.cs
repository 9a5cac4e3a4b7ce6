/*
 * Styles a battle skill button from its DBattleSkill Data. The skill Type picks one of four
 * inspector sprite triples, which are cached in _SpriteName1..3. Effective then chooses between
 * the normal sprite with the collider enabled and the third sprite with the collider off.
 * OnSelectedChange reuses the cached triple, so Data must be set before Selected.
 */
using System;
using UnityEngine;

/// <summary>
/// 脚本缩写：BattleSkillButton_MB
/// </summary>
public class BattleSkillButton_MB : MonoBehaviour
{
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
    /// Sprite triple chosen by Type: 1 is the normal look, 2 is selected, 3 is not effective. An
    /// unrecognised Type leaves the previous values in place.
    /// </summary>
    string _SpriteName1;
    string _SpriteName2;
    string _SpriteName3;
    public Color TextColor1;
    public Color TextColor2;

    void OnDataChange()
    {
        var Data = this.GetProp<ZGC.Data.DBattleSkill>("Data");
        switch (Data.Type)
        {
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
            case "Wait":
                _SpriteName1 = WaitSpriteName1;
                _SpriteName2 = WaitSpriteName2;
                _SpriteName3 = WaitSpriteName3;
                break;
        }
        if (Data.Effective)
        {
            BG.spriteName = _SpriteName1;
            GetComponent<BoxCollider>().enabled = true;
            Text.color = TextColor1;
        }
        else
        {
            BG.spriteName = _SpriteName3;
            GetComponent<BoxCollider>().enabled = false;
            Text.color = TextColor2;
        }
        Text.text = Data.Name;
    }

    void OnSelectedChange()
    {
        var Selected = this.GetProp<bool>("Selected");
        // The collider's enabled state doubles as the Effective flag, so a skill that is not
        // effective keeps its third sprite whatever Selected is.
        if (GetComponent<BoxCollider>().enabled)
            BG.spriteName = Selected ? _SpriteName2 : _SpriteName1;
    }
}
