using System.Collections;

namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Contains the arguments associated with a populate component row event.
    /// </summary>
    public class PopulateComponentRowEventArgs
    {
        #region Variables, Constructors

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="rowContents"></param>
        public PopulateComponentRowEventArgs(ArrayList rowContents)
        {
            // The list is kept by reference, so changes a handler makes through RowContents reach
            // whoever created these arguments.
            this.rowContents = rowContents;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the array of contents to pass back to the table handler to populate a row with
        /// for the current component
        /// </summary>
        public ArrayList RowContents
        {
            // There is no setter, but the list's contents can still be changed.
            get { return rowContents; }
        }

        #endregion

        private readonly ArrayList rowContents;
    }
}
