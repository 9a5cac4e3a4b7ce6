/*
 * Small level tile that shows a character portrait, up to three stars and a new marker for one
 * sub-level. OnDataChange reads the DSubLevel from "Data" and lays out the stars from which modes
 * exist and which are passed. It also picks the background sprite pair from BattleType and sets
 * "ImageID", which OnImageIDChange turns into an atlas and sprite. OnEnabledChange uses that
 * background pair, so "Data" must be handled before "Enabled" for the right backgrounds to show.
 */
using UnityEngine;
using ZGC.Data.Base;

public class LevelSmall_MB : MonoBehaviour{
    
    public UISprite BG;
    public UISprite FG;
    public UISprite Character;
    public UILabel Text;
    
    public string BGSpriteName1_1;
    public string BGSpriteName1_2;
     
    public string BGSpriteName2_1;
    public string BGSpriteName2_2;

    public string BGSpriteName3_1;
    public string BGSpriteName3_2;

    /// <summary>
    /// These are the enabled and disabled backgrounds for the current battle type; they stay null
    /// until OnDataChange assigns them.
    /// </summary>
    string _SpriteName1;
    string _SpriteName2;
    
    public string FGSpriteName1;
    public string FGSpriteName2;
    
    public Color TextColor1;
    public Color TextColor2;
    public Color CharacterColor1;
    public Color CharacterColor2;

    public UISprite Star1;
    public UISprite Star2;
    public UISprite Star3;

    public UISprite NewBG;
    public UILabel New;

    public string StarSpriteName1;
    public string StarSpriteName2;
    
    //设置文字
    void OnTextChange(){
        
        var prop = this.GetProp<string>("Text");
        Text.text = prop;

    }

    //修改可点击状态
    void OnEnabledChange(){
        
        var prop = this.GetProp<bool>("Enabled");
        GetComponent<BoxCollider>().enabled = prop;
        BG.spriteName = prop ? _SpriteName1 : _SpriteName2;
        FG.spriteName = prop ? FGSpriteName1 : FGSpriteName2;
        Text.color = prop ? TextColor1 : TextColor2;
        Character.color = prop ? CharacterColor1 : CharacterColor2;

        // Disabling hides the new marker, but a later OnDataChange shows it again whenever mode 1
        // is not passed.
        if (!prop) {
            New.SetActive(false);
            NewBG.SetActive(false);
        }
        
    }

    //完成情况(二星或三星模式变化)
    void OnDataChange(){

        var prop = this.GetProp<DSubLevel>("Data");
        bool Mode1Pass = prop.GetDSubLevelModePass(1);
        bool Mode2Pass = prop.GetDSubLevelModePass(2);
        bool Mode3Pass = prop.GetDSubLevelModePass(3);
        bool HasMode2 = prop.GetDPlayerLevelState().HasMode2;
        bool HasMode3 = prop.GetDPlayerLevelState().HasMode3;

        //绑定星星图片
        if (HasMode3) {

            Star1.SetActive(true);
            Star2.SetActive(true);
            Star3.SetActive(true);

            Star1.spriteName = Mode1Pass ? StarSpriteName1 : StarSpriteName2;
            Star2.spriteName = Mode2Pass ? StarSpriteName1 : StarSpriteName2;
            Star3.spriteName = Mode3Pass ? StarSpriteName1 : StarSpriteName2;
            
        } else if (HasMode2) {

            Star1.SetActive(true);
            Star2.SetActive(false);
            Star3.SetActive(true);

            Star1.spriteName = Mode1Pass ? StarSpriteName1 : StarSpriteName2;
            Star3.spriteName = Mode2Pass ? StarSpriteName1 : StarSpriteName2;
            
        } else {

            Star1.SetActive(false);
            Star2.SetActive(true);
            Star3.SetActive(false);

            Star2.spriteName = Mode1Pass ? StarSpriteName1 : StarSpriteName2;

        }

        switch (prop.BattleType) {
            case 1:
                _SpriteName1 = BGSpriteName1_1;
                _SpriteName2 = BGSpriteName1_2;
                break;
            case 2:
                _SpriteName1 = BGSpriteName2_1;
                _SpriteName2 = BGSpriteName2_2;
                break;
            case 3:
                _SpriteName1 = BGSpriteName3_1;
                _SpriteName2 = BGSpriteName3_2;
                break;
            // Any other battle type keeps whatever sprite pair was set before.
            default:
                break;
        }

        //设置图片ID
        this.SetProp("ImageID", prop.HeadImageID);
        
        // The new marker follows only mode 1's pass state, whatever the enabled state is.
        NewBG.SetActive(!Mode1Pass);
        New.SetActive(!Mode1Pass);
        
    }
    
    //绑定图片
    void OnImageIDChange(){
        var prop = this.GetProp<string>("ImageID");
        
        //绑定图像
        SCharacter setting  = GameSetting.GetCharacterSetting(prop);
        Character.atlas = GameResource.GetPrefab<UIAtlas>(setting.AtlasPath);
        Character.spriteName = setting.SpriteName;

    }
    
}
