/*
 * Drives a trading screen with two panels: search results on Main and the player's own listings on
 * Self. Buttons are configured as their prefabs are created, and their clicks either switch panels
 * or open popups through named creators. Replies T_SL, T_S and T_B rebuild the lists through
 * coroutines started by name, each of which restarts any build already running. T_B re-runs the
 * last search stored in GameData.DTradingSearch so results stay current after a purchase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSeed.Communication.Common;
using GameSeed.Client.Core;
using GameSeed.Client.Core.UIController;
using ZGC.Data.Store;
using ZGC.Data;

public class Trading_MB : MonoBehaviour
{

    public GameObject Main;
    public GameObject Self;

    public GameObject MainDescription1;
    public GameObject MainDescription2;
    public GameObject SelfDescription1;

    public UIScrollBar ItemScrollBar;
    public UIScrollBar SelfItemScrollBar;

    /// <summary>
    /// Creators for the two list prefabs, fetched once in Awake and reused by every rebuild.
    /// </summary>
    GamePRFCreator _SelfItemCreator;
    GamePRFCreator _ItemCreator;

    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _SelfItemCreator = GamePRFCreatorExtend.GetCrtr(this, "TradingSelfItem");
        _ItemCreator = GamePRFCreatorExtend.GetCrtr(this, "TradingItem");
    }

    void Start()
    {
        NavToMain();
    }

    /// <summary>
    /// Switching panels swaps which panel uses AnimVect_1 and which uses AnimVect_0. Only NavToSelf
    /// posts a request; returning to Main keeps the current search results.
    /// </summary>
    void NavToMain()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
        Self.transform.localScale = GameSetting.AnimVect_0;
    }

    void NavToSelf()
    {
        Main.transform.localScale = GameSetting.AnimVect_0;
        Self.transform.localScale = GameSetting.AnimVect_1;
        GameService.Instance.PostGame("T_SL");
    }


    void OnTradingMainButtonCreate(GameObject go)
    {
        // Only buttons named "Self" and "Search" get text, position and a click method; a button
        // with any other name gets just the size.
        switch (go.name)
        {
            case "Self":
                go.SetProp("Text", "我的交易");
                go.transform.localPosition = new Vector3(-255f, 330f);
                go.GetComponent<GSUIClick>().MethodName = "Self_Click";
                go.SetProp("TextSize", new Vector3(26, 26, 0));
                // Uses the same validation as Self_Click, where an empty result means the player
                // may open their own listings.
                go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Main_Trading_Self()));
                break;
            case "Search":
                go.SetProp("Text", "搜索");
                go.transform.localPosition = new Vector3(255f, 330f);
                go.GetComponent<GSUIClick>().MethodName = "Search_Click";
                break;
        }
        go.SetProp("Size", new Vector3(120, 60, 0));
    }

    void Self_Click()
    {
        string des = GameDataValidate.Val_Main_Trading_Self();
        if (!string.IsNullOrEmpty(des))
        {
            GameMsgMgt.Instance.MsgStringInfo(des);
            return;
        }

        NavToSelf();
    }

    void Search_Click()
    {
        GamePRFCreatorExtend.GetCrtr(this, "TradingSearch").Add();
    }

    IEnumerator OnTradingItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
        go.GetComponent<GSUIClick>().MethodName = "TradingItem_Click";
        // The collider stays off until the end of the frame in which the item is created, so it
        // cannot receive a click during that frame.
        go.GetComponent<BoxCollider>().enabled = false;
        yield return new WaitForEndOfFrame();
        go.GetComponent<BoxCollider>().enabled = true;
    }

    void TradingItem_Click()
    {
        GameObject sender = this.GetSender();
        // A sender without Data opens no detail popup.
        object dataO = sender.GetProp("Data");
        if (dataO == null)
        {
            return;
        }

        GamePRFCreatorExtend.GetCrtr(this, "TradingItemDetail").Add("Data", dataO);
    }

    void OnTradingSelfButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Prev":
                go.SetProp("Text", "返回");
                go.transform.localPosition = new Vector3(-255f, 330f);
                go.GetComponent<GSUIClick>().MethodName = "Prev_Click";
                break;
            case "Next":
                go.SetProp("Text", "上架");
                go.transform.localPosition = new Vector3(255f, 330f);
                go.GetComponent<GSUIClick>().MethodName = "Next_Click";
                break;
        }
        go.SetProp("Size", new Vector3(120, 60, 0));
    }

    void Prev_Click()
    {
        NavToMain();
    }

    void Next_Click()
    {
        // On confirm, the popup is closed by sending it Close_Click. The detail popup then opens
        // with whatever GameData.DPlayerItem holds at that moment.
        GamePRFCreatorExtend.GetCrtr(this, "TradingSelfItemPopup").Add("Caption", "选择上架物品", "Comfirm_Click",
            new System.Action(() =>
            {
                this.Send(GamePRFCreatorExtend.GetCrtr(this, "TradingSelfItemPopup").Get(), "Close_Click");
                GamePRFCreatorExtend.GetCrtr(this, "TradingSelfItemDetail").Add("Data", GameData.DPlayerItem);
            }));
    }


    IEnumerator OnTradingSelfItemCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "TradingSelfItem_Click";
        go.GetOrAddC<UIDragPanelContents>();
        go.GetComponent<BoxCollider>().enabled = false;
        yield return new WaitForEndOfFrame();
        go.GetComponent<BoxCollider>().enabled = true;
    }

    void TradingSelfItem_Click()
    {
        GameObject sender = this.GetSender();
        object dataO = sender.GetProp("Data");
        if (dataO == null)
        {
            return;
        }
        // Data is taken as a DTradingItem, and the matching player item is stored in
        // GameData.DPlayerItem before the detail popup opens.
        GameData.DPlayerItem = GameDataHelper.GetDPlayerItemByNr((dataO as DTradingItem).ItemNr);
        GamePRFCreatorExtend.GetCrtr(this, "TradingSelfItemDetail").Add("Data", sender.GetProp("Data"));

    }

    IEnumerator CreateSellList(List<DTradingItem> dTradingItemList)
    {
        // Unlike the store list, all entries are created in one frame, followed by a single
        // reposition.
        _SelfItemCreator.CacheAll();
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < dTradingItemList.Count; i++)
        {
            DTradingItem item = dTradingItemList[i];
            _SelfItemCreator.GetCache(
                "Data", item,
                "Item_Click", new System.Action<TradingSelfItem_MB, DTradingItem>(this.TradingSelfItem_Item_Click)
                );
        }
        _SelfItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        yield return new WaitForEndOfFrame();
        // After the grid has repositioned, the scroll value is lowered by 0.0001. This assigns the
        // scroll bar a new value while leaving the visible position practically unchanged.
        _SelfItemCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue =
                _SelfItemCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue - 0.0001f;
    }

    IEnumerator CreateSearchList(List<DTradingSearchResultItem> dTradingSearchResultItemList)
    {
        _ItemCreator.CacheAll();
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < dTradingSearchResultItemList.Count; i++)
        {
            DTradingSearchResultItem item = dTradingSearchResultItemList[i];
            _ItemCreator.GetCache(
                 "Data", item,
                "Item_Click", new System.Action<TradingItem_MB, DTradingSearchResultItem>(this.TradingItem_Item_Click));
        }
        _ItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        yield return new WaitForEndOfFrame();
        _ItemCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue =
                _ItemCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue - 0.0001f;
    }

    void TradingItem_Item_Click(TradingItem_MB tradingItem, DTradingSearchResultItem dTradingSearchResultItem)
    {
        if (dTradingSearchResultItem == null)
        {
            return;
        }
        ZGC.Data.Base.DCard dCard = ZGC.Business.Core.Helper.BaseDataHelper.GetCard(dTradingSearchResultItem.ItemNr);
        if (dCard != null)
        {
            GamePRFCreatorExtend.GetCrtr(this, "CardDetailRO").Add("TargetTransform", tradingItem.Item.transform, "Data", dCard);
        }
        else
        {
            GamePRFCreatorExtend.GetCrtr(this, "ItemDetailRO").Add("TargetTransform", tradingItem.Item.transform, "Data", dTradingSearchResultItem);
        }
    }

    void TradingSelfItem_Item_Click(TradingSelfItem_MB tradingSelfItem, DTradingItem dTradingItem)
    {
        if (dTradingItem == null)
        {
            return;
        }
        ZGC.Data.Base.DCard dCard = ZGC.Business.Core.Helper.BaseDataHelper.GetCard(dTradingItem.ItemNr);
        if (dCard != null)
        {
            GamePRFCreatorExtend.GetCrtr(this, "CardDetailRO").Add("TargetTransform", tradingSelfItem.Item.transform, "Data", dCard);
        }
        else
        {
            GamePRFCreatorExtend.GetCrtr(this, "ItemDetailRO").Add("TargetTransform", tradingSelfItem.Item.transform, "Data", dTradingItem);
        }
    }

    void T_SL(SocketCommand command)
    {
        DTradeSellListResult dResult = ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<DTradeSellListResult>(command.Data);
        if (dResult.IsSuccess)
        {
            base.StopCoroutine("CreateSellList");
            base.StartCoroutine("CreateSellList", dResult.List);
            // The empty-list hint shows only when the player has no listings.
            SelfDescription1.SetActive(dResult.List.Count == 0);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(dResult.FailReason));
        }
    }

    IEnumerator T_S(SocketCommand command)
    {
        DTradingSearchResult dResult = ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<DTradingSearchResult>(command.Data);
        if (dResult.IsSuccess)
        {
            // Rebuilding is held back until both the item detail popup and the search popup are
            // gone, checked once per frame. A failed search changes nothing on screen.
            while (GamePRFCreatorExtend.GetCrtr(this, "TradingItemDetail").Get() != null
                || GamePRFCreatorExtend.GetCrtr(this, "TradingSearch").Get() != null)
            {
                yield return new WaitForEndOfFrame();
            }
            base.StopCoroutine("CreateSearchList");
            base.StartCoroutine("CreateSearchList", dResult.List);
            MainDescription1.SetActive(false);
            // The first description is always hidden after a successful search, and the second
            // shows only when there are no results.
            MainDescription2.SetActive(dResult.List.Count == 0);
        }
    }

    void T_B(SocketCommand command)
    {
        DTradingBuyResult dResult = ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<DTradingBuyResult>(command.Data);
        if (dResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("购买成功");
            // A successful purchase re-posts the stored search, so T_S rebuilds the results.
            GameService.Instance.PostGame("T_S", GameData.DTradingSearch);

        }
    }

    void T_OS(SocketCommand command)
    {
    }

    void T_TO(SocketCommand command)
    {
    }


}
