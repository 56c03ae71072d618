namespace MelbeLio.SystemMonitorService {
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    // The contracts of the system monitor service that ISystemMonitorServiceContractCallback names,
    // with the members its clients use.
    
    [ServiceContract(CallbackContract=typeof(ISystemMonitorServiceContractCallback))]
    public interface ISystemMonitorServiceContract {
        
        /// <summary>The service then pushes its readings to the caller's callback.</summary>
        [OperationContract]
        void Subscribe();
    }
    
    [DataContract(Name="FanType")]
    public enum FanType {
        
        [EnumMember]
        None,
        
        [EnumMember]
        CpuFan,
        
        [EnumMember]
        GpuFan,
        
        [EnumMember]
        SystemFan,
        
        [EnumMember]
        System1Fan,
        
        [EnumMember]
        System2Fan,
    }
    
    [DataContract(Name="FanSpeed")]
    public class FanSpeed {
        
        [DataMember]
        public FanType type { get; set; }
        
        /// <summary>Revolutions per minute.</summary>
        [DataMember]
        public uint speed { get; set; }
    }
    
    /// <summary>
    /// Each part's readings by key, numbers in invariant culture; a part the system lacks is null.
    /// </summary>
    [DataContract(Name="SystemMonitorData")]
    public class SystemMonitorData {
        
        [DataMember]
        public Dictionary<string, string> SystemInformation { get; set; }
        
        [DataMember]
        public Dictionary<string, string> BatteryInformation { get; set; }
        
        [DataMember]
        public Dictionary<string, string> ProcessorInformation { get; set; }
        
        [DataMember]
        public Dictionary<string, string> IntegratedGpuInformation { get; set; }
        
        [DataMember]
        public Dictionary<string, string> DiscreteGpuInformation { get; set; }
        
        [DataMember]
        public Dictionary<string, string> MemoryInformation { get; set; }
        
        [DataMember]
        public Dictionary<string, string>[] StorageInformation { get; set; }
    }
}
