/*
 * Runs the catalogue engine against the sample database and checks its answers. Each test builds
 * criteria or required-property collections, runs them through performQuery or through
 * createAssemblyQuery then performAssemblyQuery, and compares names or property values with the
 * rows the sample holds. NewEngine opens a fresh engine per call, so flags such as IncludeObsolete
 * or preloaded caches matter only inside a test that keeps its own engine. Names turns either
 * result kind into an ordered list, so expectations can be written as sequences where order
 * matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The catalogue engine on the shipped sample catalogue (data/LLProstheticsConfig.sql).
	/// </summary>
	public class OSEngineTests
	{
		#region Helpers
		/// <summary>
		/// Returns a new engine on each call, so tests that change engine flags keep their own
		/// instance instead.
		/// </summary>
		private static OSEngine NewEngine()
		{
			return new OSEngine("localhost", "LLProstheticsConfig", "", "");
		}

		/// <summary>
		/// Assemblies are named by the first value of their "name" property and articles by
		/// ElementName. Any other element type fails the cast. The list keeps result order, so
		/// sequence asserts also check sorting.
		/// </summary>
		private static List<string> Names(ArrayList elements)
		{
			List<string> names = new List<string>();
			foreach (object element in elements)
			{
				if (element is OBAssembly)
					names.Add((string)((OBAssembly)element).AssemblyProperties["name"].firstValue);
				else
					names.Add(((PropertyValueCollection)element).ElementName);
			}
			return names;
		}

		private static List<string> Mobilities(PropertyValueCollection criteria)
		{
			// Queries the "Config" product's "Mobility Dependencies" component with no required
			// properties, so only the criteria shape the answer. The Like test below shows there
			// are four mobility rows.
			return Names(NewEngine().performQuery(criteria, null, "Config", "Mobility Dependencies").QueriedArticles);
		}
		#endregion

		#region Criteria
		[Fact]
		public void Criteria_CompareThePropertyWithTheValue()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			// With no comparison type given, the value must match: three of the four rows have
			// impact 2.
			criteria.Add("impact", 2);
			Assert.Equal(new[] { "MOBILITY_2", "MOBILITY_3", "MOBILITY_4" }, Mobilities(criteria));

			criteria = new PropertyValueCollection();
			criteria.Add("defaultImpact", 1, osComparisonType.greaterThan);
			Assert.Equal(new[] { "MOBILITY_4" }, Mobilities(criteria));

			criteria = new PropertyValueCollection();
			criteria.Add("mobility", 3, osComparisonType.LessThanOrEqualsTo);
			// The fourth argument gives this criterion its own key, so it sits beside the first
			// "mobility" entry. Ungrouped criteria are ANDed, so "at most 3 and not 1" leaves
			// mobilities 2 and 3.
			criteria.Add("mobility", 1, osComparisonType.notEqualTo, "notFirst");
			Assert.Equal(new[] { "MOBILITY_2", "MOBILITY_3" }, Mobilities(criteria));

			criteria = new PropertyValueCollection();
			// The lower-case pattern is expected to match all four upper-case names.
			criteria.Add("name", "mobility_%", osComparisonType.Like);
			Assert.Equal(4, Mobilities(criteria).Count);

			criteria = new PropertyValueCollection();
			// No mobility row passes the plain comparison, while the OrNull form below admits all
			// four, so these rows carry no linerSize.
			criteria.Add("linerSize", 20, osComparisonType.integerOrLess);
			Assert.Empty(Mobilities(criteria));

			criteria = new PropertyValueCollection();
			criteria.Add("linerSize", 20, osComparisonType.integerOrLessOrNull);
			Assert.Equal(4, Mobilities(criteria).Count);
		}

		[Fact]
		public void Criteria_InOneGroupAreOred_TheRestAnded()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			// Both entries share the group "ends", so they are ORed: mobility 1 or 4.
			criteria.Add("mobility", 1, "first").groupName = "ends";
			criteria.Add("mobility", 4, "last").groupName = "ends";
			Assert.Equal(new[] { "MOBILITY_1", "MOBILITY_4" }, Mobilities(criteria));

			// The same collection gains an ungrouped criterion, which is ANDed with the group as a
			// whole. Of the two ends, only MOBILITY_1 has defaultImpact 1.
			criteria.Add("defaultImpact", 1);
			Assert.Equal(new[] { "MOBILITY_1" }, Mobilities(criteria));
		}

		[Fact]
		public void AssemblyCriteria_RefuseFeetByWeightAndFindEveryFootSize()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			criteria.Add("validFor", "TT");
			criteria.Add("side", "l");
			criteria.Add("FootSize", 26);
			criteria.Add("MaxWeight", 80.0, osComparisonType.GreaterThanOrEqual);
			// The two availableIn entries form the "country" group, so a foot listed for DE or for
			// all passes. The other criteria must all hold.
			criteria.Add("availableIn", "DE", "availableInSpecific").groupName = "country";
			criteria.Add("availableIn", "all", "availableInGeneral").groupName = "country";

			OSEngine engine = NewEngine();
			// The query has no required properties and runs on the FootAssemblies set.
			OSAssemblyQueryResultSet feet = engine.performAssemblyQuery(engine.createAssemblyQuery(criteria, null), "FootAssemblies");

			Assert.Equal(new[] { "F_STD", "F_MISMATCH" }, Names(feet.QueriedAssemblies));
		}
		#endregion

		#region Results
		[Fact]
		public void SortOrders_FollowTheirPriorities()
		{
			PropertyValueCollection required = new PropertyValueCollection();
			// Lower sortPriority sorts first, so defaultImpact descending puts MOBILITY_4 ahead
			// and mobility ascending orders the rest.
			required.Add("defaultImpact", sortOrder.descending).sortPriority = 0;
			required.Add("mobility", sortOrder.ascending).sortPriority = 1;
			Assert.Equal(new[] { "MOBILITY_4", "MOBILITY_1", "MOBILITY_2", "MOBILITY_3" },
				Names(NewEngine().performQuery(null, required, "Config", "Mobility Dependencies").QueriedArticles));

			// A priority of -1 comes before 0, so mobility ascending now decides first and gives 1
			// to 4 in order.
			required["mobility"].sortPriority = -1;
			Assert.Equal(new[] { "MOBILITY_1", "MOBILITY_2", "MOBILITY_3", "MOBILITY_4" },
				Names(NewEngine().performQuery(null, required, "Config", "Mobility Dependencies").QueriedArticles));
		}

		[Fact]
		public void DistinctProperties_KeepTheFirstElementOfEachValue()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			criteria.Add("orderFormAlternativesBase", "99B2");
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add("size", sortOrder.ascending);
			// With distinct set, one element per orderFormAlternativesBase value survives. After
			// sorting by size ascending, that element is DONNING_SMALL.
			required.Add("orderFormAlternativesBase").distinct = true;

			OSArticleQueryResultSet results = NewEngine().performQuery(criteria, required, "Lower Limb Prosthesis", "Additional", true);

			Assert.Equal(new[] { "DONNING_SMALL" }, Names(results.QueriedArticles));
		}

		[Fact]
		public void RequiredProperties_ComeUnderTheirKeys_TypedAsDeclared()
		{
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add("downConnector");
			required.Add("linerSize");
			required.Add("systemHeight");
			required.Add("forHarmony");
			// The pair reads the displayName_English column but files its value under the key
			// displayName.
			required.Add(new PropertyValuePair("displayName_English", "displayName"));
			// An unknown required property still gets an entry, with no values, as the last assert
			// checks.
			required.Add("noSuchProperty");

			OSArticleQueryResultSet results = NewEngine().performQuery("Lower Limb Prosthesis", "Inner Liners", "liner_cushion", required);

			PropertyValueCollection liner = Assert.Single(results.QueriedArticles) as PropertyValueCollection;
			// id, name and componentTypeName come back although they were not requested. Each
			// value keeps its declared type: int, string, double and bool.
			Assert.Equal(1001, liner["id"].firstValue);
			Assert.Equal("LINER_CUSHION", liner["name"].firstValue);
			Assert.Equal("Inner Liners", liner["componentTypeName"].firstValue);
			Assert.Equal("liner_no_locking_m", liner["downConnector"].firstValue);
			Assert.Equal(26, liner["linerSize"].firstValue);
			Assert.Equal(6.0, liner["systemHeight"].firstValue);
			Assert.Equal(false, liner["forHarmony"].firstValue);
			Assert.Equal("Cushion liner", liner["displayName"].firstValue);
			Assert.Empty(liner["noSuchProperty"].values);
		}

		[Fact]
		public void MultiValuedProperties_ReturnEveryValue()
		{
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add("connectsTo");

			// The result set's indexer returns the article directly. Its connectsTo property holds
			// more than one value.
			PropertyValueCollection connector = NewEngine().performQuery("Connectors", "Connectors", "pyramid_f", required)[0];

			Assert.True(connector["connectsTo"].ContainsValue("liner_no_locking_m"));
			Assert.True(connector["connectsTo"].ContainsValue("pyramid_m"));
		}
		#endregion

		#region Assemblies
		[Fact]
		public void AssemblyQuery_ReturnsPropertiesAndContentsInOrder()
		{
			OSEngine engine = NewEngine();
			PropertyValueCollection criteria = new PropertyValueCollection();
			criteria.Add("name", "K_STD");
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add("rotationCentre");
			required.Add("includesTube");
			IAssemblyQueryBuilder query = engine.createAssemblyQuery(criteria, required);
			PropertyValueCollection articleProperties = new PropertyValueCollection();
			articleProperties.Add("catalogueCode");
			// Sets the properties fetched for each article inside the assembly, apart from the
			// assembly's own required properties.
			query.DefaultComponentRequiredProperties = articleProperties;

			OBAssembly knee = engine.performAssemblyQuery(query, "KneeAssemblies")[0];

			Assert.Equal(11, knee.ID);
			Assert.Equal(false, knee.AssemblyProperties["obsolete"].firstValue);
			Assert.Equal(10.0, knee.AssemblyProperties["rotationCentre"].firstValue);
			Assert.Equal(false, knee.AssemblyProperties["includesTube"].firstValue);
			// Contents keep their order: the joint article first, then the nested assembly.
			PropertyValueCollection joint = (PropertyValueCollection)knee.Contents[0];
			Assert.Equal("C3R60", joint["catalogueCode"].firstValue);
			Assert.Equal("Knee Joints", joint["componentTypeName"].firstValue);
			OBAssembly nested = (OBAssembly)knee.Contents[1];
			Assert.Equal("KA_ROTATION", nested.AssemblyProperties["name"].firstValue);
			// Names gives each article's name rather than its catalogueCode, so the joint appears
			// here as 3R60, not C3R60.
			Assert.Equal(new[] { "3R60", "4R57" }, Names(knee.AllContainedArticles));
			Assert.Equal(true, ((PropertyValueCollection)nested.Contents[0])["isOptionalContent"].firstValue);
		}

		[Fact]
		public void ObsoleteElements_AreHiddenUnlessIncluded()
		{
			OSEngine engine = NewEngine();
			PropertyValueCollection criteria = new PropertyValueCollection();
			criteria.Add("name", "F_OLD");
			// The query is built once, before IncludeObsolete changes, yet returns F_OLD
			// afterwards, so the flag is read when the query runs.
			IAssemblyQueryBuilder query = engine.createAssemblyQuery(criteria, null);

			Assert.Equal(0, engine.performAssemblyQuery(query, "FootAssemblies").ResultCount);
			Assert.Equal(0, engine.performQuery("Lower Limb Prosthesis", "Feet", "1E05", null).ResultCount);

			engine.IncludeObsolete = true;
			Assert.Equal(true, engine.performAssemblyQuery(query, "FootAssemblies")[0].AssemblyProperties["obsolete"].firstValue);
			Assert.Equal(1, engine.performQuery("Lower Limb Prosthesis", "Feet", "1E05", null).ResultCount);
		}

		[Fact]
		public void FindFirstAssemblyContainingArticles_MatchesExactlyWhenAsked()
		{
			OSEngine engine = NewEngine();

			// Loose matching finds S_TUBE first for 2R57. Exact matching moves the answer to S_AK.
			// No structural assembly holds 1E10, which gives null.
			Assert.Equal("S_TUBE", engine.FindFirstAssemblyContainingArticles("StructuralAssemblies", new string[] { "2R57", null }, false).AssemblyProperties["name"].firstValue);
			Assert.Equal("S_AK", engine.FindFirstAssemblyContainingArticles("StructuralAssemblies", new string[] { "2R57" }, true).AssemblyProperties["name"].firstValue);
			Assert.Null(engine.FindFirstAssemblyContainingArticles("StructuralAssemblies", new string[] { "1E10" }, false));
		}
		#endregion

		#region Catalogue
		[Fact]
		public void Properties_AreKnownWhateverTheirCase_AndUnqueryableOnesAreRemoved()
		{
			OSEngine engine = NewEngine();
			// Property names match regardless of case. displayName_en is not a catalogue property.
			Assert.True(engine.CheckPropertyExists("CatalogueCode"));
			Assert.False(engine.CheckPropertyExists("displayName_en"));

			PropertyValueCollection criteria = new PropertyValueCollection();
			criteria.Add("imageCode", "img1E10");
			criteria.Add("image", new byte[0]);
			criteria.Add("esGreyed-physical", true);
			// Edits the collection in place: the image and esGreyed-physical entries are dropped
			// and imageCode is kept.
			engine.RemoveUnqueryableProperties(criteria);
			Assert.Equal(1, criteria.Count);
			Assert.True(criteria.propertyExists("imageCode"));
		}

		[Fact]
		public void ComponentsAndDisplayLevels_ComeInCatalogueOrder()
		{
			OSEngine engine = NewEngine();
			Assert.Equal(new[] { "Mobility Dependencies", "SupportedCountries", "ExceptionalPriorities" }, engine.GetComponentsBelongingToProduct("Config"));
			Assert.Equal(new object[] { "main", "adapter", "tube" }, engine.QueryDisplayLevels().ToArray());
		}

		[Fact]
		public void ReleaseVersionAndDate_ComeFromDBConfig()
		{
			OSEngine engine = NewEngine();
			Assert.Equal("0001.0002", engine.GetDBReleaseVersion());
			Assert.Equal(new DateTime(2024, 3, 1), engine.GetDBReleaseDate());
		}

		[Fact]
		public void PreloadedCache_GivesTheSameAnswers()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			criteria.Add("MaxWeight", 80.0, osComparisonType.GreaterThanOrEqual);
			OSEngine engine = NewEngine();
			List<string> uncached = Names(engine.performAssemblyQuery(engine.createAssemblyQuery(criteria, null), "KneeAssemblies").QueriedAssemblies);

			engine.BeginPreloadingCaches();
			List<string> cached = Names(engine.performAssemblyQuery(engine.createAssemblyQuery(criteria, null), "KneeAssemblies").QueriedAssemblies);
			engine.StopPreloadingCaches();

			// Stopping the preload leaves caching switched on. The cached run matches the uncached
			// one element for element.
			Assert.True(engine.cacheEnabled);
			Assert.Equal(new[] { "K_STD", "K_MISMATCH" }, uncached);
			Assert.Equal(uncached, cached);
		}

		[Fact]
		public void InitOSHandlerFromBlob_SharesTheBlobsEngine()
		{
			DataBlob blob = new DataBlob();
			OptionSelectorHandler first = DBInitialiser.InitOSHandlerFromBlob(blob, "localhost", "LLProstheticsConfig", "", "");
			OptionSelectorHandler second = DBInitialiser.InitOSHandlerFromBlob(blob, "localhost", "LLProstheticsConfig", "", "");

			Assert.IsType<OSEngine>(first.Engine);
			// The first call stores its engine in the blob under "osEngine", and the second call
			// gets that same engine back.
			Assert.Same(first.Engine, second.Engine);
			Assert.Same(first.Engine, blob.GetStateValue("osEngine"));
		}

		[Fact]
		public void UnknownDatabase_IsNotFound()
		{
			// The constructor itself throws, before any query is made.
			Assert.Throws<DatabaseNotFoundException>(() => new OSEngine("localhost", "NoSuchCatalogue", "", ""));
		}
		#endregion
	}
}
