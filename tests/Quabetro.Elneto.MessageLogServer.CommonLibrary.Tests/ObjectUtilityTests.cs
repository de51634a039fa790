/*
 * Checks ObjectUtility's conversions. The message type is stored in the MTD as the bit position of
 * its flag, and the debug flag is a separate MTD bit. Times are an unsigned count of seconds, with
 * sentinels standing for the DateTime limits. Decompress must restore data written by GZipStream.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    public class ObjectUtilityTests
    {
        [Fact]
        public void MessageTypeIsKeptAsTheLogarithmOfItsFlagInTheMTD()
        {
            // bits follows the enum's declared order, so the n-th MLSMessageTypes value must give
            // an MTD of n, the exponent of its power-of-two flag.
            int bits = 0;
            foreach (MLSMessageTypes type in Enum.GetValues(typeof(MLSMessageTypes)))
            {
                LogMessage message = new LogMessage { MessageType = type };

                Assert.Equal(bits++, message.MTD);
                Assert.Equal(type, ObjectUtility.ConvertToMessageType(message.MTD));
            }
            Assert.Equal(30, ObjectUtility.GetLogarithm(1 << 30));
            // 1 << 31 overflows to int.MinValue, so GetLogarithm must return 31 for a negative
            // argument whose only set bit is the sign bit.
            Assert.Equal(31, ObjectUtility.GetLogarithm(1 << 31));
        }

        [Fact]
        public void DebugFlagIsBitFiveOfTheMTD()
        {
            Assert.Equal(DebugTypes.True, ObjectUtility.ConvertToDebugType(GlobalConstants.MTDDebug | 3));
            Assert.Equal(DebugTypes.False, ObjectUtility.ConvertToDebugType(GlobalConstants.MTDUserComments | 3));
            // With the debug bit added, the remaining bits still convert to Retry, so the debug
            // bit does not change the type.
            Assert.Equal(MLSMessageTypes.Retry, ObjectUtility.ConvertToMessageType(GlobalConstants.MTDDebug | GlobalConstants.MTDUserComments | 3));
        }

        [Fact]
        public void ELSTimeCountsSecondsSince1970()
        {
            DateTime time = new DateTime(2026, 12, 10, 8, 30, 15);

            // One day into the count gives 24 × 3600 = 86400 seconds.
            Assert.Equal(86400u, ObjectUtility.DateTimeToELSTime(new DateTime(1970, 1, 2)));
            Assert.Equal(time, ObjectUtility.ELSTimeToDateTime(ObjectUtility.DateTimeToELSTime(time)));
            // GenerateTime and GenerateDateTime are two views of one value, so setting either one
            // yields the other.
            Assert.Equal(time, new LogMessage { GenerateTime = ObjectUtility.DateTimeToELSTime(time) }.GenerateDateTime);
            Assert.Equal(ObjectUtility.DateTimeToELSTime(time), new LogMessage { GenerateDateTime = time }.GenerateTime);
        }

        [Fact]
        public void EmptyAndMaxDatesStandForTheDateTimeLimits()
        {
            // The DateTime limits must map to the EmptyDate and MaxDate sentinels and back again
            // exactly.
            Assert.Equal(GlobalConstants.EmptyDate, ObjectUtility.DateTimeToELSTime(DateTime.MinValue));
            Assert.Equal(GlobalConstants.MaxDate, ObjectUtility.DateTimeToELSTime(DateTime.MaxValue));
            Assert.Equal(DateTime.MinValue, ObjectUtility.ELSTimeToDateTime(GlobalConstants.EmptyDate));
            Assert.Equal(DateTime.MaxValue, ObjectUtility.ELSTimeToDateTime(GlobalConstants.MaxDate));
        }

        [Fact]
        public void DecompressUndoesGZip()
        {
            byte[] data = Encoding.UTF8.GetBytes(new string('x', 5000) + "end");
            using (MemoryStream compressed = new MemoryStream())
            {
                // The GZipStream must be disposed before compressed.ToArray() so that its final
                // block and footer are written. MemoryStream.ToArray still works after the stream
                // is closed.
                using (GZipStream zip = new GZipStream(compressed, CompressionMode.Compress))
                {
                    zip.Write(data, 0, data.Length);
                }

                Assert.Equal(data, ObjectUtility.Decompress(compressed.ToArray()));
            }
        }
    }
}
