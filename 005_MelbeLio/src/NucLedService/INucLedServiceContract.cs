namespace MelbeLio.NucLedService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="NucLedService.INucLedServiceContract")]
    public interface INucLedServiceContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INucLedServiceContract/LedCommand", ReplyAction="http://tempuri.org/INucLedServiceContract/LedCommandResponse")]
        byte[] LedCommand(string CommandName, byte[] Parameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INucLedServiceContract/LedCommand", ReplyAction="http://tempuri.org/INucLedServiceContract/LedCommandResponse")]
        System.Threading.Tasks.Task<byte[]> LedCommandAsync(string CommandName, byte[] Parameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INucLedServiceContract/CheckConnectionHealth", ReplyAction="http://tempuri.org/INucLedServiceContract/CheckConnectionHealthResponse")]
        bool CheckConnectionHealth();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/INucLedServiceContract/CheckConnectionHealth", ReplyAction="http://tempuri.org/INucLedServiceContract/CheckConnectionHealthResponse")]
        System.Threading.Tasks.Task<bool> CheckConnectionHealthAsync();
    }
}
