namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Define the data path arrived event.
    /// </summary>
    /// <param name="data"></param>
    public delegate void OnMessageCompressedArrivedHandler(byte[] data);
}
