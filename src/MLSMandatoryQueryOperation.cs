/*
 * Decides whether log messages match a fixed identity: the message must be an MRCLogMessage whose
 * record, description, well name and run number all agree with the requested values. The
 * single-message IsMatch runs these checks in order and returns false at the first one that fails.
 * The batch overload runs it on each element and swaps the caller's collection for one holding
 * only the matches. An empty description stands for the local machine name, and a run of "-1" on
 * either side never matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public static class MLSMandatoryQueryOperation<M>
    {
        public static bool IsMatch(string record, string description, string well,string run, M message, Func<string, string, bool> checkRunAlias)
        {
            // The as-cast turns null and any other message type into a rejection.
            MRCLogMessage msg = message as MRCLogMessage;
            if(msg==null)
            {
                return false;
            }

            // Record is compared ordinally and case-sensitively, and an empty value on either side
            // fails.
            if ((string.IsNullOrEmpty(record))
                || (string.IsNullOrEmpty(msg.Record))
                || !string.Equals(record, msg.Record))
            {
                return false;
            }

            if (string.IsNullOrEmpty(msg.Description))
            {
                return false;
            }

            // Case-insensitive: with description empty on a machine named NODE1, a stored
            // description of "node1" still matches.
            if (!string.Equals(
                    string.IsNullOrEmpty(description)
                            ? Environment.MachineName
                            : description
                , msg.Description
                , StringComparison.InvariantCultureIgnoreCase
                )
               )
            {
                return false;
            }

            if (
                    (string.IsNullOrEmpty(well))
                ||
                    (string.IsNullOrEmpty(msg.WellName))
                ||
                    !string.Equals(well, msg.WellName)
                )
            {
                return false;
            }

            // checkRunAlias decides run equality and is reached only after both runs are set and
            // not "-1", so it must be non-null by then.
            if (
                    (string.IsNullOrEmpty(run) || run == "-1")
                    || (msg.RunNumber == "-1")
                    || !checkRunAlias.Invoke(run, msg.RunNumber)
                )//The global SFRun will be "-1"
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null batchMessages is left null and yields false. Otherwise it is replaced by a new
        /// collection of the matches in their original order, which is empty if none matched.
        /// </summary>
        public static bool IsMatch(string record, string description, string well, string run, ref ICollection<M> batchMessages, Func<string, string, bool> checkRunAlias)
        {
            bool match = false;

            ICollection<M> newResults = new Collection<M>();
            if (batchMessages != null)
            {
                foreach (M message in batchMessages)
                {
                    if (IsMatch(record, description, well, run, message, checkRunAlias))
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
