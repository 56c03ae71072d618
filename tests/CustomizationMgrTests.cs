using System;
using System.Collections.Generic;
using System.IO;
using CustomizationMgr.Enums;
using CustomizationMgr.Models;
using Infrastructure.Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CustomResourceManager cannot load under Mono: its AppLogo() returns a WPF BitmapSource, so
    /// Mono cannot lay out the class. Only the file's format, which it reads and writes through
    /// SeltezaJsonSerializer's binding forms, is checked here.
    /// </summary>
    public class CustomizationMgrTests
    {
        private class LimitSetting { public int Limit { get; set; } }

        [Fact]
        public void HandWrittenFileReadsWithTheKnownTypes()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "{ \"AppTitle\": \"Studio\", \"LogoType\": \"OEM\", \"LogoPath\": \"logo.png\", \"DefaultCultureId\": \"de-DE\"," +
                                    " \"Settings\": [ { \"$type\": \"LimitSetting\", \"Limit\": 80 } ] }");

            var settings = SeltezaJsonSerializer.DeserializeWithBinding<CustomAppSettings>(path, new List<Type> { typeof(LimitSetting) });

            // OEM is the other name of Custom.
            Assert.Equal(AppLogoType.Custom, settings.LogoType);
            Assert.Equal("de-DE", settings.DefaultCultureId);
            var limit = settings.Settings.Find(x => x.GetType() == typeof(LimitSetting)) as LimitSetting;
            Assert.Equal(80, limit.Limit);
        }
    }
}
