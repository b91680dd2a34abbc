using System;
using System.Collections;
using System.Drawing;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// A possible Answer to a CAFS Question.
	/// </summary>
	public class Answer
	{
		/// <summary>
		/// Every string starts as empty rather than null, and both lists are created here, so
		/// callers can read and add without null checks. DescriptiveText can still become null
		/// later through its setter.
		/// </summary>
		public Answer()
		{
			comment = "";
			answerCode = "";
			isDefault = false;
			displayOrder = 0;
			answerText = "";
			descriptiveText = "";
			requiresProductionInfo = false;
			isSelected = false;
			// This goes through the property setter rather than the field. The effect is the same,
			// since that setter only stores the value.
			IsAnswerIfNoMultipleChoiceSelectionMade = false;
			this.childQuestions = new System.Collections.ArrayList();
			this.restrictions = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Adds the child question at the end of the childQuestions ArrayList
		/// </summary>
		/// <param name="childQuestion">A child question that is related to this answer.</param>
		public void AddChildQuestion(Question childQuestion)
		{
			// Questions are appended in call order and duplicates are not rejected. The same
			// question added twice appears twice.
			childQuestions.Add(childQuestion);
		}


		/// <summary>
		/// Adds a restriction to the answer class.
		/// </summary>
		/// <param name="newRestriction">The new restriction</param>
		/// <returns>The restriction passed in to the method</returns>
		public Restriction AddRestriction(Restriction newRestriction)
		{
			// Null and duplicate restrictions are accepted as given. The same instance is returned
			// so the caller can chain further setup on it.
			restrictions.Add(newRestriction);
			return newRestriction;
		}


		/// <summary>
		/// Adds a restriction to the answer class.
		/// </summary>
		/// <returns>The newly created restriction</returns>
		public Restriction AddRestriction(string propertyName, object propertyValue, QADataType propertyDataType, string comparisonType)
		{
			Restriction newResctriction = new Restriction(propertyName, propertyValue, propertyDataType, comparisonType);
			// This delegates to the other overload, so both ways of adding a restriction append to
			// the same list.
			this.AddRestriction(newResctriction);

			return newResctriction;
		}


		/// <summary>
		/// A comment meant for developers that contains additional information about the implementation or other 
        /// aspects that are not directly told by the text of the answer
		/// </summary>
		public string Comment
		{
			set { comment = value; }
			get { return comment; }
		}


		/// <summary>
		/// The code that identifies this specific answer
		/// </summary>
		public string AnswerCode
		{
			set { answerCode = value; }
			get { return answerCode; }
		}


		/// <summary>
        /// If the answer is the default answer then it is auto-selected by the CAFS client. 
        /// 
        /// If the question has more than one possible answer and one of them is the default answer 
        /// then the system will auto-select the default answer and the user will not be able to make any 
        /// changes for that question. However, the user can change the answer again 
        /// once the screen is refreshed. One of the ways it can be refreshed 
        /// is by making a change to a higher level question so the custom answer screen is refreshed.
        /// 
        /// In the CAFS client only ONE answer is the default answer to any one question. 
        /// If one answer is chosen as the default then no other answer can be the default answer.
        /// 
        /// NOTE: If this is the only answer to this question then no need to make it the default answer. 
        /// The client will auto-select this answer regardless of what this property is set to.
		/// </summary>
		public bool IsDefault
		{
			set { isDefault = value; }
			get { return isDefault; }
		}


		/// <summary>
        /// Determines where in the order of the list of answers this particular answer should 
        /// be placed when displayed. 
		/// </summary>
		public int DisplayOrder
		{
			set { displayOrder = value; }
			get { return displayOrder; }
		}


		/// <summary>
		/// This is a plain reference with no back-link check. Setting it does not add this answer
		/// to the question's answers.
		/// </summary>
		public Question ParentQuestion
		{
			set { parentQuestion = value; }
			get { return parentQuestion; }
		}


		/// <summary>
        /// AnswerText
		/// </summary>
		public string AnswerText
		{
			set { answerText = value; }
			get { return answerText; }
		}


		/// <summary>
        /// A description of the choice the user is making.
        /// 
        /// NOTE: DescriptiveText can be NULL. The client will use AnswerText in that case.
		/// </summary>
		public string DescriptiveText
		{
			set { descriptiveText = value; }
			get { return descriptiveText; }
		}


		/// <summary>
        /// If true then input will be accepted back from the user for the production value to this answer.
		/// </summary>
		public bool RequiresProductionInfo
		{
			set { requiresProductionInfo = value; }
			get { return requiresProductionInfo; }
		}


		/// <summary>
        /// Specifies that the given answer is selected. This should not be set to this property yourself.
        /// This will be done by the CAFS client.
        /// 
        /// NOTE: If more than one child question is made, for the same answer, then the custom answers of 
        /// all child questions must be set according to the rules for each child question.
		/// </summary>
		public bool IsSelected
		{
			set 
            {
                // Setting the same value again is a no-op, so Selected and Deselected fire only on
                // a real change. Assigning true twice raises Selected once, which keeps handlers
                // from running duplicate work.
                if (isSelected != value)
                {
                    // The field is updated before any handler runs, so a handler that reads
                    // IsSelected already sees the new state.
                    isSelected = value;
                    if (value)
                    {
                        // The event is null when nobody has subscribed. Invoking it without this
                        // check would throw a NullReferenceException.
                        if (this.Selected != null)
                        {
                            this.Selected(this, new EventArgs());
                        }
                    }
                    else
                    {
                        if (this.Deselected != null)
                        {
                            this.Deselected(this, new EventArgs());                             
                        }         
                    }                 
                }   
            }
			get	{ return isSelected; }
		}


		/// <summary>
        /// Returns the array that contains all the restrictions of this item.
		/// </summary>
		public System.Collections.ArrayList Restrictions
		{
			// This returns the live list, not a copy. Callers that add or remove items change this
			// answer's restrictions directly.
			get{ return restrictions; }
		}


		/// <summary>
        /// If true then this answer will be selected if no other answer in the parent answer group is selected.
        /// NOTE: This property is intended only for multiple choice answers.
		/// </summary>
		public bool IsAnswerIfNoMultipleChoiceSelectionMade
		{
			set { isAnswerIfNoMultipleChoiceSelectionMade = value; }
			get { return isAnswerIfNoMultipleChoiceSelectionMade; }
		}

        /// <summary>
        /// Handlers receive this answer as the sender and an empty EventArgs. They are raised only
        /// from the IsSelected setter.
        /// </summary>
        public event System.EventHandler Selected;
        public event System.EventHandler Deselected;

        /// <summary>
        /// If specified then the descriptive image will be displayed when this answer is selected.
        /// </summary>
        public System.Drawing.Image DescriptionImage
        {
            get { return descriptionImage; }
            // The image is stored by reference. This class never disposes it, so disposal stays
            // with whoever supplied it.
            set { descriptionImage = value; }
        }


        private string comment;

		private string answerCode;

		private bool isDefault;

		private bool isAnswerIfNoMultipleChoiceSelectionMade; 

		private int displayOrder;

		private string answerText;

		private string descriptiveText;

		private bool requiresProductionInfo;

		private bool isSelected;

		/// <summary>
		/// These hold Question and Restriction items only as far as the Add methods are used.
		/// ArrayList itself accepts any object.
		/// </summary>
		private System.Collections.ArrayList childQuestions;

		private System.Collections.ArrayList restrictions;

		private Question parentQuestion;
        
        private System.Drawing.Image descriptionImage;
    }
}
