/*
 * Holds a filter's name, an IncompatibilityCause and an optional description as plain read-write
 * values, with no validation or derived state.
 */
namespace MELTAZA.ELNOREN.Editors
{
    public class FilterDescription
    {
        #region Variables, Constructors

        /// <summary>
        /// Passes an empty string as the description, so Description starts as "" rather than null;
        /// it can still become null if the three-argument constructor or the setter is given null.
        /// </summary>
        public FilterDescription(string filterName, IncompatibilityCause incompatibilityCause)
            : this(filterName, incompatibilityCause, "")
        {
        }

        public FilterDescription(string filterName, IncompatibilityCause incompatibilityCause, string filterDescription)
        {
            this.filterName = filterName;
            this.filterDescription = filterDescription;
            this.incompatibilityCause = incompatibilityCause;
        }

        #endregion

        #region Properties

        public string FilterName
        {
            get { return filterName; }
            set { filterName = value; }
        }

        public IncompatibilityCause IncompatibilityCause
        {
            get { return incompatibilityCause; }
            set { incompatibilityCause = value; }
        }

        /// <summary>
        /// The setter accepts any value, null included, without checks.
        /// </summary>
        public string Description
        {
            get { return filterDescription; }
            set { filterDescription = value; }
        }

        #endregion

        private string filterName;

        private IncompatibilityCause incompatibilityCause;
        private string filterDescription;
    }
}
