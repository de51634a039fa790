namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Passed to an AsynchronousInvoker to communicate between the void methods.
    /// </summary>
    public class AsyncContext
    {
    }
}
