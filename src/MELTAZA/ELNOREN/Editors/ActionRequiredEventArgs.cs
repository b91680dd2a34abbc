/*
 * Carries a request from the wizard to its host. Wizard.FireActionRequired builds one, raises
 * ActionRequiredEvent synchronously, and then returns whatever a handler stored in returnVal. Most
 * constructors match one FireActionRequired overload, each setting action plus a subset of fields.
 */
namespace MELTAZA.ELNOREN.Editors
{
	using System;

	/// <summary>
	/// Summary description for ActionRequiredEventArgs.
	/// </summary>
	public class ActionRequiredEventArgs : System.EventArgs
	{
		public System.String action;
		public object val;
		public int x;
		public int y;
		public string tag;
		public object data;
		/// <summary>
		/// Stays null until a handler fills it. The wizard reads it only after the event returns,
		/// and WizardStepOverlay casts it to a string for GetOverlay and to a byte array for
		/// GetImageByteArray.
		/// </summary>
		public object returnVal;
		public Direction direction = Direction.NoDirection;

		public ActionRequiredEventArgs(System.String action)
		{
			this.action = action;
		}
		public ActionRequiredEventArgs(System.String action, Direction direction)
		{
			this.action		= action;
			this.direction	= direction;
		}
		public ActionRequiredEventArgs(System.String action, object val)
		{
			this.action	= action;
			this.val	= val;
		}
		public ActionRequiredEventArgs(System.String action, object val, Direction direction)
		{
			this.action		= action;
			this.val		= val;
			this.direction	= direction;
		}
		public ActionRequiredEventArgs(System.String action, object val, string tag)
		{
			this.action	= action;
			this.val	= val;
			this.tag	= tag;
		}
		public ActionRequiredEventArgs(System.String action, object val, object data, string tag)
		{
			this.action	= action;
			this.val	= val;
			this.data	= data;
			this.tag	= tag;
		}
		public ActionRequiredEventArgs(System.String action, object val, int x, int y)
		{
			this.action	= action;
			this.val	= val;
			this.x		= x;
			this.y		= y;
		}
		public ActionRequiredEventArgs(System.String action, object val, int x, int y, Direction direction)
		{
			this.action	= action;
			this.val	= val;
			this.x		= x;
			this.y		= y;
			this.direction = direction;
		}
	}
}
