/*
 * Builds and refreshes the character card grid. Awake fetches the prefab creators, and Start
 * clears the selected item and character before calling RefreshCardBox. RefreshCardBox writes the
 * current sorter and filter choices onto the select buttons, queries the matching player
 * characters and restarts the CreateCardBox coroutine. The sorter and filter popups store the
 * chosen entry in GameDataHelper; only when it changed do they close, wait a frame and refresh.
 * CreateCardBox either rewrites data on the existing boxes in name order or caches everything and
 * rebuilds one box per slot. Tapping a filled box opens a detail view, and M_PI waits for player
 * info updates before refreshing.
 */
using UnityEngine;
using ZGC.Data;
using ZGC.Data.Main;
using GameSeed.Communication.Common;
using System.Linq;
using System.Collections.Generic;

public class Character_MB : MonoBehaviour
{
    /// <summary>
    /// Creator for the Sorter and Filter buttons; OnCharacterSelectCreate places them and
    /// RefreshCardBox writes their text.
    /// </summary>
    private GamePRFCreator _SelectCreator;
    /// <summary>
    /// Creator for the slot boxes, one per GameData.DPlayer.CharacterMaxQty; its Parent carries the
    /// UIGrid and UIDraggablePanel used below.
    /// </summary>
    private GamePRFCreator _CardBoxCreator;
    /// <summary>
    /// Creator for the small card inside a filled box; its Parent is reassigned to the target box's
    /// CardSmallContain right before each GetCache, so every card lands in the box being filled.
    /// </summary>
    private GamePRFCreator _CardCreator;
    /// <summary>
    /// Creator for the popup shared by sort and filter; the click handlers read and close the open
    /// popup through _PopupCreator.Get().
    /// </summary>
    private GamePRFCreator _PopupCreator;

    private void Awake()
    {
        // Ensures a GameCMDListener exists on this object alongside the SocketCommand handlers at
        // the end of the class.
        this.GetOrAddC<GameCMDListener>();

        _SelectCreator = this.GetCrtr("CharacterSelect");
        _CardBoxCreator = this.GetCrtr("CharacterCardBox");
        _CardCreator = this.GetCrtr("CardLite");
        _PopupCreator = this.GetCrtr("Popup");
    }

    private void Start()
    {
        // Cleared on entry so no earlier selection carries over; CardBox_Click sets
        // DPlayerCharacter again when a filled box is tapped.
        GameData.DPlayerItem = null;
        GameData.DPlayerCharacter = null;

        RefreshCardBox();
    }

    private void OnDestroy()
    {
        // Caches every small card when this screen is destroyed, matching the GetCache calls that
        // produced them.
        _CardCreator.CacheAll();
    }


    #region CharacterSelect

