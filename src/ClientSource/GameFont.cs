/*
 * On Awake, the reference font named by Font_REF is loaded and its replacement is set to the font
 * named by Font_SD.
 */
using UnityEngine;
using ZGC.Business.Core.Res;

public class GameFont : MonoBehaviour
{
    public string Font_REF;
    public string Font_SD;
    public string Font_HD;

    void Awake()
    {
        UIFont resFont = GameResource.GetPrefab<UIFont>(Font_REF);
        resFont.replacement = GameResource.GetPrefab<UIFont>(Font_SD);
    }
}
