using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Utility.Persistent
{
    #region MLSCommonTextCode Classes

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerCommonTextCodeSchema.xsd", IsNullable = false, ElementName = "MLS")]
    public partial class MLSCommonTextCode
    {

        private CommonCodes _mapsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CommonCodes", IsNullable = false)]
        public CommonCodes Codes
        {
            get
            {
                return this._mapsField;
            }
            set
            {
                this._mapsField = value;
            }
        }

        /// <summary>
        /// Get the empty one.
        /// </summary>
        public static MLSCommonTextCode Empty
        {
            get
            {
                return new MLSCommonTextCode()
                {
                    Codes = new CommonCodes()
                    {
                        Maps = new CommonCode[0]
                    }
                };
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerCommonTextCodeSchema.xsd")]
    public partial class CommonCodes
    {

        private CommonCode[] _mapsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Map")]
        public CommonCode[] Maps
        {
            get
            {
                return this._mapsField;
            }
            set
            {
                this._mapsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerCommonTextCodeSchema.xsd")]
    public partial class CommonCode
    {

        private int _idField;

        private string _textField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public int ID
        {
            get { return this._idField; }
            set { this._idField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Text
        {
            get { return this._textField; }
            set { this._textField = value; }
        }
    }
    #endregion
}
