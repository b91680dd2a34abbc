using MELTAZA.ELNOREN;
using System;

namespace MELTAZA.ELNOREN.Data
{
    /// <summary>
    /// Class which does the JBP specific portion of conversion 2.0.
    /// This converts a 1.x and later file over to JBP 2.x and later.
    /// </summary>
    public class ComponentCompatibility2_0 : LLComponentCompatibility
    {
        /// <summary>
        /// Shared counter for the "Component{i}" package names under CompatibleComponents;
        /// accessories and converted selections both draw from it so their package names never
        /// collide within one conversion.
        /// </summary>
        private int compatibilityComponentsCount;

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ComponentCompatibility2_0()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="jobBlob">The IDataAccessible file to examine.</param>
        public ComponentCompatibility2_0(IDataAccessible jobBlob)
            : base(jobBlob)
        {
        }
        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// Check if this is an old JBP job that has any component selections, such as comp_footAdapter, comp_cosmesis, etc
        /// </summary>
        /// <returns>true if this old JBP file has any component selections</returns>
        protected virtual bool CheckOldJobHasComponentSelection()
        {
            if (CheckComponentSelectionItem("Comp_cosmesis"))
                return true;

            if (CheckComponentSelectionItem("Comp_foot"))
                return true;

            if (CheckComponentSelectionItem("Comp_footAdapter"))
                return true;

            if (CheckComponentSelectionItem("Comp_hipJoint"))
                return true;

            if (CheckComponentSelectionItem("Comp_kneeJoint"))
                return true;

            if (CheckComponentSelectionItem("Comp_rotationAdapter"))
                return true;

            if (CheckComponentSelectionItem("Comp_socketAdapter"))
                return true;

            if (CheckComponentSelectionItem("Comp_socketAdapter1"))
                return true;

            if (CheckComponentSelectionItem("Comp_socketAdapter2"))
                return true;

            if (CheckComponentSelectionItem("Comp_socketAdapterForShuttle"))
                return true;

            if (CheckComponentSelectionItem("Comp_tube"))
                return true;

            if (CheckComponentSelectionItem("Comp_tubeClamp"))
                return true;

            if (CheckComponentSelectionItem("Comp_tubeClampProx"))
                return true;

            if (CheckComponentSelectionItem("Comp_tubeProx"))
                return true;

            return false;
        }

        /// <summary>
        /// Check to see if a property named from the toplevel blob level has valid component selection.
        /// </summary>
        /// <param name="propertyName">Property name to check</param>
        /// <returns>true if there is a value and it is not a "no" or a "noselect".</returns>
        protected bool CheckComponentSelectionItem(string propertyName)
        {
            bool result = false;
            // A missing property comes back as the empty default, so absent and blank selections
            // are treated alike.
            string propValue = (string)this.JobBlob.GetJobValue(propertyName, "");
            // "%no%", "%ns%" and "%nc%" are placeholder selections and count as no component, so
            // only a real article value returns true.
            if ((propValue != "") && (propValue != "%no%") && (propValue != "%ns%") && (propValue != "%nc%"))
                result = true;

            return result;
        }

