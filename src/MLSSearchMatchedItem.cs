using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    ///Search Matched Item
    /// </summary>
    [Serializable]
    public class MLSSearchMatchedItem
    {
        #region Property

        private int _index;
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// DateTime here is a uint, not System.DateTime; inside this class the name resolves to
        /// this property, so the system type needs full qualification.
        /// </summary>
        private uint _dateTime;
        /// <summary>
        /// Gets or sets the date time.
        /// </summary>
        /// <value>The date time.</value>
        public uint DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        /// <summary>
        /// Starts empty, but both constructors replace it with the argument, which may be null.
        /// </summary>
        private string _message = string.Empty;
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        private int _code;

        public int Code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _generateTime;

        public string GenerateTime
        {
            get { return _generateTime; }
            set { _generateTime = value; }
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="MLSSearchMatchedItem"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="dateTime">The date time.</param>
        /// <param name="code">The message code.</param>
        /// <param name="message">The message.</param>
        public MLSSearchMatchedItem(int index, uint dateTime, int code, string message)
        {
            _index = index;
            _dateTime = dateTime;
            _message = message;
            _code = code;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSSearchMatchedItem"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="dateTime">The date time.</param>
        /// <param name="code">The message code.</param>
        /// <param name="generateTime">The message generate time.</param>
        /// <param name="message">The message.</param>
        public MLSSearchMatchedItem(int index, uint dateTime, string generateTime, int code, string message)
            : this(index, dateTime, code,message)
        {
            // Only this overload sets GenerateTime; the shorter one leaves it null. Its arguments
            // put generateTime before code, unlike the shorter overload.
            _generateTime = generateTime;
        }
    }
}
