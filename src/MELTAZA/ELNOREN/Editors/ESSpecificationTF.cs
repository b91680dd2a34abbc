/*
 * A socket specification editor that adds liner and valve selection on top of the base socket
 * editor. The constructor builds the ihLiner and ihValve dialogs, and InitQuestioners then binds
 * liner and valve questioners to them through the specification handler from
 * InitSpecificationHandler. Saving and loading run the base step first and then store or restore
 * the liner and valve selections in MyDataBlob. Validation reads properties of the chosen socket
 * article to decide whether a liner or valve is required. It also re-resolves a user-chosen liner
 * to detect that it has gone stale.
 */
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;
using MELTAZA.ELNOREN.Forms;

namespace MELTAZA.ELNOREN.Editors
{
	public class ESSpecificationTF : ESSpecificationSocket
	{
		private const string MyTextDB = "EasySelectSpecText.dat";
		private System.Windows.Forms.Label lblValve;
		private MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog ihValve;
		private MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog ihLiner;
		private System.Windows.Forms.Label lblLiner;
		/// <summary> Erforderliche Designervariable. </summary>
		private System.ComponentModel.Container components = null;

		#region ----------------------------  Startup & Shutdown  ------------------------
		public ESSpecificationTF()
		{
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null)) this.components.Dispose();
			base.Dispose(disposing);
		}
		protected override void TranslateUI()
		{
			// let basic editor initialize itself
			base.TranslateUI();
			// and do our own bit
			lblLiner.Text		= GetTranslation(3001);
			lblValve.Text		= GetTranslation(3002);
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary> Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit einem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblValve = new System.Windows.Forms.Label();
			this.ihValve = 
				new MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog();
			this.ihLiner = 
				new MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog();
			this.lblLiner = new System.Windows.Forms.Label();
			this.shDevice.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).BeginInit();
			this.SuspendLayout();
			// 
			// shDevice
			// 
			this.shDevice.ExpandedWidth = 507;
			((System.Windows.Forms.Control)this.shDevice)
				.Controls.SetChildIndex(this.interrogatorDeviceStyle, 0);
			// 
			// lblDevice
			// 
			this.lblDevice.Location = new System.Drawing.Point(3, 18);
			// 
			// lblKG
			// 
			this.lblKG.Location = new System.Drawing.Point(145, 440);
			this.lblKG.Size = new System.Drawing.Size(63, 24);
			// 
			// lblValve
			// 
			this.lblValve.Location = new System.Drawing.Point(0, 112);
			this.lblValve.Name = "lblValve";
			this.lblValve.Size = new System.Drawing.Size(72, 23);
			this.lblValve.TabIndex = 11;
			this.lblValve.Text = "Ventil:";
			this.lblValve.TextAlign = 
				System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ihValve
			// 
			this.ihValve.AdditionalMessageText = "";
			this.ihValve.Anchor = ((System.Windows.Forms.AnchorStyles)
				(((System.Windows.Forms.AnchorStyles.Top 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ihValve.AutoFitHeaderText = true;
			this.ihValve.BackColor = System.Drawing.Color.FromArgb(255, 74, 35);
			this.ihValve.BorderColor = System.Drawing.Color.Empty;
			this.ihValve.BorderStyle = 
				MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Flat;
			this.ihValve.CancelEnabled = true;
			this.ihValve.CancelText = "Cancel";
			this.ihValve.CollapsedBorderColor = System.Drawing.Color.Empty;
			this.ihValve.CollapsedHeaderBackColor = 
				System.Drawing.Color.FromArgb(255, 74, 35);
			this.ihValve.CollapsedHeaderForeColor = System.Drawing.Color.Black;
			this.ihValve.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ihValve.DrawCloseCross = false;
			this.ihValve.DrawExpansionArrow = true;
			this.ihValve.ExpandDuration = 0;
			this.ihValve.ExpandedBackColor = System.Drawing.Color.FromArgb(250, 110, 80);
			this.ihValve.ExpandedBorderColor = System.Drawing.Color.Empty;
			this.ihValve.ExpandedForeColor = System.Drawing.Color.Black;
			this.ihValve.ExpandedHeaderBackColor = 
				System.Drawing.Color.FromArgb(255, 74, 35);
			this.ihValve.ExpandedHeaderForeColor = System.Drawing.Color.Black;
			this.ihValve.ExpandedHeight = 280;
			this.ihValve.ExpandedWidth = 350;
			this.ihValve.ForeColor = System.Drawing.Color.Black;
			this.ihValve.HeaderHeight = 38;
			this.ihValve.HeaderIcon = null;
			this.ihValve.HeaderText = "Please Select";
			this.ihValve.IsExpanded = false;
			this.ihValve.Location = new System.Drawing.Point(80, 104);
			this.ihValve.ModalWhenExpanded = true;
			this.ihValve.Name = "ihValve";
			this.ihValve.OKEnabled = true;
			this.ihValve.OKText = "OK";
			this.ihValve.Size = new System.Drawing.Size(133, 38);
			this.ihValve.TabIndex = 12;
			// 
			// ihLiner
			// 
			this.ihLiner.AdditionalMessageText = "";
			this.ihLiner.Anchor = ((System.Windows.Forms.AnchorStyles)
				(((System.Windows.Forms.AnchorStyles.Top 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ihLiner.AutoFitHeaderText = true;
			this.ihLiner.BackColor = System.Drawing.Color.FromArgb(255, 74, 35);
			this.ihLiner.BorderColor = System.Drawing.Color.Empty;
			this.ihLiner.BorderStyle = 
				MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Flat;
			this.ihLiner.CancelEnabled = true;
			this.ihLiner.CancelText = "Cancel";
			this.ihLiner.CollapsedBorderColor = System.Drawing.Color.Empty;
			this.ihLiner.CollapsedHeaderBackColor = 
				System.Drawing.Color.FromArgb(255, 74, 35);
			this.ihLiner.CollapsedHeaderForeColor = System.Drawing.Color.Black;
			this.ihLiner.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ihLiner.DrawCloseCross = false;
			this.ihLiner.DrawExpansionArrow = true;
			this.ihLiner.ExpandDuration = 0;
			this.ihLiner.ExpandedBackColor = System.Drawing.Color.FromArgb(250, 110, 80);
			this.ihLiner.ExpandedBorderColor = System.Drawing.Color.Empty;
			this.ihLiner.ExpandedForeColor = System.Drawing.Color.Black;
			this.ihLiner.ExpandedHeaderBackColor = 
				System.Drawing.Color.FromArgb(255, 74, 35);
			this.ihLiner.ExpandedHeaderForeColor = System.Drawing.Color.Black;
			this.ihLiner.ExpandedHeight = 280;
			this.ihLiner.ExpandedWidth = 350;
			this.ihLiner.ForeColor = System.Drawing.Color.Black;
			this.ihLiner.HeaderHeight = 38;
			this.ihLiner.HeaderIcon = null;
			this.ihLiner.HeaderText = "Please Select";
			this.ihLiner.IsExpanded = false;
			this.ihLiner.Location = new System.Drawing.Point(80, 56);
			this.ihLiner.ModalWhenExpanded = true;
			this.ihLiner.Name = "ihLiner";
			this.ihLiner.OKEnabled = true;
			this.ihLiner.OKText = "OK";
			this.ihLiner.Size = new System.Drawing.Size(133, 38);
			this.ihLiner.TabIndex = 13;
			// 
			// lblLiner
			// 
			this.lblLiner.Location = new System.Drawing.Point(0, 64);
			this.lblLiner.Name = "lblLiner";
			this.lblLiner.Size = new System.Drawing.Size(72, 24);
			this.lblLiner.TabIndex = 14;
			this.lblLiner.Text = "Liner:";
			this.lblLiner.TextAlign = 
				System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ESSpecificationTF
			// 
			this.Controls.Add(this.ihLiner);
			this.Controls.Add(this.lblLiner);
			this.Controls.Add(this.ihValve);
			this.Controls.Add(this.lblValve);
			this.Name = "ESSpecificationTF";
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.mobisGraphic, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.txtPatientWeight, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.udPatientMobility, 0);
			((System.Windows.Forms.Control)this)
				.Controls.SetChildIndex(this.lblPatientWeight, 0);
			((System.Windows.Forms.Control)this)
				.Controls.SetChildIndex(this.lblPatientMobility, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.lblKG, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.cbtnMobisHelp, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.lblDevice, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.shDevice, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.lblValve, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.ihValve, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.lblLiner, 0);
			((System.Windows.Forms.Control)this).Controls.SetChildIndex(this.ihLiner, 0);
			this.shDevice.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion

		#region ------------------------------  Questioner -------------------------------
		protected override ESSpecificationHandler InitSpecificationHandler()
		{
			// The handler gets the same code string that AmputationLevel returns, plus the
			// editor's language and country.
			return new ESSpecificationHandlerLL("TF", this.Language, this.CountryID);
		}

		protected override void InitQuestioners()
		{
			// The base runs first. The liner and valve questioners are created only after it,
			// against ihLiner and ihValve, which InitializeComponent has already built in the
			// constructor.
			base.InitQuestioners();
			ESSpecificationHandler.CreateLinerQuestioner(ihLiner);
			ESSpecificationHandler.CreateValveQuestioner(ihValve);
			// Registers dynamic criteria modifiers for the liner questions "linerSize" and
			// "limbLength", so those questions' criteria are computed by the given delegates
			// rather than fixed.
			ESSpecificationHandler.LinerQuestioner.AddQuestionCriteriaModifier(
				"linerSize", 
				new DynamicCriteriaModifier(this.CriteriaModifierLinerSize));
			ESSpecificationHandler.LinerQuestioner.AddQuestionCriteriaModifier(
				"limbLength", 
				new DynamicCriteriaModifier(CriteriaModifierLimbLength));
			// Adding the two dialogs to InterrogatorHandles puts them in the same handle list the
			// base editor manages.
			InterrogatorHandles.Add(ihValve);
			InterrogatorHandles.Add(ihLiner);
		}
		#endregion

		#region ----------------------------  Data Connection ----------------------------
		public override bool ControlValuesToJobData()
		{
			bool valuesOK = base.ControlValuesToJobData();
			// The non-short-circuit &= makes both saves run even after an earlier failure. The
			// result is true only if all three steps succeed; for example, base true, liner false
			// and valve true gives false.
			valuesOK &= ESSpecificationHandler.SavePropertySelections(MyDataBlob, ESSpecificationHandler.LinerQuestioner);
			valuesOK &= ESSpecificationHandler.SavePropertySelections(MyDataBlob, ESSpecificationHandler.ValveQuestioner);
			return valuesOK;
		}

		public override bool JobDataToControlValues()
		{
			bool valuesOK = base.JobDataToControlValues();
			// Load results are not checked, so the return value reflects only the base load.
			ESSpecificationHandler.LoadPropertySelections(MyDataBlob, ESSpecificationHandler.LinerQuestioner);
			ESSpecificationHandler.LoadPropertySelections(MyDataBlob, ESSpecificationHandler.ValveQuestioner);
			// checking component availability, since the selection could have changed
			ESSpecificationHandler.CheckComponentsAvailability();
			return valuesOK;
		}

		#endregion

		#region ---------------------------  Validation and Upgrade ----------------------
		
		public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
		{
			ValidStatus valid = base.ControlValuesValid(controls);
			// All TF-specific checks are skipped for jobs created from fax, or when the job value
			// "CompatibilityModeForValidation" is true. A missing value counts as false.
			if (!JobCreatedFromFax && !(bool) GetJobValue("CompatibilityModeForValidation", false))
			{
				// check if we need a liner
				if (ESSpecificationHandler.SocketQuestioner != null && ESSpecificationHandler.SocketQuestioner.ResultingArticle != null)
				{
					// Liner and valve requirements come from this article's flags; with no socket
					// article, only the liner freshness check below can run.
					PropertyValueCollection socketArticle = ESSpecificationHandler.SocketQuestioner.ResultingArticle;
					// should we have a liner?
					if (socketArticle.propertyExists("forHarmony") &&
						(bool) socketArticle["forHarmony"].getFirstValueOrDefault(false) &&
						ESSpecificationHandler.LinerQuestioner != null && ESSpecificationHandler.LinerQuestioner.ResultingArticle == null)
					{
						valid = GetCombinedStatus(valid, ValidStatus.ProblemAndEditable);
						controls.AddInvalidElement(
							this.lblLiner, 
							this.GetTranslation(10006, "Please specify a valid liner"), 
							ValidStatus.ProblemAndEditable);
					}
					// should we have a valve
					if (socketArticle.propertyExists("vacuumSocket"))
					{
						// A vacuum socket needs a valve. PreventValidation suppresses the message
						// entirely. The "CompatibilityDisableValveValidation" job value downgrades
						// it from ProblemAndEditable to ValidAndChanged while still listing it.
						if((bool) socketArticle["vacuumSocket"].getFirstValueOrDefault(false))
						{
							if (!this.PreventValidation && 
								ESSpecificationHandler.ValveQuestioner != null && 
								ESSpecificationHandler.ValveQuestioner.ResultingArticle == null)
							{
								if ((bool) GetJobValue("CompatibilityDisableValveValidation", false))
								{
									valid = GetCombinedStatus(valid, ValidStatus.ValidAndChanged);
									controls.AddInvalidElement(
										this.lblValve, 
										this.GetTranslation(10009, "Please specify a valve for this vacuum socket"), 
										ValidStatus.ValidAndChanged);
								}
								else
								{
									valid = GetCombinedStatus(valid, ValidStatus.ProblemAndEditable);
									controls.AddInvalidElement(
										this.lblValve, 
										this.GetTranslation(10009, "Please specify a valve for this vacuum socket"), 
										ValidStatus.ProblemAndEditable);
								}
							}
						}
						else
						{
							// check for model
							bool isModel = false;
							// A socket with no "isModel" property is treated as not a model, so it
							// still requires a liner.
							if (socketArticle.propertyExists("isModel"))
							{
								isModel = (bool) 
									socketArticle["isModel"].getFirstValueOrDefault(false);
							}
							// A non-vacuum, non-model socket requires a liner. Here
							// PreventValidation only downgrades the message to ValidAndChanged
							// instead of hiding it. This branch is reached only when the
							// "vacuumSocket" property exists and is false.
							if ( !isModel &&
								ESSpecificationHandler.LinerQuestioner != null && 
								ESSpecificationHandler.LinerQuestioner.ResultingArticle == null)
							{
								if (this.PreventValidation)
								{
									valid = GetCombinedStatus(valid, ValidStatus.ValidAndChanged);
									controls.AddInvalidElement(
										this.lblLiner, 
										this.GetTranslation(10006, "Please specify a valid liner"), 
										ValidStatus.ValidAndChanged);
								}
								else
								{
									valid = GetCombinedStatus(valid, ValidStatus.ProblemAndEditable);
									controls.AddInvalidElement(
										this.lblLiner, 
										this.GetTranslation(10006, "Please specify a valid liner"), 
										ValidStatus.ProblemAndEditable);
								}
							}
						}
					}
				}
				// need to check if the liner is still updated
				if ( ESSpecificationHandler.LinerQuestioner != null && 
					ESSpecificationHandler.LinerQuestioner.ResultingArticle != null &&
					ESSpecificationHandler.LinerQuestioner.UserMadeChoice &&
					!ESSpecificationHandler.LinerQuestioner.ImportedValue)
				{
					//fire event to get up-to-date blob
					this.OnUpToDateBlobInfoRequired();
					
					// Only liners the user chose and that were not imported are re-resolved. The
					// blob refresh above must come first so the lookup uses current data. The old
					// name is captured before UpdateResultingArticle(true) replaces it.
					string articleName = ESSpecificationHandler.LinerQuestioner.ResultingArticle.ElementName;
					PropertyValueCollection article = ESSpecificationHandler.LinerQuestioner.UpdateResultingArticle(true);
					// the article couldn't be found
					if (article == null)
					{
						valid = GetCombinedStatus(valid, ValidStatus.ProblemAndEditable);
						controls.AddInvalidElement(
							this.lblLiner, 
							this.GetTranslation(10007, "The specified liner is no longer valid.") +
							" " + this.GetTranslation(10006, "Please specify a valid liner"), 
							ValidStatus.ProblemAndEditable);
					}
					else
					{
						string newName = article.ElementName;
						// A changed name means the earlier choice no longer maps to the same
						// article. For example, chosen "A" resolving now to "B" is reported just
						// like a failed lookup.
						if (newName != articleName)
						{
							valid = GetCombinedStatus(valid, ValidStatus.ProblemAndEditable);
							controls.AddInvalidElement(
								this.lblLiner, 
								this.GetTranslation(10007, "The specified liner is no longer valid.") +
								" " + this.GetTranslation(10006, "Please specify a valid liner"), 
								ValidStatus.ProblemAndEditable);
						}
					}
				}
			}
			return valid;
		}

		public override ValidStatus JobDataValid(IInvalidElementCollection controls)
		{
			// This performs the same liner freshness check as ControlValuesValid. It is skipped if
			// the base already returned NotValidAndNotEditable, and on failure it sets
			// NotValidAndNotEditable outright instead of combining statuses.
			ValidStatus valid = base.JobDataValid(controls);
			// if everything is fine till now, we have to check if the liner is still up-to-date
			if (	valid != ValidStatus.NotValidAndNotEditable && 
					ESSpecificationHandler.LinerQuestioner != null && 
					ESSpecificationHandler.LinerQuestioner.ResultingArticle != null &&
					ESSpecificationHandler.LinerQuestioner.UserMadeChoice &&
					!ESSpecificationHandler.LinerQuestioner.ImportedValue)
			{
				//fire event to get up-to-date blob
				this.OnUpToDateBlobInfoRequired();
				
				string articleName = ESSpecificationHandler.LinerQuestioner.ResultingArticle.ElementName;
				PropertyValueCollection article = ESSpecificationHandler.LinerQuestioner.UpdateResultingArticle(true);
				// the article couldn't be found
				if (article == null)
				{
					// This overload of AddInvalidElement takes no status argument, unlike the
					// calls in ControlValuesValid.
					valid = ValidStatus.NotValidAndNotEditable;
					controls.AddInvalidElement(
						this.lblLiner, 
						this.GetTranslation(10007, "The specified liner is no longer valid.") +
						" " + this.GetTranslation(10006, "Please specify a valid liner"));
				}
				else
				{
					string newName = article.ElementName;
					if (newName != articleName)
					{
						valid = ValidStatus.NotValidAndNotEditable;
						controls.AddInvalidElement(
							this.lblLiner, 
							this.GetTranslation(10007, "The specified liner is no longer valid.") +
							" " + this.GetTranslation(10006, "Please specify a valid liner"));
					}
				}
			}
			return valid;
		}
		#endregion

		#region ----------------------------  ESSpecSocket overrides  --------------------
		protected override string AmputationLevel
		{
			get
			{
				// Must match the code string passed to ESSpecificationHandlerLL in
				// InitSpecificationHandler.
				return "TF";
			}
		}

		protected override bool RestrictLinerSize
		{
			get
			{
				// Liner sizes are restricted only in guided mode; every other ESMode returns
				// false.
				if (ESMode == ESMode.Guided)
					return true;
				else
					return false;
			}
		}
		#endregion
	}
}
