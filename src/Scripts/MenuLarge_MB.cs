/*
 * Shows the first background sprite while "Enabled" is true and the second while it is false.
 */
using UnityEngine;

public class MenuLarge_MB : MonoBehaviour{
    
    public UISprite BG;
    public string BGSpriteName1;
    public string BGSpriteName2;

    void OnEnabledChange(){

        bool prop = this.GetProp<bool>("Enabled");
        BG.spriteName = prop ? BGSpriteName1 : BGSpriteName2;

    }

}
