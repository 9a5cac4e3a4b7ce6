/*
 * Runs the arena honor store. Start posts "A_S_G", and its reply rebuilds the item list. Each
 * item's callbacks either ask the player to confirm a purchase or open a detail view. A purchase
 * posts "A_S_B", and a successful purchase posts "A_S_G" again so the list is reloaded. Replies
 * arrive in methods named after the commands, and a failure shows its parsed reason.
 */
using UnityEngine;

using GameSeed.Communication.Common;
using ZGC.Business.Core.Helper;
using GameSeed.Data;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.Store;

public class ArenaStore_MB : MonoBehaviour
{
    private GamePRFCreator _ItemCreator;

    public UILabel Description;

    void Awake()
    {
        gameObject.GetOrAddC<GameCMDListener>();

        _ItemCreator = this.GetCrtr("ArenaStoreItem");
    }

    void Start()
    {      
        Refresh_Click();
    }

    private void CreateArenaStoreItem(System.Collections.Generic.List<DArenaShopItem> dArenaStoreItemList)
    {
        _ItemCreator.CacheAll();
        foreach (var dArenaShopItem in dArenaStoreItemList)
        {
            // Each item receives its data and two callbacks by name: the honor button gets the
            // shop entry, and the item click also gets the item's view.
            _ItemCreator.GetCache("Data", dArenaShopItem,
                "HonorButton_Click", new System.Action<DArenaShopItem>(ArenaStoreItem_Honor_Button_Click),
                "Item_Click", new System.Action<ArenaStoreItem_MB, DArenaShopItem>(ArenaStoreItem_Item_Click));
        }

        // Tells the grid to lay out its children again after the items change.
        _ItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
    }

    private void OnArenaStoreItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    private void ArenaStoreItem_Honor_Button_Click(DArenaShopItem dArenaShopItem)
    {
        // Nothing happens when Qty is 0.
        if (dArenaShopItem.Qty == 0)
        {
            return;
        }

        // A quantity picker appears only for items whose type is not "Equim", that allow Multi and
        // whose Qty is not 1; every other purchase buys exactly one.
        if (BaseDataHelper.GetItem(dArenaShopItem.ItemNr).Type != "Equim" && dArenaShopItem.Qty != 1 && dArenaShopItem.Multi)
        {
            var zeroBuyText = "请选择兑换数量";

            GameMsgMgt.Instance.MsgNumberQuestion(zeroBuyText, dArenaShopItem.Qty, qty =>
            {
                // Builds the prompt for each picked amount: with Honor 50 and qty 3 it asks about
                // 150 honor for 3 items, and qty 0 keeps the plain selection prompt.
                return qty == 0 ? zeroBuyText : string.Format("您确定使用 [ff1919]{0}荣誉[-] 兑换 [ff1919]{1}[-] 个 [ff1919]{2}[-] 吗？", dArenaShopItem.Honor * qty, qty, BaseDataHelper.GetItem(dArenaShopItem.ItemNr).Name);
            }, qty =>
            {
                // Sends the chosen amount; the result comes back in A_S_B.
                GameService.Instance.PostGame("A_S_B", new DArenaBuy{ItemNr = dArenaShopItem.ItemNr,Qty = qty});
            });
        }
        else
        {
            GameMsgMgt.Instance.MsgStringQuestion(string.Format("您确定使用 [ff1919]{0}荣誉[-] 兑换 [ff1919]{1}[-] 吗？", dArenaShopItem.Honor, 
                BaseDataHelper.GetItem(dArenaShopItem.ItemNr).Name), () =>
            {
                GameService.Instance.PostGame("A_S_B", new DArenaBuy { ItemNr = dArenaShopItem.ItemNr, Qty = 1 });
            });
        }
    }

    private void ArenaStoreItem_Item_Click(ArenaStoreItem_MB storeItem, DArenaShopItem dArenaShopItem)
    {
        if (dArenaShopItem == null) return;

        // Opens card details when the item number resolves to a card; otherwise it opens the item
        // detail view with the shop entry itself.
        var dCard = BaseDataHelper.GetCard(dArenaShopItem.ItemNr);
        if (dCard != null)
        {
            this.GetCrtr("CardDetailRO").Add("TargetTransform", storeItem.Item.transform, "Data", dCard);
        }
        else
        {
            this.GetCrtr("ItemDetailRO").Add("TargetTransform", storeItem.Item.transform, "Data", dArenaShopItem);
        }
    }

    private void Refresh_Click()
    {
        GameService.Instance.PostGame("A_S_G");
    }

    private void A_S_G(SocketCommand command)
    {
        var dArenaStoreInfo = ZGCJSONConverter.Instance.ConvertTo<DArenaShopInfo>(command.Data);
        if (dArenaStoreInfo.IsSuccess)
        {
            StopCoroutine("CreateArenaStoreItem");
            StartCoroutine("CreateArenaStoreItem", dArenaStoreInfo.List);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(dArenaStoreInfo.FailReason));
        }
    }

    private void A_S_B(SocketCommand command)
    {
        var dArenaBuyResult = ZGCJSONConverter.Instance.ConvertTo<DArenaBuyResult>(command.Data);
        if (dArenaBuyResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("兑换成功");

            // Requests the store list again so it reflects the purchase.
            Refresh_Click();
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(dArenaBuyResult.FailReason));
        }
    }
}
