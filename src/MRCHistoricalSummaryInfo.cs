using System;
using System.Collections.Generic;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Used to store history summary info.
    /// </summary>
    [Serializable]
    public class MRCHistoricalSummaryInfo
    {
        #region Property


        private int _totalCount;
        /// <summary>
        /// Gets or sets the total count.
        /// </summary>
        /// <value>The total count.</value>
        public int TotalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
            }
        }

        /// <summary>
        /// Starts as an empty list, but the two-argument constructor and the setter can replace it
        /// with null.
        /// </summary>
        private List<MRCIndexer> _indexers = new List<MRCIndexer>();
        /// <summary>
        /// Gets or sets the indexers.
        /// </summary>
        /// <value>The indexers.</value>
        public List<MRCIndexer> Indexers
        {
            get
            {
                return _indexers;
            }
            set
            {
                _indexers = value;
            }
        }
        private uint _selectedTimeStamp;
        /// <summary>
        /// Gets or sets the selected time stamp.
        /// </summary>
        /// <value>The selected time stamp.</value>
        public uint SelectedTimeStamp
        {
            get
            {
                return _selectedTimeStamp;
            }
            set
            {
                _selectedTimeStamp = value;
            }
        }


        private string _selectedMessage = string.Empty;

        public string SelectedMessage
        {
            get { return _selectedMessage; }
            set { _selectedMessage = value; }
        }


        /// <summary>
        /// uint, unlike the int TotalCount; comparing the two needs a cast.
        /// </summary>
        private uint _selectItemIndex;

        public uint SelectItemIndex
        {
            get { return _selectItemIndex; }
            set { _selectItemIndex = value; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MRCHistoricalSummaryInfo"/> class.
        /// </summary>
        public MRCHistoricalSummaryInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MRCHistoricalSummaryInfo"/> class.
        /// </summary>
        /// <param name="indexers">The indexers.</param>
        /// <param name="count">The count.</param>
        public MRCHistoricalSummaryInfo(List<MRCIndexer> indexers, int count)
        {
            // SelectedTimeStamp, SelectedMessage and SelectItemIndex keep their defaults here: 0,
            // empty and 0.
            TotalCount = count;
            Indexers = indexers;
        }
    }
}
