using UnityEngine;

/// <summary>Beside an NGUI UIInput: sends MethodName when its text changes (OnInputChanged) or is submitted (OnSubmit).</summary>
public class GSUIInput : MonoBehaviour
{
    public string MethodName;
    public GSSendType SendType;

    void OnInputChanged()
    {
        this.Send(MethodName, SendType);
    }

    void OnSubmit()
    {
        this.Send(MethodName, SendType);
    }
}
