using System.Collections.ObjectModel;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// An ordered collection of objects. KDComponentSelectionEditor names it in a using alias and
	/// calls nothing on it, so it adds nothing to Collection&lt;object&gt;.
	/// </summary>
	public class OBObjCollection : Collection<object>
	{
	}
}
