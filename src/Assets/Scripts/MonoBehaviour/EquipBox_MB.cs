/*
 * Relays the drag-and-drop events of an equipment slot to its parents through FromSelfUp sends.
 * While an item in the slot is being dragged, the slot's UIDragPanelContents is switched off.
 */
using UnityEngine;

public class EquipBox_MB : MonoBehaviour
{
    public GameObject SR_BG;
    public GameObject SR_BR_1;
    public GameObject SR_BR_2;
    public GameObject ItemContain;

    private void BeginDrag()
    {
        // An empty slot starts no drag. EndDrag re-enables the panel component whether or not a
        // drag began.
        if (this.GetProp("Data") != null)
        {
            if (GetComponent<UIDragPanelContents>() != null)
                GetComponent<UIDragPanelContents>().enabled = false;

            this.Send("EquipBox_Drag", GSSendType.FromSelfUp);
        }
    }

    private void EndDrag()
    {
        if (GetComponent<UIDragPanelContents>() != null)
            GetComponent<UIDragPanelContents>().enabled = true;
    }

    private void DragEnter(GameObject go)
    {
        this.Send("EquipBox_DragEnter", GSSendType.FromSelfUp, go);
    }

    private void DragLeave(GameObject go)
    {
        this.Send("EquipBox_DragLeave", GSSendType.FromSelfUp, go);
    }

    private void Drop()
    {
        this.Send("EquipBox_Drop", GSSendType.FromSelfUp);
    }
}
