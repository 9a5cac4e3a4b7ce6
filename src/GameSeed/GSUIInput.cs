/*
 * Forwards each NGUI input change to Send with no parameter, using the configured SendType.
 */
using UnityEngine;

/// <summary>配合 NGUI 的 UIInput：其文本改变（OnInputChanged）时发送 MethodName。</summary>
public class GSUIInput : MonoBehaviour
{
    public string MethodName;
    public GSSendType SendType;

    void OnInputChanged()
    {
        this.Send(MethodName, SendType);
    }
}
