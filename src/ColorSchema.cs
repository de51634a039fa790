using System;
using System.Drawing;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// The colors of one message type.
    /// </summary>
    [Serializable]
    public class ColorSchema
    {
        public MLSMessageTypes MessageType { get; set; }

        public Color FontColor { get; set; }

        /// <summary>
        /// The helper database loaders always set this to black.
        /// </summary>
        public Color BackColor { get; set; }
    }
}
