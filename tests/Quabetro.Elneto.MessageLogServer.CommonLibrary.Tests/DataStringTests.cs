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
            int index = 0;

            Assert.Equal("Well A", DataString.GetString(data, ref index));
            Assert.Equal("Tool|Read", Encoding.UTF8.GetString(DataString.GetBuffer(data, ref index)));
            Assert.Equal("Drehmoment ü", DataString.GetString(data, ref index));
            LogMessage read = (LogMessage)new BinaryFormatter().Deserialize(new MemoryStream(DataString.GetObjectBuffer(data, ref index)));
            Assert.Equal(message.ToString(), read.ToString());
            Assert.Equal(data.Length, index);
        }

        [Fact]
        public void PrefixPastTheEndOfTheBufferIsRefused()
        {
            byte[] data = DataString.GetBuffer("Well A");
            Array.Resize(ref data, data.Length - 1);
            int index = 0;

            Assert.Throws<InvalidDataException>(() => DataString.GetString(data, ref index));
            index = 0;
            Assert.Throws<InvalidDataException>(() => DataString.GetBuffer(data, ref index));
            index = 0;
            Assert.Throws<InvalidDataException>(() => DataString.GetObjectBuffer(data, ref index));
        }

        [Fact]
        public void GetStringsReadsCharCountsAndUtf16Text()
        {
            byte[] data = BitConverter.GetBytes(4).Concat(Encoding.Unicode.GetBytes("Well"))
                .Concat(BitConverter.GetBytes(2)).Concat(Encoding.Unicode.GetBytes("A1")).ToArray();
            int index = 0;

            Assert.Equal(new[] { "Well", "A1" }, DataString.GetStrings(data, ref index));

            index = 0;
            Assert.Throws<InvalidDataException>(() => DataString.GetStrings(BitConverter.GetBytes(-1), ref index));
            index = 0;
            Assert.Throws<InvalidDataException>(() => DataString.GetStrings(BitConverter.GetBytes(3).Concat(Encoding.Unicode.GetBytes("AB")).ToArray(), ref index));
        }
    }
}
