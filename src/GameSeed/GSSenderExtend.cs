using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// How a Send finds its receiver. Every value but UNITYSENDMESSAGE searches from the sender up through its parents and
/// stops at the first GameObject that has the method; UNITYSENDMESSAGE reaches the sender's own GameObject only.
/// The zero value (the default) searches upwards.
/// </summary>
public enum GSSendType
{
    All, Asynchronism, Auto, Broadcast, Bubble, CallFunc, Common, Component, Coroutine, Current, Direct, Enqueue,
    FromSelfUp, Func, Immediate, Level, LoadView, Local, Message, Normal, Parent, Self, SendMessage, Single, Smart,
    TR, Timer, UI, UNITYSENDMESSAGE, Up, Upwards, Value
}

/// <summary>
/// Send: calls a method by name (any visibility, 0 or 1 parameter, an IEnumerator result runs as a coroutine) with
/// Unity's SendMessage on the receiving GameObject. GetSender: the GameObject the send being handled started from.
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
            return;
        }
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
                    return;
                }
            }
        }
        finally
        {
            _Senders.Pop();
        }
    }

    /// <summary>Sends the method from the target GameObject (upwards).</summary>
    public static void Send(this Component c, GameObject target, string method)
    {
        Send(target, method);
    }

    public static GameObject GetSender(this Component c)
    {
        return _Senders.Count > 0 ? _Senders.Peek() : null;
    }

    #endregion

    /// <summary>True when a behaviour on the object has the method as SendMessage finds it (any class in its hierarchy).</summary>
    private static bool HasReceiver(GameObject go, string method)
    {
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            Type type = mb.GetType();
            bool has;
            if (!_HasMethod.TryGetValue((type, method), out has))
            {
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
