namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Client type.
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// MGC
        /// </summary>
        MGC,

        /// <summary>
        /// MRC
        /// </summary>
        MRC,
    }
}
