/*
 * A sealed, serializable ApplicationException with no fields of its own; its constructors hand
 * message and inner exception straight to the base.
 */
using System.Runtime.Serialization;

namespace TelneLor.MobileGateway.Common.Threading
{
	[System.Serializable]
	public sealed class WorkItemResultException : System.ApplicationException
	{
		public WorkItemResultException()
		{
		}

		public WorkItemResultException (string message): base(message)
		{
		}

		public WorkItemResultException (string message, System.Exception e): base(message,e)
		{
		}

		/// <summary>
		/// Deserialization constructor, which lets the serializable type be rebuilt from stored
		/// data.
		/// </summary>
		public WorkItemResultException (SerializationInfo si, StreamingContext sc): base(si,sc)
		{
		}
	}
}
