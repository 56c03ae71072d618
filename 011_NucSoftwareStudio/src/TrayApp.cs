/*
 * Owns the notification-area icon and its right-click menu, rebuilding the whole menu whenever the
 * LED profile list, the performance presets or the licence state changes. Lists and the active
 * profile arrive as Prism events that are handled on the UI thread; a profile change only
 * recolours existing items, while a list change rebuilds. The LED and preset sections appear only
 * after SetMainWindow has supplied a view model whose licence prompt is no longer shown, so before
 * that call the menu holds just Open, Version and Exit. Left-clicking the icon restores and shows
 * the main window and publishes SubscribeEvent with true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows;
using Infrastructure.Converters;
using Infrastructure.Events;
using NucSoftwareStudio.Properties;
using Prism.Events;
using NucSoftwareStudio.Interfaces;
using System.Windows.Forms;
using NucSoftwareStudio.Models;
using NucSoftwareStudio.Models.TrayApp;
using NucSoftwareStudio.ViewModels;
using UniwillSdkClient.Events;
using CustomizationMgr.Models;
using System.Drawing.Text;
using System.Reflection;
namespace NucSoftwareStudio
{
    public class TrayApp : ITrayApp
    {
        /// <summary>
        /// Looked up once, when the type is first used, so the menu text does not follow later
        /// resource changes.
        /// </summary>
        private static readonly string EXIT_STRING = ResourceDictionaryConverter.GetString("TrayAppExitString");
        private static readonly string OPEN_STRING = ResourceDictionaryConverter.GetString("TrayAppMenuAppName");
        private static readonly string VERSION_STRING = ResourceDictionaryConverter.GetString("Version") + " " + AppVersionData.GetVersionString();
        private const string EXIT_APP_KEY = "TrayAppExitString";
        /// <summary>
        /// Open is 0, separator 1, Version 2 and the LED section's separator 3, so the first LED
        /// profile item is at index 4.
        /// </summary>
        private const int LED_PROFILES_MENU_INDEX = 4;
        private readonly OsdNotificationManager _osdManager = new OsdNotificationManager();
        private Window _mainWindow;
        private MainWindowViewModel _mainWindowViewModel;
        private readonly NotifyIcon _trayIcon;

        private readonly IEventAggregator _events;
        private Dictionary<string, EventHandler> _ledProfiles;
        private Dictionary<string, EventHandler> _performancePresets;

        /// <summary>
        /// Name of the highlighted LED profile; starts empty, so no item is highlighted until a
        /// profile change event arrives.
        /// </summary>
        private string _currentProfile;
        public TrayApp(IEventAggregator events)
        {

            _events = events;
            // Prism subscribes with weak references by default; the singleton registration keeps
            // this instance alive to receive these events. The menu is changed on the UI thread,
            // whatever thread publishes.
            _events.GetEvent<AddTrayAppMenuItemsEvent>().Subscribe(AddPerformancePresets, ThreadOption.UIThread);
            _events.GetEvent<WmiProfileChangedEvent>().Subscribe(LedProfileChanged, ThreadOption.UIThread);
            _events.GetEvent<ArduinoProfileChangedEvent>().Subscribe(LedProfileChanged, ThreadOption.UIThread);
            _events.GetEvent<ArduinoLedProfilesChangedEvent>().Subscribe(UpdateLedProfiles, ThreadOption.UIThread);
            _events.GetEvent<WmiLedProfilesChangedEvent>().Subscribe(UpdateLedProfiles, ThreadOption.UIThread);

            // Subscriptions and OSD start come before the dictionaries are created, so
            // ReformatMenu at the end is the first call that reads them.
            _osdManager.Start(_events);
            _ledProfiles = new Dictionary<string, EventHandler>();
            _performancePresets = new Dictionary<string, EventHandler>();
            _currentProfile = string.Empty;

            _trayIcon = new NotifyIcon
            {
                Text = ResourceDictionaryConverter.GetString("TrayAppMenuAppName"),
                Icon = Resources.NUC_icon,
                Visible = true
            };

            _trayIcon.MouseClick += TrayIcon_MouseClick;
            ReformatMenu();
        }

        private void UpdateLedProfiles(Dictionary<string, EventHandler> profiles)
        {
            // Keeps the published dictionary itself, not a copy, and rebuilds so added or removed
            // profiles appear at once.
            _ledProfiles = profiles;
            ReformatMenu();
        }

        private void AddPerformancePresets(Dictionary<string, EventHandler> Items)
        {
            _performancePresets = Items;
            ReformatMenu();
        }

        private void LedProfileChanged(string currentProfile)
        {
            // A change arriving while no profiles are known is ignored and not remembered, so it
            // will not be highlighted later.
            if (currentProfile != _currentProfile && _ledProfiles.Count > 0)
            {
                // Scans only the LED section; for example, with profiles {"A","B"} at indices 4
                // and 5 and "A" active, a change to "B" resets "A" to the regular colour and
                // highlights "B".
                for (int i = LED_PROFILES_MENU_INDEX; i < (LED_PROFILES_MENU_INDEX + _ledProfiles.Count) && i < _trayIcon.ContextMenuStrip.Items.Count; i++)
                {
                    if ((_trayIcon?.ContextMenuStrip?.Items[i] as ToolStripMenuItem)?.Text == currentProfile)
                    {
                        (_trayIcon?.ContextMenuStrip?.Items[i] as ToolStripMenuItem).ForeColor = TrayAppColorTable.TRAY_MENU_TEXT_CURRENTLY_ACTIVE_COLOR;//HIGHLIGHTED TEXT
                    }
                    if ((_trayIcon?.ContextMenuStrip?.Items[i] as ToolStripMenuItem).Text == _currentProfile)
                    {
                        (_trayIcon?.ContextMenuStrip?.Items[i] as ToolStripMenuItem).ForeColor = TrayAppColorTable.TRAY_MENU_TEXT_COLOR;//REGULAR TEXT
                    }
                }
                // Stored even when no item matched, so the next rebuild highlights it through the
                // check in ReformatMenu.
                _currentProfile = currentProfile;
            }
        }

        private void ReformatMenu()
        {
            // A new strip replaces the old one, which is disposed, on every call, so items never
            // accumulate. The order is Open, separator, Version, LED profiles, presets, separator,
            // Exit.
            var menuStrip = new ContextMenuStrip
            {
                Font = TrayAppMenuRenderer.MenuFont,
                ForeColor = TrayAppColorTable.TRAY_MENU_TEXT_COLOR,
                Renderer = new TrayAppMenuRenderer()
            };



            var open = new ToolStripMenuItem(OPEN_STRING) { Padding = new Padding(10) };
            open.Click += Open_Click;
            menuStrip.Items.Add(open);
            menuStrip.Items.Add(new ToolStripSeparator() { Padding = new Padding(10) });
            var version = new ToolStripMenuItem(VERSION_STRING) { Padding = new Padding(10) };
            menuStrip.Items.Add(version);


            // Each optional section adds its own leading separator and is left out entirely when
            // its list is empty. Both act on the device, so they wait for the licence agreement.
            bool eulaAccepted = _mainWindowViewModel != null && !_mainWindowViewModel.ShowEula;
            if (eulaAccepted && _ledProfiles.Count > 0)
            {
                menuStrip.Items.Add(new ToolStripSeparator() { Padding = new Padding(10) });

                foreach (var item in _ledProfiles)
                {
                    var profile = new ToolStripMenuItem(item.Key) { Padding = new Padding(10) };
                    // Carries the highlight across rebuilds, since every rebuild creates fresh
                    // items.
                    if (item.Key == _currentProfile)
                    {
                        profile.ForeColor = TrayAppColorTable.TRAY_MENU_TEXT_CURRENTLY_ACTIVE_COLOR;
                    }
                    // The publisher's handler is attached directly, so a click runs whatever that
                    // dictionary entry holds.
                    profile.Click += item.Value;

                    menuStrip.Items.Add(profile);
                }
            }

            if (eulaAccepted && _performancePresets.Count > 0)
            {
                menuStrip.Items.Add(new ToolStripSeparator() { Padding = new Padding(10) });
                foreach (var preset in _performancePresets)
                {
                    var presetItem = new ToolStripMenuItem(preset.Key) { Padding = new Padding(10) };
                    // Each lambda captures its own loop variable, so each item calls its own
                    // preset's handler.
                    presetItem.Click += (sender, e)  => {
                        preset.Value(sender, e);
                    };
                    menuStrip.Items.Add(presetItem);
                }
            }

            menuStrip.Items.Add(new ToolStripSeparator() { Padding = new Padding(10) });

            var exit = new ToolStripMenuItem(EXIT_STRING) { Padding = new Padding(10) };
            exit.Click += Exit_Click;
            menuStrip.Items.Add(exit);

            // The old strip is disposed before the new one is assigned, so its items and their
            // handlers are released.
            _trayIcon.ContextMenuStrip?.Dispose();
            _trayIcon.ContextMenuStrip = menuStrip;

        }

        public void SetMainWindow(Window MainWindow)
        {
            _mainWindow = MainWindow;
            // The main window's view model holds the licence agreement's state; accepting it
            // brings the device items into the menu.
            _mainWindowViewModel = MainWindow.DataContext as MainWindowViewModel;
            // Without the view model, no change handler is attached and the device sections never
            // appear.
            if (_mainWindowViewModel != null)
            {
                _mainWindowViewModel.PropertyChanged += (s, e) =>
                {
                    // Only the licence flag triggers a rebuild; other property changes are
                    // ignored.
                    if (e.PropertyName == nameof(MainWindowViewModel.ShowEula))
                        ReformatMenu();
                };
            }
            ReformatMenu();
        }

        private void TrayIcon_MouseClick(object sender, MouseEventArgs e)
        {
            // Right-click is left to the NotifyIcon, which shows the context menu.
            if (e.Button == MouseButtons.Left)
            {
                _events.GetEvent<SubscribeEvent>().Publish(true);
                // Restores the application's main window reference if it has been cleared, so the
                // calls below have a window to act on.
                if (System.Windows.Application.Current.MainWindow == null)
                {
                    System.Windows.Application.Current.MainWindow = _mainWindow;
                }

                // Normal undoes a minimized state; Show and then Activate bring the window forward
                // with focus.
                System.Windows.Application.Current.MainWindow.WindowState = WindowState.Normal;
                System.Windows.Application.Current.MainWindow.Show();
                System.Windows.Application.Current.MainWindow.Activate();

            }
        }

        private void Open_Click(object sender, EventArgs e)
        {
            // Unlike a left-click on the icon, this only shows the window, leaving its state
            // unchanged.
            _events.GetEvent<SubscribeEvent>().Publish(true);
            _mainWindow.Show();
        }

        private void Exit_Click(object sender, EventArgs e)
        {
            // Shutdown leads to App.OnExit; the icon is then hidden and disposed so it does not
            // stay behind in the notification area.
            System.Windows.Application.Current.Shutdown();
            _trayIcon.Visible = false;
            _trayIcon.Dispose();
        }


    }
}
