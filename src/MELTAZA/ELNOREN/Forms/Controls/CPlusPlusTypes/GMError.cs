namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>
	/// The modeller's error codes. A GeoModellerException carries the code as its message, in
	/// digits: callers read it back with Convert.ToInt32(e.Message).
	/// </summary>
	public enum GMError
	{
		/// <summary>A model file that does not exist.</summary>
		NO_SUCH_FILE = 1,
		/// <summary>A landmark the model does not have.</summary>
		RGM_ERR_GEOMODELLER_LANDMARK_MISSING = 2,
		/// <summary>The start password was refused; nothing else works until a start succeeds.</summary>
		PASSWORD_INCORRECT = 3,
		/// <summary>A named model, foto model, overlay, patch or trimline that does not exist.</summary>
		NO_SUCH_OBJECT = 4,
		/// <summary>A model file or overlay string that cannot be read.</summary>
		BAD_FORMAT = 5
	}
}
