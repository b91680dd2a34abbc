using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Shares out the space a container gains or loses equally among the controls stacked in it.
	/// The container's size when the resizer is made and each control's bounds when it is added
	/// are the original layout; Resize works from that layout each time, so nothing drifts. Each
	/// control grows by an equal share, and moves by the shares of the controls that start before
	/// it; controls that start at the same place move together.
	/// </summary>
	public class EqualDistributionResizer
	{
		#region Fields
		private readonly Size originalContainerSize;
		private readonly bool vertical;
		private readonly List<Control> controls = new List<Control>();
		private readonly List<Rectangle> originalBounds = new List<Rectangle>();
		#endregion

		#region Construction
		/// <param name="originalContainerSize">The container's client size that the added controls are laid out for.</param>
		/// <param name="vertical">True to share out height among controls stacked top to bottom; false to share out width among controls placed left to right.</param>
		public EqualDistributionResizer(Size originalContainerSize, bool vertical)
		{
			this.originalContainerSize = originalContainerSize;
			this.vertical = vertical;
		}
		#endregion

		#region Methods
		/// <summary>Adds a control with its present bounds as its original place.</summary>
		public void AddControl(Control control)
		{
			controls.Add(control);
			originalBounds.Add(control.Bounds);
		}

		/// <summary>
		/// Lays the controls out for a container of the given size. For example, three rows in a
		/// container 90 pixels taller than the original each grow by 30: the first keeps its top,
		/// the second moves down 30 and the third 60. A control is never made smaller than one
		/// pixel.
		/// </summary>
		public void Resize(Size newContainerSize)
		{
			if (controls.Count == 0)
			{
				return;
			}
			int gained = vertical
				? newContainerSize.Height - originalContainerSize.Height
				: newContainerSize.Width - originalContainerSize.Width;
			// The starting places, each counted once, in order.
			List<int> starts = new List<int>();
			foreach (Rectangle bounds in originalBounds)
			{
				int start = vertical ? bounds.Top : bounds.Left;
				if (!starts.Contains(start))
				{
					starts.Add(start);
				}
			}
			starts.Sort();
			int share = gained / starts.Count;

			for (int i = 0; i < controls.Count; i++)
			{
				Rectangle bounds = originalBounds[i];
				int before = starts.IndexOf(vertical ? bounds.Top : bounds.Left);
				if (vertical)
				{
					controls[i].SetBounds(bounds.Left, bounds.Top + before * share, 0, Math.Max(1, bounds.Height + share), BoundsSpecified.Y | BoundsSpecified.Height);
				}
				else
				{
					controls[i].SetBounds(bounds.Left + before * share, bounds.Top, Math.Max(1, bounds.Width + share), 0, BoundsSpecified.X | BoundsSpecified.Width);
				}
			}
		}
		#endregion
	}
}
