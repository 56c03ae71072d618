namespace MelbeLio.ArduinoService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ArduinoService.IArduinoServiceContract")]
    public interface IArduinoServiceContract {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/ArdCommand", ReplyAction="http://tempuri.org/IArduinoServiceContract/ArdCommandResponse")]
        void ArdCommand(string CommandName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/ArdCommand", ReplyAction="http://tempuri.org/IArduinoServiceContract/ArdCommandResponse")]
        System.Threading.Tasks.Task ArdCommandAsync(string CommandName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/GetCurrentPatterns", ReplyAction="http://tempuri.org/IArduinoServiceContract/GetCurrentPatternsResponse")]
        LedStatus GetCurrentPatterns();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/GetCurrentPatterns", ReplyAction="http://tempuri.org/IArduinoServiceContract/GetCurrentPatternsResponse")]
        System.Threading.Tasks.Task<LedStatus> GetCurrentPatternsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/SetLedPattern", ReplyAction="http://tempuri.org/IArduinoServiceContract/SetLedPatternResponse")]
        void SetLedPattern(LedPattern[] ledPattern);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/SetLedPattern", ReplyAction="http://tempuri.org/IArduinoServiceContract/SetLedPatternResponse")]
        System.Threading.Tasks.Task SetLedPatternAsync(LedPattern[] ledPattern);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/CheckConnectionHealth", ReplyAction="http://tempuri.org/IArduinoServiceContract/CheckConnectionHealthResponse")]
        bool CheckConnectionHealth();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/CheckConnectionHealth", ReplyAction="http://tempuri.org/IArduinoServiceContract/CheckConnectionHealthResponse")]
        System.Threading.Tasks.Task<bool> CheckConnectionHealthAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/GetControllerIdentifier", ReplyAction="http://tempuri.org/IArduinoServiceContract/GetControllerIdentifierResponse")]
        string GetControllerIdentifier();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/GetControllerIdentifier", ReplyAction="http://tempuri.org/IArduinoServiceContract/GetControllerIdentifierResponse")]
        System.Threading.Tasks.Task<string> GetControllerIdentifierAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/CheckSeriportConnection", ReplyAction="http://tempuri.org/IArduinoServiceContract/CheckSeriportConnectionResponse")]
        string CheckSeriportConnection();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IArduinoServiceContract/CheckSeriportConnection", ReplyAction="http://tempuri.org/IArduinoServiceContract/CheckSeriportConnectionResponse")]
        System.Threading.Tasks.Task<string> CheckSeriportConnectionAsync();
    }
}
