using System.ComponentModel;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Completed delegate
    /// </summary>
    public delegate void AsyncCompletedDelegate(AsyncCompletedEventArgs args);
}
