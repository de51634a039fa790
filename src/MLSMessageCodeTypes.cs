/*
 * Data-contract message code kinds; each member needs EnumMember to be serialized.
 */
using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    [DataContract]
    public enum MLSMessageCodeTypes
    {
        [EnumMember]
        Standard = 0,

        [EnumMember]
        Append = 1,
    }
}
