using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TalveLio
{
	/// <summary>
	/// Every message starts with this header, little-endian, followed by BodyLength bytes of body.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct MessageHeader
	{
		public ushort MessageId;
		public uint BodyLength;

		public const int MaxTextLength = 1024;

		/// <summary>
		/// Fills a header followed by a text body of at most MaxTextLength UTF-8 bytes.
		/// </summary>
		internal static unsafe void SetText(MessageHeader* header, ushort messageId, byte* body, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
			int length = Math.Min(bytes.Length, MaxTextLength);
			Marshal.Copy(bytes, 0, (IntPtr)body, length);
			header->MessageId = messageId;
			header->BodyLength = (uint)length;
		}

		public static string GetText(byte[] body)
		{
			return Encoding.UTF8.GetString(body);
		}
	}

	/// <summary>
	/// Messages between the mobile client and the gateway.
	/// </summary>
	public static unsafe class MrcMessages
	{
		public const ushort AUTH_INFO = 0x0101;
		public const ushort AUTH_INFO_FAILED = 0x0102;

		/// <summary>
		/// The gateway refused the login; the body is the reason as UTF-8 text.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct _AUTH_INFO_FAILED
		{
			public MessageHeader Header;
			public fixed byte Text[MessageHeader.MaxTextLength];
		}

		public static _AUTH_INFO_FAILED NewAuthInfoFailed(string text)
		{
			var message = new _AUTH_INFO_FAILED();
			MessageHeader.SetText(&message.Header, AUTH_INFO_FAILED, message.Text, text);
			return message;
		}

		/// <summary>
		/// AUTH_INFO: login name, password and target host as length-prefixed UTF-8, then the
		/// target port.
		/// </summary>
		public static byte[] EncodeAuthInfo(string loginName, string password, string targetHost, int targetPort)
		{
			var body = new MemoryStream();
			var writer = new BinaryWriter(body, Encoding.UTF8);
			writer.Write(loginName);
			writer.Write(password);
			writer.Write(targetHost);
			writer.Write(targetPort);
			var message = new MemoryStream();
			var header = new BinaryWriter(message);
			header.Write(AUTH_INFO);
			header.Write((uint)body.Length);
			header.Write(body.ToArray());
			return message.ToArray();
		}

		public static void DecodeAuthInfo(byte[] body, out string loginName, out string password, out string targetHost, out int targetPort)
		{
			var reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
			loginName = reader.ReadString();
			password = reader.ReadString();
			targetHost = reader.ReadString();
			targetPort = reader.ReadInt32();
		}
	}

	/// <summary>
	/// Messages the gateway sends about the session to the agent.
	/// </summary>
	public static unsafe class GatewayMessages
	{
		public const ushort MSG_GW_SESSION_FAILED = 0x0201;
		public const ushort MSG_GW_SESSION_END = 0x0202;

		/// <summary>
		/// The agent could not be reached; the body is the reason as UTF-8 text.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct _MSG_GW_SESSION_FAILED
		{
			public MessageHeader Header;
			public fixed byte Reason[MessageHeader.MaxTextLength];
		}

		/// <summary>
		/// An established session ended; no body.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct _MSG_GW_SESSION_END
		{
			public MessageHeader Header;
		}

		public static _MSG_GW_SESSION_FAILED NewSessionFailed(string reason)
		{
			var message = new _MSG_GW_SESSION_FAILED();
			MessageHeader.SetText(&message.Header, MSG_GW_SESSION_FAILED, message.Reason, reason);
			return message;
		}

		public static _MSG_GW_SESSION_END NewSessionEnd()
		{
			var message = new _MSG_GW_SESSION_END();
			message.Header.MessageId = MSG_GW_SESSION_END;
			return message;
		}
	}
}
