/*
 * Stores key groups as a JSON list of name and key-index pairs in the profile folder, and rebuilds
 * them on read. Colour is not written, so every group read back takes the colour the caller
 * passes. Each group's keyboard type comes from the pattern manager at the moment of reading. Both
 * reading and saving log any exception and carry on.
 */
using Infrastructure.Models;
using MobileKeyboardLedMgr.Interfaces;
using Prism.Events;
using Prism.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace MobileKeyboardLedMgr.Models
{
    /// <summary>
    /// Keeps each key group's name and key indexes in a file in the profile folder; a group read
    /// back takes the colour it is given.
    /// </summary>
    public class KeyGroupsFileManager : IKeyGroupsFileManager
    {
        /// <summary>
        /// Resolved once, when the class is first used, from the profile folder path.
        /// </summary>
        private static readonly string KEY_GROUPS_FILE = Path.Combine(ApplicationConstants.GetProfileFolderPath(), "KeyboardLedKeyGroups.json");
        private readonly IEventAggregator _events;
        private readonly IKeyboardPatternManager _patternMgr;
        private readonly ILoggerFacade _logger;

        public KeyGroupsFileManager(IEventAggregator events, IKeyboardPatternManager patternMgr, ILoggerFacade logger)
        {
            _events = events;
            _patternMgr = patternMgr;
            _logger = logger;
        }

        public IEnumerable<KeyGroup> ReadSavedKeyGroups(Color defaultColor)
        {
            try
            {
                if (File.Exists(KEY_GROUPS_FILE))
                {
                    // ToList builds every group inside the try, so a failure while parsing or
                    // building any group is logged and gives an empty list rather than a partial
                    // one.
                    return SeltezaJsonSerializer.Deserialize<List<KeyValuePair<string, List<int>>>>(KEY_GROUPS_FILE)
                        .Select(g => new KeyGroup(_events, _patternMgr.KeyboardType, g.Key, defaultColor, g.Value)).ToList();
                }
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
            return new List<KeyGroup>();
        }

        public void SaveKeyGroups(List<KeyGroup> keyGroups)
        {
            try
            {
                // Names are not checked, so duplicate group names are written as they are.
                SeltezaJsonSerializer.Serialize(keyGroups.Select(g => new KeyValuePair<string, List<int>>(g.Name, g.Keys)).ToList(), KEY_GROUPS_FILE);
            }
            catch (Exception ex)
            {
                _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
            }
        }
    }
}
