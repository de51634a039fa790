/*
 * Callback signature receiving an application name, a computer name and a new value.
 */
namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public delegate void OnNewKeyAddedHandler(string appName, string computerName, string newValue);
}
