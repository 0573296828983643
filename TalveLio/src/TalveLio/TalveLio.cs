/*
 * Managed wrappers that hold raw pointers to native gateway objects. TaskInfo keeps a
 * protocol-engine pointer, a socket wrapper, a session and a lock-guarded thread id.
 * GatewayLibrary is an eagerly created singleton that publishes fatal-error, connect and
 * disconnect events and a static shutdown signal. Initialize must be called before Instance is
 * read. AgentToClientProtocolEngineWrapper only stores the pointer it is given and clears it on
 * dispose.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

using Microsoft.VisualC;


namespace TalveLio
{
	public partial class TaskInfo : IDisposable
	{  
		#region GetClientToAgentProtocolEngine

		/// <summary>
		/// Hands out the stored native pointer as is, with no check or copy.
		/// </summary>
		public unsafe ClientToAgentProtocolEngine * GetClientToAgentProtocolEngine ( )
		{
			return m_clientToAgentProtocolEngine;
		}

		#endregion


		#region ~TaskInfo
		/// <summary>
		/// Dispose(true) reaches Cleanup through this method.
		/// </summary>
		private void Destroy(  )
		{
			Cleanup();
		}
		#endregion 

		#region Dispose

		/// <summary>
		/// Both branches end in Cleanup, so Dispose(true) and Dispose(false) do the same work here.
		/// </summary>
		protected virtual void Dispose (  bool disposing  )
		{
			if (disposing)
				Destroy();
			else
			{
				Cleanup();
			}
		}

		#endregion 

		#region IDisposable Members

		public void Dispose ( )
		{
			Dispose(true);
			// Cleanup has already run, so the runtime is told to skip any finalization of this
			// object.
			GC.SuppressFinalize(this);
		}

		#endregion 

		/// <summary>
		/// Outside code can only read it, through ClientSocketWrapper.
		/// </summary>
		private ManagedSocketWrapper m_pClientSocketWrapper;

		#region ClientSocketWrapper
		public ManagedSocketWrapper ClientSocketWrapper
		{
			get
			{
				return m_pClientSocketWrapper;
			}
		}
		#endregion 

		private TelneLor.MobileGateway.Common.SessionInfo		m_session;

		#region Session
		public TelneLor.MobileGateway.Common.SessionInfo Session
		{
			get
			{
				return m_session;
			}
			set
			{
				m_session = value;
			}
		}
		#endregion 
	
		/// <summary>
		/// Raw unmanaged pointer returned unchanged by GetClientToAgentProtocolEngine.
		/// </summary>
		unsafe private ClientToAgentProtocolEngine *	m_clientToAgentProtocolEngine;

		#region ThreadID
		private int m_iThreadID;
		public int ThreadID
		{
			get
			{
				int retVal;

				// The getter and setter both lock on this instance, so they serialize with any
				// other lock(this) on the same TaskInfo.
				lock(this)
				{
					retVal = m_iThreadID;
				}

				return retVal;
			}
			set
			{
				lock(this)
				{
					m_iThreadID = value;
				}
			}
		}
		#endregion 
	}//end TaskInfo

	public sealed partial class GatewayLibrary:IDisposable
	{
		private static ValteMex.Logging.Log _log = new ValteMex.Logging.Log();

		/// <summary>
		/// Built at type initialization, but Instance refuses to return it until Initialize has
		/// run.
		/// </summary>
		private static GatewayLibrary m_instance = new GatewayLibrary ( );
		private unsafe Logger * m_pLogger;	

		#region ShutdownListeningSocket

		public void ShutdownListeningSocket (  )
		{
			// A ManualResetEvent stays set after Set, so every thread waiting on it is released,
			// now or later, until it is reset.
			m_pShutdown.Set();
		}
		#endregion 

		private static TelneLor.MobileGateway.Common.IExecutive m_ExecutiveServices;
		
		#region Initialize
		/// <summary>
		/// Only stores the reference. A second call replaces it, and passing null keeps Instance
		/// throwing.
		/// </summary>
		public static void Initialize ( TelneLor.MobileGateway.Common.IExecutive executiveServices )
		{
			m_ExecutiveServices = executiveServices;
		}
		#endregion 

		#region Instance
		public static GatewayLibrary Instance
		{
			get
			{
				// For example, reading Instance before any Initialize call throws
				// InvalidOperationException.
				if ( m_ExecutiveServices == null )
				{
					throw new InvalidOperationException("GatewayLibrary::Initialize() must be called before calling the Instance property.");
				}

				return m_instance;
			}
		}
		#endregion 

		#region OnFatalError
		private EventHandler<ErrorInfo> OnFatalError_event;
		public event EventHandler<ErrorInfo> OnFatalError
		{
			// Synchronized locks on this, so concurrent add and remove calls cannot lose a
			// handler. Combine returns a new delegate, and the field is replaced rather than
			// changed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnFatalError_event = (EventHandler<ErrorInfo>)Delegate.Combine(OnFatalError_event, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnFatalError_event = (EventHandler<ErrorInfo>)Delegate.Remove(OnFatalError_event, value);
			}
		}
		[SpecialName]
		protected void raise_OnFatalError(object sender, ErrorInfo e)
		{
			// Copying to a local means a concurrent removal that nulls the field between the check
			// and the call cannot cause a NullReferenceException. Handlers run on the raising
			// thread.
			EventHandler<ErrorInfo> eh = OnFatalError_event;
			if ( eh != null )
			{
				eh(sender, e);
			}
		}
		#endregion 

		#region OnClientSocketConnected
		private EventHandler<ManagedSocketWrapper> OnClientSocketConnected_event;
		public event EventHandler<ManagedSocketWrapper> OnClientSocketConnected
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnClientSocketConnected_event = (EventHandler<ManagedSocketWrapper>)Delegate.Combine(OnClientSocketConnected_event, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnClientSocketConnected_event = (EventHandler<ManagedSocketWrapper>)Delegate.Remove(OnClientSocketConnected_event, value);
			}
		}
		[SpecialName]
		protected void raise_OnClientSocketConnected(object sender, ManagedSocketWrapper e)
		{
			// Same local-copy pattern as raise_OnFatalError.
			EventHandler<ManagedSocketWrapper> eh = OnClientSocketConnected_event;
			if ( eh != null )
			{
				eh(sender, e);
			}
		}
		#endregion 

		#region OnClientSocketDisconnected
		private EventHandler<TelneLor.MobileGateway.Common.SessionInfo> OnClientSocketDisconnected_event;
		public event EventHandler<TelneLor.MobileGateway.Common.SessionInfo> OnClientSocketDisconnected
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnClientSocketDisconnected_event = (EventHandler<TelneLor.MobileGateway.Common.SessionInfo>)Delegate.Combine(OnClientSocketDisconnected_event, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnClientSocketDisconnected_event = (EventHandler<TelneLor.MobileGateway.Common.SessionInfo>)Delegate.Remove(OnClientSocketDisconnected_event, value);
			}
		}
		[SpecialName]
		protected void raise_OnClientSocketDisconnected(object sender, TelneLor.MobileGateway.Common.SessionInfo e)
		{
			// Same local-copy pattern, carrying the session of the disconnected client.
			EventHandler<TelneLor.MobileGateway.Common.SessionInfo> eh = OnClientSocketDisconnected_event;
			if ( eh != null )
			{
				eh(sender, e);
			}
		}
		#endregion 

		unsafe private CkSocket * m_pListeningSocket;	
		/// <summary>
		/// Static, so it is shared through the single instance rather than owned per object.
		/// </summary>
		static Thread m_listeningSocketThread;
		static ManualResetEvent m_pShutdown = new ManualResetEvent(false);

		//----------------------------- destructor : Dispose -----
		//
		protected void Dispose ( bool disposing )
		{
			// Only the disposing path calls Destroy, so Dispose(false) does nothing.
			if (disposing)
			{
				Destroy();
			}
		}
		//----------------------------- destructor : IDisposable -----
		public void Dispose ( )
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public sealed class AgentToClientProtocolEngineWrapper
		:IDisposable
	{   
		unsafe private AgentToClientProtocolEngine * m_pAgentToClientProtocolEngine;

		#region Constructor: AgentToClientProtocolEngineWrapper

		unsafe public AgentToClientProtocolEngineWrapper ( AgentToClientProtocolEngine * pAgentEngine )
		{
			// Stored as given, with no null check.
			m_pAgentToClientProtocolEngine = pAgentEngine;
		}
		#endregion 

		#region ~AgentToClientProtocolEngineWrapper 

		private void Destroy ( )
		{
			Cleanup();
		}
		#endregion 

		#region Dispose ( destructor )      

		unsafe private void Cleanup()
		{
			// Only clears the field and frees nothing, so GetInstance returns null afterwards.
			m_pAgentToClientProtocolEngine = null;
		}
		#endregion 

		#region GetInstance

		unsafe public AgentToClientProtocolEngine * GetInstance ( )
		{
			return m_pAgentToClientProtocolEngine;
		}
		#endregion 

		/// <summary>
		/// Both branches reach Cleanup, so either path nulls the pointer.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (disposing)
				Destroy();
			else
			{
				Cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	} //end: AgentToClientProtocolEngineWrapper 
} // end: TalveLio
