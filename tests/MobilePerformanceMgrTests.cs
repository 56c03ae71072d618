/*
 * Drives the performance settings manager against an initialised device client and checks both
 * sides: the manager's profiles, selection and modes, and the device's profiles and state. A Run
 * builds one event aggregator shared by client and manager, and records on-screen notices in a
 * list. It also looks up profiles by index in the manager's list and the device's list. Tests act
 * through the manager's commands and properties, or publish device events on the shared
 * aggregator, and then compare what each side holds.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MobilePerformanceMgr.Models;
using Prism.Events;
using Prism.Logging;
using UniwillSdkClient;
using UniwillSdkClient.Events;
using UniwillSdkClient.UniwillService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings manager is driven here as the card, the page, the tray and the device drive it,
    /// against the device stand-in. Mono has no WPF, so the tray items (their names are resources)
    /// are not published here, and the device's profile-settings report, handled on the WPF
    /// dispatcher, is not sent.
    /// </summary>
    public class MobilePerformanceMgrTests
    {
        /// <summary>
        /// Discards every message; no test here waits on logging.
        /// </summary>
        private class NoLogger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority) { }
        }

        private class Run
        {
            public readonly EventAggregator Events = new EventAggregator();
            public readonly UniwillServiceClient Device;
            public readonly MobilePerformanceSettingsMgr Mgr;
            /// <summary>
            /// Every on-screen notice published during the run, in order, as type and value pairs.
            /// </summary>
            public readonly List<KeyValuePair<OsdType, int>> Osd = new List<KeyValuePair<OsdType, int>>();

            public Run()
            {
                var client = new UniwillClient(Events);
                client.Initialize();
                Device = client.Client;
                // The subscription exists before the manager is made; true keeps a strong
                // reference to Osd.Add, so Prism does not drop it as a weak subscriber.
                Events.GetEvent<OsdNotificationEvent>().Subscribe(Osd.Add, true);
                Mgr = new MobilePerformanceSettingsMgr(null, Events, new NoLogger(), null, client);
            }

            /// <summary>
            /// Single throws if the index appears more than once or not at all, so each profile
            /// index must be unique in the list.
            /// </summary>
            public PerformanceProfile Profile(ProfileIndex index) => Mgr.CurrentProfiles.Single(p => p.Index == index);

            public PerformanceProfile DeviceProfile(ProfileIndex index) => Device.GetCurrentProfiles().Single(p => p.Index == index);

            public PerformanceState State => Device.GetCurrentState();
        }

        [Fact]
        public void SwitchingAProfileFromTheCardAppliesItOnTheDevice()
        {
            var run = new Run();

            run.Mgr.SelectedProfileChanged.Execute(run.Profile(ProfileIndex.BatterySaver));

            Assert.Equal(ProfileIndex.BatterySaver, run.Mgr.SelectedProfile.Index);
            // Both sides must agree: the manager's selected profile and the device's selected
            // index.
            Assert.Equal(ProfileIndex.BatterySaver, run.State.SelectedProfileIndex);
            // The on-screen notice is off until the keyboard settings turn it on.
            Assert.Empty(run.Osd);
        }

        [Fact]
        public void TheOsdShowsTheNewProfileWhileEnabled()
        {
            var run = new Run();

            run.Events.GetEvent<OsdEnabledEvent>().Publish(true);
            run.Mgr.SelectedProfileChanged.Execute(run.Profile(ProfileIndex.BatterySaver));
            run.Events.GetEvent<OsdEnabledEvent>().Publish(false);
            run.Mgr.SelectedProfileChanged.Execute(run.Profile(ProfileIndex.Performance));

            // Only the switch made while notices were enabled is reported, BatterySaver with value
            // 3; the later switch to Performance, made with notices off, adds nothing.
            Assert.Equal(new KeyValuePair<OsdType, int>(OsdType.PerformanceMode, 3), Assert.Single(run.Osd));
        }

        [Fact]
        public void TheDevicesHotkeySelectsTheProfileItSwitchedTo()
        {
            var run = new Run();
            run.Events.GetEvent<OsdEnabledEvent>().Publish(true);

            run.Device.ApplyProfile(ProfileIndex.Performance);
            // The device switches first and then its event is published, as a hotkey would do; the
            // notice shows Performance with value 1.
            run.Events.GetEvent<CurrentPerformanceProfileEvent>().Publish(ProfileIndex.Performance);

            Assert.Equal(ProfileIndex.Performance, run.Mgr.SelectedProfile.Index);
            Assert.Equal(new KeyValuePair<OsdType, int>(OsdType.PerformanceMode, 1), Assert.Single(run.Osd));
        }

        [Fact]
        public void AHotkeySwitchInBenchmarkModeEndsItAndHandsBackTheHeldProfile()
        {
            var run = new Run();
            // Passive cooling is set to false first, so a false state on the device afterwards
            // differs from the true that restoring defaults produces.
            run.Mgr.PassiveCoolingMode = false;
            run.Mgr.BenchmarkMode = true;

            run.Device.ApplyProfile(ProfileIndex.BatterySaver);
            run.Events.GetEvent<CurrentPerformanceProfileEvent>().Publish(ProfileIndex.BatterySaver);

            Assert.False(run.Mgr.BenchmarkMode);
            // Benchmark mode was holding Balanced: the switch to BatterySaver ends benchmark mode,
            // and the selection returns to Balanced rather than staying on BatterySaver.
            Assert.Equal(ProfileIndex.Balanced, run.Mgr.SelectedProfile.Index);
            Assert.False(run.State.BenchmarkMode);
            Assert.Equal(ProfileIndex.Balanced, run.State.SelectedProfileIndex);
            // Passive cooling is sent again as the user left it.
            Assert.False(run.State.PassiveCooling);
        }

        [Fact]
        public void AnEditedProfileReachesTheDeviceWithTheGraphicsFollowingTheProcessor()
        {
            var run = new Run();
            var profile = run.Profile(ProfileIndex.Balanced);
            profile.Ac.CpuMode = 4;
            profile.Ac.DGpuMode = 1;
            // Only the AC graphics mode is set apart, to 1. After sending, both AC and DC graphics
            // modes equal their processor modes, 4 and 3, on the device and in the manager's copy.
            profile.Dc.CpuMode = 3;

            run.Mgr.UpdateProfiles.Execute(profile);

            var sent = run.DeviceProfile(ProfileIndex.Balanced);
            Assert.Equal(new[] { 4, 4, 3, 3 }, new[] { sent.Ac.CpuMode, sent.Ac.DGpuMode, sent.Dc.CpuMode, sent.Dc.DGpuMode });
            var shown = run.Profile(ProfileIndex.Balanced);
            Assert.Equal(new[] { 4, 4, 3, 3 }, new[] { shown.Ac.CpuMode, shown.Ac.DGpuMode, shown.Dc.CpuMode, shown.Dc.DGpuMode });
        }

        [Fact]
        public void ProcessorModeOneTakesFanModeOneInsteadOfThreeOnEachPowerSource()
        {
            var run = new Run();
            var profile = run.Profile(ProfileIndex.Balanced);
            profile.Ac.CpuMode = 1;
            profile.Ac.FanMode = 3;
            profile.Dc.FanMode = 3;

            run.Mgr.UpdateProfiles.Execute(profile);

            // AC processor mode 1 turns an AC fan mode of 3 into 1, while DC, whose processor mode
            // was left unchanged, keeps fan mode 3.
            var sent = run.DeviceProfile(ProfileIndex.Balanced);
            Assert.Equal(1, sent.Ac.FanMode);
            Assert.Equal(3, sent.Dc.FanMode);
        }

        [Fact]
        public void DeviceReportsOfPassiveCoolingAndBenchmarkAreShown()
        {
            var run = new Run();

            run.Events.GetEvent<PassiveCoolingEvent>().Publish(true);
            run.Events.GetEvent<BenchmarkModeEvent>().Publish(true);

            // A passive-cooling report of true shows as PassiveCoolingMode false, so the property
            // is the inverse of the device flag; benchmark is shown as reported.
            Assert.False(run.Mgr.PassiveCoolingMode);
            Assert.True(run.Mgr.BenchmarkMode);
        }

        [Fact]
        public void WhisperModeKeepsItsLevelAndFrameCapInRange()
        {
            var run = new Run();

            // Turning whisper mode on sends these, so they start at the defaults rather than 0.
            Assert.Equal((int)WhisperModeType.Quieter, run.Mgr.WhisperModeSetting);
            Assert.Equal(60, run.Mgr.WhisperModeFps);
            run.Mgr.WhisperModeSetting = 4;
            run.Mgr.WhisperModeFps = 29;
            // A level of 4 leaves the level at 3, and a cap of 29 fps leaves it at 60, while 45
            // fps is accepted.
            Assert.Equal(3, run.Mgr.WhisperModeSetting);
            Assert.Equal(60, run.Mgr.WhisperModeFps);
            run.Mgr.WhisperModeFps = 45;
            Assert.Equal(45, run.Mgr.WhisperModeFps);
        }

        [Fact]
        public void DeviceReportsOfWhisperModeSetItsStateAndLevel()
        {
            var run = new Run();

            run.Events.GetEvent<WhisperModeTypeEvent>().Publish(WhisperModeType.Quiet);
            run.Events.GetEvent<WhisperModeFpsEvent>().Publish(40);
            // Type Quiet turns whisper mode on at level 2, the fps event sets the cap to 40, and
            // type Off turns it off again.
            Assert.True(run.Mgr.WhisperMode);
            Assert.Equal(2, run.Mgr.WhisperModeSetting);
            Assert.Equal(40, run.Mgr.WhisperModeFps);

            run.Events.GetEvent<WhisperModeTypeEvent>().Publish(WhisperModeType.Off);
            Assert.False(run.Mgr.WhisperMode);
        }

        [Fact]
        public void RestoreDefaultsPutsTheDeviceBackToItsFactoryProfiles()
        {
            var run = new Run();
            var profile = run.Profile(ProfileIndex.Performance);
            profile.Ac.CpuMode = 2;
            run.Mgr.UpdateProfiles.Execute(profile);
            run.Mgr.SelectedProfileChanged.Execute(run.Profile(ProfileIndex.BatterySaver));
            run.Mgr.PassiveCoolingMode = false;
            run.Mgr.BenchmarkMode = true;
            run.Events.GetEvent<WhisperModeTypeEvent>().Publish(WhisperModeType.Balanced);

            // Before the restore, every point checked afterwards has been moved away from factory:
            // an edited Performance processor mode, BatterySaver selected, passive cooling off,
            // benchmark on, and whisper mode set to Balanced.
            run.Mgr.RestoreDefaultCommand.Execute();

            // Factory values come from the device's default profiles; both the device's copy and
            // the manager's copy must match them.
            foreach (var factory in run.Device.GetDefaultProfiles())
            {
                var sent = run.DeviceProfile(factory.Index);
                Assert.Equal(factory.Ac.CpuMode, sent.Ac.CpuMode);
                Assert.Equal(factory.Ac.CpuMode, run.Profile(factory.Index).Ac.CpuMode);
            }
            Assert.Equal(ProfileIndex.Balanced, run.State.SelectedProfileIndex);
            Assert.Equal(ProfileIndex.Balanced, run.Mgr.SelectedProfile.Index);
            Assert.True(run.State.PassiveCooling);
            Assert.False(run.State.BenchmarkMode);
            Assert.False(run.Mgr.WhisperMode);
            // After the restore the whisper level is back at 3, the same value a fresh run starts
            // with.
            Assert.Equal(3, run.Mgr.WhisperModeSetting);
        }

        [Fact]
        public void EditingOneCopyOfTheDefaultSettingsLeavesTheNextCopyFactoryMade()
        {
            var edited = MobilePerformanceTuningCustomSettings.GetDefaultSettingsDormeNo();
            edited.CurrentProfiles[0].Ac.CpuMode = 3;
            edited.CurrentProfiles.RemoveAt(2);

            // The second call must return an object independent of the first: the first copy's
            // edited processor mode and its removed third profile leave this copy with three
            // profiles and the factory mode.
            var defaults = MobilePerformanceTuningCustomSettings.GetDefaultSettingsDormeNo();

            Assert.Equal(3, defaults.CurrentProfiles.Count);
            Assert.Equal(MobilePerformanceTuningConstants.PERFORMANCE_MODE, defaults.CurrentProfiles[0].Ac.CpuMode);
        }
    }
}
