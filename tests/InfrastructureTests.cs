using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Infrastructure.Constants.Localization;
using Infrastructure.Models;
using Infrastructure.Utilities;
using Xunit;

namespace Tests
{
    public class InfrastructureTests
    {
        private class Shape { public string Name { get; set; } }
        private class Circle : Shape { public double Radius { get; set; } }
        private class Drawing { public List<Shape> Shapes { get; set; } }

        [Fact]
        public void PackUriNamesTheAssembly()
        {
            Assert.Equal("pack://application:,,,/MobileDisplayModeMgr;component/", AssemblyNames.ApplicationPackFromAssemblyName(AssemblyNames.MOBILE_DISPLAY_MODE_ASSEMBLY_NAME));
        }

        [Fact]
        public void ProfileFolderIsCreatedUnderLocalAppData()
        {
            string folder = ApplicationConstants.GetProfileFolderPath();
            Assert.Equal(ApplicationConstants.NUC_SOFTWARE_FOLDER, Path.GetFileName(folder));
            Assert.True(Directory.Exists(folder));
        }

        [Fact]
        public void SerializerWithBindingKeepsSubtypesThroughKnownTypes()
        {
            string path = Path.GetTempFileName();
            var types = new List<Type> { typeof(Shape), typeof(Circle), typeof(Drawing) };
            SeltezaJsonSerializer.SerializeWithBinding(new Drawing { Shapes = new List<Shape> { new Circle { Name = "c", Radius = 2.5 } } }, path, types);

            var read = SeltezaJsonSerializer.DeserializeWithBinding<Drawing>(path, types);

            var circle = Assert.IsType<Circle>(Assert.Single(read.Shapes));
            Assert.Equal(2.5, circle.Radius);
            // A type missing from the known types is refused rather than guessed.
            Assert.ThrowsAny<Exception>(() => SeltezaJsonSerializer.DeserializeWithBinding<Drawing>(path, new List<Type> { typeof(Drawing) }));
            // The plain reader takes the same file when the types are known.
            Assert.IsType<Circle>(SeltezaJsonSerializer.Deserialize<Drawing>(path, types, null).Shapes[0]);
        }

        [Fact]
        public void HyperlinkTextSplitsIntoTextNameAndTarget()
        {
            Assert.Equal(new[] { "Visit ", "site", "https://example.com", " now" }, StringHelper.SplitHyperlinkSupportedStr("Visit [site](https://example.com) now"));
        }

        [Fact]
        public void InvariantNumberTextIsShownInTheOsLocale()
        {
            var culture = new CultureInfo(SupportedLocales.GetOsLocale(), false);
            var readings = new Dictionary<string, string> { ["Clock"] = "1234.50" };

            Assert.Equal("1234" + culture.NumberFormat.NumberDecimalSeparator + "50", StringHelper.ConvToLangSpecDecStr("Clock", readings));
            Assert.Throws<KeyNotFoundException>(() => StringHelper.ConvToLangSpecDecStr("Memory", readings));
        }
    }
}
