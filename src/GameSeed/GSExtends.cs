using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>GameSeed's helpers on components, game objects and strings.</summary>
public static class GSExtends
{
    #region GameObject / Component

    /// <summary>The object's component of type T, added when it has none.</summary>
    public static T GetOrAddC<T>(this GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    public static T GetOrAddC<T>(this Component c) where T : Component
    {
        return c.gameObject.GetOrAddC<T>();
    }

    /// <summary>A copy of the prefab as a child of this component's object (NGUITools.AddChild).</summary>
    public static GameObject AddChild(this Component c, GameObject prefab)
    {
        return c.AddChild(c.gameObject, prefab);
    }

    /// <summary>A copy of the prefab as a child of parent, at local position zero and local scale one.</summary>
    public static GameObject AddChild(this Component c, GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>Takes the object off its parent, then destroys it (as NGUITools.Destroy): a lookup under the parent in this frame no longer finds it.</summary>
    public static void Destroy(this GameObject go)
    {
        if (go != null)
        {
            go.transform.parent = null;
        }
        UnityEngine.Object.Destroy(go);
    }

    /// <summary>Destroys the component's GameObject, off its parent.</summary>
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

    /// <summary>Runs the flows one after another as one coroutine of the behaviour.</summary>
    public static void StartFlow(this MonoBehaviour mb, params IEnumerator[] flows)
    {
        mb.StartCoroutine(Flow(flows));
    }

    private static IEnumerator Flow(IEnumerator[] flows)
    {
        foreach (IEnumerator flow in flows)
        {
            while (flow.MoveNext())
            {
                yield return flow.Current;
            }
        }
    }

    #endregion

    #region string

    /// <summary>Setting text (JSON) to an object.</summary>
    public static T String2Object<T>(string text)
    {
        return JsonConvert.DeserializeObject<T>(text);
    }

    public static string F(this string format, params object[] args)
    {
        return string.Format(format, args);
    }

    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    #endregion
}
