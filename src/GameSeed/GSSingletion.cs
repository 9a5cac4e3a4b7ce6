/*
 * Caches one behaviour per type in a static dictionary. Unity's == makes a destroyed instance
 * compare as null, so the next call creates a new GameObject named after the type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>每种类型一个存活的 behaviour，位于以类型命名的专属 GameObject 上；销毁后会重新创建。</summary>
public static class GSSingletion
{
    private static readonly Dictionary<Type, MonoBehaviour> _Instances = new Dictionary<Type, MonoBehaviour>();

    public static T GetSingletion<T>() where T : MonoBehaviour
    {
        MonoBehaviour instance;
        if (!_Instances.TryGetValue(typeof(T), out instance) || instance == null)
        {
            instance = new GameObject(typeof(T).Name).AddComponent<T>();
            _Instances[typeof(T)] = instance;
        }
        return (T)instance;
    }
}
