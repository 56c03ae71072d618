/*
 * Shared settings for the CPU service: the named-pipe address, the timer lengths in milliseconds,
 * the performance counter to read, and the colours used for blending.
 */
using System.Windows.Media;

namespace NucLedMgr.WMI.CpuUsage
{
    public static class CpuServiceConstants
    {
        // WCF Service client info
        public const string SERVICE_URI = "net.pipe://localhost/CpuService";
        public const string ENDPOINT_NAME = "SeltezaCpuService";

        // Timer constants
        public const int MONITOR_TIMER = 5000;
        /// <summary>
        /// Used both as the gap between the two counter reads and as the pause after each sample.
        /// </summary>
        public const int UPDATE_TIMER = 1000;

        // CpuUsage
        public const string CATEGORY_NAME = "Processor";
        public const string COUNTER_NAME = "% Processor Time";
        public const string INSTANCE_NAME = "_Total";

        // Colors
        public static readonly Color GREEN = Color.FromRgb(0, 128, 0); // green
        public static readonly Color RED = Color.FromRgb(255, 0, 0); // red
        public static readonly Color BLACK = Color.FromRgb(0, 0, 0); // black
    }
}
