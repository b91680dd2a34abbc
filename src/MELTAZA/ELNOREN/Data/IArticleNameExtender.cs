/*
 * Contract that combines product and article details into one article name.
 */
namespace MELTAZA.ELNOREN.Data
{
    public interface IArticleNameExtender
    {
        string ExtendArticleName(string productName, string componentTypeName, string internalArticleName, string articleNumber);
    }
}
