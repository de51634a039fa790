using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Used to store search info.
    /// </summary>
    [Serializable]
    public class MLSSearchInfo
    {
       
        #region Property


        private MRCFilterInfo _filterInfo;
        /// <summary>
        /// Gets or sets filter info. It can't be null.
        /// </summary>
        public MRCFilterInfo FilterInfo
        {
            get
            {
                return _filterInfo;
            }
            set
            {
                // Assigning the same instance returns early, so re-assigning null while the field
                // is null does not throw.
                if (_filterInfo == value)
                {
                    return;
                }
                if (value == null)
                {
                    throw new ArgumentNullException("Filter Info cannot be null.");
                }
                _filterInfo = value;
                // Pushes the current cap onto the newly assigned filter so it stays in step with
                // MaxQueryCount.
                _filterInfo.GetHistoricalMaxCount = _maxQueryCount;
            }
        }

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

        private int _maxQueryCount;


        public int MaxQueryCount
        {
            get { return _maxQueryCount; }
            set
            {
                // An unchanged value returns before the filter is touched, so setting the same
                // count with a null filter does not throw.
                if (_maxQueryCount == value)
                {
                    return;
                }
                // The field changes before the null check, so with a null filter the new count is
                // kept even though the setter throws.
                _maxQueryCount = value;
                if (_filterInfo == null)
                {
                    throw new ArgumentNullException("Filter Info cannot be null.");
                }
                _filterInfo.GetHistoricalMaxCount = value;
            }
        }

        private bool _matchCase;

        public bool MatchCase
        {
            get { return _matchCase; }
            set { _matchCase = value; }
        }



        private bool _matchWholeWord;


        public bool MatchWholeWord
        {
            get { return _matchWholeWord; }
            set { _matchWholeWord = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSSearchInfo"/> class.
        /// </summary>
        /// <param name="searchTerm">The search term.</param>
        /// <param name="filterInfo">The filter info.</param>
        /// <param name="maxQueryCount">The max number of records to query out.</param>
        public MLSSearchInfo(string searchTerm, MRCFilterInfo filterInfo, int maxQueryCount)
        {
            _searchTerm = searchTerm;
            // The filter field is assigned before MaxQueryCount so the setter finds it.
            _filterInfo = filterInfo;
            // Goes through the property so the count reaches the filter; with maxQueryCount 0 (the
            // field default) the setter returns early and a null filter does not throw.
            MaxQueryCount = maxQueryCount;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSSearchInfo"/> class.
        /// </summary>
        /// <param name="searchTimeStamp">The search time stamp.</param>
        /// <param name="searchCondition">The search condition, it will be forwards backwords result of first search.</param>
        /// <param name="filterInfo">The filter info.</param>
        /// <param name="maxQueryCount">The max number of records to query out.</param>
        public MLSSearchInfo(uint searchTimeStamp, uint searchCondition, MRCFilterInfo filterInfo, int maxQueryCount)
        {
            _searchTimeStamp = searchTimeStamp;
            _searchCondition = searchCondition;
            _filterInfo = filterInfo;
            // Same ordering rule as the other constructor: filter first, then the count through
            // the property.
            MaxQueryCount = maxQueryCount;
        }
    }
}
