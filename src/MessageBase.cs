/*
 * Base log message carrying a code, text, generation time, sender id and an MTD bit field that
 * packs the message type with debug and user-comment flags. MessageType and DebugType are views
 * over MTD: the getters decode it through ObjectUtility, and the setters rebuild it while keeping
 * the other flags. Only the first five properties are data members, so Record, Description,
 * WellName, RunNumber and the rest are not carried by the data contract. Messages sort by
 * generation time, then by text, and hash by their printed form.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Elneto.WITS.Common;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    [DataContract(Name = "b", Namespace = "m")]
    [Serializable]
    public class MessageBase:IComparable
    {
        #region Private Fields
        private string _message;
        private int _messageCode;
        private UInt32 _generateTime;
        private int _mTD;
        private MessageCodeContext _context;
        private int _mGCID;
        #endregion Private Fields
        #region Public Properties
        [DataMember(Name="i")]
        public int MGCID
        {
            get { return _mGCID; }
            set { _mGCID = value; }
        }
        [DataMember(Name = "t")]
        public int MTD
        {
            get { return _mTD; }
            set { _mTD = value; }
        }
        [DataMember(Name = "g")]
        public uint GenerateTime
        {
            get { return _generateTime;}
            set { _generateTime = value; }
        }
        [DataMember(Name = "c")]
        public int MessageCode
        {
            get { return _messageCode;}
            set { _messageCode = value; }
        }

        [DataMember(Name = "m")]
        public string Message
        {
            get { return _message;}
            set { _message = value; }
        }
        /// <summary>
        /// Not data members, so data-contract serialization does not carry them;
        /// MLSMandatoryQueryOperation matches on Record, Description, WellName and RunNumber.
        /// </summary>
        public string DBAddress { get; set; }
        public string Record { get; set; }
        public string Description { get; set; }
        public string WellName { get; set; }
        public string RunNumber { get; set; }
        public bool IsObsolete { get; set; }

        public MessageCodeContext Context
        {
            get
            {
                return _context;
            }
            set { _context = value; }
        }
        public MLSMessageTypes MessageType
        {
            get {
                return GetMTDMessageType();
            }
            set { SetMTDMessageType(value); }
        }
        public DebugTypes DebugType
        {
            get { return GetMTDDebug(); }
            set { SetMTDDebug(value); }
        }

        protected virtual MLSMessageTypes GetMTDMessageType()
        {
            return ObjectUtility.ConvertToMessageType(MTD);
        }

        protected virtual DebugTypes GetMTDDebug()
        {
            return ObjectUtility.ConvertToDebugType(MTD);
        }

        /// <summary>
        /// Keeps the type bits under GlobalConstants.MTDMessageType and sets MTDDebug when debug
        /// has the True flag. It re-adds MTDUserComments if bit 6 of the old MTD is set, and every
        /// other bit is cleared.
        /// </summary>
        protected virtual void SetMTDDebug(DebugTypes debug)
        {
            MTD = ((MTD & GlobalConstants.MTDMessageType) |
                   (StrongEnum<DebugTypes>.HasFlag(debug, DebugTypes.True) ? GlobalConstants.MTDDebug : 0) |
                   (((MTD >> 6) & 1) == 1 ? GlobalConstants.MTDUserComments : 0));
        }
        /// <summary>
        /// Stores ObjectUtility.GetLogarithm of the type's integer value, masked to the type bits,
        /// and carries over bits 5 and 6 of the old MTD as the debug and user-comment flags.
        /// </summary>
        protected virtual void SetMTDMessageType(MLSMessageTypes type)
        {
            MTD = (ObjectUtility.GetLogarithm((int)type) & GlobalConstants.MTDMessageType) |
                   (((MTD >> 5) & 1) == 1 ? GlobalConstants.MTDDebug : 0) |
                   (((MTD >> 6) & 1) == 1 ? GlobalConstants.MTDUserComments : 0);
        }
        #endregion Public Properties
        #region For debug
        public override string ToString()
        {

            StringBuilder result = new StringBuilder();
            result.AppendLine(string.Format("MGC ID: {0} ", this.MGCID));
            result.AppendLine(string.Format("Generate Time: {0} ", this.GenerateTime));
            result.AppendLine(string.Format("Message Code: {0} ", this.MessageCode));
            result.AppendLine(string.Format("Message Type: {0} ", this.MessageType));
            result.AppendLine(string.Format("Debug: {0} ", this.DebugType));
            result.AppendLine(string.Format("Message: {0} ", this.Message));

            return result.ToString();
        }

        /// <summary>
        /// Builds the full ToString text on each call, so only printed fields affect the hash;
        /// Context, Record and the other properties MessageBase does not print leave it unchanged.
        /// </summary>
        public override int GetHashCode()
        {
            return (ToString()).GetHashCode();
        }
        #endregion For debug

        #region IComparable 成员

        /// <summary>
        /// A null or non-MessageBase argument returns -1. Otherwise GenerateTime orders first (100
        /// before 200), then Message by ordinal comparison, so at equal times "abc" precedes "abd"
        /// and a null message precedes any text.
        /// </summary>
        public int CompareTo(object obj)
        {
            MessageBase m = obj as MessageBase;
            if (m == null)
            {
                return -1;
            }
            if (GenerateTime != m.GenerateTime)
            {
                return GenerateTime.CompareTo(m.GenerateTime);
            }
            if (Message != m.Message)
            {
                return string.CompareOrdinal(Message, m.Message);
            }
            return 0;
        }

        #endregion
    }
}
