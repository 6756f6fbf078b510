// Stand-in for the viewer's API server. The viewer is a host program that is not part of this
// repository; this plain server lets the API clients (002's static ApiConsumer and 005's
// Api.ApiConsumer) run against this machine. It listens on 127.0.0.1 at the port it is given,
// reads the protocol identifier at the start of each connection, then length-prefixed UTF-8 JSON
// commands (four-byte big-endian length, then the body), prints each, and answers each with a
// ResultObject framed the same way that carries the command's RequestId.
// Run: mono ViewerApiServer.exe [port]   (port 40123 when none is given; Enter stops it)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniversalPlantViewerApi;
using UniversalPlantViewerApi.Model;

namespace ViewerApiServer
{
    public class ViewerApiServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly TextWriter _output;

        /// <param name="port">The port to listen on; 0 takes a free one (see <see cref="Port"/>).</param>
        /// <param name="output">Where each received command is printed.</param>
        public ViewerApiServer(int port, TextWriter output)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _output = output;
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public static void Main(string[] args)
        {
            using (var server = new ViewerApiServer(args.Length > 0 ? int.Parse(args[0]) : 40123, Console.Out))
            {
                server.Start();
                Console.WriteLine($"Listening on 127.0.0.1:{server.Port}; Enter stops.");
                Console.ReadLine();
            }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(AcceptClients) { IsBackground = true }.Start();
        }

        public void Dispose() => _listener.Stop();

        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    byte[] identifier = ReadExactly(stream, Constants.ProtocolIdentifier.Length);
                    if (identifier == null || !identifier.SequenceEqual(Constants.ProtocolIdentifier))
                    {
                        _output.WriteLine("Connection without the protocol identifier closed");
                        return;
                    }

                    byte[] header;
                    while ((header = ReadExactly(stream, 4)) != null)
                    {
                        string command = Encoding.UTF8.GetString(ReadExactly(stream, IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 0))));
                        _output.WriteLine(command);

                        var result = new ResultObject { RequestId = JObject.Parse(command).Value<long>("RequestId") };
                        byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
                        byte[] length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(body.Length));
                        stream.Write(length, 0, length.Length);
                        stream.Write(body, 0, body.Length);
                    }
                }
                catch (IOException)
                {
                    // The client went away, as 002's ApiConsumer does right after sending.
                }
            }
        }

        /// <summary>
        /// Reads exactly count bytes; null when the connection ends first.
        /// </summary>
        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, got; read < count; read += got)
            {
                got = stream.Read(buffer, read, count - read);
                if (got == 0)
                {
                    return null;
                }
            }
            return buffer;
        }
    }
}
