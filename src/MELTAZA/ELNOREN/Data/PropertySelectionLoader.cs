/*
 * Copies a question category's chosen article and answers, plus an optional questioner's flags,
 * into named packages of a dataset blob and reads them back. Saving writes question values and
 * flags to the package "<CategoryCode>PropertySelections" and the article name to the package
 * "Components", both in one package group. Loading reads the same keys back into the category and
 * questioner. When no article name is stored, loading falls back to each question's default.
 * Multiple selections travel as one string joined by ":0:", and GetPropertyDescriptors lists every
 * key these methods use, with its package metadata.
 */
using System;
using System.Collections.Generic;

namespace MELTAZA.ELNOREN.Data
{
    /// <summary>
    /// Specialized class for moving component property selections from/to dataset blobs
    /// </summary>
    public class PropertySelectionLoader
    {
        /// <summary>
        /// The questions iterated on save, load and descriptor listing; comes from the questioner's
        /// Category or is passed in directly.
        /// </summary>
        private QuestionCategory category;
        /// <summary>
        /// Null when built from a bare category. Saving then skips the three flags and the
        /// Components entry, and loading leaves the flags alone.
        /// </summary>
        private MELTAZA.ELNOREN.Tools.Questioner questioner;
        /// <summary>
        /// Set only at the end of LoadPropertySelections and never reset.
        /// </summary>
        private bool propertiesLoaded;

        /// <summary>
        /// q must not be null, because its Category is read here.
        /// </summary>
        public PropertySelectionLoader(MELTAZA.ELNOREN.Tools.Questioner q)
        {
            this.category = q.Category;
            this.questioner = q;
            this.propertiesLoaded = false;
        }

        /// <summary>
        /// Without a questioner only question answers are saved; loading still reads the article
        /// name from Components.
        /// </summary>
        public PropertySelectionLoader(QuestionCategory c)
        {
            this.category = c;
            this.questioner = null;
            this.propertiesLoaded = false;
        }

        /// <summary>
        /// Saves the selected category article and question answers to the named dataset blob.
        /// </summary>
        /// <param name="blob">A dataset blob where the values will be saved</param>
        /// <returns>True if saving was successfull.</returns>
        public bool SavePropertySelections(IDataAccessible blob)
        {
            // Uses the default package group "Component Selection", the same one the one-argument
            // load uses.
            return SavePropertySelections(blob, "Component Selection");
        }

