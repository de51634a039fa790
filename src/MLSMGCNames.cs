using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// A data contract enum is sent by member name, so renaming a member changes what goes on the
    /// wire, even when its number stays the same.
    /// </summary>
    [DataContract]
    public enum MLSMGCNames
    {
        /// <summary>
        /// MWD Download
        /// </summary>
        [EnumMember]
        MWDDownload = 0,

        /// <summary>
        /// Tool Parameters (Unused)
        /// </summary>
        [EnumMember]
        ToolParameters = 1,

        /// <summary>
        /// Tool Diagnostics
        /// </summary>
        [EnumMember]
        ToolDiagnostics = 2,

        /// <summary>
        /// Tool Read
        /// </summary>
        [EnumMember]
        ToolRead = 3,

        /// <summary>
        /// IRIS
        /// </summary>
        [EnumMember]
        IRIS = 4,

        /// <summary>
        /// RT Engine
        /// </summary>
        [EnumMember]
        RtEngine = 5,

        /// <summary>
        /// Negative or Standard Pulse
        /// </summary>
        [EnumMember]
        NegativePulse = 6,

        /// <summary>
        /// Positive or Mud Pulse
        /// </summary>
        [EnumMember]
        PositivePulse = 7,

        /// <summary>
        /// Downlink Interpretaion
        /// </summary>
        [EnumMember]
        Downlink = 8,

        /// <summary>
        /// ADI - EM
        /// </summary>
        [EnumMember]
        EM = 9,

        /// <summary>
        /// IXO
        /// </summary>
        [EnumMember]
        IXO = 10,

        /// <summary>
        /// General
        /// </summary>
        [EnumMember]
        General = 11,

        /// <summary>
        /// Unknown is -1, outside the run from 0 to 11, so it cannot collide with a named
        /// component. It is listed last but holds the smallest value.
        /// </summary>
        [EnumMember]
        Unknown = -1,
    }
}
