using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// This class is used to package all the user's request parameter from WITS remote and local if client model is present
    /// </summary>
    [Serializable]
    public class MRCIndexer
    {
        #region Property

        /// <summary>
        /// Times are uint values, not System.DateTime; inside this class the name DateTime resolves
        /// to this property.
        /// </summary>
        private uint _dateTime;
        /// <summary>
        /// Gets or sets the date time.
        /// </summary>
        /// <value>The date time.</value>
        public uint DateTime
        {
            get
            {
                return _dateTime;
            }
            set
            {
                _dateTime = value;
            }
        }

        private uint _firstDateTime;
        /// <summary>
        /// Gets or sets the first date time.
        /// </summary>
        /// <value>The first date time.</value>
        public uint FirstDateTime
        {
            get
            {
                return _firstDateTime;
            }
            set
            {
                _firstDateTime = value;
            }
        }

        /// <summary>
        /// Message and FirstMessage start empty, but the full constructor stores the arguments,
        /// which may be null.
        /// </summary>
        private string _message = string.Empty;
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        private string _firstMessage = string.Empty;
        /// <summary>
        /// Gets or sets the first messsage.
        /// </summary>
        /// <value>The first messsage.</value>
        public string FirstMessage
        {
            get
            {
                return _firstMessage;
            }
            set
            {
                _firstMessage = value;
            }
        }

        private int _pageIndex;
        /// <summary>
        /// Gets or sets the index of the page.
        /// </summary>
        /// <value>The index of the page.</value>
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                _pageIndex = value;
            }
        }

        /// <summary>
        /// The parameterless constructor keeps this default of DebugTypes.False.
        /// </summary>
        private DebugTypes _debugType = DebugTypes.False;
        /// <summary>
        /// Gets or sets the type of the debug.
        /// </summary>
        /// <value>The type of the debug.</value>
        public DebugTypes DebugType
        {
            get
            {
                return _debugType;
            }
            set
            {
                _debugType = value;
            }
        }

        private int _count;

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }


        /// <summary>
        /// LastIndex is uint while PageIndex and Count are int; a cast is needed between them, and
        /// a Count of -1 cast to uint becomes 4294967295.
        /// </summary>
        private uint _lastIndex;

        /// <summary>
        /// Gets or sets the last message index.
        /// </summary>
        /// <value>The last index.</value>
        public uint LastIndex
        {
            get { return _lastIndex; }
            set { _lastIndex = value; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MRCIndexer"/> class.
        /// </summary>
        public MRCIndexer()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MRCIndexer"/> class.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="firstDateTime">The first date time.</param>
        /// <param name="firstMessage">The first message.</param>
        /// <param name="lastIndex">Index of the last message.</param>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        /// <param name="count">messages count.</param>
        public MRCIndexer(
            uint dateTime, int pageIndex, uint firstDateTime, string firstMessage,
            uint lastIndex, DebugTypes type, string message, int count)
        {
            // Fields are assigned directly, in a different order from the parameters; the order
            // does not matter because no setter has logic.
            _firstDateTime = firstDateTime;
            _firstMessage = firstMessage;
            _pageIndex = pageIndex;
            _debugType = type;
            _dateTime = dateTime;
            _message = message;
            _count = count;
            _lastIndex = lastIndex;
        }


    }
}
