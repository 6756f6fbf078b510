/*
 * Talks to a server on the local machine over TCP. Each command is sent as UTF-8 JSON behind a
 * 4-byte big-endian length prefix, right after a protocol identifier is written on connect.
 * Incoming bytes are read asynchronously and gathered until whole frames exist. Each frame is then
 * deserialized into a ResultObject, passed to any callback that GetResult registered for its
 * request id, and raised as ResponseReceived. Read errors or a peer close trigger a reconnect to
 * the stored port.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using UniversalPlantViewerApi;
using UniversalPlantViewerApi.Model;

namespace UniversalPlantViewerShared.Api
{
    public class ApiConsumer
    {
        private const string _localhostIp = "127.0.0.1";

        public event EventHandler<ResponseReceivedEventArgs> ResponseReceived;

        /// <summary>
        /// This is false when no client exists, and otherwise the socket's last reported state.
        /// </summary>
        public bool LastKnownConnectionState => _tcpClient?.Connected ?? false;

        public int Port => _port;

        /// <summary>
        /// Stores tcp messages until a complete message is reached.
        /// </summary>
        private readonly List<byte> _tcpMessageBuffer = new List<byte>();

        /// <summary>
        /// Used to copy message data from a tcp packet into the <see cref="_tcpMessageBuffer"/>.
        /// </summary>
        private readonly byte[] _tcpReadBuffer = new byte[128 * 128];
        private TcpClient _tcpClient;
        private int _port;

        /// <summary>
        /// This maps request ids to pending callbacks. It is locked on every access because both
        /// the read callback and the timeout timer's thread change it.
        /// </summary>
        private readonly Dictionary<long, Action<ResultObject>> _results = new Dictionary<long, Action<ResultObject>>();

        public void SendCommand(ApiCommand command)
        {
            if (command == null)
            {
                return;
            }

            // This blocks the caller, polling every 100 ms, until a connected client exists, and
            // with no connection it waits indefinitely.
            while (_tcpClient == null || !_tcpClient.Connected)
            {
                Thread.Sleep(100);
            }

            byte[] data = Encoding.UTF8.GetBytes(command.Serialize());

            NetworkStream stream = _tcpClient.GetStream();

            // The frame header is the payload byte count in network order, so 300 bytes gives 00
            // 00 01 2C.
            byte[] length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length));

            stream.Write(length, 0, length.Length);

            stream.Write(data, 0, data.Length);
        }

        protected virtual void OnResponseReceived(ResponseReceivedEventArgs e) => ResponseReceived?.Invoke(this, e);

        /// <summary>
        /// Called when a chunk of tcp data is read from a peer
        /// </summary>
        /// <param name="result">The async result</param>
        private void OnTcpReadData(IAsyncResult result)
        {
            try
            {
                NetworkStream stream = (NetworkStream)result.AsyncState;

                int readBytes = stream.EndRead(result);

                if (readBytes == 0)
                {
                    //connection closed
                    ResetConnection();
                    return;
                }

                // Only the bytes actually read are appended, because the rest of the fixed read
                // buffer holds stale data from earlier reads.
                _tcpMessageBuffer.AddRange(_tcpReadBuffer.Take(readBytes));

                bool moreMessages;
                // One read can hold several frames or part of one, so this drains every complete
                // frame and leaves any partial frame buffered for the next read.
                do
                {
                    moreMessages = false;
                    if (_tcpMessageBuffer.Count >= 4)
                    {
                        // The total frame length includes the 4-byte header. A header of 00 00 00
                        // 0A gives 10 + 4 = 14, so parsing waits until 14 bytes are buffered.
                        int messageLength = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(_tcpMessageBuffer.Take(4).ToArray(), 0)) + 4;
                        if (_tcpMessageBuffer.Count >= messageLength)
                        {
                            var content = _tcpMessageBuffer.Skip(4).Take(messageLength - 4).ToArray();

                            string serializedMessage = Encoding.UTF8.GetString(content, 0, content.Length);
                            // The consumed frame is removed so the next header starts at index 0.
                            _tcpMessageBuffer.RemoveRange(0, messageLength);
                            moreMessages = true;

                            ResultObject resultObject = DeserializeResultObject(serializedMessage);
                            long requestId = resultObject.RequestId;
                            lock (_results)
                            {
                                // A matching callback runs once and is removed. Ids with no entry,
                                // such as ones that already timed out, only raise the event.
                                if (_results.ContainsKey(requestId))
                                {
                                    _results[requestId](resultObject);
                                    _results.Remove(requestId);
                                }
                            }

                            OnResponseReceived(new ResponseReceivedEventArgs() { Result = resultObject });
                        }
                    }
                } while (moreMessages);

                // This re-arms the read, since each completed read schedules the next one.
                stream.BeginRead(_tcpReadBuffer, 0, _tcpReadBuffer.Length, OnTcpReadData, stream);
            }
            catch (ObjectDisposedException)
            {
               // We're closing the connection ourselves, don't do anything
            }
            catch (Exception)
            {
                ResetConnection();
            }
        }

        private void ResetConnection()
        {
            // No read is outstanding here, so pending data would never be consumed; close directly.
            _tcpClient?.Close();
            _tcpClient = null;
            // This reconnects to the port stored by the last open attempt.
            OpenConnection();
        }

        public void OpenConnection(int port)
        {
            _port = port;
            OpenConnection();
        }

        private void OpenConnection()
        {
            TryOpenConnection(_port);
        }

        /// <summary>
        /// This returns false if connecting or the handshake fails. _tcpClient is assigned only
        /// after the handshake write and the first BeginRead succeed, so on failure it keeps its
        /// previous value.
        /// </summary>
        public bool TryOpenConnection(int tcpPort)
        {
            _port = tcpPort;
            TcpClient client = new TcpClient();
            IPAddress ip = IPAddress.Parse(_localhostIp);

            try
            {
                client.Connect(ip, tcpPort);

                NetworkStream networkStream = client.GetStream();
                // Leftover partial frames from an earlier connection are dropped so they cannot
                // misalign the new stream's headers.
                _tcpMessageBuffer.Clear();

                // The protocol identifier goes out before any command on a new connection.
                networkStream.Write(Constants.ProtocolIdentifier, 0, Constants.ProtocolIdentifier.Length);
                networkStream.BeginRead(_tcpReadBuffer, 0, _tcpReadBuffer.Length, OnTcpReadData, networkStream);

                _tcpClient = client;
                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }

        public void CloseConnection()
        {
            try
            {
                // This waits in 50 ms steps while unread data remains and closes only once the
                // stream is empty. Any exception ends the wait silently.
                while (_tcpClient != null && _tcpClient.Connected)
                {
                    if (_tcpClient.GetStream().DataAvailable)
                    {
                        Thread.Sleep(50);
                    }
                    else
                    {
                        _tcpClient.Close();
                        _tcpClient = null;
                    }
                }
            }
            catch
            {
            }
        }

        private ResultObject DeserializeResultObject(string response)
        {
            return JsonConvert.DeserializeObject<ResultObject>(response);
        }

        /// <summary>
        ///Registers a callback function to be called once the <see cref="ResultObject"/> corresponding to the related API command has been returned.
        /// <para>
        /// If <paramref name="timeoutMillis"/> milliseconds have passed and no result has been obtained, a TimedOut result is given to the registered callback.
        /// </para>
        ///</summary>
        /// <param name="timeoutMillis">The number of milliseconds before the attempt times out</param>
        /// <param name="resultCallback">The function to be called with the result</param>
        public void GetResult(ApiCommand command, int timeoutMillis, Action<ResultObject> resultCallback)
        {
            // A one-shot timer (period Infinite) fires once after timeoutMillis. It delivers a 408
            // result and drops the pending entry.
            Timer timeout = new Timer(cb =>
            {
                resultCallback(new ResultObject { ErrorCode = 408, ErrorMessage = "Request timed out in UPV Launcher" });

                lock (_results)
                {
                    _results.Remove(command.RequestId);
                }
            }, null, timeoutMillis, Timeout.Infinite);
            lock (_results)
            {
                // The wrapper disposes the timer so that a real reply cancels the timeout.
                // Dictionary.Add throws if this request id is already pending.
                _results.Add(command.RequestId, o =>
                {
                    timeout.Dispose();
                    resultCallback(o);
                });
            }

            // The callback is registered before sending so that an immediate reply can find it.
            SendCommand(command);
        }
    }
}
