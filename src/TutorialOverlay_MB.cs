/*
 * Places a tutorial overlay from its data and sets its input behaviour by Type. Type 1 makes the
 * sprite invisible and sends clicks to Next, Type 2 makes it invisible with no click handler, and
 * other values keep it visible. When Formation_MB.TutorialOverlayDropAction is set, a drop handler
 * is added that forwards drops to that action.
 */
using GameSeed.UI;
using System;
using UnityEngine;
using ZGC.Business;
using ZGC.Business.Core.Helper;
using ZGC.Communication;
using ZGC.Data;
using GameSeed;

public class TutorialOverlay_MB : MonoBehaviour
{
    public UISprite Sprite;

    void OnDataChange()
    {
        var data = this.GetProp<STutorialOverlay>("Data");
        this.transform.localPosition = new Vector3(data.PX, data.PY);
        this.Sprite.transform.localScale = new Vector3(data.SX, data.SY);
        if (data.Type == 1)
        {
            Sprite.alpha = 0f;
            Sprite.transform.localPosition = new Vector3(0f, 0f, -0.1f);
            // GetOrAddC reuses the existing click component if data arrives again.
            var gSUIClick = Sprite.GetOrAddC<GSUIClick>();
            gSUIClick.SendType = GSSendType.Value;
            gSUIClick.MethodName = "Next";
        }
        else if (data.Type == 2)
        {
            Sprite.alpha = 0f;
            Sprite.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        }

        if (Formation_MB.TutorialOverlayDropAction != null)
        {
            var gSUIDrop = Sprite.GetOrAddC<GSUIDrop>();
            gSUIDrop.SendType = GSSendType.Value;
            gSUIDrop.MethodName = "TutorialOverlayDrop";
        }
    }

    /// <summary>
    /// The drop target is ignored; only the static action is called.
    /// </summary>
    private void TutorialOverlayDrop(object target)
    {
        Formation_MB.TutorialOverlayDropAction();
    }

}
