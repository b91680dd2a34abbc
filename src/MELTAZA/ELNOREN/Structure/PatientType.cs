namespace MELTAZA.ELNOREN.Structure
{
	/// <summary>
	/// The kind of patient an upper-limb build is made for. The builds query the catalogue's
	/// ValidForPatientType property by it (c, m, w; an adult matches both m and w), and the
	/// loader keeps it in the job as its number.
	/// </summary>
	public enum PatientType
	{
		/// <summary>An adult of either sex: a new job starts here.</summary>
		Adult,
		/// <summary>A child: components valid for children (c).</summary>
		Child,
		/// <summary>A man: components valid for men (m).</summary>
		Male,
		/// <summary>A woman: components valid for women (w).</summary>
		Female
	}
}
