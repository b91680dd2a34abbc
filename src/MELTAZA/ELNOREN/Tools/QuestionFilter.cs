using System;
using System.Collections;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// QuestionFilter handles filtering the articles/assemblies according to the criteria selected by the user
	/// through an <see cref="Interrogator"/>.
	/// </summary>
	public class QuestionFilter : IDisposable
    {
		#region Events

		/// <summary>
		/// Raised when the filter criteria changes.
		/// </summary>
		public event EventHandler FilterChanged;

		#endregion Events
		
		/// <summary>
		/// Filler string used to delimit sub-items
		/// </summary>
		private const string CodeSeparator = ":0:";

		/// <summary>
		/// The <see cref="Interrogator"/> containing the filter questions.
		/// </summary>
		private Interrogator interrogator;

		/// <summary>
		/// The <see cref="QuestionCategory"/> being filtered.
		/// </summary>
		private QuestionCategory category;

		/// <summary>
		/// The <see cref="OptionSelectorHandler"/> used while this filter is active.
		/// </summary>
		private OptionSelectorHandler osHandler;

		/// <summary>
		/// <see cref="ArrayList"/> of currently selected/active <see cref="Question"/>s.
		/// </summary>
		private ArrayList activeQuestions;

		/// <summary>
		/// <see cref="ArrayList"/> of currently selected/active <see cref="Answer"/>s.
		/// </summary>
		private ArrayList activeQuestionAnswers;

		/// <summary>
		/// The <see cref="PropertyValueCollection"/> describing the base filtering criteria.
		/// </summary>
		private PropertyValueCollection baseCriteria;

		/// <summary>
		/// Filter box product
		/// </summary>
		private string osProductName;

		/// <summary>
		/// PatientMobility level;
		/// </summary>
		private int patientMobility;

		/// <summary>
		/// <see cref="ComponentStatus"/> to use to update question indications
		/// </summary>
		private ComponentStatus targetComponent;

		/// <summary>
		/// <see cref="ControlActionOccurred"/> event handler for the interrogator.
		/// </summary>
		private ControlActionOccurred interrogatorControlActionOccurredEventHandler;

		/// <summary>
		/// Indicates whether the filter box should refresh the filter values.
		/// </summary>
		private bool refreshRequired;


		
		/// <summary>
		/// Initialises an instance of QuestionFilter
		/// </summary>
		/// <param name="interrogator"><see cref="Interrogator"/> to use to filter.</param>
		/// <param name="category"><see cref="QuestionCategory"/> to filter.</param>
		/// <param name="osHandler"><see cref="OptionSelectorHandler"/> to use while filtering.</param>
		public QuestionFilter(Interrogator interrogator, QuestionCategory category, OptionSelectorHandler osHandler)
		{
			this.interrogator = interrogator;
			this.category = category;
			this.osHandler = osHandler;

			baseCriteria = new PropertyValueCollection();

			// Every new filter searches the lower limb prosthesis product and starts at mobility
			// level 1 until PatientMobility is set.
			osProductName = "Lower Limb Prosthesis";
			patientMobility = 1;

			// Starts dirty so the first Refresh builds the questions; without it Refresh would do
			// nothing until criteria or mobility changed.
			refreshRequired = true;

			//Add a handler for the interrogator's ActionOccurred event.
			interrogatorControlActionOccurredEventHandler = new ControlActionOccurred(interrogator_ActionOccurred);
			// The delegate is kept in a field so Dispose can unsubscribe the same instance;
			// otherwise the interrogator would keep this filter alive and still raise
			// FilterChanged on it.
			this.interrogator.ActionOccurred += interrogatorControlActionOccurredEventHandler;
		}

		/// <summary>
		/// Performs housekeeping in preparation for deallocation.
		/// </summary>
		public void Dispose()
		{
			if(interrogatorControlActionOccurredEventHandler != null)
			{
				//Remove the interrogator event handler
				interrogator.ActionOccurred -= interrogatorControlActionOccurredEventHandler;
			}
			// Clearing the field makes a second Dispose skip the unsubscribe.
			interrogatorControlActionOccurredEventHandler = null;

		}

		/// <summary>
		/// Prepares the questions in the category, determining which questions and answers will be applicable 
		/// at the current point in the selection process.
		/// </summary>
		private void PrepareQuestions()
		{
			//Create a new arrays to hold the active questions and their answers
			activeQuestions = new ArrayList();
			// The two lists run in parallel: the answers at index i belong to the question at
			// index i, and every reader of them depends on that pairing.
			activeQuestionAnswers = new ArrayList();

			ArrayList answers;
			//Prepare the question
			foreach(Question q in category)
			{
				if(q.SimpleFilter)
				{
					//Prepare the current question
					answers = PrepareQuestion(q, baseCriteria);
					// A question marked HideIfOnlyOneOptionAvailable is left out when it yields
					// zero or one answer, since such a question could not narrow the list.
					if(!q.HideIfOnlyOneOptionAvailable || answers.Count > 1)
					{
						activeQuestions.Add(q);
						activeQuestionAnswers.Add(answers);
					}
				}
			}

		}

        /// <summary>
        /// Determine the value of mobility to use and replaces %mob% in the given string
        /// </summary>
        /// <param name="targetStr">The string in which to replace the %mob% markers</param>
        private string ReplaceMobilityInString(string targetStr)
        {
            // Mobility is clamped into 1 to 4, so a level of 0 gives "1" and a level of 7 gives
            // "4".
            int mob;
            if (patientMobility < 1)
                mob = 1;
            else if (patientMobility > 4)
                mob = 4;
            else
                mob = patientMobility;

            // The invariant culture keeps the number free of local digit formatting, so the
            // property name matches the one in the catalogue.
            return targetStr.Replace("%mob%",mob.ToString(System.Globalization.CultureInfo.InvariantCulture) );
        }

		/// <summary>
		/// Prepares a question in the category, determining the answers which are still applicable given
		/// the current filter state.
		/// </summary>
		/// <param name="question"><see cref="Question"/> to prepare.</param>
		/// <param name="baseCriteria"><see cref="PropertyValueCollection"/> describing the base filtering criteria.</param>
		private ArrayList PrepareQuestion(Question question, PropertyValueCollection baseCriteria)
		{
			string answerCode;
			PropertyValuePair ivp;
			ArrayList answers = new ArrayList();
            string osPropertyName;
            if (question.OSKeyProperty.IndexOf("%mob%") > -1)
                osPropertyName = ReplaceMobilityInString(question.OSKeyProperty);
            else
                osPropertyName = question.OSKeyProperty;

			//Perform the appropriate query, depending on whether this category is an Article or Assembly
			ArrayList queryResults = GetArticlesForQuestion(question, baseCriteria);
			
			if (queryResults.Count > 0)
			{
				//Prepare the list of available answers, given those articles and the text decoding in
				//the Question's answer descriptions
				if(question.HasAnswers)
				{
					foreach(object obj in queryResults)
					{
						PropertyValueCollection pvc;
						if(obj is PropertyValueCollection)
							pvc = (PropertyValueCollection)obj;
						else
							pvc = ((OBAssembly)obj).AssemblyProperties;

						// The property name here is the one with %mob% already replaced, so it
						// must match the name requested as distinct in GetArticlesForQuestion.
						ivp = pvc[osPropertyName];
						foreach(ValueItem vi in ivp.values)
						{
							object value = vi.Value;
							// DBNull values are skipped, so a catalogue entry with no value for
							// this property adds no answer.
							if(value.GetType() != typeof(System.DBNull))
							{							
								//Determine the value string we will use to detect the answer choice, accounting
								//for boolean types
								if(question.DataType == QADataType.Bool)
									answerCode = GetBooleanQueryCode(value);
								else
									answerCode = value.ToString();

								// Values with no matching Answer definition are dropped, so only
								// answers set up for the question can appear.
								Answer ans = question.GetAnswerWithCode(answerCode);
								//Ensure the answer is in the list, in order of specified display priority
								if(ans != null && !answers.Contains(ans))
								{
									// Insertion sort by DisplayOrder: a new answer goes before the
									// first answer with a higher order, and after any with the
									// same order. For example, orders 1, 3 and a new 2 give 1, 2,
									// 3.
									bool inserted = false;
									int index = 0;
									foreach(Answer currentAns in answers)
									{
										if(currentAns.DisplayOrder > ans.DisplayOrder) 
										{
											answers.Insert(index, ans);
											inserted = true;
											break;
										}
										index++;
									}
									
									if(!inserted)
										answers.Add(ans);
								}
							}
						}
					}
				}
				else
				{
					foreach(object obj in queryResults)
					{
						// Article results are used directly; assembly results supply their
						// assembly properties.
						PropertyValueCollection pvc;
						if(obj is PropertyValueCollection)
							pvc = (PropertyValueCollection)obj;
						else
							pvc = ((OBAssembly)obj).AssemblyProperties;

						//Simply add the values of distinct properties in the returned query results
						ivp = pvc[osPropertyName];

						foreach(ValueItem vi in ivp.values)
						{
							object result = vi.Value;
							// Raw distinct values become the answers, kept in query order, with
							// duplicates dropped by Equals.
							if(result.GetType() != typeof(System.DBNull) && !answers.Contains(result))
								answers.Add(result);
						}
					}
				}
			}

			return answers;
		}


		/// <summary>
		/// Returns the value string to check when decoding boolean values.
		/// </summary>
		/// <param name="answerValue"><see cref="Object"/> containing the answer value returned from the database.</param>
		private string GetBooleanQueryCode(object answerValue)
		{
			// A value that is not a bool gives an empty code, which matches no answer unless an
			// answer uses an empty code.
			string retVal = "";
			if(answerValue != null && answerValue is bool)
			{
				// Booleans are coded "1" for true and "0" for false, so answer codes for Bool
				// questions must use those strings.
				retVal = (bool)answerValue?"1":"0";
			}
			return retVal;
		}



		/// <summary>
		/// Indicates any answers that match the current <see cref="ComponentStatus"/> assigned to this filter
		/// </summary>
		public void IndicateCurrentComponentProperties()
		{
			Question currentQuestion;
			ArrayList activeAnswers;
			// The question index also selects the matching answer list from the parallel list.
			for(int questionIndex=0; questionIndex<activeQuestions.Count; questionIndex++)
			{
				currentQuestion = (Question)activeQuestions[questionIndex];
				activeAnswers = (ArrayList)activeQuestionAnswers[questionIndex];
				IndicateCurrentComponentPropertiesForQuestion(currentQuestion, activeAnswers);
			}
			interrogator.LayoutControlIndications();
		}

		private void IndicateCurrentComponentPropertiesForQuestion(Question question, ArrayList activeAnswers)
		{
			// This uses OSPropertyName, not the OSKeyProperty used when answers were prepared, so
			// the two can name different properties.
			string osPropertyName = question.OSPropertyName;
			if (question.OSPropertyName.IndexOf("%mob%") > -1)
				osPropertyName = ReplaceMobilityInString(question.OSPropertyName);

			if(question.HasAnswers)
			{
				foreach(Answer ans in activeAnswers)
				{
					InterrogatorControl ic = interrogator.GetInterrogatorControl(question.QuestionCode + CodeSeparator + ans.AnswerCode);
					if(ic != null)
					{
						bool found = false;
						// When the component has no current properties, or lacks this property,
						// every checkbox for the question is unmarked.
						if(targetComponent.CurrentProperties != null && targetComponent.CurrentProperties.propertyExists( osPropertyName) )
						{
							// Only the first restriction of each answer decides the mark, so an
							// answer must have at least one restriction.
							Restriction currentRestriction = (Restriction)ans.Restrictions[0];
							if(targetComponent.CurrentProperties[osPropertyName].ContainsValue(currentRestriction.PropertyValue))
							{
								found = true;
							}
						}
						
						if(found)
						{
							ic.IndicateControl = true;
						}
						else
						{
							ic.IndicateControl = false;
						}
					}
				}
			}
		}

		
		/// <summary>
		/// Presents the prepared questions making up this filtering widget.
		/// </summary>
		private void ShowQuestions()
		{
			// Layout is suspended while many controls are added, so the form lays them out once at
			// the end.
			interrogator.SuspendLayout();
			Question currentQuestion;
			ArrayList activeAnswers;
			for(int questionIndex=0; questionIndex<activeQuestions.Count; questionIndex++)
			{
				currentQuestion = (Question)activeQuestions[questionIndex];
				activeAnswers = (ArrayList)activeQuestionAnswers[questionIndex];
				// Existing question controls are reused, so only their answers are added or
				// refreshed.
				if(!interrogator.ContainsInterrogatorControl(currentQuestion.QuestionCode))
				{
					InterrogatorControl question = ShowQuestion(currentQuestion, activeAnswers);
					ShowAnswers(question, currentQuestion, activeAnswers);
				}
				else
				{
					ShowAnswers(interrogator.GetInterrogatorControl(currentQuestion.QuestionCode), currentQuestion, activeAnswers);
				}
			}

			//Apply the new layout
			interrogator.LayoutControls();

			interrogator.ResumeLayout();
		}

		/// <summary>
		/// Presents a <see cref="Question"/> on the form.
		/// </summary>
		/// <param name="whichQuestion"><see cref="Question"/> to present.</param>
		/// <param name="activeAnswers">The <see cref="Answer"/>s possible for this Question.</param>
		private InterrogatorControl ShowQuestion(Question whichQuestion, ArrayList activeAnswers)
		{
			InterrogatorControl questionControl = null;
			// A question with no answers gets no label control and null is returned. ShowAnswers
			// would then fail on questionControl.ControlName if anything were added to it.
			if(activeAnswers.Count > 0)
			{
				// The question code names the label, and each answer checkbox is named from it as
				// question code, separator and answer code.
				questionControl = interrogator.AddInterrogatorControl(MELTAZA.ELNOREN.Forms.Controls.controlType.Label, whichQuestion.QuestionCode, whichQuestion.QuestionText, "", whichQuestion.NumberOfColumns);
				questionControl.UseDescriptionLabel = true;
				questionControl.AllowResizing(MELTAZA.ELNOREN.Forms.Controls.resizingMode.GrowToFitText, MELTAZA.ELNOREN.Forms.Controls.resizingMode.WidenOnly);

				//Set the whitespace between interrogator elements to look more like a list
				questionControl.WhitespaceVerticalGap = 1;
				questionControl.WhitespaceBorderTopBottom = 0;
			}
			return questionControl;
		}

		/// <summary>
		/// Presents a collection of <see cref="Answer"/>s.
		/// </summary>
		/// <param name="whichQuestion"><see cref="Question"/> to present.</param>
		/// <param name="activeAnswers">The <see cref="Answer"/>s possible for this Question.</param>
		/// <param name="questionControl">The <see cref="InterrogatorControl"/> used to present the parent <see cref="Question"/>.</param>
		private void ShowAnswers(InterrogatorControl questionControl, Question whichQuestion, ArrayList activeAnswers)
		{
			if(whichQuestion.HasAnswers)
			{
				foreach(object o in activeAnswers)
				{
					Answer answer = (Answer)o;
					ShowAnswer(questionControl, whichQuestion, answer);
				}
			}
			else
			{
				foreach(object answerValue in activeAnswers)
				{
					ShowAnswer(questionControl, whichQuestion, answerValue);
				}
			}
		}

		/// <summary>
		/// Presents an <see cref="Answer"/>.
		/// </summary>
		/// <param name="whichQuestion"><see cref="Question"/> to present.</param>
		/// <param name="whichAnswer">The <see cref="Answer"/> to present.</param>
		/// <param name="questionControl">The <see cref="InterrogatorControl"/> used to present the parent <see cref="Question"/>.</param>
		private void ShowAnswer(InterrogatorControl questionControl, Question question, Answer answer)
		{
			InterrogatorControl questionSelector;
			if(!interrogator.ContainsInterrogatorControl(question.QuestionCode + CodeSeparator + answer.AnswerCode))
			{
				questionSelector = interrogator.AddInterrogatorControl(MELTAZA.ELNOREN.Forms.Controls.controlType.Checkbox, question.QuestionCode + CodeSeparator + answer.AnswerCode, answer.AnswerText, questionControl.ControlName);
			}
			else
			{
				questionSelector = interrogator.GetInterrogatorControl(question.QuestionCode + CodeSeparator + answer.AnswerCode);
			}
			questionSelector.AllowResizing(MELTAZA.ELNOREN.Forms.Controls.resizingMode.GrowToFitText, MELTAZA.ELNOREN.Forms.Controls.resizingMode.WidenOnly);

			questionSelector.TooltipText = answer.DescriptiveText;
		}


		/// <summary>
		/// Present an answer for single value questions.
		/// </summary>
		/// <param name="questionControl">The <see cref="InterrogatorControl"/> used to represent the parent <see cref="Question"/></param>
		/// <param name="question">The <see cref="Question"/> to which the <see cref="Answer"/>s are associated.</param>
		/// <param name="answerValue"><see cref="Object"/> representing an <see cref="Answer"/> to present.</param>
		private void ShowAnswer(InterrogatorControl questionControl, Question question, object answerValue)
		{
			InterrogatorControl questionSelector;
			string answerCode = answerValue.ToString();
			string answerText = answerValue.ToString();
			if(!interrogator.ContainsInterrogatorControl(question.QuestionCode + CodeSeparator + answerCode))
			{
				questionSelector = interrogator.AddInterrogatorControl(MELTAZA.ELNOREN.Forms.Controls.controlType.Checkbox, question.QuestionCode + CodeSeparator + answerCode, answerText, questionControl.ControlName);
			}
			else
			{
				questionSelector = interrogator.GetInterrogatorControl(question.QuestionCode + CodeSeparator + answerCode);
			}
			questionSelector.AllowResizing(MELTAZA.ELNOREN.Forms.Controls.resizingMode.GrowToFitText, MELTAZA.ELNOREN.Forms.Controls.resizingMode.WidenOnly);
		}

		/// <summary>
		/// Performs a query against the system database using the engine of the option selector handler.
		/// </summary>
		/// <param name="question">The <see cref="Question"/> to which this query is associated.</param>
		/// <param name="baseCriteria">Base <see cref="PropertyValueCollection"/> for the query.</param>
		private ArrayList GetArticlesForQuestion(Question question, PropertyValueCollection baseCriteria)
		{
			PropertyValueCollection distinctProps = new PropertyValueCollection();	//We want distinct properties back
            // The distinct flag is only set in the branch without %mob%; the mobility branch adds
            // the property without it.
            if (question.OSKeyProperty.IndexOf("%mob%") > -1)
                distinctProps.Add(ReplaceMobilityInString(question.OSKeyProperty));
            else
                distinctProps.Add(question.OSKeyProperty).distinct = true;	//Performing a distinct query

			//Perform the appropriate query, depending on whether this category is an Article or Assembly
			if(category.IsAssembly)
			{
				IAssemblyQueryBuilder aq = osHandler.Engine.createAssemblyQuery(baseCriteria, distinctProps);
				OSAssemblyQueryResultSet results = osHandler.Engine.performAssemblyQuery(aq, question.OSComponentName, true);
				return results.QueriedAssemblies;
			}
			else
			{
				OSArticleQueryResultSet results = osHandler.Engine.performQuery(baseCriteria, distinctProps, osProductName, question.OSComponentName, true);
				return results.QueriedArticles;
			}
		}


		/// <summary>
		/// Retrieve the <see cref="Answer"/>s for the supplied <see cref="Question"/>.
		/// </summary>
		/// <param name="question"></param>
		private ArrayList GetActiveAnswersForQuestion(Question question)
		{
			//Iterate over our question list, looking for the question that was selected.
			int index =0;
			foreach(Question q in activeQuestions)
			{
				if(q == question)
				{
					//We found the question that was selected, so now we will get the 
					//corresponding answer list.
					return (ArrayList)activeQuestionAnswers[index];
				}
				index++;
			}

			return null;
		}


		/// <summary>
		/// Returns a list of the filter selections.
		/// </summary>
		public ArrayList GetAvailableFilterSelections()
		{			
			ArrayList retVal = new ArrayList();

			QuestionFilterSelections questionSelection;
			foreach(Question q in category)
			{
				questionSelection = new QuestionFilterSelections(q);
				ArrayList filterAnswers = new ArrayList();
				ArrayList activeAnswers = GetActiveAnswersForQuestion(q);
				if(activeAnswers != null)
				{
					if(q.HasAnswers)
					{
						foreach(Answer answer in activeAnswers)
						{
							if(interrogator.ContainsInterrogatorControl(q.QuestionCode + CodeSeparator + answer.AnswerCode))
							{
								questionSelection.AddSelectedAnswer(answer);
							}
						}
					}
					else
					{
						foreach(object answerValue in activeAnswers)
						{
							string answerCode = answerValue.ToString();
							string answerText = answerValue.ToString();
							if(interrogator.ContainsInterrogatorControl(q.QuestionCode + CodeSeparator + answerCode))
							{
								questionSelection.AddSelectedAnswer(answerCode);
							}
						}
					}
					retVal.Add(questionSelection);
				}
			}
			
			return retVal;
		}

		/// <summary>
		/// Restores the filter selections.
		/// </summary>
		public void SetFilterSelections(ArrayList filterSelections)
		{
			// Checkboxes are found by rebuilding their names, so a selection whose control is not
			// shown depends on SetControlValue for what happens.
			foreach(QuestionFilterSelections currentSelection in filterSelections)
			{
				foreach(object answerObj in currentSelection.SelectedAnswers)
				{
					string controlName;
					if(answerObj is Answer)
						controlName = currentSelection.Question.QuestionCode + CodeSeparator + ((Answer)answerObj).AnswerCode;
					else
						controlName = currentSelection.Question.QuestionCode + CodeSeparator + answerObj.ToString();

					interrogator.SetControlValue(controlName, true);
				}
			}
		}

		/// <summary>
		/// Returns a list of the filter selections.
		/// </summary>
		public ArrayList GetFilterSelections()
		{
			ArrayList retVal = new ArrayList();

			QuestionFilterSelections questionSelection;
			foreach(Question q in category)
			{
				questionSelection = new QuestionFilterSelections(q);
				ArrayList activeAnswers = GetActiveAnswersForQuestion(q);
				if(activeAnswers != null)
				{
					if(q.HasAnswers)
					{
						foreach(Answer answer in activeAnswers)
						{
							if(interrogator.ContainsInterrogatorControl(q.QuestionCode + CodeSeparator + answer.AnswerCode))
							{
								if((bool)interrogator.GetControlValue(q.QuestionCode + CodeSeparator + answer.AnswerCode))
								{
									questionSelection.AddSelectedAnswer(answer);
								}
							}
						}
					}
					else
					{
						foreach(object answerValue in activeAnswers)
						{
							string answerCode = answerValue.ToString();
							string answerText = answerValue.ToString();
							if(interrogator.ContainsInterrogatorControl(q.QuestionCode + CodeSeparator + answerCode))
							{
								if((bool)interrogator.GetControlValue(q.QuestionCode + CodeSeparator + answerCode))
								{
									questionSelection.AddSelectedAnswer(answerCode);
								}
							}
						}
						
					}
					retVal.Add(questionSelection);
				}
			}
			return retVal;
		}


		/// <summary>
		/// Initialises the <see cref="Interrogator"/> used for filtering
		/// </summary>
		private void InitInterrogator() 
		{
			//Clean off anything from the last time the interrogator was used.
			interrogator.ClearControls();

		}

		/// <summary>
		/// Indicates whether the filter needs to refresh the values it displays.
		/// </summary>
		public void Refresh()
		{
			if(refreshRequired)
			{
				PrepareQuestions();
				InitInterrogator();
				ShowQuestions();
				refreshRequired = false;
			}
		}

		/// <summary>
		/// Switch the background/forecolor depending on the value of the TargetComponent and whether it has been filled out
		/// </summary>
		public void SetHighlight() 
		{			
			// Highlights while a component is expected but nothing has been chosen yet: no "none"
			// choice, no assembly and no properties.
			bool highlight = false;
			if(	targetComponent != null 
				&& !TargetComponent.ItemNoneSelected 
				&& targetComponent.CurrentAssembly == null
				&& targetComponent.CurrentProperties == null)
			{
				highlight = true;
			}

			if(interrogator != null)
			{
				if(highlight)
				{
					interrogator.BackColor = OBColor.FilterBoxBackHighlighted;
					interrogator.ForeColor = OBColor.FilterBoxForeHighlighted;
				}
				else
				{
					interrogator.BackColor = OBColor.FilterBoxBack;
					interrogator.ForeColor = OBColor.FilterBoxFore;
				}
			}

		}



		/// <summary>
		/// Return the collection of criteria that fully describes all of the current filtering settings
		/// </summary>
		public PropertyValueCollection GetFilteringCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			int filterCount=0;
			foreach(Question currentQuestion in activeQuestions)
			{
				if(currentQuestion.CheckQuestionVisibility())
					AddFilteringCriteriaForQuestion(currentQuestion, criteria, (ArrayList)activeQuestionAnswers[filterCount]);
				filterCount++;
			}
			return criteria;
		}

		/// <summary>
		/// Return the collection of properties that need querying
		/// </summary>
		public PropertyValueCollection GetFilteringRequiredProperties()
		{
			PropertyValueCollection requiredProperties = new PropertyValueCollection();
			int filterCount=0;
			foreach(Question currentQuestion in activeQuestions)
			{
				if(currentQuestion.CheckQuestionVisibility())
					AddFilteringRequiredPropertiesForQuestion(currentQuestion, requiredProperties );
				filterCount++;
			}
			return requiredProperties;
		}


		/// <summary>
		/// The name is passed as both key and value of the required property.
		/// </summary>
		private void AddFilteringRequiredPropertiesForQuestion(Question currentQuestion, PropertyValueCollection requiredProperties)
		{
			string osKeyName = currentQuestion.OSPropertyName;
			if (currentQuestion.OSPropertyName.IndexOf("%mob%") > -1)
				osKeyName = ReplaceMobilityInString(currentQuestion.OSPropertyName);
			
			requiredProperties.Add(osKeyName, osKeyName);
		}



		/// <summary>
		/// Appends the filtering criteria for the specified question to the supplied <see cref="PropertyValueCollection"/>.
		/// </summary>
		/// <param name="question"><see cref="Question"/> whose filtering criteria shall be appended.</param>
		/// <param name="criteria"><see cref="PropertyValueCollection"/> to which criteri shall be appended.</param>
		private void AddFilteringCriteriaForQuestion(Question currentQuestion, PropertyValueCollection criteria, ArrayList activeAnswers)
		{
			if(currentQuestion.HasAnswers)
			{
				foreach(Answer ans in activeAnswers)
				{
					if(interrogator.ContainsInterrogatorControl(currentQuestion.QuestionCode + CodeSeparator + ans.AnswerCode))
					{
						if((bool)interrogator.GetControlValue(currentQuestion.QuestionCode + CodeSeparator + ans.AnswerCode))
						{
							AddCriteriaForSelectedAnswer(currentQuestion, ans, criteria);
						}
					}
				}
			}
			else
			{
				foreach(object answerValue in activeAnswers)
				{
					string answerCode = answerValue.ToString();
					string answerText = answerValue.ToString();
					if(interrogator.ContainsInterrogatorControl(currentQuestion.QuestionCode + CodeSeparator + answerCode))
					{
						if((bool)interrogator.GetControlValue(currentQuestion.QuestionCode + CodeSeparator + answerCode))
						{
							AddCriteriaForSelectedAnswer(currentQuestion, answerValue, criteria);
						}
					}
				}
				
			}

		}

		/// <summary>
		/// Appends the filtering criteria for the specified answer to the supplied <see cref="PropertyValueCollection"/>.
		/// </summary>
		/// <param name="question"><see cref="Question"/> at which to base the filtering criteria.</param>
		/// <param name="selectedAnswer"><see cref="Answer"/> at which to base the filtering criteria.</param>
		/// <param name="criteria"><see cref="PropertyValueCollection"/> to which criteria they be appended.</param>
		private void AddCriteriaForSelectedAnswer(Question question, Answer selectedAnswer, PropertyValueCollection criteria)
		{
			Restriction restriction;
			PropertyValuePair pvp;
			string osPropertyName;
			//Iterate over the filtering criteria for the selected answer
			foreach(object o in selectedAnswer.Restrictions)
			{
				//Use a new property value pair if none exists in the 
				//current criteria, otherwise add a value to the existing
				//pair.
				restriction = (Restriction)o;
				osPropertyName = restriction.PropertyName;
            
                if (restriction.PropertyName.IndexOf("%mob%") > -1)
                    osPropertyName = ReplaceMobilityInString(restriction.PropertyName);
				
				// Several ticked answers touching the same property are added to one pair, so they
				// add values instead of replacing each other. The comparison type of the first one
				// wins.
				if(criteria.propertyExists(osPropertyName))
				{
					pvp = criteria[osPropertyName];
					pvp.addValue(restriction.PropertyValue);
				}
				else
				{
					pvp = criteria.Add(osPropertyName, restriction.PropertyValue, GetComparisonTypeFromString(restriction.ComparisonType), osPropertyName);
				}
				// Each pair is grouped under the question code. When two questions share a
				// property, the last one to touch it sets the group.
				pvp.groupName = question.QuestionCode;

			}
		}

		/// <summary>
		/// Appends the selection criteria for a single selected object to the supplied <see cref="PropertyValueCollection"/>.
		/// </summary>
		/// <param name="question"><see cref="Question"/> that represents the selected object.</param>
		/// <param name="answerValue"><see cref="Object"/> that represents the selected object.</param>
		/// <param name="criteria"><see cref="PropertyValueCollection"/> to which criteria they be appended.</param>
		private void AddCriteriaForSelectedAnswer(Question question, object answerValue, PropertyValueCollection criteria)
		{
			Restriction restriction;
			PropertyValuePair pvp;
			string osPropertyName;
			//Iterate over the filtering criteria for the selected answer
			foreach(object o in question.Restrictions)
			{
				//Use a new property value pair if none exists in the 
				//current criteria, otherwise add a value to the existing
				//pair.
				restriction = (Restriction)o;
				osPropertyName = restriction.PropertyName;
            
                if (restriction.PropertyName.IndexOf("%mob%") > -1)
                    osPropertyName = ReplaceMobilityInString(restriction.PropertyName);
				
				if(criteria.propertyExists(osPropertyName))
				{
					pvp = criteria[osPropertyName];
					pvp.addValue(answerValue);
				}
				else
				{
					pvp = criteria.Add(osPropertyName, answerValue, GetComparisonTypeFromString(restriction.ComparisonType), osPropertyName);
				}
				pvp.groupName = question.QuestionCode;

			}
		}

		/// <summary>
		/// Convert a comparison string to an api version.
		/// </summary>
		/// <param name="comparisonStr">The (string) type of comparison that was entered.</param>
		private osComparisonType GetComparisonTypeFromString(string comparisonStr)
		{
			osComparisonType retVal = osComparisonType.Equal;
			// Matching ignores case, so "LIKE" also maps to like. Any text that is not listed,
			// including "=", becomes equals.
			switch(comparisonStr.ToLower(System.Globalization.CultureInfo.InvariantCulture))
			{
				case "<":
					retVal = osComparisonType.lessThan;
					break;
				case ">":
					retVal = osComparisonType.greaterThan;
					break;
				case "<=":
					retVal = osComparisonType.LessThanOrEqualsTo;
					break;
				case ">=":
					retVal = osComparisonType.GreaterThanOrEqual;
					break;
				case "like":
					retVal = osComparisonType.Like;
					break;
				case "<>":
				case "!=":
					retVal = osComparisonType.notEqualTo;
					break;
				default:
					retVal = osComparisonType.Equal;
					break;
			}
			return retVal;
		}

		#region Properties
		/// <summary>
		/// Gets or sets the <see cref="PropertyValueCollection"/> describing the base filtering criteria.
		/// </summary>
		public PropertyValueCollection BaseCriteria
		{
			//Get and set the baseCriteria.
			get 
			{
				return this.baseCriteria;
			}
			set 
			{
				//Check that this value differs from the instance's current value
				if(!baseCriteria.Equals(value))
				{
					refreshRequired = true;
					this.baseCriteria = value;
				}

			}
		}

		/// <summary>
		/// Gets the <see cref="QuestionCategory"/> being filtered by this <see cref="QuestionFilter"/>.
		/// </summary>
		public QuestionCategory Category
		{
			get 
			{
				return category;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ComponentStatus"/> to use to update question indications
		/// </summary>
		public ComponentStatus TargetComponent
		{
			get
			{
				return targetComponent;
			}
			set 
			{ 
				// Setting the target does not re-mark answers or the highlight;
				// IndicateCurrentComponentProperties and SetHighlight have to be called for that.
				targetComponent = value;
			}
		}

		/// <summary>
		/// Gets or sets the patient mobility used in the article search criteria.
		/// </summary>
		public int PatientMobility
		{
			set 
			{ 
				// Only a real change marks the filter dirty, so setting the same level does not
				// trigger a query on the next Refresh.
				if(patientMobility != value)
				{
					//Dirty our local results.
					refreshRequired = true;
					patientMobility = value;
				}
			}
			get
			{
				return patientMobility;
			}
		}

		#endregion Properties

		#region Event Handlers

		/// <summary>
		/// Raises the FilterChanged event to indicate that a teh filtering crtieria has changed.
		/// </summary>
		protected virtual void OnFilterChanged(EventArgs e)
		{
			//Raise the FilterChanged event if we have event subscribers.
			if(FilterChanged != null)
				FilterChanged(this, e);
		}

		/// <summary>
		/// Any control action on the interrogator counts as a filter change, with no check on which
		/// control it was.
		/// </summary>
		private void interrogator_ActionOccurred(object sender, ControlActionOccurredEventArgs e)
		{
			OnFilterChanged(EventArgs.Empty);
		}
		#endregion Event Handlers
	}
}
