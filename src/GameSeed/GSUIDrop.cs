using UnityEngine;

/// <summary>A drop target: sends MethodName with the dropped GameObject when NGUI reports a drop (OnDrop).</summary>
public class GSUIDrop : MonoBehaviour
{
    public string MethodName;
    public GSSendType SendType;

    void OnDrop(GameObject go)
    {
        this.Send(MethodName, SendType, go);
    }
}
