using UnityEngine;

/// <summary>
/// A click target: sends MethodName from its GameObject (upwards by default) when NGUI reports a click (OnClick) or when
/// Click() is called. Click control: a second NGUI click on the same button within CLICK_CONTROL_TIME is ignored,
/// unless DoNotUseClickControl (counter buttons); Click() is never held back.
/// </summary>
public class GSUIClick : MonoBehaviour
{
    private const float CLICK_CONTROL_TIME = 0.3f;

    public string MethodName;
    public GSSendType SendType;
    public bool DoNotUseClickControl;

    private float _LastClickTime = float.NegativeInfinity;

    void OnClick()
    {
        if (!DoNotUseClickControl && Time.time - _LastClickTime < CLICK_CONTROL_TIME)
        {
            return;
        }
        _LastClickTime = Time.time;
        Click();
    }

    public void Click()
    {
        this.Send(MethodName, SendType);
    }
}
