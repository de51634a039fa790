using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// The address of an MRC on the wire.
    /// </summary>
    [DataContract(Namespace = "m")]
    public class MLSAddress
    {
    }
}
