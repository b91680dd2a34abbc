using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using OBDataAdapter;
using OBTranslation;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// This class is used to represent the results of a form eligibility check
	/// </summary>
	public class Answer
	{
		#region Class Variables
        /// <summary>
        /// Base Comment
        /// </summary>
		private string comment;

        /// <summary>
        /// Base Answer Code
        /// </summary>
		private string answerCode;

        /// <summary>
        /// Is this answer likely to be the default when adding a new product?
        /// </summary>
		private bool isDefault;
        /// <summary>
        /// Will this option be selected when no selections have been made to a MC question within a section?
        /// </summary>
        private bool isAnswerIfNoMultipleChoiceSelectionMade;

        /// <summary>
        /// Base Display order - this is the order that answers will appear in on the form
        /// </summary>
		private int displayOrder;

        /// <summary>
        /// Base Answer Text
        /// </summary>
		private string answerText;

        /// <summary>
        /// Base Descriptive Text
        /// </summary>
		private string descriptiveText;

        /// <summary>
        /// Is production information needed relating to this answer?
        /// </summary>
		private bool requiresProductionInfo;

        /// <summary>
        /// Is this answer selected by the user?
        /// </summary>
		private bool isSelected;

        /// <summary>
        /// Child questions which pop out if this answer is picked
        /// </summary>
        private ArrayList childQuestions;//of Question objects

        /// <summary>
        /// List of answer rstrictions
        /// </summary>
        private ArrayList restrictions;//of Restriction objects

        /// <summary>
        /// The question that this answer is a part of.
        /// </summary>
		private Question parentQuestion = null;

        /// <summary>
        /// The image to display when the description button is clicked
        /// </summary>
        private Image descriptionImage;
		#endregion

		#region Events
     
		/// <summary>
		/// Raised only when IsSelected actually changes value; setting the same value again raises
		/// nothing.
		/// </summary>
		public event EventHandler Selected;
		public event EventHandler Deselected;

		#endregion

		#region Methods
		/// <summary>
		/// Constructor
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
            // Goes through the property setter, which only stores the value, so this matches a
            // direct field assignment.
            IsAnswerIfNoMultipleChoiceSelectionMade = false;
            // Both lists start empty rather than null, so callers can add to them or iterate
            // straight away.
            childQuestions = new ArrayList();
            restrictions = new ArrayList();

		}//end function Answer
	  
        /// <summary>
        /// Adds a child question
        /// </summary>
        /// <param name="childQuestion"></param>
        public void AddChildQuestion(Question childQuestion)
        {
            // Duplicate and null entries are accepted; nothing checks what is already in the list.
            childQuestions.Add(childQuestion);
        }

        /// <summary>
        /// Returns the same object it was given so the caller can chain further setup on it.
        /// </summary>
        public Restriction AddRestriction(Restriction newRestriction)
        {
            restrictions.Add(newRestriction);
            return newRestriction;
        }
       
        /// <summary>
        /// Adds a new restriction to this answer
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        public Restriction AddRestriction(string propertyName, object propertyValue, QADataType propertyDataType, string comparisonType)
        {
            // Builds the restriction from its parts and adds it through the overload above, so
            // both paths end in the same list.
            Restriction newRestriction = new Restriction(propertyName, propertyValue, propertyDataType, comparisonType);
            AddRestriction(newRestriction);
            return newRestriction;
        }

        public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}//end property Comment
		
		public string AnswerCode
		{
			get
			{
				return answerCode;
			}
			set
			{
				answerCode = value;
			}
		}//end property AnswerCode
		
		public bool IsDefault
		{
			get
			{
				return isDefault;
			}
			set
			{
				isDefault = value;
			}
		}//end property IsDefault
		
		/// <summary>
		/// Nothing here sorts or checks for duplicate or negative values; ordering is left to
		/// whoever lays out the answers.
		/// </summary>
		public int DisplayOrder
		{
			get
			{
				return displayOrder;
			}
			set
			{
				displayOrder = value;
			}
		}//end property DisplayOrder

		/// <summary>
		/// Setting this does not add the answer to that question; keeping both sides in step is up
		/// to the caller.
		/// </summary>
		public Question ParentQuestion
		{
			get
			{
				return parentQuestion;
			}
			set
			{
				parentQuestion = value;
			}
		}//end property ParentQuestion
		
		public string AnswerText
		{
			get
			{
				return answerText;
			}
			set
			{
				answerText = value;
			}
		}//end property AnswerText
		
		public string DescriptiveText
		{
			get
			{
				return descriptiveText;
			}
			set
			{
				descriptiveText = value;
			}
		}//end property DescriptiveText
		
		public bool RequiresProductionInfo
		{
			get
			{
				return requiresProductionInfo;
			}
			set
			{
				requiresProductionInfo = value;
			}
		}//end property RequiresProductionInfo

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
                // The change test must be taken before the field is overwritten, or the two values
                // would always be equal.
                bool eventIsWorthy = (value != isSelected);
                // The field is updated before the handler runs, so handlers that read IsSelected
                // see the new state.
                isSelected = value;
				// If no handler is attached for the new state, the change still happens silently.
				if (eventIsWorthy && isSelected && Selected != null)
				{
					Selected(this, new EventArgs());
				}//end if isSelected
				else if (eventIsWorthy && !isSelected && Deselected != null)
				{
					Deselected(this, new EventArgs());

				}//end else if !isSelected
			}
		}//end property IsSelected

        /// <summary>
        /// Returns the restrictions on this answer
        /// </summary>
        public ArrayList Restrictions
        {
            // Returns the live list, not a copy, so changes made by callers change this answer's
            // restrictions.
            get
            {
                return restrictions;
            }
        }//end property Restrictions

        /// <summary>
        /// Holds only a flag; nothing in this class acts on it or selects the answer.
        /// </summary>
        public bool IsAnswerIfNoMultipleChoiceSelectionMade
        {
		    get
		    {
			    return isAnswerIfNoMultipleChoiceSelectionMade;
            }
            set
            {
                isAnswerIfNoMultipleChoiceSelectionMade = value;
            }
        }//end property IsAnswerIfNoMultipleChoiceSelectionMade

        /// <summary>
        /// Returns the descriptionImage attribute for this answer.
        /// </summary>
        public Image DescriptionImage
        {
            get
            {
                return descriptionImage;
            }
            // The image is stored by reference and is not disposed by this class.
            set
            {
                descriptionImage = value;
            }
        }//end property DescriptionImage
		#endregion
	}//end class Answer
}//end namespace CAFS
