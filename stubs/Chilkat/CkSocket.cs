// Stand-in for Chilkat's CkSocket (not served): the members the protocol library calls, over
// System.Net.Sockets. The native class is handled through pointers, so this is an unmanaged
// struct holding a handle to the managed socket.
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

public unsafe struct CkSocket
{
	private IntPtr m_handle;

	public static CkSocket* New()
	{
		var socket = (CkSocket*)Marshal.AllocHGlobal(sizeof(CkSocket));
		socket->m_handle = IntPtr.Zero;
		return socket;
	}

	public static void Delete(CkSocket* socket)
	{
		if (socket == null)
			return;
		socket->Close(0);
		if (socket->m_handle != IntPtr.Zero)
			GCHandle.FromIntPtr(socket->m_handle).Free();
		Marshal.FreeHGlobal((IntPtr)socket);
	}

	private Socket Managed
	{
		get { return m_handle == IntPtr.Zero ? null : (Socket)GCHandle.FromIntPtr(m_handle).Target; }
	}

	private void Attach(Socket socket)
	{
		m_handle = GCHandle.ToIntPtr(GCHandle.Alloc(socket));
	}

	public bool BindAndListen(int port, int backLog)
	{
		var listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		try
		{
			listener.Bind(new IPEndPoint(IPAddress.Any, port));
			listener.Listen(backLog);
		}
		catch (SocketException)
		{
			listener.Close();
			return false;
		}
		Attach(listener);
		return true;
	}

	/// <summary>
	/// The next client, or null when none arrived within maxWaitMs or the socket is closed.
	/// </summary>
	public CkSocket* AcceptNextConnection(int maxWaitMs)
	{
		Socket listener = Managed;
		if (listener == null || !listener.Poll(maxWaitMs * 1000, SelectMode.SelectRead))
			return null;
		CkSocket* accepted = New();
		accepted->Attach(listener.Accept());
		return accepted;
	}

	public bool Connect(string hostname, int port, bool ssl, int maxWaitMs)
	{
		var client = new TcpClient();
		try
		{
			if (!client.ConnectAsync(hostname, port).Wait(maxWaitMs))
			{
				client.Close();
				return false;
			}
		}
		catch (Exception)
		{
			client.Close();
			return false;
		}
		Attach(client.Client);
		return true;
	}

	public bool get_IsConnected()
	{
		Socket socket = Managed;
		try
		{
			return socket != null && socket.Connected && !(socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0);
		}
		catch (ObjectDisposedException)
		{
			return false;
		}
	}

	public string RemoteIpAddress
	{
		get
		{
			var endPoint = Managed == null ? null : Managed.RemoteEndPoint as IPEndPoint;
			return endPoint == null ? string.Empty : endPoint.Address.ToString();
		}
	}

	public bool SendBytes(byte* data, int numBytes)
	{
		var buffer = new byte[numBytes];
		Marshal.Copy((IntPtr)data, buffer, 0, numBytes);
		try
		{
			Socket socket = Managed;
			return socket != null && socket.Send(buffer) == numBytes;
		}
		catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
		{
			return false;
		}
	}

	/// <summary>
	/// Bytes read into the buffer; 0 when nothing came within maxWaitMs; -1 when the peer closed
	/// or the socket failed.
	/// </summary>
	public int ReceiveBytes(byte* buffer, int size, int maxWaitMs)
	{
		Socket socket = Managed;
		if (socket == null)
			return -1;
		try
		{
			if (!socket.Poll(maxWaitMs * 1000, SelectMode.SelectRead))
				return 0;
			var data = new byte[size];
			int read = socket.Receive(data);
			if (read == 0)
				return -1;
			Marshal.Copy(data, 0, (IntPtr)buffer, read);
			return read;
		}
		catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
		{
			return -1;
		}
	}

	/// <summary>
	/// Reads exactly numBytes; false when the peer closed first or nothing came for maxWaitMs.
	/// </summary>
	public bool ReceiveBytesN(byte* buffer, int numBytes, int maxWaitMs)
	{
		int total = 0;
		while (total < numBytes)
		{
			int read = ReceiveBytes(buffer + total, numBytes - total, maxWaitMs);
			if (read <= 0)
				return false;
			total += read;
		}
		return true;
	}

	/// <summary>
	/// Closes the connection; another thread blocked on this socket then sees it closed. The
	/// handle itself is freed by Delete.
	/// </summary>
	public bool Close(int maxWaitMs)
	{
		Socket socket = Managed;
		if (socket == null)
			return true;
		try
		{
			if (socket.Connected)
				socket.Shutdown(SocketShutdown.Both);
		}
		catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
		{
		}
		socket.Close(maxWaitMs / 1000);
		return true;
	}
}
