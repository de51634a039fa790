/*
 * Defines the duplex WCF contract an injector calls to push log messages into a database address,
 * well and run, either singly or in batches, and either as a collection or as a byte array. The
 * server answers through IMGCC<LogMessage> whatever T is. Protection level None means messages on
 * this contract are neither signed nor encrypted.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.ServiceContract
{
    /// <summary>
    /// Message Group Injector Service
    /// Should only use for Messagelog Injector use
    /// It should not for regular Message Log client use.
    /// Regular Message Log client should use IMRC interface
    /// </summary>
    [ServiceContract(Namespace = "m", CallbackContract = typeof(IMGCC<LogMessage>), ProtectionLevel = System.Net.Security.ProtectionLevel.None)]
    [CyclicReferencesAware(true, int.MaxValue)]
    public interface IMGC<T>
    {
        [OperationContract()]
        bool Subscribe(MLSAddress address);
        [OperationContract()]
        void TestConnection();
        [OperationContract(Name = "SMsg")]
        bool SendLogMessage(string dbAdress, string well, string runNumber, T msg);
        /// <summary>
        /// AsyncPattern pairs this with EndSendLogMessage as one wire operation named ASMsg,
        /// separate from SMsg, so a client may use either form.
        /// </summary>
        [OperationContract(AsyncPattern = true, Name = "ASMsg")]
        IAsyncResult BeginSendLogMessage(string dbAdress, string well, string runNumber, T msg, AsyncCallback callback, object state);
        bool EndSendLogMessage(IAsyncResult aResult);
        /// <summary>
        /// Unlike BSMsg, this takes no database address, well or run parameters, only the messages
        /// themselves.
        /// </summary>
        [OperationContract(Name ="RBSMsg")]
        bool RawBatchSendLogMessage(ICollection<T> msgs);
        [OperationContract(Name = "BSMsg")]
        bool BatchSendLogMessage(string dbAdress, string well, string runNumber, ICollection<T> msgs);
        [OperationContract(AsyncPattern = true, Name = "ABSMsg")]
        IAsyncResult BeginBatchSendLogMessage(string dbAdress, string well, string runNumber, ICollection<T> msgs, AsyncCallback callback, object state);
        bool EndBatchSendLogMessage(IAsyncResult aResult);
        /// <summary>
        /// Takes the batch as a byte array instead of ICollection&lt;T&gt;, so the caller must
        /// serialise it before sending.
        /// </summary>
        [OperationContract(Name = "BCSMsg")]
        bool BatchCompressSendLogMessage(string dbAdress, string well, string runNumber, byte[] msgs);
        #region Common Code
        [OperationContract(Name = "sct")]
        bool SetCommonText(string text);
        #endregion
        #region Heart Beat Mechanism
        [OperationContract(Name = "gcHB")]
        void Heartbeat();
        #endregion
    }
}
