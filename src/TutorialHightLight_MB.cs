/*
 * Places a tutorial highlight from its data: PX and PY position this object, while SX and SY scale
 * only its child sprite.
 */
using GameSeed.UI;
using UnityEngine;
using ZGC.Business;
using ZGC.Business.Core.Helper;
using ZGC.Communication;
using ZGC.Data;
using GameSeed;

public class TutorialHightLight_MB : MonoBehaviour
{
    public UISprite Sprite;

    void OnDataChange()
    {
        var data = this.GetProp<STutorialHightLight>("Data");
        this.transform.localPosition = new Vector3(data.PX, data.PY);
        this.Sprite.transform.localScale = new Vector3(data.SX, data.SY);
    }
}
