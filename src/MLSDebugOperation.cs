/*
 * Filters log messages by their debug flag. A message passes only if it is an MRCLogMessage and
 * either StrongEnum finds DebugTypes.False set on it or debug opt-out is off. The collection
 * overload replaces the caller's collection with the passing messages.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Elneto.WITS.Common;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public static class MLSDebugOperation<M>
    {
        public static bool IsMatch(bool optoutDebug, M message)
        {
            bool result = false;
            var mrcLogMessage = (message as MRCLogMessage);
            if (mrcLogMessage != null)
            {
                if (StrongEnum<DebugTypes>.HasFlag(mrcLogMessage.DebugType, DebugTypes.False))
                {
                    result = true;
                }
                else if (!optoutDebug)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The ref collection is replaced by a new one that holds only the matches. The method
        /// returns false when none remain, including for an empty input.
        /// </summary>
        public static bool IsMatch(bool optoutDebug, ref ICollection<M> messageCollection)
        {
            ICollection<M> matchDebugCollections = new Collection<M>();
            foreach (var message in messageCollection)
            {
                if (IsMatch(optoutDebug, message))
                {
                    matchDebugCollections.Add(message);
                }
            }
            messageCollection = matchDebugCollections;
            return messageCollection.Count > 0;
        }
    }
}
