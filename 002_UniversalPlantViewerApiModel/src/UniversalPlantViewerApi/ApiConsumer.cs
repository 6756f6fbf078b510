using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UniversalPlantViewerApi.Model;

namespace UniversalPlantViewerApi
{
    public static class ApiConsumer
    {
        private const string _localhostIp = "127.0.0.1";

        public static void SendCommand(ApiCommand command, int port = 40123)
        { Send(command.Serialize(), port); }

        private static void Send(string message, int port)
        {
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Parse(_localhostIp), port);
                var bytesToSend = Encoding.UTF8.GetBytes(message);
                var stream = client.GetStream();
                // HostToNetworkOrder puts the length into big-endian order before GetBytes runs.
                // The length counts UTF-8 bytes, not characters, so a 300-byte body goes out as 00
                // 00 01 2C.
                var length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(bytesToSend.Length));
                stream.Write(Constants.ProtocolIdentifier, 0, Constants.ProtocolIdentifier.Length);
                stream.Write(length, 0, length.Length);
                stream.Write(bytesToSend, 0, bytesToSend.Length);
            }
        }
    }
}
