/*
 * Reads system facts: the Name of the first WMI object of a class chosen through SysItemName, and
 * whether the machine is on AC power.
 */
using System.Management;

namespace Infrastructure.Utilities
{
    public sealed class SysItemName
    {
        public string Value { get; }
        /// <summary>
        /// The private constructor limits queries to the classes exposed as static properties,
        /// which here means only BIOS. Each access creates a new instance.
        /// </summary>
        private SysItemName(string value)
        {
            this.Value = value;
        }

        public static SysItemName BIOS
        {
            get
            {
                return new SysItemName("Win32_BIOS");
            }
        }
    }

    public static class PowerUtil
    {
        public static bool IsPluggedIn()
        {
            // Offline and Unknown power line states both count as not plugged in.
            return System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Online;
        }
    }

    public static class SysInfo
    {
        private const string NAME = "Name";

        public static string GetItem(SysItemName itemName)
        {
            // Returns the first non-null Name found. If no object has one, the empty string after
            // the loop is returned.
            using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM " + itemName.Value))
            using (ManagementObjectCollection results = search.Get())
            {
                foreach (ManagementObject queryObj in results)
                {
                    if (queryObj != null)
                    {
                        if (queryObj[NAME] != null)
                        {
                            return queryObj[NAME].ToString();
                        }
                    }
                }
            }
            return string.Empty;
        }
    }
}
