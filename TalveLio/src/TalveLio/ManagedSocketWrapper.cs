/*
 * Holds a native socket pointer and an aborter pointer, and lets managed code check the
 * connection, abort it, and send auth or gateway failure and session-end messages by passing those
 * raw pointers to ListenerInterop calls. Disposal ends in ReleaseNativeResources whether or not it
 * is explicit.
 */
using System;

namespace TalveLio
{
public partial class ManagedSocketWrapper:EventArgs, IDisposable
    {
        public unsafe CkSocket* Socket()
        {
            return m_pSocket;
        }

        public unsafe bool IsConnected => ListenerInterop.get_IsConnected(m_pSocket);


        public unsafe void CloseClientSocket()
        {
            // With no aborter set, the call returns without touching the socket.
            if(m_pSocketAborter!=null)
                ListenerInterop.AbortClientSocket(m_pSocketAborter);
        }

        private void Cleanup()
        {
            ReleaseNativeResources();
        }
        
        public void Dispose()
        {
            Dispose(true);
            // Once cleanup has run, the object is taken off the finalization queue.
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool bDisposing)
        {
            // Both branches release native resources; the disposing branch goes through Cleanup.
            if (bDisposing)
            {
                Cleanup();
            }
            else
            {
                ReleaseNativeResources();
            }
               

        }
        public unsafe bool HandleAuthInfoFailed(MrcMessages._AUTH_INFO_FAILED * message)
        {
            return ListenerInterop.SendFailureMessage(m_pSocket,message);  
        }
        public unsafe bool HandleSessionFailed(GatewayMessages._MSG_GW_SESSION_FAILED * message)
        {
            return ListenerInterop.SendMsgGwSessionFailed(m_pSocket, message);
        }
        public unsafe bool HandleSessionEnd(GatewayMessages._MSG_GW_SESSION_END * message)
        {
            return ListenerInterop.SendMsgGwSessionEnd(m_pSocket, message);
        }
        private unsafe CkSocket* m_pSocket;
        private unsafe CkSocketAborter* m_pSocketAborter;
    }
}
