/*
 * Tests that drive the question-and-answer engines over the shipped sample databases the way a
 * user would. Each test builds its own QAEngineHandler with NewQAHandler, so tests share no state.
 * It then binds a Questioner or QuestionFilter to a fresh Interrogator and calls
 * RefreshForUserSelection or Refresh before clicking answers through the interrogator's named
 * controls. The checks cover the resulting article, the controls still offered, the filter
 * criteria, the translated texts, or the selections written to a DataBlob and read back in a
 * second session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The questionnaires of the shipped QA database (data/LLProstheticsQA.sql) over the shipped
	/// sample catalogue (data/LLProstheticsConfig.sql), set up as ESSpecificationHandler and the
	/// component editors set them up, and answered through the interrogator as a user would.
	/// </summary>
	public class QuestionnaireTests
	{
		#region Helpers
		/// <summary>The engines as ESSpecificationHandler.Initialise starts them for a TT job.</summary>
		private static QAEngineHandler NewQAHandler(string language)
		{
			// The option selector's display language is set here, apart from the QA engine's
			// language, which each test chooses.
			OptionSelectorHandler osHandler = new OptionSelectorHandler(new OSEngine("localhost", "LLProstheticsConfig", "", ""));
			osHandler.SelectTextDisplayLanguage("English");
			QAEngineHandler qaHandler = new QAEngineHandler("localhost", "LLProstheticsQA", "", "", "TT", "TT");
			qaHandler.QAEngine.Language = language;
			qaHandler.OSHandler = osHandler;
			// Initialise runs last, once the language and the option selector handler are both in
			// place.
			qaHandler.Initialise();
			return qaHandler;
		}

		/// <summary>
		/// A questioner as ESSpecificationHandler.CreateQuestioner makes one: the level and country
		/// criteria, the display name aliased "displayName" and the article number as required
		/// properties.
		/// </summary>
		private static Questioner NewQuestioner(QAEngineHandler qaHandler, string categoryCode, Interrogator interrogator, bool isOptional)
		{
			Questioner questioner = qaHandler.CreateQuestioner(categoryCode, interrogator);
			PropertyValueCollection criteria = new PropertyValueCollection();
			criteria.Add("validFor", "TT");
			// Both availableIn values carry the group name "country", so they are added as members
			// of one group, each under its own alias.
			criteria.Add("availableIn", "DE", "availableInSpecific").groupName = "country";
			criteria.Add("availableIn", "all", "availableInGeneral").groupName = "country";
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add(new PropertyValuePair(qaHandler.OSHandler.DisplayName, "displayName")).distinct = true;
			required.Add("articleNumber").distinct = true;
			required.Add("catalogueCode");
			questioner.BaseCriteria = criteria;
			questioner.RequiredProperties = required;
			questioner.TextRequiredByUser = "Required";
			questioner.Language = "English";
			questioner.IsOptional = isOptional;
			return questioner;
		}

		/// <summary>The user's click on an answer's radio button or check box.</summary>
		private static void Click(Interrogator interrogator, string questionCode, string answerCode)
		{
			// Answer controls are named question code, ":0:", answer code, for example
			// "socketMaterial:0:laminate". The assertion makes an answer that is not offered fail
			// with that name.
			string name = questionCode + ":0:" + answerCode;
			Assert.True(interrogator.ContainsInterrogatorControl(name), name + " is not offered");
			interrogator.SetControlValue(name, true);
		}

		private static string ResultName(Questioner questioner)
		{
			PropertyValueCollection article = questioner.ResultingArticle;
			// Null while no single article results, which the socket test relies on before its
			// last click.
			return article == null ? null : (string)article["name"].firstValue;
		}

		/// <summary>
		/// Codes are listed in the order SelectedAnswers yields them, so single-element comparisons
		/// are the ones that hold regardless of that order.
		/// </summary>
		private static List<string> SelectedCodes(Question question)
		{
			List<string> codes = new List<string>();
			foreach (Answer answer in question.SelectedAnswers)
				codes.Add(answer.AnswerCode);
			return codes;
		}
		#endregion

		[Fact]
		public void Socket_AnsweredByTheUser_NarrowsTheCatalogueToOneArticle()
		{
			QAEngineHandler qaHandler = NewQAHandler("en");
			using (Interrogator interrogator = new Interrogator())
			{
				Questioner questioner = NewQuestioner(qaHandler, "socket", interrogator, false);
				List<ResultingArticleChangedEventArgs> changes = new List<ResultingArticleChangedEventArgs>();
				// Every change is recorded, but only the last one is checked, after the final
				// click.
				questioner.ResultingArticleChanged += delegate(object sender, ResultingArticleChangedEventArgs e) { changes.Add(e); };

				// Expanding the socket handle: three TT sockets still match.
				questioner.RefreshForUserSelection();
				// Before any answer no article is chosen, and further selection is still required.
				Assert.Null(ResultName(questioner));
				Assert.True(questioner.FurtherSelectionRequired);

				Click(interrogator, "socketMaterial", "laminate");
				Assert.Null(ResultName(questioner));
				// Answer code "1" is the vacuum "Yes". Laminate plus "Yes" leaves SOCKET_VACUUM,
				// while laminate plus "0" gives SOCKET_PTB in the save-and-load test.
				Click(interrogator, "vacuum", "1");

				Assert.Equal("SOCKET_VACUUM", ResultName(questioner));
				Assert.False(questioner.FurtherSelectionRequired);
				Assert.Equal("SOCKET_VACUUM", questioner.Category.SelectedArticleName);
				Assert.Equal("SOCKET_VACUUM", changes[changes.Count - 1].NewArticleName);
				Assert.Equal("S-VAC", questioner.ResultingArticle["articleNumber"].firstValue);
			}
		}

		[Fact]
		public void Restriction_RemovesAnAnswerTheCatalogueNoLongerOffers()
		{
			QAEngineHandler qaHandler = NewQAHandler("en");
			using (Interrogator interrogator = new Interrogator())
			{
				Questioner questioner = NewQuestioner(qaHandler, "socket", interrogator, false);
				questioner.RefreshForUserSelection();
				Assert.True(interrogator.ContainsInterrogatorControl("vacuum:0:1"));

				// No thermoplastic socket is a vacuum socket: "Yes" goes, "No" is the only choice left.
				Click(interrogator, "socketMaterial", "thermoplastic");

				Assert.False(interrogator.ContainsInterrogatorControl("vacuum:0:1"));
				Assert.True(interrogator.ContainsInterrogatorControl("vacuum:0:0"));
				// The remaining answer "0" is selected without a click, and the article follows
				// it.
				Assert.Equal(new[] { "0" }, SelectedCodes(questioner.Category.GetQuestionWithCode("vacuum")));
				Assert.Equal("SOCKET_THERMO", ResultName(questioner));
			}
		}

		[Fact]
		public void DependentQuestion_AppearsOnlyAfterItsAnswer()
		{
			QAEngineHandler qaHandler = NewQAHandler("en");
			using (Interrogator interrogator = new Interrogator())
			{
				// The liner is optional: the user first ticks "Required".
				Questioner questioner = NewQuestioner(qaHandler, "innerLiner", interrogator, true);
				questioner.RefreshForUserSelection();
				// The "required" check box's control name has no ":0:" part, unlike the answer
				// controls.
				interrogator.SetControlValue("requiredByUser", true);
				// Whole-question controls are looked up by the bare question code.
				Assert.True(interrogator.ContainsInterrogatorControl("linerThickness"));
				Assert.False(interrogator.ContainsInterrogatorControl("linerDistalAttachment"));

				Click(interrogator, "linerMaterial", "tpe");
				// With tpe the attachment question stays hidden, and the catalogue already settles
				// on one liner.
				Assert.False(interrogator.ContainsInterrogatorControl("linerDistalAttachment"));
				Assert.Equal("LINER_TPE", ResultName(questioner));

				Click(interrogator, "linerMaterial", "silicone");
				// Silicone brings in both answers of the dependent question.
				Assert.True(interrogator.ContainsInterrogatorControl("linerDistalAttachment:0:1"));
				Assert.True(interrogator.ContainsInterrogatorControl("linerDistalAttachment:0:0"));

				Click(interrogator, "linerDistalAttachment", "1");
				Assert.Equal("LINER_PIN", ResultName(questioner));
			}
		}

		[Fact]
		public void FootFilter_GivesTheCriteriaOfTheTickedAnswers()
		{
			QAEngineHandler qaHandler = NewQAHandler("en");
			using (Interrogator interrogator = new Interrogator())
			{
				// As LLComponentEditor.PopulateFootFilter sets it up.
				QuestionFilter filter = qaHandler.CreateFilter("foot", interrogator);
				PropertyValueCollection baseCriteria = new PropertyValueCollection();
				baseCriteria.Add("validFor", "TT");
				filter.BaseCriteria = baseCriteria;
				filter.PatientMobility = 3;
				filter.Refresh();
				int changes = 0;
				// The handler is attached after Refresh, so the count holds only the click's
				// change, which must be exactly one.
				filter.FilterChanged += delegate { changes++; };

				Click(interrogator, "footMaterial", "carbon");

				Assert.Equal(1, changes);
				PropertyValueCollection criteria = filter.GetFilteringCriteria();
				// Only the ticked question yields a criterion: "material", grouped under the
				// question code and holding the single value "carbon".
				Assert.Equal(1, criteria.Count);
				PropertyValuePair material = criteria["material"];
				Assert.Equal("footMaterial", material.groupName);
				Assert.Equal(new object[] { "carbon" }, Values(material));
				PropertyValueCollection required = filter.GetFilteringRequiredProperties();
				Assert.True(required.propertyExists("material"));

				// The foot row keeps only the feet those criteria describe.
				IOptionSelectorQueryable engine = qaHandler.OSHandler.Engine;
				// The filter's criteria and required properties are run as an assembly query
				// against "FootAssemblies", and each returned foot must be carbon.
				OSAssemblyQueryResultSet feet = engine.performAssemblyQuery(engine.createAssemblyQuery(criteria, required), "FootAssemblies");
				Assert.NotEmpty(feet.QueriedAssemblies);
				foreach (OBAssembly foot in feet.QueriedAssemblies)
					Assert.Equal("carbon", foot.AssemblyProperties["material"].firstValue);

				// A multiple choice question left without an answer falls back to its answer for no selection.
				Question question = filter.Category.GetQuestionWithCode("footMaterial");
				Answer titan = question.GetAnswerWithCode("titan");
				question.AnswerIfNoSelectionMadeInMultipleChoiceSelection = titan;
				question.SelectAnswer(question.GetAnswerWithCode("carbon"));
				// Selecting and then deselecting carbon leaves no selection, so the fallback
				// answer titan becomes the selected one.
				question.DeselectAnswer(question.GetAnswerWithCode("carbon"));
				Assert.Equal(new[] { "titan" }, SelectedCodes(question));
				Assert.Same(titan, question.SelectedAnswer);
				Assert.True(titan.IsSelected);
			}
		}

		/// <summary>
		/// Unwraps each ValueItem to its raw value, so the criterion can be compared with a plain
		/// object array.
		/// </summary>
		private static object[] Values(PropertyValuePair pair)
		{
			List<object> values = new List<object>();
			foreach (ValueItem item in pair.values)
				values.Add(item.Value);
			return values.ToArray();
		}

		[Fact]
		public void Texts_AreTranslatedAndAnUnknownLanguageFallsBackToEnglish()
		{
			// "german" yields German texts for the category, the question and the answer.
			QAEngineHandler german = NewQAHandler("german");
			QuestionCategory socket = german.GetCategory("socket");
			Question material = socket.GetQuestionWithCode("socketMaterial");
			Assert.Equal("Schaft", socket.Description);
			Assert.Equal("Schaftmaterial", material.QuestionText);
			Assert.Equal("Laminat", material.GetAnswerWithCode("laminate").AnswerText);

			// The program's own setting "en" names no column of Translations.
			QAEngineHandler english = NewQAHandler("en");
			// The handler replaces the unknown "en" with "English", so English texts follow.
			Assert.Equal("English", english.QAEngine.Language);
			socket = english.GetCategory("socket");
			Assert.Equal("Socket", socket.Description);
			Assert.Equal("Laminate", socket.GetQuestionWithCode("socketMaterial").GetAnswerWithCode("laminate").AnswerText);
		}

		[Fact]
		public void PropertySelectionLoader_SavesTheSelectionsAndLoadsThemBack()
		{
			// The blob outlives both interrogators and is the only link between the two sessions.
			DataBlob blob = new DataBlob();
			using (Interrogator interrogator = new Interrogator())
			{
				Questioner questioner = NewQuestioner(NewQAHandler("en"), "socket", interrogator, false);
				questioner.RefreshForUserSelection();
				Click(interrogator, "socketMaterial", "laminate");
				Click(interrogator, "vacuum", "0");
				Assert.Equal("SOCKET_PTB", ResultName(questioner));
				// Saving reports success with true.
				Assert.True(new PropertySelectionLoader(questioner).SavePropertySelections(blob));
			}
			// The article name is stored under the category code in "Components", and each answer
			// under its question code in "socketPropertySelections".
			Assert.Equal("SOCKET_PTB", blob.GetJobValue("socket", null, "Component Selection", "Components"));
			Assert.Equal("laminate", blob.GetJobValue("socketMaterial", null, "Component Selection", "socketPropertySelections"));

			// A new session on the same job: the answers and the article come back from the blob.
			using (Interrogator interrogator = new Interrogator())
			{
				Questioner questioner = NewQuestioner(NewQAHandler("en"), "socket", interrogator, false);
				// Loading restores the answers, the article name and UserMadeChoice without any
				// click or refresh.
				Assert.True(new PropertySelectionLoader(questioner).LoadPropertySelections(blob));
				Assert.Equal("SOCKET_PTB", questioner.Category.SelectedArticleName);
				Assert.Equal(new[] { "laminate" }, SelectedCodes(questioner.Category.GetQuestionWithCode("socketMaterial")));
				Assert.Equal(new[] { "0" }, SelectedCodes(questioner.Category.GetQuestionWithCode("vacuum")));
				Assert.True(questioner.UserMadeChoice);

				// ResultingArticle is read only after Refresh. Up to here the loaded article is
				// checked through SelectedArticleName.
				questioner.Refresh();
				Assert.Equal("SOCKET_PTB", ResultName(questioner));
			}
		}
	}
}
