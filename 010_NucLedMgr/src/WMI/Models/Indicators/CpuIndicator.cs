using System.Runtime.Serialization;
using System.Windows.Media;
using NucLedMgr.WMI.Enums;

namespace NucLedMgr.WMI.Models.Indicators
{
    /// <summary>
    /// An LED that shows the processor load, from green to red or from black to its own colour.
    /// </summary>
    [DataContract]
    public class CpuIndicator
    {
        [DataMember]
        public LedType LedType { get; set; }

        [DataMember]
        public bool? GreenToRed { get; set; }

        [DataMember]
        public Color CustomColor { get; set; }
    }
}
