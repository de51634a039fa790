/*
 * Declares the callbacks the server invokes on a connected injector: well or run changes, ADI
 * server loss and reconnection, and a new server address.
 */
using System.ServiceModel;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.ServiceContract
{
    public interface IMGCC<T>
    {
        [OperationContract(Name = "wrc")]
        void OnCurrentWellRunChanged(string oldWellValue, string newWellValue, string oldRunValue, string newRunValue);
        [OperationContract(Name = "sd")]
        void OnADIServerDown();
        [OperationContract(Name = "sr")]
        void OnADIServerReconnected();
        [OperationContract(Name = "sc")]
        void OnServerChanged(string newServerAddress);
    }
}