        /// <summary>
        /// Take the measurements string out of the blob and convert it into several blob properties
        /// 
        /// General structure is 
        /// -Name1=value1$-Name2=value2$
        /// 
        /// The first character of each record gives the type of the value that follows the name.
        /// 
        /// </summary>
        /// <param name="measurementsStr">The string from the blob to parse</param>
        protected void ParseMeasurements(string measurementsStr)
        {
            // Records may be separated by newlines as well as '$'; both are turned into '$' so one
            // split handles both forms.
            measurementsStr = measurementsStr.Replace(System.Environment.NewLine, "$");
            // A trailing '$' leaves an empty last record, which the length check below skips.
            string[] measurementRecords = measurementsStr.Split('$');
            foreach (string measurementLine in measurementRecords)
            {
                if (measurementLine.Length > 0)
                {
                    // The first character is the type marker, so the name starts at index 1 and
                    // excludes it.
                    string measurementType = measurementLine.Substring(0, 1);
                    int equalsPos = measurementLine.IndexOf("=");
                    // Records without '=' are skipped, as are records whose '=' is the first
                    // character (position 0) and so have no type marker.
                    if (equalsPos > 0)
                    {
                        // For "#CalfCirc=35" the type is "#", equalsPos is 9, the name is
                        // "CalfCirc" and the value is "35".
                        string name = measurementLine.Substring(1, equalsPos - 1);
                        name = name.Trim();

                        string value = measurementLine.Substring(equalsPos + 1, measurementLine.Length - equalsPos - 1);
                        value = value.Trim();

                        SetParsedMeasurement(measurementType, name, value);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the old JBP component selections and accessories into the compatible component packages
        /// or, when enabled, into component assemblies.
        /// </summary>
        protected virtual void UpdateComponents()
        {
            // pack the components as new selectable modules
            if (OriginalVersion.Equals(PreCompatibilityVersion))
            {
                // Update the structure of the JBP old component selection fields.
                // Note that component key fields (like comp_cosmesis) are now named according to their
                // type. So if cosmesis is of type "081", it becomes comp_081. This will be done later
                // as that information is not immediately available.
                this.JobBlob.SetJobValue("CompatibilityModeForComponents", true, Category.Persistent, "Compatibility");
                // Marks the blob so that later steps can tell these components came from an old
                // file.
                this.JobBlob.SetJobValue("ComponentsImportedFromOldVersion", true, Category.Persistent, "Compatibility");

                // Accessories are converted before the component selections, so they take the
                // lowest Component{i} numbers.
                UpdateAccessories();

                // Note that these appear to be written from the bottom of the leg up.

                CheckForEquivalentArticle("comp_footAdapter", "Foot adapters");
                // Equivalent articles are looked up before the packages are built, because
                // building the packages renames or deletes these properties.
                CheckForEquivalentArticle("comp_foot", "Feet");
                CheckForEquivalentArticle("comp_kneeJoint", "Knee Joints");
                CheckForEquivalentArticle("comp_tubeClamp", "Tube Clamps");
                CheckForEquivalentArticle("comp_tube", "Tubes");
                CheckForEquivalentArticle("comp_tubeClampProx", "Tube Clamps");
                CheckForEquivalentArticle("comp_tubeProx", "Tubes");
                CheckForEquivalentArticle("comp_socketAdapter", "Socket Adapters");
                CheckForEquivalentArticle("comp_socketAdapter1", "Socket Adapter1");
                CheckForEquivalentArticle("comp_socketAdapter2", "Socket Adapter2");
                CheckForEquivalentArticle("comp_cosmesis", "Cosmetic Covers");
                CheckForEquivalentArticle("comp_hipJoint", "Hip Joints");
                CheckForEquivalentArticle("comp_rotationAdapter", "Rotation Adapters");
                CheckForEquivalentArticle("comp_socketAdapterForShuttle", "Socket Adapters");

                // The assembly path only groups the foot, knee and socket adapter selections; the
                // remaining comp_ properties are left as they were.
                if (DebugProcessArticlesIntoAssemblies)
                {
                    this.UpdateComponentItemsToAssembly(new string[] { "footAdapter", "foot" }, "FootAssemblies", "Foot", true);
                    this.UpdateComponentItemsToAssembly(new string[] { "kneeJoint" }, "KneeAssemblies", "Knee", true);
                    this.UpdateComponentItemsToAssembly(new string[] { "socketAdapter", "socketAdapterForShuttle" }, "SocketAdapterAssemblies", "SocketAdapter", true);
                }
                else
                {
                    // Each call that finds a real selection uses the next Component{i} number, so
                    // the package numbering follows the order of these calls.
                    CreateCompatibleComponentPackage("comp_footAdapter", "Foot Adapters");
                    CreateCompatibleComponentPackage("comp_foot", "Feet");
                    CreateCompatibleComponentPackage("comp_kneeJoint", "Knee Joints");
                    CreateCompatibleComponentPackage("comp_tubeClamp", "Tube Clamps");
                    CreateCompatibleComponentPackage("comp_tube", "Tubes");
                    CreateCompatibleComponentPackage("comp_tubeClampProx", "Tube Clamps");
                    CreateCompatibleComponentPackage("comp_tubeProx", "Tubes");
                    CreateCompatibleComponentPackage("comp_socketAdapter", "Socket Adapters");
                    CreateCompatibleComponentPackage("comp_socketAdapter1", "Socket Adapter1");
                    CreateCompatibleComponentPackage("comp_socketAdapter2", "Socket Adapter2");
                    CreateCompatibleComponentPackage("comp_cosmesis", "Cosmetic Covers");
                    CreateCompatibleComponentPackage("comp_hipJoint", "Hip Joints");
                    CreateCompatibleComponentPackage("comp_rotationAdapter", "Rotation Adapters");
                    CreateCompatibleComponentPackage("comp_socketAdapterForShuttle", "Socket Adapters");
                }
            }
        }

        private void UpdateAccessories()
        {
            string blobAccessories = (string)JobBlob.GetJobValue("Accessories", "");            //  Additional packages in the old Jbp "Additional" is moved to the new Jbp "CompatibleComponents" Package
            if (blobAccessories != "")
            {
                // Accessories are stored one per line; blank lines are dropped.
                string[] lines = blobAccessories.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                int unknownAdditionCount = 0;
                foreach (string line in lines)
                {
                    // The package number is used up even when the line is later found unknown or
                    // empty, so gaps in the Component{i} numbering are possible.
                    IPackage location = this.JobBlob.GetPackage("CompatibleComponents", "Component" + compatibilityComponentsCount++);  //  Create new package at "CompatibleComponents.xml:/CompatibleComponents/Component{i}"
                    // Drops the first character, the '%' marker. A one-character line leaves an
                    // empty name and is skipped below.
                    string nameAndIndex = line.Substring(1, (line.Length - 1)); // Omit the '%' character

                    if (nameAndIndex != null && nameAndIndex != "")
                    {
                        //  Set ArticleName
                        // See if article exists from the ID string
                        OSArticleQueryResultSet articleResult = OSHandler.Engine.performQuery("Lower Limb Prosthesis", "Additional", nameAndIndex, null);
                        
                        //  If article not found try to locate a close match via the 'equivalentTo' property
                        if (articleResult.ResultCount < 1)
                        {
                            PropertyValueCollection query = new PropertyValueCollection();
                            query.Add("equivalentTo", nameAndIndex);

                            // Tries to find the current article whose 'equivalentTo' property
                            // names the old identifier.
                            OSArticleQueryResultSet equivelentResult = OSHandler.Engine.performQuery(query, "Lower Limb Prosthesis", "Additional");
                            
                            if (equivelentResult.ResultCount > 0)
                            {
                                // Only the first equivalent match is used.
                                nameAndIndex = equivelentResult[0].ElementName; // if article is found set the ArticleName(Part Number)
                                JobBlob.SetJobValue("ArticleName", nameAndIndex, Category.Persistent, "Compatibility", location);
                                JobBlob.SetJobValue("ComponentTypeName", "Additional", Category.Persistent, "Compatibility", location);
                            }
                            else // Store unknown component in a seperate package
                            {
                                // Unknown accessories are numbered Additional0, Additional1 and so
                                // on in their own package; the CompatibleComponents package taken
                                // for them stays empty.
                                IPackage unknownLocation = JobBlob.GetPackage("Component Selection", "UnknownComponents");
                                JobBlob.SetJobValue("Additional" + unknownAdditionCount++, nameAndIndex, Category.Persistent, "Compatability", unknownLocation);
                            }
                        }
                        else
                        {
                            // A direct match keeps the old identifier as the article name.
                            JobBlob.SetJobValue("ArticleName", nameAndIndex, Category.Persistent, "Compatibility", location);
                            JobBlob.SetJobValue("ComponentTypeName", "Additional", Category.Persistent, "Compatibility", location);
                        }
                    }
                }
            }
        }

       /// <summary>
       /// For JBP, we would take the ValvePos from the blob and the SocketOptions SocketPatella and the OuterValveProperties and SetIndividualProcedureComponentsInUse
       /// Since we aren't doing components in JBP 2.x, we need to set the general procedures in the blob as there were previously.
       /// </summary>
        protected virtual void UpdateProceduresFromOldEasySelect()
        {
            // General procedures are written into the most recent order only; with no order,
            // nothing in this method runs.
            IDataBlobOrderSection mostRecentOrder = this.JobBlob.GetMostRecentOrder();
            if (mostRecentOrder != null)
            {
                // Valve Position Info
                string valvePosProps = (string)this.JobBlob.GetJobValue("Props_valve", "");
                string foundValveProcedureToUse = "";
                // Medial is checked first, so a properties string that contains both positions
                // maps to medial.
                if (valvePosProps.Contains("position=medial"))
                {
                    foundValveProcedureToUse = "medial";
                }
                else if (valvePosProps.Contains("position=lateral"))
                {
                    foundValveProcedureToUse = "lateral";
                }

                if (foundValveProcedureToUse != "")
                {
                    PropertyValueCollection query = new PropertyValueCollection();
                    query.Add("type", "valvePosition");
                    query.Add("equivalentTo", foundValveProcedureToUse);
                    OSArticleQueryResultSet result = OSHandler.Engine.performQuery(query, "Lower Limb Prosthesis", "General Procedures");
                    // Written only when exactly one procedure matches; no match or several matches
                    // leave the order unchanged.
                    if (result.ResultCount == 1)
                    {
                        PropertyValueCollection procRow = result[0];
                        IPackage valvePosPackage = JobBlob.GetPackage("OrderValues", "OrderProcedureValvePos");
                        SetGeneralProcedureInBlob(valvePosPackage, procRow.ElementName, 1, mostRecentOrder.OrderID);
                    }
                }

                // Socket Patella
                string socketProps = (string)this.JobBlob.GetJobValue("Props_socket", "");
                string foundSocketCover = "";
                // A substring test, so "coverPatella=0" also matches inside longer values that
                // begin with the same text.
                if (socketProps.Contains("coverPatella=0"))
                {
                    foundSocketCover = "uncovered";
                }
                else if (socketProps.Contains("coverPatella=1"))
                {
                    foundSocketCover = "covered";
                }

                if (foundSocketCover != "")
                {
                    PropertyValueCollection query = new PropertyValueCollection();
                    query.Add("type", "socketPatella");
                    query.Add("equivalentTo", foundSocketCover);
                    OSArticleQueryResultSet result = OSHandler.Engine.performQuery(query, "Lower Limb Prosthesis", "General Procedures");
                    if (result.ResultCount == 1)
                    {
                        PropertyValueCollection procRow = result[0];
                        IPackage socketPatellaPackage = JobBlob.GetPackage("OrderValues", "OrderProcedureSocketPatella");
                        SetGeneralProcedureInBlob(socketPatellaPackage, procRow.ElementName, 1, mostRecentOrder.OrderID);
                    }
                }

                // Liner Patella
                string outerValveProps = (string)this.JobBlob.GetJobValue("Props_outerLiner", "");
                string foundLinerCover = "";
                if (outerValveProps.Contains("coverPatella=0"))
                {
                    foundLinerCover = "uncovered";
                }
                else if (outerValveProps.Contains("coverPatella=1"))
                {
                    foundLinerCover = "covered";
                }

                if (foundLinerCover != "")
                {
                    PropertyValueCollection query = new PropertyValueCollection();
                    query.Add("type", "linerPatella");
                    query.Add("equivalentTo", foundLinerCover);
                    OSArticleQueryResultSet result = OSHandler.Engine.performQuery(query, "Lower Limb Prosthesis", "General Procedures");
                    if (result.ResultCount == 1)
                    {
                        PropertyValueCollection procRow = result[0];
                        IPackage linerPatellaPackage = JobBlob.GetPackage("OrderValues", "OrderProcedureLinerPatella");
                        SetGeneralProcedureInBlob(linerPatellaPackage, procRow.ElementName, 1, mostRecentOrder.OrderID);
                    }
                }

                // Bench Alignment
                PropertyValueCollection inputQuery = new PropertyValueCollection();
                inputQuery.Add("type", "ba");
                // Bench alignment is chosen by amputation level alone, not by any old property.
                inputQuery.Add("validFor", AmputationLevel);
                OSArticleQueryResultSet resultSet = OSHandler.Engine.performQuery(inputQuery, "Lower Limb Prosthesis", "General Procedures");
                if (resultSet.ResultCount == 1)  // Should only be 1 row
                {
                    // Unlike the other procedures, this is stored as a job value in Component
                    // Selection/Procedures, not as an order value.
                    IPackage valvePosPackage = JobBlob.GetPackage("Component Selection", "Procedures");
                    JobBlob.SetJobValue("BenchAlignmentCompatibility", resultSet[0].ElementName, Category.Persistent, "Compatibility", valvePosPackage);
                }
            }
        }

        /// <summary>
        /// Order values have been previously compressed into the mock blob values used in compatibility to prevent the memory from be an issue on larger blobs.
        /// All of this will now have been decompressed via decompress blob.
        /// </summary>
        /// <param name="whichPackage"></param>
        /// <param name="articleName"></param>
        /// <param name="quantity"></param>
        /// <param name="orderID"></param>
        private void SetGeneralProcedureInBlob(IPackage whichPackage, string articleName, int quantity, int orderID)
        {
            // Every general procedure line is written with the same product type and component
            // type, and NonOBArticle is set to false.
            JobBlob.SetOrderValue("ArticleNumber", orderID, articleName, whichPackage);
            JobBlob.SetOrderValue("ComponentType", orderID, "General Procedures", whichPackage);
            JobBlob.SetOrderValue("Quantity", orderID, quantity, whichPackage);
            JobBlob.SetOrderValue("NonOBArticle", orderID, false, whichPackage);
            JobBlob.SetOrderValue("ProductType", orderID, "Lower Limb Prosthesis", whichPackage);
        }

        /// <summary>
        /// Check for a input property and if found, create a compatible component in the blob that reflects it and delete the original property.
        /// </summary>
        /// <param name="oldBlobPropertyName">Name of the property to look for in the blob</param>
        /// <param name="osComponentName">Name of the component to place in the known place</param>
        /// <returns>package where the component is located in the blob</returns>
        private IPackage CreateCompatibleComponentPackage(string oldBlobPropertyName, string osComponentName)
        {
            IPackage oldCompatibilityComponentPackage = null;

            if (this.JobBlob.JobValueExists(oldBlobPropertyName))
            {
                string foundComponent = (string)this.JobBlob.GetJobValue(oldBlobPropertyName, "");
                // Unlike the other checks, "%nc%" is not treated as empty here, so it becomes a
                // package.
                if ((foundComponent != null) && (foundComponent != "") && (foundComponent != "%ns%") && (foundComponent != "%no%"))
                {
                    oldCompatibilityComponentPackage = this.JobBlob.GetPackage("CompatibleComponents",
                        "Component" + compatibilityComponentsCount++);

                    // The old value becomes ArticleName in the new package; the source property is
                    // removed unless DebugKeepOldComponentInfo is set.
                    this.RenameProperty(oldBlobPropertyName, "ArticleName", !DebugKeepOldComponentInfo, null, oldCompatibilityComponentPackage);
                    this.JobBlob.SetJobValue("ComponentTypeName", osComponentName, Category.Persistent, "Compatibility", oldCompatibilityComponentPackage);

                    // Other JBP Old Component Selection data only used in JBP and done once to
                    // move data to new location. Now that this is done, wipe it from the blob so we never get here again.
                    if (!DebugKeepOldComponentInfo)
                    {
                        // The matching props_ entry is dropped together with its comp_ entry.
                        this.JobBlob.DeleteJobValue(oldBlobPropertyName.Replace("comp_", "props_"));
                    }
                }
                else
                {
                    if (!DebugKeepOldComponentInfo)
                    {
                        this.JobBlob.DeleteJobValue(oldBlobPropertyName); // clean it up if nonsense found in the input blob
                        this.JobBlob.DeleteJobValue(oldBlobPropertyName.Replace("comp_", "props_")); // clean it up if nonsense found in the input blob
                    }
                }
            }

            // Returns null when the property is missing or holds a placeholder.
            return oldCompatibilityComponentPackage;
        }

        /// <summary>
        /// The JBP version of the Socket to TT conversion has certain specifics that other lower limb
        /// prosthetics doesnt necessarily have. This is so TT 2.14 using old socket code will map
        /// over correctly to TT 2.15+. This function will perform that.
        /// </summary>
        protected virtual void UpdatePreEasySelectSocketComfort()
        {
            // if we're going from before Easy Select was implemented to now
            // then we need to do some extra updating as OrderOptions and
            // such werent stored on the blob before .23.

            // ReferenceFileNumber had been stored on the blob as a string of numbers for what was chosen
            // in order options. They are now package values.
            if (this.JobBlob.JobValueExists("ReferenceFileNumber"))
            {
                // Existing Comp_ values are never overwritten; the old property is moved only when
                // the new one is missing or empty.
                if (!this.JobBlob.JobValueExists("Comp_SocketStyle") || (((string)this.JobBlob.GetJobValue("Comp_SocketStyle", "")) == ""))
                {
                    // Writes the value back as a string first, because the old value may not be a
                    // string and the rename and later string casts expect one.
                    this.JobBlob.SetJobValue("ReferenceFileNumber", this.JobBlob.GetJobValue("ReferenceFileNumber").ToString(), Category.Persistent, "Compatibility");
                    this.RenameProperty("ReferenceFileNumber", "Comp_SocketStyle", true);
                }
            }

            // OrderChoice has been the socket type used forever. Now it's a package that uses ComponentTypes.
            if (this.JobBlob.JobValueExists("OrderChoice"))
            {
                if (!this.JobBlob.JobValueExists("Comp_Socket") || (((string)this.JobBlob.GetJobValue("Comp_Socket", "")) == ""))
                {
                    this.RenameProperty("OrderChoice", "Comp_Socket", true);
                }
            }

            // InnerLinerUsedInDesign was stored on the blob by EBD.
            if (this.JobBlob.JobValueExists("InnerLinerUsedInDesign"))
            {
                if (!this.JobBlob.JobValueExists("Comp_innerLiner") || (((string)this.JobBlob.GetJobValue("Comp_innerLiner", "")) == ""))
                {
                    this.RenameProperty("InnerLinerUsedInDesign", "Comp_innerLiner", true);
                }
            }

            // OuterLinerUsedInDesign was stored on the blob by EBD.
            if (this.JobBlob.JobValueExists("OuterLinerUsedInDesign"))
            {
                if (!this.JobBlob.JobValueExists("Comp_outerLiner") || (((string)this.JobBlob.GetJobValue("Comp_outerLiner", "")) == ""))
                {
                    this.RenameProperty("OuterLinerUsedInDesign", "Comp_outerLiner", true);
                }
            }
        }

        /// <summary>
        /// The JBP version of the Socket to TT conversion has certain specifics that other lower limb
        /// prosthetics doesnt necessarily have. This is so TT 2.14 using old socket code will map
        /// over correctly to TT 2.15+. This function will perform that.
        /// </summary>
        protected virtual void UpdateSocketComfort()
        {
            if (OriginalVersion.Equals(PreCompatibilityVersion))
            {
                // Old-style names must be moved into Comp_ properties before the
                // UpdateSocketComfortItem calls below read them.
                UpdatePreEasySelectSocketComfort();

                // Update componentSelection values to new C/S
                UpdateSocketComfortItem("SocketStyle", "SocketStyle", false, true);

                // Named xml field have to be .xml so renamed now
                this.RenameProperty("Comp_socketStyle", "socketStyle");

                // Items may or may not be defaulted to DefaultRequiredByUser.
                // If they are required, they must be chosen by the user for sure and cant be defaulted, otherwise the user
                // is not required to make a choice and may.
                // How to show that a value has been chosen by a user or not that is defaulted to RequiredByUser unfortunately, is done
                // with a secondary value. Thus there is a slew of them now instead of just one per C/S option. 
                UpdateSocketComfortItem("Socket", "Socket", true, true);
                // The socket parts after Socket default to not required by the user when no old
                // value is present.
                UpdateSocketComfortItem("innerLiner", "innerLiner", true, false);
                UpdateSocketComfortItem("valve", "valve", true, false);
                UpdateSocketComfortItem("outerLiner", "outerLiner", true, false);
                UpdateSocketComfortItem("sleeve", "sleeve", true, false);
                UpdateSocketComfortItem("sock", "sock", true, false);
                UpdateSocketComfortItem("distalCup", "distalCup", true, false);
            }

            // code for .29 to 2.14 and beyond
            if (this.OriginalVersion != TargetVersion)
            {
                // This runs for every older version, including files that were just converted
                // above.
                CheckForEquivalentArticleNumbers();

                CheckForEquivalentOrderItems();

                IPackage location = this.JobBlob.GetPackage("Component Selection", "Components");
                // Only when the top-level SocketStyle value and the package SocketStyle both
                // exist; the top-level value is used as the key into the package and is replaced
                // by what it finds there.
                if (this.JobBlob.JobValueExists("SocketStyle") && this.JobBlob.JobValueExists("SocketStyle", location))
                {
                    string socketStyleProductType = this.JobBlob.GetJobValue("SocketStyle", "").ToString();
                    string socketStyle = this.JobBlob.GetJobValue("SocketStyle", socketStyleProductType, location).ToString();
                    this.JobBlob.SetJobValue("SocketStyle", socketStyle, Category.Persistent, "Compatibility");
                }
            }
        }

        /// <summary>
        /// Checks for updated article numbers for TT components, pass up control to parent class or updates any specific Socket fields.
        /// </summary>
        protected virtual void CheckForEquivalentArticleNumbers()
        {
            IPackage oldComponentPackage = this.JobBlob.GetPackage("Component Selection", "Components");

            CheckForEquivalentArticle("Socket", "Sockets", oldComponentPackage);
            CheckForEquivalentArticle("innerLiner", "Inner Liners", oldComponentPackage);
            CheckForEquivalentArticle("outerLiner", "Outer Liners", oldComponentPackage);

            PropertyValueCollection optionSelectorExtraCriteria = null;
            optionSelectorExtraCriteria = new PropertyValueCollection();
            optionSelectorExtraCriteria.Add("isCurrentVersion", true);
            // For socket style, only equivalents marked as current version are accepted.
            CheckForEquivalentArticle("SocketStyle", "Socket Style", oldComponentPackage, optionSelectorExtraCriteria);
        }

        /// <summary>
        /// The old component selection values JBP was using were strings. They are not in JBP 2.x. to facilitate the opening of
        /// movable modules and the compatibility assemblies that describe them. So get the name of the assembly the old value indicates and rename the property
        /// in the blob.
        /// </summary>
        /// <param name="oldComponentNames">List of JBP 1.x component names to look for. Note that there can be more than one listed in a .object file.</param>
        /// <param name="osComponentName">The OS component group name the new assembly value comes from.</param>
        /// <param name="newComponentName">The name to use for the blob field to describe the selected component.</param>
        /// <param name="deleteProperties">If set, wipe out the old data once it's converted to the new model.</param>
        protected virtual void UpdateComponentItemsToAssembly(string[] oldComponentNames, string osComponentName, string newComponentName, bool deleteProperties)
        {
            if (this.ComponentSelectionDBConnected && DebugProcessArticlesIntoAssemblies)
            {
                IPackage packageLocation = this.JobBlob.GetPackage("Component Selection", "Components");

                IOptionSelectorQueryable osEngineLocal = OSHandler.Engine;
                // Each entry of parts lines up with its entry in oldComponentNames; entries with
                // placeholder values stay null.
                string[] parts = new string[oldComponentNames.Length];
                int i = 0;
                bool atLeastOneFound = false;
                foreach (string oldComponentName in oldComponentNames)
                {
                    string propName = "comp_" + oldComponentName;
                    string foundComponent = (string)this.JobBlob.GetJobValue(propName, "");
                    if ((foundComponent != "")
                        && (foundComponent != "%no%")
                        && (foundComponent != "%ns%")
                        && (foundComponent != "%nc%"))
                    {
                        parts[i] = foundComponent;
                        atLeastOneFound = true;
                    }

                    // Old properties are deleted whether or not an assembly is found.
                    if (deleteProperties && !DebugKeepOldComponentInfo)
                    {
                        // Remove old values from blob. Not in DbLastUsed (non-persistent) because we need it
                        // to read/save new values by properties follwoing this code and when
                        // saved by user selection later.

                        this.JobBlob.DeleteJobValue(propName);
                    }

                    ++i;
                }

                if (atLeastOneFound)
                {
                    // Only the first assembly in the group that contains these articles is used.
                    OBAssembly assembly = osEngineLocal.FindFirstAssemblyContainingArticles(osComponentName, parts, false);

                    if (assembly != null)
                    {
                        string assemblyIDString = assembly.AssemblyProperties["name"].getFirstValueOrDefault("").ToString();
                        this.JobBlob.SetJobValue(newComponentName, assemblyIDString, Category.Persistent, "Compatibility", packageLocation);
                    }
                }
            }
        }

        /// <summary>
        /// The old component selection values JBP was using were strings. They are not in JBP 2.x. to facilitate components
        /// being normal articles (Socket, Liners, Foot, etc) and not highly specialized JBP modules. So take the value found in
        /// the input blob value into the JBP 2.x spot.
        /// </summary>
        /// <param name="oldComponentName">Name of the component as found in the JBP 1.x file</param>
        /// <param name="componentName">The new name for the component where it's found in JBP 2.x and later</param>
        /// <param name="deleteProperty">True if old value is not to be used again</param>
        protected virtual void UpdateComponentItem(string oldComponentName, string componentName, bool deleteProperty)
        {
            string propName = "comp_" + oldComponentName;
            IPackage packageLocation = this.JobBlob.GetPackage("Component Selection", "Components");

            string foundComponent = (string)this.JobBlob.GetJobValue(propName, "");
            // "%nc%" is copied here as a real value.
            if ((foundComponent != "") && (foundComponent != "%no%") && (foundComponent != "%ns%"))
            {
                this.JobBlob.SetJobValue(componentName, foundComponent, Category.Persistent, "Compatibility", packageLocation);
                UpdateStatus = CompatibilityStatus.FoundNeedToUpdate;
            }
            else
            {
                // Removes any stale new value when the old one is empty.
                this.JobBlob.DeleteJobValue(componentName, packageLocation);
            }

            if (deleteProperty)
            {
                this.JobBlob.DeleteJobValue(propName);
            }

            // Don't keep orginal value around. Not in DbLastUsed (non-persistent) because we need it
            // to read/save new values by properties follwoing this code and when
            // saved by user selection later.
            this.JobBlob.DeleteJobValue("props_" + oldComponentName);
        }

        /// <summary>
        /// The old component selection values JBP was using were strings. They are not in JBP 2.x. to facilitate components
        /// being normal articles (Socket, Liners, Foot, etc) and not highly specialized JBP modules. So take the value found in
        /// the input blob value into the JBP 2.x spot.
        /// </summary>
        /// <param name="oldComponentName">Name of the component as found in the JBP 1.x file</param>
        /// <param name="componentName">The new name for the component where it's found in JBP 2.x and later</param>
        /// <param name="deleteProperty">True if old value is not to be used again</param>
        /// <param name="defaultRequiredByUser">True if when no value is in the old blob version - this makes a difference and it is doubtful this has to still be used
        /// for any components. It was only added to help get socket parts in compat and historically haven't turned out to be necessary.</param>
        protected virtual void UpdateSocketComfortItem(string oldComponentName, string componentName, bool deleteProperty, bool defaultRequiredByUser)
        {
            string oldPropName = "comp_" + oldComponentName;
            // The flags go in a separate "{componentName}PropertySelections" package; the value
            // itself goes in Components.
            IPackage packageLocation = this.JobBlob.GetPackage("Component Selection", componentName + "PropertySelections");
            IPackage packageLocation2 = this.JobBlob.GetPackage("Component Selection", "Components");

            string foundComponent = (string)this.JobBlob.GetJobValue(oldPropName, "");
            if ((foundComponent != "") && (foundComponent != "%no%") && (foundComponent != "%ns%"))
            {
                this.JobBlob.SetJobValue(componentName, foundComponent, Category.Persistent, "Compatibility", packageLocation2);

                // An imported value is always marked as required and chosen by the user.
                this.JobBlob.SetJobValue("RequiredByUser", true, Category.Persistent, "Compatibility", packageLocation);
                this.JobBlob.SetJobValue("UserMadeChoice", true, Category.Persistent, "Compatibility", packageLocation);
                this.JobBlob.SetJobValue("ImportedValue", true, Category.Persistent, "Compatibility", packageLocation);

                UpdateStatus = CompatibilityStatus.FoundNeedToUpdate;
            }
            else
            {
                this.JobBlob.DeleteJobValue(componentName, packageLocation2);

                // With no old value the choice still counts as made, and only RequiredByUser
                // depends on the argument.
                this.JobBlob.SetJobValue("RequiredByUser", defaultRequiredByUser, Category.Persistent, "Compatibility", packageLocation);
                this.JobBlob.SetJobValue("UserMadeChoice", true, Category.Persistent, "Compatibility", packageLocation);
                this.JobBlob.SetJobValue("ImportedValue", true, Category.Persistent, "Compatibility", packageLocation);
            }

            if (deleteProperty)
            {
                this.JobBlob.DeleteJobValue(oldPropName);
            }

            // Don't keep orginal value around. Not in DbLastUsed (non-persistent) because we need it
            // to read/save new values by properties follwoing this code and when
            // saved by user selection later.
            this.JobBlob.DeleteJobValue("props_" + oldComponentName);
        }

        /// <summary>
        /// Sets a key-value from the old string key-Value pair file
        /// </summary>
        /// <param name="measurementType">Which type of value as a string.</param>
        /// <param name="measurementName">Value to populate. These are keywords in TT.</param>
        /// <param name="measurementValue">The string repesentation of the value.</param>
        protected virtual void SetParsedMeasurement(string measurementType, string measurementName, string measurementValue)
        {
            switch (measurementType)
            {
                case "-":
                    // First one is the sig for the file version, just ignore it.
                    break;
                case "'":
                    // Text records ("'") are passed on as strings; the typed overloads convert
                    // them.
                    SetParsedMeasurement(measurementName, measurementValue);
                    break;
                case "#":
                    // Uses invariant culture so that "1.5" parses the same way under any regional
                    // setting; a value that is not valid for its type throws.
                    SetParsedMeasurement(measurementName, System.Convert.ToInt32(measurementValue, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case ".":
                    SetParsedMeasurement(measurementName, System.Convert.ToDouble(measurementValue, System.Globalization.CultureInfo.InvariantCulture));
                    // Any other type marker is ignored without an error.
                    break;
            }
        }

        /// <summary>
        /// Recognize a name and update something for it.
        /// The list of old parameter names is short and they don't exist anymore in the input data.
        /// </summary>
        /// <param name="measurementName">Name of parameter found in the blob in the old style. See list below of ones we currently know how to handle.</param>
        /// <param name="measurementValue">The value of the parameter. Note the code will convert to whatever is needed.</param>
        protected virtual void SetParsedMeasurement(string measurementName, object measurementValue)
        {
            // Names are compared without regard to case.
            switch (measurementName.ToLower(System.Globalization.CultureInfo.InvariantCulture))
            {
                case "limblength":
                    break; // Don't bother with this as it doesn't exist anymore - not used in code, or used in compat.
                case "calfcirc":
                    SetIntValue("CalfCirc", measurementValue, true);
                    break;
                case "mptheight":
                    // The old name "mptheight" is stored as MTPHeight.
                    SetIntValue("MTPHeight", measurementValue, true);
                    break;
                case "ischiiheight":
                    SetIntValue("IschiiHeight", measurementValue, true);
                    break;
                case "kneecirc":
                    SetIntValue("KneeCirc", measurementValue, true);
                    break;
                case "thighcirc":
                    SetIntValue("ThighCirc", measurementValue, true);
                    break;
                case "thighheight":
                    SetIntValue("ThighHeight", measurementValue, true);
                    break;
                case "anklecirc":
                    SetIntValue("AnkleCirc", measurementValue, true);
                    break;
                case "distcirc":
                    SetIntValue("DistCirc", measurementValue, true);
                    break;
                case "footsize":
                    SetIntValue("FootSize", measurementValue, true);
                    break;
                case "heelheight":
                    SetIntValue("HeelHeight", measurementValue, true);
                    break;
                case "patientweight":
                    SetDoubleValue("PatientWeight", System.Convert.ToDouble(measurementValue, System.Globalization.CultureInfo.InvariantCulture), true);
                    break;
                case "mobilitylevel":
                    // The old name "mobilitylevel" is stored as PatientMobility.
                    SetIntValue("PatientMobility", measurementValue, true);
                    break;
            } // switch
        }
        #endregion Protected methods
    } // ComponentCompatiblity2_0 class
} // namespace MELTAZA.CAFS.Data
