using System;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// ApplicationException for SocketBuilder related errors.
	/// </summary>
	public class TTSocketBuilderException: ApplicationException
	{
		#region Public Constants

		/// <summary>
		/// Minimal message of process error.
		/// </summary>
		public const string		LinerModelsBadlyAlignedProximally = "Liner models badly aligned proximally";

        #endregion

		/// <summary>
		/// Constructor taking a message and an inner exception as input.
		/// </summary>
		/// <param name="message"></param>
		public TTSocketBuilderException(string message, ApplicationException ex) : base(message, ex)
		{}
		/// <summary>
		/// Constructor taking only a message as input.
		/// </summary>
		/// <param name="message"></param>
		public TTSocketBuilderException(string message) : base(message)
		{}


	}
}
