using UnityEngine;
using System;

/// <summary>
/// Since version 0.6, the OnInput request that the [object]input packages in it,following are the general framework
/// -- 
/// GameObject
/// |-->Input
///     |-->Background(Optional)
///     |-->Label
/// Or other UI Components with UIInput
/// </summary>
public class Input_MB : MonoBehaviour
{
    public UISprite BG;

    public UILabel Text;

    #region OnXXCreate
    void OnTextChange()
    {
        GetComponent<UIInput>().text = this.GetProp<string>("Text");
    }
    void OnSizeChange()
    {
        Vector3 size = this.GetProp<Vector3>("Size");
        GetComponent<BoxCollider>().size = size;
        // The centre is shifted by half the width so the collider extends right of the pivot. A
        // width of 200 gives a centre of 100.
        GetComponent<BoxCollider>().center = new Vector3(size.x / 2f, 0f);
        // Keeps 20 units of padding. A width of 200 gives a lineWidth of 180.
        Text.lineWidth = Convert.ToInt32(size.x) - 20;

        if (BG != null)
            BG.transform.localScale = size;
    }
    void OnIsPasswordChange()
    {
        bool isPassword = this.GetProp<bool>("IsPassword");
        GetComponent<UIInput>().isPassword = isPassword;
        Text.password = isPassword;
    }
    void OnTextMaxWidthChange()
    {
        // Overwrites the width set by OnSizeChange. Whichever change runs last wins.
        Text.lineWidth = this.GetProp<int>("TextMaxWidth");
    }
    #endregion
}
