using System.Collections;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// A category holding a set of questions.
	/// </summary>
	public class QuestionCategory : IEnumerable
	{		
		/// <summary>
		/// Order quantities default to 1 within 0 to 10; nothing here checks that minimum, default
		/// and maximum stay in that order.
		/// </summary>
		public QuestionCategory()
		{
			this.categoryCode = "";
            this.comment = "";
			this.osComponentName = "";
			this.description = "";
			this.orderDefaultQuantity = 1;
			this.orderMinQuantity = 0;
			this.orderMaxQuantity = 10;
			this.isOptional = false;
			this.initiallyRequiredByUser = false;
			this.removableForLowClearance = true;
			this.lockDuringValidation = false;
			this.isStructural = false;
			this.isAssembly = false;
			this.selectedArticleName = "";
			this.questions = new ArrayList();
		}

		/// <summary>
		/// Unlike Question.GetAnswerWithCode, the comparison is case sensitive and the first
		/// matching question is returned; null when none matches.
		/// </summary>
		public Question GetQuestionWithCode(string code)
		{
			foreach(Question q in this)
				if(q.QuestionCode == code)
					return q;

			return null;
		}
		
		/// <summary>
		/// Duplicate question codes are not rejected, so GetQuestionWithCode then finds only the
		/// first.
		/// </summary>
		public Question AddQuestion(Question newQuestion)
		{
			questions.Add(newQuestion);
			return newQuestion;
		}

		/// <summary>
		/// Creates a question with the defaults from the Question constructor and only its code
		/// set.
		/// </summary>
		public Question AddQuestion(string questionCode)
		{
			Question newQuestion = new Question();
			newQuestion.QuestionCode = questionCode;
			AddQuestion(newQuestion);
			return newQuestion;
		}

		public string CategoryCode
		{
			get{ return categoryCode; }
			set{ categoryCode = value;}
		}

        public string Comment { get { return comment; } set { comment = value; } }


		public string OSComponentName
		{
			get{ return osComponentName; }
			set{ osComponentName = value;}
		}
	
		public string Description
		{
			get{ return description; }
			set{ description = value;}
		}

		public int OrderDefaultQuantity
		{
			get{ return orderDefaultQuantity; }
			set{ orderDefaultQuantity = value;}
		}

		public int OrderMinQuantity
		{
			get{ return orderMinQuantity; }
			set{ orderMinQuantity = value;}
		}

		public int OrderMaxQuantity
		{
			get{ return orderMaxQuantity; }
			set{ orderMaxQuantity = value;}
		}

		public bool IsOptional
		{
			get{ return isOptional; }
			set{ isOptional = value;}
		}

		public bool InitiallyRequiredByUser
		{
			get{ return initiallyRequiredByUser; }
			set{ initiallyRequiredByUser = value;}
		}

		public bool RemovableForLowClearance
		{
			get{ return removableForLowClearance; }
			set{ removableForLowClearance = value;}
		}

		public bool LockDuringValidation
		{
			get{ return lockDuringValidation; }
			set{ lockDuringValidation = value;}
		}

		public bool IsStructural
		{
			get{ return isStructural; }
			set{ isStructural = value;}
		}

		public bool IsAssembly
		{
			get{ return isAssembly; }
			set{ isAssembly = value;}
		}

		public string SelectedArticleName
		{
			get{ return selectedArticleName; }
			set{ selectedArticleName = value;}
		}

		private string categoryCode;
        private string comment;
		private string osComponentName;
		private string description;
		private int orderDefaultQuantity;
		private int orderMinQuantity;
		private int orderMaxQuantity;
		private bool isOptional;
		private bool initiallyRequiredByUser;
		private bool removableForLowClearance;
		private bool lockDuringValidation;
		private bool isStructural;
		private bool isAssembly;
		private string selectedArticleName;

		// This will hold all of the questions in this category
		private ArrayList questions;


        /// <summary>
		/// Returns an IEnumerator for this category (used to enumerate its questions when using a
		/// 'foreach' loop).  Delegates to the CategoryEnumerator class to do the work.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			// Each foreach gets a new enumerator over the live question list; it does not detect
			// changes made while enumerating.
			return new CategoryEnumerator(this.questions);
		}
	}

    /// <summary>
	/// Provides a basic Enumerator to implement the IEnumerable interface for
	/// the QuestionCategory class.  This allows us to use a 'foreach' loop to iterate
	/// through this category's questions.
	/// </summary>
    public class CategoryEnumerator : IEnumerator
    {
        /// <summary>
        /// Initialises a new CategoryEnumerator to iterate over an ArrayList.  'pos'
        /// keeps track of the currently selected member of the ArrayList.
        /// 
        /// At its initial position (ie: before 'MoveNext' is first called), 'Current'
        /// throws an exception.
        /// </summary>
        /// <returns>void</returns>
        /// <param name="questions">ArrayList containing the List's members</param>
        public CategoryEnumerator(ArrayList questions)
        {
            this.questions = questions;
            this.pos = -1; 
        }

        /// <summary>
        /// Resets the position of the CategoryEnumerator (moving it to its initial
        /// position).
        /// </summary>
        /// <returns>void</returns>
        public void Reset()
        {
            this.pos=-1;
        }

        /// <summary>
        /// Returns the currently-selected Question.
        /// </summary>
        public Question Current
        {
            get 
            { 
                // Before the first MoveNext pos is -1, and after the end it is past the last item;
                // ArrayList then throws ArgumentOutOfRangeException.
                return (Question) this.questions[pos];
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
        /// Move to the next question (if there is one).  
        /// </summary>
        /// <returns>
        /// True if there is a next question, False if there isn't (i.e. we
        /// are at the end of the collection of Questions).
        /// </returns>
        public bool MoveNext()
        {
            pos++;
            // Returns false once past the last question; an empty category gives false on the
            // first call.
            if(pos>this.questions.Count-1)
                return false;
            else
                return true;
        }

        private ArrayList questions;
        private int pos;
	}

}
