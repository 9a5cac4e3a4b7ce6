/*
 * Floating text that rises 60 units over 0.5 s, then after a 0.5 s delay fades alpha from 1 to 0
 * over 0.25 s through OnUpdate; OnComplete then destroys it, so each instance lives about 0.75 s.
 */
using UnityEngine;

public class HUDText_MB : MonoBehaviour
{
    private const float MOVE_Y_PARAM = 60f;

    public UILabel Text;

    #region Start
    void Start()
    {
        this.MoveTo("y", transform.localPosition.y + MOVE_Y_PARAM, "time", 0.5f);
        this.ValueTo("from", 1f, "to", 0f, "onupdate", "OnUpdate", "oncomplete", "OnComplete", "time", 0.25f, "delay", 0.5f);
    }

    void OnComplete()
    {
        this.Destroy();
    }

    void OnUpdate(float value)
    {
        Text.alpha = value;
    }
    #endregion

    #region OnXXChange
    void OnColorChange()
    {
        Text.color = this.GetProp<Color>("Color");
    }

    void OnTextChange()
    {
        Text.text = this.GetProp<string>("Text");
    }
    #endregion
}
