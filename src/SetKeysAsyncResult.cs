/*
 * Carries a key node, its string form and an address through an asynchronous set-keys call, plus a
 * success flag. The callback and state are kept by the AsyncResult base.
 */
using System;
using WCFCommunications.Interface;
using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Only the four DataMember properties below are serialized.
    /// </summary>
    [DataContract]
    public class SetKeysAsyncResult : AsyncResult
    {
        /// <summary>
        /// The node tree and the key string are separate fields, and neither is derived from the
        /// other here.
        /// </summary>
        private MLSKeyNode _keyNode;

        private string _keyString;

        private MLSAddress _address;

        /// <summary>
        /// False until the outcome is assigned.
        /// </summary>
        private bool m_Result;

        [DataMember]
        public MLSKeyNode KeyNode
        {
            get { return _keyNode; }
            set { _keyNode = value; }
        }

        [DataMember]
        public string KeyString
        {
            get { return _keyString; }
            set { _keyString = value; }
        }

        [DataMember]
        public MLSAddress Address
        {
            get { return _address; }
            set { _address = value; }
        }
        [DataMember]
        public bool Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }

        public SetKeysAsyncResult(AsyncCallback callback, object state)
            : base(callback, state)
        {

        }
    }
}
