/*
 * Keeps the colors shared by the color pickers: the current pick, three keyboard colors, and the
 * standard, recent and PantherPower palettes. Setting CurrentColor records the color in
 * RecentColors, which works as a bounded most-recent list. The constructor builds the standard and
 * recent palettes on a worker thread once the serial link check passes, then raises change
 * notifications for both. It picks a longer palette with an extra white entry when the board
 * reports a firmware version above Version. If the check fails, the error text is published
 * instead and both palettes stay null.
 */
using MelbeLio.Arduino.Interface;
using NucLedMgr.Arduino.Events;
using NucLedMgr.Interfaces;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Media;

namespace NucLedMgr.Arduino.Models
{
    class ArduinoColorManager : BindableBase, IColorManager
    {
        /// <summary>
        /// Upper bound on RecentColors entries; once the list holds this many, the oldest entry is
        /// dropped before a new one is added.
        /// </summary>
        private const int NUM_COLOR = 8;
        private readonly IArduinoClient _arduinoClient;
        /// <summary>
        /// Firmware version threshold: a reported version greater than this selects the palettes
        /// that include white. A blank reply from the board is treated as equal to it, which gives
        /// the shorter palettes.
        /// </summary>
        private readonly double Version = 1.16;

        private Color _currentColor;
        private Color _first;
        private Color _second;
        private Color _third;

        #region IColorManager

        /// <summary>
        /// The currently selected color (From color pickers)
        /// </summary>
        public Color CurrentColor
        {
            get
            {
                return _currentColor;
            }
            set
            {
                // The field is written before the list logic and without a change notification, so
                // a failure in the list handling below does not undo the new value.
                _currentColor = value;

                // Any exception while changing the collection is discarded, so this setter does
                // not throw from the list handling.
                try
                {
                    // RecentColors is null until the constructor's background task has built it,
                    // so picks made before then are not recorded. A color already in the list
                    // stays where it is; it is not moved to the end.
                    if (RecentColors != null && !RecentColors.Contains(_currentColor))
                    {
                        // Example: the long palette starts RecentColors with 8 entries, so the
                        // first new pick removes the red at index 0 and appends. The short palette
                        // starts with 7, so one pick fits before eviction begins.
                        if (RecentColors.Count >= NUM_COLOR)
                        {
                            RecentColors.Remove(RecentColors.First());
                        }

                        RecentColors.Add(_currentColor);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Keyboard color 1
        /// </summary>
        public Color First
        {
            get { return _first; }
            set { SetProperty(ref _first, value); }
        }

        /// <summary>
        /// Keyboard color 2
        /// </summary>
        public Color Second
        {
            get { return _second; }
            set { SetProperty(ref _second, value); }
        }

        /// <summary>
        /// Keyboard color 3
        /// </summary>
        public Color Third
        {
            get { return _third; }
            set { SetProperty(ref _third, value); }
        }

        public ObservableCollection<Color> StandardColors { get; set; }

        public ObservableCollection<Color> RecentColors { get; set; }

        /// <summary>
        /// Colors that PantherPower will use for its gradient
        /// Update this list elements to update the PantherPower gradients
        /// </summary>
        public ObservableCollection<Color> PantherPowerColors { get; set; }

        #endregion

        public ArduinoColorManager(IEventAggregator events, IArduinoClient arduinoClient)
        {
            this._arduinoClient = arduinoClient;

            // Create initial colors
            Task.Run(() =>
            {
                // The palettes are built only when this returns null, empty or whitespace text;
                // any other text is treated as an error message.
                string error = this._arduinoClient.CheckSeriportConnection();

                if (string.IsNullOrWhiteSpace(error))
                {
                    var ver = this._arduinoClient.GetLEDFirmwareVersion();
                    // The first number in the reply is parsed with the invariant culture, so a
                    // decimal point is read the same under any locale. For example, "FW 1.17"
                    // gives 1.17, which is above 1.16 and selects the long palettes.
                    var fwVer = string.IsNullOrWhiteSpace(ver) ? Version : double.Parse(Regex.Match(ver, @"\d+(\.\d+)?").Value, System.Globalization.CultureInfo.InvariantCulture);

                    if (fwVer > Version)
                    {
                        // In both branches StandardColors carries a cyan entry that RecentColors
                        // lacks.
                        StandardColors = new ObservableCollection<Color>
                        {
                            Color.FromArgb(255, 255, 0, 0),
                            Colors.Orange,
                            Colors.Yellow,
                            Color.FromArgb(255, 0, 255, 0),
                            Color.FromArgb(255, 0, 255, 255),
                            Color.FromArgb(255, 0, 0, 255),
                            Color.FromArgb(255, 85, 0, 171),
                            Color.FromArgb(255, 255, 105, 180),
                            Color.FromArgb(255, 255, 255, 255),
                        };

                        RecentColors = new ObservableCollection<Color>
                        {
                            Color.FromArgb(255, 255, 0, 0),
                            Colors.Orange,
                            Colors.Yellow,
                            Color.FromArgb(255, 0, 255, 0),
                            Color.FromArgb(255, 0, 0, 255),
                            Color.FromArgb(255, 85, 0, 171),
                            Color.FromArgb(255, 255, 105, 180),
                            Color.FromArgb(255, 255, 255, 255),
                        };
                    }
                    else
                    {
                        StandardColors = new ObservableCollection<Color>
                        {
                            Color.FromArgb(255, 255, 0, 0),
                            Colors.Orange,
                            Colors.Yellow,
                            Color.FromArgb(255, 0, 255, 0),
                            Color.FromArgb(255, 0, 255, 255),
                            Color.FromArgb(255, 0, 0, 255),
                            Color.FromArgb(255, 85, 0, 171),
                            Color.FromArgb(255, 255, 105, 180),
                        };

                        RecentColors = new ObservableCollection<Color>
                        {
                            Color.FromArgb(255, 255, 0, 0),
                            Colors.Orange,
                            Colors.Yellow,
                            Color.FromArgb(255, 0, 255, 0),
                            Color.FromArgb(255, 0, 0, 255),
                            Color.FromArgb(255, 85, 0, 171),
                            Color.FromArgb(255, 255, 105, 180),
                        };
                    }

                    // Views bound before this point learn of the new palettes.
                    RaisePropertyChanged(nameof(StandardColors));
                    RaisePropertyChanged(nameof(RecentColors));
                }
                else
                {
                    // Subscribers receive the error text returned by the serial check.
                    events.GetEvent<SerialPortAvailable>().Publish(error);
                }
            });


        }
    }
}
