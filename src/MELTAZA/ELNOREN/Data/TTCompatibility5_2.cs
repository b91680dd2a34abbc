using System;
using System.Data;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Data
{
    /// <summary>
    /// Compatibility from Mk5.1 to Mk5.2 - socket style default reductions, etc.
    /// </summary>
    [LoadableCompatibility(true)]
    public class TTCompatibility5_2 : ComponentCompatiblity2_1
    {
        #region Constructors
        public TTCompatibility5_2()
        {
        }

        public TTCompatibility5_2(IDataAccessible jobBlob)
            : base(jobBlob)
        {
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Runs the base upgrade first, then upgrades this job only if its stored version is still
        /// below the target. A new job is only stamped with the target version, because it has no
        /// older data to convert.
        /// </summary>
        public override CompatibilityStatus UpdateBlob(double targetVersion)
        {
            base.UpdateBlob(targetVersion);
            if (this.UpdateRequired(targetVersion))
            {
                if (this.JobBlob.NewJob)
                {
                    this.JobBlob.SetJobValue("DataVersion", this.TargetVersion, Category.Value, "Compatibility");
                }
                else
                {
                    CorrectTimezoneIssuesInBlob();
                    // The chain upgrade can raise the stored version, so the version check is
                    // repeated after it before the socket-style step runs.
                    this.CallChainCompatibility(new TTCompatibility5_1(this.JobBlob));
                    if(this.UpdateRequired(targetVersion))
                    {
                        UpdateSocketStyleDefaultReductions();

                        // DataVersion is written only when the reductions step set the status to
                        // Successful. If the job already has ReductionsAppliedForSocketStyle, the
                        // status stays as the base and chain left it, so the version may not be
                        // stamped here.
                        if (this.UpdateStatus == CompatibilityStatus.Successful)
                        {
                            this.JobBlob.SetJobValue("DataVersion", this.TargetVersion, Category.Value, "Compatibility");
                        }
                    }
                }
            }
            return this.UpdateStatus;
        }
        
        /// <summary>
        /// Sets every Timestamp value earlier than 3 January of year 1 to DateTime.MinValue, in
        /// every table that has a Timestamp column. The data set is written back only when at least
        /// one row changed.
        /// </summary>
        private void CorrectTimezoneIssuesInBlob()
        {
            IDataStorable jobBlobStorable = this.JobBlob as IDataStorable;
            // Cut-off date for timestamps; any earlier value is reset to DateTime.MinValue.
            DateTime earliestDate = new DateTime(1, 1, 3);	// .Net doesn't like Date less than 3.1.1
            bool isModified = false;

            if (jobBlobStorable != null)
            {
                DataSet jobBlobDataSet = jobBlobStorable.GetJobDataSet(SerialiseMode.All);

                foreach (DataTable table in jobBlobDataSet.Tables)
                {
                    Console.WriteLine(table.TableName);
                    if (table.Columns.Contains("Timestamp"))
                    {
                        foreach (DataRow record in table.Rows)
                        {
                            // The direct cast throws if a Timestamp cell is DBNull or holds a
                            // value that is not a DateTime.
                            DateTime time = (DateTime)record["Timestamp"];
                            if (time < earliestDate)
                            {
                                record["Timestamp"] = DateTime.MinValue;
                                isModified = true;
                            }
                        }
                    }
                }
                if (isModified)
                {
                    jobBlobStorable.SetJobDataSet(jobBlobDataSet);
                }

            }
        }

        private void UpdateSocketStyleDefaultReductions()
        {
            // For jobs prior to the development of the toggle switch, the default reductions depended on the
            // socket style. This function will then update the DefaultReductions according to the Socket Style value.
            // SocketStyle is a property of the DICPartBlob (Part file) and not of the Job file (TTFile). However, it appears that
            // the SocketStyle was copied to the Job file due to a bug and so we can use it to set the correct default reduction values.
            if (!this.JobBlob.JobValueExists("ReductionsAppliedForSocketStyle"))
            {
                int proximalDefaultReductionPercentage, distalDefaultReductionPercentage;
                // If SocketStyle is absent, the default "" is passed; that falls into the else
                // branch and gives 7 and 7.
                string socketStyle = (string)this.JobBlob.GetJobValue("SocketStyle", "");

                if (socketStyle == "233")
                {
                    proximalDefaultReductionPercentage = 7;
                    distalDefaultReductionPercentage = 9;
                }
                else
                {
                    proximalDefaultReductionPercentage = 7;
                    distalDefaultReductionPercentage = 7;
                }

                this.JobBlob.SetJobValue("DefaultProximalReductionPercentage", proximalDefaultReductionPercentage, Category.Value, "Compatibility");
                this.JobBlob.SetJobValue("DefaultDistalReductionPercentage", distalDefaultReductionPercentage, Category.Value, "Compatibility");
                // Stores the socket style the defaults came from; its presence also marks this
                // step as done.
                this.JobBlob.SetJobValue("ReductionsAppliedForSocketStyle", socketStyle, Category.Value, "Compatibility");

                this.UpdateStatus = CompatibilityStatus.Successful;
            }
        }

        protected override string AmputationLevel
        {
            get { return "TT"; }
        }

        protected override double FirstCompatibilityVersion
        {
            get { return 5.0; }
        }

        protected override double PreCompatibilityVersion
        {
            get { return 0.0; }
        }

        protected override double TargetVersion
        {
            get { return 5.2; }
        }

        #endregion
    }
}
