/*
 * Offers the palettes for the colour picker and keeps the recent colours across runs. The recent
 * list starts as a copy of the preset colours. The constructor swaps in the saved list when the
 * file holds at least one colour. SaveRecentColors writes whichever collection it is given, and
 * file errors are logged and never thrown.
 */
using Infrastructure.Models;
using MobileKeyboardLedMgr.Constants;
using MobileKeyboardLedMgr.Interfaces;
using Prism.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace MobileKeyboardLedMgr.Models
{
    /// <summary>
    /// The standard palette, and the recent colours, which start as the preset colours and are kept
    /// in a file in the profile folder.
    /// </summary>
    public class KeyboardColorManager : IKeyboardColorManager
    {
        private static readonly string RECENT_COLORS_FILE = Path.Combine(ApplicationConstants.GetProfileFolderPath(), "KeyboardLedRecentColors.json");
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// The presets are copied first, then the collection initializer appends White as the last
        /// entry.
        /// </summary>
        public ObservableCollection<Color> StandardColors { get; } = new ObservableCollection<Color>(DefaultColors.COLORS) { Colors.White };

        public ObservableCollection<Color> RecentColors { get; } = new ObservableCollection<Color>(DefaultColors.COLORS);

        public Color CurrentColor { get; set; } = DefaultColors.MONOCOLOR;

        public KeyboardColorManager(ILoggerFacade logger)
        {
            _logger = logger;
            try
            {
                if (File.Exists(RECENT_COLORS_FILE))
                {
                    List<Color> saved = SeltezaJsonSerializer.Deserialize<List<Color>>(RECENT_COLORS_FILE);
                    // A missing, null or empty saved list keeps the presets. A failed read throws
                    // before Clear, so the presets stay in that case too.
                    if (saved?.Count > 0)
                    {
                        RecentColors.Clear();
                        saved.ForEach(RecentColors.Add);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
        }

        public void SaveRecentColors(ObservableCollection<Color> recentColors)
        {
            try
            {
                // ToList takes a snapshot, so the file holds the colours in their order at the
                // time of the call.
                SeltezaJsonSerializer.Serialize(recentColors.ToList(), RECENT_COLORS_FILE);
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
        }
    }
}
