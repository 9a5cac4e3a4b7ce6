/*
 * Loads text and prefab assets from a Resources folder by path, using Resources.Load with a type
 * filter. Results are null when the path is missing or the asset has another type.
 */
using UnityEngine;

/// <summary>
/// 遊戲資源類，通常為放在資源路徑下時可用，可選擇讀取的方式
/// </summary>
public class GameResource : MonoBehaviour
{
    public static string GetTextFile(string key)
    {
        TextAsset ta = GetTextFileAssetByResource(key);
        // A missing text asset leaves ta null here.
        return ta.text;
    }

    public static GameObject GetPrefab(string key)
    {
        return GetPrefabAssetByResource(key);
    }

    public static T GetPrefab<T>(string key) where T : Component
    {
        // GetComponent runs on the loaded prefab asset itself, not on an instance.
        return GetPrefab(key).GetComponent<T>();
    }

    #region private method implements
    private static TextAsset GetTextFileAssetByResource(string path)
    {
        return Resources.Load(path, typeof(TextAsset)) as TextAsset;
    }

    private static GameObject GetPrefabAssetByResource(string path)
    {
        return Resources.Load(path, typeof(GameObject)) as GameObject;
    }
    #endregion
}
