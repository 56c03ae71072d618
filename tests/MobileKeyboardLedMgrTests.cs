/*
 * Checks the keyboard layout tables for the US, ISO and JIS layouts. Every key, from row 0's first
 * key to the last row's last key, must map to exactly one distinct slot in the per-key colour
 * buffer, and the key after the last must map to none. Each tall key's lower part must be a key
 * one row down. A separate case checks how custom idle seconds become a timer position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileKeyboardLedMgr.Constants;
using MobileKeyboardLedMgr.Models.DormeNo;
using MobileKeyboardLedMgr.Models.KeyMaps.ISO;
using MobileKeyboardLedMgr.Models.KeyMaps.JIS;
using MobileKeyboardLedMgr.Models.KeyMaps.US;
using UniwillSdkClient.UniwillService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The patterns, profiles and keys of this part hold WPF colours, which Mono cannot load; these
    /// cases cover the key layouts that the per-key device packet and the preset previews rest on.
    /// </summary>
    public class MobileKeyboardLedMgrTests
    {
        /// <summary>
        /// Length of the per-key colour buffer; every slot must lie in 0 to 125.
        /// </summary>
        private const int KEY_COLOR_BUFFER_SIZE = 126;

        // The key map KeyboardPattern's user-mode buffer uses for each layout.
        private static Func<int, List<int>> KeyMap(RGBKeyboardCapabilities layout) => layout switch
        {
            RGBKeyboardCapabilities.KEYBOARD_COLOR_ISO => KeyMapIso.GetIndicesForKey,
            RGBKeyboardCapabilities.KEYBOARD_COLOR_JIS => KeyMapJis.GetIndicesForKey,
            _ => KeyMapUS.GetIndicesForKey
        };

        /// <summary>
        /// Treats keys as numbered without gaps across all rows; for example, a first key of 10 and
        /// a last key of 20 give Range(10, 11), which is keys 10 to 20.
        /// </summary>
        private static IEnumerable<int> Keys(RGBKeyboardCapabilities layout)
        {
            int first = KeyboardCapabilities.GetFirstKeyInRow(layout, 0);
            return Enumerable.Range(first, KeyboardCapabilities.GetLastKeyInRow(layout, PresetPatternsKC.KEYBOARD_ROW_COUNT_KC - 1) - first + 1);
        }

        /// <summary>
        /// Single finds the one row whose first-to-last range holds the key, and throws if none or
        /// several do, so overlapping rows also fail.
        /// </summary>
        private static int RowOf(RGBKeyboardCapabilities layout, int key) =>
            Enumerable.Range(0, PresetPatternsKC.KEYBOARD_ROW_COUNT_KC).Single(row =>
                KeyboardCapabilities.GetFirstKeyInRow(layout, row) <= key && key <= KeyboardCapabilities.GetLastKeyInRow(layout, row));

        [Theory]
        [InlineData(RGBKeyboardCapabilities.KEYBOARD_COLOR_US)]
        [InlineData(RGBKeyboardCapabilities.KEYBOARD_COLOR_ISO)]
        [InlineData(RGBKeyboardCapabilities.KEYBOARD_COLOR_JIS)]
        public void EveryKeyHasItsOwnSlotInThePerKeyBuffer(RGBKeyboardCapabilities layout)
        {
            // Assert.Single both demands exactly one index for the key and returns that index.
            List<int> slots = Keys(layout).Select(key => Assert.Single(KeyMap(layout)(key))).ToList();

            Assert.All(slots, slot => Assert.InRange(slot, 0, KEY_COLOR_BUFFER_SIZE - 1));
            // If the distinct count is lower than the total, two keys share a slot.
            Assert.Equal(slots.Count, slots.Distinct().Count());
            // The key just past the last one must map to no slot, so the map ends where the layout
            // does.
            Assert.Empty(KeyMap(layout)(Keys(layout).Last() + 1));
        }

        [Theory]
        [InlineData(RGBKeyboardCapabilities.KEYBOARD_COLOR_US)]
        [InlineData(RGBKeyboardCapabilities.KEYBOARD_COLOR_ISO)]
        [InlineData(RGBKeyboardCapabilities.KEYBOARD_COLOR_JIS)]
        public void TheLowerHalfOfATallKeyIsAKeyOfTheRowBelow(RGBKeyboardCapabilities layout)
        {
            Dictionary<int, List<int>> tallKeys = KeyboardCapabilities.GetMultiRowKeys(layout);

            Assert.NotEmpty(tallKeys);
            Assert.All(tallKeys, pair => Assert.All(pair.Value, lower =>
            {
                Assert.Contains(lower, Keys(layout));
                // The lower key's row must be exactly one more than the tall key's row.
                Assert.Equal(RowOf(layout, pair.Key) + 1, RowOf(layout, lower));
            }));
        }

        [Fact]
        public void CustomIdleSecondsTakeTheLongestTimerPositionNotAboveThem()
        {
            Assert.Equal(0, KeyboardIdleTimer.ConvertSecondsToIdleTimer(0));
            // 59 seconds gives position 2 but 60 gives 3, so 60 seconds starts position 3; a very
            // large value settles at 13, the highest position checked.
            Assert.Equal(2, KeyboardIdleTimer.ConvertSecondsToIdleTimer(59));
            Assert.Equal(3, KeyboardIdleTimer.ConvertSecondsToIdleTimer(60));
            Assert.Equal(13, KeyboardIdleTimer.ConvertSecondsToIdleTimer(100000));
        }
    }
}
