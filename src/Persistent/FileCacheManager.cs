/*
 * Keeps batches of messages of type T in files on disk so they can be handed to a processor later
 * and then removed. PersistentMessage writes each batch as a binary file named by a new GUID
 * inside a cache folder. It records the batch as a CacheDetail in an XML control file that sits
 * beside that folder under the same name plus ".xml". AppendMessages, UpdateMessages and
 * UpdateMessageStatus read that XML, change one or more details and write it back. LoadMessage
 * reads it filtered by a predicate, Shrink moves batches marked persistent into a backup
 * subfolder, and the ExclusiveLaunch methods open each matching control file exclusively, feed its
 * batches to a callback and delete what was handled. Within one instance, reads and writes of the
 * XML are serialized by the locker object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Diagnostics;
using Quabetro.Elneto.MessageLogServer.CommonLibrary;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent
{
    /// <summary>
    /// Static members are per closed generic type, so each T gets its own root and default path,
    /// shared by every subclass built on that T.
    /// </summary>
    public class FileCacheManager<T> : IFileManager<T>
    {
        /// <summary>
        /// Registry subkey under HKEY_LOCAL_MACHINE that the static constructor reads to find the
        /// data root.
        /// </summary>
        private static string RegKeyName = "Software\\IDAS";
        private static string RegKeyValueName = "DATAPATH";
        #region Properties

        /// <summary>
        /// Holds a "{0}" format placeholder until the static constructor replaces it with the
        /// registry path, or with an empty string when no path is found.
        /// </summary>
        protected static string RootPath = "{0}";
        /// <summary>
        /// Relative folder under RootPath; the first constructor call with no registry root
        /// prefixes it with DefaultRoot.
        /// </summary>
        protected static string DefaultPath = "MessageLog";
        protected static readonly string DefaultRoot = "InSite\\Data";

        /// <summary>
        /// Full path of the XML control file, e.g. RootPath\MessageLog\MLSPersistent.xml when
        /// ParentFolder and the suffix are empty.
        /// </summary>
        protected string FileName { get; set; }
        /// <summary>
        /// Full path of the folder holding the binary batch files; it is FileName without the
        /// ".xml" extension, which is the pairing LoadMessage relies on when it derives the folder
        /// from a control file name.
        /// </summary>
        protected string FilePath { get; set; }
        /// <summary>
        /// Time of the last Shrink that passed the interval check; DateTime.MinValue makes the
        /// first call always proceed.
        /// </summary>
        protected DateTime LastShrink { get; set; }
        protected TimeSpan ShrinkInterval { get; set; }
        protected TimeSpan ShrinkBackupInterval { get; set; }
        /// <summary>
        /// Name of the backup folder made by the latest Shrink, or empty if that call moved
        /// nothing; DeleteShrinkFile uses it.
        /// </summary>
        protected string CurrentShrinkID { get; set; }
        #endregion

        #region abstract properties
        /// <summary>
        /// Base name shared by the control XML file and its batch folder; the launch and delete
        /// methods also use it as a prefix when listing control files.
        /// </summary>
        protected virtual string ControlFileName
        {
            get
            {
                return "MLSPersistent";
            }
        }

        /// <summary>
        /// Subfolder inserted between DefaultPath and the control file; it is read in the base
        /// constructor, so an override must not depend on fields that a derived constructor sets.
        /// </summary>
        protected virtual string ParentFolder
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Default filter for LoadMessage() and the ExclusiveLaunch methods: only details whose
        /// batch has not yet been marked PersistentDB.
        /// </summary>
        protected virtual Func<CacheDetail, bool> LoadPredicate 
        {
            get
            {
                return x => !x.PersistentDB;
            }
        }
        #endregion

        /// <summary>
        /// Resolves the root once per closed type; if the subkey or the value is missing or empty,
        /// RootPath becomes empty and the instance constructor falls back to the application base
        /// directory.
        /// </summary>
        static FileCacheManager()
        {
            bool rootPathFound = false;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyName);
            if (key != null)
            {
                string rootPath = (string)key.GetValue(RegKeyValueName);
                if (!string.IsNullOrEmpty(rootPath))
                {
                    // Formatting "{0}" with the registry value simply yields that value.
                    RootPath = string.Format(RootPath, rootPath);
                    rootPathFound = true;
                }
            }

            if (!rootPathFound)
            {
                // Clearing the placeholder is what lets the instance constructor detect the
                // missing root with IsNullOrEmpty.
                RootPath = string.Empty;
            }
        }
        /// <summary>
        /// Guards the read-modify-write of the XML control file; it is per instance, so it only
        /// orders callers that share this object.
        /// </summary>
        protected object locker = new object();

        /// <summary>
        /// Builds the paths from the static roots and the virtual ControlFileName, ParentFolder and
        /// GetFileSurfix, so overrides run before any derived constructor body.
        /// </summary>
        protected FileCacheManager()
        {
            if (string.IsNullOrEmpty(RootPath))
            {
                // After this assignment RootPath is no longer empty, so later instances of the
                // same T skip this block and DefaultPath is prefixed with DefaultRoot only once.
                RootPath = AppDomain.CurrentDomain.BaseDirectory;
                DefaultPath = Path.Combine(DefaultRoot, DefaultPath);
            }

            // At this point FilePath is only the parent directory; the next lines derive the
            // control file name and then reuse FilePath for the batch folder.
            FilePath = Path.Combine(RootPath, Path.Combine(DefaultPath, ParentFolder));
            string surfix = this.GetFileSurfix();
            FileName = Path.Combine(this.FilePath, this.ControlFileName + surfix + ".xml");//each object one file.
            FilePath = Path.Combine(this.FilePath, this.ControlFileName + surfix);//each message one file

            LastShrink = DateTime.MinValue;
            // Shrink runs at most once per second and only moves batches cached at least one
            // second ago; subclasses may change both intervals.
            ShrinkInterval = new TimeSpan(0, 0, 1);
            ShrinkBackupInterval = new TimeSpan(0, 0, 1);
        }

        /// <summary>
        /// Hook for subclasses to fill extra detail fields such as Well, RunNumber, RemoteAddress
        /// or Description, which the launch methods later pass to the processor.
        /// </summary>
        protected virtual void SetExtraCacheInfo(List<T> messages, CacheDetail detail)
        {
        }

        /// <summary>
        /// Writes the batch file first and the XML entry second, so if serialization throws, the
        /// control file never points at an unwritten batch; every exception is logged and
        /// swallowed.
        /// </summary>
        public virtual void PersistentMessage(List<T> messages)
        {
            if (messages == null || messages.Count < 1)
                return;

            lock (locker)
            {
                try
                {
                    // The batch folder must exist before the FileStream below can create a file in
                    // it.
                    if (!Directory.Exists(FilePath))
                    {
                        Directory.CreateDirectory(FilePath);
                    }

                    CacheDetail detail = new CacheDetail();
                    detail.UID = Guid.NewGuid().ToString();
                    // The batch file name is the detail's UID, which is how LoadMessage and Shrink
                    // find a batch from its detail.
                    detail.FileName = detail.UID;
                    detail.CacheTime = DateTime.Now;
                    detail.RecordCount = messages.Count;
                    detail.PersistentDB = false;

                    SetExtraCacheInfo(messages, detail);

                    using (FileStream stream = new FileStream(Path.Combine(FilePath,
                        detail.FileName), FileMode.Create))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(stream, new PersistentArray() { Data = messages });
                    }


                    CacheInformation information;
                    // A missing control file starts an empty CacheInformation, so the first batch
                    // creates the XML.
                    if (!File.Exists(FileName))
                    {
                        information = new CacheInformation();
                    }
                    else
                    {
                        using (StreamReader reader = new StreamReader(FileName))
                        {
                            XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                            information = (CacheInformation)serilizer.Deserialize(reader);
                        }
                    }
                    // XmlSerializer leaves Details null for a control file with no entries; an
                    // empty array keeps the list copy below from throwing.
                    if (information.Details == null)
                    {
                        information.Details = new CacheDetail[0];
                    }
                    List<CacheDetail> listDetail = new List<CacheDetail>(information.Details);
                    listDetail.Add(detail);
                    information.Details = listDetail.ToArray();
                    //update the xml
                    using (StreamWriter writer = new StreamWriter(FileName))
                    {
                        XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                        serilizer.Serialize(writer, information);
                    }
                }
                catch (Exception ex1)
                {
                    // The inner exception's message is preferred when present, since serializer
                    // errors usually carry the real cause there.
                    MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                        "FileCacheManager: PersistentMessage", DateTime.Now,
                        ex1.InnerException == null ? ex1.Message : ex1.InnerException.Message,
                        ex1.StackTrace), TraceEventType.Critical);
                }
            }
        }

        /// <summary>
        /// Adds messages to the existing batch with the given UID: it loads the stored list through
        /// LoadMessage, appends, rewrites the batch file with Truncate and raises RecordCount. It
        /// returns false when the folder, control file or detail is missing.
        /// </summary>
        protected virtual bool AppendMessages(string id, List<T> messages)
        {
            if (messages == null || messages.Count < 1)
            {
                // An empty list raises the same exception as a null one.
                throw new ArgumentNullException("messages");
            }

            if (!Directory.Exists(FilePath))
            {
                return false;
            }

            if (!File.Exists(FileName))
            {
                return false;
            }

            lock (locker)
            {
                CacheInformation cacheStatus;
                using (StreamReader sr = new StreamReader(FileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(CacheInformation));
                    cacheStatus = (CacheInformation)serializer.Deserialize(sr);
                }

                CacheDetail detail = cacheStatus.Details.SingleOrDefault(x => x.UID == id);
                if (detail == null)
                {
                    return false;
                }
                // LoadMessage takes locker again; Monitor locks are reentrant, so the nested lock
                // on the same thread does not block.
                PersistentInfo<List<T>> cacheInfo = LoadMessage(x => x.UID == id).Single();
                if (cacheInfo == null)
                {
                    return false;
                }

                cacheInfo.Data.AddRange(messages);

                //update the detail
                using (FileStream stream = new FileStream(Path.Combine(FilePath,
                    detail.FileName), FileMode.Truncate))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, new PersistentArray() { Data = cacheInfo.Data });
                }
                // The count accumulates; a batch of 10 records appended with 5 becomes 15 in the
                // XML.
                detail.RecordCount += messages.Count;
                //update the xml
                using (StreamWriter writer = new StreamWriter(FileName))
                {
                    XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                    serilizer.Serialize(writer, cacheStatus);
                }
            }
            return true;
        }

        /// <summary>
        /// Same flow as AppendMessages, but the stored list is replaced by the new one instead of
        /// being extended.
        /// </summary>
        protected virtual bool UpdateMessages(string id, List<T> messages)
        {
            if (messages == null || messages.Count < 1)
            {
                throw new ArgumentNullException("messages");

            }

            if (!Directory.Exists(FilePath))
            {
                return false;
            }

            if (!File.Exists(FileName))
            {
                return false;
            }

            lock (locker)
            {
                CacheInformation cacheStatus;
                using (StreamReader sr = new StreamReader(FileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(CacheInformation));
                    cacheStatus = (CacheInformation)serializer.Deserialize(sr);
                }

                CacheDetail detail = cacheStatus.Details.SingleOrDefault(x => x.UID == id);
                if (detail == null)
                {
                    return false;
                }
                PersistentInfo<List<T>> cacheInfo = LoadMessage(x => x.UID == id).Single();
                if (cacheInfo == null)
                {
                    return false;
                }
                cacheInfo.Data = messages;

                //update the detail
                using (FileStream stream = new FileStream(Path.Combine(FilePath,
                    detail.FileName), FileMode.Truncate))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, new PersistentArray() { Data = cacheInfo.Data });
                }
                // The count is reset to the new list's size; a batch of 10 replaced by 3 messages
                // records 3.
                detail.RecordCount = messages.Count;
                //update the xml
                using (StreamWriter writer = new StreamWriter(FileName))
                {
                    XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                    serilizer.Serialize(writer, cacheStatus);
                }
            }
            return true;
        }

        /// <summary>
        /// Marks each listed batch as persisted (PersistentDB true, with a timestamp) in the
        /// control file without touching batch data; marked batches no longer pass the default
        /// LoadPredicate and become candidates for Shrink.
        /// </summary>
        public virtual void UpdateMessageStatus(List<PersistentInfo<List<T>>> status)
        {
            if (status == null || status.Count < 1)
                return;

            if (!Directory.Exists(FilePath))
            {
                return;
            }

            if (!File.Exists(FileName))
            {
                return;
            }

            lock (locker)
            {
                CacheInformation cacheStatus;
                using (StreamReader reader = new StreamReader(FileName))
                {
                    XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                    cacheStatus = (CacheInformation)serilizer.Deserialize(reader);
                }
                if (cacheStatus.Details == null)
                {
                    throw new ArgumentException("persistent configuration doesnot contain any data that can update the status.");
                }
                //update the detail
                foreach (PersistentInfo<List<T>> detail in status)
                {
                    // Single throws if an ID is absent or appears twice; the exception leaves this
                    // method before the XML is rewritten, so none of the listed flags are saved.
                    CacheDetail cacheDetail = cacheStatus.Details.Single(x => x.UID == detail.ID);
                    cacheDetail.PersistentDB = true;//load it from db or file
                    cacheDetail.PersistentTime = DateTime.Now;
                }

                //update the xml
                using (StreamWriter writer = new StreamWriter(FileName))
                {
                    XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                    serilizer.Serialize(writer, cacheStatus);
                }
            }
        }

        /// <summary>
        /// Moves batches that are marked persisted and older than ShrinkBackupInterval out of the
        /// live folder into a new backup subfolder, and splits their details into a separate XML
        /// written there.
        /// </summary>
        public virtual void Shrink()
        {
            // Cleared first so that, after an early return, DeleteShrinkFile does not remove the
            // backup of an earlier call.
            CurrentShrinkID = string.Empty;
            //only shrink when the LastShrink is longer than Shrink Interval.
            if (DateTime.Now - LastShrink < ShrinkInterval)
            {
                return;
            }
            LastShrink = DateTime.Now;
            // With the one-second default, only batches cached at least one second before now are
            // selected.
            DateTime filterDate = DateTime.Now - ShrinkBackupInterval;
            // Passing false reads only the XML details without opening batch files, so Data in
            // each result is null; only ID is used below.
            List<PersistentInfo<List<T>>> statusList = LoadMessage(false,x=>x.PersistentDB && x.CacheTime <= filterDate);
            if (statusList == null || statusList.Count < 1)
                return;

            // The folder name is a 14-digit timestamp of the cutoff, a hyphen and a GUID, so two
            // shrinks in the same second still get distinct folders.
            string backupPath = filterDate.ToString("yyyyMMddHHmmss-") + Guid.NewGuid().ToString();
            string shrinkFilePathName = Path.Combine(this.FilePath, backupPath);
            Directory.CreateDirectory(shrinkFilePathName);
            CurrentShrinkID = backupPath;
            lock (locker)
            {
                CacheInformation cacheStatus;
                using (StreamReader reader = new StreamReader(FileName))
                {
                    XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                    cacheStatus = (CacheInformation)serilizer.Deserialize(reader);
                }
                // A mutable copy lets matched details be removed before the remaining ones are
                // written back as the live control file.
                List<CacheDetail> listCacheStatus = cacheStatus.Details.ToList();

                //remove all detail information in current cache information
                CacheInformation newCacheStatus = new CacheInformation();
                List<CacheDetail> newListCacheStatus = new List<CacheDetail>(statusList.Count);
                foreach (PersistentInfo<List<T>> detail in statusList)
                {
                    CacheDetail cacheDetail = listCacheStatus.Single(x => x.UID == detail.ID);
                    listCacheStatus.Remove(cacheDetail);
                    newListCacheStatus.Add(cacheDetail);

                    string oldFileName = Path.Combine(FilePath, cacheDetail.FileName);
                    if (File.Exists(oldFileName))
                    {
                        // A batch file that is already gone is skipped, but its detail still moves
                        // to the backup XML.
                        File.Move(oldFileName, Path.Combine(shrinkFilePathName, cacheDetail.FileName));
                    }
                }
                cacheStatus.Details = listCacheStatus.ToArray();
                // The backup XML is written inside the backup folder under the folder's own name,
                // with no extension, listing only the moved details.
                newCacheStatus.Details = newListCacheStatus.ToArray();

                //update the xml
                using (StreamWriter writer = new StreamWriter(FileName))
                {
                    XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                    serilizer.Serialize(writer, cacheStatus);
                }

                //update the status xml in the backup folder
                using (StreamWriter writer = new StreamWriter(Path.Combine(shrinkFilePathName, backupPath)))
                {
                    XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                    serilizer.Serialize(writer, newCacheStatus);
                }
            }
        }

        /// <summary>
        /// Returns the batches picked by the virtual LoadPredicate, with their data loaded, from
        /// this instance's control file.
        /// </summary>
        public virtual List<PersistentInfo<List<T>>> LoadMessage()
        {
            return LoadMessage(this.LoadPredicate);
        }

        /// <summary>
        /// Deletes control files that start with ControlFileName plus this instance's suffix,
        /// together with each one's batch folder; DeleteCacheFiles differs only in ignoring the
        /// suffix.
        /// </summary>
        public virtual void DeleteCurrentCachedFiles()
        {
            string currentPath = Path.Combine(RootPath, Path.Combine(DefaultPath, ParentFolder));
            if (!Directory.Exists(currentPath))
                return;

            string surfix = this.GetFileSurfix();
            try
            {
                // The trailing wildcard also matches other files that begin with the same prefix,
                // and each match gets the same file-and-folder deletion.
                string[] cacheInformationFileNames = Directory.GetFiles(currentPath, 
                    this.ControlFileName + surfix + "*");
                foreach (string tempName in cacheInformationFileNames)
                {
                    try
                    {
                        // Directory.GetFiles already returns paths that include currentPath, and
                        // Path.Combine returns the second argument unchanged when it is rooted.
                        string name = Path.Combine(currentPath, tempName);
                        // The batch folder is the control file path without its extension, e.g.
                        // ...\MLSPersistent.xml pairs with ...\MLSPersistent.
                        string currentCachePath = Path.Combine(Path.GetDirectoryName(name), Path.GetFileNameWithoutExtension(name));
                        DoWithoutException(() => { File.Delete(name); });
                        DoWithoutException(() => { Directory.Delete(currentCachePath, true); });
                    }
                    catch (Exception ex)
                    {
                        MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                            "FileCacheManager: DeleteCurrentCachedFiles", DateTime.Now,
                            ex.InnerException == null ? ex.Message : ex.InnerException.Message,
                            ex.StackTrace), TraceEventType.Critical);
                    }
                }
            }
            catch (Exception ex1)
            {
                MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                            "FileCacheManager: DeleteCacheFiles", DateTime.Now,
                            ex1.InnerException == null ? ex1.Message : ex1.InnerException.Message,
                            ex1.StackTrace), TraceEventType.Critical);
            }
        }


        /// <summary>
        /// Loads data from this instance's control file for every detail the predicate accepts.
        /// </summary>
        protected List<PersistentInfo<List<T>>> LoadMessage(Func<CacheDetail, bool> predicate)
        {
            return LoadMessage(true, predicate, FileName);
        }

        /// <summary>
        /// Lets the caller skip reading batch files; with dataCached false each result has null
        /// Data.
        /// </summary>
        protected List<PersistentInfo<List<T>>> LoadMessage(bool dataCached,
            Func<CacheDetail, bool> predicate)
        {
            return LoadMessage(dataCached, predicate, FileName);
        }

        /// <summary>
        /// Discards the in-use flag for callers that only need the list.
        /// </summary>
        protected List<PersistentInfo<List<T>>> LoadMessage(bool dataCached,
            Func<CacheDetail, bool> predicate, string currentName)
        {
            bool inUse = false;
            return LoadMessage(dataCached, predicate, currentName, out inUse);
        }

        /// <summary>
        /// Core reader: returns one PersistentInfo per detail that passes the predicate, with ID,
        /// RecordCount and optionally the deserialized data. It returns an empty list with isInUse
        /// true when the control file cannot be opened exclusively. A control file that fails to
        /// parse is deleted together with its folder.
        /// </summary>
        protected List<PersistentInfo<List<T>>> LoadMessage(bool dataCached,
            Func<CacheDetail, bool> predicate, string currentName, out bool isInUse)
        {
            // Derives the batch folder from the given control file, so the same code can read
            // control files found by directory listing.
            string currentPath = Path.Combine(Path.GetDirectoryName(currentName), Path.GetFileNameWithoutExtension(currentName));
            isInUse = false;
            // CheckFileBeingUsed also returns true for a missing file, so a missing control file
            // is reported as in use and an empty list is returned.
            if (CheckFileBeingUsed(currentName))
            {
                isInUse = true;
                return new List<PersistentInfo<List<T>>>();
            }

            lock (locker)
            {
                // A control file without its batch folder yields no data.
                if (!Directory.Exists(currentPath))
                    return new List<PersistentInfo<List<T>>>();

                if (!File.Exists(currentName))
                {
                    return new List<PersistentInfo<List<T>>>();
                }

                CacheInformation cacheStatus = null;
                try
                {
                    using (StreamReader reader = new StreamReader(currentName))
                    {
                        XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                        cacheStatus = (CacheInformation)serilizer.Deserialize(reader);
                        // A control file with no details returns early; the using block still
                        // disposes the reader.
                        if (cacheStatus.Details == null)
                        {
                            return new List<PersistentInfo<List<T>>>();
                        }
                    }
                }
                catch (IOException ioex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                        "FileCacheManager: LoadMessage", DateTime.Now,
                        ioex.InnerException == null ? ioex.Message : ioex.InnerException.Message,
                        ioex.StackTrace), TraceEventType.Critical);

                    // An IOException while reading is treated like a locked file, so callers such
                    // as ClearEmptyFile leave the file alone.
                    isInUse = true;
                    return new List<PersistentInfo<List<T>>>();
                }
                catch (InvalidOperationException ioe)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                        "FileCacheManager: LoadMessage", DateTime.Now,
                        ioe.InnerException == null ? ioe.Message : ioe.InnerException.Message,
                        ioe.StackTrace), TraceEventType.Critical);

                    // XmlSerializer throws InvalidOperationException for malformed XML; such a
                    // control file and its whole batch folder are removed so later scans do not
                    // fail on it again.
                    DoWithoutException(() => { File.Delete(currentName); });
                    DoWithoutException(() => { Directory.Delete(currentPath, true); });

                    return new List<PersistentInfo<List<T>>>();
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                        "FileCacheManager: LoadMessage", DateTime.Now,
                        ex.InnerException == null ? ex.Message : ex.InnerException.Message,
                        ex.StackTrace), TraceEventType.Critical);

                    DoWithoutException(() => { File.Delete(currentName); });
                    DoWithoutException(() => { Directory.Delete(currentPath, true); });

                    return new List<PersistentInfo<List<T>>>();
                }


                if (cacheStatus == null)
                    return new List<PersistentInfo<List<T>>>();
                // Where is lazy, so the predicate runs once per detail inside the loop below.
                IEnumerable<CacheDetail> detailList = cacheStatus.Details.Where(predicate);

                List<PersistentInfo<List<T>>> dataList = new List<PersistentInfo<List<T>>>();
                foreach (CacheDetail detail in detailList)
                {
                    PersistentArray array = new PersistentArray() { Data = new List<T>() };
                    // A missing batch file makes the FileStream constructor throw, and that
                    // exception leaves this method, since it falls outside the try above.
                    if (dataCached)
                    {
                        using (FileStream stream = new FileStream(Path.Combine(currentPath, detail.FileName), FileMode.Open))
                        {
                            // An empty batch file keeps the preset empty list instead of calling
                            // Deserialize on zero bytes.
                            if (stream.Length > 0)
                            {
                                BinaryFormatter formatter = new BinaryFormatter();
                                array = (PersistentArray)formatter.Deserialize(stream);
                            }
                        }
                    }
                    else
                    {
                        // Without dataCached, Data stays null; callers must not use it.
                        array = new PersistentArray();
                    }

                    dataList.Add(new PersistentInfo<List<T>>()
                    {
                        ID = detail.UID,
                        Data = array.Data,
                        RecordCount = detail.RecordCount
                    });
                }
                return dataList;
            }
        }

        /// <summary>
        /// Deletes every control file starting with ControlFileName, whatever its suffix, and the
        /// matching batch folders; errors on one file are logged and the loop continues.
        /// </summary>
        public void DeleteCacheFiles()
        {
            string currentPath = Path.Combine(RootPath, Path.Combine(DefaultPath, ParentFolder));

            if (!Directory.Exists(currentPath))
                return;

            // Without the suffix, the pattern covers control files written by instances with any
            // suffix.
            string[] cacheInformationFileNames = Directory.GetFiles(currentPath, this.ControlFileName + "*");
            foreach (string tempName in cacheInformationFileNames)
            {
                try
                {
                    string name = Path.Combine(currentPath, tempName);
                    string currentCachePath = Path.Combine(Path.GetDirectoryName(name), Path.GetFileNameWithoutExtension(name));
                    DoWithoutException(() => { File.Delete(name); });
                    DoWithoutException(() => { Directory.Delete(currentCachePath, true); });
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                        "FileCacheManager: DeleteCacheFiles", DateTime.Now,
                        ex.InnerException == null ? ex.Message : ex.InnerException.Message,
                        ex.StackTrace), TraceEventType.Critical);
                }
            }
        }


        /// <summary>
        /// this method load all unlanched messages, and handle the messages.
        /// </summary>
        public void ExclusiveLaunch(Func<List<T>, object[], bool> processor)
        {
            //temp cache
            ClearEmptyFile();
            // Each control file is held open with FileShare.None while its batches are processed,
            // so another process cannot read or rewrite it at the same time. A batch counts as
            // done when the processor returns true: its file is deleted and the XML is rewritten
            // at once. The first false stops that control file and keeps it on disk.
            string currentPath = Path.Combine(RootPath, Path.Combine(DefaultPath, ParentFolder));

            if (!Directory.Exists(currentPath))
                return;

            // Control files of every suffix are scanned, not only this instance's.
            string[] cacheInformationFileNames = Directory.GetFiles(currentPath, this.ControlFileName + "*");
            foreach (string tempName in cacheInformationFileNames)
            {
                try
                {
                    string name = Path.Combine(currentPath, tempName);
                    // Skips control files that are missing or held open elsewhere; there is still
                    // a gap before the exclusive open below, whose failure is caught and logged.
                    if (CheckFileBeingUsed(name))
                        continue;
                    string currentCachePath = Path.Combine(Path.GetDirectoryName(name), Path.GetFileNameWithoutExtension(name));
                    bool isDataChanded = false;

                    CacheInformation cacheStatus = null;
                    using (FileStream fileStream = new FileStream(name, FileMode.Open,
                        FileAccess.ReadWrite, FileShare.None))
                    using (StreamReader reader = new StreamReader(fileStream))
                    {

                        XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                        cacheStatus = (CacheInformation)serilizer.Deserialize(reader);

                        if (cacheStatus.Details == null)
                        {
                            // This continue leaves both using blocks, closing the control file
                            // before moving to the next one.
                            continue;
                        }

                        foreach (CacheDetail detail in cacheStatus.Details.Where(LoadPredicate))
                        {
                            // A missing or locked batch file is marked persisted in memory and
                            // skipped; the flag reaches the XML only if a later batch succeeds and
                            // rewrites it.
                            if (CheckFileBeingUsed(Path.Combine(currentCachePath, detail.FileName)))
                            {
                                //skip it, and change the flag
                                detail.PersistentDB = true;
                                detail.PersistentTime = DateTime.Now;
                                continue;
                            }

                            PersistentArray array;
                            using (FileStream stream = new FileStream(Path.Combine(currentCachePath, detail.FileName), FileMode.Open))
                            {
                                BinaryFormatter formatter = new BinaryFormatter();
                                array = (PersistentArray)formatter.Deserialize(stream);
                            }
                            //one by one(should be multiple by multiple)
                            if (processor(array.Data, new object[] { detail.Well, detail.RunNumber,
                                            detail.RemoteAddress, detail.Description }))
                            {
                                // Each success sets the flag; a later failure resets it, so the
                                // control file is deleted only when the last processed batch
                                // succeeded.
                                if (!isDataChanded)
                                {
                                    isDataChanded = true;
                                }

                                DoWithoutException(() => { File.Delete(Path.Combine(currentCachePath, detail.FileName)); });
                                detail.PersistentDB = true;
                                detail.PersistentTime = DateTime.Now;

                                //update the xml
                                fileStream.SetLength(0);
                                // SetLength(0) also moves the position back to 0, so the new XML
                                // replaces the old content in place. The writer is flushed rather
                                // than disposed, because disposing it would close fileStream,
                                // which is still needed for later batches.
                                StreamWriter writer = new StreamWriter(fileStream);
                                XmlSerializer serilizer1 = new XmlSerializer(typeof(CacheInformation));
                                serilizer1.Serialize(writer, cacheStatus);
                                writer.Flush();
                            }
                            else
                            {
                                // After a failure the control file and remaining batches stay on
                                // disk; details already marked are not offered to the processor
                                // again under the default predicate.
                                isDataChanded = false;
                                break;
                            }
                        }
                    }
                    // When all processed batches succeeded, the control file and the whole batch
                    // folder are removed, including any batch skipped above as in use. If no
                    // detail matched, the flag stays false and nothing is deleted.
                    if (isDataChanded)
                    {
                        DoWithoutException(() => { File.Delete(name); });
                        DoWithoutException(() => { Directory.Delete(currentCachePath, true); });
                    }
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog("FileCahceManager: ExclusiveLaunch Exception: " + ex.GetType()
                        + "\nDetail:  " + ex.Message, TraceEventType.Warning);
                    continue;
                }
            }
        }

        /// <summary>
        /// this method load all unlanched messages, and handle the messages.
        /// </summary>
        public void ExclusiveLaunchWithoutUpdateFlags(Func<List<T>, object[], bool> processor, bool deleteAfterLaunch)
        {
            //temp cache
            ClearEmptyFile();

            // Same scan as ExclusiveLaunch, but no flags are set and the XML is never rewritten,
            // so the same batches are offered again on the next call unless deleteAfterLaunch
            // removes them.
            string currentPath = Path.Combine(RootPath, Path.Combine(DefaultPath, ParentFolder));

            if (!Directory.Exists(currentPath))
                return;

            string[] cacheInformationFileNames = Directory.GetFiles(currentPath, this.ControlFileName + "*");
            foreach (string tempName in cacheInformationFileNames)
            {
                try
                {
                    string name = Path.Combine(currentPath, tempName);
                    string currentCachePath = Path.Combine(Path.GetDirectoryName(name), Path.GetFileNameWithoutExtension(name));
                    bool isDataProcessedSuccessful = false;

                    CacheInformation cacheStatus = null;
                    using (FileStream fileStream = new FileStream(name, FileMode.Open,
                        FileAccess.ReadWrite, FileShare.None))
                    using (StreamReader reader = new StreamReader(fileStream))
                    {
                        XmlSerializer serilizer = new XmlSerializer(typeof(CacheInformation));
                        cacheStatus = (CacheInformation)serilizer.Deserialize(reader);

                        if (cacheStatus.Details == null)
                        {
                            continue;
                        }

                        // There is no in-use check here; a missing or locked batch file throws,
                        // which is logged and moves on to the next control file.
                        foreach (CacheDetail detail in cacheStatus.Details.Where(LoadPredicate))
                        {

                            PersistentArray array;
                            using (FileStream stream = new FileStream(Path.Combine(currentCachePath, detail.FileName), FileMode.Open))
                            {
                                BinaryFormatter formatter = new BinaryFormatter();
                                array = (PersistentArray)formatter.Deserialize(stream);
                            }
                            //one by one(should be multiple by multiple)
                            if (processor(array.Data, new object[] { detail.Well, detail.RunNumber, 
                                detail.RemoteAddress, detail.Description }))
                            {
                                if (!isDataProcessedSuccessful)
                                {
                                    isDataProcessedSuccessful = true;
                                }
                            }
                            else
                            {
                                // One failure stops the remaining batches of this control file and
                                // blocks its deletion.
                                isDataProcessedSuccessful = false;
                                break;
                            }
                        }
                    }

                    // Deletion needs both a final success and the caller's consent; with
                    // deleteAfterLaunch false the files are always kept.
                    if (isDataProcessedSuccessful & deleteAfterLaunch)
                    {
                        //if Exists, then delete it
                            DoWithoutException(() => { File.Delete(name); });
                            DoWithoutException(() => { Directory.Delete(currentCachePath, true); });
                    }
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                        "FileCacheManager: ExclusiveLaunchWithoutUpdateFlags", DateTime.Now,
                        ex.InnerException == null ? ex.Message : ex.InnerException.Message,
                        ex.StackTrace), TraceEventType.Critical);
                }
            }
        }

        /// <summary>
        /// Suffix appended to ControlFileName for both the XML and the folder, letting instances
        /// use separate control files. It is called from the base constructor, so overrides run
        /// before derived constructors.
        /// </summary>
        protected virtual string GetFileSurfix()
        {
            return string.Empty;
        }

        /// <summary>
        /// remove all cache control files (and their folders) that no longer hold any detail.
        /// </summary>
        protected void ClearEmptyFile()
        {
            // Reads each control file through LoadMessage without loading data and removes it,
            // with its batch folder, when it lists no detail. Files that are locked, missing or
            // unreadable are left alone or, if malformed, already deleted by LoadMessage.
            string currentPath = Path.Combine(RootPath, Path.Combine(DefaultPath, ParentFolder));
            if (!Directory.Exists(currentPath))
                return;

            string[] cacheInformationFileNames = Directory.GetFiles(currentPath, 
                this.ControlFileName + "*");
            foreach (string tempName in cacheInformationFileNames)
            {
                try
                {
                    string name = Path.Combine(currentPath, tempName);
                    bool inUse = false;
                    // The predicate accepts any detail with a non-empty UID, and passing false
                    // avoids opening batch files.
                    var detailList = LoadMessage(false,x=>x.UID != string.Empty,name, out inUse);
                    // A control file whose Details element is null or empty counts as empty and is
                    // deleted here.
                    if (!inUse && detailList.Count < 1 && File.Exists(name))//if all detail files have been moved
                    {
                        //if Exists, then delete it
                        DoWithoutException(() => { File.Delete(name); });

                        string currentCachePath = Path.Combine(Path.GetDirectoryName(name), Path.GetFileNameWithoutExtension(name));
                        DoWithoutException(() => { Directory.Delete(currentCachePath, true); });
                    }
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                        "FileCacheManager: ClearEmptyFile", DateTime.Now,
                        ex.InnerException == null ? ex.Message : ex.InnerException.Message,
                        ex.StackTrace), TraceEventType.Critical);
                }
            }
        }

        /// <summary>
        /// Removes the backup folder made by the most recent Shrink that moved something; after a
        /// Shrink that moved nothing, CurrentShrinkID is empty and nothing is deleted.
        /// </summary>
        protected void DeleteShrinkFile()
        {
            if (!string.IsNullOrEmpty(CurrentShrinkID))
            {
                string path = Path.Combine(FilePath, CurrentShrinkID);
                if (Directory.Exists(path))
                {
                    DoWithoutException(() => { Directory.Delete(path, true); });
                }
            }
        }

        /// <summary>
        /// Returns an empty string instead of throwing if the process information cannot be read.
        /// </summary>
        protected string GetCurrentProcessName()
        {
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                return currentProcess.ProcessName;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds an ID from the process name and process ID, which is shorter than a GUID and
        /// stable for the life of the process.
        /// </summary>
        protected string GetUniqueID()
        {
            try
            {
                //system limit: the size of current queue cannot be longer than 120
                //so, If we concat sub cache surfix plus guid, the sub queue name will be longer than 120.
                //so we use the "max 50 length process name" plus "Process ID" instead of guid.
                Process currentProcess = Process.GetCurrentProcess();
                if (currentProcess.ProcessName.Length <= 50)
                {
                    return currentProcess.ProcessName + currentProcess.Id;
                }
                // A 60-character name with ID 1234 becomes its first 50 characters followed by
                // "1234".
                return currentProcess.ProcessName.Substring(0, 50) + currentProcess.Id;
            }
            catch
            {
                return Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Runs one file-system step and logs any exception instead of throwing it, so one failed
        /// delete does not stop a cleanup loop.
        /// </summary>
        protected void DoWithoutException(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MLSEventLog.InternalInstance.WriteLog(string.Format(GlobalConstants.ReportFormat,
                        "FileCacheManager", DateTime.Now,
                        ex.InnerException == null ? ex.Message : ex.InnerException.Message,
                        ex.StackTrace), TraceEventType.Critical);
            }
        }

        /// <summary>
        /// Reads a single batch file by full path and returns its list; exceptions from opening or
        /// deserializing reach the caller.
        /// </summary>
        protected List<T> LoadDetail(string name)
        {
            using (FileStream stream = new FileStream(name, FileMode.Open))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                PersistentArray deserialized = (PersistentArray)formatter.Deserialize(stream);

                return deserialized.Data;
            }
        }

        /// <summary>
        /// Writes a batch file by full path, creating its directory first if needed; a failed
        /// directory creation is only logged, and the open below then throws.
        /// </summary>
        protected void UpdateDetail(string name, List<T> messages)
        {
            string path = Path.GetDirectoryName(name);
            if (!Directory.Exists(path))
            {
                DoWithoutException(() => { Directory.CreateDirectory(path); });
            }

            // OpenOrCreate works whether or not the batch file exists yet.
            using (FileStream stream = new FileStream(name, FileMode.OpenOrCreate))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, new PersistentArray() { Data = messages });
            }

        }

        /// <summary>
        /// Returns true when the file is missing or an exclusive read-write open raises an
        /// IOException, as with a sharing violation. Other exceptions, such as access denied, are
        /// not caught here.
        /// </summary>
        protected bool CheckFileBeingUsed(string fileName)
        {
            FileStream stream = null;
            FileInfo file = null;
            try
            {
                file = new FileInfo(fileName);
                // Treating a missing file as in use makes callers skip it instead of trying to
                // open it.
                if (!file.Exists)
                    return true;

                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                // The finally block still runs after this return and closes any stream that was
                // opened.
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
                file = null;
            }
            return false;
        }

        /// <summary>
        /// BinaryFormatter needs the Serializable attribute on this wrapper, and the T elements in
        /// Data must be serializable too, or Serialize throws.
        /// </summary>
        [Serializable]
        internal class PersistentArray
        {
            public List<T> Data { get; set; }
        }
    }
}
