using MELTAZA.ELNOREN;

namespace MELTAZA.ELNOREN.Data
{
    /// <summary>
    /// Class which does the TT specific portion of conversion from 1.19 and earlier over.
    /// </summary>
    public class ComponentCompatiblity2_1 : LLComponentCompatibility
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ComponentCompatiblity2_1()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="jobBlob">The IDataAccessible file to examine.</param>
        public ComponentCompatiblity2_1(IDataAccessible jobBlob)
            : base(jobBlob)
        {
        }
        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// Replaces the regular socket*preformkit with the HC harmony version
        /// </summary>
        protected virtual void UpdateComponents()
        {

            // Runs only for files older than the target version, and always marks the file as
            // needing an update.
            if (OriginalVersion < TargetVersion)
            {
                // Harmony detection comes before the fit-kit step; each step reads the current
                // socket and order state on its own.
                UpdateHarmony();
                UpdateFitKit();
                UpdateValve();
                UpdateStatus = CompatibilityStatus.FoundNeedToUpdate;
            }
        }

        /// <summary>
        /// Checks to see if a HC harmony socket exists in the model, and if so, checks to see if an inner liner has defaulted.  If this is the case, 
        /// we create a pre-fit-kit order with a quantity of 0 and then change it to a 1 if it has been defaulted.
        /// </summary>
        private void UpdateFitKit()
        {
            bool socketIDUsesHarmony = false;
            string innerLinerName = (string)this.JobBlob.GetJobValue("innerLiner", "", "Component Selection", "Components");
            if (!string.IsNullOrEmpty(innerLinerName))
            {
                PropertyValueCollection d=new PropertyValueCollection();
                d.Add("forHarmony");
                // Asks for the "forHarmony" property of the selected inner liner.
                OSArticleQueryResultSet resultSet = OSHandler.Engine.performQuery("Lower Limb Prosthesis", "Inner Liners", innerLinerName, d);
                if (resultSet.ResultCount == 1)
                {
                    PropertyValueCollection linerProps = (PropertyValueCollection)resultSet.QueriedArticles[0];
                    // A liner without this property counts as not for Harmony.
                    if ((bool)linerProps["forHarmony"].getFirstValueOrDefault(false))
                    {
                        socketIDUsesHarmony = true;
                    }
                }

                if (socketIDUsesHarmony)
                {
                    int itemQty = 0;


                    // Let's see if we already have a pre-fit kit with a quantity of 0, and if so, replace it with 1.
                    IDataBlobOrderSection mostRecentOrder = this.JobBlob.GetMostRecentOrder();  // Always get most recent
                    // Numbering starts at 1 and goes up once for each existing item, so with 3
                    // items the new package is Item4. If existing items are not numbered 1 to n,
                    // this name can land on an item that already exists.
                    int initialPackageNumber = 1;
                    if (mostRecentOrder != null)
                    {

                        System.Collections.ArrayList orderItems = this.JobBlob.QueryOrderPackages("OrderedItems", mostRecentOrder.OrderID);
                        foreach (IPackage currentOrderItem in orderItems)
                        {
                            string orderItemName = (string)this.JobBlob.GetOrderValue("Name", mostRecentOrder.OrderID, "", currentOrderItem);
                            if (string.Compare(orderItemName, innerLinerName, true) == 0)
                            {
                                int currentQty = (int)this.JobBlob.GetOrderValue("Quantity", mostRecentOrder.OrderID, 0, currentOrderItem);
                                if (currentQty > 0)
                                {
                                    // The kit quantity becomes 1 only if the liner was ordered
                                    // with a quantity above zero; otherwise the kit is added with
                                    // quantity 0.
                                    itemQty = 1;  // an inner liner was in the order since it was placed with a quantity greater than 0
                                }
                            }
                            initialPackageNumber++;
                        }
                        // Let's add the new package with a whatever the quantity ended up being and flag this as the pre fit kit
                        IPackage path = this.JobBlob.GetPackage("OrderedItems", "Item" + initialPackageNumber++);
                        this.JobBlob.SetOrderValue("Quantity", mostRecentOrder.OrderID, itemQty, path);
                        this.JobBlob.SetOrderValue("Name", mostRecentOrder.OrderID, "451F20", path);
                        this.JobBlob.SetOrderValue("ArticleNumber", mostRecentOrder.OrderID, "451F20", path);
                        this.JobBlob.SetOrderValue("ComponentTypeName", mostRecentOrder.OrderID, "Additional", path);
                        this.JobBlob.SetOrderValue("OSComponentTypeName", mostRecentOrder.OrderID, "Additional", path);
                        this.JobBlob.SetOrderValue("OSProductName", mostRecentOrder.OrderID, "Lower Limb Prosthesis", path);
                        this.JobBlob.SetOrderValue("ModifiedByUser", mostRecentOrder.OrderID, true, path);
                    }
                }
            }

        }

        /// <summary>
        /// Updates the obsolete valve
        /// </summary>
        private void UpdateValve()
        {
            this.JobBlob.SetJobValue("CompatibilityDisableValveValidation", true, Category.Persistent, "Compatibility");
        }

