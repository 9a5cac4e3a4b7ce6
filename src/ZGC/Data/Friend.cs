/*
 * Data shapes for the friend list and friend presents, holding values only. System is imported
 * just for the DateTime stamp on DFriendPresent, which reads as DateTime.MinValue when left unset.
 */
using System;
using System.Collections.Generic;

namespace ZGC.Data.Friend
{
    public class DFriendInfo
    {
        public string Friend { get; set; }
    }

    public class DFriendListResult
    {
        public int Boss { get; set; }
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DPlayerFriend> List { get; set; }
    }

    public class DFriendPresent
    {
        public string Name { get; set; }
        public bool Receive { get; set; }
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// Qty and UsedQty are stored as two separate counts set by whoever fills the object; the class
    /// derives nothing from them.
    /// </summary>
    public class DFriendPresentListResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public List<DFriendPresent> List { get; set; }
        public int Qty { get; set; }
        public int UsedQty { get; set; }
    }

    public class DFriendResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class DPlayerFriend
    {
        public int BossState { get; set; }
        public bool IsLogin { get; set; }
        public bool IsVip { get; set; }
        public int Level { get; set; }
        public string Name { get; set; }
        public bool Present { get; set; }
    }
}
