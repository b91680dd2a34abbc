using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Specifies how a number in a filter should be modified,
	/// as a result of another question.
	/// </summary>
	public delegate void DynamicCriteriaModifier (PropertyValueCollection criteria, QuestionCategory category, Question question);
}
