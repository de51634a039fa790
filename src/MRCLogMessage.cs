/*
 * Log message that adds the sending application's name, its computer name and a key to
 * MessageBase, serialized under short DataMember names. These three fields are what
 * MessageQueryInfo.Match checks in addition to the base message.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    [DataContract(Name = "r", Namespace = "m")]
    [Serializable]
    public class MRCLogMessage : MessageBase
    {
        #region Fields
        private string _key;
        private string _appName;
        private string _computerName;
        #endregion
        #region Public Properties
        [DataMember(Name = "k")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        [DataMember(Name = "a")]
        public string AppName
        {
            get { return _appName; }
            set { _appName = value; }
        }
        [DataMember(Name = "p")]
        public string ComputerName
        {
            get { return _computerName; }
            set { _computerName = value; }
        }
        #endregion
        #region For debug
        /// <summary>
        /// Appends three lines to the base text; because MessageBase.GetHashCode hashes the virtual
        /// ToString, these fields also change the hash.
        /// </summary>
        public override string ToString() {
            string baseString = base.ToString();
            StringBuilder aditionalInfo = new StringBuilder();

            aditionalInfo.AppendLine(string.Format("MGC Name: {0} ", this.AppName));
            aditionalInfo.AppendLine(string.Format("MGC Computer: {0} ", this.ComputerName));
            aditionalInfo.AppendLine(string.Format("Key: {0} ", this.Key));

            return baseString + aditionalInfo;
        }
        #endregion
    }
}
