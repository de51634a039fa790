/*
 * Runs a TCP server on GlobalConstants.INTERNALPORT from a background thread and serves each
 * accepted connection on its own thread with exactly one request and reply. A request is a 4-byte
 * length prefix followed by that many payload bytes. The payload goes to HandleResponseTimes, and
 * the reply is one compressed-flag byte followed by the returned bytes, after which the socket is
 * shut down. Both HandleResponseTimes and SplitBuffer must have subscribers, or the connection
 * closes with no reply.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Elneto.Telemetry;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public sealed class MLSServerSocket : ServerSocket
    {
        #region ResponseTimesHandler
        private static double TIMEOUT_MS = 1000;

        /// <summary>
        /// The handler gets the request payload and returns the reply bytes; setting compressed to
        /// true makes the leading flag byte 1, otherwise 0.
        /// </summary>
        public delegate byte[] ResponseTimesHandler(byte[] dataBuffer, ref bool compressed);
        public event ResponseTimesHandler HandleResponseTimes;
        #endregion

        #region SplitBufferHandler
        public delegate byte[] SplitBufferHandler(byte[] value, int sendTimes, int sendIndex);
        public event SplitBufferHandler SplitBuffer;
        #endregion
        private Socket _listener;
        private bool _stopListener;

        #region Constructor
        private Thread _innerThread;
        /// <summary>
        /// sizeCommand goes into the static AppCommsConstants.SizeCommand, so it is shared by the
        /// whole process and the last instance constructed sets it.
        /// </summary>
        public MLSServerSocket(int sizePacketSize, int sizeCommand)
        {
            AppCommsConstants.SizeCommand = sizeCommand;
        }
        #endregion

        public void StartListener()
        {
            InitListener();
        }

        /// <summary>
        /// Closing the listening socket makes the blocked Accept throw, which ends the accept loop
        /// through its catch; connection threads already running are not stopped.
        /// </summary>
        public void ShutDownListener()
        {
            _stopListener = true;

            if (_listener != null)
            {
                _listener.Close();
            }

            if (_innerThread != null)
            {
                _innerThread.Abort();
            }
        }

        protected override int MaxReceiveSize()
        {
            return base.MaxReceiveSize();
        }

        protected override int GetSizeBuffer(byte[] buffer, int readIndex)
        {
            return base.GetSizeBuffer(buffer, readIndex);
        }
        /// <summary>
        /// _stopListener is false until a shutdown, so a fresh start also runs ShutDownListener, on
        /// still-null fields the first time, before starting a new background thread.
        /// </summary>
        private void InitListener()
        {
            if (!_stopListener)
            {
                ShutDownListener();
            }

            _stopListener = false;

            _innerThread = new Thread(StartListening)
            {
                IsBackground = true
            };
            //Start listener in a backgroud thread
            _innerThread.Start(GlobalConstants.INTERNALPORT);
        }
        /// <summary>
        /// The thread state is the port as a boxed int, and the pending-connection backlog is 100.
        /// The stop flag is only checked between accepts.
        /// </summary>
        private void StartListening(object state)
        {
            int port = (int)state;
            //Set port to listener
            IPEndPoint ipep = new IPEndPoint(IPAddress.Any, port);
            _listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                _listener.Bind(ipep);
                _listener.Listen(100);

                while (!_stopListener)
                {
                    // suspend for any incoming client connection request
                    Console.WriteLine("Waiting for a connection...");

                    // Blocked for any incoming connection
                    Socket socket = _listener.Accept();
                    // When a connection requests, create a new thread to handle this request
                    Console.WriteLine("Start a new thread for the coming request...");
                    // Connection threads are foreground by default, unlike the listener thread, so
                    // they keep the process alive until their exchange ends.
                    Thread thread = new Thread(ThreadFunc);
                    thread.Start(socket);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        private void ThreadFunc(object obj)
        {
            Socket socket = obj as Socket;
            if (socket == null)
            {
                //no response
                return;
            }

            try
            {
                byte[] lengthBuffer = new byte[4];
                ReceiveAll(socket, lengthBuffer);
                // The prefix is decoded in the machine's byte order; on little-endian hardware the
                // bytes 10 00 00 00 give 16. Zero is accepted and yields an empty payload, while
                // an out-of-range length closes the connection with no reply.
                int length = BitConverter.ToInt32(lengthBuffer, 0);
                if (length < 0 || length > MaxReceiveSize())
                {
                    Console.WriteLine("Request length {0} is out of range.", length);
                    return;
                }
                byte[] receive = new byte[length];
                //receive socket data
                ReceiveAll(socket, receive);
                if (HandleResponseTimes != null && SplitBuffer != null)
                {
                    bool compressed = false;
                    //return messages
                    byte[] response = HandleResponseTimes(receive,ref compressed);

                    // The reply has no length prefix: the client reads the one flag byte, then the
                    // body until the server closes the connection.
                    socket.Send(new[] { Convert.ToByte(compressed) });

                    socket.Send(response);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                if (socket != null)
                {
                    try
                    {
                        // Shutdown can fail if the peer already dropped the connection, so only
                        // that failure is ignored and Close still runs.
                        socket.Shutdown(SocketShutdown.Both);
                    }
                    catch (SocketException)
                    {
                        //the client has already closed or reset the connection
                    }
                    socket.Close();
                }
            }
        }

        /// <summary>
        /// Loops because Receive may return fewer bytes than asked, for example a 16-byte buffer
        /// filled by reads of 10 and 6 bytes. A zero-byte read means the peer closed, and it is
        /// raised as ConnectionReset.
        /// </summary>
        private static void ReceiveAll(Socket socket, byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int read = socket.Receive(buffer, offset, buffer.Length - offset, SocketFlags.None);
                if (read == 0)
                {
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                offset += read;
            }
        }
    }
}
