namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    using System;
    using System.Runtime.Serialization;
    using System.Text;

    /// <summary>
    /// a class for log messages
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "m", Name = "l")]
    public class LogMessage : MessageBase
    {
        #region Field

        /// <summary>
        /// The unique id of the message.
        /// </summary>
        private string _uniqueID;

        /// <summary>
        /// The user name.
        /// </summary>
        private string _userName;

        /// <summary>
        /// The generate timestamp of the message.
        /// </summary>
        private DateTime _gDateTime;

        /// <summary>
        /// The generate application of the message.
        /// </summary>
        private string _appName;

        /// <summary>
        /// The generate computer of the message.
        /// </summary>
        private string _computerName;

        /// <summary>
        /// The key of the message.
        /// </summary>
        private string _key;
        #endregion

        #region Public Members
        /// <summary>
        /// Gets or sets Depth
        /// </summary>
        public double Depth { get; set; }

        /// <summary>
        /// Gets or sets Activity
        /// </summary>
        public string Activity { get; set; }

        /// <summary>
        /// Gets whether user comments contained
        /// </summary>
        /// <returns>flag user comments contained</returns>
        private bool GetMTDUserComments()
        {
            // Bit 6 of MTD holds the user-comments flag; the other bits play no part here.
            return ((MTD >> 6) & 1) == 1;
        }

        /// <summary>
        /// Sets whether user comments contained
        /// </summary>
        /// <param name="userComments">flag user comments contained</param>
        private void SetMTDUserComments(bool userComments)
        {
            // Rebuilds MTD from three parts: the bits under GlobalConstants.MTDMessageType,
            // GlobalConstants.MTDDebug when bit 5 was set, and GlobalConstants.MTDUserComments
            // when the flag is true. Every other bit of MTD is cleared, so any new flag bit has to
            // be carried over here as well.
            MTD = ((MTD & GlobalConstants.MTDMessageType) |
                   ((((MTD >> 5) & 1) == 1) ? GlobalConstants.MTDDebug : 0) |
                   (userComments ? GlobalConstants.MTDUserComments : 0));
        }

        /// <summary>
        /// Gets or sets Key
        /// </summary>
        [DataMember(Name = "k")]
        public string Key
        {
            // The contract name "k", not the property name, is what goes on the wire, so renaming
            // it breaks peers that still use "k". The same holds for "a" and "p" below.
            get
            {
                return _key;
            }

            set
            {
                _key = value;
            }
        }

        /// <summary>
        /// Gets or sets Log Application Name
        /// </summary>
        [DataMember(Name = "a")]
        public string AppName
        {
            get
            {
                return _appName;
            }

            set
            {
                _appName = value;
            }
        }

        /// <summary>
        /// Gets or sets Log Computer Name
        /// </summary>
        [DataMember(Name = "p")]
        public string ComputerName
        {
            get
            {
                return _computerName;
            }

            set
            {
                _computerName = value;
            }
        }

        /// <summary>
        /// Gets or sets Log Generate Timestamp
        /// </summary>
        public DateTime GenerateDateTime
        {
            get
            {
                // No field backs this property. The value lives in GenerateTime in ELS form and is
                // converted on every get and set, and the property itself is not a DataMember.
                return ObjectUtility.ELSTimeToDateTime(GenerateTime);
            }

            set
            {
                GenerateTime = ObjectUtility.DateTimeToELSTime(value);
            }
        }

        /// <summary>
        /// Gets or sets the user comments bit of the MTD
        /// </summary>
        public bool IsUserComments
        {
            get
            {
                return GetMTDUserComments();
            }

            set
            {
                SetMTDUserComments(value);
            }
        }

        /// <summary>
        /// Gets or sets MRC in system wide uniquely identifies a message.
        /// </summary>
        public string UniqueID
        {
            // UniqueID and UserName carry no DataMember attribute, so the data contract leaves
            // them out; so do Depth and Activity.
            get
            {
                return _uniqueID;
            }

            set
            {
                _uniqueID = value;
            }
        }

        /// <summary>
        /// Gets or sets The user name which the insite account uses.
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }

            set
            {
                _userName = value;
            }
        }
        #endregion

        #region Construction && Override
        /// <summary>
        /// Initializes a new instance of the LogMessage class.
        /// </summary>
        public LogMessage()
            : base()
        {
        }

        /// <summary>
        /// Convert message content to string
        /// </summary>
        /// <returns>message string</returns>
        public override string ToString()
        {
            string rBaseInfo = base.ToString();

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.AppendLine(string.Format("MGC Name: {0} ", AppName));
            strBuilder.AppendLine(string.Format("MGC Computer: {0} ", ComputerName));
            strBuilder.AppendLine(string.Format("Generate TimeStamp: {0} ", GenerateDateTime));
            strBuilder.AppendLine(string.Format("Key: {0} ", Key));

            // The base text comes first, followed by the lines built here.
            return rBaseInfo + strBuilder;
        }
        #endregion
    }
}
