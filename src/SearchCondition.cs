namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Consition of the search
    /// </summary>
    public enum SearchCondition
    {
        /// <summary>
        /// Numbering starts at 1, so default(SearchCondition), which is 0, names no member.
        /// </summary>
        Equal = 1,
        Greater = 2,
        Less = 3,
    }
}
