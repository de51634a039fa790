// Stand-in for the maker's Elneto.WITS.Common library, which no registry serves.
// It holds only the members the MLS common library calls.
using System;

namespace Elneto.WITS.Common
{
    public static class StrongEnum<T> where T : struct, IConvertible
    {
        /// <summary>
        /// Tells whether every bit of flag is set in value.
        /// </summary>
        public static bool HasFlag(T value, T flag)
        {
            long bits = Convert.ToInt64(flag);
            return (Convert.ToInt64(value) & bits) == bits;
        }
    }
}
