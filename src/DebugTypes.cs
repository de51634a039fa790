using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Debug type
    /// </summary>
    [Flags]
    public enum DebugTypes
    {
        /// <summary>
        /// Marked Flags, so both bits can be set together, giving 3.
        /// </summary>
        False = 1,
        True = 2,
    }
}
