/*
 * Adds lower-limb maintenance to the base update. If the component database release is newer than
 * the version stored in the blob, it checks the foot, knee, hip, structural and socket adapter
 * selections for obsolete assemblies and sets the update status to Warning when any is flagged.
 * Any exception in this work is logged and swallowed, so UpdateBlob still returns.
 */
using MELTAZA.ELNOREN.Tools;
using System;

namespace MELTAZA.ELNOREN.Data
{
    /**
     * Class that contains methods common to compatibility classes
     */
    public class LLComponentCompatibility : ComponentCompatibility
    {
        public LLComponentCompatibility()
            : base() { }
        public LLComponentCompatibility(IDataAccessible jobBlob)
            : base(jobBlob) { }

        #region ICompatibility Members

        protected override void PerformDatabaseMaintenance()
        {
            base.PerformDatabaseMaintenance();
            // This wraps all of the flagging so that if errors occur in checking the obsolete stuff, we will continue and
            // not break functionality.
            try
            {
                if (this.CheckDBVersionLater())
                {
                    bool flaggedItems = this.FlagObsoleteItems();
                    if (flaggedItems)
                    {
                        this.UpdateStatus = CompatibilityStatus.Warning;
                    }
                }
            }
            catch (Exception ex)
            {
                OBFileUtilities.WriteOBLog("Compatibility Error", "Error in PerformDatabaseMaintenance - continuing anyway.  Error was: " + ex.GetType().ToString() + " " + ex.Message);
            }
        }

        /// <summary>
        /// Compares the version strings as text, and uses "0000.0000" when the blob has none. For
        /// example, a database "2020.0001" against a blob "2019.0005" compares greater, so obsolete
        /// checks run. A missing blob, handler or engine gives false.
        /// </summary>
        private bool CheckDBVersionLater()
        {
            bool ret = false;

            if (this.JobBlob != null && this.OSHandler != null && this.OSHandler.Engine != null)
            {
                string blobVersion = this.JobBlob.GetJobValue("OSDBVersion", "0000.0000", "DBConfig", "DBConfig") as string;
                string thisDBVersion = this.OSHandler.Engine.GetDBReleaseVersion();
                if (thisDBVersion.CompareTo(blobVersion) > 0)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses |= rather than ||, so every check runs and each obsolete item is recorded even
        /// after the first is found.
        /// </summary>
        protected override bool FlagObsoleteItems()
        {
            bool ret = false;

            ret |= this.FlagObsoleteItem("FootAssemblies", "Foot");
            ret |= this.FlagObsoleteItem("KneeAssemblies", "Knee");
            ret |= this.FlagObsoleteItem("HipAssemblies", "Hip");
            ret |= this.FlagObsoleteItem("StructuralAssemblies", "StructuralAK");
            ret |= this.FlagObsoleteItem("StructuralAssemblies", "StructuralBK");
            ret |= this.FlagObsoleteItem("SocketAdapterAssemblies", "SocketAdapter");

            return ret;
        }

        /// <summary>
        /// Same database name and product as the base class.
        /// </summary>
        protected override string OSDBName
        {
            get { return "LLProstheticsConfig"; }
        }
        protected override string OSProductName
        {
            get { return "Lower Limb Prosthesis"; }
        }

        #endregion
    }
}
