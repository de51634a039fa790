using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Conversions shared by the messages and the converters.
    /// </summary>
    public static class ObjectUtility
    {
        /// <summary>
        /// ELS time counts the seconds since this moment.
        /// </summary>
        private static readonly DateTime ELSTimeOrigin = new DateTime(1970, 1, 1);

        /// <summary>
        /// Gets the message type held by the MTD: its type bits are the logarithm of the type flag.
        /// </summary>
        /// <param name="mtd">the MTD</param>
        /// <returns>message type</returns>
        public static MLSMessageTypes ConvertToMessageType(int mtd)
        {
            // The masked bits are a bit index, not a flag. An index of 3 gives the type flag 1 <<
            // 3 = 8.
            return (MLSMessageTypes)(1 << (mtd & GlobalConstants.MTDMessageType));
        }

        /// <summary>
        /// Gets the debug type held by the MTD.
        /// </summary>
        /// <param name="mtd">the MTD</param>
        /// <returns>debug type</returns>
        public static DebugTypes ConvertToDebugType(int mtd)
        {
            // Any set debug bit counts as True.
            return (mtd & GlobalConstants.MTDDebug) != 0 ? DebugTypes.True : DebugTypes.False;
        }

        /// <summary>
        /// Gets n for the value 1 &lt;&lt; n.
        /// </summary>
        /// <param name="value">a power of two</param>
        /// <returns>its base 2 logarithm</returns>
        public static int GetLogarithm(int value)
        {
            int result = 0;
            // The value is shifted as unsigned so that a value with bit 31 set still ends the
            // loop, giving 31. Examples: 8 gives 3; 0 and 1 both give 0; a value that is not a
            // power of two gives the floor, so 12 gives 3.
            for (uint bits = (uint)value >> 1; bits != 0; bits >>= 1)
            {
                result++;
            }
            return result;
        }

        /// <summary>
        /// Converts ELS time, seconds since 1970-01-01, to a DateTime.
        /// </summary>
        /// <param name="time">ELS time</param>
        /// <returns>the DateTime</returns>
        public static DateTime ELSTimeToDateTime(uint time)
        {
            // The two sentinels are checked before any arithmetic, so they map to
            // DateTime.MinValue and MaxValue rather than to real times.
            if (time == GlobalConstants.EmptyDate)
            {
                return DateTime.MinValue;
            }
            if (time == GlobalConstants.MaxDate)
            {
                return DateTime.MaxValue;
            }
            // No time-zone conversion is done and the Kind is Unspecified. For example, 86400
            // gives exactly one day past the origin.
            return ELSTimeOrigin.AddSeconds(time);
        }

        /// <summary>
        /// Converts a DateTime to ELS time, seconds since 1970-01-01.
        /// </summary>
        /// <param name="time">the DateTime</param>
        /// <returns>ELS time</returns>
        public static uint DateTimeToELSTime(DateTime time)
        {
            // This mirrors ELSTimeToDateTime, so the sentinels survive a round trip.
            if (time == DateTime.MinValue)
            {
                return GlobalConstants.EmptyDate;
            }
            if (time == DateTime.MaxValue)
            {
                return GlobalConstants.MaxDate;
            }
            // The cast drops fractional seconds, so 90.7 seconds becomes 90 and a round trip loses
            // sub-second parts.
            return (uint)(time - ELSTimeOrigin).TotalSeconds;
        }

        /// <summary>
        /// Serializes an object with the BinaryFormatter.
        /// </summary>
        /// <param name="obj">a serializable object</param>
        /// <returns>its bytes</returns>
        public static byte[] ObjectToByteArray(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Undoes GZip compression.
        /// </summary>
        /// <param name="data">compressed bytes</param>
        /// <returns>the bytes</returns>
        public static byte[] Decompress(byte[] data)
        {
            // Disposing the GZipStream also disposes the MemoryStream it wraps. The whole output
            // is held in memory.
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream result = new MemoryStream())
            {
                zip.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}
