using System.Xml.Serialization;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent
{
    /// <summary>
    /// Information for client to check if it's needed to update
    /// </summary>
    public class PersistentInfo<T>
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// How many records of T.
        /// </summary>
        public int RecordCount { get; set; }

        /// <summary>
        /// An untyped extra slot beside Data. Callers must cast it back, and nothing here ties it
        /// to T or RecordCount.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Data which is the real thing we need to cache.
        /// </summary>
        public T Data { get; set; }
    }
}
