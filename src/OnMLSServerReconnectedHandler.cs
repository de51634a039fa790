namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// On server reconnected event proto data.
    /// </summary>
    public delegate void OnMLSServerReconnectedHandler();
}
