using System.Collections.Generic;
using Newtonsoft.Json;

namespace NucLedMgr.WMI.Models
{
    /// <summary>
    /// A named set of LED settings, stored as &lt;Name&gt;.json in the LedProfiles folder. Only
    /// the name and the LEDs are written; a loaded profile still needs its LEDs' interfaces set.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LedProfile
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public List<Led> Leds { get; set; }

        public bool Selected { get; set; }
        public bool InterfacesSet { get; set; }
        public bool Default { get; set; }

        public LedProfile(string name, List<Led> leds)
        {
            Name = name;
            Leds = leds;
            InterfacesSet = true;
            Default = Name == LedConstants.DEFAULT;
        }

        [JsonConstructor]
        public LedProfile()
        {
            InterfacesSet = false;
        }
    }
}
