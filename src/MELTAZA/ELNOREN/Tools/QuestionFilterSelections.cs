using System.Collections;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// QuestionFilterSelections represents filter selections before an Article has been chosen.
	/// </summary>
	public class QuestionFilterSelections
	{
		/// <summary>
		/// The <see cref="Question"/> to which these selections pertain.
		/// </summary>
		private Question question;

		/// <summary>
		/// <see cref="ArrayList"/> of selections. Depending on the assigned Question's 
		/// QAAnswerType, this array may be an ArrayList of Answers or an ArrayList of
		/// Strings.
		/// </summary>
		private ArrayList selectedAnswers;

		/// <summary>
		/// Initalises an instance of QuestionFilterSelections
		/// </summary>
		/// <param name="question">The <see cref="Question"/> to which this selection applies.</param>
		public QuestionFilterSelections(Question question)
		{
			// One instance records the choices for a single question. Entries are either Answer
			// objects or the answer code strings of raw values.
			this.question = question;
			this.selectedAnswers = new ArrayList();
		}

		/// <summary>
		/// Adds the given object as a selected filter answer.
		/// </summary>
		public void AddSelectedAnswer(object answer)
		{
			// Entries are not checked for duplicates or type; SetFilterSelections tells them apart
			// by testing for Answer.
			this.selectedAnswers.Add(answer);
		}

		/// <summary>
		/// Represents the Question to which this instance relates.
		/// </summary>
		public Question Question
		{
			get { return question; }
		}


		/// <summary>
		/// <see cref="ArrayList"/> of selections. Depending on the assigned Question's QAAnswerType,
		/// this array may be an ArrayList of Answers or an ArrayList of Strings.
		/// </summary>
		public ArrayList SelectedAnswers
		{
			get { return selectedAnswers; }
		}
	}
}
