/*
 * Level mode button driven by named properties, with Awake setting it enabled. "Enabled" picks the
 * normal or disabled sprite and text color, and "Selected" swaps in the highlight sprite. "Pass"
 * shows the LevelState marker, and "Size" scales the background and its collider together.
 */
using UnityEngine;

public class LevelMode_MB : MonoBehaviour{
    
    public UISprite BG;
    public UILabel Text;
    
    public GameObject LevelState;

    public string BGSpriteName1;
    public string BGSpriteName2;
    public string BGSpriteName3;

    public Color TextColor1;
    public Color TextColor2;
    
    void Awake() {
        
        this.SetProp("Enabled", true);

    }

    void OnTextChange(){

        Text.text = this.GetProp<string>("Text");
        
    }
    
    void OnEnabledChange(){
        bool prop = this.GetProp<bool>("Enabled");

        BG.spriteName = prop ? BGSpriteName1 : BGSpriteName3;
        Text.color = prop ? TextColor1 : TextColor2;

    }

    void OnSelectedChange(){

        bool prop = this.GetProp<bool>("Selected");

        // Selection is ignored while disabled, so the disabled sprite set by OnEnabledChange is
        // not overwritten by the normal or highlight sprite.
        if (this.GetProp<bool>("Enabled")) {
            BG.spriteName = prop ? BGSpriteName2 : BGSpriteName1;
        }

    }

    void OnPassChange(){
        
        LevelState.SetActive(this.GetProp<bool>("Pass"));
        
    }
    
    void OnSizeChange(){
        
        Vector3 prop = this.GetProp<Vector3>("Size");
        BG.transform.localScale = prop;
        GetComponent<BoxCollider>().size = prop;
        
        
    }
    
}
