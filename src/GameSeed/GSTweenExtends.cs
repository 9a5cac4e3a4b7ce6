/*
 * Builds an iTween Hashtable from the arguments and starts the matching iTween call on the
 * GameObject.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// GameObject 上的 iTween（组件则作用于其 GameObject）。参数为 iTween 的键/值对，可写成列表
/// ("scale", v, "time", 0.25f)、object[] 或一个匿名对象（new { scale = v, time = 0.25f }）。
/// 未给出 "islocal" 时，MoveTo 按本地坐标移动。
/// </summary>
public static class GSTweenExtends
{
    public static void ScaleTo(this GameObject go, params object[] args)
    {
        iTween.ScaleTo(go, Hash(args));
    }

    public static void ScaleTo(this Component c, params object[] args)
    {
        iTween.ScaleTo(c.gameObject, Hash(args));
    }

    public static void MoveTo(this GameObject go, params object[] args)
    {
        Hashtable hash = Hash(args);
        // Only MoveTo, on both GameObject and Component, adds this default. ScaleTo, ValueTo and
        // RotateTo pass the hash on as built.
        if (!hash.ContainsKey("islocal"))
        {
            hash["islocal"] = true;
        }
        iTween.MoveTo(go, hash);
    }

    public static void MoveTo(this Component c, params object[] args)
    {
        c.gameObject.MoveTo(args);
    }

    public static void ValueTo(this Component c, params object[] args)
    {
        iTween.ValueTo(c.gameObject, Hash(args));
    }

    public static void RotateTo(this Component c, params object[] args)
    {
        iTween.RotateTo(c.gameObject, Hash(args));
    }

    private static Hashtable Hash(object[] args)
    {
        // Any count other than one goes to iTween.Hash as key/value pairs. A single argument is
        // read as an object whose public properties, such as scale and time, become the keys.
        if (args.Length != 1)
        {
            return iTween.Hash(args);
        }
        Hashtable hash = new Hashtable();
        foreach (PropertyInfo p in args[0].GetType().GetProperties())
        {
            hash[p.Name] = p.GetValue(args[0], null);
        }
        return hash;
    }
}
