using System;


namespace MELTAZA.ELNOREN.Data
{
    /// <summary>
    /// Adds skin-tone digits to glove and electric hand article numbers, and passes every other
    /// article number back unchanged.
    /// </summary>
    public class ULArticleNameExtender : ArticleNameExtender
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="jobBlob"> Pass job blob</param>
        public ULArticleNameExtender(IDataAccessible jobBlob): base(jobBlob)
        {
        }

        /// <summary>
        /// Overrides base for Upper limb specific extensions
        /// </summary>
        /// <param name="productName"> not required</param>
        /// <param name="componentTypeName"> Component Type whether it is Glove or Terminal device</param>
        /// <param name="internalArticleName"> Internal Article name of the component</param>
        /// <param name="articleNumber"> Article number of the component </param>
        /// <returns>Article number appended with corresponding skin digitals</returns>
        public override string ExtendArticleName(string productName, string componentTypeName, string internalArticleName, string articleNumber)
        {
            // Determine if extension is needed
            switch (componentTypeName)
            {
                // The component type is matched exactly and is case sensitive; any other type name
                // returns the article number as it was.
                case "Gloves":
                    // Extend glove name
                    return ExtendGloveName(internalArticleName, articleNumber);

                case "Terminal Devices":
                    //Extend electric hand name
                    return ExtendTerminalDeviceName(internalArticleName, articleNumber);
            }

            // If no extension needed then return input name
            return articleNumber;

        }

        /// <summary>
        /// Only article numbers starting with "8K5=" get a suffix. The skin tone is grouped into
        /// three bands, for example 9 gives "11" and 20 gives "16".
        /// </summary>
        private string ExtendTerminalDeviceName(string internalArticleName, string articleNumber)
        {

            // Check if the articl number is of electric hand
            if (articleNumber.StartsWith("8K5="))
            {
                // If yes determine the selected skin digital
                int skinDigital = (int)this.JobBlob.GetJobValue("SkinTone", 4);

                // Determine the extension value based on the skin digital
                if (skinDigital < 8)
                {
                    // Below 8 becomes 4, which is also the result when no skin tone is set,
                    // because the default is 4.
                    skinDigital = 4;
                }
                else if (skinDigital < 14)
                {
                    // Values from 8 through 13 become 11.
                    skinDigital = 11;
                }
                else
                {
                    // Values of 14 and above become 16.
                    skinDigital = 16;
                }

                return articleNumber + skinDigital.ToString();
            }

            // If not, then return the original name
            return articleNumber;
        }


        /// <summary>
        /// Unlike electric hands, gloves take the skin tone digit as it is, with no banding.
        /// </summary>
        private string ExtendGloveName(string internalArticleName, string articleNumber)
        {
            // Get the value of selected skin digital
            int skinDigital = (int)this.JobBlob.GetJobValue("SkinTone",0);
           
            // A default of 0 means no skin tone was chosen, so a "#" is added in place of the
            // digit.
            if (skinDigital == 0)
            {
                // append a placeholder # if none is selected
                return articleNumber + "#";
            }
            return articleNumber + skinDigital.ToString();
        }
    }
}
