namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// On server down event proto data.
    /// </summary>
    public delegate void OnMLSServerDownHandler();
}
