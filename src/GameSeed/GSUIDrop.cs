/*
 * Forwards NGUI's drop to Send, passing the dropped object as the single parameter.
 */
using UnityEngine;

/// <summary>放置目标：NGUI 报告放置（OnDrop）时，带上被放下的 GameObject 发送 MethodName。</summary>
public class GSUIDrop : MonoBehaviour
{
    public string MethodName;
    public GSSendType SendType;

    void OnDrop(GameObject go)
    {
        this.Send(MethodName, SendType, go);
    }
}
