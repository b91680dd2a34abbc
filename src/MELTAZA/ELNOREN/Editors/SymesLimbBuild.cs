using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;
using System.ComponentModel;

using OBED;
using MELTAZA.ELNOREN.Data;




namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Inheriting from LowerLimbBuild, plus specific Symes-level functionality
    /// </summary>
    public class SymesLimbBuild : LowerLimbBuild
    {

        #region construction

        /// <summary>
        /// Constructor for target levels that have no specifc KneeAlignment treatment (ie, not AK and TFTT) (including Symes)
        /// </summary>
        /// <param name="osHandler"></param>
        /// <param name="language"></param>
        public SymesLimbBuild(OptionSelectorHandler osHandler, string language)
            : base(osHandler, language)
        {
            // set clearance tolerances for Symes
            this.ClearanceToleranceBelow = 30;
            // Symes tolerances are symmetric: 30 below and 30 above the designed clearance, in the
            // same units as the clearance values.
            this.ClearanceToleranceAbove = 30;
        }

        #endregion construction

        #region general implementation

        /// <summary>
        /// Setup the status data for the allowed components.
        /// </summary>
        protected override void InitComponentStatus()
        {
            // The base sets up the shared statuses first; the two added here are appended to
            // AllComponentsStatus and BKComponents after them.
            base.InitComponentStatus();

            // instantiate the collection. 
            this.SocketAdapterComponentStatus = new ComponentStatus();
            // A fresh status is created on every call, so any earlier socket adapter or foot
            // selection held in these fields is dropped.
            this.FootComponentStatus = new ComponentStatus();

            // Symes has Socket Adapters. Set them all to true, so that compatibility is checked.
            this.SocketAdapterComponentStatus.SetAll(true);

            // for the purposes of component removal since some components are not used in all components combinations
            this.FootComponentStatus.SetAll(true);

            // add to required fields.
            this.AllComponentsStatus.Add(this.SocketAdapterComponentStatus);

            // Adding to AllComponentsStatus makes both components take part in the build-wide
            // processing of required components.
            this.AllComponentsStatus.Add(this.FootComponentStatus);

            // these ones are not BK specific, for BL also. 
            this.BKComponents.Add(this.SocketAdapterComponentStatus);

            // Registering with BKComponents puts these statuses alongside the below-knee
            // components, not only in this build.
            this.BKComponents.Add(this.FootComponentStatus);

        }

        /// <summary>
        /// Get the initial down connector property for the this build. 
        /// </summary>
        /// <returns>The property value pair.</returns>
        protected override PropertyValuePair GetInitialDownConnector()
        {
            // we still allow 'general' filtering by selecting by tube clamp, but this is the 'starting' point to:
            // (a) test the default case of no additional adapter between the lowest structural component and the foot (ie, direct connection)
            PropertyValuePair connector;
            // The fixed "liner_no_locking_m" down connector is the starting case of a direct fit
            // with no adapter between the lowest structural part and the foot.
            connector = new PropertyValuePair("downConnector", "liner_no_locking_m", "downConnector");

            return connector;
        }


        /// <summary>
        /// The lower limb can only accept feet with a Socket Adapter property equal to true. 
        /// This query is augmented if the lowest structural component also requires a Down Connector property.
        /// </summary>
        /// <returns>The property value collection.</returns>
        protected override PropertyValueCollection GetFeetRequiredProperties()
        {
            // The base collection is extended, not replaced, so the down connector requirement
            // from the base still applies to feet.
            PropertyValueCollection connectors;

            // populate property value collection with the down connector. 
            connectors = base.GetFeetRequiredProperties();

            // a foot for a lower limb must be able to take a socket adapter. ie, either be capable of integrating with a socket adapter, or directly fit onto the SA instead. 
            connectors.Add("integratedSocketAdapter");

            return connectors;
        }

        /// <summary>
        /// Explicit compatibility rules on a per-build basis
        /// </summary>
        protected override void SetDirtyFlags()
        {
            // The base flags are set first; the checks below only ever set flags to true and never
            // clear what the base raised.
            base.SetDirtyFlags();

            // have adjusted for socket, check clearance
            if (this.QueriedSocketLength != this.DesignedSocketLength)
            {
                // A socket length that differs from the one used in the last query shifts the
                // clearance below the knee, so it has to be checked again.
                this.BKClearanceChanged = true;
            }

            // make sure that if the queried foot id doesn't match the current selected foot id, also refresh the SA list. 
            if (this.QueriedFoot != null || this.FootComponentStatus.CurrentAssembly != null)
            {
                // A foot that was added or removed since the last query counts as a change, so
                // only both being null skips the refresh.
                if (this.QueriedFoot == null || this.FootComponentStatus.CurrentAssembly == null)
                {
                    // flag the constraint dependent status. 
                    this.SocketAdapterComponentStatus.FilterRequired = true;
                
                }
                else
                {
                    // This is a reference comparison, so a different assembly object for the same
                    // foot also triggers a socket adapter refresh.
                    if (this.QueriedFoot != this.FootComponentStatus.CurrentAssembly)
                    {
                        // flag the constraint dependent status. 
                        this.SocketAdapterComponentStatus.FilterRequired = true;
                        
                    }

                }


            }

            // make sure that if the queried socket adapter id doesn't match the current selected socket adapter id, also refresh the Foot list. 
            if (this.QueriedSocketAdapter != null || this.SocketAdapterComponentStatus.CurrentAssembly != null)
            {
                // one of the selection > query is null, so it's a bit of an unknown. invoke refresh. 
                if (this.QueriedSocketAdapter == null || this.SocketAdapterComponentStatus.CurrentAssembly == null)
                {
                    // an SA is required. Flag the SA comp status. 
                    this.FootComponentStatus.FilterRequired = true;
                    

                }
                else
                {
                    // do they differ, if so, data is outdated. 
                    if (this.QueriedSocketAdapter != this.SocketAdapterComponentStatus.CurrentAssembly)
                    {
                        // an SA is required. Flag the SA comp status. 
                        this.FootComponentStatus.FilterRequired = true;
                        

                    }

                }

            }

        }

        /// <summary>
        /// Save all the properties of Current* to Queried*
        /// </summary>
        protected override void SaveQueriedState()
        {
            // There is no Symes-specific queried state, so this only passes through to the base.
            base.SaveQueriedState();
        }
        #endregion

        #region display related

        /// <summary>
        /// Override to get the correct refresh methods from the base to call, and add other methods into the chain.
        /// </summary>
        /// <returns>Collection of RefreshComponent delegates to execute.</returns>
        protected override List<RefreshComponent> GetRefreshMethods()
        {
            List<RefreshComponent> methods;

            // The base steps run first, so socket adapters and then feet are refreshed after the
            // components above them.
            methods = base.GetRefreshMethods();

            // add step to do lower limb components
            methods.Add(new RefreshComponent(this.RefreshSocketAdapters));

            // Feet come after socket adapters because FilterFeet can clear the socket adapter
            // selection based on the filtered feet.
            methods.Add(new RefreshComponent(this.RefreshFeet));

            return methods;
        }
        /// <summary>
        /// Event to generate objects for display, related to lower limb, meta build type - only add new assemblies, ie, nothing that already includes another component. 
        /// </summary>
        protected override void PopulateComponentsDisplay()
        {
            // Socket adapter and foot rows are raised after the base rows, using the lists already
            // filtered for each.
            base.PopulateComponentsDisplay();

            // lower limb specific backwards compat. 
            OnPopulateSocketAdapters(new PopulateComponentRowEventArgs(this.SocketAdapterComponentStatus.Filtered));

            // FootComponentStatus for those build types that don't have feet.. there is public access, and logic to prevent attempted modification. 
            OnPopulateFeet(new PopulateComponentRowEventArgs(this.FootComponentStatus.Filtered));
        }

        #endregion

        #region component filtering methods
        // note that these methods are overridden from LowerLimbBuild. this is becuase the logic needed 
        // is different (the BelowKneeLimbBuild has filtering methods generic to the LowerLimb class, but restricts the implementation (entirely in the class), thereby not requiring an overload)

        /// <summary>
        /// This method filters the reported socket adapters. 
        /// This & Knee Alignment and Foot are the three key queries that dictate feasibility of component usage
        /// </summary>
        /// <param name="queriedAssemblies"></param>
        /// <returns></returns>
        protected override ArrayList FilterSocketAdapters(ArrayList queriedAssemblies)
        {
            // This only decides whether "none" may be chosen for the socket adapter; the list from
            // the base is returned unchanged.
            ArrayList socketAdapters = base.FilterSocketAdapters(queriedAssemblies);

            // now, if the socket adapters is not null or empty, and the down connector requirement is such that a 'none' connection is NOT possible, then filter the none possibility
            PropertyValuePair con0 = null, con2 = null;
            // The "none" option is valid only when the initial down connector fits the selected
            // foot's up connector directly.
            con0 = this.GetInitialDownConnector();

            if (this.FootComponentStatus.CurrentProperties != null)
            {
                // With no foot selected there is no up connector to compare, so "none" is not
                // allowed.
                con2 = this.FootComponentStatus.CurrentProperties["upConnector"];
            }

            if (con0 == null || con2 == null)
            {
                this.SocketAdapterComponentStatus.AllowNone = false;
            }
            else
            {
                // if the assumptions of currently compatible are met in the connector check, then 
                if (this.CheckConnectionIsValid(con0, con2))
                {
                    this.SocketAdapterComponentStatus.AllowNone = true;
                }
                else
                {
                    this.SocketAdapterComponentStatus.AllowNone = false;
                }
            }

            return socketAdapters;

        }


        /// <summary>
        /// Filter the Feet based on the socket adpapter selections.
        /// </summary>
        /// <param name="queriedAssemblies"></param>
        /// <returns></returns>
        /// <remarks>It also is overridden to ensure that the SocketAdapter list is populated, ie, that the filtering is not 'broken'
        /// since if there is no foot, there is no filtering, and SAs would not have opportunity to show up
        /// when the foot is removed, the SA component needs to be taken out. </remarks>
        protected override ArrayList FilterFeet(ArrayList queriedAssemblies)
        {

            // perform base filtering logic
            ArrayList feet = base.FilterFeet(queriedAssemblies);

            // in this case, we also need to test first to make sure that the socket adapters are available. if they are not,
            // then we need to be sure that we remove the sa component
            if (this.SocketAdapterComponentStatus != null)
            {
                // If every filtered foot has an integrated socket adapter, or no feet pass the
                // filter, the socket adapter selection is cleared and set to none.
                if (!this.SocketAdaptersAvailable)
                {
                    this.SocketAdapterComponentStatus.CurrentAssembly = null;
                    this.SocketAdapterComponentStatus.ItemNoneSelected = true;
                }
            }

            return feet;
        }


        /// <summary>
        /// The amputation level of this build
        /// </summary>
        /// <returns> returns "Symes"</returns>
        public override string AmputationLevel
        {
            get
            {
                return ("Symes");
            }
        }
        /// <summary>
        /// Symes has no above-knee section, so nothing is added to the above-knee clearance.
        /// </summary>
        protected override double GetAKClearanceAdjustments(bool includeKneeRotationCentre)
        {
            return 0;
        }

        protected override double GetBKClearanceAdjustments(bool includeKneeRotationCentre)
        {
            // The socket comfort system height is added on top of the base below-knee adjustment,
            // which uses up more of the clearance.
            return base.GetBKClearanceAdjustments(includeKneeRotationCentre) + this.GetSocketComfortSystemHeight();
        }

        protected override double KneeDisplacement
        {
            get
            {
                // There is no knee in a Symes build, so the knee displacement is always zero.
                return 0;
            }
        }
        #endregion Component Filtering methods

        #region properties

        /// <summary>
        /// Determine if SocketAdapters are available
        /// </summary>
        /// <returns> Bool </returns>
        public bool SocketAdaptersAvailable
        {
            get
            {
                // When FootComponentStatus is null the result stays true; it is false only when no
                // feet pass the filter or all of them integrate a socket adapter.
                bool socketAdaptersAvailable = true;
                bool noneFound = false;
                if (this.FootComponentStatus != null)
                {
                    // check anything is filtered
                    if (this.FootComponentStatus.Filtered != null && this.FootComponentStatus.Filtered.Count > 0)
                    {

                        // check all the filtered assemblies. 
                        // (which have an integrated socket adapater already mean there are no socket adapters are required)
                        noneFound = true;
                        foreach (OBAssembly foot in this.FootComponentStatus.Filtered)
                        {
                            // A foot with no properties, no integratedSocketAdapter property, or a
                            // false value still needs a separate socket adapter.
                            if (foot.AssemblyProperties == null || !foot.AssemblyProperties.propertyExists(("integratedSocketAdapter")) || !(bool)foot.AssemblyProperties["integratedSocketAdapter"].getFirstValueOrDefault(false))
                            {
                                noneFound = false;
                            }
                        }

                        // reverse the result.  
                        socketAdaptersAvailable = !noneFound;

                    }
                    else
                    {
                        // none are found.. 
                        socketAdaptersAvailable = false;
                    }
                }

                // return the result
                return socketAdaptersAvailable;
            }
        }

        /// <summary>
        /// Exposes a check for incompatibility in validating components to the patient. Clearance checks are allowed only while there is clearance available below the knee.
        /// </summary>
        public override bool AllowClearanceChecks
        {
            get
            {
                // A clearance of zero or less disables the checks, and so does a negative one.
                return this.BKAvailableClearance > 0;
            }
        }

        #endregion
    }
}
