/*
 * Holds a heartbeat message and the success flag of an asynchronous heartbeat call. The caller's
 * callback and state are kept by the AsyncResult base.
 */
using System;
using System.Runtime.Serialization;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// With DataContract on the class, only members marked DataMember are serialized: here these
    /// are the two public properties, not the backing fields.
    /// </summary>
    [DataContract]
    public class HeartbeatAsyncResult : AsyncResult
    {
        private HeartbeatMessage m_heartbeatMessage;

        private bool m_Result;
      
        [DataMember]
        public HeartbeatMessage HeartbeatMessage
        {
            get { return m_heartbeatMessage; }
            set { m_heartbeatMessage = value; }
        }

        [DataMember]
        public bool Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }

        public HeartbeatAsyncResult(AsyncCallback callback, object state) : base(callback, state)
        {
            
        }
    }
}
