/*
 * Message shapes for the performance-tuning service, read and written by the WCF data contract
 * serializer. Each contract's Name and Namespace, and each member's name, must match the service
 * side, or the data does not map. PowerProfile, PowerSetting and FanSetting are structs, so
 * reading one from an array or a property gives a copy, and an edit reaches the service only once
 * the changed copy is stored back. FanProfile and FanControlAllFanSettings both carry a FanSetting
 * array.
 */
namespace MelbeLio.PerformanceTuningService {
    using System.Runtime.Serialization;
    
    // The data contracts of the performance-tuning service that Reference.cs names, with the members
    // its clients use.
    
    [DataContract(Name="PowerProfile", Namespace="http://schemas.datacontract.org/2004/07/PerformanceTuningLibrary")]
    public struct PowerProfile {
        
        [DataMember]
        public string Name { get; set; }
        
        [DataMember]
        public byte PL1 { get; set; }
        
        [DataMember]
        public byte PL2 { get; set; }
        
        [DataMember]
        public byte Tau { get; set; }
        
        [DataMember]
        public byte TauHt { get; set; }
        
        [DataMember]
        public bool IsSelected { get; set; }
    }
    
    [DataContract(Name="PowerSetting", Namespace="http://schemas.datacontract.org/2004/07/PerformanceTuningLibrary")]
    public struct PowerSetting {
        
        [DataMember]
        public uint PL1 { get; set; }
        
        [DataMember]
        public uint PL2 { get; set; }
        
        [DataMember]
        public int Tau { get; set; }
    }
    
    [DataContract(Name="FanSetting", Namespace="http://schemas.datacontract.org/2004/07/PerformanceTuningLibrary")]
    public struct FanSetting {
        
        [DataMember]
        public byte PrimaryMinimumTemperature { get; set; }
        
        [DataMember]
        public byte PrimaryMaximumTemperature { get; set; }
        
        [DataMember]
        public byte PrimaryMinimumDuty { get; set; }
        
        [DataMember]
        public byte PrimaryDutyIncrement { get; set; }
        
        [DataMember]
        public byte PrimaryFanOffTemperature { get; set; }
        
        /// <summary>Bit 7 set: the fan is off.</summary>
        [DataMember]
        public byte Configuration2 { get; set; }
    }
    
    [DataContract(Name="FanProfile", Namespace="http://schemas.datacontract.org/2004/07/PerformanceTuningLibrary")]
    public class FanProfile {
        
        /// <summary>
        /// This DataMember has no Name, so the property name is the wire name, and the lowercase
        /// fanSettings must stay spelled as it is.
        /// </summary>
        [DataMember]
        public FanSetting[] fanSettings { get; set; }
    }
    
    [DataContract(Name="FanControlAllFanSettings", Namespace="http://schemas.datacontract.org/2004/07/PerformanceTuningLibrary")]
    public class FanControlAllFanSettings {
        
        /// <summary>
        /// This is the same array shape as FanProfile under another contract name, so neither type
        /// reads the other's data.
        /// </summary>
        [DataMember]
        public FanSetting[] fanSettings { get; set; }
    }
}
