/*
 * Checks the viewer API client side. It covers ApiCommand JSON serialization, the static consumer
 * sending a command to a ViewerApiServer, and the shared ApiConsumer's reply matching,
 * reconnection and timeout. Servers listen on port 0 so the system picks a free port. A raw
 * TcpListener stands in for the viewer when the test must drop the link or stay silent.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using UniversalPlantViewerApi.Model;
using UniversalPlantViewerApi.Model.Parameter;
using Xunit;
using ApiConsumer = UniversalPlantViewerShared.Api.ApiConsumer;

namespace Shared.Tests
{
    public class ApiTests
    {
        [Fact]
        public void M1_CommandWithParametersSerializesToJson()
        {
            // Target is left unset, so the JSON check below shows its default of ThreeD;
            // AdditionalParameters fills only DrawLine.
            var command = new ApiCommand
            {
                RequestId = 3, Model = "plant.upv", Command = "DrawLine", CommandParameters = new[] { "now" },
                AdditionalParameters = new ParameterBase
                {
                    DrawLine = new DrawLineParameter { DrawingId = "d1", Vertices = new[] { new Vector3 { X = 1, Y = 2.5, Z = 3 } }, Color = new Color(255, 0, 0, 128) }
                }
            };

            JObject json = JObject.Parse(command.Serialize());

            Assert.Equal(3, (int)json["RequestId"]);
            Assert.Equal((int)ApiTarget.ThreeD, (int)json["Target"]);
            Assert.Equal("plant.upv", (string)json["Model"]);
            Assert.Equal("now", (string)json["CommandParameters"][0]);
            Assert.Equal(2.5, (double)json["AdditionalParameters"]["DrawLine"]["Vertices"][0]["Y"]);
            // The fourth Color argument is serialized as Alpha.
            Assert.Equal(128, (int)json["AdditionalParameters"]["DrawLine"]["Color"]["Alpha"]);
            // Parameter members that are left unset still appear in the JSON, as null.
            Assert.Equal(JTokenType.Null, json["AdditionalParameters"]["PlaceText"].Type);
        }

        [Fact]
        public void M2_StaticConsumerSendsOneFramedCommand()
        {
            var printed = new StringWriter();
            // The server writes received commands to output. Reading printed while holding the
            // wrapper's lock keeps the read from overlapping a write made through the wrapper.
            var output = TextWriter.Synchronized(printed);
            using (var server = new ViewerApiServer.ViewerApiServer(0, output))
            {
                server.Start();
                UniversalPlantViewerApi.ApiConsumer.SendCommand(new ApiCommand { RequestId = 11, Command = "Ping" }, server.Port);

                bool received = false;
                // Polls every 50 ms, for about 5 seconds at most.
                for (int i = 0; i < 100 && !received; i++)
                {
                    Thread.Sleep(50);
                    lock (output) received = printed.ToString().Contains("\"Command\":\"Ping\"");
                }
                Assert.True(received);
            }
        }

        [Fact]
        public void S1_ReplyIsMatchedByRequestIdAndRaisesResponseReceived()
        {
            using (var server = new ViewerApiServer.ViewerApiServer(0, TextWriter.Null))
            {
                server.Start();
                var consumer = new ApiConsumer();
                var raised = new BlockingCollection<ResultObject>();
                var results = new BlockingCollection<ResultObject>();
                // ResponseReceived fires for every reply, while the GetResult callback is meant
                // only for its own request.
                consumer.ResponseReceived += (sender, e) => raised.Add(e.Result);
                Assert.True(consumer.TryOpenConnection(server.Port));

                // The reply to 42 must arrive within the 5000 ms timeout and carry ErrorCode 0.
                consumer.GetResult(new ApiCommand { RequestId = 42, Command = "GetModelInfo" }, 5000, results.Add);
                consumer.SendCommand(new ApiCommand { RequestId = 43, Command = "Ping" });

                Assert.True(results.TryTake(out ResultObject result, 5000));
                Assert.Equal(42, result.RequestId);
                Assert.Equal(0, result.ErrorCode);
                Assert.True(raised.TryTake(out ResultObject first, 5000));
                Assert.True(raised.TryTake(out ResultObject second, 5000));
                Assert.Equal(new long[] { 42, 43 }, new[] { first.RequestId, second.RequestId });
                // No second result within 300 ms shows that the reply to 43 never reached the
                // callback registered for 42.
                Assert.False(results.TryTake(out _, 300));
                consumer.CloseConnection();
            }
        }

        [Fact]
        public void S1_DroppedLinkIsReopenedWithTheProtocolIdentifier()
        {
            var viewer = new TcpListener(IPAddress.Loopback, 0);
            viewer.Start();
            try
            {
                var consumer = new ApiConsumer();
                consumer.OpenConnection(((IPEndPoint)viewer.LocalEndpoint).Port);
                // Accepting and at once closing drops the consumer's first connection.
                viewer.AcceptTcpClient().Close();

                // Poll takes microseconds, so this waits up to 5 seconds for the consumer to
                // connect again.
                Assert.True(viewer.Server.Poll(5000000, SelectMode.SelectRead));
                using (TcpClient second = viewer.AcceptTcpClient())
                {
                    var identifier = new byte[8];
                    second.ReceiveTimeout = 5000;
                    // The first 8 bytes on the reopened link must be the protocol identifier.
                    Assert.Equal(8, second.GetStream().Read(identifier, 0, 8));
                    Assert.Equal(UniversalPlantViewerApi.Constants.ProtocolIdentifier, identifier);

                    // A reply that cannot be read, with more data still waiting, drops and reopens the link too.
                    var unreadable = new byte[20000];
                    unreadable[3] = 3;
                    second.GetStream().Write(unreadable, 0, unreadable.Length);
                    Assert.True(viewer.Server.Poll(5000000, SelectMode.SelectRead));
                    viewer.AcceptTcpClient().Close();
                }
                consumer.CloseConnection();
            }
            finally
            {
                viewer.Stop();
            }
        }

        [Fact]
        public void S1_UnansweredCommandTimesOutWith408()
        {
            // This listener accepts connections into its backlog but never reads or answers.
            var silentViewer = new TcpListener(IPAddress.Loopback, 0);
            silentViewer.Start();
            try
            {
                var consumer = new ApiConsumer();
                consumer.OpenConnection(((IPEndPoint)silentViewer.LocalEndpoint).Port);
                var results = new BlockingCollection<ResultObject>();

                // After the 200 ms timeout the callback still runs, with ErrorCode 408, the HTTP
                // status for a request timeout.
                consumer.GetResult(new ApiCommand { RequestId = 5 }, 200, results.Add);

                Assert.True(results.TryTake(out ResultObject result, 5000));
                Assert.Equal(408, result.ErrorCode);
                consumer.CloseConnection();
            }
            finally
            {
                silentViewer.Stop();
            }
        }
    }
}
