/*
 * Lists the player's tradeable possessions in a scrollable grid of item boxes, split into card,
 * equipment and scroll tabs. Clicking a tab marks it Selected, filters the matching player list
 * and stores the result as Data. OnDataChange restarts CreateItemBox, which either refills the
 * existing boxes when their count matches or rebuilds the grid. Clicking a filled box stores its
 * item in GameData.DPlayerItem and invokes the Comfirm_Click action supplied to the popup. After
 * player info updates, M_PI re-runs the selected tab's filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameSeed.Communication.Common;
using GameSeed.Data;
using UnityEngine;
using ZGC.Business;
using ZGC.Business.Core.Helper;
using ZGC.Communication;
using ZGC.Data.Main;

public class TradingSelfItemPopup_MB : MonoBehaviour
{
    public GameObject Main;

    public UIScrollBar ScrollBar;

    public UILabel Label;

    private GamePRFCreator _ItemBoxCreator;

    private GamePRFCreator _ItemCreator;

    private GamePRFCreator _TabItemCreator;

    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        this._ItemBoxCreator = this.GetCrtr("TradingSelfItemPopupItemBox");
        this._ItemCreator = this.GetCrtr("TradingSelfItemPopupItem");
        this._TabItemCreator = this.GetCrtr("TradingSelfItemPopupTabItem");
    }

    void Start()
    {
        // Simulates a click on the Card tab so the popup opens with the card list loaded.
        this._TabItemCreator.Get("Card")
                            .GetComponent<GSUIClick>()
                            .Click();

        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    IEnumerator Close_Click()
    {
        Main.ScaleTo(new object[] { "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack" });
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("TradingSelfItemPopup")
            .RemoveAll();
    }

    void OnTradingSelfItemPopupButtonCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(240f, 210f);
        go.SetProp("Text", "X");
        go.SetProp("Size", new Vector3(80f, 60f));
        go.GetComponent<GSUIClick>()
          .MethodName = "Close_Click";
    }

    void OnDataChange()
    {
        var list = this.GetProp<List<DPlayerItem>>("Data");
        // The coroutine is stopped and started by name, so a running build is cancelled before a
        // new one starts on the same list.
        this.StopCoroutine("CreateItemBox");
        this.StartCoroutine("CreateItemBox", list);
    }

    IEnumerator CreateItemBox(List<DPlayerItem> list)
    {
        yield return new WaitForEndOfFrame();

        // There are always at least 10 boxes; above that, the item count is rounded up to a
        // multiple of 5. For example, 3 items give 10 boxes, 12 give 15 and 15 give 15.
        var count = list.Count;
        if (count < 10) count = 10;
        else
            count = Mathf.CeilToInt(((float)list.Count) / 5) * 5;

        // When the box count already fits, existing boxes are reused instead of rebuilt.
        if (_ItemBoxCreator.GetAll()
                           .Count == count)
        {
            var itemBoxList = _ItemBoxCreator.GetAll();
            // Sorting by name lines up box i with list[i].
            itemBoxList.Sort(GamePRFCreator.SortByName);
            for (int i = 0; i < itemBoxList.Count; i++)
            {
                var itemBox = itemBoxList[i];
                var itemSmall = itemBox.GetComponentInChildren<ItemSmall_MB>();
                if (i < list.Count)
                {
                    // An existing icon is updated in place. An empty box takes an icon from the
                    // creator's cache, placed in its ItemContain.
                    if (itemSmall != null)
                    {
                        itemBox.SetProp("Data", list[i]);
                        itemSmall.SetProp("Data", list[i]);
                    }
                    else
                    {
                        itemBox.SetProp("Data", list[i]);
                        _ItemCreator.Parent = itemBox.GetComponent<ItemBox_MB>().ItemContain;
                        _ItemCreator.GetCache("Data", list[i]);
                    }
                }
                else
                {
                    // Surplus boxes get null Data, and their icon is returned to the cache by
                    // name.
                    itemBox.SetProp("Data", null);
                    if (itemSmall != null)
                    {
                        _ItemCreator.Cache(itemSmall.name);
                    }
                }
            }
        }
        else
        {
            // On rebuild, the scroll position is reset and all boxes and icons are returned to the
            // cache, then the method waits a frame before creating new ones.
            this.ScrollBar.scrollValue = 0f;
            this._ItemBoxCreator.CacheAll();
            this._ItemCreator.CacheAll();
            yield return new WaitForEndOfFrame();
            for (var i = 0; i < count; i++)
            {
                if (i < list.Count)
                    this._ItemBoxCreator.GetCache("Data", list[i]);
                else
                    this._ItemBoxCreator.GetCache("Data", null);

                // The first nine boxes are created in one frame. From the tenth on, the grid is
                // repositioned and one frame is yielded per box, spreading long lists over several
                // frames.
                if (i >= 9)
                {
                    this._ItemBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
                    yield return new WaitForEndOfFrame();
                }
            }

            this._ItemBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;    
        }

    }

    void OnCaptionChange() { this.Label.text = this.GetProp<string>("Caption"); }

    /// <summary>
    /// Boxes with Data get an icon created directly under the box, holding a reference to the box.
    /// The collider is off until the end of the creation frame, so the box takes no clicks during
    /// that frame.
    /// </summary>
    IEnumerator OnTradingSelfItemPopupItemBoxCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
        go.GetOrAddC<UIDragPanelContents>();
        var data = go.GetProp("Data");
        if (data != null)
        {
            this._ItemCreator.Parent = go;
            this._ItemCreator.GetCache("Data", data, "ItemBox", go);
        }

        go.GetComponent<BoxCollider>().enabled = false;
        yield return new WaitForEndOfFrame();
        go.GetComponent<BoxCollider>().enabled = true;
    }

    void OnTradingSelfItemPopupTabItemCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Card":
                go.GetComponent<GSUIClick>()
                  .MethodName = "Card_Click";
                go.transform.localPosition = new Vector3(-170f, 135f);
                go.SetProp("Text", "武将卡");
                break;

            case "Equip":
                go.GetComponent<GSUIClick>()
                  .MethodName = "Equip_Click";
                go.transform.localPosition = new Vector3(0f, 135f);
                go.SetProp("Text", "装备");
                break;

            case "Item":
                go.GetComponent<GSUIClick>()
                  .MethodName = "Item_Click";
                go.transform.localPosition = new Vector3(170f, 135f);
                go.SetProp("Text", "卷轴");
                break;
        }

        // All three tabs share the 160x60 size.
        go.SetProp("Size", new Vector3(160f, 60f));
    }

    /// <summary>
    /// A tab that is already selected ignores the click. Otherwise it becomes selected and Data is
    /// set to the tradeable cards.
    /// </summary>
    void Card_Click()
    {
        var go = this.GetSender();
        if (go.GetProp<bool>("Selected")) return;
        this.SetSelected(go);
        this.SetProp("Data", GameData.DPlayer.CardList.FindAll(c => BaseDataHelper.GetItem(c.Nr)
                                                                                 .CanTrade));
    }

    void Equip_Click()
    {
        var go = this.GetSender();
        if (go.GetProp<bool>("Selected")) return;
        this.SetSelected(go);
        this.SetProp("Data", GameData.DPlayer.EquimList.FindAll(e => BaseDataHelper.GetItem(e.Nr)
                                                                                 .CanTrade));
    }

    void Item_Click()
    {
        var go = this.GetSender();
        if (go.GetProp<bool>("Selected")) return;
        this.SetSelected(go);
        // The scroll tab needs both CanTrade and Type "Scroll"; GetItem is called twice for each
        // item.
        this.SetProp("Data", GameData.DPlayer.ItemList.FindAll(i => BaseDataHelper.GetItem(i.Nr)
                                                                                 .CanTrade &&
                                                                    BaseDataHelper.GetItem(i.Nr)
                                                                                 .Type == "Scroll"));
    }

    /// <summary>
    /// Clears Selected on every tab before marking the clicked one, so exactly one tab stays
    /// selected, and resets the scroll to the top.
    /// </summary>
    void SetSelected(GameObject go)
    {
        foreach(var i in _TabItemCreator.GetAll())
        {
            i.SetProp("Selected", false);
        }
        go.SetProp("Selected", true);
         this.ScrollBar.scrollValue = 0f;
    }

    /// <summary>
    /// Empty boxes, which have null Data, do nothing. The Comfirm_Click action must be set on this
    /// popup before a filled box is clicked.
    /// </summary>
    void ItemBox_Click()
    {
        var go = this.GetSender();
        var data = go.GetProp<DPlayerItem>("Data");
        if (data == null) return;
        GameData.DPlayerItem = data;
        this.GetProp<Action>("Comfirm_Click")
            .Invoke();
    }

    /// <summary>
    /// Waits until UpdatingPlayerInfo is false. The selected tab's flag is cleared first so its
    /// click handler does not return early, and the resent click rebuilds the list from the updated
    /// player data.
    /// </summary>
    IEnumerator M_PI(SocketCommand command)
    {
        while (GameController.Controller.UpdatingPlayerInfo)
        {
            yield return new WaitForEndOfFrame();
        }

        if(_TabItemCreator.Get("Card").GetProp<bool>("Selected"))
        {
            _TabItemCreator.Get("Card").SetProp("Selected", false);
            _TabItemCreator.Get("Card").Send("Card_Click", GSSendType.Value);
        }
        if (_TabItemCreator.Get("Equip").GetProp<bool>("Selected"))
        {
            _TabItemCreator.Get("Equip").SetProp("Selected", false);
            _TabItemCreator.Get("Equip").Send("Equip_Click", GSSendType.Value);
        }
        if (_TabItemCreator.Get("Item").GetProp<bool>("Selected"))
        {
            _TabItemCreator.Get("Item").SetProp("Selected", false);
            _TabItemCreator.Get("Item").Send("Item_Click", GSSendType.Value);
        }

    }

    void M_FPI(SocketCommand command)
    {
        // Forwards the command to M_PI with GSSendType.Func.
        this.Send("M_PI", GSSendType.Func, command);
        
    }

}
