using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
	/// <summary>
	/// Displays the &quot;Compatibility Mode&quot; message as well as a
	/// summary of all Article Lines that came to come in via Compatibility
	/// Mode.
	/// </summary>
	public partial class ComponentCompatibilityModeSummary : UserControl {
		#region Private Fields

		private IDataAccessible jobBlob;
		private OptionSelectorHandler osHandler;
		private string osProductName;
		#endregion

		#region Editor Events

		/// <summary>
		/// This event is invoked when this user control says that we need to
		/// simply restart doing component editing from beginning too end.
		/// Eg, the user has just said that s/he wants to &quot;Restart the
		/// Component Selection&quot; process.
		/// </summary>
		public event EventHandler RestartComponentSelectionRequested;
		#endregion

		#region Constructors/Init
		/// <summary>
		/// Used for display purposes only.
		/// </summary>
		private string discontinuedText = "DISCONTINUED";
		/// <summary>
		/// Basic constructor.
		/// </summary>
		public ComponentCompatibilityModeSummary() {
			InitializeComponent();
		}

		/// <summary>
		/// Constructor setting the properties required to actually retrieve
		/// component article information.
		/// </summary>
		/// <param name="jobBlob">The job blob that contains the components.
		/// </param>
		/// <param name="osHandler">The OptionSelectorHandler associated with
		/// this job.</param>
		/// <param name="osProductName">The Product Name that was selected on
		/// SummaryForm (main handler)</param>
		public ComponentCompatibilityModeSummary(IDataAccessible jobBlob, OptionSelectorHandler osHandler, string osProductName) {
			InitializeComponent();
			// Init can also be called later on an instance built with the default constructor. The
			// list is built only by Init.
			Init(jobBlob, osHandler, osProductName);
		}

		/// <summary>
		/// Initializes the information in this Component Compatibility Mode 
		/// Summary User Control with the specified jobBlob and
		/// OptionSelectorHandler.
		/// </summary>
		/// <param name="jobBlob">The job blob that contains the components.
		/// </param>
		/// <param name="osHandler">The OptionSelectorHandler associated with
		/// this job.</param>
		/// <param name="osProductName">The Product Name that was selected on
		/// SummaryForm (main handler)</param>
		public void Init(IDataAccessible jobBlob, OptionSelectorHandler osHandler, string osProductName) {
			this.jobBlob = jobBlob;
			this.osHandler = osHandler;
			this.osProductName = osProductName;
			// The list is skipped when the control is hosted in the designer.
			if(!DesignMode) {
				PopulateComponentCompatibilityList();
			}
		}
		#endregion

		#region Initialization Methods
		/// <summary>
		/// Populates the Component Compatibility List
		/// </summary>
		private void PopulateComponentCompatibilityList() {
			string toDisplay = "";
			// The box is cleared first and filled only once at the end, so a failed lookup leaves
			// it empty rather than partly filled.
			txtCompatibilityModeComponentsSummary.Text = "";
			// Obsolete articles must be found here, because imported components may reference
			// discontinued articles. The finally block resets the flag so later queries on the
			// shared engine exclude them again, even if a query throws.
			osHandler.Engine.IncludeObsolete = true;
			try {
				System.Collections.ArrayList cmpPackages = jobBlob.QueryPackages(@"CompatibleComponents");
				// With no compatible packages or no product name, the summary stays empty.
				if(cmpPackages != null && osProductName != null && osProductName != "") {
					foreach(IPackage p in cmpPackages) {
						string artName = (string)jobBlob.GetJobValue("articleName", "", p);
						string compType = (string)jobBlob.GetJobValue("componentTypeName", "", p);
						// Packages missing either the article name or the component type are
						// skipped without any mark in the list.
						if(artName != "" && compType != "") {
							PropertyValueCollection requestProperties = new PropertyValueCollection();
							requestProperties.Add("catalogueCode");
							requestProperties.Add("articleNumber");
							OSArticleQueryResultSet results = osHandler.Engine.performQuery(osProductName, compType, artName, requestProperties);
							// Only an exact single match is listed; articles with no match or
							// several matches are left out.
							if(results.ResultCount == 1) {
								//Went ahead and resolved article for its display names and such
								osHandler.SetArticleDisplayNames(results.ResultingElements);
								PropertyValueCollection articleResult = results[0];
								// A missing obsolete property counts as a current article.
								if(articleResult.propertyExists("obsolete") && (bool)articleResult["obsolete"].getFirstValueOrDefault(false)) {
									//Obsolete Article encountered
									toDisplay += discontinuedText+":\t";
								} else {
									// Two tabs keep current rows in line with discontinued ones,
									// e.g. "DISCONTINUED:\t1234: Name" versus "\t\t1234: Name".
									toDisplay += "\t\t";
								}
								if(articleResult.propertyExists("articleNumber")) {
									// A missing article number shows as " --- ", so every row
									// keeps the "number: name" shape.
									toDisplay += articleResult["articleNumber"].getFirstValueOrDefault(" --- ")+": ";
								} else {
									toDisplay += " --- : ";
								}
								if(articleResult.propertyExists("displayName")) {
									toDisplay += articleResult["displayName"].getFirstValueOrDefault("")+ Environment.NewLine;
								} else {
									toDisplay += Environment.NewLine;
								}
							}
						}

					}
				}
			} finally {
				osHandler.Engine.IncludeObsolete = false;
			}
			txtCompatibilityModeComponentsSummary.Text = toDisplay;
			osHandler.Engine.IncludeObsolete = false;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// The title text that appears at the top of the compatibility mode
		/// summary.
		/// </summary>
		public string TitleText {
			get {
				return lblCompatibilityModeTitle.Text;
			}
			set {
				lblCompatibilityModeTitle.Text = value;
			}
		}

		/// <summary>
		/// The explanation message text to go in that large text field.
		/// This part of the control is considerably wider than it is tall.
		/// </summary>
		public string ExplanationText {
			get {
				return lblCompatibilityModeExplanation.Text;
			}
			set {
				lblCompatibilityModeExplanation.Text = value;
			}
		}

		/// <summary>
		/// The text that appears on the Submit Button that we want to give the
		/// user so that (s)he can &quot;Restart Selections&quot;.
		/// </summary>
		public string ButtonText {
			get {
				return btnRestartComponentSelection.Text;
			}
			set {
				btnRestartComponentSelection.Text = value;
			}
		}

		/// <summary>
		/// The text which heads the list of components in our editor summary.
		/// </summary>
		public string ListHeadingText {
			get {
				return lblListHeading.Text;
			}
			set {
				lblListHeading.Text = value;
			}
		}

		/// <summary>
		/// A text that is used so a reader can know that the component has
		/// been discontinued.
		/// </summary>
		public string DiscontinuedText {
			get {
				return discontinuedText;
			}
			set {
				// The list is built with this text during Init, so set it before Init. Changing it
				// afterwards does not rebuild a summary that is already shown.
				discontinuedText = value;
			}
		}

		/// <summary>
		/// Allows access to the summary text that the editor has created.
		/// </summary>
		public string SummaryText {
			get {
				return txtCompatibilityModeComponentsSummary.Text;
			}
		}
		#endregion
		
		#region Button and Event Handlers
		/// <summary>
		/// Handles the user requesting a reset.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnRestartComponentSelection_Click(object sender, EventArgs e) {
			OnRequestRestart();
		}

		/// <summary>
		/// Triggers an event that tells the user control's host that the user
		/// requested that selection process be restarted from scratch.
		/// </summary>
		private void OnRequestRestart() {
			// With no subscribers, the click does nothing.
			if(RestartComponentSelectionRequested != null) {
				RestartComponentSelectionRequested(this, EventArgs.Empty);
			}
		}
		#endregion

	}
}
