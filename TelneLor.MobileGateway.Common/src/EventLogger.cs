/*
 * Sends gateway log messages to one shared writer and filters them by a severity threshold that
 * can be changed. Callers get the singleton, which is created on first use. They call Initialize
 * with an IEventLogWriter and then use LogInfo, LogWarning, LogError or LogException. Until
 * Initialize supplies a writer, every log call returns without writing anything. Each log method
 * asks ShouldLog whether its level passes the current LogLevel, and only then writes the message
 * with the event id cast to an integer.
 */
using System;
using ValteMex.Logging;
using System.Diagnostics;

namespace TelneLor.MobileGateway.Common
{
    public sealed class EventLogger
    {
        public enum LogEntryLevel { Error = 1, Warning = 2, Information = 4 }

        /// <summary>
        /// The default is Warning, so information messages are dropped until LogLevel is set to
        /// Information.
        /// </summary>
        private EventLogger.LogEntryLevel _logLevel = LogEntryLevel.Warning;
        public EventLogger.LogEntryLevel LogLevel
        {
            get { return _logLevel; }
            set { _logLevel = value; }
        }

        public enum EventId { ServiceEvent = 0, ExecutiveEvent = 1, AuthenticationEvent = 2,
                              UsersEvent = 3, SettingsEvent = 4, SessionsEvent = 5,
                              LicensingEvent = 6, SummaryEvent = 7, BusinessEvent = 8,
                              /// <summary>
                              /// Each alias has the same numeric value as the id it names, so
                              /// ConsoleError and BusinessEvent both write id 8.
                              /// </summary>
                              Generic = ServiceEvent, Authentication = AuthenticationEvent, ConsoleError = BusinessEvent, GatewayServerOperationError = ExecutiveEvent, GatewaySessionOperationError = SessionsEvent, GatewaySettingsError = SettingsEvent}

        // Disable the explicit default constructor
        private EventLogger()
        {}

        private static EventLogger _instance = null;
        public static EventLogger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EventLogger();
                }

                return _instance;
            }
        }

        private IEventLogWriter _eventLogWriter = null;

        public void Initialize(IEventLogWriter eventLogWriter)
        {
            _eventLogWriter = eventLogWriter;
        }

        public void LogInfo(string message, EventLogger.EventId eventId)
        {
            if (_eventLogWriter == null)
            {
                return;
            }

            if(ShouldLog(LogEntryLevel.Information))
            {
                _eventLogWriter.WriteEntry(message, EventLogEntryType.Information, (int)eventId);
            }
        }

        public void LogWarning(string message, EventLogger.EventId eventId)
        {
            if (_eventLogWriter == null)
            {
                return;
            }

            if(ShouldLog(LogEntryLevel.Warning))
            {
                _eventLogWriter.WriteEntry(message, EventLogEntryType.Warning, (int)eventId);
            }
        }

        public void LogError(string message, EventLogger.EventId eventId)
        {
            if (_eventLogWriter == null)
            {
                return;
            }

            if(ShouldLog(LogEntryLevel.Error))
            {
                _eventLogWriter.WriteEntry(message, EventLogEntryType.Error, (int)eventId);
            }
        }

        public void LogException(string message, EventLogger.EventId eventId, Exception exception)
        {
            // Only the exception's Message is added, after " Reason: ". The entry is then filtered
            // and written as an Error, exactly as LogError would handle it.
            this.LogError(message + " Reason: " + exception.Message, eventId);
        }

        private bool ShouldLog(LogEntryLevel desiredLevel)
        {
            // Information lets every level through, Warning lets through Warning and Error, and
            // Error lets through only Error. Any other value, such as an integer cast outside the
            // enum, logs nothing. For example, with LogLevel at Warning, LogInfo asks about
            // Information, reaches the Warning case, gets false and writes nothing.
            switch (_logLevel)
            {
                case LogEntryLevel.Information:
                    return true;
                case LogEntryLevel.Warning:
                   return ((desiredLevel == LogEntryLevel.Warning) || (desiredLevel == LogEntryLevel.Error)); 
                case LogEntryLevel.Error:
                   return (desiredLevel == LogEntryLevel.Error);
                default:
                    return false;
            }
        }
    }
}
