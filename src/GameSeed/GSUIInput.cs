using UnityEngine;

/// <summary>Beside an NGUI UIInput: sends MethodName when its text changes (OnInputChanged).</summary>
public class GSUIInput : MonoBehaviour
{
    public string MethodName;
    public GSSendType SendType;

    void OnInputChanged()
    {
        this.Send(MethodName, SendType);
    }
}
