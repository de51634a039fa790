/*
 * Carries a message of type T, or a batch of them, through an asynchronous send, along with its
 * destination details. The callback and state go to the AsyncResult base. The remaining fields are
 * set through properties and serialized as data members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// class to hold the result set for the queue request
    /// </summary>
    [DataContract]
    public class SendMessageAsyncResult<T> : AsyncResult
    {
        /// <summary>
        /// Single-message payload. The batch payload is held separately in m_BatchMessage.
        /// </summary>
        private T m_Message;

        /// <summary>
        /// False until the send outcome is assigned.
        /// </summary>
        private bool m_Result;

        /// <summary>
        /// These three strings are carried with the message as given. Nothing here checks them.
        /// </summary>
        private string m_dbAdress;

        private string m_well;

        private string m_runNumber;

        private ICollection<T> m_BatchMessage;

        [DataMember]
        public T Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }
     
        /// <summary>
        /// May stay null when only a single Message is sent, so readers should check it before
        /// enumerating.
        /// </summary>
        [DataMember]
        public ICollection<T> BatchMessage
        {
            get { return m_BatchMessage; }
            set { m_BatchMessage = value; }
        }

        [DataMember]
        public bool Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }

        [DataMember]
        public string DBAdress
        {
            get { return m_dbAdress; }
            set { m_dbAdress = value; }
        }

        [DataMember]
        public string Well
        {
            get { return m_well; }
            set { m_well = value; }
        }

        [DataMember]
        public string RunNumber
        {
            get { return m_runNumber; }
            set { m_runNumber = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendMessageAsyncResult{T}"/> class.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="state">The state.</param>
        public SendMessageAsyncResult(AsyncCallback callback, object state) : base(callback, state)
        {
            
        }

    }
}
