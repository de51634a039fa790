using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Asynchronous invoker
    /// </summary>
    /// <param name="parameters">these input parameters</param>
    /// <param name="asyncContext">to communicate between the void methods</param>
    /// <param name="cancelled">indicate the cancel opertion.</param>
    /// <param name="error">indicate the error.</param>
    /// <returns>return obj</returns>
    public delegate object AsynchronousInvoker(object[] parameters,
        AsyncContext asyncContext, out bool cancelled, out Exception error);
}
