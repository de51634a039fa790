/*
 * Defines a request-reply contract, with no callback contract and protection level None. It sets a
 * subscriber's filter keys and debug opt-out, fetches history logs by filter, key, application
 * name or time, and manages user comments. Several operations have both a sync method and a
 * Begin/End pair. Without an explicit Name, WCF strips the Begin prefix, so both forms reach the
 * same wire operation.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.ServiceContract
{
    [ServiceContract(Namespace = "m", ProtectionLevel = System.Net.Security.ProtectionLevel.None)]
    [CyclicReferencesAware(true, int.MaxValue)]
    public interface ISessionLogMRCAsyncService<T>
    {
        [OperationContract()]
        bool SetFilterKeys(MLSAddress address, MLSKeyNode keyNode);
        [OperationContract]
        [Obsolete("Use BeginSetFilterKeysString instead")]
        bool SetFilterKeysString(MLSAddress address, string keysString);
        // Get Filter Keys didn't support N-Tiers, it support one tier only
        // If consumer need N-Tires UI, he should handle that by himself

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetFilterKeys(MLSAddress address, MLSKeyNode keyNode, AsyncCallback callback, object state);

        /// <summary>
        /// Only the sync SetFilterKeysString is marked obsolete; this async form of the same
        /// operation raises no warning.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetFilterKeysString(MLSAddress address, string keysString, AsyncCallback callback, object state);

        bool EndSetFilterKeys(IAsyncResult asyncResult);

        bool EndSetFilterKeysString(IAsyncResult asyncResult);

        [OperationContract()]
        bool SetOptoutDebugFlag(MLSAddress address, bool optoutDebug);
        /// <summary>
        /// Because paramList is object[], each element must be a type the serializer can resolve on
        /// both sides.
        /// </summary>
        [OperationContract()]
        ICollection<T> GetHistoryLogs(object[] paramList);
        /// <summary>
        /// The operationID passed here is the value CancelRetrieveHistoryLogs takes to cancel this
        /// retrieval; this operation has no sync form.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginRetrieveHistoryLogs(MRCFilterInfo filterInfo, string operationID, AsyncCallback callback, object state);
        ICollection<T> EndRetrieveHistoryLogs(IAsyncResult asyncResult);

        [OperationContract]
        bool CancelRetrieveHistoryLogs(string operationID);

        [OperationContract()]
        void UpdateUserComments(string uniqueID, string userName, string message);
        [OperationContract()]
        void DeleteUserComments(string uniqueID);
        [OperationContract()]
        ICollection<LogMessage> GetAllUserComments();
        [OperationContract()]
        ICollection<LogMessage> GetHistoryLogsByKey(string wellName, string runNumber, string filterKey);
        [OperationContract()]
        ICollection<LogMessage> GetHistoryLogsByAppName(string wellName, string runNumber, string appName);
        [OperationContract()]
        ICollection<LogMessage> GetHistoryLogsByTime(string wellName, string runNumber, DateTime beginTime, DateTime endTime);
        [OperationContract()]
        IList<string> GetFilterKeys(string server, string wellName, string runNumber, string record, string description);
        /// <summary>
        /// Returns an MLSKeyNode, the same type SetFilterKeys accepts.
        /// </summary>
        [OperationContract()]
        MLSKeyNode BuildKeysTree(string wellName, string runNumber);
    }
}
