/*
 * Version check and login request and result shapes with only auto-properties. Extra login data
 * travels as a list of KeyValue pairs from ZGC.Data.Main rather than as fixed fields.
 */
using System.Collections.Generic;
using ZGC.Data.Main;

namespace ZGC.Data.Login
{
    public class DCheckVersion
    {
        public int InnerVersion { get; set; }
        public string Platform { get; set; }
    }

    public class DCheckVersionResult
    {
        public string Description { get; set; }
        public string URL { get; set; }
        public string Version { get; set; }
    }

    public class DLogin
    {
        public string DeviceModel { get; set; }
        public string DeviceUID { get; set; }
        public string OperatingSystem { get; set; }
        public string PID { get; set; }
        public string Platform { get; set; }
        public string SystemMemorySize { get; set; }
    }

    public class DLoginResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
        public string PID { get; set; }
        public List<KeyValue> Values { get; set; }
    }

    /// <summary>
    /// Values starts as an empty list, so a caller can Add pairs straight away; DLoginResult.Values
    /// has no initializer and is null until set.
    /// </summary>
    public class DLoginUser
    {
        public string Platform { get; set; }
        public List<KeyValue> Values { get; set; } = new List<KeyValue>();
    }

    public class DRegistResult
    {
        public string FailReason { get; set; }
        public bool IsSuccess { get; set; }
    }
}
