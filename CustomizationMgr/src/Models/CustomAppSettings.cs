using System.Collections.Generic;
using CustomizationMgr.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CustomizationMgr.Models
{
    /// <summary>
    /// The customisation file. Empty texts keep the app's own title and the OS culture; LogoPath
    /// may be relative to the file's folder. Settings holds one entry per known setting type.
    /// </summary>
    public class CustomAppSettings
    {
        public string AppTitle { get; set; } = "";

        [JsonConverter(typeof(StringEnumConverter))]
        public AppLogoType LogoType { get; set; } = AppLogoType.Intel;

        public string LogoPath { get; set; } = "";

        public string DefaultCultureId { get; set; } = "";

        public List<object> Settings { get; set; } = new List<object>();
    }
}
