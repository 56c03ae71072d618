namespace MelbeLio.PerformanceTuningService {
    using System.Runtime.Serialization;
    using System;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CpuMode", Namespace="http://schemas.datacontract.org/2004/07/PerformanceTuningLibrary")]
    public enum CpuMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Performance = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Balanced = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BatterySaver = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrimaryInputSourceConfiguration", Namespace="http://schemas.datacontract.org/2004/07/PerformanceTuningLibrary")]
    public enum PrimaryInputSourceConfiguration : byte {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CPUTemperature = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PCHTemperature = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sensor1Temperature = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sensor2Temperature = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sensor3Temperature = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        dGpuTemperature = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SecondaryInputSourceConfiguration", Namespace="http://schemas.datacontract.org/2004/07/PerformanceTuningLibrary")]
    public enum SecondaryInputSourceConfiguration : byte {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoControlled = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CPUTemperature = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PCHTemperature = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sensor1Temperature = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sensor2Temperature = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sensor3Temperature = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        dGpuTemperature = 6,
    }
}

namespace MelbeLio.PerformanceTuningService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PerformanceTuningService.IPerformanceTuningServiceContract")]
    public interface IPerformanceTuningServiceContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetPowerLevelControlSupported", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetPowerLevelControlSupportedRe" +
            "sponse")]
        bool? GetPowerLevelControlSupported();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetPowerLevelControlSupported", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetPowerLevelControlSupportedRe" +
            "sponse")]
        System.Threading.Tasks.Task<bool?> GetPowerLevelControlSupportedAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetCurrentPowerSettings", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetCurrentPowerSettingsResponse" +
            "")]
        PowerSetting GetCurrentPowerSettings();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetCurrentPowerSettings", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetCurrentPowerSettingsResponse" +
            "")]
        System.Threading.Tasks.Task<PowerSetting> GetCurrentPowerSettingsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetSupportedPowerProfiles", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetSupportedPowerProfilesResp" +
            "onse")]
        PowerProfile[] GetSupportedPowerProfiles();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetSupportedPowerProfiles", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetSupportedPowerProfilesResp" +
            "onse")]
        System.Threading.Tasks.Task<PowerProfile[]> GetSupportedPowerProfilesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/IsFanEcSupported", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/IsFanEcSupportedResponse")]
        bool? IsFanEcSupported();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/IsFanEcSupported", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/IsFanEcSupportedResponse")]
        System.Threading.Tasks.Task<bool?> IsFanEcSupportedAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/IsFanProfilesSupported", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/IsFanProfilesSupportedResponse" +
            "")]
        bool? IsFanProfilesSupported();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/IsFanProfilesSupported", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/IsFanProfilesSupportedResponse" +
            "")]
        System.Threading.Tasks.Task<bool?> IsFanProfilesSupportedAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetFanProfileData", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetFanProfileDataResponse" +
            "")]
        FanProfile GetFanProfileData(string fanProfileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetFanProfileData", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetFanProfileDataResponse" +
            "")]
        System.Threading.Tasks.Task<FanProfile> GetFanProfileDataAsync(string fanProfileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetSupportedFanModes", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetSupportedFanModesResponse" +
            "")]
        string[] GetSupportedFanModes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetSupportedFanModes", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetSupportedFanModesResponse" +
            "")]
        System.Threading.Tasks.Task<string[]> GetSupportedFanModesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetCurrentBiosFanModeName", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetCurrentBiosFanModeNameRespo" +
            "nse")]
        string GetCurrentBiosFanModeName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/GetCurrentBiosFanModeName", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/GetCurrentBiosFanModeNameRespo" +
            "nse")]
        System.Threading.Tasks.Task<string> GetCurrentBiosFanModeNameAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SetFanMode", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SetFanModeResponse")]
        bool SetFanMode(string FanMode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SetFanMode", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SetFanModeResponse")]
        System.Threading.Tasks.Task<bool> SetFanModeAsync(string FanMode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SetCustomPowerSetting", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SetCustomPowerSettingRespons" +
            "e")]
        bool SetCustomPowerSetting(PowerSetting PowerSetting);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SetCustomPowerSetting", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SetCustomPowerSettingRespons" +
            "e")]
        System.Threading.Tasks.Task<bool> SetCustomPowerSettingAsync(PowerSetting PowerSetting);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/ApplyBiosPowerProfile", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/ApplyBiosPowerProfileResponse")]
        bool ApplyBiosPowerProfile(string PowerProfileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/ApplyBiosPowerProfile", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/ApplyBiosPowerProfileRespons" +
            "e")]
        System.Threading.Tasks.Task<bool> ApplyBiosPowerProfileAsync(string PowerProfileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SupportedFanTypes", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SupportedFanTypesResponse" +
            "")]
        string[] SupportedFanTypes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SupportedFanTypes", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SupportedFanTypesResponse" +
            "")]
        System.Threading.Tasks.Task<string[]> SupportedFanTypesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SetFanCustom", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SetFanCustomResponse")]
        bool SetFanCustom(FanControlAllFanSettings FanSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SetFanCustom", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SetFanCustomResponse")]
        System.Threading.Tasks.Task<bool> SetFanCustomAsync(FanControlAllFanSettings FanSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SetFanOffConfiguration", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SetFanOffConfigurationRes" +
            "ponse")]
        bool SetFanOffConfiguration(string FanMode, bool isFanOff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPerformanceTuningServiceContract/SetFanOffConfiguration", ReplyAction="http://tempuri.org/IPerformanceTuningServiceContract/SetFanOffConfigurationRes" +
            "ponse")]
        System.Threading.Tasks.Task<bool> SetFanOffConfigurationAsync(string FanMode, bool isFanOff);
    }
}
