/*
 * Pairs a display string with an arbitrary payload object, so a combo box can list the text while
 * the selected item still carries its object.
 */
using System;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;

namespace LimbStatisticsForm
{
    public class ComboBoxItem
    {
        #region Data Members
        private string itemText;
        private object itemObject;
        #endregion

        #region Obtain/Release Resources
        /// <summary>
        /// Leaves the item with empty display text and no payload.
        /// </summary>
        public ComboBoxItem()
        {
            itemText = String.Empty;
            itemObject = null;
        }

        public ComboBoxItem(string text, object obj)
        {
            itemText = text;
            itemObject = obj;
        }
        #endregion

        #region Overriden Base members
        /// <summary>
        /// Combo boxes display this text, so the payload never affects what the user sees.
        /// </summary>
        public override string ToString()
        {
            return itemText;
        }
        #endregion

        #region Object Properties
        public object ItemObject
        {
            get
            {
                return itemObject;
            }
            set
            {
                itemObject = value;
            }
        }
        #endregion
    }
}
