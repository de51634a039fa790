/*
 * Callback signature receiving the well's old and new string values.
 */
namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public delegate void OnCurrentWellChangedHandler(string oldValue, string newValue);
}
