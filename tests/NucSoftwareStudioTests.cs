/*
 * Checks that storing licences writes each missing licence file into the licences folder and
 * leaves files already there untouched.
 */
using System.IO;
using NucSoftwareStudio.Utilities;
using Xunit;

namespace Tests
{
    public class NucSoftwareStudioTests
    {
        [Fact]
        public void LicenceFilesAreWrittenOnceToTheLicencesFolder()
        {
            LicensesUtil.StoreLicenses();
            string folder = LicensesUtil.GetLicensesDirectoryRealPath();
            string newtonsoft = Path.Combine(folder, "Newtonsoft.Json-License.txt");
            // One file is deleted and another is overwritten, so the second store must recreate
            // the first from resources and keep the second one's text; twelve licence files are
            // expected afterwards.
            File.Delete(newtonsoft);
            File.WriteAllText(Path.Combine(folder, "Unity.Container-License.txt"), "kept");

            LicensesUtil.StoreLicenses();

            Assert.Equal(12, Directory.GetFiles(folder, "*-License.txt").Length);
            Assert.Equal(NucSoftwareStudio.Properties.Resources.Newtonsoft_Json_License, File.ReadAllText(newtonsoft));
            // A file already there is left as it is.
            Assert.Equal("kept", File.ReadAllText(Path.Combine(folder, "Unity.Container-License.txt")));
            // The edited file is removed so that a later run writes it from resources again.
            File.Delete(Path.Combine(folder, "Unity.Container-License.txt"));
        }
    }
}
