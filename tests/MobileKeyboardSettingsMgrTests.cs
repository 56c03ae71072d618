/*
 * Tests the key toggles and the on-screen display toggle on their own: an inverted toggle shows
 * the opposite of the device's state and sends the opposite of what it shows, a change reported by
 * the device updates a toggle without sending anything back, and the display toggle applies,
 * announces and saves each new state in order.
 */
using System;
using System.Collections.Generic;
using MobileKeyboardSettingsMgr.Models;
using Prism.Events;
using UniwillSdkClient.Events;
using UniwillSdkClient.UniwillService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The view model cannot be made under Mono, as ICustomResourceManager has a WPF type in its
    /// signature; its key and on-screen display toggles are these models.
    /// </summary>
    public class MobileKeyboardSettingsMgrTests
    {
        [Fact]
        public void AnInvertedToggleKeepsItsShownValueAndSendsTheOpposite()
        {
            var sent = new List<KeyState>();
            // The Windows key is locked on the device, so its toggle shows off.
            var winKey = new KeyStateModel(KeyType.WIN_LOCK, true, true, sent.Add);
            Assert.False(winKey.Value);

            winKey.Value = true;

            Assert.True(winKey.Value);
            Assert.Equal(KeyType.WIN_LOCK, Assert.Single(sent).Type);
            // Showing true on the inverted toggle sends false, in the device's own sense.
            Assert.False(sent[0].State);
        }

        [Fact]
        public void AKeyChangedOnTheDeviceUpdatesItsToggleWithoutEcho()
        {
            var sent = new List<KeyState>();
            var numLock = new KeyStateModel(KeyType.NUMLOCK, false, sent.Add);
            var trackpad = new KeyStateModel(KeyType.TOUCHPAD_KEY_DISABLE, false, true, sent.Add);

            numLock.UpdateValue(true);
            trackpad.UpdateValue(true);

            Assert.True(numLock.Value);
            Assert.False(trackpad.Value);
            // UpdateValue takes in a device change, so nothing is sent back.
            Assert.Empty(sent);
        }

        [Fact]
        public void OsdToggleAppliesAnnouncesAndSavesItsState()
        {
            var events = new EventAggregator();
            var applied = new List<bool>();
            var announced = new List<bool>();
            // The final true keeps the bound Add delegate alive for the test's length.
            events.GetEvent<OsdEnabledEvent>().Subscribe(announced.Add, true);
            // The apply callback returns true, reporting that each state took effect.
            var osd = new OsdStateModel(events, true, state => { applied.Add(state); return true; });

            osd.Value = false;
            Assert.False(OsdStateModel.GetPreviousOsdState());
            osd.Value = true;

            Assert.True(OsdStateModel.GetPreviousOsdState());
            Assert.Equal(new[] { false, true }, applied);
            Assert.Equal(new[] { false, true }, announced);
        }
    }
}
