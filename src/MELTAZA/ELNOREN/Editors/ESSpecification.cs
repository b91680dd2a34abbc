/*
 * An editor control that links a specification handler to two databases and collects a patient's
 * weight and mobility grade beside a graphic that shows them. Initialise(ESMode) runs the base
 * setup and builds the handler through a virtual factory. It then connects the handler using
 * layered machine settings and checks the country ID. Only when all of that succeeds does it set
 * up the questioners, criteria notes, the mobis controls and the colours. Job data enters through
 * JobDataToControlValues and leaves through ControlValuesToJobData; weight is stored in kilograms
 * but shown in pounds when CountryID is "US". The handler field is shared state that most later
 * methods use without a null check, so Initialise has to run before data, save or print calls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;
using MELTAZA.ELNOREN.Forms.Controls;


namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Summary description for ESSpecification.
	/// </summary>
	[LoadableEditorAttribute(true)]
	public class ESSpecification : Editor2
	{
		#region private variables
		private System.ComponentModel.Container components;
		protected MobisGraphic mobisGraphic;
		protected OBTextBox txtPatientWeight;
		protected System.Windows.Forms.NumericUpDown udPatientMobility;
		protected System.Windows.Forms.Label lblPatientWeight;
		protected System.Windows.Forms.Label lblPatientMobility;
		/// <summary>
		/// The designer does not create this tooltip; InitValidRangeToolTip creates it the first
		/// time the mobis controls are shown. It stays null if they stay hidden, which is why
		/// Dispose checks for null.
		/// </summary>
		protected ToolTip validRangeTooltip;
		protected System.Windows.Forms.Label lblKG;
        /// <summary>
        /// Initialise(ESMode) replaces this with a new empty list on each call. Nothing in this
        /// class adds to it, and InitCI casts every entry to SelectionHandle, so an entry of any
        /// other type throws InvalidCastException there.
        /// </summary>
        private ArrayList interrogatorHandles;
        /// <summary>
        /// Set by Initialise before any visibility check runs; MobisControlVisibilityRequired hides
        /// the mobis controls only for ESMode.RIGHT.
        /// </summary>
        private ESMode esMode;
        protected InfoButton cbtnMobisHelp;
		/// <summary>
		/// Loaded from the job in JobDataToControlValues. When true, it lets the mobility control
		/// go down to 0 and turns weight and mobility validation errors into warnings.
		/// </summary>
		private bool jobCreatedFromFax = false;
        /// <summary>
        /// This stays null until Initialise(ESMode) calls InitSpecificationHandler. Most methods
        /// below dereference it directly, so they need Initialise to have run first.
        /// </summary>
        private ESSpecificationHandler esSpecificationHandler;

        // constants
        private const double PoundsPerKG = 2.205;
		// ! constants

        #endregion

        #region construction and destruction
        public ESSpecification() 
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed resources are released only on the disposing path; the finalizer path goes
			// straight to the base call.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The tooltip is created outside the designer's components container, so it is
				// disposed here on its own.
				if(validRangeTooltip != null)
				{
					validRangeTooltip.Dispose();
				}
			}
			// The base class is disposed last, after this control's own resources.
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ESSpecification));
			this.mobisGraphic = new MELTAZA.ELNOREN.Forms.Controls.MobisGraphic();
			this.txtPatientWeight = new MELTAZA.ELNOREN.Forms.Controls.OBTextBox();
			this.udPatientMobility = new System.Windows.Forms.NumericUpDown();
			this.lblPatientWeight = new System.Windows.Forms.Label();
			this.lblPatientMobility = new System.Windows.Forms.Label();
			this.lblKG = new System.Windows.Forms.Label();
			this.cbtnMobisHelp = new MELTAZA.ELNOREN.Forms.Controls.InfoButton();
			((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).BeginInit();
			this.SuspendLayout();
			// 
			// mobisGraphic
			// 
			this.mobisGraphic.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.mobisGraphic.Location = new System.Drawing.Point(64, 464);
			this.mobisGraphic.Name = "mobisGraphic";
			this.mobisGraphic.PatientMobility = -1;
			this.mobisGraphic.PatientWeightKG = -1;
			this.mobisGraphic.Size = new System.Drawing.Size(128, 136);
			this.mobisGraphic.TabIndex = 105;
			this.mobisGraphic.MouseHover += new System.EventHandler(this.mobisGraphic_MouseHover);
			// 
			// txtPatientWeight
			// 
			this.txtPatientWeight.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.txtPatientWeight.Location = new System.Drawing.Point(104, 440);
			this.txtPatientWeight.Name = "txtPatientWeight";
			this.txtPatientWeight.Size = new System.Drawing.Size(40, 21);
			this.txtPatientWeight.TabIndex = 103;
			this.txtPatientWeight.TextChanged += new System.EventHandler(this.txtPatientWeight_TextChanged);
			// 
			// udPatientMobility
			// 
			this.udPatientMobility.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.udPatientMobility.Location = new System.Drawing.Point(104, 417);
			this.udPatientMobility.Maximum = new System.Decimal(new int[] {
																			  4,
																			  0,
																			  0,
																			  0});
			this.udPatientMobility.Name = "udPatientMobility";
			this.udPatientMobility.Size = new System.Drawing.Size(40, 21);
			this.udPatientMobility.TabIndex = 101;
			this.udPatientMobility.ValueChanged += new System.EventHandler(this.udPatientMobility_ValueChanged);
			this.udPatientMobility.Validating += new System.ComponentModel.CancelEventHandler(this.udPatientMobility_Validating);
			// 
			// lblPatientWeight
			// 
			this.lblPatientWeight.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.lblPatientWeight.Location = new System.Drawing.Point(0, 440);
			this.lblPatientWeight.Name = "lblPatientWeight";
			this.lblPatientWeight.Size = new System.Drawing.Size(96, 24);
			this.lblPatientWeight.TabIndex = 102;
			this.lblPatientWeight.Text = "Gewicht:";
			this.lblPatientWeight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblPatientMobility
			// 
			this.lblPatientMobility.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.lblPatientMobility.Location = new System.Drawing.Point(0, 416);
			this.lblPatientMobility.Name = "lblPatientMobility";
			this.lblPatientMobility.Size = new System.Drawing.Size(96, 24);
			this.lblPatientMobility.TabIndex = 100;
			this.lblPatientMobility.Text = "Mobilitätsgrad:";
			this.lblPatientMobility.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblKG
			// 
			this.lblKG.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.lblKG.Location = new System.Drawing.Point(144, 440);
			this.lblKG.Name = "lblKG";
			this.lblKG.Size = new System.Drawing.Size(72, 24);
			this.lblKG.TabIndex = 104;
			this.lblKG.Text = "kg";
			this.lblKG.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbtnMobisHelp
			// 
			this.cbtnMobisHelp.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.cbtnMobisHelp.BackColor = System.Drawing.Color.DarkBlue;
			this.cbtnMobisHelp.BaseHelpFileName = null;
			this.cbtnMobisHelp.GreyedImage = null;
			this.cbtnMobisHelp.HelpTopic = null;
			this.cbtnMobisHelp.Image = ((System.Drawing.Image)(resources.GetObject("cbtnMobisHelp.Image")));
			this.cbtnMobisHelp.Location = new System.Drawing.Point(188, 564);
			this.cbtnMobisHelp.Name = "cbtnMobisHelp";
			this.cbtnMobisHelp.Shininess = 100;
			this.cbtnMobisHelp.Size = new System.Drawing.Size(25, 25);
			this.cbtnMobisHelp.TabIndex = 106;
			this.cbtnMobisHelp.UseVisualStyleBackColor = false;
			this.cbtnMobisHelp.Click += new System.EventHandler(this.cbtnMobisHelp_Click);
			// 
			// ESSpecification
			// 
			this.Controls.Add(this.cbtnMobisHelp);
			this.Controls.Add(this.lblKG);
			this.Controls.Add(this.lblPatientMobility);
			this.Controls.Add(this.lblPatientWeight);
			this.Controls.Add(this.udPatientMobility);
			this.Controls.Add(this.txtPatientWeight);
			this.Controls.Add(this.mobisGraphic);
			this.Font = new System.Drawing.Font("Arial", 9F);
			this.Name = "ESSpecification";
			this.Size = new System.Drawing.Size(216, 616);
			((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Component initialisation
		/// <summary>
		/// InitMobisControls also sets the unit label and tooltip text from translations. Running
		/// it again here keeps those in step with the newly applied language.
		/// </summary>
		protected override void TranslateUI()
		{
			base.TranslateUI ();

			lblPatientMobility.Text = GetTranslation(1001);
			lblPatientWeight.Text = GetTranslation(1002);

			InitMobisControls();
		}


		/// <summary>
		/// Initialise the editor for normal OB Row operation.  This is a virtual method, so derived classes 
		/// such as the Batch instance can override.  This of course relies on the a similar bit of 
		/// code within the base class, which is called first.  It also requires the functions called in 
		/// the base method to be virtual functions. 
		/// </summary>
		public override bool Initialise()
		{
			// LEFT is the default mode, and it keeps the mobis controls visible because only RIGHT
			// hides them.
			return Initialise(ESMode.LEFT);
		}


        /// <summary>
        /// Connects to each (If they exist) of the three sets of CAF databases based on the 
        /// specified information.
        /// </summary>
        /// <param name="dsServer">The name of the default server</param>
        /// <param name="dsUsername">The default username</param>
        /// <param name="dsPassword">The default password</param>
        /// <returns>A 4x2 set of strings.  The four rows are, respectively, server name, 
        /// database name, database version, and database release date.  The two columns 
        /// are the OS DB and QA DB.  The server or database names may vary given machine settings.</returns>
        public static string[,] GetDBInfo(string dsServer,
                                            string dsUsername, string dsPassword)
        {
            // Row 0 holds the server, row 1 the database name, row 2 the release version and row 3
            // the release date. Column 0 is the OS database and column 1 is the QA database.
            string[,] dbInfo = new string[4,2];

            // The settings are keyed by the executing assembly's name. In each GetMachineSetting
            // call the second argument is the value used when the setting is absent.
            ApplicationSettings settings = new ApplicationSettings(Assembly.GetExecutingAssembly().GetName());

            dbInfo[0,0] = settings.GetMachineSetting( "OSServer", dsServer );
            dbInfo[0,1] = settings.GetMachineSetting( "QAServer", dsServer );
            
            dbInfo[1,0] = settings.GetMachineSetting( "OSDBName", "LLProstheticsConfig");
            dbInfo[1,1] = settings.GetMachineSetting( "QADBName", "LLProstheticsQA");
            
            string osUsername = settings.GetMachineSetting( "OSDBUserName", dsUsername);
            string osPassword = settings.GetMachineSetting( "OSDBUserPassword", dsPassword);
            
            // There is no try block, so a failure to open either engine or to read its release
            // data reaches the caller, and no partly filled array is returned.
            OSEngine engine = new OSEngine (dbInfo[0,0], dbInfo[1,0], osUsername, osPassword);
            
            dbInfo[2,0] = engine.GetDBReleaseVersion();
            // The date is formatted with ToShortDateString, so its text follows the current
            // culture.
            dbInfo[3,0] = engine.GetDBReleaseDate().ToShortDateString();
            
            // The QA engine is opened with the username and password resolved for the OS database
            // above.
            QAEngine qaEngine = new QAEngine (dbInfo[0,1], dbInfo[1,1], osUsername, osPassword);
            dbInfo[2,1] = qaEngine.GetDBReleaseVersion();
            dbInfo[3,1] = qaEngine.GetDBReleaseDate().ToShortDateString();
            
            return dbInfo;
        }


        /// <summary>
        /// The order matters here. The base setup runs first, then esMode is stored so that later
        /// visibility checks see it, and only then is the handler created and connected.
        /// </summary>
        public virtual bool Initialise(ESMode esMode)
        {
            bool success = base.Initialise();

            this.esMode = esMode;
            
            // A fresh list is made on every call, so handles from an earlier Initialise are
            // dropped.
            InterrogatorHandles = new ArrayList();

            try
            {
                // Initialise the ESS.  If this fails, then there's no point in going any further,
                // since none of the questioners will be set up properly.
                esSpecificationHandler = InitSpecificationHandler();

                // The connection is attempted even if base.Initialise returned false; the &= only
                // keeps an earlier failure.
                success &= InitialiseESSpecificationConnection(esMode);
                // This is an empty hook in this class. It runs after the connection so that
                // overrides see a connected handler.
                TranslateSpecificationHandler();
                
				// Each Initialise builds a new handler, so this subscription is made once per
				// handler. The forwarded event is raised again as this editor's own
				// UpToDateBlobInfoRequired.
				esSpecificationHandler.UpToDateBlobInfoRequired += new EventHandler(esSpecificationHandler_UpToDateBlobInfoRequired);
            }
            catch (DatabaseNotFoundException exc)
            {
                // The throw below means this false is never returned. The missing-database case
                // always reaches the caller as an OBException.
                success = false;

                // Translated error messages.
                String userMessage = GetTranslation(50010, "Error connecting to component selection databases");
                String recovery = GetTranslation(50011, " - If you access the component selection databases over a network, ensure that your computer is correctly connected." + Environment.NewLine + " - If you do not access the databases across a network, reinstalling the software may solve this problem.");

                // The OBException wraps a translated message and recovery text, the original
                // exception's message, and the original exception as its inner exception.
                throw new OBException(
                    userMessage,
                    recovery,
                    exc.Message,
                    exc);
            }
            catch ( Exception )
            {
                success = false;

                // A bare throw rethrows the same exception with its stack trace kept.
                throw;
            }

            if (success)
            {
                // The country check runs only after a successful connection, because it asks the
                // handler. It shows its own error box on failure.
                success = CheckCountryIDValid();
            }

            if ( success )
            {
                // These steps run only if every earlier step succeeded. On failure the method
                // returns false, leaving the questioners, notes, mobis controls and colours unset.
                InitQuestioners();

                TranslateQuestionerCriteriaNotes();

                InitMobisControls();

                InitCI();
            }

            return success;
        }


        /// <summary>
        /// Settings are resolved in layers, with each later layer overriding the earlier ones. The
        /// base is this class's default properties, then CommonAppSettings, then AppSettings.
        /// Within each layer, a plain password setting beats an encrypted one, and an encrypted one
        /// beats the value carried in from before. For example, if CommonAppSettings has an
        /// encrypted OS password and AppSettings has a plain one, the plain AppSettings value is
        /// the one used.
        /// </summary>
        private bool InitialiseESSpecificationConnection (ESMode esMode)
        {
            bool success = false;

            string osServer   = CommonAppSettings.GetMachineSetting( "OSServer", DBDefaultServerName );
            string osDatabase = CommonAppSettings.GetMachineSetting( "OSDBName", DefaultConfigDBName );
            string osUsername = CommonAppSettings.GetMachineSetting( "OSDBUserName", DBDefaultUserName );
            string osPassword = DBDefaultUserPassword;

            // The empty default means "not set"; decryption happens only when a value is present.
            string osPasswordEnc = CommonAppSettings.GetMachineSetting("OSDBUserPasswordEnc", "");
            if (!String.IsNullOrEmpty(osPasswordEnc))
            {
                osPassword = Crypto.DecryptStr(osPasswordEnc);
            }
            // The current password is passed as the fallback, so a plain setting in this layer
            // replaces the decrypted or default one.
            osPassword = CommonAppSettings.GetMachineSetting("OSDBUserPassword", osPassword);

            string qaServer   = CommonAppSettings.GetMachineSetting( "QAServer", DBDefaultServerName );
            string qaDatabase = CommonAppSettings.GetMachineSetting( "QADBName", DefaultQADBName );
            string qaUsername = CommonAppSettings.GetMachineSetting( "QADBUserName", DBDefaultUserName );
            string qaPassword = DBDefaultUserPassword;

            string qaPasswordEnc = CommonAppSettings.GetMachineSetting("QADBUserPasswordEnc", "");
            if (!String.IsNullOrEmpty(qaPasswordEnc))
            {
                qaPassword = Crypto.DecryptStr(qaPasswordEnc);
            }
            qaPassword = CommonAppSettings.GetMachineSetting("QADBUserPassword", qaPassword );

            // Machine-specific settings.
            osServer  =  AppSettings.GetMachineSetting( "OSServer", osServer);
            // Each AppSettings lookup falls back to the value from the common layer, so it takes
            // over only where AppSettings has an entry.
            osDatabase=  AppSettings.GetMachineSetting( "OSDBName", osDatabase);
            osUsername = AppSettings.GetMachineSetting( "OSDBUserName", osUsername);

            // An encrypted password found here replaces the common layer's password, even if that
            // one came from a plain setting.
            osPasswordEnc = AppSettings.GetMachineSetting("OSDBUserPasswordEnc", "");
            if (!String.IsNullOrEmpty(osPasswordEnc))
            {
                osPassword = Crypto.DecryptStr(osPasswordEnc);
            }
            osPassword = AppSettings.GetMachineSetting("OSDBUserPassword", osPassword);

            qaServer = AppSettings.GetMachineSetting( "QAServer", qaServer);
            qaDatabase = AppSettings.GetMachineSetting( "QADBName", qaDatabase);
            qaUsername = AppSettings.GetMachineSetting( "QADBUserName", qaUsername);

            qaPasswordEnc = AppSettings.GetMachineSetting("QADBUserPasswordEnc", "");
            if (!String.IsNullOrEmpty(qaPasswordEnc))
            {
                qaPassword = Crypto.DecryptStr(qaPasswordEnc);
            }
            qaPassword = AppSettings.GetMachineSetting("QADBUserPassword", qaPassword );

            // The handler decides whether the connection worked. A DatabaseNotFoundException
            // thrown from here is caught and wrapped by Initialise(ESMode).
            success = esSpecificationHandler.Initialise(osServer, osDatabase,
                                            osUsername, osPassword,
                                            qaServer, qaDatabase,
                                            qaUsername, qaPassword,
                                            esMode);

            return success;
        }


        protected virtual void TranslateSpecificationHandler()
        {
        }


        /// <summary>
        /// If CountryID is null or empty, an error box appears and false is returned without asking
        /// the handler. Otherwise the handler decides, and a failure shows a box naming the
        /// country.
        /// </summary>
        private bool CheckCountryIDValid()
        {
            bool success = true;

            if ( String.IsNullOrEmpty( CountryID ))
            {
                MessageBox.Show(GetTranslation(50001), GetTranslation(50000), MessageBoxButtons.OK, MessageBoxIcon.Error);
                success = false;
            }
            else
            {
                // The ESSpecificationHandler property returns the same esSpecificationHandler
                // field, so both spellings in this file reach one object.
                success = ESSpecificationHandler.CheckCountryIDValid();
                if ( !success )
                {
                    String translation = GetTranslation(50002);

                    // The %country% placeholder in the translated text is replaced with the
                    // current CountryID.
                    translation = translation.Replace("%country%", CountryID);

                    // The box shows the country message, then a blank line, then the further text
                    // from translation 50003.
                    MessageBox.Show(translation + Environment.NewLine + Environment.NewLine + GetTranslation(50003), GetTranslation(50000), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            
            return success;
        }
        
        #endregion 


        #region overriden methods

		/// <summary>
		/// Set the data to be manipulated via this editor.
		/// In this case, we share a common data blob, so it cannot be changed.
		/// </summary>
		/// <param name="whichDataBlob"></param>
		public override bool SetDataBlob( IDataAccessible whichDataBlob )
		{
            // The base call runs first so that MyDataBlob refers to the new blob before the two
            // engines are stored in it.
            bool success = base.SetDataBlob( whichDataBlob );

            // Put the OSEngine (which was opened when checking the country ID) into the blob.  This way
            // the editors in the next tab will already be connected.
            success &= MyDataBlob.SetStateValue("osEngine", esSpecificationHandler.OSHandler.Engine, Data.Category.Transient, MyName );
            // The QA engine likewise, which the component editors take up (state value "qaEngine").
            success &= MyDataBlob.SetStateValue("qaEngine", esSpecificationHandler.QaHandler.QAEngine, Data.Category.Transient, MyName );
		    
            // If the base call or either state-value store fails, the result is false.
            return success;
		}


        #endregion


        #region Internal utility members

        /// <summary>
        /// Called to create/initialise the Specification Handler.  This is a virtual method to easily allow
        /// derived classes to create their own.
        /// </summary>
        /// <returns></returns>
        protected virtual ESSpecificationHandler InitSpecificationHandler()
        {
            // The handler receives the amputation level, language and country as they are at
            // creation time. Later Language changes reach it through the Language setter.
            ESSpecificationHandler essh = new ESSpecificationHandlerLL( AmputationLevel, this.Language, CountryID );
            
            return essh;
        }


        /// <summary>
        /// Each questioner may be null, and notes are registered only for those that exist. Calls
        /// that pass text after the id give English wording containing the %value% placeholder.
        /// </summary>
        protected virtual void TranslateQuestionerCriteriaNotes()
        {
            if ( esSpecificationHandler.LinerQuestioner != null )
            {
                // Keys such as "minLimbLength" and "minCircDist" match the property names added by
                // the criteria modifier methods below.
                ESSpecificationHandler.LinerQuestioner.AddCriteriaNote( "minLimbLength", GetTranslation( 11010, "Liner available for limb length %value%mm" ) );
                ESSpecificationHandler.LinerQuestioner.AddCriteriaNote( "minCircDist", GetTranslation( 11011, "Liner available for distal circumference %value%mm" ) );
                ESSpecificationHandler.LinerQuestioner.AddCriteriaNote( "linerSize1", GetTranslation( 11011, "Liner available for distal circumference %value%mm" ) );
                ESSpecificationHandler.LinerQuestioner.AddCriteriaNote( "availableIn", GetTranslation( 11007 ) );
                ESSpecificationHandler.LinerQuestioner.AddCriteriaNote( "validForTSWB", GetTranslation( 11012, "Items available for TSWB sockets" ));
                ESSpecificationHandler.LinerQuestioner.AddCriteriaNote( "validForNonTSWB", GetTranslation( 11013, "Items available for non-TSWB sockets" ));
                ESSpecificationHandler.LinerQuestioner.AddCriteriaNote( "validForVacuumSocket", GetTranslation( 11014, "Items available for vacuum sockets" ));
                ESSpecificationHandler.LinerQuestioner.AddCriteriaNote( "validForNonVacuumSocket", GetTranslation( 11015, "Items available for non-vacuum sockets" ));
            }
            
            if ( esSpecificationHandler.SleeveQuestioner != null )
            {
                // This key matches the "circProximal1" key that CriteriaModifierSleeveSize sets or
                // adds.
                esSpecificationHandler.SleeveQuestioner.AddCriteriaNote( "circProximal1", GetTranslation( 11005 ));
                ESSpecificationHandler.SleeveQuestioner.AddCriteriaNote( "availableIn", GetTranslation( 11007 ) );
            }
            
            if ( esSpecificationHandler.SockQuestioner != null )
            {
                ESSpecificationHandler.SockQuestioner.AddCriteriaNote( "availableIn", GetTranslation(11007));
                // These keys match the keyed pairs that CriteriaModifierSockSize sets or adds.
                esSpecificationHandler.SockQuestioner.AddCriteriaNote( "minCircProx1", GetTranslation(11016));
                esSpecificationHandler.SockQuestioner.AddCriteriaNote( "minCircDist1", GetTranslation(11017));
            }
        }


        /// <summary>
        /// Called OnInitialise to state whether the mobis-specific controls, 
        /// eg. mobisGraphic and patient mobility/mobility controls should be visible.
        /// This is a virtual function to allow derived classes to hide these.
        /// </summary>
        /// <returns></returns>
        protected virtual bool MobisControlVisibilityRequired()
        {
            // Only RIGHT returns false; LEFT and any other mode value show the controls.
            if (esMode == ESMode.RIGHT)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        
        
        
        protected virtual void InitMobisControls()
        {
            if (MobisControlVisibilityRequired())
            {
                // Initialise the tooltip regardless of the country ID - we still want to
                // show it for the static (lbl) caption.
                InitValidRangeToolTip();
                // All seven mobis controls are switched together, so the weight, mobility, labels,
                // graphic and help button are shown or hidden as one group.
                txtPatientWeight.Visible = true;
                udPatientMobility.Visible = true;
                lblKG.Visible = true;
                lblPatientMobility.Visible = true;
                lblPatientWeight.Visible = true;
                mobisGraphic.Visible = true;
                cbtnMobisHelp.Visible = true;


                // The comparison is exact and case-sensitive. Any other value, including "us" or
                // an empty ID, gets metric units.
                if (CountryID == "US")
                {
                    mobisGraphic.MobisUnits = MobisGraphic.Units.us;

                    lblKG.Text = GetTranslation(1008);
                    // The limits are 67 to 330 in pounds, which are about 30.4 kg and 149.7 kg (67
                    // / 2.205 and 330 / 2.205). Both fall inside the 30 to 150 kg range that
                    // ControlValuesValid checks.
                    validRangeTooltip.SetToolTip(txtPatientWeight, ValidRangeToolTipCaption(67,330,GetTranslation(1008)));
                }
                else
                {
                    mobisGraphic.MobisUnits = MobisGraphic.Units.metric;

                    lblKG.Text = GetTranslation(1003);
                    // The metric limits of 30 to 150 match the kilogram range checked in
                    // ControlValuesValid.
                    validRangeTooltip.SetToolTip(txtPatientWeight, ValidRangeToolTipCaption(30,150,GetTranslation(1003)));
                }
            }
            else
            {
                // The tooltip is not created on this path, so validRangeTooltip can remain null
                // when the controls are hidden.
                txtPatientWeight.Visible = false;
                udPatientMobility.Visible = false;
                lblKG.Visible = false;
                lblPatientMobility.Visible = false;
                lblPatientWeight.Visible = false;
                mobisGraphic.Visible = false;
                cbtnMobisHelp.Visible = false;
            }
        }
        
        
        /// <summary>
        /// The tooltip is created once and then reused, so each later SetToolTip call replaces the
        /// caption on the same instance.
        /// </summary>
        private void InitValidRangeToolTip()
        {
            if (validRangeTooltip == null)
            {
                validRangeTooltip = new ToolTip();
                
                // AutomaticDelay is set first because setting it in WinForms also resets the other
                // three delays. The three assignments below then override those derived values.
                validRangeTooltip.AutomaticDelay = 50;
                validRangeTooltip.AutoPopDelay = 6000;
                validRangeTooltip.InitialDelay = 500;
                validRangeTooltip.ReshowDelay = 100;
            }
        }
        
        private string ValidRangeToolTipCaption(int minValue, int maxValue, string txt)
        {
            string ret = string.Empty;
            // For example, (30, 150, "kg") gives "30kg - 150kg". No space is inserted between the
            // number and the unit unless the translated unit text starts with one.
            ret = minValue.ToString() + txt + " - " + maxValue.ToString() + txt;
            return ret;
        }
        
        
        /// <summary>
        /// This is an empty hook here; InitQuestioners calls it so that derived classes can place
        /// their handles.
        /// </summary>
        protected virtual void LayoutHandles()
        {
        }
        protected virtual void InitQuestioners()
        {
            LayoutHandles();
        }

        
        /// <summary>
        /// This runs last in a successful Initialise, after derived classes have had a chance to
        /// fill InterrogatorHandles. Every handle gets the same collapsed and expanded colours,
        /// white borders and the standard handle font.
        /// </summary>
        protected virtual void InitCI()
        {
           foreach (SelectionHandle tmpHandle in InterrogatorHandles)
           {
               tmpHandle.CollapsedHeaderBackColor = CI.OBColor.DialogHandleCollapsedBack;
               tmpHandle.CollapsedHeaderForeColor = CI.OBColor.DialogHandleCollapsedFore;
               tmpHandle.ExpandedHeaderBackColor = CI.OBColor.DialogHandleExpandedBack;
               tmpHandle.ExpandedHeaderForeColor = CI.OBColor.DialogHandleExpandedFore;
               tmpHandle.ExpandedBackColor = CI.OBColor.DialogHandleExpandedBack;
               tmpHandle.ExpandedForeColor = CI.OBColor.DialogHandleExpandedFore;
               tmpHandle.CollapsedBorderColor = CI.OBColor.White;
               tmpHandle.ExpandedBorderColor = CI.OBColor.White;               
               
               tmpHandle.Font = CI.OBFont.HandleStandard;
           }
           
           cbtnMobisHelp.BackColor = CI.OBColor.ButtonBack ;		    
           
           // After this editor's own controls are styled, the handler styles its own controls.
           esSpecificationHandler.InitCI();
        }




        #region Criteria Modifiers
        
        /// <summary>
        /// NOTE: could move this sort of method into the sleeveSizeQuestioner itself.
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="category"></param>
        /// <param name="question"></param>
        protected virtual void CriteriaModifierSleeveSize(PropertyValueCollection criteria, QuestionCategory category, Question question)
        {
            // The knee circumference is read with a default of 0.
            int kneeCirc = (int)(GetJobValue("KneeCirc", 0));
            // A value of zero or less leaves the criteria unchanged.
            if (kneeCirc > 0)
            {
                // Criteria are looked up by the keys "circProximal1" and "circProximal2". An
                // existing pair has its value and comparison overwritten, so repeated calls update
                // it in place instead of adding duplicates.
                if (criteria.propertyExists("circProximal1"))
                {
                    criteria["circProximal1"].firstValue = kneeCirc;
                    criteria["circProximal1"].comparisonType = MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore;
                }
                else
                {
                    // The fourth argument is the key that propertyExists finds on the next call,
                    // while the first is the property name that is compared.
                    criteria.Add("circProximal", kneeCirc,MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore, "circProximal1");
                }
                
                if (criteria.propertyExists("circProximal2"))
                {
                    criteria["circProximal2"].firstValue = kneeCirc;
                    criteria["circProximal2"].comparisonType = MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLess;
                }
                else
                {
                    criteria.Add("circMax", kneeCirc, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLess, "circProximal2");
                }
            }
        }
        
        
        /// <summary>
        /// This works like the sleeve modifier, but each of the four circumference limits also gets
        /// a group name. An includesRanges flag, keyed includesRanges1 to includesRanges4, joins
        /// the matching group: 1 with minCircProxGroup, 2 with maxCircProxGroup, 3 with
        /// minCircDistGroup and 4 with maxCircDistGroup.
        /// </summary>
        protected virtual void CriteriaModifierSockSize(PropertyValueCollection criteria, QuestionCategory category, Question question)
        {
            // Convert.ToInt32 rounds a stored double to the nearest integer, with halves going to
            // even. For example, 380.5 becomes 380 and 381.5 becomes 382.
            int kneeCirc = Convert.ToInt32(GetJobValue("KneeCirc", 0));
            int distalCirc = Convert.ToInt32(GetJobValue("DistCirc", 0));
            
            if (kneeCirc > 0)
            {
                if (criteria.propertyExists("minCircProx1"))
                {
                    criteria["minCircProx1"].firstValue = kneeCirc;
                    criteria["minCircProx1"].comparisonType = MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore;
                    // The group name is set on existing pairs too, so a pair added without it
                    // earlier still joins the group.
                    criteria["minCircProx1"].groupName = "minCircProxGroup";
                }
                else
                {
                    PropertyValuePair pair = criteria.Add("minCircProx", kneeCirc,MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore, "minCircProx1");
                    pair.groupName = "minCircProxGroup";
                }
                
                if (criteria.propertyExists("maxCircProx1"))
                {
                    criteria["maxCircProx1"].firstValue = kneeCirc;
                    criteria["maxCircProx1"].comparisonType = MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLess;
                    criteria["maxCircProx1"].groupName = "maxCircProxGroup";
                }
                else
                {
                    PropertyValuePair pair = criteria.Add("maxCircProx", kneeCirc, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLess, "maxCircProx1");
                    pair.groupName = "maxCircProxGroup";
                }
                
                PropertyValuePair includesPair;

                // An existing flag keeps its value and only gets the group name. A new flag is
                // added with the value false and no comparison type.
                if (criteria.propertyExists("includesRanges1"))
                {
                    includesPair = criteria["includesRanges1"];
                }
                else
                {
                    includesPair = criteria.Add("includesRanges", false, "includesRanges1");
                }
                includesPair.groupName = "minCircProxGroup";
                
                
                if (criteria.propertyExists("includesRanges2"))
                {
                    includesPair = criteria["includesRanges2"];
                }
                else
                {
                    includesPair = criteria.Add("includesRanges", false, "includesRanges2");
                }
                includesPair.groupName = "maxCircProxGroup";
            }
            
            // The distal limits do not depend on the knee circumference; either set can be applied
            // without the other.
            if (distalCirc > 0)
            {
                if (criteria.propertyExists("minCircDist1"))
                {
                    criteria["minCircDist1"].firstValue = distalCirc;
                    criteria["minCircDist1"].comparisonType = MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore;
                    criteria["minCircDist1"].groupName = "minCircDistGroup";
                }
                else
                {
                    PropertyValuePair pair = criteria.Add("minCircDist", distalCirc,MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore, "minCircDist1");
                    pair.groupName = "minCircDistGroup";
                }
                
                if (criteria.propertyExists("maxCircDist1"))
                {
                    criteria["maxCircDist1"].firstValue = distalCirc;
                    criteria["maxCircDist1"].comparisonType = MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLess;
                    criteria["maxCircDist1"].groupName = "maxCircDistGroup";
                }
                else
                {
                    PropertyValuePair pair = criteria.Add("maxCircDist", distalCirc, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLess, "maxCircDist1");
                    pair.groupName = "maxCircDistGroup";
                }
                
                PropertyValuePair includesPair;

                if (criteria.propertyExists("includesRanges3"))
                {
                    includesPair = criteria["includesRanges3"];
                }
                else
                {
                    includesPair = criteria.Add("includesRanges", false, "includesRanges3");
                }
                includesPair.groupName = "minCircDistGroup";

                if (criteria.propertyExists("includesRanges4"))
                {
                    includesPair = criteria["includesRanges4"];
                }
                else
                {
                    includesPair = criteria.Add("includesRanges", false, "includesRanges4");
                }
                includesPair.groupName = "maxCircDistGroup";
            }
        }


        /// <summary>
        /// Modifies the liner criteria so that it can't be above the limb length
        /// NOTE: could move this sort of method into the linerQuestioner itself.
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="category"></param>
        /// <param name="question"></param>
        protected virtual void CriteriaModifierLimbLength(PropertyValueCollection criteria, QuestionCategory category, Question question)
        {
            // The limb length stays 0 when the job has no measurement, which skips the rest of the
            // method.
            int limbLength = 0;
            
            // Only "TT" reads MTPToDistalEnd. The default "TF" and any other level read
            // ISCToDistalEnd.
            if (AmputationLevel == "TT")
            {
                limbLength = Convert.ToInt32(MyDataBlob.GetJobValue("MTPToDistalEnd", 0));
            }
            else
            {
                limbLength = Convert.ToInt32(MyDataBlob.GetJobValue("ISCToDistalEnd", 0));
            }
            
            if (limbLength > 0)
            {
                // Criteria on limb length only apply if we're using a full-length liner
                // (i.e. a 'Profile' liner).
                Question linerMaterialQuestion = category.GetQuestionWithCode("linerMaterial");
                
                // The limits apply only when the linerMaterial question exists and is answered
                // "profile"; an unanswered question adds nothing.
                if (linerMaterialQuestion != null && linerMaterialQuestion.SelectedAnswer != null && 
                     linerMaterialQuestion.SelectedAnswer.AnswerCode == "profile" && limbLength > 0)
                {

                    // The minimum uses integerOrMore and the maximum uses integerOrLessOrNull,
                    // both against the same limb length. These pairs are added without a key.
                    criteria.Add("minLimbLength", limbLength, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore);
                    criteria.Add("maxLimbLength", limbLength, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLessOrNull);
                }
            }
        }
        
        
        /// <summary>
        /// NOTE: could move this sort of method into the linerQuestioner itself.
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="category"></param>
        /// <param name="question"></param>
        protected virtual void CriteriaModifierLinerSize(PropertyValueCollection criteria, QuestionCategory category, Question question)
        {
            // The default is true; an override returning false leaves the liner criteria
            // untouched.
            if (!RestrictLinerSize)
            {
                return;
            }
            
            int distalCirc = Convert.ToInt32(MyDataBlob.GetJobValue("DistCirc", 0));
            
            // When the distal cup questioner has a resulting article, the method returns before
            // touching any criteria, including the custom-made removal below.
            if ( this.ESSpecificationHandler.DistalCupQuestioner != null && this.ESSpecificationHandler.DistalCupQuestioner.ResultingArticle != null )
            {
                // Don't change the criteria for the distal length modifier if a valid distal liner is present.
                return;
            }
            
            if  (distalCirc > 0)
            {
                // The liner criteria only applies to custom-made liners.
                Question customMadeQuestion = category.GetQuestionWithCode( "customMade" );
                
                // For custom-made liners, with answer code "1", any size limits from an earlier
                // call are removed and none are added.
                if ( customMadeQuestion != null && customMadeQuestion.SelectedAnswer != null && 
                     customMadeQuestion.SelectedAnswer.AnswerCode == "1")
                {
                    if (criteria.propertyExists("linerSize1"))
                    {
                        criteria.Remove("linerSize1");
                    }
                    
                    if (criteria.propertyExists("linerSize2"))
                    {
                        criteria.Remove("linerSize2");
                    }
                }
                else
                {
                    // These defaults set the size window to run from distalCirc − 60 up to
                    // distalCirc + 3. For "akquire" or "sirona" the upper offset becomes 10.
                    int linerSizeSupplement = 3;
                    int linerSizeReduction = -60;
                    
                    bool addCircDistChecksInstead = false;
                    bool addCircDistWithMoreRigidChecksInstead = false;
                    
                    Question linerMaterialQuestion = category.GetQuestionWithCode("linerMaterial");
                    if (linerMaterialQuestion != null && linerMaterialQuestion.SelectedAnswer != null)
                    {
                        if (linerMaterialQuestion.SelectedAnswer.AnswerCode == "profile")
                        {
                            // Instead of adding limits for liner size,
                            // add limits on circDist, since they're now the 
                            // same for profile liners.
                            addCircDistChecksInstead = true;
                        }
                        else if (linerMaterialQuestion.SelectedAnswer.AnswerCode == "tpe")
                        {
                            // Instead of adding limits for liner size,
                            // add limits on circDist, since they're slightly different for thin liners
                            addCircDistWithMoreRigidChecksInstead = true;
                        }
                        else if (linerMaterialQuestion.SelectedAnswer.AnswerCode == "akquire" || 
                                 linerMaterialQuestion.SelectedAnswer.AnswerCode == "sirona")
                        {
                            linerSizeSupplement = 10;
                        }
                    }

                    
                    // The "profile" and "tpe" branches add the same minCircDist and maxCircDist
                    // pairs against distalCirc, without keys. The linerSize keys are left as they
                    // were.
                    if (addCircDistChecksInstead)
                    {
                        criteria.Add("minCircDist", distalCirc, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore);
                        criteria.Add("maxCircDist", distalCirc, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLessOrNull);
                    }
                    else if (addCircDistWithMoreRigidChecksInstead)
                    {
                        criteria.Add("minCircDist", distalCirc, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore);
                        criteria.Add("maxCircDist", distalCirc, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLessOrNull);
                    }
                    else
                    {
                        // For example, with distalCirc 250 and the default offsets, linerSize1
                        // becomes 253 with integerOrMore and linerSize2 becomes 190 with
                        // integerOrLess. With "akquire", linerSize1 becomes 260.
                        int higherLinerSize = distalCirc + linerSizeSupplement;
                        int lowerLinerSize = distalCirc + linerSizeReduction;

                        if (criteria.propertyExists("linerSize1"))
                        {
                            criteria["linerSize1"].firstValue = higherLinerSize;
                            criteria["linerSize1"].comparisonType = MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore;
                        }
                        else
                        {
                            criteria.Add("linerSize", higherLinerSize, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrMore, "linerSize1");
                        }
                        
                        if (criteria.propertyExists("linerSize2"))
                        {
                            criteria["linerSize2"].firstValue = lowerLinerSize;
                            criteria["linerSize2"].comparisonType = MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLess;
                        }
                        else
                        {
                            criteria.Add("linerSize", lowerLinerSize, MELTAZA.ELNOREN.Tools.osComparisonType.integerOrLess, "linerSize2");
                        }
                    }
                }
            }
        }
        
        #endregion

        #region ControlValue<->JobData methods

		/// <summary>
		/// The data from the controls on this page are output to the job data blob's appropriate properties.
		/// i.e. after this, the data blob knows what the user has entered on this screen.  The job data at
		/// this point has NOT been updated in the underlying database.
		/// </summary>
		/// <returns></returns>
		public override bool ControlValuesToJobData()
		{
			// The base values are written first. The mobis values are then written only when the
			// controls are visible, so hidden controls do not overwrite the job's weight and
			// mobility.
			bool success = base.ControlValuesToJobData();

            if (MobisControlVisibilityRequired())
            {
                // The up-down control shows no decimal places in this designer setup, so the cast
                // to int keeps the shown grade.
                success &= SetJobValue("PatientMobility", (int)udPatientMobility.Value);

                try
                {
                    // The conversion uses the current culture. Empty or non-numeric text throws
                    // here and ends up storing 0.0 in the catch.
                    double val = Convert.ToDouble(txtPatientWeight.Text);

                    // For example, 154 lb is stored as 154 / 2.205 ≈ 69.84 kg.
                    if (CountryID == "US")
                    {
                        // We have to convert LBS to KG for internal calcs.
                        success &= SetJobValue("PatientWeight", val / PoundsPerKG);
                    }
                    else
                    {
                        success &= SetJobValue("PatientWeight", val);
                    }
                }
                catch (Exception)
                {
                    // A stored 0.0 is shown as empty text by JobDataToControlValues, because only
                    // positive weights are displayed.
                    success &= SetJobValue("PatientWeight", 0.0);
                }
            }

            // The socket questioner's selections are saved whether or not the mobis controls are
            // visible.
            success &= esSpecificationHandler.SavePropertySelections(MyDataBlob, esSpecificationHandler.SocketQuestioner);
            
			return success;
		}



        /// <summary>
        /// The base preparation runs first. The four database values are written only if the
        /// handler, its OS handler and its engine all exist.
        /// </summary>
        public override void PrepareForSave()
        {
            base.PrepareForSave();

            // OSDBVersion/OSDBReleaseDate must both be saved to the job as 'DBConfig' properties
            // rather than as standard job values.  We must call a slightly different version of the 
            // setProperty function, specifying the package and group name.
            // Package name and group name must then also be specified in each property descriptor
            // for filtering.
            try
            {
                if ( ESSpecificationHandler != null && ESSpecificationHandler.OSHandler != null && ESSpecificationHandler.OSHandler.Engine != null )
                {
                    string osDBVersion = ESSpecificationHandler.OSHandler.Engine.GetDBReleaseVersion();
                    DateTime osDBReleaseDate = ESSpecificationHandler.OSHandler.Engine.GetDBReleaseDate();

                    // These values go into the DBConfig package with category Info rather
                    // than as plain job values.
                    IPackage osBlob = MyDataBlob.GetPackage( "DBConfig", "DBConfig" );
                    // Each value is written into the "DBConfig" package with category Info,
                    // instead of as a plain job value.
                    MyDataBlob.SetJobValue("OSDBVersion", osDBVersion, Data.Category.Info, MyName, osBlob);
                    MyDataBlob.SetJobValue("OSDBReleaseDate", osDBReleaseDate, Data.Category.Info, MyName, osBlob);
                    MyDataBlob.SetJobValue("OSDBServer", ESSpecificationHandler.OSHandler.Engine.ServerName, Data.Category.Info, MyName, osBlob);
                    MyDataBlob.SetJobValue("OSDBName", ESSpecificationHandler.OSHandler.Engine.DBName, Data.Category.Info, MyName, osBlob);
                }
            }
            catch (Exception exc)
            {
                // A failure here is only written to the console; saving goes on without the
                // database details.
                Console.WriteLine("Error putting db info into blob: " + exc.ToString() );
            }
        }





		/// <summary>
		/// Data required by the editors on this page which is held within the jobdata is sent back to
		/// the JobHandler as a PropertyDescriptorCollection, which can be specified on a property
		/// by property basis, or by job section basis, and will be loaded into here when needed.
		/// </summary>
		/// <returns></returns>
		public override bool JobDataToControlValues()
		{
			bool success = base.JobDataToControlValues();

            // The stored value is unboxed with (bool), so it must be held as a bool; false is the
            // default when it is absent.
            JobCreatedFromFax = (bool)GetJobValue("JobCreatedFromFax", false);
            if (JobCreatedFromFax)
            {
                // The minimum is lowered before Value is assigned below, so that a stored 0 from a
                // fax job is accepted. NumericUpDown throws ArgumentOutOfRangeException for a
                // Value outside Minimum to Maximum (here 0 or 1 up to 4).
                udPatientMobility.Minimum = 0;
            }

            if (MobisControlVisibilityRequired())
            {
                // A stored mobility above 4, or below the current Minimum, fails with that
                // exception.
                udPatientMobility.Value = Convert.ToDecimal(GetJobValue("PatientMobility", 0));
                // The stored weight is unboxed with (double), so it must be held as a double; the
                // default is 0.0.
                double patWeight = (double)GetJobValue("PatientWeight", 0.0);
                double patWeightDisplay = 0.0;
                
                if (patWeight > 0.0)
                {
                    if (CountryID == "US")
                    {
                        // For example, 70 kg is shown as 70 × 2.205 = 154.35, which appears as
                        // 154.
                        patWeightDisplay = patWeight * PoundsPerKG;
                    }
                    else
                    {
                        patWeightDisplay = patWeight;
                    }
                    
			        // Math.Round rounds halves to even, so 68.5 shows as 68 and 69.5 as 70.
			        txtPatientWeight.Text = Math.Round(patWeightDisplay).ToString();
                }
                else
                {
                    // A zero or negative weight shows an empty box instead of "0".
                    txtPatientWeight.Text = "";
                }
            }
            
			// The socket questioner is always loaded; the socket style questioner is loaded only
			// when it exists.
			esSpecificationHandler.LoadPropertySelections(MyDataBlob, esSpecificationHandler.SocketQuestioner);
			if (esSpecificationHandler.SocketStyleQuestioner != null)
            {
                esSpecificationHandler.LoadPropertySelections(MyDataBlob, esSpecificationHandler.SocketStyleQuestioner);
            }

            // The fax flag reaches the handler only after both selection loads have finished.
            esSpecificationHandler.JobCreatedFromFax = JobCreatedFromFax;
			
			return success;
		}
		#endregion

		#region data validation
		/// <summary>
		/// The weight and mobility checks are skipped when the controls are hidden or when the
		/// B1Mode state value is true; only the base result is returned then.
		/// </summary>
		public override MELTAZA.ELNOREN.Forms.ValidStatus ControlValuesValid(MELTAZA.ELNOREN.Forms.IInvalidElementCollection controls)
		{
			MELTAZA.ELNOREN.Forms.ValidStatus result = base.ControlValuesValid (controls);

            if (MobisControlVisibilityRequired() && !B1Mode)
            {
                // A failed check is an error by default, and only a warning for jobs created from
                // a fax.
                MELTAZA.ELNOREN.Forms.ValidStatus additionalStatus = MELTAZA.ELNOREN.Forms.ValidStatus.Error;
                
			    if (JobCreatedFromFax)
			    {
				    additionalStatus = MELTAZA.ELNOREN.Forms.ValidStatus.Warning;
			    }

                // A grade of 0, allowed by the fax minimum, still fails this check, but only as a
                // warning.
                if ((udPatientMobility.Value < 1) || (udPatientMobility.Value > 4))
			    {
				    result = Editor2.GetCombinedStatus(result, additionalStatus);
				    controls.AddInvalidElement(udPatientMobility, this.GetTranslation( 10003, "Please select a MOBIS mobility value between 1 and 4" ),  additionalStatus);
			    }
			

                // In US mode the pound range that passes is roughly 66.2 to 330.7. For example,
                // 330 lb gives 149.66 kg and passes, while 331 lb gives 150.11 kg and fails.
                double patWeight = DBUtilities.ConvertToDouble(txtPatientWeight.Text);
                double patWeightKG = 0.0;

                if (CountryID == "US")
                {
                    patWeightKG = patWeight/PoundsPerKG;
                }
                else
                {
                    patWeightKG = patWeight;
                }				

                if (patWeightKG < 30 || patWeightKG > 150)
			    {
				    result = Editor2.GetCombinedStatus(result, additionalStatus);
                    controls.AddInvalidElement(this.txtPatientWeight, this.GetTranslation( 10004, "Please specify a valid patient weight" ),  additionalStatus);
			    }
            }
            
            return result;
		}
		#endregion
		
		#region UpToDate info requestor
		/// <summary>
		/// Only new jobs ask for recent values. The weight and mobility descriptors are added to
		/// the base list, which is created if the base returns null. For an existing job this
		/// returns null without consulting the base.
		/// </summary>
		public override ArrayList RecentPropertiesRequired()
		{
			if (MyDataBlob != null && MyDataBlob.NewJob == true)
			{
				ArrayList propertiesRequired = base.RecentPropertiesRequired ();
				
				if (propertiesRequired == null)
				{
					propertiesRequired = new ArrayList();
				}

				Data.PropertyDescriptor p = new Data.PropertyDescriptor();
				p.PropertyName = "PatientWeight";
				
				Data.PropertyDescriptor p2 = new Data.PropertyDescriptor();
				p2.PropertyName = "PatientMobility";
				
				propertiesRequired.Add(p);
				propertiesRequired.Add(p2);
				
				return propertiesRequired;
			}
			else
			{
				return null;
			}
		}


		protected override void PrefillHistoricalValues()
		{
			base.PrefillHistoricalValues ();
			
			if (MyDataBlob.RecentJobBlob != null)
			{
				object val = MyDataBlob.RecentJobBlob.GetJobValue("PatientWeight");
				
				if (val != null && Convert.ToDouble(val) > 0.0)
				{
					SetJobValue("PatientWeight", val);
				}
				
				val = MyDataBlob.RecentJobBlob.GetJobValue("PatientMobility");
				
				if (val != null && Convert.ToDouble(val) > 0.0)
				{
					SetJobValue("PatientMobility", val);
				}
			}
		}
		
		#endregion


        #region editor activation/de-activation
        
        /// <summary>
        /// Called when an editor is deselected.
        /// </summary>
        /// <param name="newActiveTabName">The tab name of the newly activated editor</param>
        public override void BecomeInactive(string newActiveTabName)
        {
            // Any queries the handler still has running are stopped when another tab becomes
            // active.
            base.BecomeInactive (newActiveTabName);
            
            if (ESSpecificationHandler != null )
            {
                ESSpecificationHandler.AbortOngoingQueries();
            }
        }
        
        
        public override bool PrepareForClose()
        {
            bool success = base.PrepareForClose();

            // Queries are aborted only if the base agreed to close; otherwise they keep running.
            if (success && ESSpecificationHandler != null )
            {
                ESSpecificationHandler.AbortOngoingQueries();
            }

            return success; 
        }
        #endregion


        public override bool PreparePrintableReport(PrintableReportDetails reportDetails)
        {
            bool success = base.PreparePrintableReport(reportDetails);

            // Only the "CategoriesQuestionsAnswers" report gets the handler's current categories
            // and answers written into the blob.
            if (reportDetails.ReportID == "CategoriesQuestionsAnswers")
            {
                // Special treatment for this one - do current categories/handles etc.
                esSpecificationHandler.PrepareBlobForPrint(MyDataBlob);
            }
            
            return success;
        }

		/// <summary>
		/// The event is raised only if it has subscribers, with this editor as the sender.
		/// </summary>
		protected virtual void OnUpToDateBlobInfoRequired()
		{
			if ( UpToDateBlobInfoRequired != null )
			{
				UpToDateBlobInfoRequired ( this, EventArgs.Empty );
			}
		}
		#endregion

		#region event handlers

        #region mobis control event handlers
        /// <summary>
        /// The graphic follows each value change. The minimum is reset from the fax flag each time,
        /// so in a non-fax job it becomes 1 after the first change.
        /// </summary>
        private void udPatientMobility_ValueChanged(object sender, System.EventArgs e)
        {
            mobisGraphic.PatientMobility = (int) udPatientMobility.Value;
            if (JobCreatedFromFax)
            {
                udPatientMobility.Minimum = 0;
            }
            else
            {
                udPatientMobility.Minimum = 1;
            }
        }

		private void udPatientMobility_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Mono's NumericUpDown can miss a typed grade; the box's text is taken as it is left.
			decimal typed;
			// For example, typed text "7" is clamped to the Maximum of 4, and "0" becomes 1 when
			// Minimum is 1. Text that does not parse leaves Value unchanged.
			if (Decimal.TryParse(udPatientMobility.Text, out typed))
				udPatientMobility.Value = Math.Max(udPatientMobility.Minimum, Math.Min(udPatientMobility.Maximum, typed));
			mobisGraphic.PatientMobility = (int) udPatientMobility.Value;
		}


        /// <summary>
        /// Empty text leaves the graphic's weight as it was. Text that does not parse sets the
        /// graphic's weight to 0.
        /// </summary>
        private void txtPatientWeight_TextChanged(object sender, System.EventArgs e)
        {
			if (txtPatientWeight.Text.Length > 0)
			{
				try
				{
					double val = Convert.ToDouble(txtPatientWeight.Text);
				
                    if (CountryID == "US")
                    {
                        // The graphic always takes kilograms, so a US entry of 220 lb becomes
                        // about 99.8 kg.
                        mobisGraphic.PatientWeightKG = val / PoundsPerKG;
                    }
                    else
                    {
                        mobisGraphic.PatientWeightKG = val;
                    }
				}
				catch
				{
					mobisGraphic.PatientWeightKG = 0;
				}
			}
		}

        private void mobisGraphic_MouseHover(object sender, System.EventArgs e)
        {
        }
        #endregion
		
		private void esSpecificationHandler_UpToDateBlobInfoRequired(object sender, EventArgs e)
		{
			// Forwards the handler's request to the subscribers of this editor's own event.
			OnUpToDateBlobInfoRequired();
		}


		private void cbtnMobisHelp_Click(object sender, System.EventArgs e)
		{
			// The help request carries a relative document path and is passed to the base class's
			// context-help mechanism.
			OnContextHelpRequest(new ContextHelpRequestEventArgs("WordDocuments/Mobis.htm"));
		}
        #endregion
        
        
        #region properties
		public override string Language
		{
			get
			{
				return base.Language;
			}
			set
			{
				// Set this first, since once the ESS is created
				// the question categories will be created, and they 
				// might request a language property.
				base.Language = value;

                if (ESSpecificationHandler != null )
                {
				    // The handler does not exist before Initialise, so a language set earlier
				    // reaches it only at creation through this.Language.
				    ESSpecificationHandler.Language = value;
                }
			}
		}


        /// <summary>
		/// Restrict liner size.
		/// </summary>
		protected virtual bool RestrictLinerSize
		{
		    get
		    {
		        // Returning true means CriteriaModifierLinerSize applies its limits; an override
		        // returning false turns them off.
		        return true;
		    }
		}


        /// <summary>
        /// Amputation Level - is this a TF or TT editor?
        /// </summary>
        protected virtual string AmputationLevel
        {
            get
            {
                // This decides which limb-length measurement CriteriaModifierLimbLength reads, and
                // it is passed to the handler when the handler is created.
                return "TF";
            }
        }
        
        protected virtual string DeviceType
        {
            get
            {
                // Default behaviour is to call it the same as the amputation level.
                // Some editors (e.g. ES100, wheelchair back) need to differentiate
                // this without affecting the amputation level.
                return AmputationLevel;
            }
        }
        
				
        /// <summary>
        /// The text filename used for the ESSpecification editors.
        /// </summary>
        protected override string TextDBFilename
        {
            get
            {
                // This is the name of the text database that the translations for this editor are
                // read from.
                return "EasySelectSpecText.dat";
            }
        }

        /// <summary>
        /// Is the text database XML?
        /// </summary>
        protected override bool TextDBXML
        {
            get
            {
                // Tells the base class to read the text database as XML.
                return true;
            }
        }

        protected ArrayList InterrogatorHandles
        {
            get
            {
                return interrogatorHandles;
            }
            set
            {
                interrogatorHandles = value;
            }
        }
        
        
        protected ESMode ESMode
        {
            get
            {
                return esMode;
            }
            set
            {
                esMode = value;
            }
        }
        
        
        protected bool B1Mode
        {
            get
            {
				// The state value is unboxed with (bool), with false as the default;
				// ControlValuesValid skips its mobis checks when it is true.
				bool b1Mode = (bool)GetStateValue( "B1Mode", false );
                
                return b1Mode;
            }
        }
        
        
        protected virtual bool PreventValidation
        {
            get
            {
                // This returns the same value as B1Mode unless a derived class overrides it.
                return B1Mode;
            }
        }
        
        
        protected virtual string DefaultConfigDBName
        {
            get
            {
                // This is the lowest-priority database name in
                // InitialiseESSpecificationConnection; GetDBInfo uses the same name as its own
                // literal default.
                return "LLProstheticsConfig";
            }
        }
        
        
        protected virtual string DefaultQADBName
        {
            get
            {
                // This is the lowest-priority QA database name in
                // InitialiseESSpecificationConnection.
                return "LLProstheticsQA";
            }
        }

        protected ESSpecificationHandler ESSpecificationHandler
        {
            get
            {
                return esSpecificationHandler;
            }
            set
            {
                esSpecificationHandler = value;
            }
        }
        
        
        protected bool JobCreatedFromFax
        {
            get
            {
                return jobCreatedFromFax;
            }
            set
            {
                jobCreatedFromFax = value;
            }
        }
        
        #endregion

		#region Events
		/// <summary>
		/// Raised through OnUpToDateBlobInfoRequired whenever the handler raises its own event of
		/// the same name.
		/// </summary>
		public event System.EventHandler UpToDateBlobInfoRequired;
		#endregion
	}
}
