using System.Collections.Generic;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// The base reciever filter class to
    /// filtering and decorating the thread internal message log recieved, published.
    /// </summary>
    public class ThreadPublishFilter
    {
        private readonly IDictionary<string, object> _filters = new Dictionary<string, object>();

        /// <summary>
        /// Keeps the caller's collection by reference, so the field's initial dictionary is
        /// discarded and changes made here are seen by the caller.
        /// </summary>
        protected ThreadPublishFilter(IDictionary<string, object> filterCollection)
        {
            _filters = filterCollection;
        }

        /// <summary>
        /// add key-value to the internal filters.
        /// </summary>
        /// <param name="key">name of filter</param>
        /// <param name="element">filter to add in</param>
        /// <param name="overrides">replace orignal filter by name</param>
        public void AddFilterElement(string key, object element, bool overrides)
        {
            // With overrides false, an existing key falls through to Add, which a Dictionary
            // rejects with ArgumentException.
            if (_filters.ContainsKey(key) && overrides)
            {
                _filters[key] = element;
            }
            else
            {
                _filters.Add(key, element);
            }

        }

        /// <summary>
        /// Get Object filter by name in the internal filters.
        /// </summary>
        /// <param name="key">filter name to get</param>
        /// <returns>filter object, null if not found</returns>
        public object GetFilterElement(string key)
        {
            // Null is returned both for a missing key and for a key stored with a null filter.
            if (_filters.ContainsKey(key))
            {
                return _filters[key];
            }

            return null;
        }

        /// <summary>
        /// remove filter element by giving its name.
        /// </summary>
        /// <param name="key">name of filter to remove</param>
        public void RemoveElement(string key)
        {
            if(_filters.ContainsKey(key))
            {
                _filters.Remove(key);
            }
        }
    }
}
