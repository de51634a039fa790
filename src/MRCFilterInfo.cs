/*
 * Serializable description of a client's log subscription: server, record, description, well and
 * run to match, an optional list of MessageQueryInfo filters, and a time window. It also holds
 * historical-fetch settings and the bookkeeping of the last received and selected messages. Equals
 * compares every field except LastIndexInAdi, with the filter list compared item by item, and
 * GetHashCode mixes that same set of fields. EqualsExceptBoolean is a looser comparison that skips
 * the flags and the historical count. Both constructors set the identity fields and turn
 * asynchronous historical fetching on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// The short contract and member names are the serialized form, so renaming any of them changes
    /// what peers must send and read.
    /// </summary>
    [DataContract(Name = "ri", Namespace = "m")]
    [Serializable]
    public class MRCFilterInfo
    {
        #region Private Fields
        /// <summary>
        /// Compared element by element in Equals(IList), but only its Count feeds GetHashCode.
        /// </summary>
        private IList<MessageQueryInfo> _queryInfos;
        private bool _getHistoricalLogs;
        private bool _receiveNewData;
        private int _getHistoricalMaxCount;
        private bool _isAsyncGetHistorical;
        private string _lastReceivedMessage;
        private string _lastDebugReceivedMessage;
        private uint _lastIndexInAdi;
        #endregion Private Fields
        [DataMember(Name = "i")]
        public uint LastIndexInAdi
        {
            get { return _lastIndexInAdi; }
            set { _lastIndexInAdi = value; }
        }
        [DataMember(Name = "s")]
        public string Server { get; set; }
        /// <summary>
        /// _record defaults to GlobalConstants.ADI_MLS_LOGRECORD, but both constructors overwrite
        /// it with the argument, even when that is null.
        /// </summary>
        [DataMember(Name="r")]
        public string Record {
            get { return _record; }
            set { _record = value; }
        }
        [DataMember(Name = "d")]
        public string Description { get; set; }
        [DataMember(Name = "w")]
        public string WellName { get; set; }
        [DataMember(Name = "n")]
        public string RunNumber { get; set; }

        [DataMember(Name = "q")]
        public IList<MessageQueryInfo> QueryInfos
        {
            get { return _queryInfos; }
            set { _queryInfos = value; }
        }

        /// <summary>
        /// Start and End default to DateTime.MinValue and DateTime.MaxValue, so an unset window
        /// spans all times.
        /// </summary>
        [DataMember(Name = "t")]
        public DateTime Start
        {
            get { return _start; }

            set { _start = value; }
        }

        [DataMember(Name = "e")]
        public DateTime End
        {
            get { return _end; }
 
            set { _end = value; }
        }

        /// <summary>
        /// LastReceived, LastDebugReceived and LastSelectedTimeStamp default to DateTime.MinValue,
        /// which sorts before any real timestamp.
        /// </summary>
        [DataMember(Name = "l")]
        public DateTime LastReceived
        {
            get { return _lastReceived; }

            set { _lastReceived = value; }
        }

        [DataMember(Name = "lt")]
        public DateTime LastSelectedTimeStamp
        {
            get { return _lastSelectedTimeStamp; }

            set { _lastSelectedTimeStamp = value; }
        }

        [DataMember(Name = "lm")]
        public string LastSelectedMessage
        {
            get { return _lastSelectedMessage; }

            set { _lastSelectedMessage = value; }
        }

        [DataMember(Name = "g")]
        public bool GetHistoricalLogs
        {
            get { return _getHistoricalLogs; }
            set { _getHistoricalLogs = value; }
        }

        [DataMember(Name = "m")]
        public string LastReceivedMessage
        {
            get { return _lastReceivedMessage; }
            set { _lastReceivedMessage = value; }
        }


        [DataMember(Name = "dr")]
        public DateTime LastDebugReceived
        {
            get { return _lastDebugReceived; }
            set { _lastDebugReceived = value; }
        }

        [DataMember(Name = "dm")]
        public string LastDebugReceivedMessage
        {
            get { return _lastDebugReceivedMessage; }
            set { _lastDebugReceivedMessage = value; }
        }

        [DataMember(Name = "a")]
        public bool ReceiveNewData
        {
            get { return _receiveNewData; }
            set { _receiveNewData = value; }
        }

        [DataMember(Name = "gc")]
        public int GetHistoricalMaxCount
        {
            get { return _getHistoricalMaxCount; }
            set { _getHistoricalMaxCount = value; }
        }

        /// <summary>
        /// Not a DataMember, so it is never serialized. Constructors set it to true, but
        /// DataContractSerializer builds instances without running constructors or field
        /// initializers, leaving it false after such deserialization.
        /// </summary>
        public bool IsAsyncGetHistorical
        {
            get { return _isAsyncGetHistorical; }
            set { _isAsyncGetHistorical = value; }
        }

        #region Constructors
        #region Private Fields
        /// <summary>
        /// These initializers run before either constructor body, so the defaults hold only for
        /// members the constructor does not assign.
        /// </summary>
        private DateTime _start = DateTime.MinValue;
        private DateTime _end = DateTime.MaxValue;
        private string _record = GlobalConstants.ADI_MLS_LOGRECORD;
        private int _getHistoricalCountForEachTime = 1;
        private DateTime _lastReceived = DateTime.MinValue;
        private DateTime _lastDebugReceived = DateTime.MinValue;
        private DateTime _lastSelectedTimeStamp = DateTime.MinValue;
        private string _lastSelectedMessage = string.Empty;
        #endregion Private Fields
        /// <summary>
        /// Arguments are stored without validation, and QueryInfos stays null unless the other
        /// constructor supplies it.
        /// </summary>
        public MRCFilterInfo(string server,string record, string description, string wellName, string runNumber)
        {
            Server = server;
            Record = record;
            Description = description;
            WellName = wellName;
            RunNumber = runNumber;
            _isAsyncGetHistorical = true;
        }

        /// <summary>
        /// The list is stored by reference, so later changes the caller makes to it are seen by
        /// this filter and by its equality checks.
        /// </summary>
        public MRCFilterInfo(string server,string record, string description, string wellName, string runNumber, IList<MessageQueryInfo> queryInfos)
            : this(server,record,description,wellName,runNumber)
        {
            QueryInfos = queryInfos;
            
        }
        #endregion Constructors
       
        #region For debug
		/// <summary>
		/// Requires the exact runtime type MRCFilterInfo, so an instance of a derived type is never
		/// equal; otherwise the typed Equals decides.
		/// </summary>
		public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj.GetType() == typeof (MRCFilterInfo) && Equals((MRCFilterInfo) obj);
        }

        /// <summary>
        /// Like Equals, but it ignores GetHistoricalLogs, ReceiveNewData, IsAsyncGetHistorical and
        /// GetHistoricalMaxCount, and it compares strings through MessageQueryInfo.StringCompare
        /// instead of ordinal equality.
        /// </summary>
        public bool EqualsExceptBoolean(MRCFilterInfo other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Equals(other._queryInfos) binds to the Equals(IList) overload, comparing this
            // instance's QueryInfos with the other instance's list.
            return Equals(other._queryInfos) && other._start.Equals(_start) &&
                   other._end.Equals(_end) && other._lastReceived.Equals(_lastReceived) &&
                   MessageQueryInfo.StringCompare(other._lastReceivedMessage, _lastReceivedMessage) && other._lastDebugReceived.Equals(_lastDebugReceived) &&
                   MessageQueryInfo.StringCompare(other._lastDebugReceivedMessage, _lastDebugReceivedMessage) && MessageQueryInfo.StringCompare(other._record, _record) && 
                   MessageQueryInfo.StringCompare(other.Server, Server) && MessageQueryInfo.StringCompare(other.Description, Description) && 
                   MessageQueryInfo.StringCompare(other.WellName, WellName) && MessageQueryInfo.StringCompare(other.RunNumber, RunNumber) && 
                   MessageQueryInfo.StringCompare(other.LastSelectedMessage, LastSelectedMessage) && Equals(other.LastSelectedTimeStamp, LastSelectedTimeStamp);
        }

        public bool Equals(MRCFilterInfo other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The two-argument Equals calls are static object.Equals, which treats two nulls as
            // equal and compares strings by value, ordinally. LastIndexInAdi takes part in no
            // comparison.
            return Equals(other._queryInfos) && other._start.Equals(_start) &&
                   other._end.Equals(_end) && other._lastReceived.Equals(_lastReceived) && other._getHistoricalLogs.Equals(_getHistoricalLogs) && 
                   Equals(other._lastReceivedMessage, _lastReceivedMessage) && other._lastDebugReceived.Equals(_lastDebugReceived) &&
                   Equals(other._lastDebugReceivedMessage, _lastDebugReceivedMessage) && other._receiveNewData.Equals(_receiveNewData) && 
                   Equals(other._record, _record) && Equals(other.Server, Server) && Equals(other.Description, Description) && 
                   Equals(other.WellName, WellName) && Equals(other.RunNumber, RunNumber) && 
                   Equals(other.GetHistoricalMaxCount, GetHistoricalMaxCount) && Equals(other.IsAsyncGetHistorical, IsAsyncGetHistorical) && 
                   Equals(other.LastSelectedMessage, LastSelectedMessage) && Equals(other.LastSelectedTimeStamp, LastSelectedTimeStamp);
        }

        /// <summary>
        /// Mixes in each field by multiplying the running value by 397 and XOR-ing the next hash,
        /// with overflow wrapping in the default unchecked context. For example, with no query
        /// infos the seed is 0, so the first step leaves just _start's hash. Because every field is
        /// mutable, an instance must not change while it is a key in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = _queryInfos != null ? _queryInfos.Count : 0;
            hash = (hash * 397) ^ _start.GetHashCode();
            hash = (hash * 397) ^ _end.GetHashCode();
            hash = (hash * 397) ^ _lastReceived.GetHashCode();
            hash = (hash * 397) ^ _lastDebugReceived.GetHashCode();
            hash = (hash * 397) ^ _getHistoricalLogs.GetHashCode();
            hash = (hash * 397) ^ (_lastReceivedMessage != null ? _lastReceivedMessage.GetHashCode() : 0);
            hash = (hash * 397) ^ (_lastDebugReceivedMessage != null ? _lastDebugReceivedMessage.GetHashCode() : 0);
            hash = (hash * 397) ^ _receiveNewData.GetHashCode();
            hash = (hash * 397) ^ (_record != null ? _record.GetHashCode() : 0);
            hash = (hash * 397) ^ (Server != null ? Server.GetHashCode() : 0);
            hash = (hash * 397) ^ (Description != null ? Description.GetHashCode() : 0);
            hash = (hash * 397) ^ (WellName != null ? WellName.GetHashCode() : 0);
            hash = (hash * 397) ^ (RunNumber != null ? RunNumber.GetHashCode() : 0);
            hash = (hash * 397) ^ GetHistoricalMaxCount.GetHashCode();
            hash = (hash * 397) ^ IsAsyncGetHistorical.GetHashCode();
            hash = (hash * 397) ^ _lastSelectedTimeStamp.GetHashCode();
            hash = (hash * 397) ^ (_lastSelectedMessage != null ? _lastSelectedMessage.GetHashCode() : 0);
            return hash;
        }

        /// <summary>
        /// Null against null is equal and null against non-null is not. Otherwise the counts must
        /// agree and the items must be equal pairwise in order, so [a, b] and [b, a] differ.
        /// </summary>
        public bool Equals(IList<MessageQueryInfo> other)
        {
            if (ReferenceEquals(QueryInfos, other))
            {
                return true;
            }
            if (other == null && QueryInfos == null)
            {
                return true;
            }
            if ((other != null && QueryInfos == null) || (other == null && QueryInfos != null))
            {
                return false;
            }
            if (QueryInfos.Count != other.Count)
            {
                return false;
            }
            for (int i = 0; i < QueryInfos.Count; i++)
            {
                if (!QueryInfos[i].Equals(other[i]))
                {
                    return false;
                }
            }
            return true;
        }
		#endregion For debug
    }
}
