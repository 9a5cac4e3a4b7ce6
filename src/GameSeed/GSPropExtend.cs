/*
 * Props live in a ConditionalWeakTable keyed by the GameObject instance, so a bag is created on
 * first write and dropped with its GameObject without explicit cleanup. Component overloads
 * forward to their GameObject, so every component on it shares one bag. Reads never create a bag,
 * and typed reads fall back to default(T) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Props：每个 GameObject 一个属性包，由其组件共用。SetProp 存入值后向 GameObject 发送 On{Key}Change
/// （同 SendMessage，凡有此方法的 behaviour 都收到）；每次设置都发送，值相同也不例外。
/// </summary>
public static class GSPropExtend
{
    private const string CHANGE_METHOD_NAME_FORMAT = "On{0}Change";

    private static readonly ConditionalWeakTable<GameObject, Dictionary<string, object>> _Props =
        new ConditionalWeakTable<GameObject, Dictionary<string, object>>();

    #region Set

    public static void SetProp(this GameObject go, string key, object value)
    {
        _Props.GetOrCreateValue(go)[key] = value;
        // The value is stored first, so a handler that calls GetProp inside On{Key}Change sees the
        // new value. Example: key "Data" calls OnDataChange.
        go.SendMessage(string.Format(CHANGE_METHOD_NAME_FORMAT, key));
    }

    public static void SetProp(this Component c, string key, object value)
    {
        c.gameObject.SetProp(key, value);
    }

    /// <summary>
    /// 键/值对，按顺序设置（每个处理方法在设置下一个键之前运行），或一个以其属性为键值对的对象
    /// （new { Data = item }）；为 null 或空时不做任何事。
    /// </summary>
    public static void SetProps(this GameObject go, params object[] pairs)
    {
        if (pairs == null)
        {
            return;
        }
        // A single non-null argument is read as an object of properties. Anything else is taken as
        // key/value pairs, so keys must be strings or the cast throws.
        if (pairs.Length == 1 && pairs[0] != null)
        {
            foreach (PropertyInfo p in pairs[0].GetType().GetProperties())
            {
                go.SetProp(p.Name, p.GetValue(pairs[0], null));
            }
            return;
        }
        // The test i + 1 < Length drops an unpaired trailing key: ("A", 1, "B") sets only A.
        for (int i = 0; i + 1 < pairs.Length; i += 2)
        {
            go.SetProp((string)pairs[i], pairs[i + 1]);
        }
    }

    public static void SetProps(this Component c, params object[] pairs)
    {
        c.gameObject.SetProps(pairs);
    }

    public static void RemoveProp(this GameObject go, string key)
    {
        // Sends no change message.
        _Props.GetOrCreateValue(go).Remove(key);
    }

    #endregion

    #region Get

    /// <summary>存储的值；键不存在时为 null。</summary>
    public static object GetProp(this GameObject go, string key)
    {
        Dictionary<string, object> props;
        object value;
        return _Props.TryGetValue(go, out props) && props.TryGetValue(key, out value) ? value : null;
    }

    public static object GetProp(this Component c, string key)
    {
        return c.gameObject.GetProp(key);
    }

    /// <summary>
    /// 存储的值转为 T；键不存在、值为 null 或为其他类型时读作 default(T)，但数字
    /// 或字符串会转换为另一种数字或字符串类型（int 可读作 long 或 string，"5" 可读作 int）。
    /// </summary>
    public static T GetProp<T>(this GameObject go, string key)
    {
        object value = go.GetProp(key);
        if (value is T)
        {
            return (T)value;
        }
        // Enums are excluded and fall to default(T). Example: a stored "5" read as int gives 5,
        // while a stored "abc" read as int hits FormatException and gives 0.
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)) && !typeof(T).IsEnum)
        {
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
            }
        }
        return default(T);
    }

    public static T GetProp<T>(this Component c, string key)
    {
        return c.gameObject.GetProp<T>(key);
    }

    #endregion
}
