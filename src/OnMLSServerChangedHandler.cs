namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// On server changed event proto data.
    /// </summary>
    public delegate void OnMLSServerChangedHandler(string newServerAddress);
}
