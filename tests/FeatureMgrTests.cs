/*
 * Checks FeatureManager and ProfileManager against hand-made fakes rather than a device. Each Run
 * builds a FeatureManager over a fake SDK manager that reports a platform and a feature list. It
 * calls LoadFeatures once and keeps what the manager published on the aggregator and which modules
 * it asked to load. The profile tests drive ProfileManager only through events and its public
 * methods. They then read back the profile files it writes under the profile folder and delete
 * them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FeatureMgr.Enums;
using FeatureMgr.Events;
using FeatureMgr.Interfaces;
using FeatureMgr.Models;
using Infrastructure.Events;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using Prism.Events;
using Prism.Modularity;
using Xunit;

namespace Tests
{
    public class FeatureMgrTests
    {
        /// <summary>
        /// FeatureManager gets only the platform and the feature list from this fake, and each test
        /// sets both.
        /// </summary>
        private class FakeSdkManager : ISdkManager
        {
            public SdkType Sdk { get; set; }
            public List<Feature> SupportedFeatures { get; set; } = new List<Feature>();
        }

        /// <summary>
        /// Keeps module names in the order LoadModule was called, so a test can compare the whole
        /// sequence. Run does nothing, so no module is actually started.
        /// </summary>
        private class RecordingModuleManager : IModuleManager
        {
            public readonly List<string> Loaded = new List<string>();
            public void Run() { }
            public void LoadModule(string moduleName) => Loaded.Add(moduleName);
        }

        /// <summary>
        /// Holds the selected profile name in memory, so a second ProfileManager built over the
        /// same instance sees the name the first one set. User features are always empty, and
        /// setting them is ignored.
        /// </summary>
        private class FakeUserSettings : IUserSettingsManager
        {
            public string Selected { get; set; }
            public List<Feature> GetUserFeatures() => new List<Feature>();
            public string GetSelectedProfileName() => Selected;
            public void SetUserFeatures(List<Feature> features) { }
            public void SetSelectedProfileName(string selectedProfile) => Selected = selectedProfile;
        }

        /// <summary>
        /// Arguments go in the order Feature takes them, interfaces before priority and index. In
        /// the laptop test, features of priority n fill row n, placed by index.
        /// </summary>
        private static Feature F(FeatureType type, int priority, int index, params FeatureInterfaceType[] interfaces)
            => new Feature(type, interfaces.ToList(), priority, index);

        private class Run
        {
            public readonly EventAggregator Events = new EventAggregator();
            public readonly RecordingModuleManager Modules = new RecordingModuleManager();
            /// <summary>
            /// Each of these stays at its default unless the matching event was published, and the
            /// unsupported-platform test relies on that.
            /// </summary>
            public List<Tuple<int, List<string>>> Regions;
            public List<Feature> Features;
            public bool Unsupported;

            public Run(SdkType sdk, params Feature[] features)
            {
                // These subscribe before LoadFeatures because Prism events do not replay earlier
                // publishes. Passing true makes Prism hold each lambda strongly; otherwise it
                // holds them weakly, and they could be collected before the publish.
                Events.GetEvent<ContentRegionsEvent>().Subscribe(r => Regions = r, true);
                Events.GetEvent<FeaturesEvent>().Subscribe(f => Features = f, true);
                Events.GetEvent<UnsupportedPlatformEvent>().Subscribe(() => Unsupported = true, true);
                var sdkManager = new FakeSdkManager { Sdk = sdk, SupportedFeatures = features.ToList() };
                new FeatureManager(Events, Modules, sdkManager).LoadFeatures();
            }

            /// <summary>
            /// Single throws unless exactly one entry has this row number, so an empty row must
            /// still be published as an empty list.
            /// </summary>
            public List<string> Row(int row) => Regions.Single(r => r.Item1 == row).Item2;
        }

        [Fact]
        public void LaptopFeaturesGetCardRegionsAndTheirModules()
        {
            var run = new Run(SdkType.Uniwill,
                F(FeatureType.MobilePerformanceMode, 1, 0),
                F(FeatureType.MobileDisplayMode, 1, 1, FeatureInterfaceType.Overdrive),
                F(FeatureType.KeyboardColor, 2, 0),
                F(FeatureType.SystemMonitor, 2, 1),
                F(FeatureType.SullyMk2, 0, 0, FeatureInterfaceType.System),
                F(FeatureType.PerfPresenceMobile, 0, 0));

            // Both priority-0 features have index 0, so row 0 gets one region. Region names are
            // the row followed by the index, as in ContentRegion21 for priority 2, index 1.
            Assert.Equal(new[] { "ContentRegion00" }, run.Row(0));
            Assert.Equal(new[] { "ContentRegion10", "ContentRegion11" }, run.Row(1));
            Assert.Equal(new[] { "ContentRegion20", "ContentRegion21" }, run.Row(2));
            // The expected list fixes both the module names and the order they load in: six
            // modules for six features.
            Assert.Equal(new[] { "MobilePerformanceMgrModule", "MobileDisplayModeMgrModule", "MobileKeyboardLedMgrModule",
                "SystemMonitorMgrModule", "MobileKeyboardSettingsMgrModule", "MobileBatterySettingsMgrModule" }, run.Modules.Loaded);
            Assert.Equal(6, run.Features.Count);
        }

        [Fact]
        public void DesktopFeaturesLoadTheDesktopModules()
        {
            var run = new Run(SdkType.Intel,
                F(FeatureType.SystemPerformanceMode, 1, 0),
                F(FeatureType.AffirmationLed, 1, 1),
                F(FeatureType.MobileDisplayMode, 1, 2, FeatureInterfaceType.Overdrive),
                F(FeatureType.SystemMonitor, 2, 0));

            // Display modes are a laptop module.
            Assert.Equal(new[] { "SystemPerformanceMgrModule", "NucLedMgrModule", "SystemMonitorMgrModule" }, run.Modules.Loaded);
        }

        [Fact]
        public void FeaturesNotUsedHereAreFilteredOut()
        {
            var run = new Run(SdkType.Uniwill,
                F(FeatureType.MobileDisplayMode, 1, 0),
                F(FeatureType.UtilizationRatio, 1, 1),
                F(FeatureType.MobileDisplayModeNotifications, 1, 2),
                F(FeatureType.KeyboardColor, 1, 3));

            // Here MobileDisplayMode carries no interface, unlike the first test, where it has
            // Overdrive and its module loads. It is dropped along with the two other features.
            Assert.Equal(FeatureType.KeyboardColor, Assert.Single(run.Features).Type);
            Assert.Equal(new[] { "MobileKeyboardLedMgrModule" }, run.Modules.Loaded);
        }

        [Fact]
        public void ALoneSecondaryCardIsPromotedAfterThePrimaryOnes()
        {
            // With few features the system monitor leaves the button row for the secondary row,
            // and as the only secondary card of fewer than four it becomes the next primary card.
            var run = new Run(SdkType.Intel,
                F(FeatureType.SystemPerformanceMode, 1, 0),
                F(FeatureType.AffirmationLed, 1, 1),
                F(FeatureType.SystemMonitor, 0, 0));

            // Row 0 loses its only card but is still published, empty. The monitor takes index 2,
            // right after the two priority-1 cards at 0 and 1, which gives ContentRegion12.
            Assert.Empty(run.Row(0));
            Assert.Equal(new[] { "ContentRegion10", "ContentRegion11", "ContentRegion12" }, run.Row(1));
            Assert.Empty(run.Row(2));
            var monitor = run.Features.Single(f => f.Type == FeatureType.SystemMonitor);
            Assert.Equal(1, monitor.PriorityLevel);
            Assert.Equal(2, monitor.Index);
        }

        [Fact]
        public void AnUnsupportedPlatformGetsNoRegionsAndNoModules()
        {
            var run = new Run(SdkType.Unknown);

            // Only the unsupported event fires, so the region and feature subscribers never run
            // and their fields stay null.
            Assert.True(run.Unsupported);
            Assert.Null(run.Regions);
            Assert.Empty(run.Modules.Loaded);
            Assert.Null(run.Features);
        }

        [Fact]
        public void ProfilesAreSavedToFilesAndLoadedBack()
        {
            // A fresh name for each run keeps this profile file apart from any other run's file.
            string name = "test-" + Guid.NewGuid().ToString("N");
            var events = new EventAggregator();
            var settings = new FakeUserSettings();
            var first = new ProfileManager(events, null, settings);
            // The settings type is announced on the aggregator before any settings are saved, as
            // in both profile tests.
            events.GetEvent<FeatureProfileTypeEvent>().Publish(typeof(FeatureSettings));
            first.AddNewProfile(name);
            Assert.True(first.SelectProfileByName(name));
            // The reload below expects this save to have reached the selected profile's file.
            events.GetEvent<SaveFeatureSettingsEvent>().Publish(new FeatureSettings(FeatureType.SystemMonitor));

            // This manager gets a new aggregator, so only the files and the shared
            // FakeUserSettings carry over from the first manager. FakeUserSettings still holds the
            // selected name.
            var again = new ProfileManager(new EventAggregator(), null, settings);
            again.LoadSavedProfiles();
            try
            {
                Assert.Contains(name, again.GetProfileNames());
                Assert.Equal(name, again.SelectedProfile.ProfileName);
                Assert.Equal(FeatureType.SystemMonitor, Assert.Single(again.SelectedProfile.FeatureSettings).Type);
            }
            finally
            {
                // Removes the file where the profile is expected: the profile folder, then
                // Profiles, then the name with .json.
                File.Delete(Path.Combine(ApplicationConstants.GetProfileFolderPath(), "Profiles", name + ".json"));
            }
        }

        [Fact]
        public void SettingsSavedWithNoProfileSelectedGoToTheListedDefaultProfile()
        {
            var events = new EventAggregator();
            var profiles = new ProfileManager(events, null, new FakeUserSettings());
            events.GetEvent<FeatureProfileTypeEvent>().Publish(typeof(FeatureSettings));
            try
            {
                // No profile was added or selected, and FakeUserSettings holds a null name.
                events.GetEvent<SaveFeatureSettingsEvent>().Publish(new FeatureSettings(FeatureType.SystemMonitor));

                // The save created a profile named default, which is listed as the only one.
                Assert.Equal(new[] { "default" }, profiles.GetProfileNames());
                Assert.Equal(FeatureType.SystemMonitor, Assert.Single(profiles.SelectedProfile.FeatureSettings).Type);
            }
            finally
            {
                // Leaves no default.json behind for the other profile test or a later run.
                File.Delete(Path.Combine(ApplicationConstants.GetProfileFolderPath(), "Profiles", "default.json"));
            }
        }
    }
}
