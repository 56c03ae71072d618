namespace MelbeLio.ArduinoService {
    using System.Runtime.Serialization;
    
    // The data contracts of the Arduino LED service that IArduinoServiceContract names, with the
    // members its clients use.
    
    [DataContract(Name="LedPattern", Namespace="http://schemas.datacontract.org/2004/07/ArduinoLibrary")]
    public class LedPattern {
        
        /// <summary>
        /// A pattern made in code starts with a palette of three hues.
        /// </summary>
        public LedPattern() {
            Palette = new int[3];
        }
        
        /// <summary>
        /// The LED channel (zone) the pattern is for.
        /// </summary>
        [DataMember]
        public int Channel { get; set; }
        
        [DataMember]
        public int PatternIndex { get; set; }
        
        /// <summary>
        /// Colour hues on the controller's 0-255 scale.
        /// </summary>
        [DataMember]
        public int[] Palette { get; set; }
        
        [DataMember]
        public int MaxBrightness { get; set; }
        
        [DataMember]
        public int RainBow { get; set; }
        
        [DataMember]
        public int Speed { get; set; }
    }
    
    [DataContract(Name="LedStatus", Namespace="http://schemas.datacontract.org/2004/07/ArduinoLibrary")]
    public class LedStatus {
        
        [DataMember]
        public BntStatus ButtonStatus { get; set; }
        
        [DataMember]
        public LedPattern[] LedPatternList { get; set; }
    }
    
    /// <summary>
    /// The controller's LED button: Off leaves every zone dark.
    /// </summary>
    [DataContract(Name="BntStatus", Namespace="http://schemas.datacontract.org/2004/07/ArduinoLibrary")]
    public enum BntStatus {
        
        [EnumMember]
        Off = 0,
        
        [EnumMember]
        On = 1,
    }
}
