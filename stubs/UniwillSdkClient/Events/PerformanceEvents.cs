// Stand-in for the laptop vendor's SDK client and its device: the device's reports of its benchmark and
// whisper mode state, sent when the device changes them itself (never for what the app sets).
using Prism.Events;
using UniwillSdkClient.UniwillService;

namespace UniwillSdkClient.Events
{
    /// <summary>
    /// Device to app: benchmark mode turned on (true) or off.
    /// </summary>
    public class BenchmarkModeEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// Device to app: whisper mode changed to Off or to one of its levels.
    /// </summary>
    public class WhisperModeTypeEvent : PubSubEvent<WhisperModeType>
    {
    }

    /// <summary>
    /// Device to app: the whisper mode frame cap changed.
    /// </summary>
    public class WhisperModeFpsEvent : PubSubEvent<int>
    {
    }
}
