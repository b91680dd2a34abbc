using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// DynamicCriteriaModifier is a delegate type used for including custom application 
	/// logic when filtering.
	/// </summary>
	/// <param name="criteria"><see cref="PropertyValueCollection"/> of filtering criteria.</param>
	/// <param name="category"><see cref="QuestionCategory"/> currently being filtered.</param>
	/// <param name="question"><see cref="Question"/> currently being filtered.</param>
	public delegate void DynamicCriteriaModifier(PropertyValueCollection criteria, QuestionCategory category, Question question);
}
