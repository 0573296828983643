// Stand-in for the mobile client app, another program: logs in to the gateway with AUTH_INFO,
// sends each line typed to the agent and prints what comes back, until the gateway closes.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TalveLio;

namespace TelneLor.MobileClient
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 6)
            {
                Console.Error.WriteLine("Usage: TelneLor.MobileClient.exe <gateway host> <gateway port> <login> <password> <target host> <target port>");
                return 1;
            }
            using (var client = new TcpClient(args[0], int.Parse(args[1])))
            {
                NetworkStream stream = client.GetStream();
                byte[] authInfo = MrcMessages.EncodeAuthInfo(args[2], args[3], args[4], int.Parse(args[5]));
                stream.Write(authInfo, 0, authInfo.Length);
                new Thread(() => SendTypedLines(stream)) { IsBackground = true }.Start();
                return Receive(stream);
            }
        }

        private static void SendTypedLines(Stream stream)
        {
            try
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// A refusal comes as one message; otherwise the agent's bytes come unchanged, and
        /// _MSG_GW_SESSION_END last, so the last header's worth of bytes is held back until more come.
        /// </summary>
        private static int Receive(Stream stream)
        {
            var received = new MemoryStream();
            var buffer = new byte[8192];
            int headerSize = 6;
            long printed = 0;
            int read;
            while ((read = Read(stream, buffer)) > 0)
            {
                received.Write(buffer, 0, read);
                byte[] all = received.ToArray();
                if (printed == 0 && all.Length >= headerSize)
                {
                    ushort id = BitConverter.ToUInt16(all, 0);
                    int length = BitConverter.ToInt32(all, 2);
                    if (id == MrcMessages.AUTH_INFO_FAILED || id == GatewayMessages.MSG_GW_SESSION_FAILED)
                    {
                        if (all.Length < headerSize + length)
                            continue;
                        Console.WriteLine("Gateway: " + MessageHeader.GetText(all.Skip(headerSize).Take(length).ToArray()));
                        return 2;
                    }
                }
                long printable = all.Length - headerSize;
                if (printable > printed)
                {
                    Console.Write(Encoding.UTF8.GetString(all, (int)printed, (int)(printable - printed)));
                    printed = printable;
                }
            }
            byte[] rest = received.ToArray().Skip((int)printed).ToArray();
            if (rest.Length == headerSize && BitConverter.ToUInt16(rest, 0) == GatewayMessages.MSG_GW_SESSION_END)
            {
                Console.WriteLine();
                Console.WriteLine("Gateway: session ended.");
                return 0;
            }
            Console.Write(Encoding.UTF8.GetString(rest));
            Console.WriteLine();
            Console.WriteLine("Gateway closed the connection.");
            return 0;
        }

        private static int Read(Stream stream, byte[] buffer)
        {
            try
            {
                return stream.Read(buffer, 0, buffer.Length);
            }
            catch (IOException)
            {
                return 0;
            }
        }
    }
}
