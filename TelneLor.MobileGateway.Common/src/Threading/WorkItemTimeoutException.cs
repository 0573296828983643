/*
 * A sealed, serializable ApplicationException that carries nothing beyond the base; each
 * constructor forwards its arguments unchanged.
 */
using System.Runtime.Serialization;

namespace TelneLor.MobileGateway.Common.Threading
{
	[System.Serializable]
	public sealed class WorkItemTimeoutException : System.ApplicationException
	{
		public WorkItemTimeoutException()
		{
		}

		public WorkItemTimeoutException (string message): base(message)
		{
		}

		public WorkItemTimeoutException (string message, System.Exception e): base(message,e)
		{
		}

		/// <summary>
		/// Deserialization constructor, which lets the serializable type be rebuilt from stored
		/// data.
		/// </summary>
		public WorkItemTimeoutException (SerializationInfo si, StreamingContext sc): base(si,sc)
		{
		}
	}
}
