using System;
using System.Collections;
using System.Collections.Generic;

using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Represents a question that may be presented to the user.
	/// 
	/// A 'Question' may have a set of answers associated with it, in which
	/// case the selection is made among those answers.  If it does not, the
	/// chosen value is held in SelectedAnswerValue / SelectedAnswerCode.
	/// </summary>
	public class Question : IEnumerable
	{
		/// <summary>
		/// Constructs a new Question object with various properties
		/// set to their default values.
		/// </summary>
		public Question()
		{
            // Strings start empty rather than null so callers can compare and concatenate them
            // without null checks.
            this.comment = "";
			this.defaultAnswerValue = null;
			this.questionCode = "";
			this.osPropertyName = "";
			this.osComponentName = "";
			// "=" is the comparison used when the data gives none.
			this.osComparisonType = "=";
			this.displayOrder = 0;
            this.width = 0;
            this.height = 0;
			this.questionText = "";
			this.descriptiveText = "";
			this.defaultListSelection = QAListSelection.None;
			this.order = sortOrder.none;
			this.useDisplayOrderForSort = false;
            this.questionHidden = false;
            this.numberOfColumns = 1;
            this.isAutomaticallyChangeable = true;
            this.hideIfOnlyOneOptionAvailable = false;
			this.hideOnlyInValidationMode = false;
			this.keepPreferredValue = false;
			this.changeLevel = 0;
			// A weighting of 1.0 leaves a preference unscaled.
			this.preferenceWeighting = 1.0;
			this.validProduction = true;
			this.validCustomer = true;
			this.showOnlyWhenPrevQuestionAnswered = true;
			this.osKeyProperty = "";

			this.invertBooleanAnswers = false;

			this.SelectedAnswerValue = null;
			this.SelectedAnswerCode = "";

			this.answers = new ArrayList();
			this.parentAnswers = new ArrayList();
            this.restrictions = new ArrayList();

			// Null means a multiple choice question has no fallback, so deselecting its last
			// answer leaves it with no selection.
			this.AnswerIfNoSelectionMadeInMultipleChoiceSelection = null;

			// Both flags start false: the question is not shown until something sets IsShown, and
			// no selection change is in progress.
			this.isShown = false;
			this.changingSelection = false;

		}

		/// <summary>
		/// Adds a possible answer to this question
		/// </summary>
		/// <param name="newAnswer">
		/// The answer to add.
		/// </param>
		/// <returns></returns>
		public Answer AddAnswer(Answer newAnswer)
		{
			// Setting the parent before hooking the events lets CheckQuestionVisibility reach this
			// question from the answer.
			answers.Add(newAnswer);
			newAnswer.ParentQuestion = this;

			// These handlers keep selectedAnswer in step when an answer's IsSelected is changed
			// directly instead of through SelectedAnswer.
			newAnswer.Selected += new EventHandler(newAnswer_Selected);
			newAnswer.Deselected += new EventHandler(newAnswer_Deselected);

			return newAnswer;
		}

		/// <summary>
		/// Adds a possible answer to this question
		/// </summary>
		/// <param name="answerCode">
		/// Code for new answer to add - created with default properties
		/// </param>
		/// <returns></returns>
		public Answer AddAnswer(string answerCode)
		{
			// The answer is created with its default properties; only the code is set.
			Answer newAnswer = new Answer();
			newAnswer.AnswerCode = answerCode;
			AddAnswer(newAnswer);
			return newAnswer;
		}

		public void AddParentAnswer(Answer parentAnswer)
		{
			this.parentAnswers.Add(parentAnswer);
		}

		/// <summary>
		/// Adds a clearance check restriction to this question, the use of
		/// which is kind of obsolete now, but it's still here so we don't
		/// have to change some old data just yet.
		/// </summary>
		/// <param name="newRestriction">
		/// Restriction object to add.
		/// </param>
		/// <returns></returns>
		public Restriction AddRestriction(Restriction newRestriction)
		{
			restrictions.Add(newRestriction);
			
			return newRestriction;
		}

		public Restriction AddRestriction(string propertyName, object propertyValue, QADataType propertyDataType, string comparisonType)
		{
			Restriction newRestriction = 
				new Restriction(propertyName, propertyValue, propertyDataType, comparisonType);

			AddRestriction(newRestriction);
			return newRestriction;
		}

		#region Accessors

        public string Comment { get { return comment; } set { comment = value; } }


		public QAAnswerType AnswerType
		{
			get { return answerType; }
			set { answerType = value; }
		}

		public QADataType DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		public object DefaultAnswerValue
		{
			get { return defaultAnswerValue; }
			set { defaultAnswerValue = value; }
		}

		public string QuestionCode
		{
			get { return questionCode; }
			set { questionCode = value; }
		}

		public string OSPropertyName
		{
			get { return osPropertyName; }
			set { osPropertyName = value; }
		}

		public string OSComponentName
		{
			get { return osComponentName; }
			set { osComponentName = value; }
		}

		public string OSComparisonType
		{
			get { return osComparisonType; }
			set { osComparisonType = value; }
		}

		public int DisplayOrder
		{
			get { return displayOrder; }
			set { displayOrder = value; }
		}

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

		public string QuestionText
		{
			get { return questionText; }
			set { questionText = value; }
		}

		public string DescriptiveText
		{
			get { return descriptiveText; }
			set { descriptiveText = value; }
		}

		public QAListSelection DefaultListSelection
		{
			get { return defaultListSelection; }
			set { defaultListSelection = value; }
		}

		public sortOrder SortOrder
		{
			get { return order; }
			set { order = value; }
		}

        public bool QuestionHidden
        {
            get { return questionHidden; }
            set { questionHidden = value; }
        }

        public int NumberOfColumns
        {
            get { return numberOfColumns; }
            set { numberOfColumns = value; }
        }

        public bool IsAutomaticallyChangeable
        {
            get { return isAutomaticallyChangeable; }
            set { isAutomaticallyChangeable = value; }
        }

        public bool HideIfOnlyOneOptionAvailable
        {
            get { return hideIfOnlyOneOptionAvailable; }
            set { hideIfOnlyOneOptionAvailable = value; }
        }

		public bool HideOnlyInValidationMode
		{
			get { return hideOnlyInValidationMode; }
			set { hideOnlyInValidationMode = value; }
		}

		public bool KeepPreferredValue
		{
			get { return keepPreferredValue; }
			set { keepPreferredValue = value; }
		}

		public double PreferenceWeighting
		{
			get { return preferenceWeighting; }
			set { preferenceWeighting = value; }
		}
			
		public bool ValidProduction
		{
			get { return validProduction; }
			set { validProduction = value; }
		}

		public bool ValidCustomer
		{
			get { return validCustomer; }
			set { validCustomer = value; }
		}

		public bool ShowOnlyWhenPrevQuestionAnswered
		{
			get { return showOnlyWhenPrevQuestionAnswered; }
			set { showOnlyWhenPrevQuestionAnswered = value; }
		}

		public bool UseDisplayOrderForSort
		{
			get { return useDisplayOrderForSort; }
			set { useDisplayOrderForSort = value; }
		}

		public string OSKeyProperty
		{
			get 
			{
				// Falls back to OSPropertyName when no key property is set, so an empty key means
				// the property name is the key.
				if(osKeyProperty==null || osKeyProperty.Length<=0)
					return osPropertyName;
				else
					return osKeyProperty; 
			}
			set { osKeyProperty = value; }
		}

		public bool InvertBooleanAnswers
		{
			get { return invertBooleanAnswers; }
			set { invertBooleanAnswers = value; }
		}

		public bool SimpleFilter
		{
			get { return simpleFilter; }
			set { simpleFilter = value; }
		}

		public int ChangeLevel
		{
			get { return changeLevel; }
			set { changeLevel = value; }
		}

        /// <summary>
        /// This is the specific value that has been chosen by the user as their answer
        /// to this question.  Used only for questions that do not have a set of specific 
        /// possible answers.
        /// </summary>
		public object SelectedAnswerValue
		{
			get 
			{ 
				// Questions with a list of answers must be read through SelectedAnswer; this
				// throws HasAnswersException instead of returning a stale value.
				if (this.HasAnswers)
					throw new HasAnswersException(this.questionCode);

                return selectedAnswerValue;
			}
			set { selectedAnswerValue = value; }
		}

        /// <summary>
        /// This is the code for the specific answer that has been chosen by the user as
        /// their answer to this question.  Used only for questions that do not have a 
        /// set of specific possible answers.
        /// </summary>
        public string SelectedAnswerCode
        {
            get 
            { 
				if(this.HasAnswers)
						throw new HasAnswersException(this.questionCode);

				return selectedAnswerCode;
    
            }
            set { selectedAnswerCode = value; }
        }

        public bool OnlyPossibleAnswerSelected
        {
            get { return onlyPossibleAnswerSelected; }
            set { onlyPossibleAnswerSelected = value; }
        }

		public Answer SelectedAnswer
		{
			get 
			{ 
				return selectedAnswer;
			}
			set 
			{ 
				// The flag stops newAnswer_Selected and newAnswer_Deselected from changing
				// selectedAnswer while this setter is setting IsSelected itself.
				this.changingSelection = true;

				// The previous answer is deselected only when it differs, so assigning the same
				// answer again does not flip it off and on.
				if(this.selectedAnswer != null && this.selectedAnswer != value)
					this.selectedAnswer.IsSelected = false;
				
				this.selectedAnswer = value;
			
				if(this.selectedAnswer != null)
				{
					this.selectedAnswer.IsSelected = true;
					// A chosen answer replaces any free value; assigning null leaves
					// selectedAnswerValue as it was.
					this.selectedAnswerValue = null;
				}

				this.changingSelection = false;
			}
		}

		

		public Answer DefaultAnswer
		{
			get { return defaultAnswer; }
			set { defaultAnswer = value; }
		}

        public ArrayList Restrictions { get { return restrictions; } }

		public bool IsTopLevel
		{
			get
			{
				return parentAnswers.Count == 0;
			}
		}

		public bool HasAnswers
		{
			get
			{
				return answers.Count>0;
			}
		}

		public bool IsShown
		{
			get
			{ 
				return this.isShown; 
			}
			set 
			{ 
				this.isShown = value;
			}
		}


        #region Stuff to help out with lots of selections in one question

        private List<Answer> selectedAnswers = new List<Answer>();
        public List<Answer> SelectedAnswers
        {
            get { return selectedAnswers; }
        }

        public Answer AnswerIfNoSelectionMadeInMultipleChoiceSelection
        {
            get { return answerIfNoSelectionMadeInMultipleChoiceSelection; }
            set { answerIfNoSelectionMadeInMultipleChoiceSelection = value; }
        }

        public bool ShowQuestionTextAboveAnswers
        {
            get { return showQuestionTextAboveAnswers; }
            set { showQuestionTextAboveAnswers = value; }
        }

        #endregion Stuff to help out with lots of selections in one question
        #endregion Accessors

        #region Methods

        
        public Answer GetAnswerWithCode(string code)
		{
            // Matching ignores case, so "ABC" and "abc" find the same answer; throws if code is
            // null.
            string codeLower = code.ToLower();

			foreach(Answer a in this)
            {
                if (a.AnswerCode.ToLower() == codeLower)
					return a;
            }

			return null;
		}


		/// <summary>
		/// Check whether this question should be displayed on screen (used in validation mode)
		/// </summary>
		/// <returns>
		/// boolean
		/// </returns>
        public bool CheckQuestionVisibility()
        {
			bool isShown = false;

			// if the question is hidden, don't bother looking further
			if(this.questionHidden)
				return false;

			// if it has no parents, it's automatically visible
			if (this.IsTopLevel)
				return true;

			// visible when a parent answer is selected and its question is shown
			// or has that answer as its selected answer
			foreach(Answer ans in this.parentAnswers)
			{
				if(ans.ParentQuestion!=null)
				{
					if( ans.ParentQuestion.IsShown
						|| ans.ParentQuestion.SelectedAnswer == ans )
					{
						if(ans.IsSelected)
							return true;
					}
				}
			}
			return isShown;
        }

		/// <summary>
		/// Selects an answer, adding it to the selected answers of a multiple choice question
		/// or replacing the selection otherwise.
		/// </summary>
		public void SelectAnswer(Answer answer)
		{
			if(answer != null)
			{
				if(this.AnswerType == QAAnswerType.MultipleSelections)
				{
					// An answer selected twice is added twice; DeselectAnswer's Remove then takes
					// out only one copy.
					this.SelectedAnswers.Add(answer);

					// Choosing a real answer removes the fallback answer. Selecting the fallback
					// itself skips this, so it can sit with other answers.
					if(answer != this.AnswerIfNoSelectionMadeInMultipleChoiceSelection
						&& this.AnswerIfNoSelectionMadeInMultipleChoiceSelection != null)
						DeselectAnswer(this.AnswerIfNoSelectionMadeInMultipleChoiceSelection);

					// SelectedAnswer holds only the most recent choice; the full set is in
					// SelectedAnswers.
					this.SelectedAnswer = answer;
				}
				else
				{
					// Single choice questions keep exactly one entry in SelectedAnswers.
					this.SelectedAnswers.Clear();
					this.SelectedAnswers.Add(answer);
					this.SelectedAnswer = answer;
				}
			}
			else
			{
				// Reached only with null, so nothing is removed; a multiple choice question with
				// no selections still takes its fallback.
				DeselectAnswer(answer);
			}
		}

		/// <summary>
		/// Deselects an answer; a multiple choice question left without a selection
		/// falls back to its answer for no selection.
		/// </summary>
		public void DeselectAnswer(Answer answer)
		{
			if(answer != null)
				this.SelectedAnswers.Remove(answer);

			// When the last answer goes, the fallback is selected so a multiple choice question
			// never ends empty if it has one.
			if(this.AnswerType == QAAnswerType.MultipleSelections
				&& this.AnswerIfNoSelectionMadeInMultipleChoiceSelection != null
				&& this.SelectedAnswers.Count == 0)
				SelectAnswer(this.AnswerIfNoSelectionMadeInMultipleChoiceSelection);
			// Otherwise no answer is the most recent choice any more; a fallback just selected
			// stays SelectedAnswer.
			else
				this.SelectedAnswer = null;
		}

		public void ClearSelectedAnswers()
		{
			// Unlike DeselectAnswer, this never falls back to the answer for no selection.
			this.SelectedAnswers.Clear();
			this.SelectedAnswer = null;
		}

		#endregion Methods


        #region private class IEnumerable : used to iterate over this question's answers

		/// <summary>
		/// Returns an IEnumerator for this question (used to enumerate its answers when using a
		/// 'foreach' loop).  Delegates to the QuestionEnumerator class to do the work.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			// A new enumerator over the live list each time; adding answers during a foreach is
			// not detected.
			return new QuestionEnumerator(this.answers);
		}

        #endregion private class IEnumerable


        private void newAnswer_Selected(object sender, EventArgs e)
		{
			// Skipped while SelectedAnswer's setter runs; otherwise an answer selected directly
			// becomes the question's single selected answer and the previous one is deselected.
			if(!this.changingSelection)
			{
                this.changingSelection = true;
				
				if(this.selectedAnswer != null)
					this.selectedAnswer.IsSelected = false;

				this.selectedAnswer = (Answer) sender;

				this.changingSelection = false;
			}
		}

		private void newAnswer_Deselected(object sender, EventArgs e)
		{
            if (!this.changingSelection)
			{
                this.changingSelection = true;
                
				// Only clears selectedAnswer when the deselected answer is the current one; other
				// answers do not touch it.
				if(this.selectedAnswer == sender)
					this.selectedAnswer = null;	

				this.changingSelection = false;
			}
		}



        #region Fields

		private string comment;
		private QAAnswerType answerType;
		private QADataType dataType;
		private object defaultAnswerValue;
		private string questionCode;
		private string osPropertyName;
		private string osComponentName;
		private string osComparisonType;
		private int displayOrder;
        private int width;
        private int height;
		private int changeLevel;
		private string questionText;
		private string descriptiveText;
		private QAListSelection defaultListSelection;
		private sortOrder order;
		private bool simpleFilter;
		private bool useDisplayOrderForSort;
        private bool questionHidden;
        private int numberOfColumns;
        private bool isAutomaticallyChangeable;
        private bool hideIfOnlyOneOptionAvailable;
		private bool hideOnlyInValidationMode;
		private bool onlyPossibleAnswerSelected;
        private bool showQuestionTextAboveAnswers;

		private bool isShown;
		private bool changingSelection;

		private bool keepPreferredValue;
		private double preferenceWeighting;

		private bool validProduction;
		private bool validCustomer;
		private bool showOnlyWhenPrevQuestionAnswered;
		private string osKeyProperty;
		private bool invertBooleanAnswers;


		private ArrayList answers;
		private Answer selectedAnswer;
		private Answer defaultAnswer;

		private Answer answerIfNoSelectionMadeInMultipleChoiceSelection;

        private object selectedAnswerValue;
        private string selectedAnswerCode;

        private ArrayList restrictions;	// used for checking clearance

		private ArrayList parentAnswers;
	
        #endregion Fields
	}


	/// <summary>
	/// Provides a basic Enumerator to implement the IEnumerable interface for
	/// the Question class.  This allows us to use a 'foreach' loop to iterate
	/// through all available answers for a given question.
	/// </summary>
	public class QuestionEnumerator : IEnumerator
	{
		/// <summary>
		/// Initialises a new QuestionEnumerator to iterate over an ArrayList.  'pos'
		/// keeps track of the currently selected member of the ArrayList.
		/// 
		/// At its initial position (ie: before 'MoveNext' is first called), 'Current'
		/// throws an exception.
		/// </summary>
		/// <returns>void</returns>
		/// <param name="answers">ArrayList containing the List's members</param>
		public QuestionEnumerator(ArrayList answers)
		{
			this.answers = answers;
			this.pos = -1; 
		}

		/// <summary>
		/// Resets the position of the QuestionEnumerator (moving it to its initial
		/// position).
		/// </summary>
		/// <returns>void</returns>
		public void Reset()
		{
			this.pos=-1;
		}

		/// <summary>
		/// Returns the currently-selected Answer.
		/// </summary>
		public Answer Current
		{
			get 
			{ 
				return (Answer) this.answers[pos];
			}
		}

		/// <summary>
		/// Exposes the Current property as an IEnumerator object.
		/// </summary>
		object IEnumerator.Current
		{
			get { return this.Current; }
		}
		/// <summary>
		/// Move to the next answer (if there is one).  
		/// </summary>
		/// <returns>
		/// True if there is a next answer, False if there isn't (i.e. we
		/// are at the end of the collection of Answers).
		/// </returns>
		public bool MoveNext()
		{
			pos++;
			// Returns false once past the last answer; an empty list gives false on the first
			// call.
			if(pos>this.answers.Count-1)
				return false;
			else
				return true;
		}

		private ArrayList answers;
		private int pos;
	}


	/// <summary>
	/// Exception class to indicate that a question's selected answer has
	/// been requested through its SelectedAnswerValue (rather than its
	/// SelectedAnswer) property, when the question has answers specified.
	/// </summary>
	public class HasAnswersException : ApplicationException
	{
		public HasAnswersException(string questionCode)
		{
			this.questionCode = questionCode;
		}

		/// <summary>
		///  Returns an informative message to the caller.
		/// </summary>
		public override string Message
		{
			get 
			{ 
				return "This question (" + questionCode + ") has a list" +
					" of specified answers.  Its selected answer should be" +
					" referenced via the SelectedAnswer" +
					" property, not the SelectedAnswerValue" +
					" property";
			}
		}
		
		private string questionCode;
	}
	
}
