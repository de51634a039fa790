/*
 * Round-trips each persisted document type through XmlSerializer: record sequences, indexers, MGC
 * ID maps, common text codes, cache details and IP traces. The checks cover every field, including
 * the defaults that unset fields come back with. Further tests cover each type's Empty instance
 * and the IPTraces comparison and emptiness rules. Traces and Net build IP trace documents with a
 * fixed date, a description derived from the adapter name and a fixed mask, so tests vary only
 * adapter names and addresses.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Utility.Persistent;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    public class PersistedDocumentTests
    {
        /// <summary>
        /// Writes the document to an in-memory string and reads it back with the same serializer,
        /// so any member the serializer does not write comes back at its default.
        /// </summary>
        private static T RoundTrip<T>(T document)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, document);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        private static IPTraces Traces(params IPTrace[] traces)
        {
            return new IPTraces { Date = new DateTime(2026, 12, 10), Trace = traces };
        }

        private static IPTrace Net(string net, params string[] ips)
        {
            // With no addresses given, Details is an empty array, not null.
            return new IPTrace { Net = net, Description = net + " adapter", Details = ips.Select(x => new IPTraceDetail { IP = x, Mask = "255.255.255.0" }).ToArray() };
        }

        [Fact]
        public void DocumentsRoundTripThroughXmlSerializer()
        {
            // The second node leaves End unset. The assertion below expects it back as -1, which
            // appears as "5--1" once joined with "-".
            MLSRecords records = RoundTrip(new MLSRecords { End = 9, Latest = 1796900000u, Items = new RecordSequences { Nodes = new[]
            {
                new MLSRecordSequenceNode { Start = 0, End = 4, Earliest = 1796800000u, Latest = 1796850000u },
                new MLSRecordSequenceNode { Start = 5, Earliest = 1796860000u, Latest = 1796900000u }
            } } });
            MLSIndexerSequences indexers = RoundTrip(new MLSIndexerSequences { TotalCount = 200, SelectedTimeStamp = 7u, SelectedMessage = "selected", Items = new MLSIndexers { Nodes = new[]
            {
                new MLSIndexersNode { LastIndex = 99u, Count = 100, DebugType = DebugTypes.True, PageIndex = 0, Message = "last", FirstMessage = "first", DateTime = 2u, FirstDateTime = 1u },
                new MLSIndexersNode { LastIndex = 199u, Count = 100, DebugType = DebugTypes.False, PageIndex = 1, Message = "last 1", FirstMessage = "first 1", DateTime = 4u, FirstDateTime = 3u }
            } } });
            MLSMGCID mgcids = RoundTrip(new MLSMGCID { MGC = new MGCIDs { Maps = new[]
            {
                new MGCID { ID = 1, App = "Pump", Computer = "RIG1", Filter = "Tool|Read" },
                new MGCID { ID = 2, App = "Mixer", Computer = "RIG2", Filter = "Mud" }
            } } });
            MLSCommonTextCode codes = RoundTrip(new MLSCommonTextCode { Codes = new CommonCodes { Maps = new[]
            {
                new CommonCode { ID = 1, Text = "Pump started" }, new CommonCode { ID = 2, Text = "Mud low" }
            } } });
            CacheInformation cache = RoundTrip(new CacheInformation { Details = new[]
            {
                new CacheDetail { UID = "a", FileName = "a", Well = "Well A", RunNumber = "2", RecordCount = 3, PersistentDB = true, CacheTime = new DateTime(2026, 12, 10, 8, 0, 0) },
                new CacheDetail { UID = "b", FileName = "b", Description = "Rig floor", GenerateTime = new StartEndDateTime { Start = new DateTime(2026, 12, 9), End = new DateTime(2026, 12, 10) } }
            } });
            MLSIPTrace ips = RoundTrip(new MLSIPTrace { IPTraces = new[] { Traces(Net("eth0", "192.0.2.10", "192.0.2.11"), Net("eth1")) } });

            // Each node is flattened to "Start-End:Earliest-Latest", so one sequence comparison
            // checks all four values of every node.
            Assert.Equal(new[] { "0-4:1796800000-1796850000", "5--1:1796860000-1796900000" }, records.Items.Nodes.Select(x => x.Start + "-" + x.End + ":" + x.Earliest + "-" + x.Latest));
            Assert.Equal(new object[] { 9, 1796900000u }, new object[] { records.End, records.Latest });
            Assert.Equal(new[] { "99,100,True,0,last,first,2,1", "199,100,False,1,last 1,first 1,4,3" },
                indexers.Items.Nodes.Select(x => string.Join(",", x.LastIndex, x.Count, x.DebugType, x.PageIndex, x.Message, x.FirstMessage, x.DateTime, x.FirstDateTime)));
            Assert.Equal(new object[] { 200, 7u, "selected" }, new object[] { indexers.TotalCount, indexers.SelectedTimeStamp, indexers.SelectedMessage });
            Assert.Equal(new[] { "1PumpRIG1Tool|Read", "2MixerRIG2Mud" }, mgcids.MGC.Maps.Select(x => x.ID + x.App + x.Computer + x.Filter));
            Assert.Equal(new[] { "1Pump started", "2Mud low" }, codes.Codes.Maps.Select(x => x.ID + x.Text));
            // string.Join writes null strings as empty text, so the second entry's unset Well,
            // RunNumber and CacheTime show as empty slots, 0, False and DateTime's default.
            Assert.Equal(new[] { "a,a,Well A,2,3,True,,12/10/2026 08:00:00", "b,b,,,0,False,Rig floor,01/01/0001 00:00:00" },
                cache.Details.Select(x => string.Join(",", x.UID, x.FileName, x.Well, x.RunNumber, x.RecordCount, x.PersistentDB, x.Description, x.CacheTime.ToString("MM/dd/yyyy HH:mm:ss"))));
            // The nested StartEndDateTime is checked separately because the joined line leaves it
            // out.
            Assert.Equal(new DateTime(2026, 12, 9), cache.Details[1].GenerateTime.Start);
            // The expected trace lists eth0's addresses in reverse order, so Compare must ignore
            // the order of details.
            Assert.True(ips.IPTraces.Single().Compare(Traces(Net("eth0", "192.0.2.11", "192.0.2.10"), Net("eth1"))));
        }

        [Fact]
        public void EmptyDocumentsSerialize()
        {
            // The ?? fallback lets each assertion pass whether the serializer restores a missing
            // collection as an empty array or as null.
            Assert.Empty(RoundTrip(MLSRecords.Empty).Items.Nodes ?? new MLSRecordSequenceNode[0]);
            Assert.Empty(RoundTrip(MLSIndexerSequences.Empty).Items.Nodes ?? new MLSIndexersNode[0]);
            Assert.Empty(RoundTrip(MLSIPTrace.Empty).IPTraces ?? new IPTraces[0]);
            Assert.Empty(RoundTrip(MLSMGCID.Empty).MGC.Maps ?? new MGCID[0]);
            Assert.Empty(RoundTrip(MLSCommonTextCode.Empty).Codes.Maps ?? new CommonCode[0]);
            Assert.Empty(RoundTrip(CacheInformation.Empty).Details ?? new CacheDetail[0]);
        }

        [Fact]
        public void TracesCompareByNetDescriptionAndDetails()
        {
            // Each case below changes one thing against this baseline: an address, an extra
            // address, a missing or extra adapter, or the second adapter's address.
            IPTraces traces = Traces(Net("eth0", "192.0.2.10"), Net("eth1", "198.51.100.1"));

            Assert.True(traces.Compare(traces));
            Assert.True(traces.Compare(Traces(Net("eth0", "192.0.2.10"), Net("eth1", "198.51.100.1"))));
            Assert.False(traces.Compare(Traces(Net("eth0", "192.0.2.99"), Net("eth1", "198.51.100.1"))));
            Assert.False(traces.Compare(Traces(Net("eth0", "192.0.2.10", "192.0.2.11"), Net("eth1", "198.51.100.1"))));
            Assert.False(traces.Compare(Traces(Net("eth1", "198.51.100.1"))));
            Assert.False(traces.Compare(Traces(Net("eth0", "192.0.2.10"), Net("eth1", "198.51.100.1"), Net("eth2", "203.0.113.1"))));
            // Reusing traces.Trace[0] keeps the first adapter identical, so only the changed eth1
            // address can cause the mismatch.
            Assert.False(traces.Compare(Traces(traces.Trace[0], Net("eth1", "198.51.100.99"))));
            Assert.False(traces.Compare(null));
            // Two default instances compare equal, but a default instance differs from one holding
            // traces.
            Assert.True(new IPTraces().Compare(new IPTraces()));
            Assert.False(new IPTraces().Compare(traces));
        }

        [Fact]
        public void TracesWithoutAnyDetailAreEmpty()
        {
            // IsEmptyIP is expected to be true for a missing Trace array, an empty one and
            // adapters without addresses, and false once any adapter has one.
            Assert.True(new IPTraces().IsEmptyIP());
            Assert.True(Traces().IsEmptyIP());
            Assert.True(Traces(Net("eth0"), Net("eth1")).IsEmptyIP());
            Assert.False(Traces(Net("eth0"), Net("eth1", "198.51.100.1")).IsEmptyIP());
        }
    }
}
