/*
 * Forwards drag and drop events on a card slot to its own handlers through Send with
 * GSSendType.Self. It also toggles the slot's front, back, clickable and disabled overlays from
 * boolean properties. Dragging starts only when the slot holds Data, and the panel's drag
 * scrolling is switched off while the drag lasts.
 */
using UnityEngine;

/// <summary>
/// 脚本缩写：CardBox_MB
/// </summary>
public class CardBox_MB : MonoBehaviour
{
    public GameObject SR_BG;
    public GameObject SR_BR_1;
    public GameObject SR_BR_2;
    public GameObject CardSmallContain;
    public GameObject CS_Front;
    public GameObject CS_Behind;
    public GameObject CS_Click;
    public GameObject CS_Disable;

    void BeginDrag()
    {
        if (this.GetProp("Data") != null)
        {
            // Disabling UIDragPanelContents stops the scroll panel from moving while the card is
            // dragged. EndDrag turns it back on even when no drag began.
            if (GetComponent<UIDragPanelContents>() != null)
                GetComponent<UIDragPanelContents>().enabled = false;
            this.Send("CardBox_Drag", GSSendType.Self);
        }
    }

    void EndDrag()
    {
        if (GetComponent<UIDragPanelContents>() != null)
            GetComponent<UIDragPanelContents>().enabled = true;
    }

    void DragEnter(GameObject go)
    {
        this.Send("CardBox_DragEnter", GSSendType.Self, go);
    }

    void DragLeave(GameObject go)
    {
        this.Send("CardBox_DragLeave", GSSendType.Self, go);
    }

    void Drop()
    {
        this.Send("CardBox_Drop", GSSendType.Self);
    }

    void ZoomIn()
    {
        this.ScaleTo("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.25f, "easetype", "easeOutBack");
    }

    void ZoomOut()
    {
        this.ScaleTo("scale", GameSetting.AnimVect_1, "time", 0.25f, "easetype", "easeInBack");
    }

    void OnIsFrontChange()
    {
        // Front and back are exclusive: setting either one hides the other first.
        CS_Behind.SetActive(false);
        CS_Front.SetActive(this.GetProp<bool>("IsFront"));
    }

    void OnIsBehindChange()
    {
        CS_Front.SetActive(false);
        CS_Behind.SetActive(this.GetProp<bool>("IsBehind"));
    }

    void OnIsClickChange()
    {
        CS_Click.SetActive(this.GetProp<bool>("IsClick"));
    }

    void OnIsDisableChange()
    {
        CS_Disable.SetActive(this.GetProp<bool>("IsDisable"));
    }
}
