using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editor2;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Specification and measurments entry editor.  Contains 
	/// Note: The purpose of this class is exclusively for code re-usability purposes
	/// I.e. everything in this class and TTSpec_UI is solely
	/// so that we can share code between editors
	/// This layer of code re-use was decided against when applications where
	/// physically together as a single 'delivery' however now is being re-introduced
	/// because applications are now split into 'deliveries'.
	/// </summary>
	public partial class SpecContainer : Editor2
	{
		private bool jobCreatedFromFax;
		/// <summary>
		/// Both child editors stay null unless a subclass assigns them through the properties
		/// below. Every forwarding method checks for null and skips a missing child.
		/// </summary>
		private ESSpecification esSpecificationControl;
		private IEditor measurementsControl;
		protected MELTAZA.ELNOREN.Data.IOBTranslation translation;
		protected OBHeadedPanel obhpComponentSelection;
		protected OBHeadedPanel obhpMeasurements;
		protected OBTextBox txtCustomerReference;
		private MeasurementUnit displayUnit;

		public SpecContainer() : base()
		{
			InitializeComponent();

			// The field is set directly, so ChangeDisplayUnit is not called for the starting unit.
			displayUnit = MeasurementUnit.Metric;
			translation = null;
			this.InitCI();
		}

		#region properties

		public override string MyDisplayName
		{
			get { return this.GetTranslation(1000L); }
		}

		public override string MyName
		{
			get { return "Specification"; }
		}

		protected override string TextDBFilename
		{
			get { return "SpecContainerText.dat"; }
		}

		protected override bool TextDBXML
		{
			get { return true; }
		}

		/// <summary>
		/// Needs to be passed to the ESSpecification, this is the app name 'known' by the API
		/// </summary>
		protected virtual string ApplicationName
		{
			get { return ""; }
		}

		/// <summary>
		/// Gets the ESS mode from the ES spec this class is wrapping
		/// </summary>
		protected virtual ESMode ESMode
		{
			get { return ESMode.External; }
		}
		protected virtual string PrintingSpecificationType
		{
			get { return MyName; }
		}
		protected bool JobCreatedFromFax
		{
			get { return jobCreatedFromFax; }
			set { jobCreatedFromFax = value; }
		}
		protected ESSpecification ESSpecificationControl
		{
			get { return esSpecificationControl; }
			set { esSpecificationControl = value; }
		}
		protected IEditor MeasurementsControl
		{
			get { return measurementsControl; }
			set { measurementsControl = value; }
		}
		
		public MeasurementUnit DisplayUnit
		{
			get { return displayUnit; }
			set 
			{ 
				// ChangeDisplayUnit runs only on a real change, so assigning the current unit
				// again does not refresh anything.
				if (displayUnit != value)
				{
					displayUnit = value;
					this.ChangeDisplayUnit();
				}
			}
		}
		#endregion
		
		#region event handlers

		/// <summary>
		/// Only the active tab flushes its measurements values into the blob. An inactive tab
		/// leaves the blob as it is.
		/// </summary>
		private void ESSpecificationControl_UpToDateBlobInfoRequired(object sender, EventArgs e)
		{
			//Are we the active tab? If we are the active tab we should 
			//'refresh' our control values from our (homely) controls.

			//If the active tab was the Spec control, just in case this funcitonality is needed
			//the Spec doesn't even have a ControlValuesToJobData(..) .. but the stretch
			//measurements does, hence this event being raised by the spec control
			if(this.MeasurementsControl != null && IsActive)
				MeasurementsControl.ControlValuesToJobData();
		}

		private void mnuDebugSkipSpecificationValidation_Click(object sender, EventArgs e)
		{
			// The Debug menu is created hidden, so this toggle can only be used once something
			// makes that menu visible.
			mnuDebugSkipSpecificationValidation.Checked = !mnuDebugSkipSpecificationValidation.Checked;
		}

		#endregion


		#region OBC.CAFS.Editor2 over ride methods   -> Public/Property/'Install'
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Help forwarding is wired only here, so a child assigned after the control has loaded
			// never forwards its context help requests.
			this.InitEventHandlers();
		}

		private void InitEventHandlers()
		{
			// Bug 8082 - need to include error messages from CSpecification
			if(this.ESSpecificationControl != null)
				this.ESSpecificationControl.ContextHelpRequest +=
					new EventHandler<ContextHelpRequestEventArgs>(ESSpecificationControl_ContextHelpRequest);
			if(this.MeasurementsControl != null)
				this.MeasurementsControl.ContextHelpRequest +=
					new EventHandler<ContextHelpRequestEventArgs>(MeasurementsControl_ContextHelpRequest);
		}

		void MeasurementsControl_ContextHelpRequest(object sender, ContextHelpRequestEventArgs e)
		{
			OnContextHelpRequest(e);
		}

		void ESSpecificationControl_ContextHelpRequest(object sender, ContextHelpRequestEventArgs e)
		{
			OnContextHelpRequest(e);
		}

		///<summary>
		///The client has just made this tab visible, and information should be loaded
		///into the GUI (this step may happen on the first, many, or no occasions that the
		///tab is visible.
		///</summary>
		///<param name="previousActiveTabName">Could be the empty string, across the app name of the previous tab</param>
		public override void BecomeActive(string previousActiveTabName)
		{
			// The base runs first, then the measurements control, then the spec control.
			// BecomeInactive uses the same order.
			base.BecomeActive (previousActiveTabName);
			if (this.MeasurementsControl != null)
				MeasurementsControl.BecomeActive(previousActiveTabName);
			if( this.ESSpecificationControl != null)
				ESSpecificationControl.BecomeActive(previousActiveTabName);
		}

		///<summary>
		///The client has just made the tab become invisible, the tab is now the
		///control that was just visible, and the client is about to close - this would
		///be an opportunity to, e.g. ask for validation with unavoidable invalid data, 
		///prior to setting the tab inactive.
		///</summary>
		///<param name="nextActiveTabName">Could be the empty string, across the app name of next tab</param>
		public override void BecomeInactive(string nextActiveTabName)
		{
			base.BecomeInactive (nextActiveTabName);
			if (this.MeasurementsControl != null)
				MeasurementsControl.BecomeInactive(nextActiveTabName);
			if( this.ESSpecificationControl != null)
				ESSpecificationControl.BecomeInactive(nextActiveTabName);
		}

		public override System.Collections.ArrayList GetRequiredMenus()
		{
			ArrayList menus = base.GetRequiredMenus();

			// A null base result means no menus at all, and child menus are then dropped too.
			if (menus!=null)
			{
				if (this.ESSpecificationControl != null)
					menus.AddRange(this.ESSpecificationControl.GetRequiredMenus());
				if (this.MeasurementsControl != null)
					menus.AddRange(this.MeasurementsControl.GetRequiredMenus());
			}
			
			return menus;
		}

		public override bool CompleteJobInitialisation()
		{
			bool bResult = base.CompleteJobInitialisation ();

			// We used to do exactly the same as JobDataToControlValues at this point,
			// but bad things happen calling SetColumn and SetText before the GUI window has
			// a handle (and there's no way to stop the user calling this function first),
			// so for safety I've created this new method. I've moved the GUI defaults
			// to the InitialiseGUI function. But do we really need this extra refresh at all? 
			// If so, what handle bugs does it fix?
			if (this.MeasurementsControl != null)
				bResult &= this.MeasurementsControl.CompleteJobInitialisation();
			if (this.ESSpecificationControl != null)
				bResult &= this.ESSpecificationControl.CompleteJobInitialisation();

			return bResult;
		}

		public override bool ControlValuesToJobData()
		{
			bool bResult;

			//call the base - we want to honour the 
			//DatablobAPI library funcitonalitity
			bResult =  base.ControlValuesToJobData();

			//Truncate reference and refresh Gui
			this.txtCustomerReference.Text = TruncateJobRef(txtCustomerReference.Text);

			//Spec handles this field, only save it if it has changed
			string sTmpJobRef = this.MyDataBlob.GetParentValue(ParentDataLevel.Job, "CustomersJobRef") as string;
			// The previous reference is read above before this call overwrites it. If that read
			// moved below here, the comparison would always match and the job-level copy used by
			// job search would never be updated.
			this.MyDataBlob.SetParentValue(ParentDataLevel.Job, 
				"CustomersJobRef", txtCustomerReference.Text);
			// A missing stored reference counts as changed, so the first save of a job always
			// writes the job-level value.
			if (sTmpJobRef == null || sTmpJobRef != txtCustomerReference.Text)
			{
				SetJobValue("CustomersJobRef", txtCustomerReference.Text); // or it will never be seen by job search!
			}


			if (this.MeasurementsControl != null)
				bResult &= this.MeasurementsControl.ControlValuesToJobData();
			if (this.ESSpecificationControl != null)
				bResult &= this.ESSpecificationControl.ControlValuesToJobData();

			return bResult;
		}

		public override ICollection<string> GetValidLanguagesForEditor()
		{
			ICollection<string> sViableLanguages = base.GetValidLanguagesForEditor();

			ICollection<string> sLanguageChoice1 = null;
			ICollection<string> sLanguageChoice2 = null;

			if(measurementsControl != null)
			{
				// The execution path is pushed to the child before it is asked, so it answers for
				// the same path as this editor.
				measurementsControl.ExecutionPath = ExecutionPath;
				sLanguageChoice2 = measurementsControl.GetValidLanguagesForEditor();
			}
			
			if(esSpecificationControl != null)
			{
				esSpecificationControl.ExecutionPath = ExecutionPath;
				sLanguageChoice1 = esSpecificationControl.GetValidLanguagesForEditor();
			}
			//Validate Request!
			List<string> sValidLanguages = new List<string>();

			// A language is kept only if the base list has it and every child that exists also
			// lists it. Base {en, de, fr}, measurements {en, de} and spec {de, fr} give {de}. With
			// neither child the result is empty, not the base list.
			foreach(string sStr in sViableLanguages)
			{
					if(sLanguageChoice2 != null && sLanguageChoice1 != null)
					{
						if(sLanguageChoice2.Contains(sStr) && sLanguageChoice1.Contains(sStr))
						{
							sValidLanguages.Add(sStr);
						}
					}
					else if (sLanguageChoice2 != null)
					{
						if(sLanguageChoice2.Contains(sStr))
						{
							sValidLanguages.Add(sStr);
						}
					}
					else
					{
						if(sLanguageChoice1 != null)
						{
							if(sLanguageChoice1.Contains(sStr))
							{
								sValidLanguages.Add(sStr);
							}
						}
					}
			}
			return sValidLanguages;
		}

		public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
		{
			ValidStatus vsResult;

			//Get base result
			vsResult = base.ControlValuesValid(controls);

			if (this.MeasurementsControl != null)
			{
				ValidStatus vsFromMeasurementsControl = this.MeasurementsControl.ControlValuesValid(controls);
				vsResult = GetCombinedStatus(vsResult, vsFromMeasurementsControl);
			}

			if (this.ESSpecificationControl != null)
			{
				ValidStatus vsSpec = this.ESSpecificationControl.ControlValuesValid(controls);
				vsResult = GetCombinedStatus(vsResult, vsSpec);
			}

			//Bug 10665 - Skip Validation
			if (this.mnuDebugSkipSpecificationValidation.Checked)
			{
				// With the debug option checked, Invalid becomes Warning plus one extra message,
				// and Warning becomes Valid. Messages the child controls already added to the
				// collection stay in it.
				if (vsResult == ValidStatus.Invalid)
				{
					controls.AddInvalidElement("TAB VALIDATION SKIPPED IN DEBUG MODE -- " +
						"Use the Debug | Skip Specification Validation menu to re-enable validation");
					return ValidStatus.Warning;
				}
				else
				{
					return ValidStatus.Valid;
				}
			}

			return vsResult;
		}

		/// <summary>
		/// Return all of the translations that are required to display the reports
		/// that this editor will need to display. 
		/// </summary>
		public override PrintableReportDetails[] GetPrintableReportDetails()
		{
			// Only one report is offered, under this editor's display name.
			PrintableReportDetails[] detailsArray = new PrintableReportDetails[1];
			PrintableReportDetails details;

			// Spec control will provide reports that we require
			// Patient Measurements can be provided by the SpecControl or the
			// Measurements control if those extra controls exist. Only one is covered for now
			details = new PrintableReportDetails(this, "PatientMeasurements", this.MyDisplayName);
			details.SelectionDisplayOrder = 100;
			detailsArray[0] = details;
			
			return detailsArray;
		}

		/// <summary>
		/// Return all of the user states that are stored historically that the editors require
		/// i.e. not just the editor that this editor control is representing like the overriden BecomeActive
		/// </summary>
		public override ArrayList HistoricalPropertiesRequired()
		{
			ArrayList alResult = base.HistoricalPropertiesRequired();
			ArrayList alHistoricalFromESSpec = null;
			if (this.ESSpecificationControl != null)
				alHistoricalFromESSpec = this.ESSpecificationControl.HistoricalPropertiesRequired();
			ArrayList alHistoricalFromMeasurementsControl = null;
			if (this.MeasurementsControl != null)
				alHistoricalFromMeasurementsControl = this.MeasurementsControl.HistoricalPropertiesRequired();

			// When neither child returns anything, the base result is returned unchanged, even if
			// it is null. A new list is made only when the base gave null and a child has items.
			// Otherwise the children's items are appended to the list the base returned.
			if (alHistoricalFromESSpec != null ||
				alHistoricalFromMeasurementsControl != null)
			{
				//We have something to return
				if (alResult == null)
					alResult = new ArrayList();

				if (alHistoricalFromESSpec != null)
					alResult.AddRange(alHistoricalFromESSpec);
				if (alHistoricalFromMeasurementsControl != null)
					alResult.AddRange(alHistoricalFromMeasurementsControl);
			}
			return alResult;
		}

		/// <summary>
		/// This method shall be called once from the execution control directly after
		/// the client application has been loaded, it is called once to allow the
		/// creation and setting of any controls or properties which this editor / GUI
		/// constrol may  require.
		/// </summary>
		/// <returns>True on success</returns>
		///
		public override bool Initialise()
		{
			bool initSuccess = base.Initialise();

			// Initialise the main controls - NB must be done AFTER base.Initialise()
			// as that sets up the executioon path and language and OB root path

			if (this.MeasurementsControl != null)
			{
				this.MeasurementsControl.Language = this.Language;
				this.MeasurementsControl.CountryID = this.CountryID;
				this.MeasurementsControl.ExecutionPath = this.ExecutionPath;
				this.MeasurementsControl.CommonAppSettings =  this.CommonAppSettings;
				// &= rather than && lets every child still initialise after an earlier failure.
				// The result is false if any part fails.
				initSuccess &= this.MeasurementsControl.Initialise();
			}
			
			if (this.ESSpecificationControl != null)
			{
				this.ESSpecificationControl.Language = this.Language;
				this.ESSpecificationControl.CountryID = this.CountryID;
				this.ESSpecificationControl.ExecutionPath = ExecutionPath;
				this.ESSpecificationControl.CommonAppSettings =  this.CommonAppSettings;
				// The spec control takes its mode from the ESMode property, so a subclass picks
				// the mode by overriding that property.
				initSuccess &= this.ESSpecificationControl.Initialise(this.ESMode);
			}

			return initSuccess;
		}

		/// <summary>
		/// This method shall be called from the execution control directly after
		/// Initialise() has occurred for every WorkingEditor derived control - BUT after
		/// the JobDataBlob has properly been set.
		/// </summary>
		/// <returns>True on success</returns>
		/// 
		public override bool JobDataToControlValues()
		{
			bool bResult;

			//call the base - we want to honour the 
			//DatablobAPI library funcitonalitity
			bResult =  base.JobDataToControlValues();

			// This makes sure an order exists before the child controls load job data.
			this.InitialiseOrder();

			//State - this must be established on receipt of Blob - dictates functionality
			bool bB1Mode = (bool) this.GetStateValue("B1Mode", false);
			// A missing B1Mode state defaults to false, which leaves the reference editable.
			this.txtCustomerReference.ReadOnly = bB1Mode;

			// The "as" cast yields null when the value is missing or not a string, and the text
			// box then shows empty text.
			this.txtCustomerReference.Text = this.MyDataBlob.GetParentValue(ParentDataLevel.Job, "CustomersJobRef") as string;

			// Used to decide if we are allowed to edit the basic tbas
			jobCreatedFromFax = (bool)GetJobValue("JobCreatedFromFax", false);

			if (this.MeasurementsControl != null)
				this.MeasurementsControl.JobDataToControlValues();
			if (this.ESSpecificationControl != null)
				this.ESSpecificationControl.JobDataToControlValues();

			return bResult;
		}

		public override ValidStatus JobDataValid(IInvalidElementCollection controls)
		{
			ValidStatus vsResult;

			// Get base result
			vsResult  = base.JobDataValid (controls);

			// Get results from sub measurements control if we have one
			if (this.MeasurementsControl != null)
			{
				ValidStatus vsFromMeasurementsControl = this.MeasurementsControl.JobDataValid (controls);
				// Get the worse case of our valid and the measurement control's valid, gives _
				// the correct editor ret val
				if (vsFromMeasurementsControl == ValidStatus.Invalid)
					vsResult =  ValidStatus.Invalid;
				else if (vsFromMeasurementsControl == ValidStatus.Warning &&
						 vsResult == ValidStatus.Valid)
					vsResult = ValidStatus.Warning;
				// Else we return the assigned result (valid or invalid)
			}

			// Get results from sub spec control if we have one
			if (this.ESSpecificationControl != null)
			{
				ValidStatus vsEsSpecValid = this.ESSpecificationControl.JobDataValid(controls);

				// Gets the worse case of our valid and the ESSpec's valid
				if (vsEsSpecValid == ValidStatus.Invalid)
					vsResult = ValidStatus.Invalid;
				else if (vsEsSpecValid == ValidStatus.Warning &&
						 vsResult == ValidStatus.Valid)
					vsResult = ValidStatus.Warning;
				// Else we return the assigned result (valid or invalid)
			}

			return vsResult;
		}

		///<summary>
		///Allows a WorkingEditor derived control to perform 'pre-save' (external save)
		///operations on the form, this function will most likely be called directly
		///before serialise in the client app.
		///</summary>
		public override void PrepareForSave()
		{
			// Saving prepares the spec control before the measurements control, the reverse of the
			// order used for loading and validation.
			base.PrepareForSave();

			if (this.ESSpecificationControl != null)
				this.ESSpecificationControl.PrepareForSave();

			if (this.MeasurementsControl != null)
				this.MeasurementsControl.PrepareForSave();
		}

		///<summary>
		///Prepares the additional resources requried by the tab for closing (e.g. shutting down
		///access to logs etc...)
		///</summary>
		///<returns>
		///This allows the client application to 'abort' shutting-down
		///if necessary e.g. if the tab contains 'dirty' information which needs validation
		///information or needs saving
		///</returns>
		public override bool PrepareForClose()
		{
			bool bResult = base.PrepareForClose();

			// Once any part refuses to close, the rest are not asked. The spec control is asked
			// before the measurements control.
			if (bResult && this.ESSpecificationControl != null)
				bResult = this.ESSpecificationControl.PrepareForClose();

			if (bResult && this.MeasurementsControl != null)
				bResult = this.MeasurementsControl.PrepareForClose();

			return bResult;
		}

		public override bool PreparePrintableReport(PrintableReportDetails reportDetails)
		{
			bool result = base.PreparePrintableReport(reportDetails);

			// Record our current level of measurement
			this.MyDataBlob.SetPrintValue("Unit", (int)this.DisplayUnit);

			// Here the type is written only for this report. PreparePrintableReportForOrder writes
			// it for all reports.
			if (reportDetails.ReportID == "PatientMeasurements")
			{
				// Record whether it was CAFS or CAWS or B2C or ...
				this.MyDataBlob.SetPrintValue("SpecificationType", this.PrintingSpecificationType);	
			}

			// Put in extra data required for our subcontrols, if any
			if (this.ESSpecificationControl != null)
				this.ESSpecificationControl.PreparePrintableReport(reportDetails);
			if (this.MeasurementsControl != null)
				this.MeasurementsControl.PreparePrintableReport(reportDetails);

			// Return something
			return result;
		}

		public override bool PreparePrintableReportForOrder()
		{
			bool result = base.PreparePrintableReportForOrder();

			// This is the prescription for ALL reports produced by this editor
			this.MyDataBlob.SetPrintValue("SpecificationType", this.PrintingSpecificationType);
			
			return result;
		}

		/// <summary>
		/// Return all of the user states that are stored recently that the editors require
		/// i.e. not just the editor that this editor control is representing like the overriden BecomeActive
		/// </summary>
		public override ArrayList RecentPropertiesRequired()
		{
			ArrayList alResult = base.RecentPropertiesRequired();
			ArrayList alHistoricalFromESSpec = null;
			if (this.ESSpecificationControl != null)
				alHistoricalFromESSpec = this.ESSpecificationControl.RecentPropertiesRequired();
			ArrayList alHistoricalFromMeasurementsControl = null;
			if (this.MeasurementsControl != null)
				alHistoricalFromMeasurementsControl = this.MeasurementsControl.RecentPropertiesRequired();

			// Same merging rule as HistoricalPropertiesRequired.
			if (alHistoricalFromESSpec != null ||
				alHistoricalFromMeasurementsControl != null)
			{
				//We have something to return
				if (alResult == null)
					alResult = new ArrayList();

				if (alHistoricalFromESSpec != null)
					alResult.AddRange(alHistoricalFromESSpec);
				if (alHistoricalFromMeasurementsControl != null)
					alResult.AddRange(alHistoricalFromMeasurementsControl);
			}
			return alResult;
		}

		public override void SetDatabaseDefaults(string defaultServerName, string userName, string userPassword)
		{
			base.SetDatabaseDefaults (defaultServerName, userName, userPassword);

			if (this.MeasurementsControl != null)
				this.MeasurementsControl.SetDatabaseDefaults(defaultServerName, userName, userPassword);
			if (this.ESSpecificationControl != null)
				this.ESSpecificationControl.SetDatabaseDefaults(defaultServerName, userName, userPassword);
		}

		/// <summary>
		/// The Data Blob has been loaded. This allows the control to extract and set the
		/// details it requires from the data blob.
		/// </summary>
		/// <param name="whichDataBlob">The IDataAccessible object that contains the data items</param>
		/// <returns>bool</returns>
		public override bool SetDataBlob(IDataAccessible whichDataBlob)
		{
			bool bResult = base.SetDataBlob(whichDataBlob);

			// The application name is written before the child controls receive the blob, so the
			// spec control finds it there.
			whichDataBlob.SetJobValue("ApplicationName", this.ApplicationName, Category.Methods, MyName);

			// These child controls need to account for the change of blobs too
			if (this.MeasurementsControl != null)
				bResult &= this.MeasurementsControl.SetDataBlob(whichDataBlob);
			if (this.ESSpecificationControl != null)
			{
				bResult &= this.ESSpecificationControl.SetDataBlob(whichDataBlob);
				// This handler is added on every call, once per blob set.
				this.ESSpecificationControl.UpToDateBlobInfoRequired +=
					new EventHandler(this.ESSpecificationControl_UpToDateBlobInfoRequired);
			}

			// Particularly useful for re-testing the warranties and so on
			if (whichDataBlob.ParentValueExists(ParentDataLevel.Job, "Deliverables"))
				whichDataBlob.SetParentValue(ParentDataLevel.Job, "Deliverables", DeliverablesType.Measurements);
			
			return bResult;
		}

		protected override void TranslateUI()
		{
			base.TranslateUI();

			this.lblJobRef.Text = this.GetTranslation(1005L);

			// This header is always cleared, whatever the designer set.
			this.obhpComponentSelection.HeaderText = "";
			this.obhpMeasurements.HeaderText = this.GetTranslation(1002L);

			if(this.ESSpecificationControl != null)
			{
				this.ESSpecificationControl.OBRootPath = OBRootPath;
				this.ESSpecificationControl.ExecutionPath = ExecutionPath;
				this.ESSpecificationControl.Language = this.Language;
			}

			if(this.MeasurementsControl != null)
			{
				this.MeasurementsControl.OBRootPath = OBRootPath;
				this.MeasurementsControl.ExecutionPath = ExecutionPath;
				this.MeasurementsControl.Language = this.Language;
			}
		}

		#endregion
		#region CI

		private void InitCI()
		{
			this.obhpComponentSelection.HeaderBackColor = OBColor.HeaderPanelBack;
			this.obhpComponentSelection.HeaderTextColor = OBColor.HeaderPanelFore;

			this.obhpMeasurements.HeaderBackColor = OBColor.HeaderPanelBack;
			this.obhpMeasurements.HeaderTextColor = OBColor.HeaderPanelFore;
		}
		#endregion CI

		#region OBC.CAFS.Editor2 over ride methods   -> private
		
		/// <summary>
		/// Called when either creating or loading a job to ensure that the order object is intialised.
		/// </summary>
		/// <remarks>
		/// This method was recreated from the spec editor to be used by the spec container class
		/// </remarks>
		private void InitialiseOrder()
		{
			ArrayList orderSections = this.MyDataBlob.GetAllOrderSections();
			// A null list and an empty list both mean there is no order yet. An existing order is
			// never replaced.
			if (orderSections == null || orderSections.Count == 0)
			{
				this.MyDataBlob.CreateOrder();
			}
		}

		/// <summary>
		/// Trim the customersJobRef to 40 characters
		/// </summary>
		private string TruncateJobRef(string customersJobRef)
		{
			// The text box limits typing to 40 characters, but text set from code, such as the
			// blob value loaded in JobDataToControlValues, is not limited. A 45-character
			// reference keeps characters 0 to 39 here.
			if (customersJobRef.Length > 40)
			{
				return customersJobRef.Substring(0, 40);
			}
			return customersJobRef;
		}
		#endregion


		#region IT
		protected void GetTranslation(int id, Control ctrl, MELTAZA.ELNOREN.Data.IOBTranslation trans)
		{
			if (trans != null)
			{
				string translation = trans.GetTranslation(id);
				if (translation.Length > 0 )
				{
					// These controls show their text in a header, so HeaderText is set instead of
					// Text.
					if(ctrl is SelectionHandle)
					{
						SelectionHandle handle = (SelectionHandle)ctrl;
						handle.HeaderText = translation;
					}
					else if(ctrl is OBHeadedPanel)
					{
						OBHeadedPanel handle = (OBHeadedPanel)ctrl;
						handle.HeaderText = translation;
					}
					else 
					{
						ctrl.Text = translation;
					}
				}
			}
		}

		/// <summary>
		/// Empty here. Subclasses override it to redraw values when DisplayUnit changes.
		/// </summary>
		protected virtual void ChangeDisplayUnit()
		{

		}
		#endregion
	}
}
