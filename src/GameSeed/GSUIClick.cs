using UnityEngine;

/// <summary>
/// 点击目标：NGUI 报告点击（OnClick）或调用 Click() 时，从其 GameObject 发送 MethodName（默认向上查找）。
/// 点击控制：CLICK_CONTROL_TIME 内对同一按钮的第二次 NGUI 点击被忽略，
/// 除非设了 DoNotUseClickControl（计数按钮）；Click() 从不被拦下。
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
