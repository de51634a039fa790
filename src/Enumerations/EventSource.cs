namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Enumerations
{
    /// <summary>
    /// Source of an event.
    /// </summary>
    public enum EventSource
    {
        /// <summary>
        /// Values are implicit, so MessageReceiver is 0; reordering members renumbers them.
        /// </summary>
        MessageReceiver,

        MessageProcessor,
    }
}
