using System;
using System.Collections.Generic;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Used to store search Result.
    /// </summary>
    [Serializable]
    public class MLSSearchResult
    {
        #region Property

        private string _searchTerm = string.Empty;
        /// <summary>
        /// Gets or sets search term.
        /// </summary>
        public string SearchTerm
        {
            get
            {
                return _searchTerm;
            }
            set
            {
                _searchTerm = value;
            }
        }

        private uint _searchTimeStamp;
        /// <summary>
        /// Gets or sets the search time stamp.
        /// </summary>
        /// <value>The search time stamp.</value>
        public uint SearchTimeStamp
        {
            get
            {
                return _searchTimeStamp;
            }
            set
            {
                _searchTimeStamp = value;
            }
        }

        private uint _searchCondition;


        /// <summary>
        /// Gets or sets the search condition.
        /// </summary>
        public uint SearchCondition
        {
            get { return _searchCondition; }
            set { _searchCondition = value; }
        }


        /// <summary>
        /// Unlike MLSSearchInfo, this setter accepts null and does not sync any max count onto the
        /// filter.
        /// </summary>
        private MRCFilterInfo _filterInfo;
        /// <summary>
        /// Gets or sets filter info.
        /// </summary>
        public MRCFilterInfo FilterInfo
        {
            get
            {
                return _filterInfo;
            }
            set
            {
                _filterInfo = value;
            }
        }

        /// <summary>
        /// MatchCase, MatchWholeWord and IsFinised default to true, unlike MLSSearchInfo whose
        /// match flags default to false; neither constructor changes them.
        /// </summary>
        private bool _matchCase = true;

        /// <summary>
        /// Gets or sets a value indicating whether [match case].
        /// </summary>
        /// <value><c>true</c> if [match case]; otherwise, <c>false</c>.</value>
        public bool MatchCase
        {
            get { return _matchCase; }
            set { _matchCase = value; }
        }

        private bool _matchWholeWord = true;

        /// <summary>
        /// Gets or sets a value indicating whether [match whole word].
        /// </summary>
        /// <value><c>true</c> if [match whole word]; otherwise, <c>false</c>.</value>
        public bool MatchWholeWord
        {
            get { return _matchWholeWord; }
            set { _matchWholeWord = value; }
        }

        /// <summary>
        /// The caller's list is stored by reference, so later edits to it show in this result.
        /// </summary>
        private IList<MLSSearchMatchedItem> _indexResults;
        /// <summary>
        /// Gets or sets the index results.
        /// </summary>
        /// <value>The index results.</value>
        public IList<MLSSearchMatchedItem> IndexResults
        {
            get { return _indexResults; }
            set { _indexResults = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is finised.
        /// </summary>
        /// <value><c>true</c> if this instance is finised; otherwise, <c>false</c>.</value>
        public bool IsFinised
        {
            get { return _isFinised; }
            set { _isFinised = value; }
        }


        /// <summary>
        /// Defaults to true, so a result reads as finished unless a producer clears it.
        /// </summary>
        private bool _isFinised = true;

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="MLSSearchResult"/> class.
        /// </summary>
        /// <param name="searchTerm">The search term.</param>
        /// <param name="filterInfo">The filter info.</param>
        /// <param name="indexResults">The index results.</param>
        public MLSSearchResult(string searchTerm, MRCFilterInfo filterInfo, IList<MLSSearchMatchedItem> indexResults)
        {
            // In this overload SearchTimeStamp and SearchCondition stay 0.
            _searchTerm = searchTerm;
            _filterInfo = filterInfo;
            _indexResults = indexResults;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSSearchResult"/> class.
        /// </summary>
        /// <param name="searchTimeStamp">The search time stamp.</param>
        /// <param name="searchCondition">The search condition, it will be forwards backwords result of first search.</param>
        /// <param name="filterInfo">The filter info.</param>
        /// <param name="indexResults">The index results.</param>
        public MLSSearchResult(uint searchTimeStamp, uint searchCondition, MRCFilterInfo filterInfo, IList<MLSSearchMatchedItem> indexResults)
        {
            // In this overload SearchTerm keeps its empty default.
            _searchTimeStamp = searchTimeStamp;
            _searchCondition = searchCondition;
            _filterInfo = filterInfo;
            _indexResults = indexResults;
        }
    }
}
