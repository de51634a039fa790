/*
 * Sends one request synchronously over a fresh TCP connection and returns the reply bytes.
 * StartSender stores the target host and port, and each InvokeSyncRequest resolves that host,
 * connects, and writes a 4-byte length prefix followed by the payload. It then reads a one-byte
 * compression flag and the rest of the stream until the peer closes. Every error is logged and
 * yields a null result, and the socket is shut down and closed in all cases.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Elneto.Telemetry;
using Elneto.Utilities;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Defines client socket.
    /// </summary>
    public sealed class MLSClientSocket : ClientSocket
    {

        /// <summary>
        /// Serializes InvokeSyncRequest calls on one instance, so two requests never interleave on
        /// the shared host and port.
        /// </summary>
        private readonly object _lock = new object();

        private string _ipAddress;

        private int _port;

        /// <summary>
        /// sizeCommand is written to a static on AppCommsConstants, so the value is shared by
        /// everything that reads that constant, not just this instance.
        /// </summary>
        public MLSClientSocket(int sizePacketSize, int sizeCommand) : base(true)
        {
            AppCommsConstants.SizeCommand = sizeCommand;
        }

        /// <summary>
        /// Init connection params.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="port">The port.</param>
        public void StartSender(string ipAddress, int port)
        {
            // Only stores the target and opens nothing. InvokeSyncRequest reads these values, so
            // this must be called first.
            _ipAddress = ipAddress;
            _port = port;
        }


        /// <summary>
        /// Lets send the request.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <returns>Returns the result.</returns>
        public byte[] InvokeSyncRequest(SendPacket packet)
        {
            // Each call opens, uses and closes its own socket while holding the lock.
            lock (_lock)
            {
                byte[] response = null;
                Socket sender = null;
                try
                {
                    // The local host entry is compared with the target's host name below to detect
                    // a request to this same machine.
                    IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
                    IPHostEntry ipHostInfo = null;
                    bool needConnection = true;
                    IPAddress ipAddress = null;
                    try
                    {
                        // An empty or null list means the name did not resolve, so no connection
                        // is tried and the method returns null.
                        List<IPAddress> addressList = NetworkUtils.GetRemoteIPAddressList(_ipAddress);
                        if (addressList != null && addressList.Count > 0)
                        {
                            // The remote host entry is looked up only for its HostName, which is
                            // used in the loopback check.
                            ipHostInfo = Dns.GetHostEntry(_ipAddress);
                            ipAddress = addressList[0];
                        }
                        else
                        {
                            needConnection = false;
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        MLSEventLog.InternalInstance.WriteLog(string.Format("[Client Socket] Error occurs when try to resolve {0}:\n {1}", _ipAddress, ex.Message), System.Diagnostics.TraceEventType.Error);
                        // A resolve failure is logged and treated like an empty address list.
                        needConnection = false;
                    }
                    if (needConnection)
                    {
                        // Only the first resolved address is used.
                        IPAddress ipAddress2 = IPAddress.Parse(ipAddress.ToString());
                        if (ipAddress2 != null)
                        {
                            IPEndPoint remoteEndPoint = new IPEndPoint(ipAddress2, _port);
                            if (host.HostName.Equals(ipHostInfo.HostName))
                            {
                                remoteEndPoint = new IPEndPoint(IPAddress.Loopback, _port);
                            }
                            sender = new Socket(AddressFamily.InterNetwork,
                                              SocketType.Stream, ProtocolType.Tcp);
                            // The send and receive timeouts are 600000 ms, or 10 minutes, per
                            // socket operation.
                            sender.SendTimeout = 600000;
                            sender.ReceiveTimeout = 600000;

                            try
                            {
                                sender.Connect(remoteEndPoint);

                                // Framing: four bytes hold the payload length in BitConverter byte
                                // order. On a little-endian machine, a 300-byte payload is sent as
                                // 2C 01 00 00, then the 300 payload bytes.
                                byte[] dataBlock = new byte[4];
                                Buffer.BlockCopy(BitConverter.GetBytes(packet.Data.Length), 0, dataBlock, 0, 4);
                                sender.Send(dataBlock);
                                sender.Send(packet.Data);

                                //not compressed result. set 0.compressed result, set 1.
                                byte[] isCompressed = new byte[1];
                                // The reply's first byte flags compression. BitConverter.ToBoolean
                                // treats any non-zero byte as true.
                                sender.Receive(isCompressed);
                                bool isCompress = BitConverter.ToBoolean(isCompressed, 0);

                                List<byte> listData = new List<byte>();
                                byte[] cache = new byte[1024];
                                int result;
                                int received = 0;
                                // The reply has no length prefix. Reading continues until Receive
                                // returns 0, which means the server has closed its side, so the
                                // server must close after replying or the call blocks until the
                                // receive timeout.
                                while ((result = sender.Receive(cache)) > 0)
                                {
                                    received += result;
                                    byte[] dataCache = new byte[result];
                                    Buffer.BlockCopy(cache, 0, dataCache, 0, result);
                                    listData.AddRange(dataCache);
                                }
                                // The bytes after the flag are returned as they are, or passed
                                // through ObjectUtility.Decompress when the flag is set. A
                                // decompress error falls into the catch below and leaves the
                                // response null.
                                response = isCompress ? ObjectUtility.Decompress(listData.ToArray()) : listData.ToArray();
                            }
                            catch (ArgumentNullException ane)
                            {
                                // Each of these handlers logs the error and writes it to the
                                // console. The response stays null, and the finally block still
                                // closes the socket.
                                MLSEventLog.InternalInstance.WriteLog(string.Format("[Client Socket] Error occurs when try to handle sync socket:\n {0}", ane.Message), System.Diagnostics.TraceEventType.Error);
                                Console.WriteLine("ArgumentNullException : {0}", ane);
                            }
                            catch (TimeoutException te)
                            {
                                MLSEventLog.InternalInstance.WriteLog(string.Format("[Client Socket] Error occurs when try to handle sync socket:\n {0}", te.Message), System.Diagnostics.TraceEventType.Error);
                                Console.WriteLine("Time out exception : {0}", te);
                            }
                            catch (SocketException se)
                            {
                                MLSEventLog.InternalInstance.WriteLog(string.Format("[Client Socket] Error occurs when try to handle sync socket:\n {0}", se.Message), System.Diagnostics.TraceEventType.Error);
                                Console.WriteLine("SocketException : {0}", se);
                            }
                            catch (Exception e)
                            {
                                MLSEventLog.InternalInstance.WriteLog(string.Format("[Client Socket] Error occurs when try to handle sync socket:\n {0}", e.Message), System.Diagnostics.TraceEventType.Error);
                                Console.WriteLine("Unexpected exception : {0}", e);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches errors outside the connect-and-exchange block, such as a failure of
                    // the local host lookup.
                    MLSEventLog.InternalInstance.WriteLog(string.Format("[Client Socket] Error occurs when try to handle sync socket:\n {0}", ex.Message), System.Diagnostics.TraceEventType.Error);
                    Console.WriteLine(ex.ToString());
                }
                finally
                {
                    if (sender != null)
                    {
                        try
                        {
                            // Shutdown can throw, for example when the connect never succeeded.
                            // That error is logged only, so Close still runs.
                            sender.Shutdown(SocketShutdown.Both);
                        }
                        catch (Exception ex)
                        {
                            MLSEventLog.InternalInstance.WriteLog(string.Format("[Client Socket] Error occurs when try to shutdown sync socket:\n {0}", ex.Message), System.Diagnostics.TraceEventType.Error);
                        }
                        sender.Close();
                    }
                }
                // Null means no address was resolved, no connection was made, or the exchange
                // failed.
                return response;
            }
        }

        /// <summary>
        /// Receive data.
        /// </summary>
        /// <param name="sender">The connected socket.</param>
        /// <param name="data">The list the received bytes are added to.</param>
        /// <returns>The number of bytes received.</returns>
        private static int ReceiveData(Socket sender, ref List<byte> data)
        {
            // Appends 1024-byte chunks to data until the peer closes the connection. Each chunk is
            // trimmed to the count actually read, and the total byte count is returned.
            int received = 0;
            var cache = new byte[1024];
            int result;
            while ((result = sender.Receive(cache)) > 0)
            {
                received += result;
                var dataCache = new byte[result];
                Buffer.BlockCopy(cache, 0, dataCache, 0, result);
                data.AddRange(dataCache);
            }
            return received;
        }


        /// <summary>
        /// Both overrides only forward to the ClientSocket base.
        /// </summary>
        protected override int MaxReceiveSize()
        {
            return base.MaxReceiveSize();
        }

        protected override int GetSizeBuffer(byte[] buffer, int readIndex)
        {
            return base.GetSizeBuffer(buffer, readIndex);
        }
    }
}
