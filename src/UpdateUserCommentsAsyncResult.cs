/*
 * Holds the inputs and outcome of an asynchronous update of a user comment: the comment's
 * identifier, the new message text, the user's name and a success flag. The callback and state are
 * handed to the AsyncResult base.
 */
using System;
using System.Runtime.Serialization;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// this class to handle asynchronous result for update user comment
    /// </summary>
    public class UpdateUserCommentsAsyncResult : AsyncResult
    {
        /// <summary>
        /// These three strings are set through properties and are not checked here.
        /// </summary>
        private string m_uniqueID;

        private string m_userName;

        private string m_message;

        /// <summary>
        /// False until the update outcome is assigned.
        /// </summary>
        private bool m_Result;

        [DataMember]
        public string UniqueID
        {
            get { return m_uniqueID; }
            set { m_uniqueID = value; }
        }
        [DataMember]
        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }
        [DataMember]
        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }
        [DataMember]
        public bool Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }

        public UpdateUserCommentsAsyncResult(AsyncCallback callback, object state)
            : base(callback, state)
        {

        }
    }
}
