using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One live behaviour of each type, on its own GameObject named after the type; made again once destroyed.</summary>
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
