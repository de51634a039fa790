/*
 * Checks two wire contracts. An MRCLogMessage must keep its key, application, computer and text
 * through a DataContractSerializer round trip. The WCF description of the generic receiver
 * interface must list each of its five operations exactly once.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    public class ContractTests
    {
        [Fact]
        public void MRCLogMessageKeepsItsKeyAppAndComputerThroughTheDataContractSerializer()
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(MRCLogMessage));
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, new MRCLogMessage { Key = "Tool|Read", AppName = "Pump", ComputerName = "RIG1", Message = "Pump started" });
            // Rewinds the stream so ReadObject starts at the first byte WriteObject wrote, not at
            // the end.
            stream.Position = 0;

            MRCLogMessage read = (MRCLogMessage)serializer.ReadObject(stream);

            Assert.Equal(new[] { "Tool|Read", "Pump", "RIG1", "Pump started" }, new[] { read.Key, read.AppName, read.ComputerName, read.Message });
        }

        [Fact]
        public void GenericReceiverContractNamesEachOperationOnce()
        {
            ContractDescription contract = ContractDescription.GetContract(typeof(IMLSGenericReceiver<LogMessage>));

            // Sorting the names makes the check independent of the order of the operations; a
            // duplicate name would lengthen the sequence and fail.
            Assert.Equal(new[] { "BatchReceive", "CompressedBatchReceive", "CompressedReceive", "Receive", "ReceiveEvent" }, contract.Operations.Select(x => x.Name).OrderBy(x => x));
        }
    }
}
