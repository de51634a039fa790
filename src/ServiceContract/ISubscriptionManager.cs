/*
 * A plain interface, not a WCF contract, for registering callbacks with a ThreadPublishFilter;
 * UpdatePublishFilter names the subscriber by identify alone.
 */
namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.ServiceContract
{
    public interface ISubscriptionManager<T>
    {
        bool Subscribe(T callbackService, string identify, ThreadPublishFilter publishFilter);
        bool Unsubscribe(T callbackService, string identify);
        bool UpdatePublishFilter(string identify, ThreadPublishFilter publishFilter);
    }
}
