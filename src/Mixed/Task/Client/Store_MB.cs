/*
 * Lists store items and runs purchases. Start posts S_L, and the S_L reply rebuilds the list
 * through the CreateStoreItem coroutine. Clicking an item's button picks a confirmation style and
 * posts S_B, whose reply reports the result and refreshes the list on success. The IsGold
 * property, set at click time, carries state from the click to the S_B reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSeed.Communication.Common;
using GameSeed.Client.Core;
using GameSeed.Client.Core.UIController;
using ZGC.Data.Store;
using ZGC.Data;

public class Store_MB : MonoBehaviour
{
    /// <summary>
    /// Fetched once in Awake and reused on every refresh of the list.
    /// </summary>
    GamePRFCreator _StoreItemCreator;

    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _StoreItemCreator = GamePRFCreatorExtend.GetCrtr(this, "StoreItem");
    }

    void Start()
    {
        Refresh_Click();
    }


    IEnumerator CreateStoreItem(List<DStoreItem> dStoreList)
    {
        // Everything the creator already made is cached first, and the list is then rebuilt
        // through GetCache with one prefab per entry.
        _StoreItemCreator.CacheAll();
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < dStoreList.Count; i++)
        {
            ZGC.Data.Store.DStoreItem item = dStoreList[i];
            _StoreItemCreator.GetCache(
                "Data", item,
                "Button_Click", new System.Action<DStoreItem>(this.StoreItem_Button_Click),
                "Item_Click", new System.Action<StoreItem_MB, DStoreItem>(this.StoreItem_Item_Click)
                );
            // With 10 entries, indices 0 to 5 are created in a single frame. Indices 6 to 9 each
            // trigger a grid reposition followed by a frame wait, so long lists appear gradually.
            if (i >= 6)
            {
                _StoreItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
                yield return new WaitForEndOfFrame();
            }
        }
        _StoreItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
    }

    void OnStoreItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
        return;
    }

    void StoreItem_Button_Click(DStoreItem dStoreItem)
    {
        // A non-null LimitQty of zero makes the click do nothing. A null LimitQty counts as
        // unlimited further down.
        if (dStoreItem.LimitQty != null && dStoreItem.LimitQty == 0)
        {
            return;
        }
        // True only when Gold is set and positive. S_B reads it to decide whether an
        // insufficient-gold failure should offer the charging view.
        this.SetProp("IsGold", dStoreItem.Gold != null && dStoreItem.Gold > 0 ? true : false);
        // Equim items always get a single-item confirmation with Qty 1. Other items get the same
        // when the limit is 1 or AllowMulti is false, and get a number picker otherwise.
        if (ZGC.Business.Core.Helper.BaseDataHelper.GetItem(dStoreItem.ItemNr).Type != "Equim")
        {
            if ((dStoreItem.LimitQty == 1 && dStoreItem.LimitQty != null) || !dStoreItem.AllowMulti)
            {
                GameMsgMgt.Instance.MsgStringQuestion(
                    string.Format("您确定使用 [ff1919]{0}金币[-] 购买 [ff1919]{1}[-] 吗？", dStoreItem.Gold,
                                       ZGC.Business.Core.Helper.BaseDataHelper.GetItem(dStoreItem.ItemNr).Name),
                    new System.Action(() =>
                    {
                        GameService.Instance.PostGame("S_B", new ZGC.Data.Store.DStoreBuy()
                        {
                            ItemNr = dStoreItem.ItemNr,
                            Qty = 1
                        });
                    })
                );
            }
            else
            {
                string zeroBuyText = "请选择购买数量";
                GameMsgMgt.Instance.MsgNumberQuestion(zeroBuyText,
                    dStoreItem.LimitQty != null ? (int)dStoreItem.LimitQty : 100,
                    (int qty) =>
                    {
                        // The text callback keeps the prompt while qty is 0. Otherwise it shows
                        // the total: Gold 20 and qty 3 gives 60.
                        return qty == 0 ? zeroBuyText : string.Format("您确定使用 [ff1919]{0}金币[-] 购买 [ff1919]{1}[-] 个 [ff1919]{2}[-] 吗？", dStoreItem.Gold * qty, qty,
                            ZGC.Business.Core.Helper.BaseDataHelper.GetItem(dStoreItem.ItemNr).Name);
                    },
                    (int qty) =>
                    {
                        GameService.Instance.PostGame("S_B", new ZGC.Data.Store.DStoreBuy()
                        {
                            ItemNr = dStoreItem.ItemNr,
                            Qty = qty
                        });
                    });
            }
        }
        else
        {
            GameMsgMgt.Instance.MsgStringQuestion(
                string.Format("您确定使用 [ff1919]{0}金币[-] 购买 [ff1919]{1}[-] 吗？", dStoreItem.Gold,
                                   ZGC.Business.Core.Helper.BaseDataHelper.GetItem(dStoreItem.ItemNr).Name),
                new System.Action(() =>
                {
                    GameService.Instance.PostGame("S_B", new ZGC.Data.Store.DStoreBuy()
                    {
                        ItemNr = dStoreItem.ItemNr,
                        Qty = 1
                    });
                })
            );
        }
    }

    void StoreItem_Item_Click(StoreItem_MB storeItem, DStoreItem dStoreItem)
    {
        if (dStoreItem == null)
        {
            return;
        }
        ZGC.Data.Base.DCard dCard = ZGC.Business.Core.Helper.BaseDataHelper.GetCard(dStoreItem.ItemNr);
        if (dCard != null)
        {
            GamePRFCreatorExtend.GetCrtr(this, "CardDetailRO").Add("TargetTransform", storeItem.Item.transform, "Data", dCard);
        }
        else
        {
            GamePRFCreatorExtend.GetCrtr(this, "ItemDetailRO").Add("TargetTransform", storeItem.Item.transform, "Data", dStoreItem);
        }
    }

    void Refresh_Click()
    {
        GameService.Instance.PostGame("S_L");
    }

    void S_L(SocketCommand command)
    {
        DStoreListResult dStoreListResult = ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<DStoreListResult>(command.Data);
        if (dStoreListResult.IsSuccess)
        {
            // Coroutines are stopped and started by name, so a refresh that arrives mid-build
            // cancels the earlier build before it can interleave with the new one on the same
            // creator.
            base.StopCoroutine("CreateStoreItem");
            base.StartCoroutine("CreateStoreItem", dStoreListResult.List);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(dStoreListResult.FailReason));
        }
    }

    void S_B(SocketCommand command)
    {
        DStoreBuyResult dStoreBuyResult = ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<DStoreBuyResult>(command.Data);
        if (dStoreBuyResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("购买成功");
            this.Refresh_Click();
        }
        else if (this.GetProp<bool>("IsGold") && dStoreBuyResult.FailReason == GameData.STORE_GOLD_INSUFFICIENT_FAILREASON)
        {
            GameMsgMgt.Instance.MsgStringQuestion("您没有足够的 [ff1919]金币[-] ，需要马上充值吗？",
                 new System.Action(() =>
                 {
                     this.Send("GoToView", GSSendType.LoadView, "ChargingView");
                 }));
        }
        else if (dStoreBuyResult.FailReason == "E1106")
        {
            GameMsgMgt.Instance.MsgStringInfo("您没有足够的铜币");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(dStoreBuyResult.FailReason));
        }
    }
}
