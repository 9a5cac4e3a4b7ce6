/*
 * Shows one arena bracket option: a titled count, a description, and a background sprite chosen
 * from the enabled and selected flags.
 */
using GameSeed.Client.Core;
using UnityEngine;

public class ArenaMatchItem_MB : MonoBehaviour
{
    public UISprite BG;
    public UILabel Title;
    public UILabel Content;

    public string BGSpriteName1;
    public string BGSpriteName2;
    public string BGSpriteName3;


    void Awake()
    {
        
    }
    void OnEnabledChange()
    {
        bool enabled = this.GetProp<bool>("Enabled");
        // Enabled uses sprite 1 and disabled uses sprite 3. Setting Enabled after Selected resets
        // a selected item back to sprite 1.
        BG.spriteName = (enabled ? BGSpriteName1 : BGSpriteName3);
    }
    void OnSelectedChange()
    {
        bool selected = this.GetProp<bool>("Selected");
        // Selection is ignored on a disabled item, so it keeps sprite 3.
        if (this.GetProp<bool>("Enabled"))
        {
            this.BG.spriteName = (selected ? BGSpriteName2 : BGSpriteName1);
        }
    }

    void OnDataChange()
    {
        int data = this.GetProp<int>("Data");
        this.Title.text = string.Format("[2bba00]{0}[-] 兵力分场", data);
    }
    void OnDescriptionChange()
    {
        this.Content.text = this.GetProp<string>("Description");
    }
}
