namespace MELTAZA.ELNOREN.Data
{
    #region interface IArticleNameExtender
    /// <summary>
    /// Interface for customizing how CAFS should extend the creation 
    /// of Article Codes of Items.
    /// </summary>
    /// ------------------------------------------------------------
    public interface IArticleNameExtender
    {
        /// ------------------------------------------------------------
        /// <summary>
        /// Extends the method of building Article Names.
        /// </summary>
        /// <param name="productName">The facility name.</param>
        /// <param name="componentTypeName">The component type of the item.</param>
        /// <param name="internalArticleName">Current Article Name (Product+ItemID).</param>
        /// <param name="articleNumber">The Article Number.</param>
        /// -------------------------------------------------------------
        /// <returns>The new Article Name.</returns>
        /// -------------------------------------------------------------
        string ExtendArticleName(string productName, string componentTypeName, string internalArticleName, string articleNumber);
    }
    #endregion
}
