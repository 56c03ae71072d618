/*
 * Turns error reports published on a Prism ErrorEvent into prompts shown one at a time on a single
 * MessagePrompt. PublishError packs a message into an ErrorInfo and publishes it. The handler
 * subscribed in SetEvent logs the entry, adds it to a static queue and calls ShowNextMessage. Each
 * prompt's Okay command calls ShowNextMessage again, so entries are shown in arrival order. All
 * state is static, and PublishError does nothing until SetEvent has stored an aggregator.
 */
using Prism.Commands;
using Infrastructure.Views;
using System;
using System.Collections.Generic;
using Prism.Logging;
using Prism.Events;
using Infrastructure.Events;

namespace Infrastructure.ErrorHandling
{
    public static class ErrorHandler
    {
        private static MessagePrompt _prompt = null;
        private static ILoggerFacade _logger = null;
        private static IEventAggregator _events = null;
        private static readonly Queue<ErrorInfo> _errors = new Queue<ErrorInfo>();

        public static void SetEvent(IEventAggregator events, ILoggerFacade logger = null)
        {
            _logger = logger;
            _events = events;
            // With a null aggregator nothing is subscribed. Passing true to Subscribe keeps the
            // handler strongly referenced, so it stays registered without the caller holding on to
            // it.
            if (events != null)
            {
                //SUBSCRIBE TO IEVENT GLOBAL MESSAGE QUEUE
                events.GetEvent<ErrorEvent>().Subscribe((ErrorInfo errorInfo) =>
                {
                    // Logs only the ErrorType name; the message text is not logged.
                    _logger?.Log(Enum.GetName(typeof(ErrorType), errorInfo.Type), errorInfo.Category, errorInfo.Priority);
                    _errors.Enqueue(errorInfo);
                    ShowNextMessage();
                }, true);
            }
        }

        /// <summary>
        /// A critical error maps to Exception/High, which ShowNextMessage shows as ALERT; otherwise
        /// it maps to Info/Medium, shown as NOTIFY. With msgIsKey, msg is treated as a resource key
        /// and resolved only when the entry is displayed.
        /// </summary>
        public static void PublishError(string msg, ErrorType type, bool critical = false, bool msgIsKey = false)
        {
            _events?.GetEvent<ErrorEvent>().Publish(new ErrorInfo()
            {
                Type = type,
                Message = msg,
                MessageIsKey = msgIsKey,
                Category = (critical ? Category.Exception : Category.Info),
                Priority = (critical ? Priority.High : Priority.Medium)
            });
        }

        public static void SetPrompt(MessagePrompt prompt)
        {
            _prompt = prompt;
            // Trying right away shows anything that was queued before a prompt existed.
            ShowNextMessage();
        }

        public static void ResetMessageQueue()
        {
            // Only pending entries are dropped; a message already on screen stays there.
            _errors.Clear();
        }

        /// <summary>
        /// Errors that arrive before SetPrompt, or while the prompt shows another, stay queued and
        /// are shown once a prompt is set, or free again.
        /// </summary>
        private static void ShowNextMessage()
        {
            if (_prompt != null && _prompt.Visibility != System.Windows.Visibility.Visible && _errors != null && _errors.Count != 0)
            {
                var errorInfo = _errors.Dequeue();
                // An entry with no message is consumed without showing anything, and the next one is shown.
                if (string.IsNullOrEmpty(errorInfo.Message))
                {
                    ShowNextMessage();
                    return;
                }

                string message = (errorInfo.MessageIsKey ? Infrastructure.Converters.ResourceDictionaryConverter.GetString(errorInfo.Message) : errorInfo.Message);

                // Only an Okay button is offered. The empty format makes the prompt render the
                // message text as given, and the Okay command moves on to the next entry.
                _prompt.Show(message: message, 
                    selectionType: MessagePrompt.ButtonOptions.Okay, 
                    promptType: errorInfo.Priority == Priority.High ? MessagePrompt.NotificationType.ALERT : MessagePrompt.NotificationType.NOTIFY,
                    messageFormat: string.Empty,
                    messageArguments: null,
                    confirmCommand: OnClose(),
                    cancelCommand: null);
            }
        }

        private static DelegateCommand OnClose()
        {
            // A new command is made for each message. The prompt runs it after collapsing itself,
            // which lets the next queued entry pass the visibility check.
            return new DelegateCommand(() => { ShowNextMessage(); });
        }
    }
}
