using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent
{
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerSequenceNodeSchema.xsd", IsNullable = false, ElementName = "MLS")]
    public partial class MLSRecords
    {

        private RecordSequences itemsField;

        private int endField;

        private uint latestField;

        /// <remarks/>
        [XmlElementAttribute(Form = XmlSchemaForm.Unqualified)]
        public int End
        {
            get
            {
                return this.endField;
            }
            set
            {
                this.endField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = XmlSchemaForm.Unqualified)]
        public uint Latest
        {
            get
            {
                return this.latestField;
            }
            set
            {
                this.latestField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("Sequences", Form = XmlSchemaForm.Unqualified)]
        public RecordSequences Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        /// <summary>
        /// Get the empty one.
        /// </summary>
        public static MLSRecords Empty
        {
            get
            {
                return new MLSRecords()
                {
                    Items = new RecordSequences()
                    {
                         Nodes = new MLSRecordSequenceNode[0],
                    }
                };
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public partial class RecordSequences
    {

        private MLSRecordSequenceNode[] nodeField;

        /// <remarks/>
        [XmlElementAttribute("Node", Form = XmlSchemaForm.Unqualified)]
        public MLSRecordSequenceNode[] Nodes
        {
            get
            {
                return this.nodeField;
            }
            set
            {
                this.nodeField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public partial class MLSRecordSequenceNode
    {

        private int startField;

        private int endField = -1;

        private uint earliestField;

        private uint latestField;

        /// <remarks/>
        [XmlElementAttribute(Form = XmlSchemaForm.Unqualified)]
        public int Start
        {
            get
            {
                return this.startField;
            }
            set
            {
                this.startField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = XmlSchemaForm.Unqualified)]
        public int End
        {
            get
            {
                return this.endField;
            }
            set
            {
                this.endField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = XmlSchemaForm.Unqualified)]
        public uint Earliest
        {
            get
            {
                return this.earliestField;
            }
            set
            {
                this.earliestField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = XmlSchemaForm.Unqualified)]
        public uint Latest
        {
            get
            {
                return this.latestField;
            }
            set
            {
                this.latestField = value;
            }
        }
    }
}
