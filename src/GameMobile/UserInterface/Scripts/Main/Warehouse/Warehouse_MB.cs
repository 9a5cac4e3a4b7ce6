/*
 * Shows the player's warehouse as three tabs over a grid of item boxes. A tab click selects that
 * tab, resets the scroll bar and restarts CreateItemBox with the matching list from
 * GameData.DPlayer. The grid is reused in place when its box count already fits; otherwise it is
 * rebuilt over several frames. Clicking a filled box stores it in GameData.DPlayerItem and opens a
 * detail. M_FPI relays to M_PI, which waits for the player-info update and rebuilds the selected
 * tab.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using GameSeed.Communication.Common;
using ZGC.Data.Main;
using ZGC.Data.Base;

public class Warehouse_MB : MonoBehaviour
{

    public UIScrollBar ScrollBar;

    private GamePRFCreator _TabItemCreator;

    private GamePRFCreator _ItemBoxCreator;

    private GamePRFCreator _ItemCreator;

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        _TabItemCreator = this.GetCrtr("WarehouseTabItem");

        _ItemBoxCreator = this.GetCrtr("WarehouseItemBox");

        _ItemCreator = this.GetCrtr("WarehouseItem");

    }

    private void Start()
    {
        // Clears any earlier selection before the Card tab is opened by a simulated click.
        GameData.DPlayerItem = null;
        GameData.DPlayerCharacter = null;
        _TabItemCreator.Get("Card").GetComponent<GSUIClick>().Click();

    }

    private void OnWarehouseTabItemCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Card":
                go.GetComponent<GSUIClick>().MethodName = "Card_Click";
                go.transform.localPosition = new Vector3(-210, 330);
                go.SetProp("Text", "武将卡");
                break;
            case "Equip":
                go.GetComponent<GSUIClick>().MethodName = "Equip_Click";
                go.transform.localPosition = new Vector3(0, 330);
                go.SetProp("Text", "装备");
                break;
            case "Item":
                go.GetComponent<GSUIClick>().MethodName = "Item_Click";
                go.transform.localPosition = new Vector3(210, 330);
                go.SetProp("Text", "道具");
                break;
        }
        // This runs outside the switch, so it applies to every tab, including names the switch
        // does not match.
        go.SetProp("Size", new Vector3(200, 60));
    }

    private void Card_Click()
    {
        GameObject sender = this.GetSender();

        // A click on the tab already shown does nothing; M_PI clears Selected first to force a
        // rebuild.
        if (sender.GetProp<bool>("Selected"))
        {
            return;
        }

        SetSelected(sender);

        // Stopping by name first ends any grid build still running from a previously clicked tab.
        StopCoroutine("CreateItemBox");

        StartCoroutine("CreateItemBox", GameData.DPlayer.CardList);

    }

    private void Equip_Click()
    {
        GameObject sender = this.GetSender();
        if (sender.GetProp<bool>("Selected"))
        {
            return;
        }
        SetSelected(sender);
        StopCoroutine("CreateItemBox");
        StartCoroutine("CreateItemBox", GameData.DPlayer.EquimList);
    }

    private void Item_Click()
    {
        GameObject sender = this.GetSender();
        if (sender.GetProp<bool>("Selected"))
        {
            return;
        }
        SetSelected(sender);
        StopCoroutine("CreateItemBox");
        StartCoroutine("CreateItemBox", GameData.DPlayer.ItemList);
    }

    private void SetSelected(GameObject go)
    {

        // Deselects every tab before marking the sender, so only one tab stays selected.
        _TabItemCreator.GetAll().ForEach(i => i.SetProp("Selected", false));

        go.SetProp("Selected", true);

        ScrollBar.scrollValue = 0;
    }

    private IEnumerator CreateItemBox(List<DPlayerItem> dPlayerItemList)
    {

        // The box count is at least 24; above that, it is the item count rounded up to a multiple
        // of 6. For example, 10 items give 24, 24 give 24, and 25 give ceil(25/6)=5, times 6,
        // which is 30.
        int count = dPlayerItemList.Count;

        if (count < 24)
        {
            count = 24;
        }
        else
        {
            count = Mathf.CeilToInt(dPlayerItemList.Count / 6.0f) * 6;
        }

        // When the box count already matches, the grid is reused: the boxes are sorted by name and
        // paired with the list by index.
        if (_ItemBoxCreator.GetAll().Count == count)
        {
            var itemBoxList = _ItemBoxCreator.GetAll();

            itemBoxList.Sort(GamePRFCreator.SortByName);

            for (int i = 0; i < itemBoxList.Count; i++)
            {
                var itemBox = itemBoxList[i];

                var itemSmall = itemBox.GetComponentInChildren<ItemSmall_MB>();

                // A box inside the list range gets that entry. An existing ItemSmall child is
                // updated in place; otherwise a new item is made under the box's ItemContain.
                if (i < dPlayerItemList.Count)
                {
                    if (itemSmall != null)
                    {
                        itemBox.SetProp("Data", dPlayerItemList[i]);

                        itemSmall.SetProp("Data", dPlayerItemList[i]);

                        // The state is 3 when the number is a card that CheckCardCanUse rejects,
                        // and 0 otherwise; the same rule is repeated wherever an item is made.
                        itemSmall.SetProp("ItemState", (ItemStateType)(ZGC.Business.Core.Helper.BaseDataHelper.GetCard(dPlayerItemList[i].Nr) != null && !GameDataHelper.CheckCardCanUse(dPlayerItemList[i].Nr) ? 3 : 0));
                    }
                    else
                    {
                        itemBox.SetProp("Data", dPlayerItemList[i]);

                        _ItemCreator.Parent = itemBox.GetComponent<ItemBox_MB>().ItemContain;

                        _ItemCreator.GetCache(
                            "Data", dPlayerItemList[i],
                            "ItemState", (ItemStateType)(ZGC.Business.Core.Helper.BaseDataHelper.GetCard(dPlayerItemList[i].Nr) != null && !GameDataHelper.CheckCardCanUse(dPlayerItemList[i].Nr) ? 3 : 0)
                        );
                    }

                }
                else
                {
                    // Boxes past the end of the list are emptied, and their item, if any, is
                    // cached by its name.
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
            ScrollBar.scrollValue = 0;

            // When the count differs, every box and item is cached, and the grid is rebuilt after
            // a frame.
            _ItemBoxCreator.CacheAll();

            _ItemCreator.CacheAll();

            yield return new WaitForEndOfFrame();

            for (int i = 0; i < count; i++)
            {
                if (i < dPlayerItemList.Count)
                {
                    _ItemBoxCreator.GetCache(
                        "Data", dPlayerItemList[i]
                        );
                }
                else
                {
                    _ItemBoxCreator.GetCache(
                        "Data", null
                        );
                }

                // Boxes 0 to 23 are made before the first yield, and each later index repositions
                // the grid and waits a frame. For example, 30 boxes yield 7 times.
                if (i >= 23)
                {
                    _ItemBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;

                    yield return new WaitForEndOfFrame();
                }
            }

            // A last reposition covers the boxes added after the final yield.
            _ItemBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    private IEnumerator OnWarehouseItemBoxCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";

        go.GetOrAddC<UIDragPanelContents>();

        var data = go.GetProp("Data");

        // A box with null Data gets no item.
        if (data != null)
        {
            _ItemCreator.Parent = go.GetComponent<ItemBox_MB>().ItemContain;
            _ItemCreator.GetCache("Data", data,
                "ItemState", (ItemStateType)(ZGC.Business.Core.Helper.BaseDataHelper.GetCard(((DPlayerItem)data).Nr) != null && !GameDataHelper.CheckCardCanUse(((DPlayerItem)data).Nr) ? 3 : 0)
            );
        }

        // The collider is off until the end of the frame, so a new box takes no clicks during that
        // frame.
        go.GetComponent<BoxCollider>().enabled = false;

        yield return new WaitForEndOfFrame();

        go.GetComponent<BoxCollider>().enabled = true;
    }

    private void ItemBox_Click()
    {
        GameObject sender = this.GetSender();

        var dPlayerItem = sender.GetProp<DPlayerItem>("Data");

        // Empty boxes ignore clicks.
        if (dPlayerItem == null)
        {
            return;
        }

        // The clicked entry is stored globally before the detail opens; Start clears it again.
        GameData.DPlayerItem = dPlayerItem;

        var item = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(GameData.DPlayerItem.Nr);

        if (item is DEquim)
        {
            this.GetCrtr("ItemDetail")
            .Add(
            "DPlayerItem", GameData.DPlayerItem,
            "Data", item,
            "DisplaySale", true,
            "TradePosition", new Vector3(0, -120)
            );
        }
        else if (item is DCard)
        {
            this.GetCrtr("CardDetail")
            .Add(
            "Data", item
            );
        }
        else if (item is DItem)
        {
            // Items whose UserType is "Warehouse" also show a use option, and their trade position
            // moves from x 0 to x 100.
            this.GetCrtr("ItemDetail").Add(
                "DPlayerItem", GameData.DPlayerItem,
                "Data", item,
                "DisplaySale", true,
                "DisplayUse", item.UserType == "Warehouse",
                "TradePosition", item.UserType == "Warehouse" ? new Vector3(100, -120) : new Vector3(0, -120)
                );
        }
    }

    /// <summary>
    /// 个人信息周期
    /// </summary>
    /// <param name="command"></param>
    /// <returns></returns>
    private IEnumerator M_PI(SocketCommand command)
    {
        while (GameController.Controller.UpdatingPlayerInfo) yield return new WaitForEndOfFrame();

        // Runs once the player-info update has finished. For whichever tab is selected, Selected
        // is cleared first so the click guard lets the resent click rebuild from the refreshed
        // list.
        if (_TabItemCreator.Get("Card").GetProp<bool>("Selected"))
        {
            _TabItemCreator.Get("Card").SetProp("Selected", false);
            _TabItemCreator.Get("Card").Send("Card_Click");
        }

        if (_TabItemCreator.Get("Equip").GetProp<bool>("Selected"))
        {
            _TabItemCreator.Get("Equip").SetProp("Selected", false);
            _TabItemCreator.Get("Equip").Send("Equip_Click");
        }

        if (_TabItemCreator.Get("Item").GetProp<bool>("Selected"))
        {
            _TabItemCreator.Get("Item").SetProp("Selected", false);
            _TabItemCreator.Get("Item").Send("Item_Click");
        }
    }

    private void M_FPI(SocketCommand command)
    {
        // Passes the command on to M_PI using GSSendType.Timer instead of calling it directly.
        this.Send("M_PI", GSSendType.Timer, command);
    }

}
