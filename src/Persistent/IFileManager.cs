using System;
using System.Collections.Generic;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent
{
    /// <summary>
    /// Save file manager definition.
    /// </summary>
    public interface IFileManager<T>
    {
        /// <summary>
        /// Loads the cache.
        /// </summary>
        /// <returns></returns>
        List<PersistentInfo<List<T>>> LoadMessage();

        /// <summary>
        /// Persistents the cache.
        /// </summary>
        /// <param name="messages">The messages.</param>
        void PersistentMessage(List<T> messages);

        /// <summary>
        /// Shrink the file.
        /// </summary>
        void Shrink();

        /// <summary>
        /// Update cache status flags.
        /// </summary>
        /// <param name="status"></param>
        void UpdateMessageStatus(List<PersistentInfo<List<T>>> status);

        /// <summary>
        /// Exclusively launch a task.
        /// </summary>
        /// <param name="processor">The processor.</param>
        void ExclusiveLaunch(Func<List<T>, object[], bool> processor);

        /// <summary>
        /// Exclusively launch a task without updating statuses.
        /// </summary>
        /// <param name="processor">The processor.</param>
        /// <param name="deleteAfterLaunch">Set to <c>true</c> for deleting it after processing.</param>
        void ExclusiveLaunchWithoutUpdateFlags(Func<List<T>, object[], bool> processor, bool deleteAfterLaunch);

        /// <summary>
        /// Deletes the cache files.
        /// </summary>
        void DeleteCacheFiles();
    }
}
