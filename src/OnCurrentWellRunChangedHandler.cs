/*
 * Callback taking the old and new well, then the old and new run.
 */
namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public delegate void OnCurrentWellRunChangedHandler(string oldWell, string newWell, string oldRun, string newRun);
}
