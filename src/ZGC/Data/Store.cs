/*
 * Request and result shapes for the arena shop, a gold-priced store, the regular store and
 * player-to-player trading. Each operation has a request class and a result class, and
 * list-bearing results add a List of rows. Every result class pairs IsSuccess with a FailReason
 * string. The classes hold plain auto-properties with no defaults or checks, so any string
 * property or List may be null unless the sender fills it.
 */
using System;
using System.Collections.Generic;

namespace ZGC.Data.Store
{
    /// <summary>
    /// An arena-shop purchase: which item number and how many.
    /// </summary>
    public class DArenaBuy
    {
        public string ItemNr { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// Outcome of a DArenaBuy; FailReason is only meaningful when IsSuccess is false.
    /// </summary>
    public class DArenaBuyResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DArenaShopInfo
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DArenaShopItem> List { get; set; }
    }

    /// <summary>
    /// One arena-shop offer: an item number, its Honor amount and quantity, with Multi as a flag
    /// the code here never reads.
    /// </summary>
    public class DArenaShopItem
    {
        public int Honor { get; set; }
        public string ItemNr { get; set; }
        public bool Multi { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// A purchase from the gold-priced store, identified by item number plus an IsGold flag and no
    /// quantity.
    /// </summary>
    public class DBStoreBuy
    {
        public bool IsGold { get; set; }
        public string ItemNr { get; set; }
    }

    public class DBStoreItem
    {
        public int Gold { get; set; }
        public string ItemNr { get; set; }
        public int Qty { get; set; }
    }

    public class DBStoreListResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DBStoreItem> List { get; set; }
    }

    /// <summary>
    /// A start/end pair of DateTime values with no ordering check between them.
    /// </summary>
    public class DBStoreTimeInfo
    {
        public DateTime EndTime { get; set; }
        public DateTime StartTime { get; set; }
    }

    public class DStoreBuy
    {
        public string ItemNr { get; set; }
        public int Qty { get; set; }
    }

    public class DStoreBuyResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// A regular-store row; Gold and LimitQty are nullable, so a row can leave either unset rather
    /// than carrying zero.
    /// </summary>
    public class DStoreItem
    {
        public bool AllowMulti { get; set; }
        public int? Gold { get; set; }
        public string ItemNr { get; set; }
        public int? LimitQty { get; set; }
        public string Type { get; set; }
    }

    public class DStoreListResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DStoreItem> List { get; set; }
    }

    /// <summary>
    /// Sell-side figures for one item: quantity, price and a separate Commission integer.
    /// </summary>
    public class DTradeSellInfo
    {
        public int Commission { get; set; }
        public string ItemNr { get; set; }
        public int Price { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// Its List carries DTradingItem rows, not DTradeSellInfo.
    /// </summary>
    public class DTradeSellListResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DTradingItem> List { get; set; }
    }

    /// <summary>
    /// A flat set of integer settings; nothing here ties the fields to each other.
    /// </summary>
    public class DTradeSetting
    {
        public int ACard { get; set; }
        public int BCard { get; set; }
        public int CCard { get; set; }
        public int DCard { get; set; }
        public int ECard { get; set; }
        public int Equim { get; set; }
        public int Level { get; set; }
        public int MinTax { get; set; }
        public int SCard { get; set; }
        public int Scroll { get; set; }
        public int TaxRate { get; set; }
    }

    /// <summary>
    /// A trade purchase, keyed by the same kind of string ID that DTradingItem and
    /// DTradingSearchResultItem carry.
    /// </summary>
    public class DTradingBuy
    {
        public string ID { get; set; }
        public int Qty { get; set; }
    }

    public class DTradingBuyResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DTradingItem
    {
        public string ID { get; set; }
        public string ItemNr { get; set; }
        public int Price { get; set; }
        public int Qty { get; set; }
    }

    /// <summary>
    /// Puts a held item up for sale, referenced by ItemID rather than by item number.
    /// </summary>
    public class DTradingOnSell
    {
        public string ItemID { get; set; }
        public int Price { get; set; }
        public int Qty { get; set; }
    }

    public class DTradingOnSellResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// A search request: a Type string plus a list of Item/Value pairs as criteria.
    /// </summary>
    public class DTradingSearch
    {
        public List<DTradingSearchItem> List { get; set; }
        public string Type { get; set; }
    }

    public class DTradingSearchItem
    {
        public string Item { get; set; }
        public string Value { get; set; }
    }

    public class DTradingSearchResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DTradingSearchResultItem> List { get; set; }
    }

    /// <summary>
    /// A search hit; unlike DTradingItem it also names the Seller.
    /// </summary>
    public class DTradingSearchResultItem
    {
        public string ID { get; set; }
        public string ItemNr { get; set; }
        public int Price { get; set; }
        public int Qty { get; set; }
        public string Seller { get; set; }
    }

    public class DTradingTakeOffResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }
}
