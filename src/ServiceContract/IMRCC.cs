/*
 * Declares the callbacks a subscribed receiving client implements. Messages arrive one-way in
 * single, batch and compressed forms, and request-reply notices report well or run, server, key
 * and common code changes.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Utility.Persistent;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.ServiceContract
{
    public interface IMRCC<T>
    {
        /// <summary>
        /// IsOneWay lets the server push without waiting for a reply, so a failure on the client
        /// side is not returned to the sender.
        /// </summary>
        [OperationContract(IsOneWay = true, Name = "rmsg")]
        void OnMessageArrived(T msg);
        [OperationContract(IsOneWay = true, Name = "brmsg")]
        void OnMessageBatchArrived(ICollection<T> msgs);
        [OperationContract(IsOneWay = true, Name = "cbmsg")]
        void OnMessageCompressedBatchArrived(byte[] msgs);
        [OperationContract(IsOneWay = true, Name = "crmsg")]
        void OnMessageCompressedArrived(byte[] msg);
        /// <summary>
        /// This call is not one-way, so the server's call waits until the client has finished
        /// handling it.
        /// </summary>
        [OperationContract(Name = "wrc")]
        void OnCurrentWellRunChanged(string oldWellValue, string newWellValue, string oldRunValue, string newRunValue);
        [OperationContract(Name = "sd")]
        void OnADIServerDown();
        [OperationContract(Name = "sr")]
        void OnADIServerReconnected();
        [OperationContract(Name = "sc")]
        void OnServerChanged(string newServerAddress);
        [OperationContract(Name = "ka")]
        void OnNewMGCIDAdded(MGCID newKey);
        [OperationContract(Name = "ca")]
        void OnNewCommonCodeAdded(CommonCode newCode);
    }
}
