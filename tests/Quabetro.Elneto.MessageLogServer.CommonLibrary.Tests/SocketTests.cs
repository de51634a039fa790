using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using Elneto.Telemetry;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    /// <summary>
    /// One log server socket on GlobalConstants.INTERNALPORT (set in App.config) for all the socket tests.
    /// Its handler answers "ECHO text" plainly and "ZIP text" compressed, with the text upper-cased.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// One listener is shared by every test in SocketTests, so each test has to leave it
        /// serving.
        /// </summary>
        public readonly MLSServerSocket Server = new MLSServerSocket(GlobalConstants.SIZEPACKETSIZE, GlobalConstants.SIZECOMMAND);

        /// <summary>
        /// Tests in one class run one at a time, so a test can compare this count before and after
        /// its own request.
        /// </summary>
        public int Requests;

        public ServerFixture()
        {
            // Returns the buffer unchanged, so every answer goes out unsplit.
            Server.SplitBuffer += (value, sendTimes, sendIndex) => value;
            Server.HandleResponseTimes += Answer;
            Server.StartListener();
            // Waits until the port is listening so the first test does not connect too early.
            TraceRecorder.WaitFor(() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(x => x.Port == GlobalConstants.INTERNALPORT));
        }

        private byte[] Answer(byte[] request, ref bool compressed)
        {
            Requests++;
            string text = Encoding.UTF8.GetString(request);
            // The text after the first space, upper-cased; with no space IndexOf gives -1 and the
            // whole text is used.
            byte[] answer = Encoding.UTF8.GetBytes(text.Substring(text.IndexOf(' ') + 1).ToUpperInvariant());
            if (!text.StartsWith("ZIP"))
            {
                return answer;
            }

            using (MemoryStream result = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(result, CompressionMode.Compress))
                {
                    zip.Write(answer, 0, answer.Length);
                }
                // Set only for gzipped answers, so the client knows to decompress.
                compressed = true;
                return result.ToArray();
            }
        }

        public void Dispose()
        {
            Server.ShutDownListener();
        }
    }

    public class SocketTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;

        public SocketTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        private static byte[] Send(int port, byte[] request)
        {
            return Send("localhost", port, request);
        }

        private static byte[] Send(string host, int port, byte[] request)
        {
            MLSClientSocket client = new MLSClientSocket(GlobalConstants.SIZEPACKETSIZE, GlobalConstants.SIZECOMMAND);
            client.StartSender(host, port);
            return client.InvokeSyncRequest(new SendPacket { Data = request });
        }

        private static string Send(string request)
        {
            return Encoding.UTF8.GetString(Send(GlobalConstants.INTERNALPORT, Encoding.UTF8.GetBytes(request)));
        }

        [Fact]
        public void ClientGetsTheServersAnswerPlainAndCompressed()
        {
            Assert.Equal("PUMP PRESSURE HIGH", Send("ECHO pump pressure high"));
            // The client decompresses, so the caller gets plain text of the full length.
            Assert.Equal(new string('X', 20000), Send("ZIP " + new string('x', 20000)));
        }

        [Fact]
        public void RequestPastMaxReceiveSizeIsRefused()
        {
            int requests = _fixture.Requests;

            // One byte past MaxPacketSize: the handler must never run, and the next request must
            // still be answered.
            byte[] answer = Send(GlobalConstants.INTERNALPORT, new byte[AppCommsConstants.MaxPacketSize + 1]);

            Assert.True(answer == null || answer.Length == 0);
            Assert.Equal(requests, _fixture.Requests);
            Assert.Equal("STILL SERVING", Send("ECHO still serving"));
        }

        [Fact]
        public void ClientThatResetsTheConnectionLeavesTheServerServing()
        {
            object unhandled = null;
            // A server thread failing on the reset would show up here instead of in the test.
            UnhandledExceptionEventHandler handler = (sender, e) => unhandled = e.ExceptionObject;
            AppDomain.CurrentDomain.UnhandledException += handler;
            try
            {
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Connect(IPAddress.Loopback, GlobalConstants.INTERNALPORT);
                    socket.Send(new byte[] { 5, 0 });
                    // Linger on with zero timeout makes closing send a reset instead of an orderly
                    // close.
                    socket.LingerState = new LingerOption(true, 0);
                }

                Assert.Equal("STILL SERVING", Send("ECHO still serving"));
            }
            finally
            {
                AppDomain.CurrentDomain.UnhandledException -= handler;
            }
            Assert.Null(unhandled);
        }

        [Fact]
        public void RequestCutShortIsNotAnswered()
        {
            int requests = _fixture.Requests;
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                socket.Connect(IPAddress.Loopback, GlobalConstants.INTERNALPORT);
                // Announces a 10-byte request but sends only 4 bytes before closing the sending
                // side.
                socket.Send(BitConverter.GetBytes(10));
                socket.Send(Encoding.UTF8.GetBytes("ECHO"));
                socket.Shutdown(SocketShutdown.Send);

                // Receive returns 0 only when the server closes the connection without sending an
                // answer.
                Assert.Equal(0, socket.Receive(new byte[16]));
            }
            Assert.Equal(requests, _fixture.Requests);
        }

        [Fact]
        public void NoServerGivesNullAndALoggedError()
        {
            // Port 0 lets the system pick a free port; stopping the probe leaves nothing listening
            // there, so the connection is refused.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int freePort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Assert.Null(Send(freePort, Encoding.UTF8.GetBytes("ECHO anybody")));
            Assert.True(TraceRecorder.Has("Error: [Client Socket] Error occurs when try to handle sync socket:\n Connection refused"));

            // Names under .invalid are reserved and never resolve, so this fails on resolution
            // instead of connecting.
            Assert.Null(Send("no-such-host.invalid", freePort, Encoding.UTF8.GetBytes("ECHO anybody")));
            Assert.True(TraceRecorder.Has("Error: [Client Socket] Error occurs when try to resolve no-such-host.invalid:\n"));
        }
    }
}
