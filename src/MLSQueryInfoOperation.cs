/*
 * Filters MRCLogMessage items against a set of MessageQueryInfo filters. A message passes when any
 * one filter matches both its MessageBase fields and its app name, computer name and key. The
 * batch overload replaces the caller's collection with the passing messages, in the same way as
 * the mandatory filter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public static class MLSQueryInfoOperation<M>
    {
        public static bool IsMatch(IEnumerable<MessageQueryInfo> queryInfo, M message)
        {
            bool match = false;
            MRCLogMessage msg = message as MRCLogMessage;
            if (msg == null)
            {
                return false;
            }

            // queryInfo must be non-null; an empty set matches nothing, and the loop stops at the
            // first filter that matches.
            foreach (MessageQueryInfo info in queryInfo)
            {
                if (info.Match((MessageBase)msg)
                    && info.Match(msg.AppName, msg.ComputerName, msg.Key))
                {
                    match = true;
                    break;
                }
            }
            return match;
        }

        public static bool IsMatch(IEnumerable<MessageQueryInfo> queryInfo, ref ICollection<M> batchMessages)
        {
            bool match = false;
            ICollection<M> newResults = new Collection<M>();
            if (batchMessages != null)
            {
                foreach (M message in batchMessages)
                {
                    if (IsMatch(queryInfo,message))
                    {
                        newResults.Add(message);
                        match = true;
                    }
                }

                batchMessages = newResults;
            }
            return match;
        }
    }
}
