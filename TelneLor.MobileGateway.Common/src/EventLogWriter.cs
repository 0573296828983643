namespace TelneLor.MobileGateway.Common
{
	using System.Diagnostics;
	using ValteMex.Logging;

	public sealed class EventLogWriter : EventLogWriterBase
	{
		private static readonly Log _log = new Log();


		#region Constructors

		public EventLogWriter(string sourceName, string logName) : base(sourceName, logName)
		{
		}

		#endregion Constructors 


		#region PublicMethods

		public override bool EventSourceExists()
		{
			return EventLog.SourceExists(SourceName);
		}

		/// <summary>
		/// Creates an event source for logging to the LogName
		/// </summary>
		public override void CreateEventSource()
		{
			// Checked first because EventLog.CreateEventSource throws when the source already
			// exists.
			if (!EventLog.SourceExists(SourceName))
			{
				EventLog.CreateEventSource(SourceName, LogName);
				_log.InfoFormat("Created Event source [{0}] for log [{1}]", SourceName, LogName);
			}
		}

		/// <summary>
		/// Writes a specified entry to the given source and type (error, warnings, info..)
		/// </summary>
		public override void WriteEntry(string message, EventLogEntryType type, int eventId)
		{
			// Failures, including a null message, are logged and never rethrown, so event-log
			// problems cannot break the caller.
			try
			{
				if (message.Length > MaxMessageLength)
				{
					// The result ends up 12 characters over MaxMessageLength once " (truncated)"
					// is appended.
					message = message.Substring(0, MaxMessageLength);
					message += " (truncated)";
				}
				EventLog.WriteEntry(SourceName, message, type, eventId);
			}
			catch (System.Exception ex)
			{
				string errMsg = "Writing message to event log failed. Exception: " + ex.Message;
				_log.Error(errMsg);
			}
		}

		/// <summary>
		/// Removes an Event Source for logging to the LogName.
		/// </summary>
		public override void RemoveEventSource(bool deleteLog)
		{
			if (EventLog.SourceExists(SourceName))
			{
				EventLog.DeleteEventSource(SourceName);
				_log.InfoFormat("Event source [{0}] deleted.", SourceName);
			}
			// The log is deleted whether or not the source existed.
			if (deleteLog && EventLog.Exists(LogName))
			{
				EventLog.Delete(LogName);
				_log.InfoFormat("Event log [{0}] deleted.", LogName);
			}
		}

		#endregion PublicMethods 
	}
}
