using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using NucLedMgr.Arduino.Models;

namespace NucLedMgr.Arduino.Interfaces
{
    /// <summary>
    /// The Arduino LED zones, the LED profiles and the on state, kept in step with the controller.
    /// </summary>
    public interface IArduinoPatternManager
    {
        ObservableCollection<LedProfile> Profiles { get; }
        LedProfile CurrentProfile { get; set; }
        string SerialPortError { get; }
        bool On { get; set; }
        NucType NucType { get; }
        ObservableCollection<ArduinoLedData> ArduinoZones { get; }
        ArduinoLedData SelectedZone { get; set; }

        void Reset();
        void Refresh();
        Task RemoveAllProfileFiles();
        Task SaveProfile(LedProfile profile, bool setAsCurrentProfile);
        void ProcessJsonFile(string fileName, string newName = null);
        LedProfile GetProfileByName(string name);
        void RemoveProfiles(List<string> names);
    }
}
