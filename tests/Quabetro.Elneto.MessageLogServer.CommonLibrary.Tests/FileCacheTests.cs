/*
 * Tests FileCacheManager through a subclass that keeps its files in a fresh folder and exposes the
 * protected append and replace calls. PersistentMessage saves a batch that LoadMessage keeps
 * returning until one of two things happens. Either UpdateMessageStatus marks it stored, or a
 * launch hands it to a processor that accepts it. Shrink then moves stored batch files into a
 * backup subfolder and drops them from the XML control file. Each test disposes the cache so its
 * folder is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    /// <summary>
    /// A file cache of log message batches, as the server subclasses FileCacheManager, in a folder of its own.
    /// </summary>
    internal sealed class MessageCache : FileCacheManager<LogMessage>, IDisposable
    {
        /// <summary>
        /// A GUID-named folder keeps separate test runs from sharing cache files.
        /// </summary>
        private readonly string _folder = "Cache" + Guid.NewGuid().ToString("N");

        public MessageCache()
        {
            // Set to zero so that a Shrink call moves stored batches into the backup at once, as
            // the first test expects.
            ShrinkBackupInterval = TimeSpan.Zero;
        }

        public string CacheFolder
        {
            get { return FilePath; }
        }

        /// <summary>
        /// Reads the control file with XmlSerializer, so the tests check the CacheDetail records as
        /// written to disk.
        /// </summary>
        public CacheDetail[] Details
        {
            get
            {
                using (StreamReader reader = new StreamReader(FileName))
                {
                    return ((CacheInformation)new XmlSerializer(typeof(CacheInformation)).Deserialize(reader)).Details;
                }
            }
        }

        public bool HasControlFile
        {
            get { return File.Exists(FileName); }
        }

        public bool AppendToBatch(string id, List<LogMessage> messages)
        {
            return AppendMessages(id, messages);
        }

        public bool ReplaceBatch(string id, List<LogMessage> messages)
        {
            return UpdateMessages(id, messages);
        }

        protected override string ParentFolder
        {
            get { return _folder; }
        }

        /// <summary>
        /// Fills the extra detail fields of each saved batch. The launch tests receive these values
        /// back as the detail strings, in the order well, run, remote address, description.
        /// messages[0] needs a non-empty batch; an empty batch leaves no control file, as the last
        /// test shows.
        /// </summary>
        protected override void SetExtraCacheInfo(List<LogMessage> messages, CacheDetail detail)
        {
            detail.Well = "Well A";
            detail.RunNumber = "2";
            detail.RemoteAddress = "RIG1";
            detail.Description = messages[0].Message;
        }

        public void Dispose()
        {
            // Deletes the folder that holds the control file, with everything under it. The Exists
            // check avoids DirectoryNotFoundException when nothing was written or the files were
            // already removed.
            string folder = Path.GetDirectoryName(FileName);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }

    public class FileCacheTests
    {
        private static List<LogMessage> Batch(params string[] texts)
        {
            // Each message gets its index as MessageCode and the Data type, so a test can check
            // that the type survives the cache.
            return texts.Select((x, i) => new LogMessage { Message = x, MessageCode = i, Key = "Tool|Read", MessageType = MLSMessageTypes.Data }).ToList();
        }

        private static string[] Texts(IEnumerable<PersistentInfo<List<LogMessage>>> batches)
        {
            // Flattens each batch to its texts joined by commas, giving one string per batch in
            // the order LoadMessage returns them.
            return batches.Select(x => string.Join(",", x.Data.Select(m => m.Message))).ToArray();
        }

        [Fact]
        public void BatchesArePendingUntilStoredThenShrunkIntoABackup()
        {
            using (MessageCache cache = new MessageCache())
            {
                cache.PersistentMessage(Batch("pump started", "pump stopped"));
                cache.PersistentMessage(Batch("mud low"));

                // Both batches come back in the order written, each with its own record count: 2
                // and 1.
                List<PersistentInfo<List<LogMessage>>> pending = cache.LoadMessage();
                Assert.Equal(new[] { "pump started,pump stopped", "mud low" }, Texts(pending));
                Assert.Equal(new[] { 2, 1 }, pending.Select(x => x.RecordCount));
                Assert.Equal(MLSMessageTypes.Data, pending[0].Data[0].MessageType);

                // Marking only the first batch stored removes it from what LoadMessage returns.
                cache.UpdateMessageStatus(pending.Take(1).ToList());
                Assert.Equal(new[] { "mud low" }, Texts(cache.LoadMessage()));

                // Shrink drops the stored batch from the control file and moves its file, named by
                // its ID, into the single backup subfolder. The pending batch stays where it was.
                cache.Shrink();
                string stored = pending[0].ID;
                Assert.Equal(new[] { pending[1].ID }, cache.Details.Select(x => x.UID));
                Assert.False(File.Exists(Path.Combine(cache.CacheFolder, stored)));
                Assert.True(File.Exists(Path.Combine(Directory.GetDirectories(cache.CacheFolder).Single(), stored)));
                Assert.Equal(new[] { "mud low" }, Texts(cache.LoadMessage()));
            }
        }

        [Fact]
        public void BatchesAreAppendedToAndReplacedByTheirIdAndAnUnknownIdIsRefused()
        {
            using (MessageCache cache = new MessageCache())
            {
                cache.PersistentMessage(Batch("pump started"));
                cache.PersistentMessage(Batch("mud low"));
                List<PersistentInfo<List<LogMessage>>> pending = cache.LoadMessage();

                // Appending adds messages and raises the record count from 1 to 2. Replacing swaps
                // the messages and keeps the count at 1. An ID the cache does not know returns
                // false and leaves both batches unchanged.
                Assert.True(cache.AppendToBatch(pending[0].ID, Batch("pump stopped")));
                Assert.True(cache.ReplaceBatch(pending[1].ID, Batch("mud high")));
                Assert.False(cache.AppendToBatch("unknown", Batch("lost")));
                Assert.False(cache.ReplaceBatch("unknown", Batch("lost")));

                Assert.Equal(new[] { "pump started,pump stopped", "mud high" }, Texts(cache.LoadMessage()));
                Assert.Equal(new[] { 2, 1 }, cache.Details.Select(x => x.RecordCount));
            }
        }

        [Fact]
        public void ExclusiveLaunchHandsEachPendingBatchToTheProcessorAndRemovesIt()
        {
            using (MessageCache cache = new MessageCache())
            {
                cache.PersistentMessage(Batch("pump started", "pump stopped"));
                cache.PersistentMessage(Batch("mud low"));
                List<string> launched = new List<string>();

                // The processor receives the messages and the detail strings set by
                // SetExtraCacheInfo. Returning true removes the batch; once none remain, the
                // control file is gone too.
                cache.ExclusiveLaunch((messages, detail) =>
                {
                    launched.Add(string.Join(",", detail) + ":" + messages.Count);
                    return true;
                });

                Assert.Equal(new[] { "Well A,2,RIG1,pump started:2", "Well A,2,RIG1,mud low:1" }, launched);
                Assert.Empty(cache.LoadMessage());
                Assert.False(cache.HasControlFile);
            }
        }

        [Fact]
        public void BatchRefusedByTheProcessorStaysPending()
        {
            using (MessageCache cache = new MessageCache())
            {
                cache.PersistentMessage(Batch("pump started"));
                cache.PersistentMessage(Batch("mud low"));
                int offered = 0;

                // The expression ++offered < 0 is false on the first call. offered ends at 1, so
                // the launch stops at the first refusal and both batches stay pending.
                cache.ExclusiveLaunch((messages, detail) => ++offered < 0);

                Assert.Equal(1, offered);
                Assert.Equal(new[] { "pump started", "mud low" }, Texts(cache.LoadMessage()));

                // Accepts only the first batch, so only the second remains pending.
                cache.ExclusiveLaunch((messages, detail) => messages[0].Message == "pump started");

                Assert.Equal(new[] { "mud low" }, Texts(cache.LoadMessage()));
            }
        }

        [Fact]
        public void LaunchWithoutUpdateFlagsDeletesOnlyWhenTold()
        {
            using (MessageCache cache = new MessageCache())
            {
                cache.PersistentMessage(Batch("pump started"));
                cache.PersistentMessage(Batch("mud low"));
                List<string> launched = new List<string>();

                // With the delete flag false, every batch is offered and none is removed, even
                // though the processor accepted them.
                cache.ExclusiveLaunchWithoutUpdateFlags((messages, detail) => { launched.Add(messages[0].Message); return true; }, false);
                Assert.Equal(new[] { "pump started", "mud low" }, launched);
                Assert.Equal(2, cache.LoadMessage().Count);

                // With the flag true, batches the processor refuses are kept.
                cache.ExclusiveLaunchWithoutUpdateFlags((messages, detail) => false, true);
                Assert.Equal(2, cache.LoadMessage().Count);

                // Accepted batches are deleted when the flag is true; removing all of them also
                // removes the control file.
                cache.ExclusiveLaunchWithoutUpdateFlags((messages, detail) => true, true);
                Assert.Empty(cache.LoadMessage());
                Assert.False(cache.HasControlFile);
            }
        }

        [Fact]
        public void DeleteCacheFilesClearsEverything()
        {
            using (MessageCache cache = new MessageCache())
            {
                cache.PersistentMessage(Batch("pump started"));

                cache.DeleteCacheFiles();

                Assert.False(cache.HasControlFile);
                Assert.False(Directory.Exists(cache.CacheFolder));
                Assert.Empty(cache.LoadMessage());
            }
        }

        [Fact]
        public void EmptyBatchesAndAMissingControlFileAreIgnored()
        {
            using (MessageCache cache = new MessageCache())
            {
                // An empty batch and a null batch write nothing. Marking an unknown ID stored and
                // shrinking with no control file must not throw.
                cache.PersistentMessage(new List<LogMessage>());
                cache.PersistentMessage(null);
                cache.UpdateMessageStatus(new List<PersistentInfo<List<LogMessage>>> { new PersistentInfo<List<LogMessage>> { ID = "none" } });
                cache.Shrink();

                Assert.False(cache.HasControlFile);
                Assert.Empty(cache.LoadMessage());
            }
        }
    }
}
