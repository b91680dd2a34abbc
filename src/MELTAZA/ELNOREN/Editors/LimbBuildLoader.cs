using System;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;
using DB = MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Saves a limb build's choices into a job's data blob and restores them. The save and load
    /// methods are virtual so subclasses can write and read more fields.
    /// </summary>
    public class LimbBuildLoader
    {
        #region Variables, Constructors

        private readonly DB.IDataAccessible targetDataBlob;

        private DB.IPackage componentSelectionPackage;
        private DB.IPackage componentConfigPackage;
        private DB.IPackage proceduresPackage;
        private readonly LimbBuild targetLimbBuild;

        public LimbBuildLoader(DB.IDataAccessible targetDataBlob, LimbBuild targetLimbBuild)
        {
            this.targetDataBlob = targetDataBlob;
            this.targetLimbBuild = targetLimbBuild;
            // With a null blob, all three packages stay null.
            if(null != targetDataBlob)
            {
                componentSelectionPackage = targetDataBlob.GetPackage("Component Selection", "Components");
                componentConfigPackage = targetDataBlob.GetPackage("Component Selection", "Config");
                // This reads the property, which depends on the field being assigned above.
                proceduresPackage = TargetDataBlob.GetPackage("Component Selection", "Procedures");
            }
        }

        #endregion

        #region Event Listeners and such

        /// <summary>
        /// Reads an obsolete assembly name from the target DataBlob and sets it for the given ComponentStatus, using the given
        /// key as an identifier.
        /// </summary>
        /// <param name="blobAssemblyKey">Key against which the assembly name is saved.</param>
        /// <param name="whichComponent">The ComponentStatus to store the given assembly in.</param>
        protected void AddObsoleteItems(string blobAssemblyKey, ComponentStatus whichComponent)
        {
            if(null != whichComponent)
            {
                // The list is reset on every call, so repeated calls never pile up names.
                // Afterwards it holds at most the one stored name.
                if(null == whichComponent.ObsoleteAssemblyNamesToInclude)
                    whichComponent.ObsoleteAssemblyNamesToInclude = new List<string>();
                else
                    whichComponent.ObsoleteAssemblyNamesToInclude.Clear();

                // An empty string means no name is stored under the key, and the list is left
                // empty.
                string assemblyName = (string) TargetDataBlob.GetJobValue(blobAssemblyKey, "", "Obsolete Components", "Obsolete");
                if("" != assemblyName)
                    whichComponent.ObsoleteAssemblyNamesToInclude.Add(assemblyName);
            }
        }

        /// <summary>
        /// Saves the given ComponentStatus, using the given key to the target DataBlob.
        /// </summary>
        /// <param name="whichComponent">Component whose name is to be saved.</param>
        /// <param name="key">Key to associate with the given name in the DataBlob.
        /// This key will be associated with the Components package.</param>
        /// <returns>True if the component blob is saved successfully, false otherwise.</returns>
        protected bool SaveComponentToBlob(ComponentStatus whichComponent, string key)
        {
            var name = "";
            // The order of the checks matters. An inactive component saves "%na%" even if it has
            // properties. Any current properties win over the none-selected and other-manufacturer
            // flags. A null component saves "".
            if(null != whichComponent && !whichComponent.IsActive)
                name = "%na%";
            else if(null != whichComponent && null != whichComponent.CurrentProperties)
                name = (string) whichComponent.CurrentProperties["name"].getFirstValueOrDefault("");
            else if(null != whichComponent && whichComponent.ItemNoneSelected)
                name = "%no%";
            else if(null != whichComponent && whichComponent.ItemOtherManufacturerSelected)
                name = "%nob%";

            return TargetDataBlob.SetJobValue(key, name, DB.Category.Job, "LimbBuild", ComponentSelectionPackage);
        }

        /// <summary>
        /// Saves the given procedure assembly, using the given key to the target DataBlob.
        /// </summary>
        /// <param name="whichProcedure">Procedure to save.</param>
        /// <param name="key">Key to associate with the given name in the DataBlob.
        /// This key will be associated with the Procedures package.</param>
        /// <returns>True if the component blob is saved successfully, false otherwise.</returns>
        protected bool SaveProcedureToBlob(PropertyValueCollection whichProcedure, string key)
        {
            // A null procedure deletes the key instead of writing an empty name, so a later read
            // finds no value.
            if(null != whichProcedure)
                return TargetDataBlob.SetJobValue(key, whichProcedure["name"].getFirstValueOrDefault(""),
                                                  DB.Category.Job, "LimbBuild", ProceduresPackage);
            return TargetDataBlob.DeleteJobValue(key, ProceduresPackage);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Allows subclasses to access the limb build data subject stored in this instance.
        /// </summary>
        public LimbBuild TargetLimbBuild
        {
            get { return targetLimbBuild; }
        }

        /// <summary>
        /// Allows subclasses to access the data blob stored in this instance.
        /// </summary>
        public DB.IDataAccessible TargetDataBlob
        {
            get { return targetDataBlob; }
        }

        /// <summary>
        /// Saves the name of the ComponentStatus given to the given property name on the target DataBlob.
        /// </summary>
        /// <param name="whichComponent">ComponentStatus whose name is to be saved</param>
        /// <param name="propertyName">Property name to use</param>
        /// <returns>True if the save was successful, false otherwise.</returns>
        protected bool SaveAssemblyNameToBlob(ComponentStatus whichComponent, string propertyName)
        {
            string name = "";

            // Unlike SaveComponentToBlob, this never checks IsActive. A current assembly wins over
            // both flags, and a null component saves "".
            if(null != whichComponent)
            {
                if(null != whichComponent.CurrentAssembly)
                    name = (string) whichComponent.CurrentAssembly.AssemblyProperties["name"].getFirstValueOrDefault("");
                else if(whichComponent.ItemNoneSelected)
                    name = "%no%";
                else if(whichComponent.ItemOtherManufacturerSelected)
                    name = "%nob%";
            }

            return TargetDataBlob.SetJobValue(propertyName, name, DB.Category.Job, "", ComponentSelectionPackage);
        }

        /// <summary>
        /// Returns the instance of the Component Selection package
        /// </summary>
        protected DB.IPackage ComponentSelectionPackage
        {
            get { return componentSelectionPackage; }
            set { componentSelectionPackage = value; }
        }

        /// <summary>
        /// Returns the instance of the Component Config package
        /// </summary>
        protected DB.IPackage ComponentConfigPackage
        {
            get { return componentConfigPackage; }
            set { componentConfigPackage = value; }
        }

        /// <summary>
        /// Returns the instance of the Procedures package
        /// </summary>
        protected DB.IPackage ProceduresPackage
        {
            get { return proceduresPackage; }
            set { proceduresPackage = value; }
        }

        #endregion

        /// <summary>
        /// Stores the contents of the current LimbBuild into the associated IDataAccessible.
        /// </summary>
        /// <returns>true if all subjects saved to the DataBlob, false otherwise</returns>
        public virtual bool SaveLimbBuildToBlob()
        {
            // This always returns true, whatever the two writes report.
            TargetDataBlob.SetJobValue("ShowAll", TargetLimbBuild.ShowAll, DB.Category.Job, "LimbBuildLoader", ComponentConfigPackage);
            SaveProcedureToBlob(TargetLimbBuild.BenchAlignmentProcedure, "BenchAlignment");

            return true;
        }

        /// <summary>
        /// Loads a LimbBuild with values stored in the target IDataAccessible instance.
        /// </summary>
        /// <returns>true if all subjects loaded from the DataBlob, false otherwise</returns>
        public virtual bool LoadLimbBuildFromBlob()
        {
            // This returns false when nothing is stored. The cast needs the stored value to be a
            // bool.
            TargetLimbBuild.ShowAll = (bool) TargetDataBlob.GetJobValue("ShowAll", false, ComponentConfigPackage);
            // This is read without a package argument, unlike ShowAll.
            bool compatibilityModeForValidation = (bool)TargetDataBlob.GetJobValue("CompatibilityModeForValidation", false);
            if (compatibilityModeForValidation)
            {
                // Both tolerances are overwritten only when the flag is set. Otherwise the build
                // keeps its current values.
                TargetLimbBuild.ClearanceToleranceAbove = 35;
                TargetLimbBuild.ClearanceToleranceBelow = 35;
            }
            return true;
        }
    }
}
