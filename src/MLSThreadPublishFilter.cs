using System.Collections.Generic;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Receives only what is interested by filters.
    /// </summary>
    public class MLSThreadPublishFilter : ThreadPublishFilter
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSThreadPublishFilter"/> class.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="description">The description.</param>
        /// <param name="well">The well.</param>
        /// <param name="runNumber">The run number.</param>
        /// <param name="receiveNew">if set to <c>true</c> [receive new].</param>
        /// <param name="queryInfos">The query infos.</param>
        public MLSThreadPublishFilter(string record, string description, string well, string runNumber, bool receiveNew, IEnumerable<MessageQueryInfo> queryInfos)
            : base(GeneratePublishFilters(record, description,well, runNumber, receiveNew, queryInfos))
        {
          
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSThreadPublishFilter"/> class.
        /// </summary>
        /// <param name="keyNode">The key node.</param>
        /// <param name="receiveDebugMsg">if set to <c>true</c> [receive debug MSG].</param>
        public MLSThreadPublishFilter(MLSKeyNode keyNode, bool receiveDebugMsg)
            : base(GeneratePublishFilters(string.Empty, string.Empty, string.Empty, string.Empty, keyNode, receiveDebugMsg))
        { }

        /// <summary>
        /// Generates the publish filters.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="description">The description.</param>
        /// <param name="well">The well.</param>
        /// <param name="runNumber">The run number.</param>
        /// <param name="keyNode">The key node.</param>
        /// <param name="receiveDebugMsg">if set to <c>true</c> [receive debug MSG].</param>
        /// <returns></returns>
        private static IDictionary<string, object> GeneratePublishFilters(
           string record, string description, string well, string runNumber, MLSKeyNode keyNode, bool receiveDebugMsg)
        {
            // Key-node form: record, description, well and run are empty strings, and the
            // real-time-signal flag is always false. Two constants with the same value would make
            // the initializer throw.
            return new Dictionary<string, object>
            {
                {GlobalConstants.KEY_MLSKEYNODE, keyNode},
                {GlobalConstants.KEY_DEBUGFLAG, receiveDebugMsg},
                {GlobalConstants.KEY_RECORD, record},
                {GlobalConstants.KEY_DESCRIPTION, description},
                {GlobalConstants.KEY_WELL, well},
                {GlobalConstants.KEY_RUN, runNumber},
                {GlobalConstants.KEY_RTSIGNAL, false}
            };
        }

        /// <summary>
        /// Generates the publish filters.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <param name="description">The description.</param>
        /// <param name="well">The well.</param>
        /// <param name="runNumber">The run number.</param>
        /// <param name="receiveNew">if set to <c>true</c> [receive new].</param>
        /// <param name="queryInfos">The query infos.</param>
        /// <returns></returns>
        private static IDictionary<string, object> GeneratePublishFilters(
            string record , string description , string well , string runNumber , bool receiveNew , IEnumerable<MessageQueryInfo> queryInfos )
        {
            return new Dictionary<string, object>
            {
#pragma warning disable 612,618
                {GlobalConstants.KEY_QUERYINFOS, queryInfos},
#pragma warning restore 612,618
                {GlobalConstants.KEY_RECORD, record},
                {GlobalConstants.KEY_DESCRIPTION, description},
                {GlobalConstants.KEY_WELL, well},
                {GlobalConstants.KEY_RUN, runNumber},
                {GlobalConstants.KEY_RECEIVENEW, receiveNew},
                {GlobalConstants.KEY_RTSIGNAL, false}
            };
        }

    }
}