    /// <summary>
    /// Called for each created select button by name; any name other than Sorter or Filter is left
    /// as created.
    /// </summary>
    private void OnCharacterSelectCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Sorter":
                go.GetComponent<GSUIClick>().MethodName = "Sorter_Click";
                go.transform.localPosition = new Vector3(-100f, 330f);
                go.SetProp("Size", new Vector3(420f, 50f));
                break;
            case "Filter":
                go.GetComponent<GSUIClick>().MethodName = "Filter_Click";
                go.transform.localPosition = new Vector3(212.5f, 330f);
                go.SetProp("Size", new Vector3(195f, 50f));
                break;
            default:
                break;
        }
    }

    #endregion


    #region UIEvent 

    private void Sorter_Click()
    {
        // Arguments are name-value pairs: SelectItem preselects the current choice, and
        // SelectMethod names the handler run on this component when an entry is picked; the filter
        // popup differs only in TwoLine, caption and data.
        _PopupCreator.Add(
            new object[] 
            {
                "TwoLine", false,
                "Target", this, 
                "Caption", "武将排序",
                "CloseMethod", "Popup_Close",
                "SelectMethod", "SorterPopup_Item_Click",
                "SelectItem", GameDataHelper.CharacterSorterSelectItem,
                "Data", GameDataHelper.GetCharacterSorterItems()
            });
    }

    private System.Collections.IEnumerator SorterPopup_Item_Click()
    {
        // Reads the chosen entry from the popup that is currently open.
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        // Only a changed choice rebuilds the grid; picking the current entry just closes the
        // popup.
        if (GameDataHelper.CharacterSorterSelectItem != selectedData)
        {
            GameDataHelper.CharacterSorterSelectItem = selectedData;

            Popup_Close();

            // The close request goes out first, and the refresh runs one frame later.
            yield return new WaitForEndOfFrame();

            RefreshCardBox();
        }
        else
        {
            Popup_Close();
        }
    }

    private void Filter_Click()
    {
        _PopupCreator.Add(
            new object[] 
            {
                "TwoLine", true,
                "Target", this, 
                "Caption", "兵种筛选",
                "CloseMethod", "Popup_Close",
                "SelectMethod", "FilterPopup_Item_Click",
                "SelectItem", GameDataHelper.CharacterFilterSelectItem,
                "Data", GameDataHelper.GetCharacterFilterItems()
            });
    }

    private System.Collections.IEnumerator FilterPopup_Item_Click()
    {
        string selectedData = _PopupCreator.Get().GetProp<string>("SelectedData");

        if (GameDataHelper.CharacterFilterSelectItem != selectedData)
        {
            GameDataHelper.CharacterFilterSelectItem = selectedData;

            Popup_Close();

            yield return new WaitForEndOfFrame();

            // A new filter changes which characters appear, so the scroll is reset to the top; a
            // new sort keeps the scroll position.
            _CardBoxCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0f;

            RefreshCardBox();
        }
        else
        {
            Popup_Close();
        }
    }

    private void Popup_Close()
    {
        // Closes by sending Close_Click to the popup rather than removing it from the creator
        // here.
        _PopupCreator.Get().Send("Close_Click");
    }
    
    #endregion 


    private void RefreshCardBox()
    {
        _SelectCreator.Get("Sorter").SetProp("Text", GameDataHelper.CharacterSorterSelectItem);
        _SelectCreator.Get("Filter").SetProp("Text", GameDataHelper.CharacterFilterSelectItem);

        // The list is ordered and filtered by both stored choices together.
        var playerCardList = GameDataHelper.GetCharacterBySorterOrFilter(GameDataHelper.CharacterSorterSelectItem, GameDataHelper.CharacterFilterSelectItem);

        // Stopping by name before starting makes a new refresh replace a build still running, so
        // two builds never write to the same boxes.
        StopCoroutine("CreateCardBox");
        StartCoroutine("CreateCardBox", playerCardList);
    }

    private System.Collections.IEnumerator CreateCardBox(List<DPlayerCharacter> dPlayerCharacterList)
    {
        yield return new WaitForEndOfFrame();

        // With exactly CharacterMaxQty boxes the grid is reused in place; any other count,
        // including zero on first entry, takes the full rebuild.
        if (_CardBoxCreator.GetAll().Count == GameData.DPlayer.CharacterMaxQty)
        {
            var cardBoxList = _CardBoxCreator.GetAll();
            // Sorting by name gives a fixed slot order, so box i lines up with character i.
            cardBoxList.Sort(new System.Comparison<GameObject>(GamePRFCreator.SortByName));

            for (int i = 0; i < cardBoxList.Count; i++)
            {
                var cardBox = cardBoxList[i];
                var cardLite = cardBox.GetComponentInChildren<CardLite_MB>();   //CardLite(HeadIcon) is Cached or Destroyed.

                // Slots past the end of the list are emptied; e.g. with 30 slots and 12
                // characters, boxes 0–11 get data and boxes 12–29 get null.
                if (i < dPlayerCharacterList.Count)
                {
                    if (cardLite != null)   //Just Update.
                    {
                        cardBox.SetProp("Data", dPlayerCharacterList[i]);

                        cardLite.SetProp("Data", dPlayerCharacterList[i]);
                        // Star when CheckCharacterCanLevelUp is true for this character's Nr,
                        // otherwise Normal; the same rule is used in every place a card is
                        // created.
                        cardLite.SetProp("CharacterState", GameDataHelper.CheckCharacterCanLevelUp(dPlayerCharacterList[i].Nr) ? CharacterStateType.Star : CharacterStateType.Normal);
                    }
                    else
                    {
                        cardBox.SetProp("Data", dPlayerCharacterList[i]);

                        // The box has no card yet, so the cached card is parented into this box
                        // before it is requested.
                        _CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
                        _CardCreator.GetCache(
                            "Data", dPlayerCharacterList[i],
                            "CharacterState", GameDataHelper.CheckCharacterCanLevelUp(dPlayerCharacterList[i].Nr) ? CharacterStateType.Star : CharacterStateType.Normal);
                    }
                }
                else
                {
                    cardBox.SetProp("Data", null);

                    if (cardLite != null)   //Just Cached.
                    {
                        // An emptied box gives its card back to the cache by name.
                        _CardCreator.Cache(cardLite.name);
                    }
                }
            }
        }
        else    //Because of Sort content, so CacheAll everything.
        {
            // Both creators are cached, so the grid is rebuilt from scratch in the new order.
            _CardBoxCreator.CacheAll();
            _CardCreator.CacheAll();

            yield return new WaitForEndOfFrame();    //For CacheAll Animate.

            // One box per slot; the boxes after the last character are created with null data and
            // stay empty.
            for (int i = 0; i < GameData.DPlayer.CharacterMaxQty; i++)
            {
                if (i < dPlayerCharacterList.Count)
                {
                    _CardBoxCreator.GetCache("Data", dPlayerCharacterList[i]);
                }
                else
                {
                    _CardBoxCreator.GetCache("Data", null);
                }

                // The first 19 boxes (i from 0 to 18) are requested in one frame; each further box
                // triggers a reposition and a one-frame wait, so 30 slots adds 11 frames.
                if (i > 18)
                {
                    _CardBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
                    yield return new WaitForEndOfFrame();
                }
            }

            // A final reposition lays out the last boxes created.
            _CardBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        }

        // Every small card ends at GameSetting.AnimVect_1 scale, whichever branch ran.
        foreach (var card in _CardCreator.GetAll())
        {
            card.transform.localScale = GameSetting.AnimVect_1;
        }
    }

    /// <summary>
    /// Runs when a box is created: it wires the click and drag, and a box created with data gets
    /// its small card immediately.
    /// </summary>
    private System.Collections.IEnumerator OnCharacterCardBoxCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
        go.GetOrAddC<UIDragPanelContents>();

        object data = go.GetProp("Data");
        if (data != null)
        {
            _CardCreator.Parent = go.GetComponent<CardBox_MB>().CardSmallContain;
            _CardCreator.GetCache(
                "Data", data,
                "CharacterState", GameDataHelper.CheckCharacterCanLevelUp(((DPlayerCharacter)data).Nr)  ? CharacterStateType.Star : CharacterStateType.Normal);
        }

        // The collider is off for the creation frame, so a new box cannot be tapped until the next
        // frame.
        go.GetComponent<BoxCollider>().enabled = false;
        yield return new WaitForEndOfFrame();
        go.GetComponent<BoxCollider>().enabled = true;
    }

    private void CardBox_Click()
    {
        GameObject go = this.GetSender();

        DPlayerCharacter data = go.GetProp<DPlayerCharacter>("Data");
        // Empty boxes ignore taps.
        if (data == null) return;
        GameData.DPlayerCharacter = data;

        // Opens the CardDetail view anchored to the tapped box's transform.
        this.GetCrtr("CardDetail").Add(
            new object[]
            {
                "TargetTransform", go.transform,
                "Data", GameData.DPlayerCharacter
            });
    }

    //################################
    //۞۞۞ GameMessageResponse Function

    private System.Collections.IEnumerator M_PI(SocketCommand command)
    {
        // Polls each frame until GameController finishes updating player info, so the grid is
        // built from the finished data.
        while (GameController.Controller.UpdatingPlayerInfo)
        {
            yield return new WaitForEndOfFrame();
        }

        RefreshCardBox();
    }

    private void M_FPI(SocketCommand command)
    {
        // Forwards to M_PI so both responses end in the same wait-then-refresh path.
        this.Send("M_PI", GSSendType.Normal, command);
    }
}
