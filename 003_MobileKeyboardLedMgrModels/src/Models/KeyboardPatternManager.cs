/*
 * Wraps the SDK client's keyboard calls around one shared selected pattern. The constructor reads
 * the layout, builds the presets for it and selects their default pattern. Pattern changes go
 * through ApplySelectedPattern, which writes the device, redraws the preview and then raises
 * KeyboardStatusUpdateEvent. The brightness setters only store values on the selected pattern, and
 * ApplyBrightness sends one of them later.
 */
using MobileKeyboardLedMgr.Events;
using MobileKeyboardLedMgr.Interfaces;
using MobileKeyboardLedMgr.Models.DormeNo;
using MobileKeyboardLedMgr.Models.Profiles;
using Prism.Events;
using Prism.Logging;
using System.Collections.Generic;
using System.Windows.Media;
using UniwillSdkClient.Interfaces;
using UniwillSdkClient.UniwillService;

namespace MobileKeyboardLedMgr.Models
{
    /// <summary>
    /// Sends the selected pattern and the backlight settings to the keyboard through the SDK client,
    /// and shows the pattern in the preview. On, the Aurora hand-off and the layout are the keyboard's
    /// own; the brightness values are the selected pattern's.
    /// </summary>
    public class KeyboardPatternManager : IKeyboardPatternManager
    {
        private readonly IEventAggregator _events;
        private readonly UniwillServiceClient _client;

        /// <summary>
        /// Set only in the constructor, when the SDK client has no connection.
        /// </summary>
        public bool ErrorMessage { get; }

        /// <summary>
        /// Each get and set goes straight to the device, and nothing is cached here; the Aurora
        /// properties below work the same way.
        /// </summary>
        public bool On
        {
            get { return _client.GetKeyboardLedOn(); }
            set { _client.SetKeyboardLedOn(value); }
        }

        public bool ProjectAuroraEnabled
        {
            get { return _client.GetProjectAuroraEnabled(); }
            set { _client.SetProjectAuroraEnabled(value); }
        }

        public bool ProjectAuroraInstalled => _client.IsProjectAuroraInstalled();

        public RGBKeyboardCapabilities KeyboardType { get; }

        public List<KeyboardPattern> DefaultPatterns => PresetPatterns.Patterns;

        public PresetPatternsKC PresetPatterns { get; }

        public KeyboardPattern SelectedPattern { get; set; }

        public int AcBrightness
        {
            set { SelectedPattern.ACBrightness = value; }
        }

        public int DcBrightness
        {
            set { SelectedPattern.DCBrightness = value; }
        }

        public KeyboardUiData KeyboardUiData { get; }

        public KeyboardPatternManager(IEventAggregator events, IUniwillClient uniwillClient, IKeyboardColorManager colorMgr,
            ISettingsFileManager settingsFileManager, ILoggerFacade logger)
        {
            _events = events;
            _client = uniwillClient.Client;
            // Without a client the constructor stops here. KeyboardType, PresetPatterns,
            // SelectedPattern and KeyboardUiData stay unset, and the colour picker event is not
            // subscribed.
            if (_client == null)
            {
                ErrorMessage = true;
                logger.Log("Keyboard lighting: unable to connect to SDK", Category.Exception, Priority.High);
                return;
            }

            // The layout has to be read first, because the presets and the preview both generate
            // their keys for it.
            KeyboardType = _client.GetKeyboardCapabilities();
            PresetPatterns = new PresetPatternsKC(colorMgr, events, settingsFileManager, KeyboardType);
            SelectedPattern = PresetPatterns.DefaultPattern;
            KeyboardUiData = new KeyboardUiData(events, KeyboardType) { SelectedColor = colorMgr.CurrentColor };

            // Subscribed last, once SelectedPattern exists for the handler to update.
            _events.GetEvent<UpdateColorFromColorPickerEvent>().Subscribe(UpdateColorFromColorPicker);
        }

        public void ApplySelectedPattern()
        {
            // The status event is published only after both the device and the preview hold the
            // pattern.
            _client.SetKeyboardLedProfile(SelectedPattern.ToUniwillPatternData());
            KeyboardUiData.ApplyPattern(SelectedPattern.Keys);
            _events.GetEvent<KeyboardStatusUpdateEvent>().Publish();
        }

        public void UpdateIdleTimer(int index, bool ac)
        {
            _client.SetKeyboardIdleTimer(index, ac);
        }

        public void ApplyBrightness(bool ac)
        {
            // The flag chooses the value, true for ACBrightness and false for DCBrightness, and it
            // also tells the client which power source the value is for.
            _client.SetKeyboardBrightness(ac ? SelectedPattern.ACBrightness : SelectedPattern.DCBrightness, ac);
        }

        /// <summary>
        /// A colour slot took a colour from its own picker: the selected pattern takes it, the
        /// keyboard shows it and the page binds the rebuilt slots.
        /// </summary>
        private void UpdateColorFromColorPicker(ColorPickerColors color)
        {
            // The pattern takes the colour before it is applied, so the keyboard gets the new
            // colour; the slots event comes after the pattern has changed.
            SelectedPattern.UpdateColorList(new KeyValuePair<int, Color>(color.Index, color.SelectedColor), color.SelectedColor);
            ApplySelectedPattern();
            _events.GetEvent<UpdateSelectedColorsEvent>().Publish();
        }
    }
}
