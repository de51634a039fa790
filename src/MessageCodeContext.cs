using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Binary-serializable, so every object it references must be serializable too; HelpType
    /// carries [Serializable].
    /// </summary>
    [Serializable]
    public class MessageCodeContext
    {
        private int _messageCode;
        private MLSMessageTypes _messageType;
        private ColorSchema _messageColorSchema;
        private HelpType _helpType;
        private string _helpPath;
        private string _helpDisplay;
        private string _message;

        /// <summary>
        /// Initializes code context.
        /// </summary>
        public MessageCodeContext()
        {

        }

        /// <summary>
        /// Initializes code context.
        /// </summary>
        /// <param name="messageCode">created code.</param>
        public MessageCodeContext(int messageCode) : this()
        {
            // Each overload chains to the shorter one and assigns through the properties, adding
            // its own fields on top.
            MessageCode = messageCode;
        }

        /// <summary>
        /// Initializes code context.
        /// </summary>
        /// <param name="messageCode">created code.</param>
        /// <param name="message">message.</param>
        public MessageCodeContext(int messageCode, string message)
            : this(messageCode)
        {
            Message = message;
        }

        /// <summary>
        /// Initializes code context.
        /// </summary>
        /// <param name="messageCode">created code.</param>
        /// <param name="message">message.</param>
        /// <param name="messageColorSchema">enum color schema.</param>
        /// <param name="helpType">enum help type.</param>
        /// <param name="helpPath">help path.</param>
        /// <param name="helpDisplay">help display.</param>
        public MessageCodeContext(int messageCode, string message, ColorSchema messageColorSchema,
            HelpType helpType, string helpPath, string helpDisplay)
            : this(messageCode, message)
        {
            // No constructor sets MessageType; it stays at its enum default unless assigned.
            MessageColorSchema = messageColorSchema;
            // The HelpType reference is stored, so later edits to that object show here.
            HelpType = helpType;
            HelpPath = helpPath;
            HelpDisplay = helpDisplay;
        }

        /// <summary>
        /// created code.
        /// </summary>
        public int MessageCode
        {
            get { return _messageCode; }
            set { _messageCode = value; }
        }

        /// <summary>
        /// Gets or sets the color schema.
        /// </summary>
        public ColorSchema MessageColorSchema
        {
            get { return _messageColorSchema; }
            set { _messageColorSchema = value; }
        }

        /// <summary>
        /// Get or set the help type.
        /// </summary>
        public HelpType HelpType
        {
            get { return _helpType; }
            set { _helpType = value; }
        }

        /// <summary>
        /// Gets or sets the help path.
        /// </summary>
        public string HelpPath
        {
            get { return _helpPath; }
            set { _helpPath = value; }
        }

        /// <summary>
        /// Gets or sets the help display.
        /// </summary>
        public string HelpDisplay
        {
            get { return _helpDisplay; }
            set { _helpDisplay = value; }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }


        public MLSMessageTypes MessageType
        {
            get { return _messageType; }
            set { _messageType = value; }
        }
    }
}
