using System.ServiceModel;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// RT service interface which will receive the broadcasting messages
    /// from MLS.
    /// </summary>
    [ServiceContract(
        Namespace = "m",
        Name = "IART")]
    [CyclicReferencesAware(true, int.MaxValue)]
    public interface IAdiRTService
    {
        /// <summary>
        /// Query is db available.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool IsAdiDBServiceAvailable();

        /// <summary>
        /// Query current well & run.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        string QueryCurrentWellAndRun();

        /// <summary>
        /// Current well or run changed.
        /// </summary>
        /// <param name="oldWellValue"></param>
        /// <param name="newWellValue"></param>
        /// <param name="oldRunValue"></param>
        /// <param name="newRunValue"></param>
        [OperationContract]
        void OnCurrentWellRunChanged(string oldWellValue, string newWellValue, string oldRunValue, string newRunValue);

        /// <summary>
        /// Broadcast to ALL that server is down
        /// </summary>
        [OperationContract]
        void OnServerDown();

        /// <summary>
        /// Broadcast to ALL that server is reconnected.
        /// </summary>
        [OperationContract]
        void OnServerReconnected();

        /// <summary>
        /// server changed.
        /// </summary>
        [OperationContract]
        void OnServerChanged(string newServerAddress);

        /// <summary>
        /// new key added.
        /// </summary>
        [OperationContract]
        void OnKeyAdded(string newKey);

        /// <summary>
        /// heartbeat
        /// </summary>
        [OperationContract(Name = "adiHB")]
        void Heartbeat();
    }
}
