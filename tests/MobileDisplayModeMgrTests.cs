/*
 * Exercises the display-mode settings manager through a Card helper that builds the manager from
 * the type the module registers, with or without an initialised client, and waits for its first
 * log. Tests read and write the manager's properties by name through reflection and pick modes
 * through its SelectMode command. They then check what the device client holds as the current mode
 * and its values. The theory rows pair each mode type with the set of adjustments that mode
 * enables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using MobileDisplayModeMgr;
using MobileDisplayModeMgr.Interfaces;
using MobileDisplayModeMgr.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Logging;
using UniwillSdkClient;
using UniwillSdkClient.UniwillService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings manager is made as the module registers it. No resource manager can be made
    /// under Mono (ICustomResourceManager.AppLogo returns a WPF type), so the manager starts without
    /// one: with the device connected it stops after EnableDisplayModeManagement, and a test loads
    /// the device's modes as LoadClientDefaults does. SelectedMode and the first-launch defaults go
    /// through the WPF dispatcher, and IntValidationRule is a WPF ValidationRule: those do not run
    /// here.
    /// </summary>
    public class MobileDisplayModeMgrTests
    {
        /// <summary>
        /// Names of the manager's bool properties, in the same order as the theory's enabled
        /// values; each mode's expected flags are compared against these by position.
        /// </summary>
        private static readonly string[] ENABLING_FLAGS =
        {
            "BrightnessSupported", "ContrastSupported", "ColorTemperatureSupported", "RedSupported", "GreenSupported", "BlueSupported"
        };

        /// <summary>
        /// Sets Logged on any log call, so the Card constructor can block until the manager has
        /// logged something.
        /// </summary>
        private class Logger : ILoggerFacade
        {
            public readonly ManualResetEventSlim Logged = new ManualResetEventSlim();
            public void Log(string message, Category category, Priority priority) => Logged.Set();
        }

        /// <summary>
        /// Records only singleton registrations, from interface to implementation type, so the
        /// manager's concrete type can be looked up afterwards; instance and named registrations
        /// are accepted and ignored.
        /// </summary>
        private class RecordingRegistry : IContainerRegistry
        {
            public readonly Dictionary<Type, Type> Singletons = new Dictionary<Type, Type>();
            public IContainerRegistry RegisterInstance(Type type, object instance) => this;
            public IContainerRegistry RegisterSingleton(Type from, Type to) { Singletons[from] = to; return this; }
            public IContainerRegistry Register(Type from, Type to, string name) => this;
        }

        private class Card
        {
            public readonly UniwillClient Client;
            public readonly IMobileDisplayModeSettingsMgr Mgr;

            /// <summary>
            /// connected decides whether Initialize runs before the manager is made, which gives
            /// the with-device and without-device cases.
            /// </summary>
            public Card(bool connected)
            {
                var events = new EventAggregator();
                Client = new UniwillClient(events);
                if (connected)
                    Client.Initialize();
                var registry = new RecordingRegistry();
                new MobileDisplayModeMgrModule().RegisterTypes(registry);
                var logger = new Logger();
                // The registered implementation type is built with positional arguments; the event
                // aggregator passed here is the same one the client was built with, so both share
                // events.
                Mgr = (IMobileDisplayModeSettingsMgr)Activator.CreateInstance(registry.Singletons[typeof(IMobileDisplayModeSettingsMgr)],
                    null, events, logger, Client, null);
                // The connection runs in the background and ends, here, with a logged error.
                Assert.True(logger.Logged.Wait(TimeSpan.FromSeconds(10)));
            }

            public UniwillServiceClient Device => Client.Client;

            /// <summary>
            /// Reads a public property by name through reflection; a misspelt name makes
            /// GetProperty return null and the call throw NullReferenceException.
            /// </summary>
            public T Get<T>(string name) => (T)Mgr.GetType().GetProperty(name).GetValue(Mgr);

            public void Set(string name, object value) => Mgr.GetType().GetProperty(name).SetValue(Mgr, value);

            /// <summary>
            /// If the manager has no Modes yet, the list is filled from the device's saved modes.
            /// The first mode of the given type is then run through SelectMode and returned, so the
            /// test holds the very object the manager received.
            /// </summary>
            public DisplayMode Pick(DisplayModeType type)
            {
                if (Get<ObservableCollection<DisplayMode>>("Modes") == null)
                    Set("Modes", new ObservableCollection<DisplayMode>(Device.GetSavedDisplayModes()));
                var mode = Get<ObservableCollection<DisplayMode>>("Modes").First(m => m.Type == type);
                Get<DelegateCommand<DisplayMode>>("SelectMode").Execute(mode);
                return mode;
            }
        }

        [Fact]
        public void WithoutTheDeviceTheCardShowsUnavailableAndOpensNothing()
        {
            var card = new Card(connected: false);

            // ErrorMessage is a bool flag here: true marks the card as unavailable, and
            // OpenDetailView is left null when no device is connected.
            Assert.True(card.Get<bool>("ErrorMessage"));
            Assert.Null(card.Get<DelegateCommand>("OpenDetailView"));
        }

        /// <summary>
        /// Each row gives a mode type and six expected flags matched by position to ENABLING_FLAGS;
        /// for example, Movie enables only brightness and colour temperature, and TopsUp adds blue
        /// to those.
        /// </summary>
        [Theory]
        [InlineData(DisplayModeType.None, false, false, false, false, false, false)]
        [InlineData(DisplayModeType.Gaming, true, true, true, true, true, true)]
        [InlineData(DisplayModeType.Movie, true, false, true, false, false, false)]
        [InlineData(DisplayModeType.TopsUp, true, false, true, false, false, true)]
        public void PickingAModeSwitchesTheDeviceLoadsItsValuesAndEnablesWhatItAllows(DisplayModeType type, params bool[] enabled)
        {
            var card = new Card(connected: true);
            var saved = card.Device.GetSavedDisplayModes().First(m => m.Type == type);
            // The saved mode's AC brightness is changed on the device before picking, so reading
            // 42 from AcBrightness afterwards shows the manager took its values from that saved
            // mode.
            saved.BrightnessAC = 42;
            card.Device.UpdateDisplayMode(saved);

            var mode = card.Pick(type);

            // Assert.Same checks identity, not equality: CurrentMode must be the object from
            // Modes. The matching device index shows the pick also switched the device.
            Assert.Same(mode, card.Get<DisplayMode>("CurrentMode"));
            Assert.Equal(mode.Index, card.Device.GetCurrentDisplayMode().Index);
            Assert.Equal(42, card.Get<int>("AcBrightness"));
            // The method group reads each flag by name, giving six bools in ENABLING_FLAGS order
            // to compare with the row.
            Assert.Equal(enabled, ENABLING_FLAGS.Select(card.Get<bool>));
        }

        [Fact]
        public void EditsOfThePickedModeReachTheDeviceWhenAViewEndsThem()
        {
            var card = new Card(connected: true);
            card.Pick(DisplayModeType.Custom);

            card.Set("AcBrightness", 40);
            card.Set("DcBrightness", 30);
            card.Set("CurrentTemp", 5000);
            // Contrast is set as 70f because the test expects a float property, and SetValue
            // rejects a boxed int for it; the expected array also uses 70f, since a boxed 70 and
            // 70f are not equal.
            card.Set("CurrentContrast", 70f);
            card.Set("CurrentRed", 10);
            card.Set("CurrentGreen", 20);
            card.Set("CurrentBlue", 30);
            // UpdateSdk is called directly, with a null sender and empty args, in place of a view
            // ending the edit; the device is read only after it.
            card.Mgr.UpdateSdk(null, EventArgs.Empty);

            var sent = card.Device.GetCurrentDisplayMode();
            Assert.Equal(DisplayModeType.Custom, sent.Type);
            Assert.Equal(new object[] { 40, 30, 5000, 70f, 10, 20, 30 },
                new object[] { sent.BrightnessAC, sent.BrightnessDC, sent.ColorTemp, sent.Contrast, sent.Red, sent.Green, sent.Blue });
        }
    }
}
