/*
 * Large level button driven by named properties. "Text" sets the label, and "Size" scales the
 * background and resizes the box collider to match. "Selected" switches between the first two
 * background sprites, while "Hide" disables clicks and applies the third sprite and the second
 * text color.
 */
using UnityEngine;

public class LevelLarge_MB : MonoBehaviour{
    
    public UISprite BG;
    public UILabel Text;
    
    public string BGSpriteName1;
    public string BGSpriteName2;
    public string BGSpriteName3;
    
    public Color TextColor1;
    public Color TextColor2;
    
    void OnTextChange(){
        
        Text.text = this.GetProp<string>("Text");

    }

    void OnSizeChange(){
        
        Vector3 prop = this.GetProp<Vector3>("Size");
        BG.transform.localScale = prop;
        GetComponent<BoxCollider>().size = prop;
        
    }
    
    void OnSelectedChange(){
        
        bool prop = this.GetProp<bool>("Selected");
        BG.spriteName = prop ? BGSpriteName2 : BGSpriteName1;

    }

    void OnHideChange(){

        GetComponent<BoxCollider>().enabled = false;
        BG.spriteName = BGSpriteName3;
        Text.color = TextColor2;

    }

}
