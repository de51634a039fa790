using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Store export info.
    /// </summary>
    [Serializable]
    public class MLSExportInfo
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
                // Assigning the same instance is a no-op, so assigning null while the field is
                // already null does not throw.
                if (_filterInfo == value)
                {
                    return;
                }
                if (value == null)
                {
                    throw new ArgumentNullException("Filter Info cannot be null.");
                }
                _filterInfo = value;
            }
        }


        /// <summary>
        /// Starts empty, but the constructor overwrites it with the argument, which may be null.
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


        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSExportInfo"/> class.
        /// </summary>
        /// <param name="exportFileName">Name of the export file.</param>
        /// <param name="exportFileType">Type of the export file.</param>
        /// <param name="filterInfo">The filter info.</param>
        public MLSExportInfo(string exportFileName, int exportFileType, MRCFilterInfo filterInfo)
        {
            // The constructor writes the field directly, so a null filterInfo is accepted here
            // even though the setter rejects null.
            _filterInfo = filterInfo;
            _exportFileName = exportFileName;
            _exportFileType = exportFileType;
        }
    }
}
