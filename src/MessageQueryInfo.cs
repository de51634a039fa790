using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// One query of an MRC: the applications, computers, keys and message kinds it wants.
    /// </summary>
    [DataContract(Name = "qi", Namespace = "m")]
    [Serializable]
    public class MessageQueryInfo
    {
        /// <summary>
        /// Separates the keys in the key string; the keys themselves hold '|' between their parts.
        /// </summary>
        private const char KeySeparator = ';';

        /// <summary>
        /// Initializes a new instance of the MessageQueryInfo class, accepting all messages.
        /// </summary>
        public MessageQueryInfo()
        {
            // A new query starts with every bit of the three MTD groups set, so it accepts every
            // message until the mask is narrowed.
            MTD = GlobalConstants.MTD_QueryInfo_MessageType | GlobalConstants.MTD_QueryInfo_Debug | GlobalConstants.MTD_QueryInfo_UserComments;
            Filter = new List<string>();
        }

        /// <summary>
        /// Gets or sets the application wanted; empty accepts any.
        /// </summary>
        [DataMember(Name = "a")]
        public string AppName { get; set; }

        /// <summary>
        /// Gets or sets the computer wanted; empty accepts any.
        /// </summary>
        [DataMember(Name = "p")]
        public string ComputerName { get; set; }

        /// <summary>
        /// Gets or sets the mask of the message types (bits 0-15) and debug types (bits 16-18) wanted.
        /// </summary>
        [DataMember(Name = "t")]
        public int MTD { get; set; }

        /// <summary>
        /// Gets or sets the keys wanted; none accepts any.
        /// </summary>
        [DataMember(Name = "k")]
        public List<string> Filter { get; set; }

        /// <summary>
        /// Compares two strings, taking null and empty as equal.
        /// </summary>
        public static bool StringCompare(string first, string second)
        {
            // Ordinal and case-sensitive; only null and empty are folded together.
            return string.Equals(first ?? string.Empty, second ?? string.Empty);
        }

        /// <summary>
        /// Joins the keys into one string.
        /// </summary>
        public static string Convert2KeyString(IEnumerable<string> filter)
        {
            // A null list gives an empty string, so Equals treats a null Filter and an empty one
            // alike.
            return filter == null ? string.Empty : string.Join(KeySeparator.ToString(), filter);
        }

        /// <summary>
        /// Splits a key string into its keys.
        /// </summary>
        public static List<string> Convert2KeyList(string keys)
        {
            // Empty entries are dropped: "a;;b;" gives two keys, and null or empty input gives an
            // empty list.
            return (keys ?? string.Empty).Split(new[] { KeySeparator }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Tells whether the message type and debug flag of a message are wanted.
        /// </summary>
        public bool Match(MessageBase message)
        {
            // Each group is masked on its own, and both must share a bit with the message. The
            // debug type is shifted by 16 to line up with the debug bits of MTD.
            return (MTD & GlobalConstants.MTD_QueryInfo_MessageType & (int)message.MessageType) != 0
                && (MTD & GlobalConstants.MTD_QueryInfo_Debug & ((int)message.DebugType << 16)) != 0;
        }

        /// <summary>
        /// Tells whether messages of an application, computer and key are wanted.
        /// </summary>
        public bool Match(string appName, string computerName, string key)
        {
            // Name tests are case-sensitive. A null or empty Filter accepts any key; otherwise one
            // key must match.
            return (string.IsNullOrEmpty(AppName) || string.Equals(AppName, appName))
                && (string.IsNullOrEmpty(ComputerName) || string.Equals(ComputerName, computerName))
                && (Filter == null || Filter.Count == 0 || Filter.Any(x => MLSKeysOperation<MessageBase>.IsMatch(x, key)));
        }

        public override bool Equals(object obj)
        {
            MessageQueryInfo other = obj as MessageQueryInfo;
            // Filters are compared as joined strings, so key order matters. A single key "a;b"
            // also equals the two keys "a" and "b".
            return other != null && other.MTD == MTD && StringCompare(other.AppName, AppName)
                && StringCompare(other.ComputerName, ComputerName)
                && Convert2KeyString(other.Filter) == Convert2KeyString(Filter);
        }

        public override int GetHashCode()
        {
            // Only fields whose equality is plain are hashed. Leaving out the names keeps the hash
            // consistent with Equals, where null and empty names count as equal.
            return (MTD * 397) ^ Convert2KeyString(Filter).GetHashCode();
        }
    }
}
