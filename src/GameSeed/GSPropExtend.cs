using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Props: a property bag per GameObject, shared by its components. SetProp stores the value, then sends On{Key}Change to
/// the GameObject (every behaviour that has it, as SendMessage) on every set, even of the same value.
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
        go.SendMessage(string.Format(CHANGE_METHOD_NAME_FORMAT, key));
    }

    public static void SetProp(this Component c, string key, object value)
    {
        c.gameObject.SetProp(key, value);
    }

    /// <summary>
    /// Key/value pairs, set in order (each handler runs before the next key is set), or one object whose properties are
    /// the pairs (new { Data = item }); null or empty: nothing.
    /// </summary>
    public static void SetProps(this GameObject go, params object[] pairs)
    {
        if (pairs == null)
        {
            return;
        }
        if (pairs.Length == 1 && pairs[0] != null)
        {
            foreach (PropertyInfo p in pairs[0].GetType().GetProperties())
            {
                go.SetProp(p.Name, p.GetValue(pairs[0], null));
            }
            return;
        }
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
        _Props.GetOrCreateValue(go).Remove(key);
    }

    #endregion

    #region Get

    /// <summary>The stored value; null for a missing key.</summary>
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
    /// The stored value as T; a missing key, null or a value of another type reads as default(T), except that a number
    /// or string converts to another number or string type (an int read as long or string, a "5" read as int).
    /// </summary>
    public static T GetProp<T>(this GameObject go, string key)
    {
        object value = go.GetProp(key);
        if (value is T)
        {
            return (T)value;
        }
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
