namespace MELTAZA.ELNOREN.Data
{
    /// <summary>
    /// Interface for extending the article name.
    /// This can be extended to implement the interface on-demand or to extend the existing class
    /// </summary>
    public interface IArticleNameExtender
    {
        /// <summary>
        /// Returns the article number with any extension applied; implementations may ignore the
        /// product and internal article names.
        /// </summary>
        string ExtendArticleName(string productName, string componentTypeName, string internalArticleName, string articleNumber);
    }
}
