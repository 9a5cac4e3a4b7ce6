/*
 * Item slot acting as drag source and drop target; each drag event is forwarded as an
 * "ItemBox_..." UI message.
 */
using UnityEngine;

using ZGC.Data.Base;
/// <summary>
/// The Drag Source
/// requirements:
///  1.UICenter in the container
///  3.DragPanel(Option)
///  2.Prefabs:SR_BG,SR_BR_1,SR_BR_2,ItemContain
/// </summary>
public class ItemBox_MB : MonoBehaviour
{
    public GameObject SR_BG;
    public GameObject SR_BR_1;
    public GameObject SR_BR_2;

    public GameObject ItemContain;

    void BeginDrag()
    {
        if (this.GetProp("Data") != null)
        {
            // Empty slots never start a drag. For a filled one, the panel-drag component is
            // switched off so the gesture moves the item rather than the panel.
            if (GetComponent<UIDragPanelContents>() != null)
                GetComponent<UIDragPanelContents>().enabled = false;

            this.Send("ItemBox_Drag", GSSendType.UI);
        }       
    }

    void EndDrag()
    {
        // Re-enabled unconditionally, so this also runs after a drag that BeginDrag ignored.
        if (GetComponent<UIDragPanelContents>() != null)
            GetComponent<UIDragPanelContents>().enabled = true;
    }

    void DragEnter(GameObject go)
    {
        this.Send("ItemBox_DragEnter", GSSendType.UI, go);
    }
    void DragLeave(GameObject go)
    {
        this.Send("ItemBox_DragLeave", GSSendType.UI, go);
    }
    void Drop()
    {
        this.Send("ItemBox_Drop", GSSendType.UI);
    }
}
