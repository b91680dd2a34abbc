/*
 * Supplies the default article-name extension, which returns the article number unchanged, and
 * keeps the job data so that subclasses can read job values to build longer names.
 */
namespace MELTAZA.ELNOREN.Data
{
    public class ArticleNameExtender : IArticleNameExtender
    {

        // members
        IDataAccessible jobBlob;


        // constructors
        public ArticleNameExtender(IDataAccessible jobBlob)
        {
            this.jobBlob = jobBlob;
        }


        // properties
        protected IDataAccessible JobBlob
        {
            get
            {
                return this.jobBlob;
            }

            set
            {
                this.jobBlob = value;
            }
        }


        // methods
        public virtual string ExtendArticleName(string productName, string componentTypeName, string internalArticleName, string articleNumber)
        {
            // The other arguments are ignored here, but overrides such as the skin-tone extender
            // use them.
            return articleNumber;
        }

    }
}
