/*
 * Holds the log messages returned by an asynchronous fetch of all user comments. The callback and
 * state are handed to the AsyncResult base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public class GetAllUserCommentsAsyncResult<T> : AsyncResult
    {
        /// <summary>
        /// Stays null until the collection is assigned, so readers cannot treat a missing result as
        /// an empty one.
        /// </summary>
        private ICollection<LogMessage> m_Result;

        [DataMember]
        public ICollection<LogMessage> Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }


        public GetAllUserCommentsAsyncResult(AsyncCallback callback, object state)
            : base(callback, state)
        {
            
        }
    }
}
