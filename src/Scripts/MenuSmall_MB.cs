/*
 * Small menu button driven by named properties. "Text" sets the label, "Enabled" switches the
 * sprite and text color, and "Size" scales the background and collider together.
 */
using UnityEngine;

public class MenuSmall_MB : MonoBehaviour{
    
    public UISprite BG;
    public UILabel Text;
    
    public string BGSpriteName1;
    public string BGSpriteName2;
    
    public Color TextColor1;
    public Color TextColor2;
    
    void OnTextChange(){
        
        Text.text = this.GetProp<string>("Text");
        // Text longer than two characters shrinks from scale 32 to 26; for example, a
        // three-character label uses 26.
        Text.transform.localScale = Text.text.Length > 2 ? new Vector3(26f, 26f) : new Vector3(32f, 32f);
        
    }
    
    void OnEnabledChange(){
        
        bool prop = this.GetProp<bool>("Enabled");
        BG.spriteName = prop ? BGSpriteName1 : BGSpriteName2;
        Text.color = prop ? TextColor1 : TextColor2;
        
    }
    
    void OnSizeChange(){
        
        Vector3 prop = this.GetProp<Vector3>("Size");
        BG.transform.localScale = prop;
        GetComponent<BoxCollider>().size = prop;
        
        
    }

}
