using System.Collections.Generic;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// On compound data message arrived.
    /// </summary>
    /// <param name="data">the latest data received</param>
    public delegate void OnMLSMessageBatchArrivedHandler(ICollection<LogMessage> data);
}
