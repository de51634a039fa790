using System;
using System.Xml.Serialization;
using System.Linq;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent
{
    #region CacheInformation Classes

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://MessageLogServer.Quabetro/MessageLogServerCacheSchema.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerCacheSchema.xsd", IsNullable = false)]
    public partial class CacheInformation
    {

        private CacheDetail[] detailsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Details")]
        public CacheDetail[] Details
        {
            get
            {
                return this.detailsField;
            }
            set
            {
                this.detailsField = value;
            }
        }

        public static CacheInformation Empty
        {
            get
            {
                return new CacheInformation() { Details = new CacheDetail[0] };
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerCacheSchema.xsd")]
    public partial class CacheDetail
    {

        private System.DateTime cacheTimeField;

        private string remoteAddressField;

        private string descriptionField;

        private string fileNameField;

        private string wellField;

        private bool persistentDBField;

        private System.DateTime persistentTimeField;

        private int recordCountField;

        private string runNumber;

        private StartEndDateTime generateTimeField;

        private StartEndDateTime serviceTimeField;

        private string uIDField;

        public CacheDetail()
        {
            persistentDBField = false;
            remoteAddressField = string.Empty;
        }

        public System.DateTime CacheTime
        {
            get { return cacheTimeField; }
            set { cacheTimeField = value; }
        }

        public string RemoteAddress
        {
            get { return remoteAddressField; }
            set { remoteAddressField = value; }
        }

        public string FileName
        {
            get { return fileNameField; }
            set { fileNameField = value; }
        }

        public string Well
        {
            get { return wellField; }
            set { wellField = value; }
        }

        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }

        public bool PersistentDB
        {
            get { return persistentDBField; }
            set { persistentDBField = value; }
        }

        public System.DateTime PersistentTime
        {
            get { return persistentTimeField; }
            set { persistentTimeField = value; }
        }

        public int RecordCount
        {
            get { return recordCountField; }
            set { recordCountField = value; }
        }

        public string RunNumber
        {
            get { return runNumber; }
            set { runNumber = value; }
        }

        public StartEndDateTime GenerateTime
        {
            get { return generateTimeField; }
            set { generateTimeField = value; }
        }

        public StartEndDateTime ServiceTime
        {
            get { return serviceTimeField; }
            set { serviceTimeField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string UID
        {
            get { return uIDField; }
            set { uIDField = value; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerCacheSchema.xsd")]
    public partial class StartEndDateTime
    {
        private System.DateTime startField;

        private System.DateTime endField;

        public System.DateTime Start
        {
            get { return startField; }
            set { startField = value; }
        }

        public System.DateTime End
        {
            get { return endField; }
            set { endField = value; }
        }
    }
    #endregion

    #region MLSIndexerSequences Classes

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false, ElementName = "MLS")]
    public partial class MLSIndexerSequences
    {
        private int totalCountField;

        private uint selectedTimeStampField;

        private string selectedMessageField;

        private MLSIndexers indexersField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int TotalCount
        {
            get { return totalCountField; }
            set { totalCountField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public uint SelectedTimeStamp
        {
            get { return selectedTimeStampField; }
            set { selectedTimeStampField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SelectedMessage
        {
            get { return selectedMessageField; }
            set { selectedMessageField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Indexers", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MLSIndexers Items
        {
            get { return indexersField; }
            set { indexersField = value; }
        }

        /// <summary>
        /// Get the empty one.
        /// </summary>
        public static MLSIndexerSequences Empty
        {
            get
            {
                return new MLSIndexerSequences()
                {
                    Items = new MLSIndexers()
                    {
                        Nodes = new MLSIndexersNode[0],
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
    [System.Xml.Serialization.XmlType(Namespace = "")]
    public partial class MLSIndexers
    {

        private MLSIndexersNode[] itemsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Node")]
        public MLSIndexersNode[] Nodes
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
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace = "")]
    public partial class MLSIndexersNode
    {

        private uint lastIndexField;

        private int countField;

        private DebugTypes debugTypeField;

        private int pageIndexField;

        private string messageField;

        private string firstMessageField;

        private uint dateTimeField;

        private uint firstDateTimeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public uint LastIndex
        {
            get { return lastIndexField; }
            set { lastIndexField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Count
        {
            get { return countField; }
            set { countField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DebugTypes DebugType
        {
            get { return debugTypeField; }
            set { debugTypeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int PageIndex
        {
            get { return pageIndexField; }
            set { pageIndexField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Message
        {
            get { return messageField; }
            set { messageField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FirstMessage
        {
            get { return firstMessageField; }
            set { firstMessageField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public uint DateTime
        {
            get { return dateTimeField; }
            set { dateTimeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public uint FirstDateTime
        {
            get { return firstDateTimeField; }
            set { firstDateTimeField = value; }
        }
    }
    #endregion

    #region MLSIPTrace Classes

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerIPSchema.xsd", IsNullable = false, ElementName = "MLS")]
    public partial class MLSIPTrace
    {

        private IPTraces[] mapsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Traces", IsNullable = false)]
        public IPTraces[] IPTraces
        {
            get
            {
                return this.mapsField;
            }
            set
            {
                this.mapsField = value;
            }
        }

        /// <summary>
        /// Get the empty one.
        /// </summary>
        public static MLSIPTrace Empty
        {
            get
            {
                return new MLSIPTrace() { IPTraces = new IPTraces[0] };
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerIPSchema.xsd")]
    public partial class IPTraces
    {

        private System.DateTime dateField;

        private IPTrace[] mapsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime Date
        {
            get { return dateField; }
            set { dateField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Trace", IsNullable = false)]
        public IPTrace[] Trace
        {
            get
            {
                if (mapsField == null)
                {
                    mapsField = new IPTrace[0];
                }

                return this.mapsField;
            }
            set
            {
                this.mapsField = value;
            }
        }

        internal int IsSame(IPTraces other)
        {
            if (System.Object.ReferenceEquals(this, other))
            {
                return 0;
            }

            if (other == null || Trace.Length != other.Trace.Length)
            {
                return 1;
            }

            // Get the tarces.
            foreach (var c in Trace)
            {

                var n = other.Trace.LastOrDefault(x => x.Net == c.Net && x.Description == c.Description);

                // Sth. wrong.
                if (n == null)
                {
                    return 1;
                }

                // Same details.
                if (c.Details == n.Details)
                {
                    continue;
                }

                // One is missing or the lengths differ.
                if (c.Details == null || n.Details == null
                    || c.Details.Length != n.Details.Length)
                {
                    return 1;
                }

                foreach (var d in c.Details)
                {
                    if (n.Details.FirstOrDefault(x => x.IP == d.IP && x.Mask == d.Mask) == null)
                    {
                        return 1;
                    }
                }
            }

            return 0;
        }

        public bool Compare(IPTraces other)
        {
            return this.IsSame(other) == 0;
        }

        public bool IsEmptyIP()
        {
            if (this.Trace == null || this.Trace.Length < 1)
            {
                return true;
            }

            var count = 0;
            foreach (var c in this.Trace)
            {
                if (c.Details != null && c.Details.Length != 0)
                {
                    count++;
                }
            }

            return count == 0;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerIPSchema.xsd")]
    public partial class IPTrace
    {

        private string netField;

        private string descField;

        private IPTraceDetail[] mapsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Net
        {
            get { return netField; }
            set { netField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description
        {
            get { return descField; }
            set { descField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Detail", IsNullable = false)]
        public IPTraceDetail[] Details
        {
            get
            {
                if (mapsField == null)
                {
                    mapsField = new IPTraceDetail[0];
                }

                return this.mapsField;
            }
            set
            {
                this.mapsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerIPSchema.xsd")]
    public partial class IPTraceDetail
    {

        private string ipField;

        private string maskField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string IP
        {
            get { return ipField; }
            set { ipField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Mask
        {
            get { return maskField; }
            set { maskField = value; }
        }
    }
    #endregion

    #region MLSMGCID Classes

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerMGCIDSchema.xsd", IsNullable = false, ElementName = "MLS")]
    public partial class MLSMGCID
    {

        private MGCIDs mapsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MGCIDs", IsNullable = false)]
        public MGCIDs MGC
        {
            get
            {
                return this.mapsField;
            }
            set
            {
                this.mapsField = value;
            }
        }

        /// <summary>
        /// Get the empty one.
        /// </summary>
        public static MLSMGCID Empty
        {
            get
            {
                return new MLSMGCID()
                {
                    MGC = new MGCIDs()
                    {
                        Maps = new MGCID[0]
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerMGCIDSchema.xsd")]
    public partial class MGCIDs
    {

        private MGCID[] mapsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Map")]
        public MGCID[] Maps
        {
            get
            {
                return this.mapsField;
            }
            set
            {
                this.mapsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://MessageLogServer.Quabetro/MessageLogServerMGCIDSchema.xsd")]
    public partial class MGCID
    {

        private int idField;

        private string appField;

        private string computerField;

        private string filterField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public int ID
        {
            get { return idField; }
            set { idField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public string App
        {
            get { return appField; }
            set { appField = value; }
        }


        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Computer
        {
            get { return computerField; }
            set { computerField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public string Filter
        {
            get { return filterField; }
            set { filterField = value; }
        }
    }
    #endregion
}
