using System.Collections.Generic;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Store export info.
    /// </summary>
    [System.Serializable]
    public class MLSExportMessages
    {
        #region Property


        /// <summary>
        /// The empty default is always replaced by the constructor argument, which may be null.
        /// </summary>
        private string _exportFileName = string.Empty;
        /// <summary>
        /// Gets or sets export file name.
        /// </summary>
        public string ExportFileName
        {
            get
            {
                return _exportFileName;
            }
            set
            {
                _exportFileName = value;
            }
        }

        private int _exportFileType;
        /// <summary>
        /// Gets or sets export file type.
        /// </summary>
        public int ExportFileType
        {
            get
            {
                return _exportFileType;
            }
            set
            {
                _exportFileType = value;
            }
        }

        /// <summary>
        /// Public field, not a property; the constructor stores the caller's list reference, so
        /// later changes to that list show here.
        /// </summary>
        public List<LogMessage> Messages;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is finised.
        /// </summary>
        /// <value><c>true</c> if this instance is finised; otherwise, <c>false</c>.</value>
        public bool IsFinised
        {
            get
            {
                return _isFinished;
            }
            set
            {
                _isFinished = value;
            }
        }
        #endregion
        private bool _isFinished;

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSExportMessages"/> class.
        /// </summary>
        /// <param name="exportFileName">Name of the export file.</param>
        /// <param name="exportFileType">Type of the export file.</param>
        /// <param name="messages">The messages.</param>
        /// <param name="isFinished">if set to <c>true</c> [is finished].</param>
        public MLSExportMessages(string exportFileName, int exportFileType, List<LogMessage> messages, bool isFinished)
        {
            Messages = messages;
            _exportFileName = exportFileName;
            _exportFileType = exportFileType;
            _isFinished = isFinished;
        }

    }
}
