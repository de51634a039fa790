// Stand-in for the maker's Elneto.Telemetry library, which no registry serves.
// It holds only the members the MLS common library calls.
using System;

namespace Elneto.Telemetry
{
    public static class AppCommsConstants
    {
        /// <summary>
        /// Largest request, in bytes, a socket accepts.
        /// </summary>
        public const int MaxPacketSize = 1024 * 1024;

        /// <summary>
        /// Gets or sets the size of the command part of a packet.
        /// </summary>
        public static int SizeCommand { get; set; }
    }

    /// <summary>
    /// The request bytes a client socket sends.
    /// </summary>
    public class SendPacket
    {
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// What server and client sockets share: a request is an Int32 length, then that many bytes.
    /// </summary>
    public abstract class PacketSocket
    {
        protected virtual int MaxReceiveSize()
        {
            return AppCommsConstants.MaxPacketSize;
        }

        protected virtual int GetSizeBuffer(byte[] buffer, int readIndex)
        {
            return BitConverter.ToInt32(buffer, readIndex);
        }
    }

    public abstract class ServerSocket : PacketSocket
    {
    }

    public abstract class ClientSocket : PacketSocket
    {
        protected ClientSocket(bool synchronous)
        {
        }
    }
}
