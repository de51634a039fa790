using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Generic client interface for the MLS server.
    /// </summary>
    /// <typeparam name="TMessage"></typeparam>
    [ServiceContract]
    public interface IMLSGenericReceiver<TMessage>
    {
        /// <summary>
        /// Event comes from service to client.
        /// </summary>
        /// <param name="serviceId">Which service send the event</param>
        /// <param name="message">The real band message.</param>
        /// <param name="serviceTime">Service time.</param>
        [OperationContract(IsOneWay = true)]
        void Receive(string serviceId, TMessage message, DateTime serviceTime);

        /// <summary>
        /// Event comes from service to client.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        [OperationContract(IsOneWay = true, Name = "ReceiveEvent")]
        void Receive(MLSAdiRTEventTypes type, object oldValue, object newValue, DateTime serviceTime);

        /// <summary>
        /// Receive the compound method, a lot of events from the service to client.
        /// </summary>
        /// <param name="compoundMessage"></param>
        [OperationContract(IsOneWay = true)]
        void BatchReceive(string serviceId, ICollection<TMessage> compoundMessage, DateTime serviceTime);

        /// <summary>
        /// Begin to asyncly receive the message.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="callback">callback</param>
        /// <param name="asyncState">state</param>
        /// <returns></returns>
        [OperationContract(AsyncPattern = true, IsOneWay = true)]
        IAsyncResult BeginReceive(string serviceId, TMessage message, DateTime serviceTime, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Event comes from service to client.
        /// </summary>
        /// <param name="serviceId">Which service send the event</param>
        /// <param name="message">The real band message.</param>
        /// <param name="serviceTime">Service time.</param>
        [OperationContract(IsOneWay = true)]
        void CompressedReceive(string serviceId, byte[] message, DateTime serviceTime);

        /// <summary>
        /// Event comes from service to client.
        /// </summary>
        /// <param name="serviceId">Which service send the event</param>
        /// <param name="message">The real band message.</param>
        /// <param name="serviceTime">Service time.</param>
        [OperationContract(IsOneWay = true)]
        void CompressedBatchReceive(string serviceId, byte[] message, DateTime serviceTime);

        /// <summary>
        /// Ending receive the message.
        /// </summary>
        /// <param name="result"></param>
        void EndReceive(IAsyncResult result);
    }
}
