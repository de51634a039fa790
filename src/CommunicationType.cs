namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Communication type
    /// </summary>
    public enum CommunicationType
    {
        /// <summary>
        /// WCF
        /// </summary>
        WCF,

        /// <summary>
        /// Socket
        /// </summary>
        Sockect
    }
}
