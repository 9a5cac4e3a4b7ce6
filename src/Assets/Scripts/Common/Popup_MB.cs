/*
 * Generic list popup: Data, either one object or an IEnumerable, becomes tab items under
 * ItemContain, each showing the item's ToString text. When a Target component is set, closing and
 * selecting are forwarded to it by sending the method names stored in CloseMethod and
 * SelectMethod. Without a target, the popup closes itself. TwoLine switches the grid between one
 * column of 500-wide cells and two columns of 250-wide cells. OnDestroy returns all items to the
 * creator's cache.
 */
using UnityEngine;
using System.Collections;
using GameSeed.Client.Core;

public class Popup_MB : MonoBehaviour
{

    public GameObject Main;
    public UILabel T;
    public GameObject ItemContain;
    private GamePRFCreator _ItemCreator;

    void Awake()
    {
        _ItemCreator = this.GetCrtr("PopupTabItem");
    }

    void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    void OnDestroy()
    {
        // All created tab items are cached when the popup is destroyed, so later popups can reuse
        // them.
        _ItemCreator.CacheAll();
    }

    IEnumerator Close_Click()
    {
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");

        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("Popup").RemoveAll();
    }

    #region Create

    void OnPopupButtonCreate(GameObject go)
    {
        // The close button goes through OnClose instead of Close_Click, so a Target can handle the
        // close itself.
        go.GetComponent<GSUIClick>().MethodName = "OnClose";
        go.SetProp("Text", "X");
        go.SetProp("Size", new Vector3(80, 60));
        go.transform.localPosition = new Vector3(240, 270);
    }

    #endregion

    void OnClose()
    {
        Component target = this.GetProp<Component>("Target");
        if (target != null)
        {
            target.Send(this.GetProp<string>("CloseMethod"));
        }
        else
        {
            this.Send("Close_Click");
        }
    }

    void OnSelect()
    {
        GameObject sender = this.GetSender();
        // SelectedData is set before the target is notified, so the target can read the chosen
        // item from this popup.
        this.SetProp("SelectedData", sender.GetProp("Data"));
        Component target = this.GetProp<Component>("Target");
        if (target != null)
        {
            target.Send(this.GetProp<string>("SelectMethod"));
        }
        else
        {
            this.Send("Close_Click");
        }
    }

    void OnDataChange()
    {
        object data = this.GetProp("Data");
        if (data != null)
        {
            _ItemCreator.Parent = ItemContain;

            // A string is also IEnumerable, so a string in Data produces one item per character.
            if (data is IEnumerable)
            {
                IEnumerable list = data as IEnumerable;
                foreach (var item in list)
                {
                    _ItemCreator.GetCache("Data", item, "Text", item.ToString());
                }
                ItemContain.GetComponent<UIGrid>().repositionNow = true;
                // Only the list branch sets up dragging, size, click handling and selection, and
                // it does so for every TabItem_MB under ItemContain.
                foreach (TabItem_MB tabitem in ItemContain.GetComponentsInChildren<TabItem_MB>())
                {
                    tabitem.GetOrAddC<UIDragPanelContents>().draggablePanel = ItemContain.GetComponent<UIDraggablePanel>();
                    // Size follows TwoLine at the moment Data changes, so TwoLine should be set
                    // before Data.
                    tabitem.SetProp("Size", this.GetProp<bool>("TwoLine") ? new Vector3(240, 60) : new Vector3(500, 60));
                    tabitem.GetComponent<GSUIClick>().MethodName = "OnSelect";
                    // The == operator on object compares references, so boxed value types never
                    // match SelectItem.
                    if (tabitem.GetProp("Data") == this.GetProp("SelectItem"))
                    {
                        tabitem.SetProp("Selected", true);
                    }
                    else
                    {
                        tabitem.SetProp("Selected", false);
                    }
                    tabitem.transform.localScale = Vector3.one;
                }
            }
            else
            {
                _ItemCreator.GetCache("Data", data, "Text", data.ToString());
                ItemContain.GetComponent<UIGrid>().repositionNow = true;
            }
        }
    }

    void OnCaptionChange()
    {
        T.text = this.GetProp<string>("Caption");
    }

    void OnTwoLineChange()
    {
        bool value = this.GetProp<bool>("TwoLine");

        UIGrid grid = ItemContain.GetComponent<UIGrid>();
        UIPanel panel = ItemContain.GetComponent<UIPanel>();

        if (value)
        {
            grid.arrangement = UIGrid.Arrangement.Horizontal;
            // Two 250-wide cells per line fill the 500 width. The clip range x of 125 and panel x
            // of -125 offset each other; the one-column branch resets both to 0.
            grid.maxPerLine = 2;
            grid.cellWidth = 250;
            panel.clipRange = new Vector4(125, panel.clipRange.y, panel.clipRange.z, panel.clipRange.w);
            panel.transform.localPosition = new Vector3(-125, panel.transform.localPosition.y, panel.transform.localPosition.z);
        }
        else
        {
            grid.arrangement = UIGrid.Arrangement.Vertical;
            // A maxPerLine of 0 puts no limit on the number of items in the single column.
            grid.maxPerLine = 0;
            grid.cellWidth = 500;
            panel.clipRange = new Vector4(0, panel.clipRange.y, panel.clipRange.z, panel.clipRange.w);
            panel.transform.localPosition = new Vector3(0, panel.transform.localPosition.y, panel.transform.localPosition.z);
        }
    }
}
