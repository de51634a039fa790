/*
 * Defines the duplex contract a receiving client uses to subscribe by address and filter, to
 * handshake for ids and common codes, and to choose batch delivery. Messages then flow back
 * through IMRCC<MRCLogMessage> callbacks.
 */
using System;
using System.ServiceModel;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Utility.Persistent;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.ServiceContract
{
    [ServiceContract(Namespace = "m", CallbackContract = typeof(IMRCC<MRCLogMessage>))]
    [CyclicReferencesAware(true, int.MaxValue)]
    public interface IMRC<T>
    {
        // NOTE: Subscribe for MSMLS or Datec Client is deprecated, use SubscribeForDex instead
        [OperationContract()]
        [Obsolete("Use SubscribeForDex instead")]
        bool Subscribe(MLSAddress address, MLSKeyNode filterKey, bool optoutDebug);
        /// <summary>
        /// Replaces the obsolete Subscribe, taking a single MRCFilterInfo in place of a key node
        /// and a debug opt-out flag.
        /// </summary>
        [OperationContract()]
        bool SubscribeForDex(MLSAddress address, MRCFilterInfo filterInfo);
        // NOTE: BeginSubscribe and EndSubscribe for MSMLS or Datec Client is deprecated.
        [OperationContract(AsyncPattern = true)]
        [Obsolete("Use SubscribeForDex instead")]
        IAsyncResult BeginSubscribe(MLSAddress address, MLSKeyNode filterKey, bool optoutDebug, AsyncCallback callback, object state);
        /// <summary>
        /// EndSubscribe has no OperationContract of its own; WCF pairs it with BeginSubscribe.
        /// Since no Name is set, both map to the same Subscribe operation as the sync method.
        /// </summary>
        bool EndSubscribe(IAsyncResult asyncResult);
        [OperationContract()]
        bool Unsubscribe(MLSAddress address);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUnsubscribe(MLSAddress address, AsyncCallback callback, object state);
        /// <summary>
        /// This pairing works the same way as EndSubscribe, so this pair and Unsubscribe are two
        /// client forms of one Unsubscribe operation.
        /// </summary>
        bool EndUnsubscribe(IAsyncResult asyncResult);
        [OperationContract()]
        MLSMGCID HandShake(string record, string description, string well, string runNumber, int lastMGCID);
        [OperationContract()]
        MLSCommonTextCode HandShakeForCommonCode(string record, string description, string well, string runNumber, int lastCodeID);
        [OperationContract()]
        void SetupBatchReceive(bool useBatch);
        // Just say hello back, no any other job;
        [OperationContract()]
        void SayHello();
        // Fault out for testing
        [OperationContract()]
        void TestFault();
    }
}
