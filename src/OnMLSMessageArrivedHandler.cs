namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Define the data path arrived event.
    /// </summary>
    /// <param name="data"></param>
    public delegate void OnMLSMessageArrivedHandler(LogMessage data);
}
