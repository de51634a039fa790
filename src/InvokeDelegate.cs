namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Defines the invoke delegate.
    /// </summary>
    public delegate void InvokeDelegate();
}
