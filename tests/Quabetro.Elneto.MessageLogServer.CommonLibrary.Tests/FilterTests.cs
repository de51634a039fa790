/*
 * Tests the checks an MRC's subscription applies to messages. They cover the MTD bit field, the
 * tree built from '|'-separated keys and its matching rules, query infos, and the debug and
 * real-time switches. They also cover the mandatory record, description, well and run query, the
 * publish filter's element map, MRCFilterInfo equality, message sorting and TimeInfo. Each by-ref
 * batch overload of IsMatch leaves only the accepted messages in the collection and returns
 * whether any remain. An all-key filter leaves the very same collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// Fixes the computer name to RIG1 so the tests vary only type, debug flag, application and
        /// key.
        /// </summary>
        private static MRCLogMessage Message(MLSMessageTypes type, DebugTypes debug, string app, string key)
        {
            return MessageQueryInfoTests.Message(type, debug, app, "RIG1", key);
        }

        /// <summary>
        /// Builds a plain Information message and sets only the fields the mandatory query
        /// compares.
        /// </summary>
        private static MRCLogMessage Located(string record, string description, string well, string run)
        {
            MRCLogMessage message = Message(MLSMessageTypes.Information, DebugTypes.False, "Pump", "Tool");
            message.Record = record;
            message.Description = description;
            message.WellName = well;
            message.RunNumber = run;
            return message;
        }

        [Fact]
        public void MessageKindBitsShareTheMTDWithoutDisturbingEachOther()
        {
            // MessageType, DebugType and IsUserComments share one MTD value. Each following step
            // rewrites some of them and checks that the others keep their values.
            LogMessage message = new LogMessage { IsUserComments = true, DebugType = DebugTypes.True, MessageType = MLSMessageTypes.Success };
            Assert.Equal(new object[] { MLSMessageTypes.Success, DebugTypes.True, true }, new object[] { message.MessageType, message.DebugType, message.IsUserComments });

            message.MessageType = MLSMessageTypes.Error;
            message.IsUserComments = false;
            Assert.Equal(new object[] { MLSMessageTypes.Error, DebugTypes.True, false }, new object[] { message.MessageType, message.DebugType, message.IsUserComments });

            message.DebugType = DebugTypes.False;
            message.IsUserComments = true;
            Assert.Equal(new object[] { MLSMessageTypes.Error, DebugTypes.False, true }, new object[] { message.MessageType, message.DebugType, message.IsUserComments });
            Assert.Contains("Message Type: Error", message.ToString());
            Assert.Contains("Debug: False", message.ToString());

            // Object initializers run in order: MTD is copied from the message first, then
            // DebugType sets the debug bit again. The expected MTD has only the debug and
            // user-comments bits, so the test expects Error to occupy no type bits.
            MRCLogMessage received = new MRCLogMessage { MTD = message.MTD, DebugType = DebugTypes.True };
            Assert.Equal(GlobalConstants.MTDDebug | GlobalConstants.MTDUserComments, received.MTD);
        }

        [Fact]
        public void KeyNodeBuildsOneLevelPerKeyPart()
        {
            // A trailing '|' adds no empty last level. Each part becomes the only child of the
            // node before it, with Parent set back. An empty key gives a root with no children.
            MLSKeyNode root = new MLSKeyNode("Tool|Read|Gamma|");

            MLSKeyNode tool = root.Children.Single();
            MLSKeyNode read = tool.Children.Single();
            MLSKeyNode gamma = read.Children.Single();
            Assert.Equal(new[] { "Tool", "Read", "Gamma" }, new[] { tool.KeyName, read.KeyName, gamma.KeyName });
            Assert.Same(root, tool.Parent);
            Assert.Same(tool, read.Parent);
            Assert.Same(read, gamma.Parent);
            Assert.Empty(gamma.Children);
            Assert.Empty(new MLSKeyNode("").Children);
        }

        [Fact]
        public void KeysMatchMessagesKeysAndKeyTrees()
        {
            // Matching goes by whole key parts. 'Tool|Read' accepts 'Tool|Read|Gamma', but not
            // 'Tool|Reader', whose second part only begins with 'Read'.
            MLSKeyNode filter = new MLSKeyNode("Tool|Read");
            MRCLogMessage gamma = Message(MLSMessageTypes.Data, DebugTypes.False, "Pump", "Tool|Read|Gamma");
            MRCLogMessage reader = Message(MLSMessageTypes.Data, DebugTypes.False, "Pump", "Tool|Reader");
            ICollection<MRCLogMessage> batch = new Collection<MRCLogMessage> { gamma, reader };

            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch(filter, gamma));
            Assert.False(MLSKeysOperation<MRCLogMessage>.IsMatch(filter, reader));
            // A LogMessage with an equal key is refused, so the test expects key matching to
            // accept MRCLogMessage only.
            Assert.False(MLSKeysOperation<LogMessage>.IsMatch(filter, new LogMessage { Key = "Tool|Read" }));
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch(filter, "Tool|Read|Gamma"));
            Assert.False(MLSKeysOperation<MRCLogMessage>.IsMatch(filter, "Tool|Reader"));
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch(filter, new MLSKeyNode("Tool|Read|Gamma")));
            Assert.False(MLSKeysOperation<MRCLogMessage>.IsMatch(filter, new MLSKeyNode("Tool|Reader")));
            // The by-ref overload narrows the batch to the one matching message and returns true
            // because a message remains.
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch(filter, ref batch));
            Assert.Same(gamma, batch.Single());
        }

        [Fact]
        public void PartialKeysMatchOnlyWholeParts()
        {
            // A filter matches when its parts are the leading parts of the key. A prefix that ends
            // inside a part, or parts taken from the middle, do not count, and a null key never
            // matches.
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch("Tool", "Tool|Read"));
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch("Tool|Read", "Tool|Read"));
            Assert.False(MLSKeysOperation<MRCLogMessage>.IsMatch("Abc", "Abcd"));
            Assert.False(MLSKeysOperation<MRCLogMessage>.IsMatch("Abcd", "Abc"));
            Assert.False(MLSKeysOperation<MRCLogMessage>.IsMatch("Read", "Tool|Read"));
            Assert.False(MLSKeysOperation<MRCLogMessage>.IsMatch("Tool", null));
            Assert.False(MLSKeysOperation<MRCLogMessage>.IsMatch(new MLSKeyNode("Abc"), Message(MLSMessageTypes.Data, DebugTypes.False, "Pump", "Abcd")));
        }

        [Fact]
        public void AllKeyMatchesEverything()
        {
            // Both the literal 'ALL' filter and a node built from ALLKEY accept any key, node or
            // message.
            MLSKeyNode all = new MLSKeyNode(GlobalConstants.ALLKEY);
            ICollection<MRCLogMessage> batch = new Collection<MRCLogMessage> { Message(MLSMessageTypes.Data, DebugTypes.False, "Pump", "Mud") };
            ICollection<MRCLogMessage> original = batch;

            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch("ALL", "Mud|Tank"));
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch(all, "Mud|Tank"));
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch(all, new MLSKeyNode("Mud")));
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch(all, batch.Single()));
            // With an all-key filter, the by-ref overload keeps the same collection instance
            // instead of building a filtered one.
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch(all, ref batch));
            Assert.Same(original, batch);

            // Even after a child is added under the all-key node, the batch is still accepted
            // whole and left as the same instance.
            MLSKeysOperation<MRCLogMessage>.GenerateSubNode(all, "Mud");
            Assert.True(MLSKeysOperation<MRCLogMessage>.IsMatch(all, ref batch));
            Assert.Same(original, batch);
            Assert.Single(batch);
        }

        [Fact]
        public void QueryInfosSelectTheMessagesAnMRCWants()
        {
            // Each MTD holds message types in the low bits and debug kinds shifted left by 16, as
            // MessageQueryInfo.Match compares them. The first info wants Pump errors, debug or
            // not. The second wants any type under a Mud key, non-debug only. A message passes if
            // any info accepts it: pumpError passes by the first and mud by the second.
            // pumpWarning has the wrong key, and mudDebug is a debug Mixer message.
            MessageQueryInfo[] infos =
            {
                new MessageQueryInfo { AppName = "Pump", MTD = (int)MLSMessageTypes.Error | ((int)GlobalConstants.AllDebugTypes << 16) },
                new MessageQueryInfo { Filter = new List<string> { "Mud" }, MTD = (int)GlobalConstants.AllMessageTypes | ((int)DebugTypes.False << 16) }
            };
            MRCLogMessage pumpError = Message(MLSMessageTypes.Error, DebugTypes.True, "Pump", "Tool");
            MRCLogMessage pumpWarning = Message(MLSMessageTypes.Warning, DebugTypes.False, "Pump", "Tool");
            MRCLogMessage mud = Message(MLSMessageTypes.Warning, DebugTypes.False, "Mixer", "Mud|Tank");
            MRCLogMessage mudDebug = Message(MLSMessageTypes.Warning, DebugTypes.True, "Mixer", "Mud|Tank");
            ICollection<MRCLogMessage> batch = new Collection<MRCLogMessage> { pumpError, pumpWarning, mud, mudDebug };
            ICollection<MRCLogMessage> none = new Collection<MRCLogMessage> { pumpWarning };

            Assert.True(MLSQueryInfoOperation<MRCLogMessage>.IsMatch(infos, pumpError));
            Assert.False(MLSQueryInfoOperation<MRCLogMessage>.IsMatch(infos, pumpWarning));
            // A bare LogMessage is refused, as with the key and debug checks.
            Assert.False(MLSQueryInfoOperation<LogMessage>.IsMatch(infos, new LogMessage()));
            Assert.True(MLSQueryInfoOperation<MRCLogMessage>.IsMatch(infos, ref batch));
            Assert.Equal(new[] { pumpError, mud }, batch);
            // When no message matches, the batch is emptied and false is returned.
            Assert.False(MLSQueryInfoOperation<MRCLogMessage>.IsMatch(infos, ref none));
            Assert.Empty(none);
        }

        [Fact]
        public void DebugMessagesAreDroppedWhenTheMRCOptsOut()
        {
            MRCLogMessage plain = Message(MLSMessageTypes.Information, DebugTypes.False, "Pump", "Tool");
            MRCLogMessage debug = Message(MLSMessageTypes.Information, DebugTypes.True, "Pump", "Tool");
            ICollection<MRCLogMessage> batch = new Collection<MRCLogMessage> { debug, plain };
            ICollection<MRCLogMessage> debugOnly = new Collection<MRCLogMessage> { debug };

            // The flag drops debug messages when true and lets them through when false. The batch
            // overload keeps only non-debug messages and returns false when none remain.
            Assert.True(MLSDebugOperation<MRCLogMessage>.IsMatch(true, plain));
            Assert.False(MLSDebugOperation<MRCLogMessage>.IsMatch(true, debug));
            Assert.True(MLSDebugOperation<MRCLogMessage>.IsMatch(false, debug));
            Assert.False(MLSDebugOperation<LogMessage>.IsMatch(false, new LogMessage()));
            Assert.True(MLSDebugOperation<MRCLogMessage>.IsMatch(true, ref batch));
            Assert.Same(plain, batch.Single());
            Assert.False(MLSDebugOperation<MRCLogMessage>.IsMatch(true, ref debugOnly));
        }

        [Fact]
        public void MandatoryQueryChecksRecordDescriptionWellAndRun()
        {
            // The run comparison is passed in. Here it also treats the query run '2' and the
            // message run 'Run 2' as the same.
            Func<string, string, bool> runAlias = (run, alias) => run == alias || (run == "2" && alias == "Run 2");
            MRCLogMessage message = Located("MLS Log", "Rig floor", "Well A", "Run 2");

            // Record and well must be equal, and the description matches without regard to case.
            // The delegate receives the query run first and the message run second; only that
            // order makes runAlias return true here.
            Assert.True(MLSMandatoryQueryOperation<MRCLogMessage>.IsMatch("MLS Log", "RIG FLOOR", "Well A", "2", message, runAlias));
            Assert.False(MLSMandatoryQueryOperation<MRCLogMessage>.IsMatch("Other", "Rig floor", "Well A", "2", message, runAlias));
            Assert.False(MLSMandatoryQueryOperation<MRCLogMessage>.IsMatch("MLS Log", "Office", "Well A", "2", message, runAlias));
            Assert.False(MLSMandatoryQueryOperation<MRCLogMessage>.IsMatch("MLS Log", "Rig floor", "Well B", "2", message, runAlias));
            Assert.False(MLSMandatoryQueryOperation<MRCLogMessage>.IsMatch("MLS Log", "Rig floor", "Well A", "3", message, runAlias));
            // A run of '-1' on either side is refused even when the delegate accepts every pair.
            // An empty message description does not match a given one.
            Assert.False(MLSMandatoryQueryOperation<MRCLogMessage>.IsMatch("MLS Log", "Rig floor", "Well A", "-1", message, (run, alias) => true));
            Assert.False(MLSMandatoryQueryOperation<MRCLogMessage>.IsMatch("MLS Log", "Rig floor", "Well A", "2", Located("MLS Log", "Rig floor", "Well A", "-1"), (run, alias) => true));
            Assert.False(MLSMandatoryQueryOperation<MRCLogMessage>.IsMatch("MLS Log", "Rig floor", "Well A", "2", Located("MLS Log", "", "Well A", "Run 2"), runAlias));
            Assert.False(MLSMandatoryQueryOperation<LogMessage>.IsMatch("MLS Log", "Rig floor", "Well A", "2", new LogMessage(), runAlias));
        }

        [Fact]
        public void MandatoryQueryTakesTheMachineNameForAnEmptyDescription()
        {
            // With a null query description, only the message whose description is this machine's
            // name is expected to match.
            MRCLogMessage local = Located("MLS Log", Environment.MachineName, "Well A", "2");
            MRCLogMessage remote = Located("MLS Log", "Elsewhere", "Well A", "2");
            ICollection<MRCLogMessage> batch = new Collection<MRCLogMessage> { remote, local };

            Assert.True(MLSMandatoryQueryOperation<MRCLogMessage>.IsMatch("MLS Log", null, "Well A", "2", ref batch, (run, alias) => run == alias));
            Assert.Same(local, batch.Single());
        }

        [Fact]
        public void RealTimeOperationFollowsTheReceiveNewSwitch()
        {
            MRCLogMessage message = Message(MLSMessageTypes.Data, DebugTypes.False, "Pump", "Tool");
            ICollection<MRCLogMessage> batch = new Collection<MRCLogMessage> { message };
            ICollection<MRCLogMessage> empty = new Collection<MRCLogMessage>();

            // With ReceiveNew true the message passes; with false it does not. A null message
            // never matches, and an empty batch gives false.
            Assert.True(MLSRealTimeOperation<MRCLogMessage>.IsMatch(true, message));
            Assert.False(MLSRealTimeOperation<MRCLogMessage>.IsMatch(false, message));
            Assert.False(MLSRealTimeOperation<MRCLogMessage>.IsMatch(true, (MRCLogMessage)null));
            Assert.True(MLSRealTimeOperation<MRCLogMessage>.IsMatch(true, ref batch));
            Assert.False(MLSRealTimeOperation<MRCLogMessage>.IsMatch(false, ref batch));
            Assert.False(MLSRealTimeOperation<MRCLogMessage>.IsMatch(true, ref empty));
        }

        [Fact]
        public void PublishFilterHoldsItsElementsUnderTheGlobalKeys()
        {
            MessageQueryInfo[] infos = { new MessageQueryInfo() };
            MLSKeyNode keyNode = new MLSKeyNode("Tool");
            // The history constructor stores its arguments under the KEY_ constants; KEY_RTSIGNAL
            // starts as false.
            MLSThreadPublishFilter history = new MLSThreadPublishFilter("MLS Log", "Rig floor", "Well A", "2", true, infos);
            MLSThreadPublishFilter keys = new MLSThreadPublishFilter(keyNode, true);

            Assert.Same(infos, history.GetFilterElement(GlobalConstants.KEY_QUERYINFOS));
            Assert.Equal(new object[] { "MLS Log", "Rig floor", "Well A", "2", true, false },
                new[] { GlobalConstants.KEY_RECORD, GlobalConstants.KEY_DESCRIPTION, GlobalConstants.KEY_WELL, GlobalConstants.KEY_RUN, GlobalConstants.KEY_RECEIVENEW, GlobalConstants.KEY_RTSIGNAL }
                    .Select(history.GetFilterElement));
            // The key-node constructor stores the node and the debug flag. Elements it does not
            // set read as an empty string for the well and as null for the query infos.
            Assert.Same(keyNode, keys.GetFilterElement(GlobalConstants.KEY_MLSKEYNODE));
            Assert.Equal(true, keys.GetFilterElement(GlobalConstants.KEY_DEBUGFLAG));
            Assert.Equal(string.Empty, keys.GetFilterElement(GlobalConstants.KEY_WELL));
            Assert.Null(keys.GetFilterElement(GlobalConstants.KEY_QUERYINFOS));
        }

        [Fact]
        public void PublishFilterReplacesAnElementOnlyWhenToldToOverride()
        {
            MLSThreadPublishFilter filter = new MLSThreadPublishFilter(new MLSKeyNode("Tool"), false);

            // Adding with override true inserts or replaces. Adding an existing key without
            // override throws ArgumentException and keeps the old value.
            filter.AddFilterElement(GlobalConstants.KEY_RTSIGNAL, true, true);
            Assert.Equal(true, filter.GetFilterElement(GlobalConstants.KEY_RTSIGNAL));
            Assert.Throws<ArgumentException>(() => filter.AddFilterElement(GlobalConstants.KEY_RTSIGNAL, false, false));
            Assert.Equal(true, filter.GetFilterElement(GlobalConstants.KEY_RTSIGNAL));

            filter.AddFilterElement("Extra", 1, false);
            // Removing a key that is already gone does not throw, and a missing key reads as null.
            filter.RemoveElement("Extra");
            filter.RemoveElement("Extra");
            Assert.Null(filter.GetFilterElement("Extra"));
        }

        [Fact]
        public void FilterInfosBuiltAlikeAreEqual()
        {
            // Both calls build the same content. Nulling one computer name and one application
            // name in each copy checks that null strings compare and hash alike.
            MRCFilterInfo first = MessageConverterTests.FilterInfo();
            MRCFilterInfo second = MessageConverterTests.FilterInfo();
            foreach (MRCFilterInfo info in new[] { first, second })
            {
                info.QueryInfos[0].ComputerName = null;
                info.QueryInfos[1].AppName = null;
            }
            // GetBytes is called on only one of the pair, and the two must still be equal
            // afterwards.
            MessageConverter.GetBytes(first);

            Assert.True(first.Equals((object)second));
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
            Assert.True(first.EqualsExceptBoolean(second));
            Assert.False(first.Equals(new object()));
            Assert.False(first.Equals((MRCFilterInfo)null));

            // Sharing one query-info list keeps the hashes equal. A different well name changes
            // the hash and breaks equality.
            second.QueryInfos = first.QueryInfos;
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
            second.WellName = "Well B";
            Assert.NotEqual(first.GetHashCode(), second.GetHashCode());
            Assert.False(first.Equals(second));
        }

        [Fact]
        public void FilterInfosDifferInTheirQueryInfos()
        {
            MRCFilterInfo first = MessageConverterTests.FilterInfo();
            MRCFilterInfo second = MessageConverterTests.FilterInfo();

            // One extra key in a query info makes both checks fail. A shorter list, or a null list
            // against a set one, also differs; two null lists are equal.
            second.QueryInfos[1].Filter.Add("Pump");
            Assert.False(first.Equals(second));
            Assert.False(first.EqualsExceptBoolean(second));

            second.QueryInfos = second.QueryInfos.Take(1).ToList();
            Assert.False(first.Equals(second));
            second.QueryInfos = null;
            Assert.False(first.Equals(second));
            first.QueryInfos = null;
            Assert.True(first.Equals(second));
        }

        [Fact]
        public void EqualsExceptBooleanIgnoresTheFlagsAndEmptyStrings()
        {
            MRCFilterInfo first = MessageConverterTests.FilterInfo();
            MRCFilterInfo second = MessageConverterTests.FilterInfo();
            // EqualsExceptBoolean ignores ReceiveNewData, the historical-log settings including
            // the maximum count, and null against empty Description. It does not ignore
            // LastReceivedMessage. Equals fails for the same pair.
            first.Description = null;
            second.Description = "";
            second.ReceiveNewData = false;
            second.GetHistoricalLogs = true;
            second.IsAsyncGetHistorical = false;
            second.GetHistoricalMaxCount = 1;

            Assert.True(first.EqualsExceptBoolean(second));
            Assert.False(first.Equals(second));

            second.LastReceivedMessage = "other";
            Assert.False(first.EqualsExceptBoolean(second));
        }

        [Fact]
        public void MessagesSortByGenerateTimeThenText()
        {
            // 'c' has GenerateTime 1 and the others 2, so c sorts first, then a before b by text.
            // CompareTo gives 0 for equal time and text.
            List<MRCLogMessage> messages = new[] { "b", "c", "a" }.Select(x => new MRCLogMessage { GenerateTime = x == "c" ? 1u : 2u, Message = x }).ToList();

            messages.Sort();

            Assert.Equal(new[] { "c", "a", "b" }, messages.Select(x => x.Message));
            Assert.Equal(0, messages[0].CompareTo(new MRCLogMessage { GenerateTime = 1u, Message = "c" }));
        }

        [Fact]
        public void TimeInfoComparesTimeAndZone()
        {
            DateTime time = new DateTime(2026, 12, 10, 8, 0, 0);
            // Equality needs both the time, to the second, and the zone to match. A different
            // index into the system zone list gives the other zone.
            TimeZoneInfo zone = TimeZoneInfo.GetSystemTimeZones()[1];
            TimeInfo info = new TimeInfo(time, zone);

            Assert.True(info.Equals(new TimeInfo(time, zone)));
            Assert.Equal(info.GetHashCode(), new TimeInfo(time, zone).GetHashCode());
            Assert.False(info.Equals(new TimeInfo(time.AddSeconds(1), zone)));
            Assert.False(info.Equals(new TimeInfo(time, TimeZoneInfo.GetSystemTimeZones()[0])));
            Assert.False(info.Equals(null));
            // ToString ends with the zone's own ToString text.
            Assert.EndsWith(zone.ToString(), info.ToString());
        }

        [Fact]
        public void TimeZoneIsAnIndexIntoTheSystemTimeZones()
        {
            // TimeZone is an index into TimeZoneInfo.GetSystemTimeZones(), and Zone is the zone at
            // that index. Setting -1 is expected to leave the index at 1.
            TimeInfo info = new TimeInfo { TimeZone = 1 };

            Assert.Equal(TimeZoneInfo.GetSystemTimeZones()[1], info.Zone);
            Assert.Equal(1, info.TimeZone);

            info.TimeZone = -1;
            Assert.Equal(1, info.TimeZone);
        }
    }
}
