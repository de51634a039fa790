/*
 * Defines a contract without callbacks that answers a liveness call and returns a collection of
 * history logs selected by an MRCFilterInfo.
 */
using System.Collections.Generic;
using System.ServiceModel;
using WCFCommunications.Interface;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.ServiceContract
{
    [ServiceContract(Namespace = "m"), CyclicReferencesAware(true, int.MaxValue)]
    public interface ISessionLogAutoRecoverService<T>
    {
        [OperationContract(Name = "t")]
        void SayHello();
        [OperationContract(Name = "gar")]
        ICollection<T> GetHistoryLogsAfterRecovered(MRCFilterInfo filterInfo);
    }
}
