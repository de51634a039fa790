namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Declaration of constant .
    /// </summary>
    public static class DebugHelper
    {
        /// <summary>
        /// Being const, this value is copied into calling assemblies at build time, so they must be
        /// rebuilt after a change.
        /// </summary>
        public const bool IncludeExceptionDetailInFaults = false;
    }
}
