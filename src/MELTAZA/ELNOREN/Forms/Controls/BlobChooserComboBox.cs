/*
 * Draws each combo box row from the data blob at the same position in its ArrayList data source,
 * showing a trimmed summary string and greying out rows whose limb data fails validation; any
 * exception falls back to the item's own text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Forms.Controls
{
    public class BlobChooserComboBox : ComboBox
    {
        private Color disabledItemColour = Color.Empty;

        public BlobChooserComboBox()
        {
            // Owner drawing with fixed row height is what makes OnDrawItem run for every row.
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }

        public Color DisabledItemColour
        {
            set
            {
                disabledItemColour = value;
            }

            get
            {
                return disabledItemColour;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            DataBlob currentData = null;

            e.DrawBackground();
            e.DrawFocusRectangle();
            Rectangle bounds = e.Bounds;

            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                // An index of -1 means there is no item, so only the background and focus
                // rectangle are drawn.
                if (e.Index >= 0)
                {
                    try
                    {
                        currentData = GetDataBlobFromIndex(e.Index);
                        string summaryString = currentData.SummaryString;
                        // Keeps the text that starts two characters after the first hyphen; for
                        // "12 - Left leg" the hyphen is at 3, so the text starts at 5, giving
                        // "Left leg".
                        string itemString = summaryString.Substring(summaryString.IndexOf("-") + 2);
                        // Only blobs carrying this job value are validated; all others are drawn
                        // in the normal colour.
                        if (currentData.JobValueExists("ISCtoDistalEnd"))
                        {
                            if (LimbStatisticsTools.CheckLimbDataValidity(currentData))
                            {
                                e.Graphics.DrawString(itemString, e.Font, brush, bounds.Left, bounds.Top);
                            }
                            else
                            {
                                if (disabledItemColour != Color.Empty)
                                {
                                    brush.Color = disabledItemColour;
                                }
                                else
                                {
                                    brush.Color = Color.Gray;
                                }
                                e.Graphics.DrawString(itemString, e.Font, brush, bounds.Left, bounds.Top);
                                brush.Color = e.ForeColor;
                            }
                        }
                        else
                        {
                            e.Graphics.DrawString(itemString, e.Font, brush, bounds.Left, bounds.Top);
                        }
                    }
                    catch (Exception)
                    {
                        // A null blob, a summary string too short for the substring, or an
                        // exception from validation lands here, and the row shows the item's
                        // ToString text instead.
                        if (e.Index >= 0)
                        {
                            e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, brush, bounds.Left, bounds.Top);
                        }
                        else
                        {
                            e.Graphics.DrawString(Text, e.Font, brush, bounds.Left, bounds.Top);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null rather than throwing when DataSource is null or not an ArrayList, the index
        /// is out of range, or the element is not a DataBlob.
        /// </summary>
        private DataBlob GetDataBlobFromIndex(int index)
        {
            try
            {
                System.Collections.ArrayList arList = (System.Collections.ArrayList)DataSource;
                DataBlob dataBlob = (DataBlob)arList[index];

                return dataBlob;
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
