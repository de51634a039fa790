/*
 * Round-trips each kind of message-log payload through MessageConverter's byte encoders and
 * decoders: log messages alone and in batches, MGCID and common-code tables, and filter, search,
 * export, handshake and historical-summary records. Each decoder takes a shared index by ref and
 * moves it past what it read, so a test resets it to zero before decoding another buffer. The
 * log-message decoders take the Lookup delegate, which maps an MGCID to its application, computer
 * and key from the fixed Mgcs table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Utility.Persistent;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    public class MessageConverterTests
    {
        /// <summary>
        /// These are the mappings the decoders see through Lookup. ID 300 and the non-ASCII 'Pumpe
        /// Süd' put a larger ID and non-ASCII text through the encoders.
        /// </summary>
        private static readonly MGCID[] Mgcs =
        {
            new MGCID { ID = 1, App = "Pumpe Süd", Computer = "RIG1", Filter = "Tool|Read" },
            new MGCID { ID = 2, App = "Mixer", Computer = "RIG2", Filter = "Mud|Tank" },
            new MGCID { ID = 300, App = "Logger", Computer = "OFFICE", Filter = "ALL" }
        };

        /// <summary>
        /// Returns null for an ID that isn't in Mgcs, such as 99, which is how the tests reach the
        /// unknown-MGCID paths.
        /// </summary>
        private static MGCID Lookup(int id)
        {
            return Mgcs.FirstOrDefault(x => x.ID == id);
        }

        /// <summary>
        /// App, computer and key come from the MGCID's mapping, or from an empty MGCID when the ID
        /// is unknown, so the encoded values agree with what Lookup later returns. GenerateTime is
        /// a fixed base plus the code, so code 7 gives 1796900007.
        /// </summary>
        private static LogMessage Log(int mgcid, MLSMessageTypes type, DebugTypes debug, int code, string text)
        {
            MGCID source = Lookup(mgcid) ?? new MGCID();
            return new LogMessage
            {
                MGCID = mgcid, MessageType = type, DebugType = debug, MessageCode = code, GenerateTime = 1796900000u + (uint)code, Message = text,
                AppName = source.App, ComputerName = source.Computer, Key = source.Filter
            };
        }

        /// <summary>
        /// MTD packs the message type into the low 16 bits and the debug type above them. The first
        /// info leaves MTD at its default.
        /// </summary>
        private static MessageQueryInfo[] QueryInfos()
        {
            return new[]
            {
                new MessageQueryInfo { AppName = "Pump", ComputerName = "RIG1", Filter = new List<string> { "Tool|Read", "Pump" } },
                new MessageQueryInfo { AppName = "", ComputerName = "RIG2", MTD = (int)MLSMessageTypes.Error | ((int)DebugTypes.False << 16), Filter = new List<string> { "Spülung" } }
            };
        }

        /// <summary>
        /// Every optional field is set, so the filter, search and export encoders have to carry all
        /// of them.
        /// </summary>
        internal static MRCFilterInfo FilterInfo()
        {
            return new MRCFilterInfo("INSITE1", "MLS Log", "Bohrbühne", "Well A", "Run 2", QueryInfos())
            {
                LastReceived = new DateTime(2026, 12, 1, 8, 30, 0),
                LastReceivedMessage = "Pumpe läuft",
                LastDebugReceived = new DateTime(2026, 12, 1, 9, 0, 0),
                LastDebugReceivedMessage = "last debug",
                LastIndexInAdi = 42,
                ReceiveNewData = true,
                GetHistoricalMaxCount = 500,
                LastSelectedTimeStamp = new DateTime(2026, 12, 1, 7, 0, 0),
                LastSelectedMessage = "selected"
            };
        }

        /// <summary>
        /// Compares the fields the converters must keep. MTD stands for both the message type and
        /// the debug type.
        /// </summary>
        private static void AssertSame(LogMessage expected, LogMessage actual)
        {
            Assert.Equal(expected.MGCID, actual.MGCID);
            Assert.Equal(expected.MTD, actual.MTD);
            Assert.Equal(expected.MessageCode, actual.MessageCode);
            Assert.Equal(expected.GenerateTime, actual.GenerateTime);
            Assert.Equal(expected.Message, actual.Message);
            Assert.Equal(expected.AppName, actual.AppName);
            Assert.Equal(expected.ComputerName, actual.ComputerName);
            Assert.Equal(expected.Key, actual.Key);
        }

        [Fact]
        public void MGCLogMessageRoundTripsWithAppComputerAndKey()
        {
            // MGCID is set to 0 after Log has copied app, computer and key from mapping 1. Since
            // GetMGCLogMessage takes no lookup, the MGC format must carry those three strings
            // itself.
            LogMessage message = Log(1, MLSMessageTypes.Warning, DebugTypes.True, 1001, "Pumpendruck über Grenzwert");
            message.MGCID = 0;
            // A bare MTD of 2 is expected to decode as Warning with DebugType False.
            LogMessage plain = new LogMessage { MTD = 2, MessageCode = 1001, Message = "", AppName = "A", ComputerName = "B", Key = "C" };

            // The two encodings are concatenated. The first decode leaves index at the start of
            // the second, and index ending at data.Length shows that no bytes are left unread.
            byte[] data = MessageConverter.GetBytes(message).Concat(MessageConverter.GetBytes(plain)).ToArray();
            int index = 0;
            LogMessage first = MessageConverter.GetMGCLogMessage(data, ref index);
            LogMessage second = MessageConverter.GetMGCLogMessage(data, ref index);

            AssertSame(message, first);
            Assert.Equal(MLSMessageTypes.Warning, first.MessageType);
            Assert.Equal(DebugTypes.True, first.DebugType);
            AssertSame(plain, second);
            Assert.Equal(MLSMessageTypes.Warning, second.MessageType);
            Assert.Equal(DebugTypes.False, second.DebugType);
            Assert.Equal(data.Length, index);
        }

        [Fact]
        public void MRCLogMessagesRoundTripAloneAndInABatch()
        {
            MRCLogMessage[] messages =
            {
                MessageConverter.Convert<LogMessage, MRCLogMessage>(Log(1, MLSMessageTypes.Error, DebugTypes.False, 7, "Druck über Grenzwert")),
                MessageConverter.Convert<LogMessage, MRCLogMessage>(Log(2, MLSMessageTypes.Data, DebugTypes.True, 8, "second")),
                MessageConverter.Convert<LogMessage, MRCLogMessage>(Log(300, MLSMessageTypes.Success, DebugTypes.False, 9, null))
            };
            int index = 0;

            // GetMessage advances index, so it is reset before the batch is decoded from the start
            // of another buffer.
            MRCLogMessage single = MessageConverter.GetMessage(MessageConverter.GetBytes(messages[1]), ref index);
            index = 0;
            List<MRCLogMessage> batch = MessageConverter.GetMessagesFromBytes(MessageConverter.GetBytes(messages), ref index).ToList();

            // string.Join writes a null Message as empty, so the third message's null text is
            // compared as an empty string.
            Func<MRCLogMessage, string> fields = x => string.Join(",", x.MGCID, x.MTD, x.MessageCode, x.GenerateTime, x.Message);
            Assert.Equal(fields(messages[1]), fields(single));
            Assert.Equal(messages.Select(fields), batch.Select(fields));
        }

        [Fact]
        public void LogMessageBatchDecodesThroughTheMGCIDLookup()
        {
            List<LogMessage> messages = new List<LogMessage>
            {
                Log(1, MLSMessageTypes.Error, DebugTypes.True, 7, "first"),
                Log(2, MLSMessageTypes.Information, DebugTypes.False, 8, "Spülung läuft"),
                Log(1, MLSMessageTypes.Warning, DebugTypes.False, 9, "third")
            };
            int index = 0;
            // The second encoder adds a selected timestamp and message. The matching decoder
            // returns them through its two extra ref arguments, along with the same three messages
            // in order.
            List<LogMessage> plain = MessageConverter.GetLogMessagesFromBytes(MessageConverter.GetBytes(messages), ref index, Lookup);
            int selectedIndex = 0;
            uint selectedTime = 0;
            string selectedMessage = null;
            List<LogMessage> selected = MessageConverter.GetLogMessagesFromBytes(
                MessageConverter.GetBytes(messages, 1796900008u, "ausgewählt"), ref selectedIndex, Lookup, ref selectedTime, ref selectedMessage);

            for (int i = 0; i < messages.Count; i++)
            {
                AssertSame(messages[i], plain[i]);
                AssertSame(messages[i], selected[i]);
            }
            Assert.Equal(1796900008u, selectedTime);
            Assert.Equal("ausgewählt", selectedMessage);
        }

        [Fact]
        public void UnknownMGCIDLeavesAppComputerAndKeyUnset()
        {
            int index = 0;
            // MGCID 99 is missing from Lookup. The text still decodes, but the app name stays
            // null.
            List<LogMessage> decoded = MessageConverter.GetLogMessagesFromBytes(
                MessageConverter.GetBytes(new List<LogMessage> { Log(99, MLSMessageTypes.Error, DebugTypes.False, 1, "orphan") }), ref index, Lookup);

            Assert.Equal("orphan", decoded.Single().Message);
            Assert.Null(decoded.Single().AppName);
        }

        [Fact]
        public void EmptyBatchEncodesToNothingAndDecodesToNull()
        {
            int index = 0;
            uint time = 0;
            string text = null;

            // An empty batch encodes to an empty array, but empty input decodes to null rather
            // than to an empty list, so callers of these decoders have to check for null.
            Assert.Empty(MessageConverter.GetBytes(new List<LogMessage>()));
            Assert.Empty(MessageConverter.GetBytes(new List<LogMessage>(), 5u, "x"));
            Assert.Null(MessageConverter.GetLogMessagesFromBytes(new byte[0], ref index, Lookup));
            Assert.Null(MessageConverter.GetLogMessagesFromBytes(new byte[0], ref index, Lookup, ref time, ref text));
            Assert.Null(MessageConverter.GetMessagesFromBytes(new byte[0], ref index));
        }

        [Fact]
        public void NullMessagesAreRefused()
        {
            int index = 0;

            // An empty LogMessage list encodes to an empty array, but an empty MRCLogMessage list
            // is refused with ArgumentNullException. Null messages and a null buffer are refused
            // the same way.
            Assert.Throws<ArgumentNullException>(() => MessageConverter.GetBytes((LogMessage)null));
            Assert.Throws<ArgumentNullException>(() => MessageConverter.GetBytes((MRCLogMessage)null));
            Assert.Throws<ArgumentNullException>(() => MessageConverter.GetBytes(new List<MRCLogMessage>()));
            Assert.Throws<ArgumentNullException>(() => MessageConverter.GetMGCLogMessage(null, ref index));
        }

        [Fact]
        public void ConvertAndConvertBackKeepEveryField()
        {
            LogMessage message = Log(2, MLSMessageTypes.Retry, DebugTypes.True, 12, "retrying");
            message.DBAddress = "INSITE1";
            message.Record = "MLS Log";
            message.Description = "Rig floor";
            message.WellName = "Well A";
            message.RunNumber = "2";

            // Convert copies mapping 2's app, computer and key into the MRCLogMessage. ConvertBack
            // restores the message through Lookup and keeps the database, record, description,
            // well and run fields.
            MRCLogMessage converted = MessageConverter.Convert<LogMessage, MRCLogMessage>(message);
            LogMessage back = MessageConverter.ConvertBack<MRCLogMessage, LogMessage>(converted, Lookup);

            AssertSame(message, back);
            Assert.Equal(new[] { "Mixer", "RIG2", "Mud|Tank", "INSITE1", "MLS Log", "Rig floor", "Well A", "2" },
                new[] { converted.AppName, converted.ComputerName, converted.Key, back.DBAddress, back.Record, back.Description, back.WellName, back.RunNumber });
            Assert.Equal(message.MTD, converted.MTD);
            // ConvertBack returns null for an MGCID that Lookup doesn't know. The list overloads
            // convert each element, here two copies of one message.
            Assert.Null(MessageConverter.ConvertBack<MRCLogMessage, LogMessage>(new MRCLogMessage { MGCID = 99 }, Lookup));
            Assert.Equal(2, MessageConverter.ConvertBack<MRCLogMessage, LogMessage>(MessageConverter.Convert<LogMessage, MRCLogMessage>(new[] { message, message }), Lookup).Count);
        }

        [Fact]
        public void ApplicationNameLosesOnlyAFinalExeSuffix()
        {
            // Only a final '.exe' is removed, so 'Pump.exe.config' stays whole. A null name maps
            // to GlobalConstants.UnknownApplication.
            Assert.Equal("Pump", MessageConverter.Convert2MLSApplicationName("Pump.exe"));
            Assert.Equal("Pump.exe.config", MessageConverter.Convert2MLSApplicationName("Pump.exe.config"));
            Assert.Equal(GlobalConstants.UnknownApplication, MessageConverter.Convert2MLSApplicationName(null));
        }

        [Fact]
        public void MGCIDsRoundTripAloneAndAsATable()
        {
            MLSMGCID table = new MLSMGCID { MGC = new MGCIDs { Maps = Mgcs } };
            int index = 0;

            // The single decode reads Mgcs[2], whose ID is 300. The table decode has to return all
            // three mappings in their original order.
            MGCID single = MessageConverter.GetMGCIDFromBytes(MessageConverter.GetBytes(Mgcs[2]), ref index);
            index = 0;
            MLSMGCID decoded = MessageConverter.GetMGCIDListFromBytes(MessageConverter.GetBytes(table), ref index);

            Assert.Equal(new object[] { 300, "Logger", "OFFICE", "ALL" }, new object[] { single.ID, single.App, single.Computer, single.Filter });
            Assert.Equal(Mgcs.Select(x => x.ID + x.App + x.Computer + x.Filter), decoded.MGC.Maps.Select(x => x.ID + x.App + x.Computer + x.Filter));
        }

        [Fact]
        public void CommonTextCodesRoundTripAloneAndAsATable()
        {
            // ID 70000 is above 65535, and the second code's text is non-ASCII.
            CommonCode[] codes = { new CommonCode { ID = 70000, Text = "Pump started" }, new CommonCode { ID = 2, Text = "Spülungstank leer" } };
            int index = 0;

            CommonCode single = MessageConverter.GetCommonCodeFromBytes(MessageConverter.GetBytes(codes[0]), ref index);
            index = 0;
            MLSCommonTextCode table = MessageConverter.GetCommonTextCodeListFromBytes(
                MessageConverter.GetBytes(new MLSCommonTextCode { Codes = new CommonCodes { Maps = codes } }), ref index);

            Assert.Equal(70000, single.ID);
            Assert.Equal("Pump started", single.Text);
            Assert.Equal(codes.Select(x => x.ID + x.Text), table.Codes.Maps.Select(x => x.ID + x.Text));
            // A CommonCode with a null Text can't be encoded.
            Assert.Throws<ArgumentNullException>(() => MessageConverter.GetBytes(new CommonCode { ID = 1 }));
        }

        [Fact]
        public void FilterInfoRoundTripsWithItsQueryInfos()
        {
            MRCFilterInfo filterInfo = FilterInfo();
            int index = 0;

            MRCFilterInfo decoded = MessageConverter.GetMRCFilterInfo(MessageConverter.GetBytes(filterInfo), ref index);

            // FilterInfo sets no Start or End, and the decoded filter holds DateTime.MinValue and
            // MaxValue for them. Description, well and run are checked directly as well as through
            // Equals.
            Assert.Equal(DateTime.MinValue, decoded.Start);
            Assert.Equal(DateTime.MaxValue, decoded.End);
            Assert.Equal(new[] { "Bohrbühne", "Well A", "Run 2" }, new[] { decoded.Description, decoded.WellName, decoded.RunNumber });
            Assert.True(filterInfo.Equals(decoded));
        }

        [Fact]
        public void DEXHistoricalParametersRoundTrip()
        {
            string record = null, description = null, well = null, run = null;
            bool receiveNew = false;
            int index = 0;

            // The four strings and the receive-new flag come back through ref arguments, and the
            // query infos are the return value.
            List<MessageQueryInfo> infos = MessageConverter.GetDEXHistoricalParameters(
                MessageConverter.GetBytes("MLS Log", "Bohrbühne", "Well A", "Run 2", true, QueryInfos()),
                ref record, ref description, ref well, ref run, ref receiveNew, ref index).ToList();

            Assert.Equal(new[] { "MLS Log", "Bohrbühne", "Well A", "Run 2" }, new[] { record, description, well, run });
            Assert.True(receiveNew);
            // The infos are compared with freshly built ones, not the same instances, so this
            // passes only if MessageQueryInfo values with equal contents compare equal.
            Assert.Equal(QueryInfos(), infos);
        }

        [Fact]
        public void HandShakesRoundTrip()
        {
            string server = null, record = null, description = null, well = null, run = null;
            int lastID = 0;
            int index = 0;

            // Both handshake formats carry five strings and a last ID. The same ref variables are
            // reused for the second format, so its decode must overwrite each of them.
            MessageConverter.GetHandShakeParameters(MessageConverter.GetBytes("INSITE1", "MLS Log", "Bohrbühne", "Well A", "Run 2", 321),
                ref server, ref record, ref description, ref well, ref run, ref lastID, ref index);
            Assert.Equal(new[] { "INSITE1", "MLS Log", "Bohrbühne", "Well A", "Run 2" }, new[] { server, record, description, well, run });
            Assert.Equal(321, lastID);

            index = 0;
            MessageConverter.GetHandShakeForCommonCodeParameters(MessageConverter.GetBytesForCommonCode("INSITE2", "R", "Ü", "W", "3", 123456),
                ref server, ref record, ref description, ref well, ref run, ref lastID, ref index);
            Assert.Equal(new[] { "INSITE2", "R", "Ü", "W", "3" }, new[] { server, record, description, well, run });
            Assert.Equal(123456, lastID);
        }

        [Fact]
        public void StringListRoundTrips()
        {
            List<string> keys = new List<string> { "Tool|Read", "", "Spülung", "Mud|Tank|Level" };
            int index = 0;

            // The empty entry is dropped on the way through, leaving three keys. An empty list
            // decodes to null.
            Assert.Equal(keys.Where(x => x != ""), MessageConverter.GetStringListFromBytes(MessageConverter.GetBytes(keys), ref index));
            index = 0;
            Assert.Null(MessageConverter.GetStringListFromBytes(MessageConverter.GetBytes(new List<string>()), ref index));
        }

        [Fact]
        public void HistoricalSummaryRoundTripsWithItsIndexerPages()
        {
            // Two pages of 100 messages, with last indexes 99 and 199, make up the total of 200.
            // Each indexer is compared as one joined string of all its fields.
            MRCHistoricalSummaryInfo info = new MRCHistoricalSummaryInfo(new List<MRCIndexer>
            {
                new MRCIndexer(1796900100u, 0, 1796900000u, "Pumpe läuft", 99u, DebugTypes.False, "last of page 0", 100),
                new MRCIndexer(1796900300u, 1, 1796900200u, "first of page 1", 199u, DebugTypes.True, "Pumpe hält", 100)
            }, 200) { SelectedTimeStamp = 1796900150u, SelectedMessage = "ausgewählt", SelectItemIndex = 150u };
            int index = 0;

            MRCHistoricalSummaryInfo decoded = MessageConverter.GetHistoricalSummaryInfo(MessageConverter.GetBytes(info), ref index);

            Assert.Equal(new object[] { 200, 1796900150u, "ausgewählt", 150u }, new object[] { decoded.TotalCount, decoded.SelectedTimeStamp, decoded.SelectedMessage, decoded.SelectItemIndex });
            Assert.Equal(
                info.Indexers.Select(x => string.Join(",", x.DateTime, x.PageIndex, x.FirstDateTime, x.FirstMessage, x.LastIndex, x.DebugType, x.Message, x.Count)),
                decoded.Indexers.Select(x => string.Join(",", x.DateTime, x.PageIndex, x.FirstDateTime, x.FirstMessage, x.LastIndex, x.DebugType, x.Message, x.Count)));
        }

        [Fact]
        public void SearchInfoAndResultRoundTrip()
        {
            // SearchCondition is checked as a uint (1u, 2u). Both matches must come back in the
            // same order.
            MLSSearchInfo info = new MLSSearchInfo("pressure", FilterInfo(), 300) { SearchTimeStamp = 1796900000u, SearchCondition = 1, MatchCase = true, MatchWholeWord = false };
            MLSSearchResult result = new MLSSearchResult("pressure", FilterInfo(), new List<MLSSearchMatchedItem>
            {
                new MLSSearchMatchedItem(3, 1796900003u, 1001, "pressure high"),
                new MLSSearchMatchedItem(8, 1796900008u, 1002, "Druck über Grenzwert")
            }) { SearchTimeStamp = 1796900000u, SearchCondition = 2, MatchCase = false, MatchWholeWord = true, IsFinised = false };
            int index = 0;

            // Each decode starts at index 0 of its own buffer. The nested filter is checked with
            // Equals and the scalar fields as one array.
            MLSSearchInfo decodedInfo = MessageConverter.GetSearchInfo(MessageConverter.GetBytes(info), ref index);
            index = 0;
            MLSSearchResult decodedResult = MessageConverter.GetSearchResult(MessageConverter.GetBytes(result), ref index);

            Assert.True(info.FilterInfo.Equals(decodedInfo.FilterInfo));
            Assert.Equal(new object[] { "pressure", 1796900000u, 1u, true, false, 300 },
                new object[] { decodedInfo.SearchTerm, decodedInfo.SearchTimeStamp, decodedInfo.SearchCondition, decodedInfo.MatchCase, decodedInfo.MatchWholeWord, decodedInfo.MaxQueryCount });
            Assert.True(result.FilterInfo.Equals(decodedResult.FilterInfo));
            Assert.Equal(new object[] { "pressure", 1796900000u, 2u, false, true, false },
                new object[] { decodedResult.SearchTerm, decodedResult.SearchTimeStamp, decodedResult.SearchCondition, decodedResult.MatchCase, decodedResult.MatchWholeWord, decodedResult.IsFinised });
            Assert.Equal(result.IndexResults.Select(x => string.Join(",", x.Index, x.DateTime, x.Code, x.Message)),
                decodedResult.IndexResults.Select(x => string.Join(",", x.Index, x.DateTime, x.Code, x.Message)));
        }

        [Fact]
        public void ExportInfoAndMessagesRoundTrip()
        {
            // The export info and the export batch share a file name and a file type. The batch's
            // messages decode through Lookup, and its finished flag comes back set.
            MLSExportInfo info = new MLSExportInfo("Export März.csv", 2, FilterInfo());
            LogMessage message = Log(2, MLSMessageTypes.Data, DebugTypes.False, 5, "exported");
            int index = 0;

            MLSExportInfo decodedInfo = MessageConverter.GetexportInfo(MessageConverter.GetBytes(info), ref index);
            index = 0;
            MLSExportMessages decodedMessages = MessageConverter.GetExportMessages(
                MessageConverter.GetBytes(new MLSExportMessages("Export März.csv", 2, new List<LogMessage> { message }, true)), ref index, Lookup);

            Assert.Equal("Export März.csv", decodedInfo.ExportFileName);
            Assert.Equal(2, decodedInfo.ExportFileType);
            Assert.True(info.FilterInfo.Equals(decodedInfo.FilterInfo));
            Assert.Equal(new object[] { "Export März.csv", 2, true }, new object[] { decodedMessages.ExportFileName, decodedMessages.ExportFileType, decodedMessages.IsFinised });
            AssertSame(message, decodedMessages.Messages.Single());
        }
    }
}
