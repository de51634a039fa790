using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Event type for ADIRT.
    /// </summary>
    [DataContract]
    public enum MLSAdiRTEventTypes
    {
        /// <summary>
        /// No member uses values 1 or 2.
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// Current well/run changed.
        /// </summary>
        [EnumMember]
        CurrentWellRunChanged = 8,

        /// <summary>
        /// Server down event.
        /// </summary>
        [EnumMember]
        ServerDown = 3,

        /// <summary>
        /// Server reconnect
        /// </summary>
        [EnumMember]
        ServerReconnected,

        /// <summary>
        /// Server changed.server address incldue port.
        /// </summary>
        [EnumMember]
        ServerChanged,

        /// <summary>
        /// Counts on from ServerDown, so KeyAdded is 6 and CommonTextCodeAdded is 7, just below
        /// CurrentWellRunChanged at 8.
        /// </summary>
        [EnumMember]
        KeyAdded,

        [EnumMember]
        CommonTextCodeAdded,
    }
}
