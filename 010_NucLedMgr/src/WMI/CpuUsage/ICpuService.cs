using System.ServiceModel;
using NucLedMgr.WMI.Models.Indicators;

namespace NucLedMgr.WMI.CpuUsage
{
    /// <summary>
    /// The processor-load service: LEDs added here follow the load.
    /// </summary>
    [ServiceContract]
    public interface ICpuService
    {
        [OperationContract]
        void AddSetting(CpuIndicator setting);

        [OperationContract]
        void RemoveSetting(CpuIndicator setting);
    }
}
