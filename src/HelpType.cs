using System;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// How to help.
    /// </summary>
    [Serializable]
    public class HelpType
    {
        private HelpTypes _type;
        private string _editor;
        private string _args;
        private string _iconPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpType"/> class.
        /// </summary>
        public HelpType()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpType"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public HelpType(HelpTypes type)
            : this()
        {
            // Chained constructors assign through the properties, so any logic later added to a
            // setter also runs during construction.
            Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpType"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public HelpType(HelpTypes type, string editor, string args, string iconPath)
            : this(type)
        {
            // Editor, Args and IconPath stay null when one of the shorter constructors is used;
            // nothing here checks the strings.
            Editor = editor;
            Args = args;
            IconPath = iconPath;
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public HelpTypes Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets the editor.
        /// </summary>
        public string Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        /// <summary>
        /// Gets or sets the args.
        /// </summary>
        public string Args
        {
            get { return _args; }
            set { _args = value; }
        }

        /// <summary>
        /// Gets or sets the icon path.
        /// </summary>
        public string IconPath
        {
            get { return _iconPath; }
            set { _iconPath = value; }
        }
    }
}
