using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Define the Key Node info.
    /// </summary>
    [Serializable]
    [DataContract(Name = "kn", Namespace = "m")]
    public class MLSKeyNode
    {
        #region Property

        private string _keyName;
        /// <summary>
        /// Gets or sets the name of the key.
        /// </summary>
        /// <value>The name of the key.</value>
        [DataMember(Name = "k")]
        public string KeyName
        {
            get
            {
                return _keyName;
            }
            set
            {
                _keyName = value;
            }
        }

            /// <summary>
            /// If a child's Parent points back to its holder, the graph is cyclic, and
            /// DataContractSerializer cannot write it unless object references are preserved.
            /// </summary>
            private MLSKeyNode _parent;
        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        [DataMember(Name = "p")]
        public MLSKeyNode Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        private ICollection<MLSKeyNode> _children;
        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>The children.</value>
        [DataMember(Name = "c")]
        public ICollection<MLSKeyNode> Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
            }
        }

        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="MLSKeyNode"/> class.
        /// </summary>
        public MLSKeyNode()
        {
            // Every constructor chains here, so Children is non-null after construction, though
            // the setter can still assign null.
            _children = new Collection<MLSKeyNode>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSKeyNode"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        public MLSKeyNode(string key)
            : this()
        {
            // this() has already run, so Children exists before GenerateSubNode fills the node
            // from key.
            MLSKeysOperation<LogMessage>.GenerateSubNode(this, key);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MLSKeyNode"/> class.
        /// </summary>
        /// <param name="keyNode">The key node.</param>
        public MLSKeyNode(MLSKeyNode keyNode)
            : this()
        {
            // Shallow copy: the Children collection and Parent are shared with keyNode, so adding
            // a child to one shows in both. A null keyNode throws.
            Children = keyNode.Children;
            KeyName = keyNode.KeyName;
            Parent = keyNode.Parent;
        }



    }
}