        /// <summary>
        /// Every write is combined into ok with &amp;=, so one failed write makes the result false
        /// while the remaining writes still run. Question deletions are not counted in ok.
        /// </summary>
        public bool SavePropertySelections(IDataAccessible blob, string packageGroupName)
        {
            bool ok = true;

            // Package names follow the category code, so each category keeps its answers apart
            // while all categories share the "Components" package.
            IPackage propsPack = blob.GetPackage(packageGroupName, this.category.CategoryCode + "PropertySelections");
            IPackage compsPack = blob.GetPackage(packageGroupName, "Components");
            if (questioner != null)
            {
                ok &= blob.SetJobValue("RequiredByUser", questioner.RequiredByUser, Category.Job, "PropertySelectionLoader", propsPack);
                ok &= blob.SetJobValue("UserMadeChoice", questioner.UserMadeChoice, Category.Job, "PropertySelectionLoader", propsPack);
                ok &= blob.SetJobValue("ImportedValue", questioner.ImportedValue, Category.Job, "PropertySelectionLoader", propsPack);
                // The article name is stored only when the user requires the component and it is
                // available. Otherwise it is deleted, so a later load finds an empty name and
                // falls back to defaults.
                if (questioner.RequiredByUser && questioner.Available)
                {
                    ok &= blob.SetJobValue(category.CategoryCode, category.SelectedArticleName, Category.Job, "PropertySelectionLoader", compsPack);
                }
                else
                {
                    ok &= blob.DeleteJobValue(category.CategoryCode, compsPack);
                }
            }

            // Questions with an answer list store answer codes. Questions without one store their
            // free value.
            foreach (Question q in category)
            {
                if (q.HasAnswers)
                {
                    if (q.SelectedAnswers.Count > 0)
                    {
                        // Selected codes "A" and "B" are stored as "A:0:B".
                        if (q.AnswerType == QAAnswerType.MultipleSelections)
                        {
                            string allAnswers = PropertySelectionLoader.GetConcatenatedAnswerCodes(q);
                            ok &= blob.SetJobValue(q.QuestionCode, allAnswers, Category.Job, "PropertySelectionLoader", propsPack);
                        }
                        else
                        {
                            // Only the first selected answer is written for single-choice
                            // questions.
                            ok &= blob.SetJobValue(q.QuestionCode, q.SelectedAnswers[0].AnswerCode, Category.Job, "PropertySelectionLoader", propsPack);
                        }
                    }
                    else
                    {
                        // Deleting when nothing is selected keeps a value from an earlier save
                        // from being restored on the next load.
                        blob.DeleteJobValue(q.QuestionCode, propsPack);
                    }
                }
                else
                {
                    // A free value is written only when both the value and its code are present.
                    // Otherwise the key is removed.
                    if (q.SelectedAnswerValue != null && q.SelectedAnswerValue != DBNull.Value &&
                        q.SelectedAnswerCode != null && q.SelectedAnswerCode != "")
                    {
                        ok &= blob.SetJobValue(q.QuestionCode, q.SelectedAnswerValue, Category.Job, "PropertySelectionLoader", propsPack);

                    }
                    else
                    {
                        blob.DeleteJobValue(q.QuestionCode, propsPack);
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Creates a single string out of all answer codes linked by the separator ":0:".
        /// </summary>
        /// <param name="q">The question.</param>
        public static string GetConcatenatedAnswerCodes(Question q)
        {
            // The array is sized to the selection count and filled in order. An empty selection
            // gives "", and codes "X", "Y", "Z" give "X:0:Y:0:Z".
            string[] codes = new string[q.SelectedAnswers.Count];

            int i = 0;
            foreach (Answer a in q.SelectedAnswers)
            {
                codes[i] = a.AnswerCode;
                i++;
            }

            return string.Join(":0:", codes);
        }

        /// <summary>
        /// Loads the selected category article and question answers from the named dataset blob.
        /// </summary>
        /// <param name="blob">A dataset blob where the values will be saved</param>
        /// <returns>True if the data was available and successfully loaded, otherwise false. False could
        /// mean also a missing data set.</returns>
        public bool LoadPropertySelections(IDataAccessible blob)
        {
            // Reads from the default group "Component Selection", matching the one-argument save.
            return LoadPropertySelections(blob, "Component Selection");
        }

        /// <summary>
        /// Returns true only when at least one question got a stored answer. The article name and
        /// the flags do not count toward havevalues.
        /// </summary>
        public bool LoadPropertySelections(IDataAccessible blob, string packageGroupName)
        {
            IPackage propsPack = blob.GetPackage(packageGroupName, this.category.CategoryCode + "PropertySelections");
            IPackage compsPack = blob.GetPackage(packageGroupName, "Components");

            bool havevalues = false;

            // The article name is read first because the default fallbacks further down depend on
            // whether it is empty.
            category.SelectedArticleName = (string)blob.GetJobValue(category.CategoryCode, "", compsPack);
            if (questioner != null)
            {
                // Each flag is overwritten only when it was stored, so a missing key keeps the
                // questioner's current value.
                if (blob.JobValueExists("RequiredByUser", propsPack))
                {
                    questioner.RequiredByUser = (bool)blob.GetJobValue("RequiredByUser", true, propsPack);
                }

                if (blob.JobValueExists("UserMadeChoice", propsPack))
                {
                    questioner.UserMadeChoice = (bool)blob.GetJobValue("UserMadeChoice", true, propsPack);
                }
                if (blob.JobValueExists("ImportedValue", propsPack))
                {
                    questioner.ImportedValue = (bool)blob.GetJobValue("ImportedValue", true, propsPack);
                }
            }

            foreach (Question q in category)
            {
                if (q.HasAnswers)
                {
                    bool foundAnswer = false;
                    if (blob.JobValueExists(q.QuestionCode, propsPack))
                    {
                        if (q.AnswerType == QAAnswerType.MultipleSelections)
                        {
                            string allAnswers = (string)blob.GetJobValue(q.QuestionCode, "", propsPack);
                            string[] answers;
                            // RemoveEmptyEntries drops empty pieces, so "A:0::0:B" yields "A" and
                            // "B".
                            answers = allAnswers.Split(new string[] { ":0:" }, StringSplitOptions.RemoveEmptyEntries);
                            // Clearing happens only when the key exists, so stored selections
                            // replace earlier ones instead of adding to them.
                            q.ClearSelectedAnswers();
                            foreach (string answer in answers)
                            {
                                if (!String.IsNullOrEmpty(answer))
                                {
                                    Answer selectedAnswer = q.GetAnswerWithCode(answer);
                                    q.SelectAnswer(selectedAnswer);
                                    havevalues = true;
                                    foundAnswer = true;
                                }
                            }
                        }
                        else
                        {
                            string answer = (string)blob.GetJobValue(q.QuestionCode, "", propsPack);
                            if (!String.IsNullOrEmpty(answer))
                            {
                                Answer selectedAnswer = q.GetAnswerWithCode(answer);
                                q.SelectAnswer(selectedAnswer);
                                havevalues = true;
                                foundAnswer = true;
                            }
                        }
                    }

                    // Defaults are applied only when nothing was found and no article name was
                    // loaded. A question left unanswered beside a stored article keeps its current
                    // selection.
                    if (!foundAnswer && string.IsNullOrEmpty(this.category.SelectedArticleName))
                    {
                        // this gets hit if this is data migrated from an earlier version
                        q.SelectAnswer(q.DefaultAnswer);
                    }
                }
                else
                {
                    if (blob.JobValueExists(q.QuestionCode, propsPack))
                    {
                        // Passes null as the default. The value is turned into text only to test
                        // whether it is empty.
                        object value = blob.GetJobValue(q.QuestionCode, null, propsPack);
                        string answer = null;
                        if (value != null)
                        {
                            answer = value.ToString();
                        }

                        // The raw object is kept as the value and its text as the code, so a
                        // stored 5 gives value 5 and code "5".
                        if (answer != null && answer.Length > 0)
                        {
                            q.SelectedAnswerValue = value;
                            q.SelectedAnswerCode = answer;
                            havevalues = true;
                        }
                        else
                        {
                            // A stored but empty value resets the question to its default. The
                            // code is the default's text, or "" when the default is null or
                            // DBNull.
                            q.SelectedAnswerValue = q.DefaultAnswerValue;
                            if (q.SelectedAnswerValue != null && q.SelectedAnswerValue != DBNull.Value)
                            {
                                q.SelectedAnswerCode = q.DefaultAnswerValue.ToString();
                            }
                            else
                            {
                                q.SelectedAnswerCode = "";
                            }
                        }
                    }
                    else if (category.SelectedArticleName == null || category.SelectedArticleName == "") // this will get hit when this is old data
                    {
                        // this gets hit if this is data migrated from an earlier version
                        q.SelectedAnswerValue = q.DefaultAnswerValue;
                        // Same default handling as above, used when the key is missing and no
                        // article name was loaded.
                        if (q.SelectedAnswerValue != null && q.SelectedAnswerValue != DBNull.Value)
                        {
                            q.SelectedAnswerCode = q.DefaultAnswerValue.ToString();
                        }
                        else
                        {
                            q.SelectedAnswerCode = "";
                        }
                    }
                }
            }
            // Set even when havevalues is false, so this only marks that a load ran.
            propertiesLoaded = true;
            return havevalues;
        }

        /// <summary>
        /// Lets callers tell whether LoadPropertySelections has run on this instance.
        /// </summary>
        public bool PropertiesLoaded
        {
            get
            {
                return propertiesLoaded;
            }
        }
        /// <summary>
        /// Order is article name, the three flags, then one entry per question. The group is fixed
        /// to "Component Selection", and the flag entries are listed even when there is no
        /// questioner.
        /// </summary>
        public List<PropertyDescriptor> GetPropertyDescriptors(IDataAccessible blob)
        {
            List<PropertyDescriptor> desciptors = new List<PropertyDescriptor>();
            IPackage propsPack = blob.GetPackage("Component Selection", this.category.CategoryCode + "PropertySelections");
            IPackage compsPack = blob.GetPackage("Component Selection", "Components");
            
            desciptors.Add(this.CreateDescriptor(this.category.CategoryCode, compsPack));
            desciptors.Add(this.CreateDescriptor("RequiredByUser", propsPack));
            desciptors.Add(this.CreateDescriptor("UserMadeChoice", propsPack));
            desciptors.Add(this.CreateDescriptor("ImportedValue", propsPack));

            foreach (Question q in this.category)
            {
                desciptors.Add(this.CreateDescriptor(q.QuestionCode, propsPack));
            }

            return desciptors;
        }

        /// <summary>
        /// When the package is null, only the property name is set on the descriptor.
        /// </summary>
        private PropertyDescriptor CreateDescriptor(string propertyName, IPackage package)
        {
            PropertyDescriptor desciptor = new PropertyDescriptor(propertyName);
            if (package != null)
            {
                desciptor.PackageGroupName = package.PackageGroupName;
                desciptor.PackageName = package.PackageName;
                desciptor.PackageTimestamp = package.Timestamp;
                desciptor.PackageVersion = package.VersionLabel;
            }
            return desciptor;
        }
    }
}
