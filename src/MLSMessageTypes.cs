/*
 * Bit-flag message kinds that combine, so Error | Warning is 5.
 */
using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// MLS message types.
    /// </summary>
    [Flags]
    public enum MLSMessageTypes
    {
        Error = 1,
        Information = 2,
        Warning = 4,
        Retry = 8,
        Data = 16,
        Success = 32,
        UserComments = 64
    }
}
