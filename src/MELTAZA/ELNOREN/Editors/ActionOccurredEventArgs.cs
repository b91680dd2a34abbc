/*
 * Carries an action raised by a host through the WizardActionOccurred event, which the wizard
 * hands to its current step's HandleAction. Each constructor sets action plus a subset of the
 * other fields.
 */
namespace MELTAZA.ELNOREN.Editors
{
	using System;

	public class ActionOccurredEventArgs : EventArgs
	{
		public System.String action;
		public object val;
		public object data;
		public int x;
		public int y;
		public string tag;
		/// <summary>
		/// Initialised here so constructors that take no direction leave it as NoDirection, while
		/// unset x and y stay 0 and the object fields stay null.
		/// </summary>
		public Direction direction = Direction.NoDirection;
		public ActionOccurredEventArgs(System.String action)
		{
			this.action = action;
		}
		
		public ActionOccurredEventArgs(System.String action, object val)
		{
			this.action	= action;
			this.val	= val;
		}
		
		public ActionOccurredEventArgs(System.String action, object val, string tag)
		{
			this.action	= action;
			this.val	= val;
			this.tag	= tag;
		}

		public ActionOccurredEventArgs(System.String action, object val, object data, string tag)
		{
			this.action	= action;
			this.data	= data;
			this.val	= val;
			this.tag	= tag;
		}


		public ActionOccurredEventArgs(System.String action, object val, Direction direction)
		{
			this.action		= action;
			this.val		= val;
			this.direction	= direction;
		}
		
		/// <summary>
		/// Used for position-only actions, so val, data and tag stay null.
		/// </summary>
		public ActionOccurredEventArgs(System.String action, int x, int y)
		{
			this.action	= action;
			this.x		= x;
			this.y		= y;
		}
		
		public ActionOccurredEventArgs(System.String action, int x, int y, Direction direction)
		{
			this.action		= action;
			this.x			= x;
			this.y			= y;
			this.direction	= direction;
		}
		
		
		public ActionOccurredEventArgs(System.String action, Direction direction)
		{
			this.action		= action;
			this.direction	= direction;
		}
	}
}
