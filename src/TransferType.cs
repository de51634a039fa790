/*
 * Two transfer modes with implicit values: Single is 0, Batch is 1.
 */
namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public enum TransferType
    {
        Single,

        Batch,
    }
}