        /// <summary>
        /// Updates the socket if a TT model is detected with a pre-2.15 socket setting
        /// </summary>
        private void UpdateHarmony()
        {
            // Applies only to TT models whose most recent order holds one of the listed article
            // numbers.
            if ((AmputationLevel == "TT") && this.BlobContainsHarmony())
            {
                this.ReplaceSocketWithHarmonyVersion();
            }
        }


        /// <summary>
        /// Maps regular Harmony socket names to HC versions
        /// </summary>
        /// <param name="vacuumSocketName">The regular socket name</param>
        /// <return>The corresponding Harmony socket name</return>
        private string MapHarmonySocketName(string vacuumSocketName)
        {
            string retVal = "";
            // Matching ignores case; a name with no mapping gives "" and leaves the socket
            // unchanged.
            switch (vacuumSocketName.ToLowerInvariant())
            {
                case "xvd=2":
                    retVal = "XHD=2";
                    break;
                
                case "xvd=3":
                    retVal = "XHD=3";
                    break;
                
                case "5t9=sm-vx-soft":
                    retVal = "5T9=SM-HX-soft";
                    break;
                
                case "5t9=sm-vx-stiff":
                    retVal = "5T9=SM-HX-stiff";
                    break;
                
                case "5t9=sm-vx-clear":
                    retVal = "5T9=SM-HX-clear";
                    break;
                
                case "5t9=s-vx-soft":
                    retVal = "5T9=S-HX-soft";
                    break;
                
                case "5t9=s-vx-stiff":
                    retVal = "5T9=S-HX-stiff";
                    break;
                
                case "5t9=s-vx-clear":
                    retVal = "5T9=S-HX-clear";
                    break;
                
                case "6t5=sm-vx-soft":
                    retVal = "6T5=SM-HX-soft";
                    break;
                
                case "6t5=sm-vx-stiff":
                    retVal = "6T5=SM-HX-stiff";
                    break;
                
                case "6t5=sm-vx-clear":
                    retVal = "6T5=SM-HX-clear";
                    break;
                
                case "6t5=s-vx-soft":
                    retVal = "6T5=S-HX-soft";
                    break;
                
                case "6t5=s-vx-stiff":
                    retVal = "6T5=S-HX-stiff";
                    break;
                
                case "6t5=s-vx-clear":
                    retVal = "6T5=S-HX-clear";
                    break;
            }

            return retVal;
        }


        /// <summary>
        /// Replaces old socket item with new ones
        /// </summary>
        private void ReplaceSocketWithHarmonyVersion()
        {
            string socketName = (string)this.JobBlob.GetJobValue("Socket", "", "Component Selection", "Components");
            string newSocketName = this.MapHarmonySocketName(socketName);
            // Only mapped names are replaced; unknown sockets are kept as they are.
            if(newSocketName != "")
            {
                this.JobBlob.SetJobValue("Socket", newSocketName, Category.Persistent, "Compatibility",
                    "Component Selection", "Components");
            }

            IDataBlobOrderSection mostRecentOrder = this.JobBlob.GetMostRecentOrder();  // Always get most recent
            if (mostRecentOrder != null)
            {
                System.Collections.ArrayList orderItems = this.JobBlob.QueryOrderPackages("OrderedItems", mostRecentOrder.OrderID);
                foreach (IPackage currentOrderItem in orderItems)
                {
                    string orderItemName = (string)this.JobBlob.GetOrderValue("Name", mostRecentOrder.OrderID, "", currentOrderItem);
                    // Reads "OSComponentType" here, while the fit-kit lines are written under
                    // "OSComponentTypeName".
                    string osComponentTypeName  = (string)this.JobBlob.GetOrderValue("OSComponentType", mostRecentOrder.OrderID, "", currentOrderItem);
                    if(osComponentTypeName == "Sockets" && orderItemName != ""){
                        string newOrderItemName = MapHarmonySocketName(orderItemName);
                        if(newOrderItemName != ""){
                            this.JobBlob.SetOrderValue("Name", mostRecentOrder.OrderID, newOrderItemName, currentOrderItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if a job contains one or more HC Harmony socket Components (TT), including preformkits and active liners
        /// </summary>
        private bool BlobContainsHarmony()
        {
            IDataBlobOrderSection mostRecentOrder = this.JobBlob.GetMostRecentOrder();  // Always get most recent
            bool containsHarmonyComponent = false;
            if (mostRecentOrder != null)
            {
                System.Collections.Generic.List<string> articleNumbers = new System.Collections.Generic.List<string>(new string[] { "4R144", "4R150", "4R146" });
                System.Collections.ArrayList orderItems = this.JobBlob.QueryOrderPackages("OrderedItems", mostRecentOrder.OrderID);
                foreach (IPackage currentOrderItem in orderItems)
                {
                    string orderItemNumber = (string)this.JobBlob.GetOrderValue("ArticleNumber", mostRecentOrder.OrderID, "", currentOrderItem);
                    // The article numbers must match exactly, including case.
                    if (orderItemNumber != "" && articleNumbers.Contains(orderItemNumber))
                    {
                        containsHarmonyComponent = true;
                        break;  // We found one so let's jump out here
                    }
                }
            }
            return containsHarmonyComponent;
        }
        #endregion Protected methods
    } // ComponentCompatiblity2_1 class
} // namespace MELTAZA.CAFS.Data
