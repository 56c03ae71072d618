// Stand-in for the laptop vendor's SDK client and its device: the keyboard's key states (Windows key
// lock, touchpad key, Fn lock, NumLock) and whether the device shows its on-screen notices, kept in
// memory. NumLock is also this machine's NumLock key: once the app uses the keys, the device watches
// it and reports each change made on the machine. A change the app makes is not reported back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UniwillSdkClient.Events;

namespace UniwillSdkClient.UniwillService
{
    public partial class UniwillServiceClient
    {
        private static readonly TimeSpan KEY_WATCH_INTERVAL = TimeSpan.FromMilliseconds(500);

        private readonly Dictionary<KeyType, bool> _keyStates = new Dictionary<KeyType, bool>
        {
            [KeyType.WIN_LOCK] = false,
            [KeyType.TOUCHPAD_KEY_DISABLE] = false,
            [KeyType.FUNCLOCK] = false,
            [KeyType.NUMLOCK] = false
        };
        private bool _osdEnabled = true;
        private bool _keyWatchStarted;
        private Timer _keyWatch;
        private bool _machineNumLock;

        public KeyState[] GetKeyStates()
        {
            lock (_lock)
            {
                StartKeyWatch();
                return _keyStates.Select(k => new KeyState { Type = k.Key, State = k.Value }).ToArray();
            }
        }

        public void SetKeyState(KeyState key)
        {
            lock (_lock)
            {
                StartKeyWatch();
                _keyStates[key.Type] = key.State;
            }
        }

        /// <summary>
        /// True when the device took the setting.
        /// </summary>
        public bool EnableOsd(bool enable)
        {
            lock (_lock)
            {
                _osdEnabled = enable;
            }
            return true;
        }

        /// <summary>
        /// Called under _lock. The device's NumLock starts as the machine's, where it can be read.
        /// </summary>
        private void StartKeyWatch()
        {
            if (_keyWatchStarted)
            {
                return;
            }
            _keyWatchStarted = true;
            bool? numLock = ReadNumLock();
            if (numLock.HasValue)
            {
                _machineNumLock = _keyStates[KeyType.NUMLOCK] = numLock.Value;
                _keyWatch = new Timer(_ => CheckNumLock(), null, KEY_WATCH_INTERVAL, KEY_WATCH_INTERVAL);
            }
        }

        /// <summary>
        /// Compares with the machine's last reading, not with the stored state, so only a press on
        /// the machine is reported.
        /// </summary>
        private void CheckNumLock()
        {
            bool? numLock = ReadNumLock();
            KeyState changed = null;
            lock (_lock)
            {
                if (numLock.HasValue && numLock.Value != _machineNumLock)
                {
                    _machineNumLock = _keyStates[KeyType.NUMLOCK] = numLock.Value;
                    changed = new KeyState { Type = KeyType.NUMLOCK, State = numLock.Value };
                }
            }
            if (changed != null)
            {
                PublishSafely(() => _events.GetEvent<KeyStateNotificationEvent>().Publish(changed));
            }
        }

        /// <summary>
        /// Null where this machine's NumLock cannot be read.
        /// </summary>
        private static bool? ReadNumLock()
        {
            try
            {
                return Console.NumberLock;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
