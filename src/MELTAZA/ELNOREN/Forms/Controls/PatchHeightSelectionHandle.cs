/*
 * Extends the adjustment handle with a Direction and a Patch value, both shown in the designer
 * under Behavior, and keeps its own component container that it disposes before the base
 * control's.
 */
using System.ComponentModel;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	public class PatchHeightSelectionHandle : AdjustmentSelectionHandle
	{	
		private System.ComponentModel.Container components;
		/// <summary>
		/// New handles start with Anterior until a caller sets Direction.
		/// </summary>
		private Direction direction = Direction.Anterior;
		private string patch = string.Empty;
		
		[Category("Behavior")]
		[Browsable(true)]
		public Direction Direction
		{
			get{return direction;}
			set{direction = value;}
		}

		[Category("Behavior")]
		[Browsable(true)]
		public string Patch
		{
			get{return patch;}
			set{patch = value;}
		}

		/// <summary>
		/// The base constructor has already built the trackbar and reset controls before this runs.
		/// </summary>
		public PatchHeightSelectionHandle()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// Called last so the base class still disposes its own container and child controls.
			base.Dispose(disposing);
		}
	}
}
