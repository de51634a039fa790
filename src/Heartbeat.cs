namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Message Heartbeat
    /// </summary>
    [DataContract(Namespace = "m", Name = "h")]
    public class HeartbeatMessage
    {
        /// <summary>
        /// The identity
        /// </summary>
        private string _identity;

        /// <summary>
        /// Gets or sets the Identity
        /// </summary>
        [DataMember(Name = "i")]
        public string Identity
        {
            // The serialized member names are the short Name values on the attributes ("m", "h",
            // "i"), not the class or property names. Renaming the property leaves the wire form
            // unchanged. Changing a Name value changes what both ends must agree on.
            get
            {
                return _identity;
            }

            set
            {
                _identity = value;
            }
        }
    }

    /// <summary>
    /// Encapsulating Client Information
    /// </summary>
    public class HeartbeatMessageWrapper
    {
        /// <summary>
        /// The remote Callback instance
        /// </summary>
        private object _callBack;

        /// <summary>
        /// The identity
        /// </summary>
        private string _identity;

        /// <summary>
        /// Gets or sets WCFClient remote callback proxy
        /// </summary>
        public object CallBack
        {
            // CallBack is typed as object, so nothing here checks what is stored. Code that reads
            // it has to cast it to the callback contract it expects.
            get
            {
                return _callBack;
            }

            set
            {
                _callBack = value;
            }
        }

        /// <summary>
        /// Gets or sets the Identity
        /// </summary>
        public string Identity
        {
            get
            {
                return _identity;
            }

            set
            {
                _identity = value;
            }
        }
    }
}
