/*
 * Holds the outcome of an asynchronous delete of user comments. The callback and state go to the
 * AsyncResult base, while the comment identifier and the success flag are set through properties.
 */
using System;
using System.Runtime.Serialization;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public class DeleteUserCommentsAsyncResult : AsyncResult
    {
        private string m_uniqueID;

        /// <summary>
        /// Starts as false, so a result that is never assigned reads as a failed delete.
        /// </summary>
        private bool m_Result;

        [DataMember]
        public string UniqueID
        {
            get { return m_uniqueID; }
            set { m_uniqueID = value; }
        }
     
        [DataMember]
        public bool Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }

        public DeleteUserCommentsAsyncResult(AsyncCallback callback, object state)
            : base(callback, state)
        {

        }
    }
}
