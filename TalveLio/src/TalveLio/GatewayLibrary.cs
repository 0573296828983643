/*
 * Connects native CkSocket handles to managed code for the mobile gateway. OpenListeningSocket
 * starts a background thread that accepts clients until m_pShutdown is set, and hands each one to
 * OnClientSocketConnected as a ManagedSocketWrapper. ProcessClientMessages then reads that
 * client's AUTH_INFO login, authenticates it with the executive and relays bytes between the
 * client and its agent. TaskInfo holds the client wrapper, the session and the client-to-agent
 * engine, while ManagedSocketWrapper owns the native socket and its aborter. Setting m_pShutdown
 * ends the accept loop and every running relay.
 */
using System;
using System.Threading;
using TelneLor.MobileGateway.Common;

namespace TalveLio
{
	public partial class TaskInfo
	{
		/// <summary>
		/// The task keeps the wrapper it is given, and Cleanup later disposes it.
		/// </summary>
		public TaskInfo(ManagedSocketWrapper clientSocket)
		{
			m_pClientSocketWrapper = clientSocket;
		}

		/// <summary>
		/// The engine is stored here so that Cleanup frees it along with the rest of the task.
		/// </summary>
		internal unsafe void SetClientToAgentProtocolEngine(ClientToAgentProtocolEngine* engine)
		{
			m_clientToAgentProtocolEngine = engine;
		}

		/// <summary>
		/// Frees the engine and closes the client socket; safe to call more than once.
		/// </summary>
		private unsafe void Cleanup()
		{
			// Clearing the pointer after freeing it makes a second Cleanup skip the delete.
			if (m_clientToAgentProtocolEngine != null)
			{
				ClientToAgentProtocolEngine.Delete(m_clientToAgentProtocolEngine);
				m_clientToAgentProtocolEngine = null;
			}
			if (m_pClientSocketWrapper != null)
				m_pClientSocketWrapper.Dispose();
		}
	}

	public partial class ManagedSocketWrapper
	{
		/// <summary>
		/// The address is read once in the constructor, so it stays available for logging after the
		/// native socket is freed.
		/// </summary>
		private readonly string m_remoteIpAddress;

		public unsafe ManagedSocketWrapper(CkSocket* socket)
		{
			m_pSocket = socket;
			// The aborter points at the same socket, so another thread can close it while a worker
			// is blocked on it.
			m_pSocketAborter = CkSocketAborter.New(socket);
			m_remoteIpAddress = socket->RemoteIpAddress;
		}

		public string RemoteIpAddress
		{
			get { return m_remoteIpAddress; }
		}

		private unsafe void ReleaseNativeResources()
		{
			// The lock keeps two threads from freeing the same pointers. Nulling each pointer
			// after deleting it turns later calls into no-ops.
			lock (this)
			{
				if (m_pSocketAborter != null)
				{
					CkSocketAborter.Delete(m_pSocketAborter);
					m_pSocketAborter = null;
				}
				if (m_pSocket != null)
				{
					CkSocket.Delete(m_pSocket);
					m_pSocket = null;
				}
			}
		}

		~ManagedSocketWrapper()
		{
			Dispose(false);
		}
	}

	public sealed partial class GatewayLibrary
	{
		/// <summary>
		/// Each accept waits at most 500 ms, so the loop notices a shutdown within about that time.
		/// </summary>
		private const int AcceptPollMs = 500;
		/// <summary>
		/// A client has 30 s for each part of its login: first the header, then the body.
		/// </summary>
		private const int AuthInfoWaitMs = 30000;
		private const int AgentConnectWaitMs = 10000;

		/// <summary>
		/// Listens on the port on a thread of its own until ShutdownListeningSocket; each client
		/// raises OnClientSocketConnected.
		/// </summary>
		public unsafe bool OpenListeningSocket(int port)
		{
			// The event is reset first so that a listener reopened after a shutdown does not stop
			// at once.
			m_pShutdown.Reset();
			CkSocket* listener = CkSocket.New();
			if (!listener->BindAndListen(port, 100))
			{
				_log.ErrorFormat("Unable to listen on port {0}.", port);
				// On failure the socket is freed here, because no thread will own it.
				CkSocket.Delete(listener);
				return false;
			}
			// The socket is stored before the thread starts, because Listen reads it on its first
			// pass.
			m_pListeningSocket = listener;
			// The thread is a background thread, so it does not keep the process alive.
			m_listeningSocketThread = new Thread(Listen) { Name = "GatewayListener", IsBackground = true };
			m_listeningSocketThread.Start();
			_log.InfoFormat("The gateway is listening for mobile clients on port {0}.", port);
			return true;
		}

		private unsafe void Listen()
		{
			try
			{
				// WaitOne(0) only tests the event; the actual waiting happens inside
				// AcceptNextConnection.
				while (!m_pShutdown.WaitOne(0))
				{
					// Null means that no client arrived within the poll time.
					CkSocket* client = m_pListeningSocket->AcceptNextConnection(AcceptPollMs);
					if (client != null)
						raise_OnClientSocketConnected(this, new ManagedSocketWrapper(client));
				}
			}
			catch (ThreadAbortException)
			{
				// The process is ending; not a listener failure.
			}
			catch (Exception e)
			{
				// Any other failure stops accepting for good and is reported to subscribers as
				// fatal.
				_log.Error("The gateway listener failed.", e);
				raise_OnFatalError(this, new ErrorInfo(e.Message));
			}
			finally
			{
				// However the loop ends, the listening socket is freed here on the listener
				// thread.
				CkSocket.Delete(m_pListeningSocket);
				m_pListeningSocket = null;
			}
		}

