/*
 * A WPF user control that shows one message with a chosen button set and an optional alert or
 * notify marker, driven entirely by dependency properties. Show and Reset assign the properties in
 * a fixed order. One shared change callback renders the text, toggles buttons and markers, and
 * shows or hides the visibility screen. Text comes either straight from Message or, when
 * MessageFormat is non-empty, from string.Format over MessageArguments. The confirm and cancel
 * buttons collapse the control when ManageVisibility is true and then run the matching command
 * with its parameter.
 */
using Infrastructure.Utilities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Infrastructure.Views
{
    public partial class MessagePrompt : UserControl
    {
        /// <summary>
        /// Every property routes to OnPropertyChanged. WPF calls it only when the value actually
        /// changes, so assigning an equal value renders or toggles nothing.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(nameof(Message), typeof(string), typeof(MessagePrompt), new FrameworkPropertyMetadata(string.Empty, OnPropertyChanged));
        public static readonly DependencyProperty MessageFormatProperty = DependencyProperty.Register(nameof(MessageFormat), typeof(string), typeof(MessagePrompt), new FrameworkPropertyMetadata(string.Empty, OnPropertyChanged));
        /// <summary>
        /// Typed as object so a caller can pass either one value or an array; the default is an
        /// empty array.
        /// </summary>
        public static readonly DependencyProperty MessageArgumentsProperty = DependencyProperty.Register(nameof(MessageArguments), typeof(object), typeof(MessagePrompt), new FrameworkPropertyMetadata(new object[0], OnPropertyChanged));
        /// <summary>
        /// Defaults to OkayCancel, but Reset defaults to AcceptClose, so a prompt that has been
        /// reset differs from a freshly built one.
        /// </summary>
        public static readonly DependencyProperty SelectionTypeProperty = DependencyProperty.Register(nameof(SelectionType), typeof(ButtonOptions), typeof(MessagePrompt), new FrameworkPropertyMetadata(ButtonOptions.OkayCancel, OnPropertyChanged));
        public static readonly DependencyProperty PromptTypeProperty = DependencyProperty.Register(nameof(PromptType), typeof(NotificationType), typeof(MessagePrompt), new FrameworkPropertyMetadata(NotificationType.BASIC, OnPropertyChanged));
        /// <summary>
        /// Defaults to true. Its callback, which shows or hides VisibilityScreen, runs only once
        /// the value changes from that default.
        /// </summary>
        public static readonly DependencyProperty ManageVisibilityProperty = DependencyProperty.Register(nameof(ManageVisibility), typeof(bool), typeof(MessagePrompt), new FrameworkPropertyMetadata(true, OnPropertyChanged));
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.Register(nameof(ConfirmCommand), typeof(ICommand), typeof(MessagePrompt), new FrameworkPropertyMetadata(null, OnPropertyChanged));
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register(nameof(CancelCommand), typeof(ICommand), typeof(MessagePrompt), new FrameworkPropertyMetadata(null, OnPropertyChanged));
        /// <summary>
        /// Reset does not touch either command parameter, so values set here carry over from one
        /// Show to the next.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandParameterProperty = DependencyProperty.Register(nameof(ConfirmCommandParameter), typeof(object), typeof(MessagePrompt), new FrameworkPropertyMetadata(null, OnPropertyChanged));
        public static readonly DependencyProperty CancelCommandParameterProperty = DependencyProperty.Register(nameof(CancelCommandParameter), typeof(object), typeof(MessagePrompt), new FrameworkPropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// Each option shows its own buttons: YesNo shows Yes and No; OkayCancel shows Okay and
        /// Cancel; AcceptClose shows Accept and Close; Okay shows Button_Okay_Close; Close shows
        /// only Close.
        /// </summary>
        public enum ButtonOptions
        {
            YesNo,
            OkayCancel,
            AcceptClose,
            Okay,
            Close
        }

        public enum NotificationType
        {
            BASIC,
            NOTIFY,
            ALERT
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string MessageFormat
        {
            get { return (string)GetValue(MessageFormatProperty); }
            set { SetValue(MessageFormatProperty, value); }
        }

        public object MessageArguments
        {
            get { return GetValue(MessageArgumentsProperty); }
            set { SetValue(MessageArgumentsProperty, value); }
        }

        public ButtonOptions SelectionType
        {
            get { return (ButtonOptions)GetValue(SelectionTypeProperty); }
            set { SetValue(SelectionTypeProperty, value); }
        }

        public NotificationType PromptType
        {
            get { return (NotificationType)GetValue(PromptTypeProperty); }
            set { SetValue(PromptTypeProperty, value); }
        }

        public bool ManageVisibility
        {
            get { return (bool)GetValue(ManageVisibilityProperty); }
            set { SetValue(ManageVisibilityProperty, value); }
        }

        public ICommand ConfirmCommand
        {
            get { return (ICommand)GetValue(ConfirmCommandProperty); }
            set { SetValue(ConfirmCommandProperty, value); }
        }

        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public object ConfirmCommandParameter
        {
            get { return GetValue(ConfirmCommandParameterProperty); }
            set { SetValue(ConfirmCommandParameterProperty, value); }
        }

        public object CancelCommandParameter
        {
            get { return GetValue(CancelCommandParameterProperty); }
            set { SetValue(CancelCommandParameterProperty, value); }
        }

        public MessagePrompt()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses the same ordered assignment as Reset, ending with the control made visible. Other
        /// code checks that visibility to tell whether the prompt is busy.
        /// </summary>
        public void Show(string message, ButtonOptions selectionType, NotificationType promptType, string messageFormat = "", object messageArguments = null, ICommand confirmCommand = null, ICommand cancelCommand = null)
        {
            Reset(message, selectionType, promptType, messageFormat, messageArguments, confirmCommand, cancelCommand, Visibility.Visible);
        }

        /// <summary>
        /// Only hides the control. No command runs and no property is cleared.
        /// </summary>
        public void Hide()
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// LoadTextBox ignores empty text, so resetting to an empty message hides the control but
        /// leaves the old text in the text block until a non-empty message arrives.
        /// </summary>
        public void Reset(string message = "", ButtonOptions selectionType = ButtonOptions.AcceptClose, NotificationType promptType = NotificationType.BASIC, string messageFormat = "", object messageArguments = null, ICommand confirmCommand = null, ICommand cancelCommand = null, Visibility visibility = Visibility.Collapsed)
        {
            // The Message handler reads MessageFormat, and MessageFormat must also be set before
            // MessageArguments, so keep this order.
            MessageFormat = messageFormat;
            Message = message;
            SelectionType = selectionType;
            PromptType = promptType;
            MessageArguments = messageArguments;
            ConfirmCommand = confirmCommand;
            CancelCommand = cancelCommand;
            // Visibility is set last, so the control appears only after its text, buttons and
            // commands are in place.
            Visibility = visibility;
        }

        /// <summary>
        /// The properties are registered with MessagePrompt as owner, so d is always a
        /// MessagePrompt here.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MessagePrompt view = d as MessagePrompt;

            switch (e.Property.Name)
            {
                case "Message":
                    // With a format present, nothing is rendered here; the text is built once
                    // MessageArguments changes.
                    if (string.IsNullOrEmpty(view.MessageFormat))
                    {
                        view.LoadTextBox(view.Message);
                    }
                    break;

                case "MessageArguments":
                    // With the default empty format, string.Format returns an empty string, which
                    // LoadTextBox ignores, so the text rendered from Message stays. For example,
                    // format "{0} of {1}" with arguments {3, 5} gives "3 of 5".
                    if (view.MessageFormat != null && view.MessageArguments != null)
                    {
                        if (view.MessageArguments.GetType().IsArray)
                        {

                            var messageSubstitutions = ((System.Array)view.MessageArguments).Cast<object>().Select(o =>
                            {
                                return o.ToString();
                            }).ToArray();

                            // A string array converts to object[], so each element becomes a
                            // separate format argument rather than the whole array filling {0}.
                            view.LoadTextBox(string.Format(view.MessageFormat, messageSubstitutions));
                        }
                        else
                        {
                            string messageSubstitution = view.MessageArguments.ToString();
                            // A single argument whose text is empty falls back to showing Message
                            // unformatted.
                            if(!string.IsNullOrEmpty(messageSubstitution))
                            {
                                view.LoadTextBox(string.Format(view.MessageFormat, messageSubstitution));
                            }
                            else
                            {
                                view.LoadTextBox(view.Message);
                            }
                        }
                    }
                    break;

                case "SelectionType":
                    // Close appears for both Close and AcceptClose, while the Okay option uses its
                    // own Button_Okay_Close.
                    ButtonOptions selection = (ButtonOptions)e.NewValue;
                    view.Button_Yes.Visibility = (selection == ButtonOptions.YesNo) ? Visibility.Visible : Visibility.Collapsed;
                    view.Button_No.Visibility = (selection == ButtonOptions.YesNo) ? Visibility.Visible : Visibility.Collapsed;
                    view.Button_Okay_Close.Visibility = (selection == ButtonOptions.Okay) ? Visibility.Visible : Visibility.Collapsed;
                    view.Button_Okay.Visibility = (selection == ButtonOptions.OkayCancel) ? Visibility.Visible : Visibility.Collapsed;
                    view.Button_Cancel.Visibility = (selection == ButtonOptions.OkayCancel) ? Visibility.Visible : Visibility.Collapsed;
                    view.Button_Accept.Visibility = (selection == ButtonOptions.AcceptClose) ? Visibility.Visible : Visibility.Collapsed;
                    view.Button_Close.Visibility = (selection == ButtonOptions.Close || selection == ButtonOptions.AcceptClose) ? Visibility.Visible : Visibility.Collapsed;
                    break;

                case "PromptType":
                    switch ((NotificationType)e.NewValue)
                    {
                        case NotificationType.ALERT:
                            view.Alert.Visibility = Visibility.Visible;
                            view.Notify.Visibility = Visibility.Collapsed;
                            break;

                        case NotificationType.NOTIFY:
                            view.Alert.Visibility = Visibility.Collapsed;
                            view.Notify.Visibility = Visibility.Visible;
                            break;

                        // BASIC shows neither the alert nor the notify marker.
                        case NotificationType.BASIC:
                            view.Alert.Visibility = Visibility.Collapsed;
                            view.Notify.Visibility = Visibility.Collapsed;
                            break;
                    }
                    break;

                case "ManageVisibility":
                    view.VisibilityScreen.Visibility = ((bool)e.NewValue) ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// The control collapses before the command runs, so a command that checks visibility, such
        /// as one showing the next queued message, sees it as free. With ManageVisibility false the
        /// control stays visible.
        /// </summary>
        private void Button_Confirm_Click(object sender, RoutedEventArgs e)
        {
            Collapse();
            ConfirmCommand?.Execute(ConfirmCommandParameter);
        }

        /// <summary>
        /// Same order as confirm: collapse first, then run CancelCommand with
        /// CancelCommandParameter.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Collapse();
            CancelCommand?.Execute(CancelCommandParameter);
        }

        private void Collapse()
        {
            if (ManageVisibility)
            {
                Visibility = Visibility.Collapsed;
            }
        }

        private void LoadTextBox(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;

            // The message is parsed for [text](uri) links; earlier inlines are cleared first.
            MainTextBlock.MakeMsgSupportHyperlinks(message);
        }

        private void TextBox_Scroll(object sender, ScrollChangedEventArgs e)
        {
            // When the content fits with no scrolling, Accept is left untouched. Otherwise it is
            // enabled only once the view reaches the bottom, and nothing in this class turns it
            // off again.
            if (((ScrollViewer)e.OriginalSource).ScrollableHeight == 0) //Visible without scroll bar
                return;

            if (e.VerticalOffset == ((ScrollViewer)e.OriginalSource).ScrollableHeight)
            {
                Button_Accept.IsEnabled = true;
            }
        }
    }
}
