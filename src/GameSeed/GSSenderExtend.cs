/*
 * Routes a named call to the nearest GameObject that has a matching method, searching from the
 * sender up through its parents, and records the sender on a stack for the receiver to read.
 * Method lookups are cached per behaviour type and name, so reflection runs once for each pair.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Send 如何找到接收者。除 UNITYSENDMESSAGE 外，各值都从发送者起沿父对象逐级向上查找，
/// 停在第一个有该方法的 GameObject；UNITYSENDMESSAGE 只送达发送者自身的 GameObject。
/// 零值（默认值）向上查找。
/// </summary>
public enum GSSendType
{
    /// <summary>
    /// Unity stores these by ordinal in serialized fields such as GSUIClick.SendType, so reordering
    /// the values changes what existing components select.
    /// </summary>
    All, Asynchronism, Auto, Broadcast, Bubble, CallFunc, Common, Component, Coroutine, Current, Direct, Enqueue,
    FromSelfUp, Func, Immediate, Level, LoadView, Local, Message, Normal, Parent, Self, SendMessage, Single, Smart,
    TR, Timer, UI, UNITYSENDMESSAGE, Up, Upwards, Value
}

/// <summary>
/// Send：在接收的 GameObject 上以 Unity 的 SendMessage 按名字调用方法（可见性不限，0 或 1 个参数，
/// 返回 IEnumerator 的作为协程运行）。GetSender：正在处理的这次发送所起始的 GameObject。
/// </summary>
public static class GSSenderExtend
{
    private static readonly Stack<GameObject> _Senders = new Stack<GameObject>();
    private static readonly Dictionary<(Type, string), bool> _HasMethod = new Dictionary<(Type, string), bool>();

    #region Send

    public static void Send(this Component c, string method, GSSendType atype = default(GSSendType), object pars = null)
    {
        Send(c.gameObject, method, atype, pars);
    }

    public static void Send(this GameObject go, string method, GSSendType atype = default(GSSendType), object pars = null)
    {
        if (string.IsNullOrEmpty(method))
        {
            // An empty method name sends nothing and leaves the sender stack untouched.
            return;
        }
        // Pushed before the call and popped in finally. Nested Sends made by a receiver see their
        // own sender, and the outer sender is restored even if a receiver throws.
        _Senders.Push(go);
        try
        {
            if (atype == GSSendType.UNITYSENDMESSAGE)
            {
                go.SendMessage(method, pars);
                return;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (HasReceiver(t.gameObject, method))
                {
                    t.gameObject.SendMessage(method, pars);
                    // Only the first matching ancestor receives the call. If none matches, nothing
                    // is sent.
                    return;
                }
            }
        }
        finally
        {
            _Senders.Pop();
        }
    }

    /// <summary>从目标 GameObject 发送该方法（向上查找）。</summary>
    public static void Send(this Component c, GameObject target, string method)
    {
        Send(target, method);
    }

    public static GameObject GetSender(this Component c)
    {
        return _Senders.Count > 0 ? _Senders.Peek() : null;
    }

    #endregion

    /// <summary>对象上有 behaviour 具有 SendMessage 能找到的该方法（继承层次中任一类）时为 true。</summary>
    private static bool HasReceiver(GameObject go, string method)
    {
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            Type type = mb.GetType();
            bool has;
            if (!_HasMethod.TryGetValue((type, method), out has))
            {
                // Walks the base types with DeclaredOnly, so private methods declared on a base
                // class are found as well.
                for (Type t = type; t != null && !has; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        has |= m.Name == method && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1;
                    }
                }
                _HasMethod[(type, method)] = has;
            }
            if (has)
            {
                return true;
            }
        }
        return false;
    }
}
