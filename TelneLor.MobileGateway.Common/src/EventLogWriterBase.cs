namespace TelneLor.MobileGateway.Common
{
	using System.Diagnostics;

	public interface IEventLogWriter
	{
		string SourceName { get; }
		string LogName { get; }
		bool EventSourceExists();
		void CreateEventSource();
		void WriteEntry(string message, EventLogEntryType type, int eventId);
		void RemoveEventSource(bool deleteLog);
	}

	/// <summary>
	/// Holds the source and log names shared by the event-log writers.
	/// </summary>
	public abstract class EventLogWriterBase : IEventLogWriter
	{
		/// <summary>
		/// The longest message an event-log entry takes.
		/// </summary>
		public const int MaxMessageLength = 31839;

		private readonly string _sourceName;
		private readonly string _logName;

		protected EventLogWriterBase(string sourceName, string logName)
		{
			_sourceName = sourceName;
			_logName = logName;
		}

		public string SourceName
		{
			get { return _sourceName; }
		}

		public string LogName
		{
			get { return _logName; }
		}

		public abstract bool EventSourceExists();
		public abstract void CreateEventSource();
		public abstract void WriteEntry(string message, EventLogEntryType type, int eventId);
		public abstract void RemoveEventSource(bool deleteLog);
	}
}
