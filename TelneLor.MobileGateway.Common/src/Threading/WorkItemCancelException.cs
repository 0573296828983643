/*
 * A sealed, serializable ApplicationException that adds no state; each constructor just passes its
 * arguments on to the base.
 */
using System.Runtime.Serialization;

namespace TelneLor.MobileGateway.Common.Threading
{
	[System.Serializable]
	public sealed class WorkItemCancelException : System.ApplicationException
	{
		public WorkItemCancelException()
		{
		}

		public WorkItemCancelException (string message): base(message)
		{
		}

		public WorkItemCancelException (string message, System.Exception e): base(message,e)
		{
		}

		/// <summary>
		/// Deserialization constructor, which lets the serializable type be rebuilt from stored
		/// data.
		/// </summary>
		public WorkItemCancelException (SerializationInfo si, StreamingContext sc): base(si,sc)
		{
		}
	}
}
