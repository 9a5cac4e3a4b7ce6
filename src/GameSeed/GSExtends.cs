/*
 * Extension helpers that give Component and GameObject callers one code path, with Component
 * overloads forwarding to their GameObject, plus sequential coroutine chaining and thin string
 * wrappers.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>GameSeed 针对组件、游戏对象与字符串的辅助方法。</summary>
public static class GSExtends
{
    #region GameObject / Component

    /// <summary>对象上类型为 T 的组件，没有时添加一个。</summary>
    public static T GetOrAddC<T>(this GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    public static T GetOrAddC<T>(this Component c) where T : Component
    {
        return c.gameObject.GetOrAddC<T>();
    }

    /// <summary>生成预制体的副本，作为本组件所在对象的子对象（NGUITools.AddChild）。</summary>
    public static GameObject AddChild(this Component c, GameObject prefab)
    {
        return c.AddChild(c.gameObject, prefab);
    }

    /// <summary>生成预制体的副本，作为 parent 的子对象，本地坐标为零，本地缩放为一。</summary>
    public static GameObject AddChild(this Component c, GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        // Assigning parent keeps the world position, so localPosition and localScale are reset
        // afterwards to put the copy at the parent's origin at unit scale. Rotation is left as
        // instantiated.
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>先使对象脱离父对象，再销毁（同 NGUITools.Destroy）：本帧内在父对象下已查找不到它。</summary>
    public static void Destroy(this GameObject go)
    {
        if (go != null)
        {
            go.transform.parent = null;
        }
        UnityEngine.Object.Destroy(go);
    }

    /// <summary>销毁组件所在的 GameObject，并使其脱离父对象。</summary>
    public static void Destroy(this Component c)
    {
        c.gameObject.Destroy();
    }

    public static void SetActive(this Component c, bool value)
    {
        c.gameObject.SetActive(value);
    }

    public static void SetActive(this Component c, Component target, bool value)
    {
        target.gameObject.SetActive(value);
    }

    /// <summary>把这些流程作为该 behaviour 的一个协程依次运行。</summary>
    public static void StartFlow(this MonoBehaviour mb, params IEnumerator[] flows)
    {
        mb.StartCoroutine(Flow(flows));
    }

    private static IEnumerator Flow(IEnumerator[] flows)
    {
        foreach (IEnumerator flow in flows)
        {
            // Each flow runs until MoveNext returns false, with its yielded values passed through
            // to Unity, before the next flow starts. An empty array ends at once.
            while (flow.MoveNext())
            {
                yield return flow.Current;
            }
        }
    }

    #endregion

    #region string

    /// <summary>把文本（JSON）转为对象。</summary>
    public static T String2Object<T>(string text)
    {
        // Unlike JSONConverter.ConvertTo, this does not special-case null or empty text.
        return JsonConvert.DeserializeObject<T>(text);
    }

    public static string F(this string format, params object[] args)
    {
        // Same as string.Format, so literal braces in format must be doubled.
        return string.Format(format, args);
    }

    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    #endregion
}
