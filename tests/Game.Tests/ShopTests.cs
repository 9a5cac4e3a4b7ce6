/*
 * Plays the shop, black market, top-up, trading and warehouse screens through Play; each test
 * enters the main screen with StartUpTests.Enter and then clicks its way through. Results are
 * checked in three places: the player-info labels, which show the amounts the test server sends;
 * the lines the server received for each command; and Errors, which stays empty unless the game's
 * code threw.
 */
using System.Linq;
using Xunit;

/// <summary>Shops, black market, top-up, trading and warehouse, as a player uses them.</summary>
public class ShopTests
{
    /// <summary>
    /// Reads the gold label of the main screen's player info, which is 100 right after entering.
    /// </summary>
    private static string Gold(Play play)
    {
        return play.Find<UILabel>("MainPlayerInfoView-00000/Gold").text;
    }

    [Fact]
    public void TheShopSellsAQuantityForGold()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            // One Up in the number box makes the quantity 2, which S_B must carry. The answer
            // brings the gold from 100 to 80.
            play.Do("click MainMenuGrid/5", "click SubMenuGrid/52", "click StoreItem-00000/BuyButtonCreator/Buy",
                "click MsgNumberQuestionNumber-00000/NumberButtonCreator/Up", "click MsgNumberQuestionButtonCreator/Yes");
            play.Until(() => Gold(play) == "80", "the gold after S_B");
            Assert.Contains("\"Qty\":2", play.Received("S_B").Single());
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void NotEnoughGoldOffersTheTopUp()
    {
        // refused.json is merged over the default answers with arrays replaced, so the purchase
        // ends in the offer of a top-up instead of a sale.
        using (Play play = new Play(json => Play.Overlay(json, "refused.json")))
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/5", "click SubMenuGrid/52", "click StoreItem-00001/BuyButtonCreator/Buy",
                "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Received("S_B").Count == 1, "S_B");
            // A second lets the answer to S_B be handled before the next Yes is looked for, so
            // that click lands on the box offering the top-up.
            play.Wait(1);
            play.Do("click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => play.Find("ChargingView-00000") != null, "the top-up view");
        }
    }

    [Fact]
    public void TheBlackMarketSellsAndRefreshes()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/5", "click SubMenuGrid/53", "click BStoreItem-00000/BuyButtonCreator/GoldBuy",
                "click MsgStringQuestionButtonCreator/Yes");
            play.Until(() => Gold(play) == "70", "the gold after B_B");
            // B_L lines are counted before Refresh so that only a new list request satisfies the
            // wait.
            int lists = play.Received("B_L").Count;
            play.Do("click BStoreButtonCreator/Refresh");
            play.Until(() => play.Received("B_L").Count > lists, "the list again");
        }
    }

    [Fact]
    public void ATopUpCreatesTheOrderAndStaysUnpaid()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            // SubMenuGrid/54 is the top-up. After the order (C_CCO) and one more second, the gold
            // is still 100 because nothing was paid.
            play.Do("click MainMenuGrid/5", "click SubMenuGrid/54", "click ChargingItem-00001/ChargingButtonCreator/Charging");
            play.Until(() => play.Received("C_CCO").Count == 1, "the order (C_CCO)");
            play.Wait(1);
            Assert.Equal("100", Gold(play));
        }
    }

    [Fact]
    public void TradingSearchesByQualityAndBuysAQuantity()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/5", "click SubMenuGrid/51", "click TradingMainButtonCreator/Search",
                "click TradingSearchCardSelectCreator/Star", "click PopupTabItem-00002", "click TradingSearchButtonCreator/Next");
            play.Until(() => play.Received("T_S").Count == 1, "T_S");
            Assert.Contains("{\"Item\":\"Star\",\"Value\":\"A\"}", play.Received("T_S")[0]);
            play.Until(() => play.Find<UILabel>("TradingItem-00001/Name")?.text == "治疗", "the search's results");
            play.Do("click TradingItem-00001", "click TradingItemDetailNumber-00000/NumberButtonCreator/Up",
                "click TradingItemDetailSButtonCreator/Buy", "click MsgStringQuestionButtonCreator/Yes");
            // One Up makes the quantity 2 in T_B, and the answer leaves 70 gold.
            play.Until(() => Gold(play) == "70", "the gold after T_B");
            Assert.Contains("\"Qty\":2", play.Received("T_B").Single());
        }
    }

    [Fact]
    public void TradingRefusesAPriceUnderTheMinimumAndPutsAGoodOneOnSale()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/5", "click SubMenuGrid/51", "click TradingMainButtonCreator/Self",
                "click TradingSelfButtonCreator/Next", "click TradingSelfItemPopupTabItemCreator/Item",
                "click TradingSelfItemPopupItemBox-00000", "type PriceInput 5", "click TradingSelfItemDetailButtonCreator/OnSell");
            play.Until(() => play.Toast == "上架单价不符合要求", "the minimum price's message");
            Assert.Empty(play.Received("T_OS"));
            play.Do("type PriceInput 30", "click TradingSelfItemDetailButtonCreator/OnSell");
            play.Until(() => play.Find<UILabel>("ChatView-00000/Text").text.Contains("火攻"), "the sale pushed (T_SI) as a system line");
            Assert.Contains("\"Price\":30", play.Received("T_OS").Single());

            // Prev and Self return to the player's own sales, and their first item is then taken
            // off with T_TO.
            play.Do("click TradingSelfButtonCreator/Prev", "click TradingMainButtonCreator/Self", "click TradingSelfItem-00000", "click TradingSelfItemDetailButtonCreator/TakeOff");
            play.Until(() => play.Received("T_TO").Count == 1, "T_TO");
            Assert.Equal("", play.Errors);
        }
    }

    [Fact]
    public void TheWarehouseUsesAndSellsItems()
    {
        using (Play play = new Play())
        {
            StartUpTests.Enter(play);
            play.Do("click MainMenuGrid/4", "click SubMenuGrid/43", "click WarehouseTabItemCreator/Item",
                "click WarehouseItemBox-00001", "click ItemDetailButtonCreator/Use");
            // Using the second item raises the supplies label to 1850/2000. Selling the first with
            // one Up raises copper from 5000 to 5100.
            play.Until(() => play.Find<UILabel>("MainPlayerInfoView-00000/Amount").text == "1850/2000", "the supplies after IW_UI");
            play.Do("click WarehouseItemBox-00000", "click ItemDetailButtonCreator/Sale",
                "click MsgNumberQuestionNumber-00000/NumberButtonCreator/Up", "click MsgNumberQuestionButtonCreator/Yes");
            play.Until(() => play.Find<UILabel>("MainPlayerInfoView-00000/Copper").text == "5100", "the copper after IW_SI");

            play.Do("click WarehouseItemBox-00002", "click ItemDetailButtonCreator/Use");
            // The third item is a box, and using it opens a DrawBox.
            play.Until(() => play.Find("DrawBox-00000") != null, "the draw box of a box");
            Assert.Equal("", play.Errors);
        }
    }
}
