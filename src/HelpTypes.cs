using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// The types.
    /// </summary>
    [Serializable]
    public enum HelpTypes
    {
        /// <summary>
        /// Values are implicit: DOC is 0 and PDF is 1, so keep this order.
        /// </summary>
        DOC,

        PDF,
    }
}
