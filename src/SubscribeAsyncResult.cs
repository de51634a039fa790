namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    using WCFCommunications.Interface;
    using System;
    using System.Runtime.Serialization;
    /// <summary>
    /// No Name or Namespace is given, so DataContractSerializer derives the contract name from the
    /// class name and its generic argument. Changing the class name or T's type therefore changes
    /// the serialized contract name.
    /// </summary>
    [DataContractAttribute]
    public class SubscribeAsyncResult<T> : AsyncResult
    {
        /// <summary>
        /// The private fields carry no DataMember attribute. Only the attributed properties below
        /// are serialized, under their own property names because no Name is set, so renaming a
        /// property changes the wire form.
        /// </summary>
        private MLSKeyNode m_filterKey;
        /// <summary>
        /// The field starts as false, so OptoutDebug is false unless a caller sets it or a
        /// deserialized message supplies it.
        /// </summary>
        private bool m_optoutDebug;
        private MLSAddress _address;

        /// <summary>
        /// Indicate whether successfully do
        /// </summary>
        private bool m_Result;

        /// <summary>
        /// Gets or sets FilterKey
        /// </summary>
        [DataMemberAttribute]
        public MLSKeyNode FilterKey
        {
            get
            {
                return m_filterKey;
            }

            set
            {
                m_filterKey = value;
            }
        }

        /// <summary>
        /// Gets or sets address
        /// </summary>
        [DataMemberAttribute]
        public MLSAddress Address
        {
            get
            {
                return _address;
            }

            set
            {
                _address = value;
            }
        }

        /// <summary>
        /// Gets or sets result information
        /// </summary>
        [DataMemberAttribute]
        public bool Result
        {
            get
            {
                return m_Result;
            }

            set
            {
                m_Result = value;
            }
        }

        /// <summary>
        /// Gets or sets OptoutDebug
        /// </summary>
        [DataMemberAttribute]
        public bool OptoutDebug
        {
            get
            {
                return m_optoutDebug;
            }

            set
            {
                m_optoutDebug = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the SubscribeAsyncResult class.
        /// </summary>
        /// <param name="callback">the callback function</param>
        /// <param name="state">the state</param>
        public SubscribeAsyncResult(AsyncCallback callback, object state)
            : base(callback, state)
        {
        }
    }
}
