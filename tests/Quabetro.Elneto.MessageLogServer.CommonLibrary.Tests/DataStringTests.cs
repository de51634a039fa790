/*
 * Tests DataString's length-prefixed encoding. Strings, string arrays and serialized objects are
 * written one after another into one buffer. They are read back in order by passing a shared index
 * by ref. A prefix that reaches past the end, or a negative count, must raise
 * InvalidDataException.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    public class DataStringTests
    {
        [Fact]
        public void StringsArraysAndObjectsReadBack()
        {
            LogMessage message = new LogMessage { Key = "Tool|Read", Message = "Pump pressure high", MessageCode = 1001 };
            byte[] data = DataString.GetBuffer("Well A")
                .Concat(DataString.GetBuffer(new[] { "Tool|Read", "Drehmoment ü" }))
                .Concat(DataString.GetBuffer((object)message))
                .ToArray();
            // Each read moves the shared index past what it consumed, so after the last read it
            // must equal the buffer length.
            int index = 0;

            Assert.Equal("Well A", DataString.GetString(data, ref index));
            // The raw bytes from GetBuffer are decoded as UTF-8 here and must give back the
            // written text.
            Assert.Equal("Tool|Read", Encoding.UTF8.GetString(DataString.GetBuffer(data, ref index)));
            Assert.Equal("Drehmoment ü", DataString.GetString(data, ref index));
            // GetObjectBuffer yields the BinaryFormatter bytes of the message. Comparing ToString
            // output checks the printed fields without relying on LogMessage equality.
            LogMessage read = (LogMessage)new BinaryFormatter().Deserialize(new MemoryStream(DataString.GetObjectBuffer(data, ref index)));
            Assert.Equal(message.ToString(), read.ToString());
            Assert.Equal(data.Length, index);
        }

        [Fact]
        public void PrefixPastTheEndOfTheBufferIsRefused()
        {
            byte[] data = DataString.GetBuffer("Well A");
            // Dropping the last byte leaves a prefix that claims one byte more than remains, so
            // every reader must throw instead of reading past the end.
            Array.Resize(ref data, data.Length - 1);
            int index = 0;

            Assert.Throws<InvalidDataException>(() => DataString.GetString(data, ref index));
            index = 0;
            Assert.Throws<InvalidDataException>(() => DataString.GetBuffer(data, ref index));
            index = 0;
            Assert.Throws<InvalidDataException>(() => DataString.GetObjectBuffer(data, ref index));
        }

        [Fact]
        public void GetStringsReadsBackAStringArray()
        {
            string[] strings = { "Well A", "", "Drehmoment ü" };
            int index = 0;

            Assert.Equal(strings, DataString.GetStrings(DataString.GetBuffer(strings), ref index));

            index = 0;
            // A negative short prefix, and a prefix of 3 followed by only two bytes, must both be
            // refused.
            Assert.Throws<InvalidDataException>(() => DataString.GetStrings(BitConverter.GetBytes((short)-1), ref index));
            index = 0;
            Assert.Throws<InvalidDataException>(() => DataString.GetStrings(BitConverter.GetBytes((short)3).Concat(Encoding.UTF8.GetBytes("AB")).ToArray(), ref index));
        }
    }
}
