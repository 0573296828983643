/*
 * An EventLogWriterBase variant whose operations do nothing: entries are discarded, and no event
 * source or log is ever created or removed.
 */
namespace TelneLor.MobileGateway.Common
{
	using System.Diagnostics;

	public sealed class EventLogWriterEmpty : EventLogWriterBase
	{
		#region Constructors

		public EventLogWriterEmpty(string sourceName, string logName) : base(sourceName, logName)
		{
		}

		#endregion Constructors 


		#region PublicMethods

		public override void CreateEventSource()
		{
		}

		public override bool EventSourceExists()
		{
			// Reports the source as present, even though none is ever created.
			return true;
		}

		public override void WriteEntry(string message, EventLogEntryType type, int eventId)
		{
		}

		public override void RemoveEventSource(bool deleteLog)
		{
		}

		#endregion PublicMethods 
	}
}
