using System;
using System.Runtime.InteropServices;
using System.Threading;
using TelneLor.MobileGateway.Common;

namespace TalveLio
{
	public class ErrorInfo : EventArgs
	{
		public ErrorInfo(string errorMessage)
		{
			ErrorMessage = errorMessage;
		}

		public string ErrorMessage { get; private set; }
	}

	/// <summary>
	/// Lets another thread abort a client socket that a worker is blocked on.
	/// </summary>
	public unsafe struct CkSocketAborter
	{
		public CkSocket* Socket;

		public static CkSocketAborter* New(CkSocket* socket)
		{
			var aborter = (CkSocketAborter*)Marshal.AllocHGlobal(sizeof(CkSocketAborter));
			aborter->Socket = socket;
			return aborter;
		}

		public static void Delete(CkSocketAborter* aborter)
		{
			Marshal.FreeHGlobal((IntPtr)aborter);
		}
	}

	/// <summary>
	/// Socket operations of the listener half, on the sockets it hands to managed code.
	/// </summary>
	public static unsafe class ListenerInterop
	{
		public static bool get_IsConnected(CkSocket* socket)
		{
			return socket != null && socket->get_IsConnected();
		}

		public static void AbortClientSocket(CkSocketAborter* aborter)
		{
			if (aborter->Socket != null)
				aborter->Socket->Close(0);
		}

		public static bool SendFailureMessage(CkSocket* socket, MrcMessages._AUTH_INFO_FAILED* message)
		{
			return Send(socket, &message->Header);
		}

		public static bool SendMsgGwSessionFailed(CkSocket* socket, GatewayMessages._MSG_GW_SESSION_FAILED* message)
		{
			return Send(socket, &message->Header);
		}

		public static bool SendMsgGwSessionEnd(CkSocket* socket, GatewayMessages._MSG_GW_SESSION_END* message)
		{
			return Send(socket, &message->Header);
		}

		/// <summary>
		/// A message's header is followed in memory by its body, so both go out in one send.
		/// </summary>
		private static bool Send(CkSocket* socket, MessageHeader* header)
		{
			return socket != null && socket->SendBytes((byte*)header, sizeof(MessageHeader) + (int)header->BodyLength);
		}
	}

	/// <summary>
	/// Relays one direction of a session unchanged, from one socket to the other, until either
	/// closes or a stop handle is set.
	/// </summary>
	public unsafe struct Relay
	{
		public const int PollMs = 200;
		public CkSocket* From;
		public CkSocket* To;

		/// <summary>
		/// Calls onBytes with each block passed on; returns when the session is to end.
		/// </summary>
		public void Run(WaitHandle[] stop, Action<int> onBytes)
		{
			byte* buffer = stackalloc byte[8192];
			while (WaitHandle.WaitAny(stop, 0) == WaitHandle.WaitTimeout)
			{
				int read = From->ReceiveBytes(buffer, 8192, PollMs);
				if (read < 0 || (read > 0 && !To->SendBytes(buffer, read)))
					return;
				if (read > 0)
					onBytes(read);
			}
		}
	}

	/// <summary>
	/// The client's key and mouse events to the agent; keeps the session alive.
	/// </summary>
	public unsafe struct ClientToAgentProtocolEngine
	{
		public Relay Relay;

		public static ClientToAgentProtocolEngine* New(CkSocket* client, CkSocket* agent)
		{
			var engine = (ClientToAgentProtocolEngine*)Marshal.AllocHGlobal(sizeof(ClientToAgentProtocolEngine));
			engine->Relay.From = client;
			engine->Relay.To = agent;
			return engine;
		}

		public static void Delete(ClientToAgentProtocolEngine* engine)
		{
			Marshal.FreeHGlobal((IntPtr)engine);
		}

		public void Run(SessionInfo session, IExecutive executive, WaitHandle[] stop)
		{
			Relay.Run(stop, read =>
			{
				session.BytesSentToAgent += read;
				GatewayPerfMonCounters.Instance.AddBytesSentToAgent(read);
				executive.SessionKeepAlive(session.ID);
			});
		}
	}

	/// <summary>
	/// The agent's answers to the client.
	/// </summary>
	public unsafe struct AgentToClientProtocolEngine
	{
		public Relay Relay;

		public static AgentToClientProtocolEngine* New(CkSocket* agent, CkSocket* client)
		{
			var engine = (AgentToClientProtocolEngine*)Marshal.AllocHGlobal(sizeof(AgentToClientProtocolEngine));
			engine->Relay.From = agent;
			engine->Relay.To = client;
			return engine;
		}

		public static void Delete(AgentToClientProtocolEngine* engine)
		{
			Marshal.FreeHGlobal((IntPtr)engine);
		}

		public void Run(SessionInfo session, WaitHandle[] stop)
		{
			Relay.Run(stop, read =>
			{
				session.BytesSentToClient += read;
				GatewayPerfMonCounters.Instance.AddBytesSentToClient(read);
			});
		}
	}

	/// <summary>
	/// The native half's logger; this library logs through ValteMex.Logging instead.
	/// </summary>
	public struct Logger
	{
	}
}
