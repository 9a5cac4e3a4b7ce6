/*
 * Instantiates copies of a prefab under this object or under Parent, names them, tracks them by
 * name, and lets them be parked in a cache and reused. Awake registers the component in the static
 * Creators table under Key, using a GUID when Key is blank, and the GetCrtr extensions read that
 * table. Add, or GetCache when nothing is cached, loads the prefab lazily through GameResource. It
 * names the instance from Names or as "Key-00000", passes the params to SetProps and sends a
 * create notification. Cache hides an instance and moves it from the live table to the cache list,
 * and GetCache reactivates the cached entry with the lowest name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GSUI.GSObjCretr 工廠，可實體化 GSObjCretr 物件
/// </summary>
public class GamePRFCreator : MonoBehaviour
{
    /// <summary>
    /// Create notification used when Key was generated, so listeners need not know the GUID.
    /// </summary>
    private const string CREATE_METHOD_NAME_FORMAT_BY_EMPTY_KEY = "OnCreate";
    /// <summary>
    /// For example, Key "Item" gives "OnItemCreate".
    /// </summary>
    private const string CREATE_METHOD_NAME_FORMAT = "On{0}Create";
    /// <summary>
    /// Generated names are Key, a dash and a five-digit counter, e.g. "Item-00003".
    /// </summary>
    private const string GAMEOBJECT_NAME_FORMAT_STRING = "{0}-{1}";

    /// <summary>
    /// With a generated key, Cache formats this with an empty string, giving "OnCache".
    /// </summary>
    private const string CACHE_METHOD_NAME_FORMAT = "On{0}Cache";

    #region Inspector
    /// <summary>
    /// 建立物件的唯一Key
    /// </summary>
    public string Key;
    public GameObject Prefab;
    public string PrefabPath;
    public GameObject Parent;
    public GSUICrtrMoment Moment;
    public string[] Names;
    #endregion

    /// <summary>
    /// Set in Awake when Key was blank; selects the key-less notification names.
    /// </summary>
    private bool _IsEmptyKey;
    /// <summary>
    /// Live instances keyed by GameObject name; entries leave when cached or removed.
    /// </summary>
    private Hashtable _GameObjects = new Hashtable();
    /// <summary>
    /// Deactivated instances waiting to be reused by GetCache; their names stay reserved for name
    /// generation.
    /// </summary>
    private List<GamePRFCreatorCache> _CacheList = new List<GamePRFCreatorCache>();

    /// <summary>
    /// Registry of creators by Key, shared across all instances and read by GetCrtr.
    /// </summary>
    public static Hashtable Creators = new Hashtable();

    // Use this for initialization
    void Awake()
    {
        // 用來區分各 GSObjCretr
        if (string.IsNullOrEmpty(Key))
        {
            _IsEmptyKey = true;
            // A random key gives keyless creators distinct table entries and distinct generated
            // names.
            Key = Guid.NewGuid().ToString();
        }
        // A later creator with the same key replaces the earlier registration.
        if (Creators.ContainsKey(Key))
        {
            Creators[Key] = this;
        }
        else
        {
            Creators.Add(Key, this);
        }
    }

    void Start()
    {
        // Only AwakeOrStart builds instances automatically; otherwise callers use Add or GetCache.
        if (Moment == GSUICrtrMoment.AwakeOrStart)
        {
            // 判斷是否有預設名稱
            if (Names != null && Names.Length > 0)
            {
                // One instance per preset name; Add picks each name from the current count.
                for (int i = 0; i < Names.Length; i++)
                {
                    Add();
                }
            }
            else
            {
                // 沒有預設名，直接產生
                Add();
            }
        }
    }

    void OnDestroy()
    {
        // Removes the entry only if it still points here, so a newer creator sharing the key stays
        // registered.
        if (Creators[Key] == (object)this)
        {
            Creators.Remove(Key);
        }
        ClearCache();
        Key = null;
        Prefab = null;
        Parent = null;
        Names = null;
        _GameObjects = null;
    }

    /// <summary>
    /// 外部用來產生 GameObject
    /// </summary>
    /// <param name="param">Props可用的參數(不需要可帶null)</param>
    public void Add(params object[] param)
    {
        if (Prefab == null)
        {
            // Loaded from Resources on the first call; later calls reuse it.
            Prefab = GameResource.GetPrefab(PrefabPath);
        }
        GameObject go = Parent == null ? this.AddChild(Prefab) : this.AddChild(Parent, Prefab);

        // Preset names are used in order: with two instances held, the next one gets Names[2].
        if (Names != null && Names.Length > _GameObjects.Count)
        {
            go.name = Names[_GameObjects.Count];
        }
        else
        {
            go.name = _GenerateGameObjectName();
        }
        // Hashtable.Add throws if an instance with this name is already held.
        _GameObjects.Add(go.name, go);

        // 初始 Props
        go.SetProps(param);

        // 呼叫 SendCreated 通知創建完成
        if (_IsEmptyKey)
        {
            this.Send(CREATE_METHOD_NAME_FORMAT_BY_EMPTY_KEY, GSSendType.Direct, go);
        }
        else
        {
            this.Send(string.Format(CREATE_METHOD_NAME_FORMAT, Key), GSSendType.Direct, go);
        }
    }

    private string _GenerateGameObjectName()
    {
        int ct = _GameObjects.Count;
        string name;
        // Starts at the live count and steps up until the name is free in both the live table and
        // the cache. For example, count 2 with "Key-00002" cached moves on to 3.
        while (_GameObjects.ContainsKey(name = string.Format(GAMEOBJECT_NAME_FORMAT_STRING, Key, ct.ToString("00000"))) || _CacheList.Exists(c => c.Name == name))
        {
            ct++;
        }
        // Each branch pads to five digits, matching the text the loop checked.
        if (ct < 10)
        {
            return string.Format(GAMEOBJECT_NAME_FORMAT_STRING, Key, string.Format("0000{0}", ct));
        }
        else if (ct < 100)
        {
            return string.Format(GAMEOBJECT_NAME_FORMAT_STRING, Key, string.Format("000{0}", ct));
        }
        else if (ct < 1000)
        {
            return string.Format(GAMEOBJECT_NAME_FORMAT_STRING, Key, string.Format("00{0}", ct));
        }
        else if (ct < 10000)
        {
            return string.Format(GAMEOBJECT_NAME_FORMAT_STRING, Key, string.Format("0{0}", ct));
        }
        else
        {
            return string.Format(GAMEOBJECT_NAME_FORMAT_STRING, Key, ct);
        }
    }

    public GameObject Get()
    {
        // Hashtable order is not defined, so this is whichever instance enumerates first, or null
        // when none are held.
        GameObject go = null;
        foreach (object val in _GameObjects.Values)
        {
            go = (GameObject)val;
            break;
        }
        return go;
    }

    public GameObject Get(string name)
    {
        // Null when no live instance has this name.
        return (GameObject)_GameObjects[name];
    }

    public List<GameObject> GetAll()
    {
        List<GameObject> gos = new List<GameObject>();
        foreach (object val in _GameObjects.Values)
        {
            gos.Add((GameObject)val);
        }
        return gos;
    }

    public void Remove(string name)
    {
        GameObject go = (GameObject)_GameObjects[name];
        // 刪除
        go.Destroy();
        _GameObjects.Remove(name);
    }

    public void RemoveAll()
    {
        // Only live instances are destroyed; cached ones stay in the cache list.
        foreach (object val in _GameObjects.Values)
        {
            GameObject go = (GameObject)val;
            // 刪除
            go.Destroy();
        }
        _GameObjects.Clear();
    }

    /// <summary>
    /// Comparison for List&lt;GameObject&gt;.Sort, e.g. on GetAll's result.
    /// </summary>
    public static int SortByName(GameObject a, GameObject b)
    {
        return string.Compare(a.name, b.name);
    }

    private int SortByCache(GamePRFCreatorCache a, GamePRFCreatorCache b)
    {
        return string.Compare(a.Name, b.Name);
    }

    #region 將 GameObject 快取處理
    public void Cache(string name)
    {
        // The name must be live, since the instance is moved out of the live table below.
        GameObject go = (GameObject)_GameObjects[name];
        _CacheList.Add(new GamePRFCreatorCache()
        {
            Name = name,
            GameObject = go
        });

        // 呼叫快取通知
        this.Send(string.Format(CACHE_METHOD_NAME_FORMAT, _IsEmptyKey ? string.Empty : Key), GSSendType.Direct, go);

        // Moved to the scene root at the origin and hidden until GetCache reuses it.
        go.transform.parent = null;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(false);

        _GameObjects.Remove(name);
    }

    public void CacheAll()
    {
        if (_GameObjects == null)
        {
            return;
        }

        // 迴圈快取
        foreach (string name in new ArrayList(_GameObjects.Keys))
        {
            Cache(name);
        }
    }

    public void GetCache(params object[] param)
    {
        // 清除被刪除的GameObject
        foreach (GamePRFCreatorCache cache in _CacheList.ToArray())
        {
            // Objects destroyed elsewhere compare equal to null in Unity and are dropped so they
            // are not reused.
            if (cache.GameObject == null)
            {
                _CacheList.Remove(cache);
            }
        }

        // 依名稱排序(為求效能，只取第一個物件即可)
        if (_CacheList.Count > 0)
        {
            // Sorting makes reuse predictable: "Item-00001" comes back before "Item-00004".
            _CacheList.Sort(SortByCache);

            GamePRFCreatorCache cache = _CacheList[0];
            GameObject go = cache.GameObject;

            _CacheList.Remove(cache);

            go.transform.parent = (Parent == null) ? this.gameObject.transform : Parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.SetActive(true);
            // Keeps its old name, so it returns under the same key it had before caching.
            _GameObjects.Add(go.name, go);

            // 初始 Props
            go.SetProps(param);

            // 呼叫 SendCreated 通知創建完成
            if (_IsEmptyKey)
            {
                this.Send(CREATE_METHOD_NAME_FORMAT_BY_EMPTY_KEY, GSSendType.Direct, go);
            }
            else
            {
                this.Send(string.Format(CREATE_METHOD_NAME_FORMAT, Key), GSSendType.Direct, go);
            }
        }
        else
        {
            // 沒有快取物件，則直接產生一個新的
            Add(param);
        }
    }

    private void ClearCache()
    {
        foreach (GamePRFCreatorCache cache in _CacheList)
        {
            // Cached objects are tracked nowhere else, so they are destroyed with the creator.
            cache.GameObject.Destroy();
        }
        _CacheList.Clear();
        _CacheList = null;
    }

    /// <summary>
    /// 產生GameObject後的快取物件
    /// </summary>
    private class GamePRFCreatorCache
    {
        public string Name { get; set; }
        public GameObject GameObject { get; set; }
    }

    #endregion
}

/// <summary>
/// 擴充Component，可透過Key來取得GamePRFCreator
/// </summary>
public static class GamePRFCreatorExtend
{
    public static GamePRFCreator GetCrtr(this Component c, string key)
    {
        // Only used to reach the GameObject overload; the lookup reads the static table.
        return GetCrtr(c.gameObject, key);
    }

    public static GamePRFCreator GetCrtr(this GameObject go, string key)
    {
        // Null when no creator has registered this key; the GameObject plays no part in the
        // lookup.
        return (GamePRFCreator)GamePRFCreator.Creators[key];
    }
}
