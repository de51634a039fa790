/*
 * Defines an empty data contract in namespace "m" that carries no members.
 */
using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    [DataContract(Namespace = "m")]
    public class HeartbeatCallbackMessage
    {
        public HeartbeatCallbackMessage()
        {

        }
    }
}