		/// <summary>
		/// Runs one mobile client: its login, then the relay to its agent until the session ends.
		/// False when the client sent no valid login.
		/// </summary>
		public unsafe bool ProcessClientMessages(TaskInfo task)
		{
			task.ThreadID = Thread.CurrentThread.ManagedThreadId;
			ManagedSocketWrapper client = task.ClientSocketWrapper;
			try
			{
				var header = new MessageHeader();
				// The header is read as raw bytes into the struct within 30 s. Any message other
				// than AUTH_INFO, or a body above 4 * 1024 = 4096 bytes, is refused; for example,
				// BodyLength 5000 returns false before any body is read.
				if (!client.Socket()->ReceiveBytesN((byte*)&header, sizeof(MessageHeader), AuthInfoWaitMs)
					|| header.MessageId != MrcMessages.AUTH_INFO || header.BodyLength > 4 * MessageHeader.MaxTextLength)
				{
					_log.WarnFormat("No valid login message from {0}.", client.RemoteIpAddress);
					return false;
				}
				var body = new byte[header.BodyLength];
				fixed (byte* pBody = body)
				{
					// An empty body skips the read, because fixed yields a null pointer for an
					// empty array.
					if (body.Length > 0 && !client.Socket()->ReceiveBytesN(pBody, body.Length, AuthInfoWaitMs))
						return false;
				}
				string loginName, password, targetHost;
				int targetPort;
				// A body too short for its fields makes BinaryReader throw, and the finally still
				// disposes the task.
				MrcMessages.DecodeAuthInfo(body, out loginName, out password, out targetHost, out targetPort);

				string returnMessage = string.Empty;
				if (!m_ExecutiveServices.AuthenticateUser(loginName, password, ref returnMessage))
				{
					// A refused login is answered with the reason. It still counts as a valid
					// login message, so true is returned.
					MrcMessages._AUTH_INFO_FAILED failed = MrcMessages.NewAuthInfoFailed(returnMessage);
					client.HandleAuthInfoFailed(&failed);
					return true;
				}
				// Blocks until the session ends.
				Relay(task, loginName, targetHost, targetPort);
				return true;
			}
			finally
			{
				// The task is disposed on every path, including exceptions.
				task.Dispose();
			}
		}

		private unsafe void Relay(TaskInfo task, string loginName, string targetHost, int targetPort)
		{
			ManagedSocketWrapper client = task.ClientSocketWrapper;
			// The agent socket lives only for this call and is freed in the finally.
			CkSocket* agent = CkSocket.New();
			try
			{
				if (!agent->Connect(targetHost, targetPort, false, AgentConnectWaitMs))
				{
					// When the connect fails, the client receives this reason and no session is
					// registered.
					string reason = string.Format("The gateway could not connect to the agent at {0}:{1}.", targetHost, targetPort);
					_log.Warn(reason);
					GatewayMessages._MSG_GW_SESSION_FAILED failed = GatewayMessages.NewSessionFailed(reason);
					client.HandleSessionFailed(&failed);
					return;
				}

				// One timestamp serves both fields, so a new session starts with equal creation
				// and last-activity times.
				DateTime now = DateTime.UtcNow;
				var session = new SessionInfo
				{
					ID = Guid.NewGuid(),
					UserLoginName = loginName,
					ClientIPAddress = client.RemoteIpAddress,
					TargetName = targetHost + ":" + targetPort,
					CreationDate = now,
					LastCommunicationByClient = now
				};
				task.Session = session;
				m_ExecutiveServices.AddSession(session);

				// Either direction ending, a cancel request or the service stopping ends both.
				var ended = new ManualResetEvent(false);
				// Each relay loop polls all three handles, so setting any one of them ends both
				// directions.
				var stop = new WaitHandle[] { ended, session.CancelRequested, m_pShutdown };
				// The engine is stored on the task so that the task's Cleanup frees it.
				task.SetClientToAgentProtocolEngine(ClientToAgentProtocolEngine.New(client.Socket(), agent));
				using (var agentEngine = new AgentToClientProtocolEngineWrapper(AgentToClientProtocolEngine.New(agent, client.Socket())))
				{
					var agentThread = new Thread(() =>
					{
						// When the agent side ends, setting ended wakes the client-side loop.
						agentEngine.GetInstance()->Run(session, stop);
						ended.Set();
					}) { IsBackground = true, Name = "AgentToClient " + session.ID };
					agentThread.Start();
					// The client direction runs on this thread, and each block it passes on also
					// keeps the session alive.
					task.GetClientToAgentProtocolEngine()->Run(session, m_ExecutiveServices, stop);
					ended.Set();
					// The thread is joined before the delete, so the agent engine is not freed
					// while its thread still runs.
					agentThread.Join();
					AgentToClientProtocolEngine.Delete(agentEngine.GetInstance());
				}

				GatewayMessages._MSG_GW_SESSION_END end = GatewayMessages.NewSessionEnd();
				client.HandleSessionEnd(&end);
				// The session is closed only if the executive still lists it.
				if (m_ExecutiveServices.GetSessionInfo(session.ID) != null)
					m_ExecutiveServices.CloseSession(session.ID);
				GatewayPerfMonCounters.Instance.RemoveSessionInstance(session.ID);
				_log.InfoFormat("Session {0} of [{1}] to {2} ended.", session.ID, loginName, session.TargetName);
			}
			finally
			{
				CkSocket.Delete(agent);
			}
		}

		/// <summary>
		/// Stops the listener, then waits for its thread, so the listening socket is freed before
		/// Destroy returns.
		/// </summary>
		private void Destroy()
		{
			ShutdownListeningSocket();
			if (m_listeningSocketThread != null)
				m_listeningSocketThread.Join();
		}
	}
}
