/*
 * Gates real-time delivery: a non-null message or a non-empty collection passes only when
 * receiveNew is true, and the collection is never reassigned.
 */
using System.Collections.Generic;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public static class MLSRealTimeOperation<M>
    {
        public static bool IsMatch(bool receiveNew, M message)
        {
            return message != null && (receiveNew);
        }

        public static bool IsMatch(bool receiveNew, ref ICollection<M> messageCollection)
        {
            return (messageCollection!=null && messageCollection.Count > 0) && (receiveNew); 
        }
    }
}
