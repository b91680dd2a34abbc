/*
 * Guides a user through one question category until the answers narrow an article catalogue query
 * down to exactly one article. PrepareQuestions walks the category's questions in order and builds
 * up cumulative criteria from the base criteria, the registered criteria modifiers and each
 * visible question's selected answers. Each visible question is offered only the values that the
 * articles matching the criteria so far still allow. UpdateResultingArticle then runs the full
 * criteria and keeps the article when exactly one row comes back, raising ResultingArticleChanged
 * and GiveUserFeedback. ShowQuestions draws the prepared questions in the interrogator, and each
 * user action comes back through interrogator_ActionOccurred, which re-prepares from the changed
 * question onward and redraws. PrepareQuestions must run before ShowQuestions, because
 * ShowQuestions reads the activeQuestions and activeQuestionAnswers lists that PrepareQuestions
 * fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace MELTAZA.ELNOREN.Tools
{
  /// <summary>
  /// Holds the question state for one QuestionCategory and mirrors it into an Interrogator. Callers
  /// normally set BaseCriteria and RequiredProperties, register modifiers and criteria notes, and
  /// then call Refresh or RefreshForUserSelection, which prepare the questions, clear the
  /// interrogator and draw it again.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Questioner
    {
        //Events
        public event SelectedArticleChanged ResultingArticleChanged;
        /// <summary>
        /// Re-raised from the SelectionHandleDialog's own Cancelled event, after any first-time
        /// activation has been undone.
        /// </summary>
        public event EventHandler Cancelled;
        /// <summary>
        /// Raised after every non-preview UpdateResultingArticle, once FurtherSelectionRequired and
        /// NotesForUser hold their new values for listeners to read.
        /// </summary>
        public event EventHandler GiveUserFeedback;

        //Constants
        private const String CodeSeparator = ":0:";
        
        //Member Variables

        private Interrogator interrogator;
        private SelectionHandleDialog selectionHandleDialog;
        private QuestionCategory category;
        private OptionSelectorHandler osHandler;
        private PropertyValueCollection baseCriteria;
        private PropertyValueCollection requiredProperties;
        /// <summary>
        /// The committed article row. It is null when the current criteria do not match exactly one
        /// article or when the category is not required by the user.
        /// </summary>
        private PropertyValueCollection resultingArticle;
        private string osProductName;
        /// <summary>
        /// False until RefreshForUserSelection runs. While false, UpdateResultingArticle looks the
        /// article up by the category's SelectedArticleName instead of building criteria from the
        /// answers.
        /// </summary>
        private bool questionerActivated = false;
        /// <summary>
        /// True only during the first RefreshForUserSelection. A cancel in the selection dialog
        /// while it is set returns the questioner to its unactivated state.
        /// </summary>
        private bool firstTimeActivated = false;
        private bool userMadeChoice = false;
        /// <summary>
        /// Together with firstTimeActivated, makes Refresh copy the resulting article's property
        /// values back into the question selections before preparing the questions.
        /// </summary>
        private bool importedValue = false;
        private bool requiredByUser = false;
        /// <summary>
        /// Holds the requiredByUser value as of the last committed update, so
        /// UpdateResultingArticle can tell that the Required checkbox was toggled and raise the
        /// event even when the article name did not change.
        /// </summary>
        private bool prevRequiredByUser = false;
        private bool isOptional = false;
        private bool allowDefaultSelection = false;
        private string language;
        private string countryID;
        private bool available = true;
        /// <summary>
        /// Set by a non-preview UpdateResultingArticle when a required category ends up with no
        /// unique article.
        /// </summary>
        private bool furtherSelectionRequired;
        private string notesForUser;
        private string textCannotFindArticleMatchingCriteria = "Cannot find any articles matching the following criteria: ";
        /// <summary>
        /// Maps a criteria key to a note template in which "%value%" is replaced by that
        /// criterion's first value when a query returns no articles.
        /// </summary>
        private Hashtable userNoteDescriptions;
        private string textRequiredByUser = "Required";
        /// <summary>
        /// Maps a question code to a DynamicCriteriaModifier that edits the cumulative criteria
        /// when that question is reached. The empty-string key holds a category-wide modifier that
        /// runs before any question.
        /// </summary>
        private Hashtable dynamicCriteriaModifiers;
        /// <summary>
        /// Parallel to activeQuestionAnswers: index i of both lists refers to the i-th question of
        /// the category. An answers entry holds Answer objects for questions with predefined
        /// answers, KeyDisplayPair objects for free-value questions, and null for questions that
        /// are not visible.
        /// </summary>
        private ArrayList activeQuestions;
        private ArrayList activeQuestionAnswers;
        /// <summary>
        /// Set when the user changes a selection, so the ResultingArticle getter recomputes the
        /// article before returning it. Cleared by every non-preview update of a required category
        /// and by the not-required branch.
        /// </summary>
        private bool selectionsChanged = false;
        /// <summary>
        /// True while this class itself ticks or selects controls. interrogator_ActionOccurred
        /// ignores the actions those programmatic changes raise, so redrawing does not trigger
        /// another round of preparation.
        /// </summary>
        private bool selectionChanging = false;

        /// <summary>
        /// Pairs the value stored as a selection (KeyValue) with the value shown to the user
        /// (DisplayValue). It is also stored as a control's RelatedValue so that the key can be
        /// read back when the control changes.
        /// </summary>
        private class KeyDisplayPair
        {
            private object displayValue;
            private object keyValue;

            public KeyDisplayPair(Object displayValue, Object keyValue)
            {
                this.displayValue = displayValue;
                this.keyValue = keyValue;
            }

            /// <summary>
            /// Uses the same object for display and key, as for raw property values that have no
            /// separate display column.
            /// </summary>
            public KeyDisplayPair(Object displayValue) : this (displayValue, displayValue)
            {
            }

            public object DisplayValue
            {
                get
                {
                    return displayValue;
                }
                set
                {
                    displayValue = value;
                }
            }

            public object KeyValue
            {
                get
                {
                    return keyValue;
                }
                set
                {
                    keyValue = value;
                }
            }
        }


        /// <summary>
        /// Constructor, which sets up some defaults and properties and
        /// subscribes to an action on the interrogator, which represents the
        /// entire questioner because it contains all the questions.
        /// </summary>
        public Questioner(Interrogator interrogator, QuestionCategory category, OptionSelectorHandler osHandler)
        {
            this.interrogator = interrogator;
            this.category = category;
            this.osHandler = osHandler;
            osProductName = "Lower Limb Prosthesis";
            // prevRequiredByUser starts equal to requiredByUser, so the first update does not
            // treat the initial state as a toggle.
            requiredByUser = category.InitiallyRequiredByUser;
            prevRequiredByUser = requiredByUser;
            // Every control change in the interrogator is routed to interrogator_ActionOccurred,
            // which updates the selections and re-prepares and redraws the questions.
            this.interrogator.ActionOccurred += new MELTAZA.ELNOREN.Forms.Controls.ControlActionOccurred(interrogator_ActionOccurred);
            selectionsChanged = false;
            dynamicCriteriaModifiers = new Hashtable();
            userNoteDescriptions = new Hashtable();
            importedValue = false;

            available = true;

            isOptional = false;

            countryID = "";
            language = "English";
        }

        /// <summary>
        /// Prepares all the information this questioner needs to ask the
        /// proper questions.  Should be called once the questions are loaded
        /// in the category or have its properties changed.
        /// </summary>
        public void PrepareQuestions()
        {
            PrepareQuestions(null);
        }


        /// <summary>
        /// With a null changedQuestion, every visible question is re-queried for its possible
        /// answers. Otherwise the questions up to and including changedQuestion keep their previous
        /// answer lists, and only their modifiers and restrictions are replayed to rebuild the
        /// cumulative criteria. The questions after it are re-queried. For questions A, B and C
        /// with B changed, A and B keep their lists and C is queried with criteria built from A's
        /// and B's selections. The previous lists must come from an earlier run over the same
        /// category, because they are read by position.
        /// </summary>
        private void PrepareQuestions(Question changedQuestion)
        {
            bool foundQuestion = false;
            int curIndex = 0;
            ArrayList prevQuestions = activeQuestions;
            ArrayList prevQuestionAnswers = activeQuestionAnswers;
            PropertyValueCollection baseCriteriaWithQuestionCriteria;

            if (changedQuestion == null)
            {
                foundQuestion = true;
            }

            activeQuestions = new ArrayList();
            activeQuestionAnswers = new ArrayList();

            if (baseCriteria == null)
            {
                baseCriteriaWithQuestionCriteria = new PropertyValueCollection();
            }
            else
            {
                // Works on a clone so that modifiers and answer restrictions do not accumulate in
                // BaseCriteria across runs.
                baseCriteriaWithQuestionCriteria = (PropertyValueCollection)baseCriteria.Clone();
            }

            if (dynamicCriteriaModifiers.ContainsKey(""))
            {
                DynamicCriteriaModifier criteriaModifier = (DynamicCriteriaModifier)dynamicCriteriaModifiers[""];

                // The category-wide modifier runs first, so every question's query already sees
                // its changes.
                criteriaModifier(baseCriteriaWithQuestionCriteria, category, null);
            }

            foreach (Question question in category)
            {
                if (CheckQuestionVisibility(question))
                {
                    if (foundQuestion)
                    {
                        activeQuestions.Add(question);
                        // PrepareQuestion applies this question's modifier itself before querying.
                        // The else branch applies it explicitly, so both paths leave the same
                        // cumulative criteria behind.
                        ArrayList rstestMaster = PrepareQuestion(question, baseCriteriaWithQuestionCriteria);
                        activeQuestionAnswers.Add(rstestMaster);
                    }
                    else
                    {
                        if (dynamicCriteriaModifiers.ContainsKey(question.QuestionCode))
                        {
                            DynamicCriteriaModifier criteriaModifier = (DynamicCriteriaModifier)dynamicCriteriaModifiers[question.QuestionCode];

                            criteriaModifier(baseCriteriaWithQuestionCriteria, category, question);
                        }
                        // Reuses the earlier list at the same position. This relies on the
                        // category's question order being unchanged since the previous run.
                        activeQuestions.Add(prevQuestions[curIndex]);
                        activeQuestionAnswers.Add(prevQuestionAnswers[curIndex]);
                    }

                    // The question's own selections are added only after its answer list has been
                    // queried. Its list is therefore not narrowed by its own choice, while every
                    // later question is.
                    RestrictQuestion(question, baseCriteriaWithQuestionCriteria);
                }
                else
                {
                    // Hidden questions still take a slot, with null answers, so that positions in
                    // the two lists stay aligned with the category.
                    question.IsShown = false;
                    activeQuestions.Add(question);
                    activeQuestionAnswers.Add(null);
                }

                // Compares references, so only that exact Question instance switches later
                // questions back to full preparation.
                if (!foundQuestion && (Object)changedQuestion == (Object)question)
                {
                    foundQuestion = true;
                }
                curIndex++;
            }

            // Commits the article found from the new selections, which can raise
            // ResultingArticleChanged and GiveUserFeedback.
            UpdateResultingArticle();
        }

        /// <summary>
        /// For questions with predefined answers, adds the restrictions of each non-null selected
        /// answer. For free-value questions, adds the question's own restrictions using the
        /// selected value, skipping null, DBNull and the empty string.
        /// </summary>
        private void RestrictQuestion(Question question, PropertyValueCollection criteria)
        {
            if (question.HasAnswers)
            {
                foreach (Answer selectedAnswer in question.SelectedAnswers)
                {
                    if (selectedAnswer != null)
                    {
                        AddCriteriaForSelectedAnswer(selectedAnswer, criteria);
                    }
                }
            }
            else if ((question.SelectedAnswerValue != null) && (question.SelectedAnswerValue != System.DBNull.Value))
            {
                if (!((question.SelectedAnswerValue is String) && (((String)(question.SelectedAnswerValue)) == String.Empty)))
                {
                    AddCriteriaForSelectedAnswer(question, question.SelectedAnswerValue, criteria);
                }
            }
        }

        /// <summary>
        /// Hashtable.Add throws when the code is already registered, so each question code, and the
        /// empty code for the category-wide modifier, can hold only one modifier.
        /// </summary>
        public void AddQuestionCriteriaModifier(string questionCode, DynamicCriteriaModifier modifierMethod)
        {
            dynamicCriteriaModifiers.Add(questionCode, modifierMethod);
        }

        /// <summary>
        /// If no article is currently selected, but a single article is
        /// available with the specified criteria, this method assigns that
        /// article as the selected article, marks it as the user's choice
        /// and raises the ResultingArticleChanged event.
        /// </summary>
        public void SetDefaultArticle()
        {
            // Does nothing when an article is already set. The query uses only BaseCriteria,
            // without the answers or modifiers, and an article is taken only when exactly one row
            // matches.
            if (resultingArticle == null)
            {
                OSArticleQueryResultSet results = osHandler.Engine.performQuery(baseCriteria, requiredProperties, osProductName, category.OSComponentName, false);

                if (results.ResultCount == 1)
                {
                    resultingArticle = results[0];
                    osHandler.SetArticleDisplayNames(results.ResultingElements);
                    string newName = resultingArticle["name"].value.ToString();
                    category.SelectedArticleName = newName;
                    // Marks the automatic pick as the user's choice, so it is treated like an
                    // explicit selection.
                    UserMadeChoice = true;
                    OnResultingArticleChanged(new ResultingArticleChangedEventArgs("", newName, null, resultingArticle, requiredByUser));
                }
            }
        }


        public PropertyValueCollection UpdateResultingArticle()
        {
            return UpdateResultingArticle(false);
        }


        /// <summary>
        /// Updates the resulting article by asking a new query to find a single
        /// article that would be a suitable match with the user's knowledge to
        /// that point in the question and answers using the supplied criteria.
        /// If more than one article is returned, this method assumes that insufficient 
        /// criteria were supplied (there are probably more questions to ask the user).
        /// If a single article is returned, this method assigns that match
        /// as the resultingArticle.
        /// </summary>
        /// <param name="previewChangeOnly">Indicates whether we are actually updating the resulting article, or just checking to see if we would match an article if we did</param>
        public PropertyValueCollection UpdateResultingArticle(bool previewChangeOnly)
        {
            // The local resultingArticle shadows the field. The field changes only when
            // previewChangeOnly is false, so a preview returns the match without touching state,
            // apart from the two resets below.
            PropertyValueCollection criteria = null;
            string oldName = null;
            PropertyValueCollection oldResultingArticle;
            PropertyValueCollection resultingArticle;
            string newName = null;
            OSArticleQueryResultSet results = null;

            // These two are reset even in preview mode, and only a non-preview failure sets them
            // again.
            furtherSelectionRequired = false;
            notesForUser = "";

            oldResultingArticle = this.resultingArticle;
            if (oldResultingArticle != null)
            {
                oldName = oldResultingArticle["name"].value.ToString();
            }

            if (requiredByUser)
            {
                //This is an initial knee, and questions have been asked,
                //criteria needs to be restrictive with answers chosen, and any question-specific criteria need to be added.
                if (questionerActivated)
                {
                    if (baseCriteria == null)
                    {
                        criteria = new PropertyValueCollection();
                    }
                    else
                    {
                        criteria = (PropertyValueCollection)baseCriteria.Clone();
                    }

                    if (dynamicCriteriaModifiers.ContainsKey(""))
                    {
                        DynamicCriteriaModifier criteriaModifier = (DynamicCriteriaModifier)dynamicCriteriaModifiers[""];

                        criteriaModifier(criteria, category, null);
                    }
                    foreach (Question question in category)
                    {
                        if (CheckQuestionVisibility(question))
                        {
                            if (dynamicCriteriaModifiers.ContainsKey(question.QuestionCode))
                            {
                                DynamicCriteriaModifier criteriaModifier = (DynamicCriteriaModifier)dynamicCriteriaModifiers[question.QuestionCode];

                                criteriaModifier(criteria, category, question);
                            }

                            RestrictQuestion(question, criteria);
                        }
                    }

                    results = osHandler.Engine.performQuery(criteria, requiredProperties, osProductName, category.OSComponentName, false);
                }
                //This knee is either not initial (which could mean that an article has already been selected)
                //or no questions have been asked yet.
                else if (category.SelectedArticleName != null && category.SelectedArticleName.Length > 0)
                {
                    results = osHandler.Engine.performQuery(osProductName, category.OSComponentName, category.SelectedArticleName, requiredProperties);
                }

                // Only a single row counts as a match. Two or more rows mean the answers do not
                // yet single out one article.
                if (results != null && results.ResultCount == 1)
                {
                    osHandler.SetArticleDisplayNames(results.ResultingElements);
                    resultingArticle = results[0];
                }
                else
                {
                    resultingArticle = null;
                    // Logs the row count, or 0 when no query was run.
                    Console.WriteLine("Cannot select an article for category " + category.CategoryCode + ": " + (results != null ? results.ResultCount.ToString() : "0") + " results returned");
                    if (!previewChangeOnly)
                    {
                        furtherSelectionRequired = true;

                        // A note is built only when nothing matched. Several matches only set
                        // FurtherSelectionRequired. When no query ran, criteria is null and the
                        // note stays empty.
                        if (results == null || results.ResultCount == 0)
                        {
                            UpdateNoteForUser(criteria);
                        }
                    }
                }

                if (!previewChangeOnly)
                {
                    this.resultingArticle = resultingArticle;
                    selectionsChanged = false;
                    if (resultingArticle != null)
                    {
                        newName = resultingArticle["name"].value.ToString();
                        // Keeps the category's stored name in step with the committed article. An
                        // empty name means that nothing is selected.
                        category.SelectedArticleName = newName;
                    }
                    else
                    {
                        category.SelectedArticleName = "";
                    }

                    //In the case that there are no required articles, and we're changing the requiredByUser status, we shouldn't send the event.
                    if (oldResultingArticle != null || resultingArticle != null || prevRequiredByUser != requiredByUser)
                    {
                        //If the names of the two articles are different, or if the requiredByUser status has changed and there is one required article.
                        if (oldResultingArticle == null || resultingArticle == null || !oldName.Equals(newName) || requiredByUser != prevRequiredByUser)
                        {
                            OnResultingArticleChanged(new ResultingArticleChangedEventArgs(oldName, newName, oldResultingArticle, resultingArticle, requiredByUser));
                        }
                    }
                    prevRequiredByUser = requiredByUser;
                }
            }
            else
            {
                // When the category is not required, the article is always cleared, and a
                // committed update raises the change event even if nothing was selected before.
                resultingArticle = null;
                if (!previewChangeOnly)
                {
                    this.resultingArticle = resultingArticle;
                    selectionsChanged = false;
                    OnResultingArticleChanged(new ResultingArticleChangedEventArgs(oldName, "", oldResultingArticle, null, requiredByUser));
                    prevRequiredByUser = requiredByUser;
                }
            }

            if (!previewChangeOnly)
            {
                this.resultingArticle = resultingArticle;

                // Raised after the committed state is final, so listeners read the new
                // FurtherSelectionRequired and NotesForUser.
                OnGiveUserFeedback();
            }

            return resultingArticle;
        }

        private void OnGiveUserFeedback()
        {
            if (GiveUserFeedback != null)
            {
                GiveUserFeedback(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds the user note from the criteria used in the failed query. Example: the template
        /// "Height %value%" under the key "Height", with Height = 40 in the criteria, adds the line
        /// " - Height 40". Templates whose key is absent from the criteria are left out. If no
        /// template applies, or criteria is null, the note is empty. The lines follow the
        /// Hashtable's enumeration order.
        /// </summary>
        private void UpdateNoteForUser(PropertyValueCollection criteria)
        {
            if (criteria != null)
            {
                string tmpStr = textCannotFindArticleMatchingCriteria + Environment.NewLine + Environment.NewLine;
                string tmpStr2 = "";
                foreach (DictionaryEntry pair in userNoteDescriptions)
                {
                    string criteriaKey = (string) pair.Key;
                    string criteriaNote = (string) pair.Value;
                    if (criteria.propertyExists(criteriaKey))
                    {
                        tmpStr2 += " - " + criteriaNote.Replace("%value%", (criteria[criteriaKey].getFirstValueOrDefault("")).ToString()) + Environment.NewLine;
                    }
                }

                if (tmpStr2.Length > 0)
                {
                    notesForUser = tmpStr + tmpStr2;
                }
                else
                {
                    notesForUser = "";
                }
            }
            else
            {
                notesForUser = "";
            }
        }

        /// <summary>
        /// Does the reverse of the questions: it loads the named article with every question's key
        /// property and sets each question's selection from that article's values. Nothing changes
        /// when the name is null or empty, or when the lookup does not return exactly one row.
        /// </summary>
        private void MatchAnswersToSelectedArticle(string targetArticleName)
        {
            PropertyValueCollection requiredProps = new PropertyValueCollection();

            if ((targetArticleName != null) && (targetArticleName != ""))
            {
                foreach (Question question in Category)
                {
                    String keyProperty = question.OSKeyProperty;
                    // Several questions may share a key property, so each property is requested
                    // only once.
                    if (keyProperty != "" &&
                        !requiredProps.propertyExists(keyProperty))
                    {
                        requiredProps.Add(keyProperty);
                    }
                }

                OSArticleQueryResultSet twist = osHandler.Engine.performQuery(OSProductName, Category.OSComponentName, targetArticleName, requiredProps);
                if (twist.ResultCount == 1)
                {
                    osHandler.SetArticleDisplayNames(twist.ResultingElements);
                    PropertyValueCollection newResultingArticle = twist[0];
                    foreach (Question question in Category)
                    {
                        if (question.OSKeyProperty != "")
                        {
                            if (question.HasAnswers)
                            {                               
                                String answerCode = "";
                                if (question.DataType == QADataType.Bool)
                                {
                                    // Boolean properties map to the answer codes "1" and "0"
                                    // through GetBooleanQueryCode. A missing value is read as
                                    // false, so it selects the "0" answer.
                                    bool valStr = (bool)newResultingArticle[question.OSKeyProperty].getFirstValueOrDefault(false);
                                    answerCode = GetBooleanQueryCode(valStr);                                    
                                }
                                else
                                {
                                    answerCode = newResultingArticle[question.OSKeyProperty].getFirstValueOrDefault("").ToString();
                                }

                                Answer newAnswer = question.GetAnswerWithCode(answerCode);
                                // The answer is looked up by the article's value, and the result
                                // is passed on even when no answer has that code.
                                question.SelectAnswer(newAnswer);
                            }
                            else
                            {
                                question.SelectedAnswerCode = newResultingArticle[question.OSKeyProperty].getFirstValueOrDefault("").ToString();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns "1" for true and "0" for false, and the empty string for null or any value that
        /// is not a bool.
        /// </summary>
        private String GetBooleanQueryCode(Object answerValue)
        {
            String retVal = "";
            if ((answerValue != null) && (answerValue is bool))
            {
                retVal = ((bool)answerValue) ? "1" : "0";
            }
            return retVal;
        }

        /// <summary>
        /// Returns the answers still possible for one question given the cumulative criteria, and
        /// updates its selection to match. For predefined answers, each distinct non-DBNull key
        /// value in the query rows is mapped to an Answer by code and sorted by DisplayOrder. For
        /// example, rows with "B", "A" and "B" and answers A (order 2) and B (order 1) give [B, A].
        /// SortedList.Add throws on a repeated key, so the answers found must have distinct
        /// DisplayOrder values.
        /// </summary>
        private ArrayList PrepareQuestion(Question question, PropertyValueCollection cumulativeCriteria)
        {
            SortedList sortedAnswers = new SortedList();
            ArrayList answers = new ArrayList();
            
            if (dynamicCriteriaModifiers.ContainsKey(question.QuestionCode))
            {
                DynamicCriteriaModifier criterionModifierMethod = (DynamicCriteriaModifier)dynamicCriteriaModifiers[question.QuestionCode];

                criterionModifierMethod(cumulativeCriteria, category, question);
            }
            ArrayList queryResults = null;            
            // A question without a component name is not queried. Its list stays empty and the
            // question ends up hidden.
            if ((question.OSComponentName != null) && (question.OSComponentName.Length > 0))
            {
                queryResults = GetArticlesForQuestion(question, cumulativeCriteria);
            }

            // An earlier automatic single-answer pick is cleared so that it is worked out again
            // against the current criteria instead of being kept as if the user had chosen it.
            if (question.OnlyPossibleAnswerSelected)
            {
                question.ClearSelectedAnswers();
                question.OnlyPossibleAnswerSelected = false;
            }

            if ((queryResults != null) && (queryResults.Count > 0))
            {
                string queryCode;
                if (question.HasAnswers)
                {                    
                    foreach (Object rowObj in queryResults)
                    {
                        PropertyValueCollection row = (PropertyValueCollection)rowObj;
                        PropertyValuePair values = row[question.OSKeyProperty];
                        foreach (ValueItem vi in values.values)
                        {
                            Object transOrderVal = vi.Value;
                            // DBNull values are skipped, so articles without this property add no
                            // answer.
                            if (!(transOrderVal.GetType() == typeof(System.DBNull)))
                            {
                                if (question.DataType == QADataType.Bool)
                                {
                                    queryCode = GetBooleanQueryCode(transOrderVal);
                                }
                                else
                                {
                                    queryCode = transOrderVal.ToString();
                                }

                                Answer answer = question.GetAnswerWithCode(queryCode);

                                if (answer != null)
                                {
                                    // Many rows share the same value, so each Answer is added only
                                    // once.
                                    if (!sortedAnswers.ContainsValue(answer))
                                    {
                                        sortedAnswers.Add(answer.DisplayOrder, answer);
                                    }
                                }
                            }
                        }
                    }

                    answers = new ArrayList(sortedAnswers.Values);

                    // Answers that are no longer offered are collected first and deselected
                    // afterwards, because SelectedAnswers cannot be changed while it is being
                    // enumerated.
                    List<Answer> deselectedAnswers = new List<Answer>();

                    foreach (Answer answer in question.SelectedAnswers)
                    {
                        if (answer != null)
                        {
                            if (!answers.Contains(answer))
                            {
                                deselectedAnswers.Add(answer);
                            }
                        }
                    }

                    foreach (Answer answer  in deselectedAnswers)
                    {
                        question.DeselectAnswer(answer);
                    }

                    // When only one answer remains, it is selected automatically and flagged, so
                    // the next preparation clears it before it is worked out again.
                    if (answers.Count == 1)
                    {
                        question.OnlyPossibleAnswerSelected = true;
                        question.SelectAnswer((Answer)answers[0]);
                    }

                    // When nothing is selected, the question's DefaultAnswer is selected instead.
                    if (question.SelectedAnswers.Count == 0)
                    {
                        question.SelectAnswer(question.DefaultAnswer);
                    }
                }
                else
                {
                    // Free-value questions collect KeyDisplayPair objects from the raw key values,
                    // using the distinct display column when the display property differs from the
                    // key property.
                    bool found = false;
                    foreach (PropertyValueCollection row in queryResults)
                    {
                        Object displayVal = null;
                        bool foundDisplay = false;
                        if (question.OSKeyProperty != question.OSPropertyName)
                        {
                            // The "%displayLangCountry%" placeholder becomes "displayName",
                            // matching the alias that GetArticlesForQuestion gives the display
                            // column.
                            string realDisplayName = question.OSPropertyName.Replace("%displayLangCountry%", "displayName");
                            displayVal = row[realDisplayName].firstValue;
                            foundDisplay = true;
                        }
                        PropertyValuePair props = row[question.OSKeyProperty];

                        foreach (ValueItem tmpValue in props.values)
                        {
                            Object obj = tmpValue.Value;
                            if (!(obj.GetType() == typeof(System.DBNull)))
                            {
                                // newOne is set when the value is already in the list, so a value
                                // is added only while newOne stays false. Equals compares the raw
                                // objects, so values of different types are not treated as equal.
                                bool newOne = false;
                                foreach (KeyDisplayPair answer in answers)
                                {
                                    if (answer.KeyValue.Equals(obj))
                                    {
                                        newOne = true;
                                        break;
                                    }
                                }
                                if (!newOne)
                                {
                                    if (foundDisplay)
                                    {
                                        answers.Add(new KeyDisplayPair(displayVal, obj));
                                    }
                                    else 
                                    {
                                        answers.Add(new KeyDisplayPair(obj));
                                    }

                                    // The current selection counts as found only if its code
                                    // matches the text of a value still being offered.
                                    if (question.SelectedAnswerCode == obj.ToString())
                                    {
                                        found = true;
                                    }
                                }
                            }
                        }
                    }
                    // A selection that is no longer offered is cleared completely: answers, code
                    // and value.
                    if ((question.SelectedAnswerCode != "") && !found)
                    {
                        question.ClearSelectedAnswers();
                        question.SelectedAnswerCode = "";
                        question.SelectedAnswerValue = null;
                    }

                    // A single remaining value is selected automatically, using its key both as
                    // code text and as value.
                    if (answers.Count == 1)
                    {
                        question.OnlyPossibleAnswerSelected = true;
                        KeyDisplayPair kdp = (KeyDisplayPair) answers[0];
                        question.SelectedAnswerCode = kdp.KeyValue.ToString();
                        question.SelectedAnswerValue = kdp.KeyValue;
                    }
                }
            }


            // A question with no possible answers is hidden. ShowQuestion also hides questions
            // whose answer list is empty.
            if (answers.Count == 0)
            {
                question.IsShown = false;
            }

            return answers;
        }

        /// <summary>
        /// Maps a restriction's comparison text to a query comparison. The text is lower-cased with
        /// the invariant culture, so "LIKE" and "Like" both match. "&lt;&gt;" and "!=" both mean
        /// not equal, and any other text, including "=", means Equal.
        /// </summary>
        private osComparisonType GetComparisonTypeFromString(string comparisonStr)
        {
            osComparisonType comparisonType = osComparisonType.Equal;

            switch (comparisonStr.ToLower(CultureInfo.InvariantCulture))
            {
                case "<":
                    {
                        comparisonType = osComparisonType.lessThan;
                        break;
                    }
                case ">":
                    {
                        comparisonType = osComparisonType.greaterThan;
                        break;
                    }
                case "<=":
                    {
                        comparisonType = osComparisonType.LessThanOrEqualsTo;
                        break;
                    }
                case ">=":
                    {
                        comparisonType = osComparisonType.GreaterThanOrEqual;
                        break;
                    }
                case ("like"):
                    {
                        comparisonType = osComparisonType.Like;
                        break;
                    }
                case "<>":
                case "!=":
                    {
                        comparisonType = osComparisonType.notEqualTo;
                        break;
                    }
                default:
                    {
                        comparisonType = osComparisonType.Equal;
                        break;
                    }
            }

            return comparisonType;
        }

        /// <summary>
        /// Replaces any note already registered for the same key instead of throwing on the
        /// duplicate.
        /// </summary>
        public void AddCriteriaNote(string criteriaKey, string note)
        {
            if (userNoteDescriptions.ContainsKey(criteriaKey))
            {
                userNoteDescriptions.Remove(criteriaKey);
            }
            userNoteDescriptions.Add(criteriaKey, note);
        }

        /// <summary>
        /// Adds every restriction of a selected answer, skipping restrictions marked
        /// IsConditionForDefault. When the collection reports that the entry already exists, the
        /// add is retried with the same property name but with the fourth argument, pname, set to
        /// the property name plus a counter. Two restrictions on "Height" are added under "Height"
        /// and "Height1", and a third under "Height2". The counter starts again at zero for each
        /// restriction.
        /// </summary>
        private void AddCriteriaForSelectedAnswer(Answer selectedAnswer, PropertyValueCollection criteria)
        {
            foreach (Restriction restriction in selectedAnswer.Restrictions)
            {
                string pname = restriction.PropertyName;

                int indx = 0;
                if (!restriction.IsConditionForDefault)
                {
                    bool added = false;
                    while (!added)
                    {
                        try
                        {
                            criteria.Add(restriction.PropertyName, restriction.PropertyValue, GetComparisonTypeFromString(restriction.ComparisonType), pname);
                            added = true;
                        }
                        catch (PropertyAlreadyExistsException)
                        {
                            indx++;
                            pname = restriction.PropertyName + indx;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For free-value questions, each restriction compares its property with the chosen value
        /// using the restriction's comparison type. Restrictions marked IsConditionForDefault are
        /// skipped.
        /// </summary>
        private void AddCriteriaForSelectedAnswer(Question question, Object answerValue, PropertyValueCollection criteria)
        {
            foreach (Restriction restriction in question.Restrictions)
            {
                if (!restriction.IsConditionForDefault)
                {
                    criteria.Add(restriction.PropertyName, answerValue, GetComparisonTypeFromString(restriction.ComparisonType));
                }
            }
        }

        /// <summary>
        /// Queries the distinct display values of a question's property among the articles that
        /// match the cumulative criteria. The key property is also requested when it differs from
        /// the display property, so that PrepareQuestion can read both from each row.
        /// </summary>
        private ArrayList GetArticlesForQuestion(Question question, PropertyValueCollection cumulativeCriteria)
        {
            PropertyValueCollection requiredProps = new PropertyValueCollection();
            string query;

            if (question.OSKeyProperty != question.OSPropertyName)
            {
                requiredProps.Add(question.OSKeyProperty);
            }

            // Example: with Language "English" and CountryID "GB", the localized column
            // "displayName_English_GB" is used if the engine has it, and otherwise the handler's
            // DisplayName. Without a country ID, the handler's DisplayName is used and Language is
            // ignored. In every case the column is aliased "displayName".
            if (question.OSPropertyName.StartsWith("%displayLangCountry%"))
            {
                query = language;
                if (countryID != "")
                {
                    query = language + "_" + countryID;

                    if (!osHandler.Engine.CheckPropertyExists("displayName_" + query))
                    {
                        query = question.OSPropertyName.Replace("%displayLangCountry%", osHandler.DisplayName);
                    }
                    else
                    {
                        query = question.OSPropertyName.Replace("%displayLangCountry%", "displayName_" + query);
                    }
                }
                else
                {
                    query = question.OSPropertyName.Replace("%displayLangCountry%", osHandler.DisplayName);
                }

                // With UseDisplayOrderForSort, the rows are ordered by "displayOrder" ascending
                // instead of by the display column's own sort order.
                if (question.UseDisplayOrderForSort)
                {
                    requiredProps.Add(query, "displayName", sortOrder.none).distinct = true;
                    requiredProps.Add("displayOrder", sortOrder.ascending);
                }
                else
                {
                    requiredProps.Add(query, "displayName", question.SortOrder).distinct = true;
                }
            }
            else
            {
                requiredProps.Add(question.OSPropertyName, question.SortOrder).distinct = true;
            }

            OSArticleQueryResultSet results = osHandler.Engine.performQuery(cumulativeCriteria, requiredProps, osProductName, question.OSComponentName, false);

            return results.QueriedArticles;
        }

        /// <summary>
        /// Removes every control from the interrogator. Refresh calls it before ShowQuestions, so
        /// everything is drawn again from scratch.
        /// </summary>
        private void InitInterrogator()
        {
            interrogator.ClearControls();
        }

        public void ClearInterrogatorQuestions()
        {
            ClearInterrogatorAfterQuestion(null);
        }

        /// <summary>
        /// Removes the controls of the questions that come after changedQuestion, leaving
        /// changedQuestion and the ones before it in place. A null changedQuestion removes the
        /// controls of every question. Layout is suspended so that the removals are laid out once.
        /// </summary>
        private void ClearInterrogatorAfterQuestion(Question changedQuestion)
        {
            bool foundQuestion = false;
            interrogator.SuspendLayout();
            if (changedQuestion == null)
            {
                foundQuestion = true;
            }

            foreach (Question question in category)
            {
                if (foundQuestion)
                {
                    interrogator.RemoveInterrogatorControl(question.QuestionCode);
                }

                if (!foundQuestion && (Object)question == (Object)changedQuestion)
                {
                    foundQuestion = true;
                }
            }

            interrogator.ResumeLayout();
        }

        /// <summary>
        /// Adds the "Required" checkbox only when both the category and this questioner are
        /// optional, and removes it otherwise. The questions themselves are drawn only while
        /// requiredByUser is true. Controls are reused when they already exist, which lets the
        /// redraw after a user action keep the untouched questions.
        /// </summary>
        public void ShowQuestions()
        {
            interrogator.SuspendLayout();
            interrogator.MinimumIndent = 80;

            if (category.IsOptional && IsOptional)
            {
                if (!interrogator.ContainsInterrogatorControl("requiredByUser"))
                {
                    interrogator.AddInterrogatorControl(controlType.Checkbox, "requiredByUser", textRequiredByUser, "", requiredByUser);
                }
            }
            else
            {
                if (interrogator.ContainsInterrogatorControl("requiredByUser"))
                {
                    interrogator.RemoveInterrogatorControl("requiredByUser");
                }
            }

            
            if(requiredByUser){

            // Walks the two parallel lists by index. Hidden questions have null answers, and
            // ShowQuestion returns null for them.
            for (int i = 0; i < activeQuestions.Count; i++)
            {
                Question question = (Question)activeQuestions[i];
                ArrayList answers = (ArrayList)activeQuestionAnswers[i];

                InterrogatorControl control = ShowQuestion(question, answers);
                if (control != null)
                {
                    ShowAnswers(control, question, answers);
                }
            }

            }

            // Descriptions are refreshed once after all controls are added, before layout resumes.
            interrogator.RefreshDescriptions();
            interrogator.ResumeLayout();
        }

        /// <summary>
        /// Draws one predefined answer under its question control, keyed by question code,
        /// separator and answer code, and reuses an existing control with that key. Option lists
        /// become radio buttons, multiple selections become checkboxes, and list questions add an
        /// entry to the question's own list control. Other answer types add nothing here.
        /// </summary>
        private void ShowAnswer(InterrogatorControl questionControl, Question question, Answer answer)
        {
            InterrogatorControl answerControl;
            
            switch (question.AnswerType){
                case (QAAnswerType.OptionList):
                    if (!interrogator.ContainsInterrogatorControl(question.QuestionCode + CodeSeparator + answer.AnswerCode))
                    {
                        answerControl = interrogator.AddInterrogatorControl(controlType.singleRadioButton, question.QuestionCode + CodeSeparator + answer.AnswerCode, answer.AnswerText, questionControl.ControlName);
                    }
                    else
                    {
                        answerControl = interrogator.GetInterrogatorControl(question.QuestionCode + CodeSeparator + answer.AnswerCode);
                    }
                    // interrogator_ActionOccurred reads this pair back to learn which answer a
                    // control stands for.
                    answerControl.RelatedValue = new KeyDisplayPair(answer.AnswerCode);

                    if (!string.IsNullOrEmpty(answer.DescriptiveText) || answer.DescriptionImage != null)
                    {
                        answerControl.WhatsThisTitle = answer.AnswerText;
                        answerControl.WhatsThisText = answer.DescriptiveText;
                        answerControl.WhatsThisImage = answer.DescriptionImage;
                    }

                    // Ticking the control raises an action. selectionChanging makes the handler
                    // ignore it, because the selection already exists.
                    selectionChanging = true;
                    if (question.SelectedAnswers.Contains(answer))
                    {
                        answerControl.ShowValueInControl(true);
                    }
                    selectionChanging = false;

                    break;
                case(QAAnswerType.MultipleSelections):
                    // Answers marked IsAnswerIfNoMultipleChoiceSelectionMade get no checkbox.
                    if(!answer.IsAnswerIfNoMultipleChoiceSelectionMade){
                        if (!interrogator.ContainsInterrogatorControl(question.QuestionCode + CodeSeparator + answer.AnswerCode))
                        {
                            answerControl = interrogator.AddInterrogatorControl(controlType.Checkbox, question.QuestionCode + CodeSeparator + answer.AnswerCode, answer.AnswerText, questionControl.ControlName);
                        }
                        else
                        {
                            answerControl = interrogator.GetInterrogatorControl(question.QuestionCode + CodeSeparator + answer.AnswerCode);
                        }

                        if ((!string.IsNullOrEmpty(answer.DescriptiveText)) || answer.DescriptionImage != null)
                        {
                            answerControl.WhatsThisTitle = answer.AnswerText;
                            answerControl.WhatsThisText = answer.DescriptiveText;
                            answerControl.WhatsThisImage = answer.DescriptionImage;
                        }

                        answerControl.RelatedValue = new KeyDisplayPair(answer.AnswerCode);
                        selectionChanging = true;
                        if (question.SelectedAnswers.Contains(answer))
                        {
                            answerControl.ShowValueInControl(true);
                        }
                        selectionChanging = false;
                    }
                    break;
                case(QAAnswerType.List):
                    if (!questionControl.ContainsListValue(question.QuestionCode + CodeSeparator + answer.AnswerCode)) 
                    {
                        questionControl.AddListValue(answer.AnswerText, question.QuestionCode + CodeSeparator + answer.AnswerCode);
                    }
                    selectionChanging = true;
                    if (question.SelectedAnswers.Contains(answer))
                    {
                        questionControl.ShowValueInControl(question.QuestionCode + CodeSeparator + answer.AnswerCode);
                    }
                    selectionChanging = false;
                    break;  
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws one free value, shown by its display text and keyed by its key text. Only option
        /// lists and lists are handled. A value is marked as selected when its key text equals the
        /// question's SelectedAnswerCode.
        /// </summary>
        private void ShowAnswer(InterrogatorControl questionControl, Question question, KeyDisplayPair answerPair)
        {
            InterrogatorControl answerControl;

            String answerCode = answerPair.KeyValue.ToString();
            String answerDisplayCode = answerPair.DisplayValue.ToString();
            
            switch (question.AnswerType)
            {
                case (QAAnswerType.OptionList):
                    if (!interrogator.ContainsInterrogatorControl(question.QuestionCode + CodeSeparator + answerCode))
                    {
                        answerControl = interrogator.AddInterrogatorControl(controlType.singleRadioButton, question.QuestionCode + CodeSeparator + answerCode, answerDisplayCode, questionControl.ControlName);
                    }
                    else
                    {
                        answerControl = interrogator.GetInterrogatorControl(question.QuestionCode + CodeSeparator + answerCode);
                    }

                    answerControl.RelatedValue = answerPair;

                    selectionChanging = true;
                    if (question.SelectedAnswerCode.Equals(answerCode))
                    {
                        answerControl.ShowValueInControl(true);
                    }
                    selectionChanging = false;
                    break;
                case (QAAnswerType.List):
                    if (!questionControl.ContainsListValue(question.QuestionCode + CodeSeparator + answerCode))
                    {
                        questionControl.AddListValue(answerDisplayCode, question.QuestionCode + CodeSeparator + answerCode);
                    }
                    selectionChanging = true;
                    if (question.SelectedAnswerCode.Equals(answerCode))
                    {
                        questionControl.ShowValueInControl(question.QuestionCode + CodeSeparator + answerCode);
                    }
                    selectionChanging = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Chooses the overload from HasAnswers. The casts match what PrepareQuestion stored:
        /// Answer objects for predefined answers and KeyDisplayPair objects otherwise.
        /// </summary>
        private void ShowAnswers(InterrogatorControl questionControl, Question whichQuestion, ArrayList activeAnswers)
        {
            if (whichQuestion.IsShown)
            {
                if (whichQuestion.HasAnswers)
                {
                    foreach (Object obj in activeAnswers)
                    {   
                        Answer answer = (Answer)obj;
                        ShowAnswer(questionControl, whichQuestion, answer);
                    }
                }
                else
                {
                    foreach(KeyDisplayPair kdp in activeAnswers)
                    {
                        ShowAnswer(questionControl, whichQuestion, kdp);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a further rule to the question's own visibility check for questions with
        /// ShowOnlyWhenPrevQuestionAnswered. Every earlier question that is shown must be answered,
        /// meaning at least one selected answer, or a non-null value for free-value questions.
        /// Multiple-selection questions count as answered even with nothing selected. For example,
        /// C stays hidden while the shown option list B before it has no selection.
        /// </summary>
        private bool CheckQuestionVisibility(Question q) 
        {
            bool retVal = q.CheckQuestionVisibility();

            if(retVal && q.ShowOnlyWhenPrevQuestionAnswered){
                foreach (Question tQuestion in category){
                    if((Object)tQuestion == (Object)q) {
                        break;
                    }

                    if (tQuestion.IsShown) {                        
                        if(tQuestion.HasAnswers && tQuestion.SelectedAnswers.Count == 0 && 
                           tQuestion.AnswerType != QAAnswerType.MultipleSelections) {
                            retVal = false;
                            break;
                        }
                        else if(!tQuestion.HasAnswers && tQuestion.SelectedAnswerValue == null) {
                            retVal = false;
                            break;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Creates or reuses the control for one question and returns it, or returns null when the
        /// question is hidden. A single possible answer hides the question when
        /// HideIfOnlyOneOptionAvailable is set, but that answer was already applied to the criteria
        /// during preparation.
        /// </summary>
        private InterrogatorControl ShowQuestion(Question whichQuestion, ArrayList activeAnswers)
        {            
            InterrogatorControl retControl = null;

            if ((activeAnswers != null) && (activeAnswers.Count > 0) && CheckQuestionVisibility(whichQuestion))
            {
                if ((activeAnswers.Count == 1) && whichQuestion.HideIfOnlyOneOptionAvailable)
                {
                    whichQuestion.IsShown = false;
                }
                else
                {
                    whichQuestion.IsShown = true;
                    if (interrogator.ContainsInterrogatorControl(whichQuestion.QuestionCode))
                    {
                        retControl = interrogator.GetInterrogatorControl(whichQuestion.QuestionCode);
                    }
                    else if (whichQuestion.AnswerType == QAAnswerType.OptionList || whichQuestion.AnswerType == QAAnswerType.YesNo || whichQuestion.AnswerType == QAAnswerType.MultipleSelections)
                    {
                        if (whichQuestion.ShowQuestionTextAboveAnswers)
                        {
                            // The question text goes into its own description control named after
                            // the question code, so the group itself has no caption.
                            interrogator.AddInterrogatorControl(controlType.Description, whichQuestion.QuestionCode + "aboveDescriptionLabel", "", "", controlJustification.Left).ShowValueInControl(whichQuestion.QuestionText);

                            retControl = interrogator.AddInterrogatorControl(controlType.group, whichQuestion.QuestionCode, "", "");
                            retControl.UseDescriptionLabel = true;
                        }
                        else
                        {
                            retControl = interrogator.AddInterrogatorControl(controlType.group, whichQuestion.QuestionCode, whichQuestion.QuestionText, "");
                            retControl.UseDescriptionLabel = true;
                        }

                        retControl.AllowResizing(resizingMode.ResizingFull, resizingMode.ResizingMajor);

                        if (whichQuestion.NumberOfColumns > 0)
                        {
                            retControl.NumberOfColumns = whichQuestion.NumberOfColumns;
                        }
                    }
                    else if (whichQuestion.AnswerType == QAAnswerType.List)
                    {
                        retControl = interrogator.AddInterrogatorControl(controlType.questionList, whichQuestion.QuestionCode, whichQuestion.QuestionText, "");

                        if (whichQuestion.Width > 0)
                        {
                            retControl.TargetWidth = whichQuestion.Width;
                            retControl.AllowResizing(resizingMode.ResizingFull, resizingMode.ResizingMinor);
                        }
                        else
                        {
                            retControl.AllowResizing(resizingMode.ResizingFull, resizingMode.ResizingMajor);
                        }

                        // A blank entry keyed "none" lets the user pick no value. "none" contains
                        // no separator, so ParseAnswerCode returns "" and a free-value selection
                        // is cleared when that entry is chosen.
                        if (activeAnswers.Count > 1)
                        {                            
                            retControl.AddListValue("", "none");
                        }
                    }

                    if (retControl != null)
                    {
                        if (!string.IsNullOrEmpty(whichQuestion.DescriptiveText))
                        {
                            retControl.WhatsThisTitle = whichQuestion.QuestionText;
                            retControl.WhatsThisText = whichQuestion.DescriptiveText;
                        }
                    }
                }
            }
            else
            {
                whichQuestion.IsShown = false;
            }

            return retControl;
        }

        /// <summary>
        /// Rebuilds everything in order: it applies an imported article to the answers, prepares
        /// the questions, and, if no unique article results, restores the answers from the
        /// previously stored name. It then clears the interrogator and draws it again.
        /// </summary>
        public void Refresh()
        {
            // The name is saved first, because the preparation can set SelectedArticleName to the
            // empty string when no unique article matches.
            string oldName = category.SelectedArticleName;

            if ((resultingArticle != null) && firstTimeActivated && importedValue)
            {
                MatchAnswersToSelectedArticle(resultingArticle.ElementName);
            }

            PrepareQuestions();

            //No resulting article has been selected, but the previous one should be used (no imported value or resulting article, but a selected article)
            if (oldName != null && oldName.Length > 0 && resultingArticle == null && firstTimeActivated)
            {
                MatchAnswersToSelectedArticle(oldName);
            }
            InitInterrogator();
            ShowQuestions();
        }

        /// <summary>
        /// The first call sets firstTimeActivated to true and activates the questioner; later calls
        /// set firstTimeActivated to false. The refresh that follows builds the criteria from the
        /// answers.
        /// </summary>
        public void RefreshForUserSelection()
        {
            firstTimeActivated = !questionerActivated;
            questionerActivated = true;
            UserMadeChoice = true;
            Refresh();
        }

        public bool Available
        {
            get 
            {
                return available;
            }
            set
            {
                available = value;
            }
        }

        public PropertyValueCollection BaseCriteria
        {
            get { return baseCriteria; }
            set { baseCriteria = value; }
        }

        public PropertyValueCollection RequiredProperties
        {
            get { return requiredProperties; }
            set { requiredProperties = value; }
        }

        public bool UserMadeChoice
        {
            get { return userMadeChoice; }
            set { userMadeChoice = value; }
        }

        public bool ImportedValue
        {
            get { return importedValue; }
            set { importedValue = value; }
        }

        public bool AllowDefaultSelection
        {
            get
            {
                return allowDefaultSelection;
            }
            set
            {
                allowDefaultSelection = value;
            }
        }

        public bool QuestionerActivated
        {
            get { return questionerActivated; }
        }

        public string TextCannotFindArticleMatchingCriteria
        {
            get { return textCannotFindArticleMatchingCriteria; }
            set { textCannotFindArticleMatchingCriteria = value; }
        }


        /// <summary>
        /// Reading this property runs a committed update first when the user has changed a
        /// selection since the last one, so a read can raise ResultingArticleChanged and
        /// GiveUserFeedback.
        /// </summary>
        public PropertyValueCollection ResultingArticle
        {
            get
            {
                if (selectionsChanged)
                {
                    UpdateResultingArticle();
                }
                return resultingArticle;

            }
        }

        public bool IsOptional
        {
            get { return isOptional; }
            set { isOptional = value; }
        }

        /// <summary>
        /// Setting this does not update anything by itself. The next UpdateResultingArticle sees
        /// the change through prevRequiredByUser and raises the change event.
        /// </summary>
        public bool RequiredByUser
        {
            get { return requiredByUser; }
            set { requiredByUser = value; }
        }

        public QuestionCategory Category
        {
            get { return category; }
            set { category = value; }
        }

        public string OSProductName
        {
            get { return osProductName; }
            set { osProductName = value; }
        }

        public string TextRequiredByUser
        {
            get
            {
                return textRequiredByUser;
            }
            set
            {
                textRequiredByUser = value;
            }
        }

        public string Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }

        public string CountryID
        {
            get
            {
                return countryID;
            }
            set
            {
                countryID = value;
            }
        }

        public bool FurtherSelectionRequired
        {
            get
            {
                return furtherSelectionRequired;
            }
            set
            {
                furtherSelectionRequired = value;
            }
        }

        public string NotesForUser
        {
            get
            {
                return notesForUser;
            }
            set
            {
                notesForUser = value;
            }
        }

        /// <summary>
        /// Each non-null dialog assigned here is subscribed to, so that its Cancelled event reaches
        /// selectionHandleDialog_Cancelled.
        /// </summary>
        public SelectionHandleDialog SelectionHandleDialog
        {
            get
            {
                return selectionHandleDialog;
            }
            set
            {
                selectionHandleDialog = value;
                if (selectionHandleDialog != null)
                {
                    selectionHandleDialog.Cancelled += new EventHandler(selectionHandleDialog_Cancelled);
                }
            }
        }

        /// <summary>
        /// Returns the text before the first separator, so "Q1:0:A" gives "Q1". A name without the
        /// separator, or one that starts with it, gives "".
        /// </summary>
        private string ParseQuestionCode(string str)
        {
            int index = str.IndexOf(CodeSeparator);

            if (index > 0)
            {
                return (str.Substring(0, index));
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the text after the first separator, so "Q1:0:A" gives "A". It uses the same
        /// index &gt; 0 test as ParseQuestionCode, so the two always agree on whether a name can be
        /// split.
        /// </summary>
        private string ParseAnswerCode(string str)
        {
            int index = str.IndexOf(CodeSeparator);

            if (index > 0)
            {
                return (str.Substring(index + CodeSeparator.Length, str.Length - (index + CodeSeparator.Length)));
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Turns a control change into a selection change. It finds the question from the control
        /// name, selects or deselects the answer, or sets or clears the free value, and then
        /// re-prepares from that question, removes the controls after it and draws them again.
        /// </summary>
        private void interrogator_ActionOccurred(object sender, ControlActionOccurredEventArgs e)
        {
            string questionCode = "";
            Question question = null;
            Answer answer = null;

            // Ignores the actions raised while this class itself marks controls as selected.
            if (selectionChanging) return;

            if (e.ControlName == "requiredByUser")
            {
                // Toggling "Required" leaves question null, so all questions are prepared again
                // and the whole interrogator is cleared and redrawn.
                requiredByUser = (bool)e.NewValue;
            }
            else
            {
                switch (e.ControlType)
                {
                    case (controlType.Checkbox):
                        questionCode = ParseQuestionCode(e.ControlName);
                        break;
                    case (controlType.questionList):
                        questionCode = e.ControlName;
                        break;
                    case (controlType.singleRadioButton):
                        questionCode = ParseQuestionCode(e.ControlName);
                        break;
                    case (controlType.dropDownList):
                        questionCode = e.ControlName;
                        break;

                } 

                if (questionCode.Length > 0)
                {
                    question = category.GetQuestionWithCode(questionCode);
                }

                if (question != null)
                {
                    // Marks the article as stale, so that the ResultingArticle getter recomputes
                    // it.
                    selectionsChanged = true;
                    String answerCode = "";
                    Object answerValue = null;
                    bool remove = false;

                    switch (e.ControlType)
                    {
                        case (controlType.Checkbox):
                            KeyDisplayPair kdp = (KeyDisplayPair)e.ChangedInterrogatorControl.RelatedValue;
                            answerValue = kdp.KeyValue;
                            answerCode = ParseAnswerCode(e.ControlName);
                            // Unticking a checkbox deselects its answer. Radio buttons and list
                            // picks always select.
                            remove = !(bool)e.NewValue;
                            break;
                        case (controlType.questionList):
                            // A list entry's key is the combined code, so only the answer part is
                            // kept.
                            answerCode = ParseAnswerCode((e.NewKey).ToString());
                            answerValue = answerCode;
                            break;
                        case(controlType.singleRadioButton):
                            kdp = (KeyDisplayPair)e.ChangedInterrogatorControl.RelatedValue;
                            answerValue = kdp.KeyValue;
                            answerCode = ParseAnswerCode(e.ControlName);
                            break;
                    }

                    if (question.HasAnswers)
                    {
                        if (answerCode.Length > 0)
                        {
                            answer = question.GetAnswerWithCode(answerCode);
                        }

                        // An answer code that the question does not have leaves the selection
                        // unchanged, but the questions are still prepared and drawn again.
                        if (answer != null)
                        {
                            if (!remove)
                            {
                                question.SelectAnswer(answer);                                
                            }
                            else
                            {
                                question.DeselectAnswer(answer);
                            }
                        }
                    }
                    else
                    {
                        if (answerCode.Length > 0)
                        {
                            question.SelectedAnswerCode = answerCode;
                            question.SelectedAnswerValue = answerValue;
                        }
                        else
                        {
                            question.SelectedAnswerCode = "";
                            question.SelectedAnswerValue = null;
                        }
                    }
                }
            }
            // The previous cursor is put back after the questions have been prepared and drawn.
            // The order matters: the selections are prepared first, the controls after the changed
            // question are removed, and ShowQuestions then reuses the remaining controls and adds
            // the new ones.
            Cursor prevCursor = interrogator.Cursor;
            interrogator.Cursor = Cursors.WaitCursor;
            PrepareQuestions(question);
            ClearInterrogatorAfterQuestion(question);
            ShowQuestions();
            interrogator.Cursor = prevCursor;
        }

        private void OnResultingArticleChanged(ResultingArticleChangedEventArgs e)
        {
            if (ResultingArticleChanged != null)
            {
                ResultingArticleChanged(this, e);
            }
        }

        private void OnCancelled(EventArgs e)
        {
            if (Cancelled != null)
            {
                Cancelled(this, e);
            }
        }

        /// <summary>
        /// Undoes only a first activation, so cancelling the first dialog returns the questioner to
        /// looking up the article by name. Later cancels keep it activated, and Cancelled is raised
        /// in both cases.
        /// </summary>
        void selectionHandleDialog_Cancelled(object sender, EventArgs e)
        {
            if (firstTimeActivated)
            {
                firstTimeActivated = false;
                questionerActivated = false;
            }
            OnCancelled(EventArgs.Empty);
        }

        /// <summary>
        /// Looks a question up by code in the current category.
        /// </summary>
        public Question GetQuestion(string questionID){
                return category.GetQuestionWithCode(questionID);
        }

    }
}
