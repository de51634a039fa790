using System;
using System.Net.Security;
using System.ServiceModel;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Heartbeat interface.
    /// </summary>
    [ServiceContract(Namespace = "m",
                     CallbackContract = typeof(IHBC),
                     ProtectionLevel = ProtectionLevel.None)]
    [CyclicReferencesAware(true, int.MaxValue)]
    public interface IHB
    {
        /// <summary>
        /// One-way, so the caller gets no reply or fault back, unlike Heartbeat. The wire name is
        /// "shb", so renaming the method leaves the contract unchanged.
        /// </summary>
        [OperationContract(Name = "shb", IsOneWay = true)]
        void SyncHeartbeat(HeartbeatMessage hb);
        
        /// <summary>
        /// Synchronize sending the heart beat and heart beat.
        /// </summary>
        /// <param name="hb"></param>
        [OperationContract]
        bool Heartbeat(HeartbeatMessage hb);

        /// <summary>
        /// Asynchronize sending the heart beat and heart beat.
        /// </summary>
        /// <param name="hb"></param>
        /// <param name="callback"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginHeartbeat(HeartbeatMessage hb, AsyncCallback callback, object state);
        /// <summary>
        /// Completes BeginHeartbeat. Under AsyncPattern the End method carries no OperationContract
        /// attribute of its own.
        /// </summary>
        bool EndHeartbeat(IAsyncResult aResult);
    }
}
