/*
 * Callback signature receiving the run's old and new string values.
 */
namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public delegate void OnCurrentRunChangedHandler(string oldValue, string newValue);
}
