// Stand-in for the laptop vendor's SDK client and its device: one system reading the device sends.
using System.Collections.Generic;
using UniwillSdkClient.Enums;

namespace UniwillSdkClient.UniwillService
{
    /// <summary>
    /// Data maps a reading's key to its text, a number with its unit where it has one (for example
    /// "15.8 GB" or "2400 MHz"); each reading has its own dictionary.
    /// </summary>
    public class SystemMonitorData
    {
        public SysMonType DataType { get; set; }

        public Dictionary<string, string> Data { get; set; }
    }
}
