/*
 * Serializable event log entry kinds with explicit integer values that are not contiguous.
 */
using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Event log entry types.
    /// </summary>
    [Serializable]
    public enum EvenLogEntryTypes
    {
        None = -1,

        /// <summary>
        /// Information is -3, below None, and no member uses -2.
        /// </summary>
        Information = -3,

        Event = 0,

        MasterUplink = 1,

        MasterDownlink = 2,

        ToolUplink = 3,

        ToolDownlink = 4,

        Error = 5,

        Warning = 6,

        UserComment = 7,

        CriticalError = 8,
    }
}
