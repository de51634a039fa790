/*
 * Runs a log server and a client in one process: the client sends one LogMessage per message
 * argument, and the server's Answer handler decides from the message key whether to reply. An
 * empty reply means refused; any other reply is decoded back into a LogMessage and printed. The
 * listener is started before the client connects, and the program pauses briefly between the two
 * steps.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Elneto.Telemetry;
using Quabetro.Elneto.MessageLogServer.CommonLibrary;

namespace MessageLogExample
{
    /// <summary>
    /// Sends log messages to a log server socket that accepts the keys under "Tool".
    /// Usage: MessageLogExample key message...
    /// </summary>
    public static class Program
    {
        private static readonly MLSKeyNode Filter = new MLSKeyNode("Tool");

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: MessageLogExample <key> <message>...");
                return 1;
            }

            MLSServerSocket server = new MLSServerSocket(GlobalConstants.SIZEPACKETSIZE, GlobalConstants.SIZECOMMAND);
            // Passes each buffer through unchanged, since the handler returns the value it is
            // given and ignores the send time and index.
            server.SplitBuffer += (value, sendTimes, sendIndex) => value;
            server.HandleResponseTimes += Answer;
            server.StartListener();
            // Gives the listener half a second to start before the client connects to the internal
            // port.
            Thread.Sleep(500);

            MLSClientSocket client = new MLSClientSocket(GlobalConstants.SIZEPACKETSIZE, GlobalConstants.SIZECOMMAND);
            client.StartSender("localhost", GlobalConstants.INTERNALPORT);
            for (int i = 1; i < args.Length; i++)
            {
                // args[0] is the key for every message, so the loop starts at 1. MessageCode
                // follows the argument position, so the third argument (i = 3) gets code 1003.
                LogMessage message = new LogMessage
                {
                    AppName = "MessageLogExample",
                    ComputerName = Environment.MachineName,
                    Key = args[0],
                    MessageCode = 1000 + i,
                    GenerateTime = ObjectUtility.DateTimeToELSTime(DateTime.Now),
                    MessageType = MLSMessageTypes.Information,
                    Message = args[i]
                };
                byte[] answer = client.InvokeSyncRequest(new SendPacket { Data = MessageConverter.GetBytes(message) });
                // An empty answer is the refusal signal produced by Answer when the key fails the
                // filter.
                if (answer == null || answer.Length == 0)
                {
                    Console.WriteLine("Refused: [{0}] {1}", message.Key, message.Message);
                    continue;
                }

                int index = 0;
                LogMessage accepted = MessageConverter.GetMGCLogMessage(answer, ref index);
                Console.WriteLine("Accepted: [{0}] {1} ({2}, code {3})", accepted.Key, accepted.Message, accepted.MessageType, accepted.MessageCode);
            }

            server.ShutDownListener();
            return 0;
        }

        /// <summary>
        /// Answers a request with the log message it holds, compressed, when the filter accepts its key.
        /// </summary>
        private static byte[] Answer(byte[] request, ref bool compressed)
        {
            int index = 0;
            LogMessage message = MessageConverter.GetMGCLogMessage(request, ref index);
            if (!MLSKeysOperation<LogMessage>.IsMatch(Filter, message.Key))
            {
                // Zero bytes tells the client its message was refused.
                return new byte[0];
            }

            using (MemoryStream result = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so that all compressed data,
                // including the gzip trailer, is flushed into result.
                using (GZipStream zip = new GZipStream(result, CompressionMode.Compress))
                {
                    byte[] data = MessageConverter.GetBytes(message);
                    zip.Write(data, 0, data.Length);
                }
                compressed = true;
                return result.ToArray();
            }
        }
    }
}
