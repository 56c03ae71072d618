/*
 * Code-behind for the main window. It keeps the maximize and restore buttons in step with the
 * window state, loads the license agreement text in the UI language, enables the accept button
 * once the agreement has been scrolled to its end, and turns closing into hiding. State changes,
 * closing and coming to the foreground publish SubscribeEvent: true when the window is normal or
 * maximized, false when it is minimized or hidden, so listeners know when to poll. The UI language
 * starts as the OS locale and switches to the customization's default culture when LogoLoadedEvent
 * fires.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Infrastructure.Constants.Localization;
using NucSoftwareStudio.Models;
using UniwillSdkClient.Events;
using Windows.Storage;
using Prism.Events;
using Infrastructure.Events;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using NucSoftwareStudio.ViewModels;
using Infrastructure.Controls;
using NucSoftwareStudio.Properties;
using CustomizationMgr.Interfaces;

namespace NucSoftwareStudio.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        private readonly IEventAggregator _events;
        private readonly ICustomResourceManager _resources;
        /// <summary>
        /// Culture id; only its lower-cased form is matched when the agreement text is chosen.
        /// </summary>
        private string _uiLanguage;

        public MainWindow(IEventAggregator events, ICustomResourceManager resources)
        {
            _events = events;
            _resources = resources;
            _uiLanguage = SupportedLocales.GetOsLocale();

            InitializeComponent();

            StateChanged += MainWindow_StateChanged;
            // Sets the buttons for the starting state, since StateChanged only fires on later
            // changes.
            MaximizeButton.Visibility = WindowState == WindowState.Maximized ? Visibility.Collapsed : Visibility.Visible;
            RestoreButton.Visibility = WindowState == WindowState.Maximized ? Visibility.Visible : Visibility.Collapsed;

            _events.GetEvent<LogoLoadedEvent>().Subscribe(UpdateUiLanguage);
        }

        /// <summary>
        /// An empty or missing custom culture keeps the current language. The agreement is read
        /// when the text box loads, so a change after that leaves the text already shown unchanged.
        /// </summary>
        private void UpdateUiLanguage()
        {
            string cid = _resources.GetCustomDefaultCultureId();
            if (!string.IsNullOrEmpty(cid))
            {
                _uiLanguage = cid;
            }
        }

        /// <summary>
        /// Publishes true for normal and maximized and false for minimized, the only other
        /// WindowState value.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            // Pause polling when minimized
            if (WindowState == WindowState.Maximized)
            {
                MaximizeButton.Visibility = Visibility.Collapsed;
                RestoreButton.Visibility = Visibility.Visible;
                _events.GetEvent<SubscribeEvent>().Publish(true);
            }
            else if (WindowState == WindowState.Normal)
            {
                RestoreButton.Visibility = Visibility.Collapsed;
                MaximizeButton.Visibility = Visibility.Visible;
                _events.GetEvent<SubscribeEvent>().Publish(true);
            }
            else
            {
                RestoreButton.Visibility = Visibility.Collapsed;
                MaximizeButton.Visibility = Visibility.Visible;
                _events.GetEvent<SubscribeEvent>().Publish(false);
            }
        }

        private void EulaTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            RichTextBox box = (RichTextBox)sender;
            MemoryStream fileStream = GetLocalizedEulaStream();

            // Select all of the content of the RichTextBox
            TextRange documentTextRange = new TextRange(box.Document.ContentStart, box.Document.ContentEnd);

            // Load the file into the RichTextBox, replacing its content
            documentTextRange.Load(fileStream, DataFormats.Rtf);
            // Applying the box's own foreground after loading overrides text colors set in the
            // RTF.
            documentTextRange.ApplyPropertyValue(Control.ForegroundProperty, box.Foreground);
        }

        private void EulaTextBox_Scroll(object sender, ScrollChangedEventArgs e)
        {
            // Text that fits needs no scrolling, so accept is enabled as soon as the agreement is in
            // the box.
            if (((ScrollViewer)e.OriginalSource).ScrollableHeight == 0)
            {
                // ScrollableHeight is also 0 before any text is loaded, so the text must be
                // non-blank before accept is enabled.
                if (!string.IsNullOrWhiteSpace(new TextRange(EulaTextBox.Document.ContentStart, EulaTextBox.Document.ContentEnd).Text))
                {
                    AcceptButton.IsEnabled = true;
                }
                return;
            }
            // Exact equality, so accept is enabled only when the view reaches the very bottom;
            // nothing here disables it again.
            if (e.VerticalOffset == ((ScrollViewer)e.OriginalSource).ScrollableHeight)
            {
                AcceptButton.IsEnabled = true;
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MaximizeRestoreButton_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            else
            {
                // The size limits below come from the monitor the window is on, so maximizing
                // fills that monitor's working area.
                System.Windows.Forms.Screen screen = GetCurrentScreen(this);

                if (screen.Primary) // Applying SystemParameters is more accurate with the Primary screen!
                {
                    MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
                    MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;
                }
                else
                {
                    MaxHeight = screen.WorkingArea.Height;
                    MaxWidth = screen.WorkingArea.Width;
                }

                WindowState = WindowState.Maximized;
            }
            Show();
        }

        public System.Windows.Forms.Screen GetCurrentScreen(Window window)
        {
            IntPtr windowHandle = new System.Windows.Interop.WindowInteropHelper(window).Handle;
            // Screen.FromHandle picks the monitor that holds the largest part of the window.
            return System.Windows.Forms.Screen.FromHandle(windowHandle);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Hides instead of closing, so the app keeps running and the window can be shown
            // again; the FirstLaunch flag in local settings is set to false.
            Hide();
            _events.GetEvent<SubscribeEvent>().Publish(false); // Tell all viewmodels to stop polling.
            ApplicationData.Current.LocalSettings.Values["FirstLaunch"] = false;
        }
        /// <summary>
        /// Each text is turned into bytes with Encoding.Default before RichTextBox loads it as RTF.
        /// </summary>
        private MemoryStream GetLocalizedEulaStream()
        {
            // Lower-casing lets "de-DE" and "de-de" both select the German text. Any culture not
            // listed, including another region of a listed language such as "de-AT", gets the same
            // text as en-us.
            switch (_uiLanguage.ToLower())
            {
                case "en-us":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License));
                case "de-de":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_de_DE));
                case "es-es":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_es_ES));
                case "fr-fr":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_fr_FR));
                case "it-it":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_it_IT));
                case "ja-jp":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_ja_JP));
                case "ko-kr":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_ko_KR));
                case "pt-pt":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_pt_PT));
                case "ru-ru":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_ru_RU));
                case "zh-cn":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_zh_CN));
                case "zh-tw":
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License_zh_TW));
                default:
                    return new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.Intel_OBL_Commercial_Use_License));
            }
        }

        private void WindowSetToForeground(object sender, EventArgs e)
        {
            // Resumes polling without changing the button state.
            _events.GetEvent<SubscribeEvent>().Publish(true);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling keeps the window object and the app alive. Hiding and publishing false
            // stop polling as the close button does, but FirstLaunch is left unchanged.
            Visibility = Visibility.Hidden;
            _events.GetEvent<SubscribeEvent>().Publish(false);
            e.Cancel = true;
        }
    }
}
