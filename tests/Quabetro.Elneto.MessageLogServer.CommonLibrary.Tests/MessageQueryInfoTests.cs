/*
 * Checks how MessageQueryInfo decides which log messages a query accepts. The MTD mask selects
 * message types and debug flags, and application and computer names must be equal unless the
 * filter's name is empty. Each key filter entry must match whole '|'-separated parts of a message
 * key. Test messages come from the Message helper, so only the type and debug flag vary unless a
 * test passes names. Further tests cover the key list to string round trip, value equality with a
 * matching hash code, and how StringCompare treats null.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    public class MessageQueryInfoTests
    {
        /// <summary>
        /// Fills in default names and key. The Message text is just the app name and the type
        /// joined by a space, e.g. "Pump Error".
        /// </summary>
        internal static MRCLogMessage Message(MLSMessageTypes type, DebugTypes debug, string app = "Pump", string computer = "RIG1", string key = "Tool|Read")
        {
            return new MRCLogMessage { MessageType = type, DebugType = debug, AppName = app, ComputerName = computer, Key = key, Message = app + " " + type };
        }

        [Fact]
        public void NewQueryInfoAcceptsEveryMessage()
        {
            // A default-constructed filter is expected to accept every listed type with either
            // debug flag, and any names and key through the three-argument overload.
            MessageQueryInfo info = new MessageQueryInfo();

            foreach (MLSMessageTypes type in new[] { MLSMessageTypes.Error, MLSMessageTypes.Data, MLSMessageTypes.UserComments })
            {
                Assert.True(info.Match(Message(type, DebugTypes.False)));
                Assert.True(info.Match(Message(type, DebugTypes.True)));
            }
            Assert.True(info.Match("AnyApp", "AnyComputer", "Any|Key"));
        }

        [Fact]
        public void MaskSelectsMessageTypesAndDebugFlags()
        {
            // Message type flags sit in the low bits of MTD and debug flags 16 bits higher, so
            // this mask selects Warning and Error only when the debug flag is False.
            MessageQueryInfo info = new MessageQueryInfo
            {
                MTD = (int)(MLSMessageTypes.Warning | MLSMessageTypes.Error) | ((int)DebugTypes.False << 16)
            };

            Assert.True(info.Match(Message(MLSMessageTypes.Warning, DebugTypes.False)));
            Assert.True(info.Match(Message(MLSMessageTypes.Error, DebugTypes.False)));
            // Information fails on the type bits, while the Warning with DebugTypes.True on the
            // next line fails on the debug bits alone.
            Assert.False(info.Match(Message(MLSMessageTypes.Information, DebugTypes.False)));
            Assert.False(info.Match(Message(MLSMessageTypes.Warning, DebugTypes.True)));
        }

        [Fact]
        public void NamesMustBeEqualUnlessEmpty()
        {
            // An empty ComputerName acts as a wildcard, so RIG1 and RIG2 both pass, but AppName
            // "Pump" still rejects "Mixer".
            MessageQueryInfo info = new MessageQueryInfo { AppName = "Pump", ComputerName = "" };

            Assert.True(info.Match("Pump", "RIG1", "Tool"));
            Assert.True(info.Match("Pump", "RIG2", "Tool"));
            Assert.False(info.Match("Mixer", "RIG1", "Tool"));

            info.ComputerName = "RIG1";
            Assert.False(info.Match("Pump", "RIG2", "Tool"));
        }

        [Fact]
        public void KeysMatchWholePartsOfAnyFilterEntry()
        {
            // Entries match whole parts only: "Tool|Read" accepts "Tool|Read|Gamma" but not
            // "Tool|Reader", and "Pump" accepts "Pump|Start" but not "Pumps".
            MessageQueryInfo info = new MessageQueryInfo { Filter = new List<string> { "Tool|Read", "Pump" } };

            Assert.True(info.Match("App", "PC", "Tool|Read|Gamma"));
            Assert.True(info.Match("App", "PC", "Pump|Start"));
            Assert.False(info.Match("App", "PC", "Tool|Reader"));
            Assert.False(info.Match("App", "PC", "Pumps"));
            // With a filter set, a null key is rejected.
            Assert.False(info.Match("App", "PC", null));

            info.Filter = new List<string> { GlobalConstants.ALLKEY };
            Assert.True(info.Match("App", "PC", "Whatever|Key"));
        }

        [Fact]
        public void KeyStringRoundTripsKeysThatHoldTheKeyDivision()
        {
            // Keys that contain '|' themselves must come back intact from the single string, and
            // "ALL" must come back as an ordinary key.
            List<string> keys = new List<string> { "Tool|Read|Gamma", "Pump", "ALL" };

            string keyString = MessageQueryInfo.Convert2KeyString(keys);

            Assert.Equal(keys, MessageQueryInfo.Convert2KeyList(keyString));
            // An empty list and a null list both unpack to an empty list.
            Assert.Empty(MessageQueryInfo.Convert2KeyList(MessageQueryInfo.Convert2KeyString(new List<string>())));
            Assert.Empty(MessageQueryInfo.Convert2KeyList(MessageQueryInfo.Convert2KeyString(null)));
        }

        [Fact]
        public void EqualityComparesMaskNamesAndKeys()
        {
            // Separately built instances with equal mask, names and key lists must be equal and
            // hash alike, so the key lists are compared by content.
            MessageQueryInfo first = new MessageQueryInfo { AppName = "Pump", ComputerName = "RIG1", MTD = 3, Filter = new List<string> { "Tool|Read" } };
            MessageQueryInfo second = new MessageQueryInfo { AppName = "Pump", ComputerName = "RIG1", MTD = 3, Filter = new List<string> { "Tool|Read" } };

            Assert.True(first.Equals(second));
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
            // A null name and an empty name count as equal, the same way StringCompare treats
            // them.
            Assert.True(new MessageQueryInfo { AppName = null, ComputerName = "" }.Equals(new MessageQueryInfo { AppName = "", ComputerName = null }));

            // Adding to second's list after construction makes the two unequal. The
            // first.Filter.ToList() calls below give each instance its own copy of the list.
            second.Filter.Add("Pump");
            Assert.False(first.Equals(second));
            Assert.False(first.Equals(new MessageQueryInfo { AppName = "Pump", ComputerName = "RIG1", MTD = 7, Filter = first.Filter.ToList() }));
            Assert.False(first.Equals(new MessageQueryInfo { AppName = "Mixer", ComputerName = "RIG1", MTD = 3, Filter = first.Filter.ToList() }));
            Assert.False(first.Equals(null));
        }

        [Fact]
        public void StringCompareTakesNullAndEmptyAsEqual()
        {
            // Null and "" are the same value here, but the comparison is case-sensitive, and null
            // still differs from any non-empty string.
            Assert.True(MessageQueryInfo.StringCompare(null, ""));
            Assert.True(MessageQueryInfo.StringCompare("Well A", "Well A"));
            Assert.False(MessageQueryInfo.StringCompare("Well A", "well a"));
            Assert.False(MessageQueryInfo.StringCompare(null, "Well A"));
        }
    }
}
