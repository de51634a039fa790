using System.ServiceModel;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Server send message to client through this dual channel.
    /// </summary>
    public interface IHBC
    {
        /// <summary>
        /// One-way callback with the wire name "hbc"; the server does not wait for the client.
        /// </summary>
        [OperationContract(IsOneWay = true, Name = "hbc")]
        void OnHeartbeatMessageArrived(HeartbeatCallbackMessage msg);
    }
}
