/*
 * Builds a set of article questioners for the liner, socket and socket style, sock, distal cup,
 * outer liner, valve and sleeve, binds each to a collapsible selection handle, and keeps the
 * handles' header texts and highlight colours in step with what each questioner has selected.
 * Initialise must run first, because it creates the option-selector and QA handlers that every
 * Create*Questioner method and every criteria or required-property builder uses. When a handle is
 * expanded, the current selections are saved into a fresh data blob keyed by category code, so a
 * later Cancel can restore them. When a handle is confirmed, the choice is marked as made by the
 * user, and for the liner and socket the valve, sleeve and liner requirements are checked again.
 * Criteria modifiers make the socket, valve and sleeve searches depend on the socket style or
 * socket picked at search time, and subclasses can override the virtual criteria, property lists
 * and category names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Reflection = System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using CI = MELTAZA.CI;
using Tools = MELTAZA.ELNOREN.Tools;
using Forms = MELTAZA.ELNOREN.Forms;
using Controls = MELTAZA.ELNOREN.Forms.Controls;
using Data = MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Summary description for ESSpecificationHandler.
    /// </summary>
    public abstract class ESSpecificationHandler
    {
        /// <summary>
        /// Signature for a parameterless callback that returns a property-value collection.
        /// </summary>
        protected delegate Data.PropertyValueCollection GetPropertyValueCollection();

        /// <summary>
        /// Stays null until Initialise builds it; the required-property builders dereference it, so
        /// they must not run earlier.
        /// </summary>
        private Data.OptionSelectorHandler osHandler;
        /// <summary>
        /// Assigned through the QaHandler property by InitQAHandler; Initialise dereferences it
        /// straight after that call.
        /// </summary>
        private Data.QAEngineHandler qaHandler;

        /// <summary>
        /// Each questioner stays null until its Create method runs. Many checks in this class test
        /// for null, so a category that was never created is passed over.
        /// </summary>
        private Tools.Questioner linerQuestioner = null;
        private Tools.Questioner socketQuestioner = null;
        private Tools.Questioner socketStyleQuestioner = null;
        private Tools.Questioner sockQuestioner = null;
        private Tools.Questioner distalCupQuestioner = null;
        private Tools.Questioner outerLinerQuestioner = null;
        private Tools.Questioner valveQuestioner = null;
        private Tools.Questioner sleeveQuestioner = null;

        /// <summary>
        /// The socket handle is shared: CreateDeviceQuestioner gives the same dialog to both the
        /// socket and the socket-style questioner, so one header shows both choices.
        /// </summary>
        private Controls.SelectionHandleDialog socketHandle = null;
        /// <summary>
        /// Interrogator handles for the other categories; each is set by the matching Create method
        /// together with its questioner.
        /// </summary>
        private Controls.InterrogatorHandleDialog linerHandle = null;
        private Controls.InterrogatorHandleDialog sockHandle = null;
        private Controls.InterrogatorHandleDialog distalCupHandle;
        private Controls.InterrogatorHandleDialog outerLinerHandle = null;
        private Controls.InterrogatorHandleDialog valveHandle = null;
        private Controls.InterrogatorHandleDialog sleeveHandle = null;

        /// <summary>
        /// Socket-style names split from the CustomerStyles machine setting in Initialise. Stays
        /// null when that setting is missing or empty, and GetSocketStyleCriteria then excludes
        /// customer versions outright.
        /// </summary>
        private string[] customerSocketStyles = null;

        /// <summary>
        /// Maps a category code to the data blob snapshot taken when that category's handle was
        /// last expanded. A later expansion overwrites the entry, and ReturnToState reads it on
        /// cancel.
        /// </summary>
        private Hashtable previousStates;

        /// <summary>
        /// Raised on every handle expansion, after the snapshot is taken and before the questioner
        /// refreshes, so listeners can bring blob data up to date for the refresh.
        /// </summary>
        public event EventHandler UpToDateBlobInfoRequired;
        /// <summary>
        /// Raised only for changes reported by the socket questioner. Changes to the socket style
        /// update the shared header but do not raise this event.
        /// </summary>
        public event Tools.SelectedArticleChanged SocketArticleChanged;
        public event Tools.SelectedArticleChanged LinerArticleChanged;

        /// <summary>
        /// Picks between the Audiology and other criteria flags in the socket and outer-liner
        /// builders, and decides whether a socket-style questioner is created or saved.
        /// </summary>
        private ESMode esMode;
        private string language;
        private string countryID;
        private string applicationName;

        /// <summary>
        /// One PropertySelectionLoader per questioner, created lazily by the save, load and
        /// descriptor methods and reused afterwards, so each loader's PropertiesLoaded state lasts
        /// across calls.
        /// </summary>
        private Hashtable propertyLoaders;

        /// <summary>
        /// Used as the validFor value in most criteria, and compared with "TF" and "TT" in the
        /// valve logic.
        /// </summary>
        private string amputationLevel;
        private bool jobCreatedFromFax = false;

        /// <summary>
        /// Uses the amputation level as the application name too; for example, ("TF", "en", "GB")
        /// gives an application name of "TF".
        /// </summary>
        public ESSpecificationHandler(string amputationLevel, string language, string countryID)
            : this(amputationLevel, amputationLevel, language, countryID)
        {

        }

        /// <summary>
        /// Default English UI texts, replaceable through the public Text* properties. The handles'
        /// OK and Cancel texts and the questioners' texts are copied at creation, so a change made
        /// later only reaches headers written afterwards.
        /// </summary>
        private string textNone = "None";
        private string textNoneAvailable = "None Available";
        private string textPleaseSelect = "Please Select";
        private string textRequiredByUser = "Required";
        private string textOK = "OK";
        private string textCancel = "Cancel";
        private string textOptional = "Optional";
        private string textCannotFindArticleMatchingCriteria = "Cannot find any articles matching the following criteria: ";

        /// <summary>
        /// Only stores values and creates the empty tables; no database is touched until
        /// Initialise.
        /// </summary>
        public ESSpecificationHandler(string amputationLevel, string applicationName, string language, string countryID)
        {
            this.amputationLevel = amputationLevel;
            propertyLoaders = new Hashtable();
            previousStates = new Hashtable();
            ApplicationName = applicationName;
            // Default mode until Initialise overwrites it with the mode passed in.
            ESMode = ESMode.NotAudiologyOrESStandAlone;
            this.language = language;
            this.countryID = countryID;
            customerSocketStyles = null;

        }
        /// <summary>
        /// Initialise for Normal Job
        /// </summary>
        /// <param name="osDBServer"></param>
        /// <param name="osDBName"></param>
        public bool Initialise(string osDBServer, string osDBName, string qaDBServer, string qaDBName, ESMode esMode)
        {

            // Passes the amputation level on as the job type name.
            return Initialise(osDBServer, osDBName, qaDBServer, qaDBName, esMode, amputationLevel);
        }

        /// <summary>
        /// Initialise for an Audiology Job
        /// </summary>
        /// <param name="osDBServer"></param>
        /// <param name="osDBName"></param>
        public bool Initialise(string osDBServer, string osDBName, string qaDBServer, string qaDBName, ESMode esMode, string jobTypeName)
        {

            // Passes empty strings for both user names and both passwords into the full overload.
            return Initialise(osDBServer, osDBName, "", "", qaDBServer, qaDBName, "", "", esMode, jobTypeName);
        }

        /// <summary>
        /// Initialise for Normal Job
        /// </summary>
        /// <param name="osDBServer"></param>
        /// <param name="osDBName"></param>
        /// <param name="osDBUserName"></param>
        /// <param name="osDBPassword"></param>
        public bool Initialise(string osDBServer, string osDBName, string osDBUserName, string osDBPassword,
            string qaDBServer, string qaDBName, string qaDBUserName, string qaDBPassword, ESMode esMode)
        {
            // Credential overload that also uses the amputation level as the job type name.
            return Initialise(osDBServer, osDBName, osDBUserName, osDBPassword, qaDBServer, qaDBName, qaDBUserName, qaDBPassword, esMode, amputationLevel);
        }

        /// <summary>
        /// Initialise for an Audiology Job
        /// </summary>
        /// <param name="osDBServer"></param>
        /// <param name="osDBName"></param>
        /// <param name="osDBUserName"></param>
        /// <param name="osDBPassword"></param>
        public bool Initialise(string osDBServer, string osDBName, string osDBUserName, string osDBPassword,
            string qaDBServer, string qaDBName, string qaDBUserName, string qaDBPassword, ESMode esMode, string jobTypeName)
        {
            // Stored first because the criteria builders called later by the Create methods read
            // the field rather than a parameter.
            this.ESMode = esMode;

            // The option-selector engine and handler are built from the connection details; the
            // display language is chosen before display names are retrieved.
            Data.OSEngine osEngine = new Data.OSEngine(osDBServer, osDBName, osDBUserName, osDBPassword);
            osHandler = new Data.OptionSelectorHandler(osEngine);
            osHandler.SelectTextDisplayLanguage(language);

            OSHandler.RetrieveAllDisplayNames(osHandler.DisplayName, OSHandler.PrettyDisplayName);

            // Cache preloading started here is stopped by AbortOngoingQueries on the same engine.
            osEngine.BeginPreloadingCaches();
            // InitQAHandler is virtual; an override must assign QaHandler, because the next three
            // lines dereference it.
            InitQAHandler(esMode, qaDBServer, qaDBName, qaDBUserName, qaDBPassword, jobTypeName);
            QaHandler.QAEngine.Language = Language;
            // The QA handler gets its link to the option-selector handler before
            // QaHandler.Initialise runs.
            QaHandler.OSHandler = osHandler;
            QaHandler.Initialise();
            // Reads TFCustomer.config for the executing assembly's name; the CustomerStyles
            // machine setting holds a comma-separated list.
            Tools.ApplicationSettings settings = new Tools.ApplicationSettings(Reflection.Assembly.GetExecutingAssembly().GetName(), "TFCustomer.config");
            string cs = settings.GetMachineSetting("CustomerStyles");
            // A null or empty setting leaves the field unchanged. Otherwise Split does no
            // trimming, so "A, B" gives "A" and " B" (with a leading space).
            if (cs != null && cs != "")
            {
                customerSocketStyles = cs.Split(',');
            }
            // Returns true unconditionally.
            return true;
        }

        /// <summary>
        /// Initialise the QA engine handler for the qatype.
        /// </summary>
        /// <param name="esMode"></param>
        /// <param name="qaDBServer"></param>
        /// <param name="qaDBName"></param>
        /// <param name="qaDBUserName"></param>
        /// <param name="qaDBPassword"></param>
        protected virtual void InitQAHandler(ESMode esMode, string qaDBServer, string qaDBName, string qaDBUserName, string qaDBPassword, string jobTypeName)
        {
            // Audiology jobs use the fixed application name "ES"; every other mode uses
            // ApplicationName, which the short constructor sets to the amputation level.
            if (esMode == ESMode.Audiology)
            {
                QaHandler = new Data.QAEngineHandler(qaDBServer, qaDBName, qaDBUserName, qaDBPassword, "ES", jobTypeName);
            }
            else
            {
                QaHandler = new Data.QAEngineHandler(qaDBServer, qaDBName, qaDBUserName, qaDBPassword, ApplicationName, jobTypeName);
            }

        }


        /// <summary>
        /// Returns false only when Initialise has not yet created the handler. Otherwise countryID
        /// is replaced by what FindValidCountryID returns for it and "DE", and the method returns
        /// true whatever that result is.
        /// </summary>
        public bool CheckCountryIDValid()
        {

            bool validCI = false;
            if (OSHandler != null)
            {
                // Writing the field directly skips the CountryID setter, so an existing
                // socket-style questioner keeps its old CountryID, and criteria built earlier keep
                // the old value.
                countryID = OSHandler.FindValidCountryID(countryID, "DE");
                validCI = true;
            }
            return validCI;
        }

        /// <summary>
        /// Only refreshes the combined socket and style header.
        /// </summary>
        public void InitCI()
        {
            DisplaySocketAndStyleHeaderText();
        }


        /// <summary>
        /// Null before Initialise.
        /// </summary>
        public Data.OptionSelectorHandler OSHandler
        {
            get
            {
                return osHandler;
            }
        }

        /// <summary>
        /// Dereferences the liner questioner, so CreateLinerQuestioner must have run; the result is
        /// true when a liner article is currently resolved.
        /// </summary>
        public bool EnsureLinerSelected()
        {
            if (linerQuestioner.ResultingArticle == null)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Shared builder for every category. The QA handler creates the questioner for the
        /// category and interrogator; then the handle, the change handler, the base criteria, the
        /// required properties, the texts, the language, the optional flag and the product name are
        /// set. Every call adds its own change-handler subscription.
        /// </summary>
        Tools.Questioner CreateQuestioner(string questionCategory, Controls.SelectionHandleDialog selectionHandleDialog, Controls.Interrogator interrogator, Data.PropertyValueCollection criteria, Data.PropertyValueCollection requiredProperties, Tools.SelectedArticleChanged articleChangedHandler, bool isOptional)
        {
            Tools.Questioner questioner = QaHandler.CreateQuestioner(questionCategory, interrogator);
            questioner.SelectionHandleDialog = selectionHandleDialog;
            questioner.ResultingArticleChanged += articleChangedHandler;

            questioner.BaseCriteria = criteria;
            questioner.RequiredProperties = requiredProperties;

            questioner.TextRequiredByUser = TextRequiredByUser;
            questioner.TextCannotFindArticleMatchingCriteria = textCannotFindArticleMatchingCriteria;

            questioner.Language = language;
            questioner.IsOptional = isOptional;
            questioner.OSProductName = OSProductName;

            return questioner;
        }

        /// <summary>
        /// Create a questioner for the question category: innerLiner
        /// </summary>
        /// <param name="interrogatorHandle"></param>
        public virtual void CreateLinerQuestioner(Controls.InterrogatorHandleDialog interrogatorHandle)
        {

            // Expanded is reached through a cast to SelectionHandle, so the dialog must derive
            // from it or an InvalidCastException is thrown. The liner is created as optional.
            linerHandle = interrogatorHandle;
            ((Controls.SelectionHandle)linerHandle).Expanded += new EventHandler(linerHandle_Expanded);
            linerHandle.Confirmed += new EventHandler(linerHandle_Confirmed);
            interrogatorHandle.OKText = TextOK;
            interrogatorHandle.CancelText = TextCancel;
            linerQuestioner = CreateQuestioner("innerLiner", linerHandle, interrogatorHandle.Interrogator,
                GetInnerLinerCriteria(), GetInnerLinerRequiredProperties(),
                new Tools.SelectedArticleChanged(linerQuestioner_ResultingArticleChanged), true);
            // Cancel restores the snapshot taken on expansion; feedback drives the OK button and
            // the tooltip.
            LinerQuestioner.Cancelled += new EventHandler(questioner_Cancelled);
            LinerQuestioner.GiveUserFeedback += new EventHandler(questioner_GiveUserFeedback);

            // CriteriaModifierLiner does nothing in this class, so this registration only lets a
            // subclass add liner criteria by overriding it.
            LinerQuestioner.AddQuestionCriteriaModifier("", new Tools.DynamicCriteriaModifier(CriteriaModifierLiner));
        }

        /// <summary>
        /// Runs at search time for the socket questioner. It adds vacuumSocket=false only when a
        /// socket style is chosen and that style has validForVacuumSocket false. With no style, no
        /// article or no such property, the socket search is not restricted.
        /// </summary>
        protected virtual void CriteriaModifierSocket(Data.PropertyValueCollection criteria, Data.QuestionCategory category, Data.Question question)
        {
            bool vacuumSocketFromSocketStyle = true;
            if (socketStyleQuestioner != null)
            {
                Data.PropertyValueCollection socketStyle = socketStyleQuestioner.ResultingArticle;
                if (socketStyle != null && socketStyle.propertyExists("validForVacuumSocket"))
                {
                    vacuumSocketFromSocketStyle = (bool)socketStyle["validForVacuumSocket"].getFirstValueOrDefault(false);
                }
                if (!vacuumSocketFromSocketStyle)
                {
                    // The third argument is the entry's key, so this criterion can be found by
                    // that name apart from other vacuumSocket entries.
                    criteria.Add("vacuumSocket", false, "validForVacuumSocketFromStyle");
                }
            }
        }

        protected virtual string GetActualVacuumType()
        {
            // Stays empty when there is no socket questioner, no resulting socket or no vacuumType
            // property; any value other than "none" is returned as stored.
            string vacuumType = "";
            if (socketQuestioner != null)
            {
                // by default use the type defined for the individual socket
                Data.PropertyValueCollection socket = socketQuestioner.ResultingArticle;
                if (socket != null && socket.propertyExists("vacuumType"))
                {
                    vacuumType = (string)socket["vacuumType"].getFirstValueOrDefault("");

                    // If the vacuumType of the socket is none, we need to use nonVacuum instead
                    if (vacuumType == "none")
                    {
                        vacuumType = "nonVacuum";
                    }
                }

            }
            return vacuumType;
        }

        protected virtual void CriteriaModifierLiner(Data.PropertyValueCollection criteria, Data.QuestionCategory category, Data.Question question)
        {
            //do nothing in the base
        }

        /// <summary>
        /// Only the liner criteria read this; socket, style, sock and valve criteria use
        /// amputationLevel directly, so an override changes only the liner's validFor value.
        /// </summary>
        protected virtual string ValidForValue
        {
            get
            {
                return amputationLevel;
            }
        }

        protected virtual Data.PropertyValueCollection GetInnerLinerCriteria()
        {
            Data.PropertyValueCollection linerCriteria = new Data.PropertyValueCollection();

            linerCriteria.Add("validFor", ValidForValue);
            // Both availableIn entries get their own keys, availableInSpecific and
            // availableInGeneral, so the same property appears twice, and they share the group
            // name "country".
            linerCriteria.Add("availableIn", CountryID, "availableInSpecific").groupName = "country";
            linerCriteria.Add("availableIn", "all", "availableInGeneral").groupName = "country";

            return linerCriteria;
        }

        protected virtual Data.PropertyValueCollection GetInnerLinerRequiredProperties()
        {
            // Lists the properties fetched for each resulting liner. The handler's display-name
            // property is exposed under the alias displayName, which the header code reads
            // together with articleNumber.
            Data.PropertyValueCollection linerProperties = new Data.PropertyValueCollection();


            linerProperties.Add(new Data.PropertyValuePair(osHandler.DisplayName, "displayName"));
            linerProperties.Add("articleNumber");

            linerProperties.Add("isServiceFab");
            linerProperties.Add("catalogueCode");

            linerProperties.Add("isIndividual");

            return linerProperties;
        }

        protected virtual string DeviceCategoryName
        {
            get
            {
                return "socket";
            }
        }

        protected virtual string DeviceStyleCategoryName
        {
            get
            {
                return "socketStyle";
            }
        }

        /// <summary>
        /// Create device and device style questioners for the question categories: socket and socketStyle.
        /// </summary>
        /// <param name="selectionHandle"></param>
        /// <param name="deviceStyleInterrogator"></param>
        /// <param name="deviceMaterialInterrogator"></param>
        /// 
        public void CreateDeviceQuestioner(Controls.SelectionHandleDialog selectionHandle, Controls.Interrogator deviceStyleInterrogator, Controls.Interrogator deviceMaterialInterrogator)
        {
            // Both questioners share this handle and the same change handler, so any change
            // rewrites the combined header. OK and Cancel texts are copied from the current Text*
            // values.
            selectionHandle.OKText = TextOK;
            selectionHandle.CancelText = TextCancel;

            socketHandle = selectionHandle;

            ((Controls.SelectionHandle)socketHandle).Expanded += new EventHandler(socketHandle_Expanded);
            // Confirming the socket handle marks only the socket questioner as chosen, then checks
            // the valve, sleeve and liner again.
            socketHandle.Confirmed += new EventHandler(socketHandle_Confirmed);


            // When a subclass turns this off, socketQuestioner stays null, the style questioner
            // alone fills the handle, and CriteriaModifierSocket is never registered.
            if (IncludeDeviceMaterialQuestions)
            {
                // The socket is created as not optional.
                socketQuestioner = CreateQuestioner(DeviceCategoryName, selectionHandle, deviceMaterialInterrogator,
                    GetSocketCriteria(), GetSocketRequiredProperties(),
                    new Tools.SelectedArticleChanged(socketAndStyleQuestioner_ResultingArticleChanged), false);

                SocketQuestioner.GiveUserFeedback += new EventHandler(socketQuestioner_GiveUserFeedback);
                // The socket questioner gets questioner_Cancelled as well at the end of this
                // method, so its cancel runs both handlers.
                socketQuestioner.Cancelled += new EventHandler(socketQuestioner_Cancelled);
            }

            // In Audiology no style questioner is built; instead the socket may take a default
            // article when nothing loads from the blob (see LoadPropertySelections).
            if (esMode == ESMode.Audiology)
            {
                if (socketQuestioner != null)
                    socketQuestioner.AllowDefaultSelection = true;
            }
            else if (deviceStyleInterrogator != null)
            {
                socketStyleQuestioner = CreateQuestioner(DeviceStyleCategoryName, selectionHandle, deviceStyleInterrogator,
                    GetSocketStyleCriteria(), GetSocketStyleRequiredProperties(),
                    new Tools.SelectedArticleChanged(socketAndStyleQuestioner_ResultingArticleChanged), false);
                // The CountryID setter keeps this value current afterwards.
                SocketStyleQuestioner.CountryID = countryID;

                SocketStyleQuestioner.Cancelled += new EventHandler(socketQuestioner_Cancelled);
                SocketStyleQuestioner.GiveUserFeedback += new EventHandler(socketQuestioner_GiveUserFeedback);
            }

            if (SocketQuestioner != null)
            {
                // Registered after the style questioner exists; the modifier reads the style's
                // resulting article each time it runs.
                SocketQuestioner.AddQuestionCriteriaModifier("", new Tools.DynamicCriteriaModifier(CriteriaModifierSocket));
                SocketQuestioner.Cancelled += new EventHandler(questioner_Cancelled);
            }

            // Writes the first header, normally TextPleaseSelect highlighted, because nothing is
            // resolved yet.
            DisplaySocketAndStyleHeaderText();
        }

        protected virtual bool IncludeDeviceMaterialQuestions
        {
            get
            {
                return true; // old behaviour
            }
        }

        /// <summary>
        /// Create the socket and socket style questioners from the interrogators
        /// </summary>
        /// <param name="selectionHandle"></param>
        /// 
        public void CreateSocketQuestioner(Controls.SelectionHandleDialog selectionHandle, Controls.Interrogator socketStyleInterrogator, Controls.Interrogator socketMaterialInterrogator)
        {
            // Same as CreateDeviceQuestioner; the style interrogator is passed before the material
            // interrogator.
            CreateDeviceQuestioner(selectionHandle, socketStyleInterrogator, socketMaterialInterrogator);
        }

        protected virtual Data.PropertyValueCollection GetSocketCriteria()
        {
            Data.PropertyValueCollection socketCriteria = new Data.PropertyValueCollection();
            socketCriteria.Add("validFor", amputationLevel);
            socketCriteria.Add("availableIn", CountryID, "availableInSpecific").groupName = "country";
            socketCriteria.Add("availableIn", "all", "availableInGeneral").groupName = "country";

            // Exactly one mode flag is added: validForESStandalone in Audiology,
            // validForSocketDesign otherwise.
            if (esMode == ESMode.Audiology)
            {
                socketCriteria.Add("validForESStandalone", true);
            }
            else
            {
                socketCriteria.Add("validForSocketDesign", true);

            }

            return socketCriteria;
        }

        protected virtual Data.PropertyValueCollection GetSocketRequiredProperties()
        {
            Data.PropertyValueCollection socketRequired = new Data.PropertyValueCollection();
            // displayName and articleNumber are marked distinct. vacuumSocket, vacuumType and
            // socketType are fetched because the criteria modifiers and the availability checks
            // read them from the resulting socket.
            socketRequired.Add(new Data.PropertyValuePair(osHandler.DisplayName, "displayName")).distinct = true;
            socketRequired.Add("articleNumber").distinct = true;
            socketRequired.Add("isServiceFab");
            socketRequired.Add("catalogueCode");
            socketRequired.Add("vacuumSocket");
            socketRequired.Add("vacuumType");
            socketRequired.Add("socketType");
            socketRequired.Add("systemHeight");

            return socketRequired;
        }

        protected virtual Data.PropertyValueCollection GetSocketStyleCriteria()
        {
            Data.PropertyValueCollection socketStyleCriteria = new Data.PropertyValueCollection();
            // Only current versions of a style are offered.
            socketStyleCriteria.Add("isCurrentVersion", true);
            socketStyleCriteria.Add("validFor", amputationLevel);
            socketStyleCriteria.Add("availableIn", CountryID, "availableInSpecific").groupName = "country";
            socketStyleCriteria.Add("availableIn", "all", "availableInGeneral").groupName = "country";

            // With the Full_Limited_Function edition no customer-version criterion is added at
            // all. Any other edition either excludes customer versions or, when CustomerStyles is
            // set, adds them by name.
            if (MELTAZA.ELNOREN.Applications.OBedv.ValidSoftwareEdition != Applications.SoftwareEdition.Full_Limited_Function)
            {
                if (customerSocketStyles == null || customerSocketStyles.Length == 0)
                {
                    socketStyleCriteria.Add("isCustomerVersion", false);
                }
                else
                {
                    // With CustomerStyles "Alpha,Beta" this adds isCustomerVersion=false, then
                    // name=Alpha under key customerStyle1 and name=Beta under key customerStyle2,
                    // all in the group "customerVersion".
                    Data.PropertyValuePair temp = socketStyleCriteria.Add("isCustomerVersion", false);
                    temp.groupName = "customerVersion";

                    // The counter starts at 1 and is post-incremented, so the keys run
                    // customerStyle1, customerStyle2 and so on.
                    int i = 1;
                    foreach (string style in customerSocketStyles)
                    {
                        temp = socketStyleCriteria.Add("name", style, "customerStyle" + (i++));
                        temp.groupName = "customerVersion";
                    }
                }
            }
            return socketStyleCriteria;
        }

        protected virtual Data.PropertyValueCollection GetSocketStyleRequiredProperties()
        {
            Data.PropertyValueCollection socketStyleRequired = new Data.PropertyValueCollection();
            // Builds a language- and country-specific name; for example, language "de" and country
            // "AT" give displayName_de_AT. The handler's general display name is used when the
            // engine has no such property. Either one is exposed as displayName.
            string displayName_Language_Country = "displayName_" + language + "_" + countryID;
            if (!osHandler.Engine.CheckPropertyExists(displayName_Language_Country))
            {
                displayName_Language_Country = osHandler.DisplayName;
            }
            socketStyleRequired.Add(new Data.PropertyValuePair(displayName_Language_Country, "displayName")).distinct = true;
            socketStyleRequired.Add("articleNumber").distinct = true;
            socketStyleRequired.Add("isServiceFab");
            socketStyleRequired.Add("catalogueCode");
            // ReferenceFile is fetched along with the style.
            socketStyleRequired.Add("ReferenceFile");

            return socketStyleRequired;
        }

        public void CreateSockQuestioner(Controls.InterrogatorHandleDialog interrogatorHandle)
        {
            interrogatorHandle.OKText = TextOK;
            interrogatorHandle.CancelText = TextCancel;
            // The sock is optional and has no criteria modifier. Its distalAttachment criterion is
            // set in sockHandle_Expanded instead, from the liner.
            sockHandle = interrogatorHandle;
            ((Controls.SelectionHandle)sockHandle).Expanded += new EventHandler(sockHandle_Expanded);
            sockHandle.Confirmed += new EventHandler(sockHandle_Confirmed);
            sockQuestioner = CreateQuestioner("sock", sockHandle, interrogatorHandle.Interrogator,
                GetSockCriteria(), GetSockRequiredProperties(),
                new Tools.SelectedArticleChanged(sockQuestioner_ResultingArticleChanged), true);

            sockQuestioner.GiveUserFeedback += new EventHandler(questioner_GiveUserFeedback);
            sockQuestioner.Cancelled += new EventHandler(questioner_Cancelled);
        }

        protected virtual Data.PropertyValueCollection GetSockCriteria()
        {
            Data.PropertyValueCollection sockCriteria = new Data.PropertyValueCollection();
            // Validity and country only; sockHandle_Expanded later adds the entry keyed
            // distalAttachmentFromLiner to this same collection.
            sockCriteria.Add("validFor", amputationLevel);
            sockCriteria.Add("availableIn", CountryID, "availableInSpecific").groupName = "country";
            sockCriteria.Add("availableIn", "all", "availableInGeneral").groupName = "country";

            return sockCriteria;
        }

        protected virtual Data.PropertyValueCollection GetSockRequiredProperties()
        {
            Data.PropertyValueCollection sockProperties = new Data.PropertyValueCollection();
            sockProperties.Add(new Data.PropertyValuePair(osHandler.DisplayName, "displayName")).distinct = true;
            sockProperties.Add("articleNumber").distinct = true;
            sockProperties.Add("isServiceFab");
            sockProperties.Add("catalogueCode");
            return sockProperties;
        }

        public void CreateDistalCupQuestioner(Controls.InterrogatorHandleDialog interrogatorHandle)
        {
            interrogatorHandle.OKText = TextOK;
            interrogatorHandle.CancelText = TextCancel;
            // The distal cup is optional and its base criteria are empty, so only its required
            // properties shape the search unless a subclass overrides GetDistalCupCriteria.
            distalCupHandle = interrogatorHandle;
            ((Controls.SelectionHandle)distalCupHandle).Expanded += new EventHandler(distalCupHandle_Expanded);
            distalCupHandle.Confirmed += new EventHandler(distalCupHandle_Confirmed);
            distalCupQuestioner = CreateQuestioner("distalCup", distalCupHandle, interrogatorHandle.Interrogator,
                GetDistalCupCriteria(), GetDistalCupRequiredProperties(),
                new Tools.SelectedArticleChanged(distalCupQuestioner_ResultingArticleChanged), true);
            DistalCupQuestioner.GiveUserFeedback += new EventHandler(questioner_GiveUserFeedback);
            DistalCupQuestioner.Cancelled += new EventHandler(questioner_Cancelled);
        }

        protected virtual Data.PropertyValueCollection GetDistalCupCriteria()
        {
            Data.PropertyValueCollection distalCupCriteria = new Data.PropertyValueCollection();
            return distalCupCriteria;

        }

        protected virtual Data.PropertyValueCollection GetDistalCupRequiredProperties()
        {
            Data.PropertyValueCollection distalCupProperties = new Data.PropertyValueCollection();
            distalCupProperties.Add(new Data.PropertyValuePair(osHandler.DisplayName, "displayName")).distinct = true;
            distalCupProperties.Add("articleNumber").distinct = true;
            distalCupProperties.Add("isServiceFab");
            distalCupProperties.Add("catalogueCode");
            return distalCupProperties;
        }

        public void CreateOuterLinerQuestioner(Controls.InterrogatorHandleDialog interrogatorHandle)
        {
            interrogatorHandle.OKText = TextOK;
            interrogatorHandle.CancelText = TextCancel;
            // The outer liner is optional; its criteria carry country and mode flags but no
            // validFor.
            outerLinerHandle = interrogatorHandle;
            ((Controls.SelectionHandle)outerLinerHandle).Expanded += new EventHandler(outerLinerHandle_Expanded);
            outerLinerHandle.Confirmed += new EventHandler(outerLinerHandle_Confirmed);
            outerLinerQuestioner = CreateQuestioner("outerLiner", outerLinerHandle, interrogatorHandle.Interrogator,
                GetOuterLinerCriteria(), GetOuterLinerRequiredProperties(),
                new Tools.SelectedArticleChanged(outerLinerQuestioner_ResultingArticleChanged), true);
            outerLinerQuestioner.GiveUserFeedback += new EventHandler(questioner_GiveUserFeedback);
            outerLinerQuestioner.Cancelled += new EventHandler(questioner_Cancelled);
        }

        protected virtual Data.PropertyValueCollection GetOuterLinerCriteria()
        {
            Data.PropertyValueCollection outerLinerCriteria = new Data.PropertyValueCollection();

            // Same country pair as the other categories, followed by one mode flag chosen as in
            // GetSocketCriteria.
            outerLinerCriteria.Add("availableIn", CountryID, "availableInSpecific").groupName = "country";
            outerLinerCriteria.Add("availableIn", "all", "availableInGeneral").groupName = "country";
            if (esMode == ESMode.Audiology)
            {
                outerLinerCriteria.Add("validForESStandalone", true);
            }
            else
            {
                outerLinerCriteria.Add("validForSocketDesign", true);

            }

            return outerLinerCriteria;
        }

        protected virtual Data.PropertyValueCollection GetOuterLinerRequiredProperties()
        {
            Data.PropertyValueCollection outerLinerProperties = new Data.PropertyValueCollection();
            outerLinerProperties.Add(new Data.PropertyValuePair(osHandler.DisplayName, "displayName")).distinct = true;
            outerLinerProperties.Add("articleNumber").distinct = true;
            outerLinerProperties.Add("isServiceFab");
            outerLinerProperties.Add("catalogueCode");


            return outerLinerProperties;
        }

        public void CreateSleeveQuestioner(Controls.InterrogatorHandleDialog interrogatorHandle)
        {
            interrogatorHandle.OKText = TextOK;
            interrogatorHandle.CancelText = TextCancel;
            // Created as optional; CheckSleeveRequired later makes it required for a vacuum socket
            // or a qualifying style.
            sleeveHandle = interrogatorHandle;
            ((Controls.SelectionHandle)sleeveHandle).Expanded += new EventHandler(sleeveHandle_Expanded);
            sleeveHandle.Confirmed += new EventHandler(sleeveHandle_Confirmed);
            sleeveQuestioner = CreateQuestioner("sleeve", sleeveHandle, interrogatorHandle.Interrogator,
                GetSleeveCriteria(), GetSleeveRequiredProperties(),
                new Tools.SelectedArticleChanged(sleeveQuestioner_ResultingArticleChanged), true);
            // The base criteria stay empty, so this modifier supplies the sleeve's only
            // restriction at search time.
            sleeveQuestioner.AddQuestionCriteriaModifier("", new Tools.DynamicCriteriaModifier(CriteriaModifierSleeve));
            sleeveQuestioner.GiveUserFeedback += new EventHandler(questioner_GiveUserFeedback);
            SleeveQuestioner.Cancelled += new EventHandler(questioner_Cancelled);
        }

        protected virtual Data.PropertyValueCollection GetSleeveCriteria()
        {
            Data.PropertyValueCollection sleeveCriteria = new Data.PropertyValueCollection();

            return sleeveCriteria;
        }

        protected virtual Data.PropertyValueCollection GetSleeveRequiredProperties()
        {
            Data.PropertyValueCollection sleeveProperties = new Data.PropertyValueCollection();
            sleeveProperties.Add(new Data.PropertyValuePair(osHandler.DisplayName, "displayName")).distinct = true;
            sleeveProperties.Add("articleNumber").distinct = true;
            sleeveProperties.Add("isServiceFab");
            sleeveProperties.Add("catalogueCode");

            return sleeveProperties;
        }

        /// <summary>
        /// Always adds exactly one flag. A resolved socket with vacuumSocket true adds
        /// validForVacuumSocket=true; no socket, no article, a missing property or false adds
        /// validForNonVacuumSocket=true.
        /// </summary>
        protected virtual void CriteriaModifierSleeve(Data.PropertyValueCollection criteria, Data.QuestionCategory category, Data.Question question)
        {
            bool vacuumSocket = false;
            if (SocketQuestioner != null)
            {
                Data.PropertyValueCollection socket = SocketQuestioner.ResultingArticle;
                if (socket != null && socket.propertyExists("vacuumSocket"))
                {
                    vacuumSocket = (bool)socket["vacuumSocket"].getFirstValueOrDefault(false);
                }
            }

            if (vacuumSocket)
            {

                criteria.Add("validForVacuumSocket", true, "validForVacuumSocket1");

            }
            else
            {
                criteria.Add("validForNonVacuumSocket", true, "validForNonVacuumSocket1");
            }
        }


        public void CreateValveQuestioner(Controls.InterrogatorHandleDialog interrogatorHandle)
        {

            interrogatorHandle.OKText = TextOK;
            interrogatorHandle.CancelText = TextCancel;
            // The valve is created as not optional; CheckValveAvailable enables or disables the
            // handle and sets Available and RequiredByUser.
            valveHandle = interrogatorHandle;
            ((Controls.SelectionHandle)valveHandle).Expanded += new EventHandler(valveHandle_Expanded);
            valveHandle.Confirmed += new EventHandler(valveHandle_Confirmed);
            valveQuestioner = CreateQuestioner("valve", valveHandle, interrogatorHandle.Interrogator,
                GetValveCriteria(), GetValveRequiredProperties(),
                new Tools.SelectedArticleChanged(valveQuestioner_ResultingArticleChanged), false);

            valveQuestioner.Cancelled += new EventHandler(questioner_Cancelled);
            ValveQuestioner.GiveUserFeedback += new EventHandler(questioner_GiveUserFeedback);

            valveQuestioner.AddQuestionCriteriaModifier("", new Tools.DynamicCriteriaModifier(CriteriaModifierValve));
        }

        /// <summary>
        /// Reads the resolved socket at search time. With no socket questioner or no article
        /// nothing is added.
        /// </summary>
        protected virtual void CriteriaModifierValve(Data.PropertyValueCollection criteria, Data.QuestionCategory category, Data.Question question)
        {
            string socketType = "";
            if (SocketQuestioner != null)
            {
                Data.PropertyValueCollection socket = SocketQuestioner.ResultingArticle;
                if (socket != null)
                {
                    if (socket.propertyExists("socketType"))
                    {
                        socketType = (string)socket["socketType"].getFirstValueOrDefault("");
                    }
                    // forHarmony=true is added only for a "TF" amputation level when the socket
                    // has both vacuumSocket and forHarmony true.
                    if ((bool)socket["vacuumSocket"].getFirstValueOrDefault(false) == true &&
                        (bool)socket["forHarmony"].getFirstValueOrDefault(false) == true &&
                        amputationLevel == "TF")
                    {
                        criteria.Add("forHarmony", true);
                    }
                    // An empty or missing socketType adds no criterion; for example, socketType
                    // "X" adds socketType=X under key socketType1.
                    if (socketType.Length > 0)
                    {
                        criteria.Add("socketType", socketType, "socketType1");
                    }
                }
            }
        }

        protected virtual Data.PropertyValueCollection GetValveCriteria()
        {
            Data.PropertyValueCollection valveCriteria = new Data.PropertyValueCollection();
            valveCriteria.Add("validFor", amputationLevel);
            valveCriteria.Add("availableIn", CountryID, "availableInSpecific").groupName = "country";
            valveCriteria.Add("availableIn", "all", "availableInGeneral").groupName = "country";

            return valveCriteria;
        }

        protected virtual Data.PropertyValueCollection GetValveRequiredProperties()
        {
            Data.PropertyValueCollection valveProperties = new Data.PropertyValueCollection();
            valveProperties.Add(new Data.PropertyValuePair(osHandler.DisplayName, "displayName")).distinct = true;
            valveProperties.Add("articleNumber").distinct = true;
            valveProperties.Add("isServiceFab");
            valveProperties.Add("catalogueCode");
            // orderFormAlternativesBase is fetched along with the valve.
            valveProperties.Add("orderFormAlternativesBase");
            return valveProperties;
        }

        /// <summary>
        /// Empty here, so PrepareBlobForPrint(datablob) writes nothing and returns 0 unless a
        /// subclass names categories.
        /// </summary>
        protected virtual List<string> GetCategoryNamesForPrinting()
        {
            List<string> names = new List<string>();

            return names;
        }


        /// <summary>
        /// Writes numbered print rows and returns how many were used. A category with two shown,
        /// answered questions gives QARow0-Category, then QARow1 and QARow2 question and answer
        /// pairs, and returns 3. Null arguments return 0. Unknown category names are skipped
        /// without using a row.
        /// </summary>
        protected virtual int PrepareBlobForPrint(List<string> categoryNames, Data.IDataAccessible datablob)
        {
            int rowCount = 0;
            if (categoryNames != null && datablob != null)
            {
                foreach (string categoryName in categoryNames)
                {
                    Data.QuestionCategory category = QaHandler.GetCategory(categoryName);
                    if (category != null)
                    {
                        // A category row is written even when none of its questions produce a row.
                        datablob.SetPrintValue("QARow" + rowCount + "-Category", category.Description);
                        rowCount++;
                        foreach (Data.Question q in category)
                        {
                            if (q.IsShown)
                            {
                                string question = q.QuestionText;
                                string answer = "";
                                if (q.HasAnswers)
                                {
                                    // Several selected answers are joined with ", "; questions
                                    // without answer lists use SelectedAnswerValue instead.
                                    if (q.SelectedAnswers.Count > 0)
                                    {
                                        foreach (Data.Answer a in q.SelectedAnswers)
                                        {
                                            if (answer != "")
                                            {
                                                answer += ", " + a.AnswerText;
                                            }
                                            else
                                            {
                                                answer = a.AnswerText;
                                            }
                                        }
                                    }
                                }
                                else if (q.SelectedAnswerValue != null)
                                {
                                    answer = q.SelectedAnswerValue.ToString();
                                }
                                // Hidden questions and questions with empty text or no answer take
                                // no row, so row numbers stay consecutive.
                                if (!string.IsNullOrEmpty(question) && !string.IsNullOrEmpty(answer))
                                {

                                    datablob.SetPrintValue("QARow" + rowCount + "-Question", question);
                                    datablob.SetPrintValue("QARow" + rowCount + "-Answer", answer);
                                    rowCount++;
                                }
                            }
                        }
                    }
                }

            }
            return rowCount;
        }

        public int PrepareBlobForPrint(Data.IDataAccessible datablob)
        {
            List<string> categoryNames = GetCategoryNamesForPrinting();
            return PrepareBlobForPrint(categoryNames, datablob);
        }

        /// <summary>
        /// Save the property selections to the XML blob
        /// </summary>
        /// <param name="blob"></param>
        public bool SavePropertySelections(Data.IDataAccessible blob, Tools.Questioner questioner)
        {
            // A null questioner returns true and writes nothing; otherwise the questioner's cached
            // loader writes its selections and returns its result.
            if (questioner != null)
            {
                Data.PropertySelectionLoader loader;
                if (propertyLoaders.ContainsKey(questioner))
                {
                    loader = (Data.PropertySelectionLoader)propertyLoaders[questioner];
                }
                else
                {
                    loader = new Data.PropertySelectionLoader(questioner);
                    propertyLoaders.Add(questioner, loader);
                }

                return loader.SavePropertySelections(blob);
            }
            return true;

        }

        /// <summary>
        /// Get list of descriptors that can be used to create the properties list in the XML Data Blob
        /// </summary>
        /// <param name="blob"></param>
        public List<Data.PropertyDescriptor> GetPropertyDescriptors(Data.IDataAccessible blob, Tools.Questioner questioner)
        {
            Data.PropertySelectionLoader loader;
            List<Data.PropertyDescriptor> descriptors = new List<Data.PropertyDescriptor>();

            // A null questioner gives an empty list; otherwise the cached loader produces the
            // descriptors from the blob.
            if (questioner != null)
            {
                if (propertyLoaders.ContainsKey(questioner))
                {
                    loader = (Data.PropertySelectionLoader)propertyLoaders[questioner];
                }
                else
                {
                    loader = new Data.PropertySelectionLoader(questioner);
                    propertyLoaders.Add(questioner, loader);
                }

                return loader.GetPropertyDescriptors(blob);
            }

            return descriptors;
        }

        /// <summary>
        /// Load the property selections from the blob
        /// </summary>
        /// <param name="blob"></param>

        public void LoadPropertySelections(Data.IDataAccessible blob, Tools.Questioner questioner)
        {
            // Loads once without forcing; this form filters out a null questioner before calling
            // the three-argument form.
            if (questioner != null)
            {
                LoadPropertySelections(blob, questioner, false);
            }
        }

        public void LoadPropertySelections(Data.IDataAccessible blob, Tools.Questioner questioner, bool forceLoad)
        {
            Data.PropertySelectionLoader loader;
            // The three-argument form dereferences the questioner, so callers pass a non-null one;
            // ReturnToState checks first.
            if (propertyLoaders.ContainsKey(questioner))
            {
                loader = (Data.PropertySelectionLoader)propertyLoaders[questioner];
            }
            else
            {
                loader = new Data.PropertySelectionLoader(questioner);
                propertyLoaders.Add(questioner, loader);
            }

            // Without forceLoad, nothing happens once the loader reports PropertiesLoaded.
            // ReturnToState forces the load, so a cancel always reapplies its snapshot.
            if (!loader.PropertiesLoaded || forceLoad)
            {
                bool loaded = loader.LoadPropertySelections(blob);
                // The default article is used only when nothing loaded and the questioner allows
                // defaults, which this class sets for the Audiology socket; Refresh runs in every
                // case that reaches here.
                if (!loaded && questioner.AllowDefaultSelection)
                {
                    questioner.SetDefaultArticle();
                }
                questioner.Refresh();
            }

        }



        private void socketAndStyleQuestioner_ResultingArticleChanged(object sender, Tools.ResultingArticleChangedEventArgs e)
        {
            // A style change refreshes the socket first, because CriteriaModifierSocket reads the
            // style article during the socket search.
            if (sender == SocketStyleQuestioner && SocketQuestioner != null)
            {
                SocketQuestioner.Refresh();
            }
            DisplaySocketAndStyleHeaderText();
            // Only the socket questioner raises SocketArticleChanged; style changes stop after the
            // header update.
            if (sender == SocketQuestioner)
            {
                OnSocketArticleChanged(e);
            }
        }

        /// <summary>
        /// Combines both choices into the shared header. For example, style "Standard" with socket
        /// article number "12345" and name "Frame" gives "Standard", a new line, then "12345
        /// Frame". The header is highlighted when either questioner has no article or no choice
        /// made by the user.
        /// </summary>
        private void DisplaySocketAndStyleHeaderText()
        {
            string styleName = "";
            string socketName = "";

            bool highlightHeader = false;

            if (SocketStyleQuestioner != null)
            {
                if (SocketStyleQuestioner.ResultingArticle != null)
                {
                    // Reads the first value of the style's displayName directly, with no default.
                    styleName = (string)SocketStyleQuestioner.ResultingArticle["displayName"].firstValue;
                }
                else
                {
                    highlightHeader = true;
                }
                if (!SocketStyleQuestioner.UserMadeChoice)
                {
                    highlightHeader = true;
                }
            }

            if (SocketQuestioner != null)
            {
                if (SocketQuestioner.ResultingArticle != null)
                {
                    string articleNumber = (string)SocketQuestioner.ResultingArticle["articleNumber"].getFirstValueOrDefault("");
                    string displayName = (string)SocketQuestioner.ResultingArticle["displayName"].getFirstValueOrDefault("");
                    if (articleNumber.Length > 0)
                    {
                        socketName = articleNumber + " " + displayName;
                    }
                    else
                    {
                        socketName = displayName;
                    }
                }
                else
                {
                    highlightHeader = true;
                }
                if (!SocketQuestioner.UserMadeChoice)
                {
                    highlightHeader = true;
                }
            }
            // With neither name resolved the header falls back to TextPleaseSelect.
            if (socketHandle != null)
            {
                if (styleName != "" && socketName != "")
                {
                    socketHandle.HeaderText = styleName + Environment.NewLine + socketName;
                }
                else if (styleName != "")
                {
                    socketHandle.HeaderText = styleName;
                }
                else if (socketName != "")
                {
                    socketHandle.HeaderText = socketName;
                }
                else
                {
                    socketHandle.HeaderText = TextPleaseSelect;
                }

            }
            // HighlightHandle ignores a null handle, so this is also safe to reach before
            // CreateDeviceQuestioner has run.
            HighlightHandle(socketHandle, highlightHeader);
        }

        /// <summary>
        /// Makes sure the Sleeve and Valve's availability and article values are correctly set.
        /// </summary>
        public void CheckComponentsAvailability()
        {
            // Checks the valve first, because for "TF" CheckValveAvailable can bring the socket's
            // resulting article up to date, which the sleeve check then reads.
            CheckValveAvailable();
            CheckSleeveRequired();
            CheckLinerRequired();
        }

        /// <summary>
        /// Hook for subclasses; empty here.
        /// </summary>
        protected virtual void CheckLinerRequired()
        {
        }

        private void CheckSleeveRequired()
        {
            // Does nothing unless both the sleeve and the socket questioners exist.
            if (SleeveQuestioner != null && SocketQuestioner != null)
            {
                bool vacuumSocket = false;
                bool isTSWB = false;
                if (SocketQuestioner.ResultingArticle != null)
                {
                    Data.PropertyValueCollection socket = SocketQuestioner.ResultingArticle;
                    if (socket.propertyExists("vacuumSocket") && (bool)socket["vacuumSocket"].getFirstValueOrDefault(false))
                    {
                        vacuumSocket = true;
                    }
                }
                // The style's isTSWB is only considered when the socket is not a vacuum socket.
                if (!vacuumSocket && SocketStyleQuestioner != null && SocketStyleQuestioner.ResultingArticle != null)
                {
                    Data.PropertyValueCollection socketItem = SocketStyleQuestioner.ResultingArticle;
                    if (socketItem.propertyExists("isTSWB") && (bool)socketItem["isTSWB"].getFirstValueOrDefault(false))
                    {
                        isTSWB = true;

                        // Fix for #7039 and I don't see why this logic should originally have been limited to just TSWB
                        if (LinerQuestioner != null && LinerQuestioner.ResultingArticle != null)
                        {
                            // A liner with distalAttachment true clears the TSWB requirement; for
                            // example, a non-vacuum socket with an isTSWB style and such a liner
                            // leaves the sleeve optional.
                            Data.PropertyValueCollection liner = LinerQuestioner.ResultingArticle;
                            if (liner.propertyExists("distalAttachment") && (bool)liner["distalAttachment"].getFirstValueOrDefault(false))
                            {
                                isTSWB = false;
                            }
                        }
                    }
                }
                // A vacuum socket or a qualifying style makes the sleeve mandatory and marks it
                // required.
                if (vacuumSocket || isTSWB)
                {
                    SleeveQuestioner.IsOptional = false;
                    SleeveQuestioner.RequiredByUser = true;
                }
                else
                {
                    SleeveQuestioner.IsOptional = true;
                    // RequiredByUser is cleared only when the user has not chosen, so an explicit
                    // choice made earlier survives the switch back to optional.
                    if (!SleeveQuestioner.UserMadeChoice)
                    {
                        SleeveQuestioner.RequiredByUser = false;
                    }
                }
                DisplayHeaderTextForArticle(sleeveHandle, SleeveQuestioner.ResultingArticle, SleeveQuestioner.RequiredByUser, SleeveQuestioner.IsOptional, SleeveQuestioner.UserMadeChoice);
            }
        }

        protected virtual bool CheckValveAvailable()
        {
            bool isVacuumType = false;

            // Without this the wrong vacuum type (or no vacuum type at all) is setup, which prevents the Vacuum
            // section from showing up.  Because of dependancies this isn't setup beforehand, unless we force the resulting article here to be up to date
            if (amputationLevel == "TF" && SocketQuestioner != null && SocketQuestioner.UserMadeChoice && !SocketQuestioner.ImportedValue)
            {
                SocketQuestioner.RefreshForUserSelection();
                SocketQuestioner.UpdateResultingArticle();
            }

            // Returns false when there is no valve questioner; any socket refresh above has still
            // happened.
            if (ValveQuestioner != null)
            {
                // A resolved socket with vacuumSocket true enables the valve, except when
                // forHarmony is true and the level is "TT". A "TF" vacuum socket with forHarmony
                // enables it; a "TT" one does not.
                if (SocketQuestioner != null && SocketQuestioner.ResultingArticle != null
                    && (bool)SocketQuestioner.ResultingArticle["vacuumSocket"].getFirstValueOrDefault(false) == true)
                {
                    if (!((bool)SocketQuestioner.ResultingArticle["forHarmony"].getFirstValueOrDefault(false) == true
                         && amputationLevel == "TT"))
                    {
                        isVacuumType = true;
                    }

                }
                if (isVacuumType)
                {
                    // Enabling refreshes the valve and resolves its article before the header is
                    // written, so the header shows the current valve.
                    valveHandle.Enabled = true;
                    ValveQuestioner.Refresh();
                    ValveQuestioner.UpdateResultingArticle();
                    ValveQuestioner.Available = true;
                    ValveQuestioner.RequiredByUser = true;

                    DisplayHeaderTextForArticle(valveHandle, ValveQuestioner.ResultingArticle, ValveQuestioner.RequiredByUser, ValveQuestioner.IsOptional, ValveQuestioner.UserMadeChoice);
                }
                else
                {
                    // Disabling clears the valve's questions, marks it unavailable and not
                    // required, and shows TextNoneAvailable without highlighting.
                    valveHandle.Enabled = false;
                    ValveQuestioner.ClearInterrogatorQuestions();
                    ValveQuestioner.Available = false;
                    ValveQuestioner.RequiredByUser = false;
                    valveHandle.HeaderText = TextNoneAvailable;
                    HighlightHandle(valveHandle, false);
                }
            }
            return isVacuumType;
        }

        private void linerQuestioner_ResultingArticleChanged(object sender, Tools.ResultingArticleChangedEventArgs e)
        {
            // The event's article and RequiredByUser are used together with the sender's
            // IsOptional and UserMadeChoice; the liner change is also forwarded as
            // LinerArticleChanged.
            DisplayHeaderTextForArticle(linerHandle, e.NewArticle, e.RequiredByUser, ((Tools.Questioner)sender).IsOptional, ((Tools.Questioner)sender).UserMadeChoice);
            OnLinerArticleChanged(e);
        }

        /// <summary>
        /// Same header update for the sock, with no event forwarded; the handlers below do the same
        /// for their own handles.
        /// </summary>
        private void sockQuestioner_ResultingArticleChanged(object sender, Tools.ResultingArticleChangedEventArgs e)
        {
            DisplayHeaderTextForArticle(sockHandle, e.NewArticle, e.RequiredByUser, ((Tools.Questioner)sender).IsOptional, ((Tools.Questioner)sender).UserMadeChoice);
        }
        private void distalCupQuestioner_ResultingArticleChanged(object sender, Tools.ResultingArticleChangedEventArgs e)
        {
            DisplayHeaderTextForArticle(distalCupHandle, e.NewArticle, e.RequiredByUser, ((Tools.Questioner)sender).IsOptional, ((Tools.Questioner)sender).UserMadeChoice);
        }

        private void outerLinerQuestioner_ResultingArticleChanged(object sender, Tools.ResultingArticleChangedEventArgs e)
        {
            DisplayHeaderTextForArticle(outerLinerHandle, e.NewArticle, e.RequiredByUser, ((Tools.Questioner)sender).IsOptional, ((Tools.Questioner)sender).UserMadeChoice);
        }

        private void valveQuestioner_ResultingArticleChanged(object sender, Tools.ResultingArticleChangedEventArgs e)
        {
            DisplayHeaderTextForArticle(valveHandle, e.NewArticle, e.RequiredByUser, ((Tools.Questioner)sender).IsOptional, ((Tools.Questioner)sender).UserMadeChoice);
        }

        private void sleeveQuestioner_ResultingArticleChanged(object sender, Tools.ResultingArticleChangedEventArgs e)
        {
            DisplayHeaderTextForArticle(sleeveHandle, e.NewArticle, e.RequiredByUser, ((Tools.Questioner)sender).IsOptional, ((Tools.Questioner)sender).UserMadeChoice);
        }

        /// <summary>
        /// Updates the resulting article before showing it. A null questioner is shown as required,
        /// not optional, with no article, which gives TextPleaseSelect highlighted.
        /// </summary>
        protected virtual void DisplayHeaderTextForArticle(Controls.SelectionHandleDialog selectionHandle, Tools.Questioner questioner)
        {
            if (selectionHandle != null)
            {
                if (questioner != null)
                {
                    questioner.UpdateResultingArticle();
                    DisplayHeaderTextForArticle(selectionHandle, questioner.ResultingArticle, questioner.RequiredByUser, questioner.IsOptional, questioner.UserMadeChoice);
                }
                else
                {
                    DisplayHeaderTextForArticle(selectionHandle, null, true, false, false);
                }
            }
        }

        /// <summary>
        /// Header rules: required with an article shows "number name", or just the name when there
        /// is no number. Required without an article is highlighted and shows TextOptional or
        /// TextPleaseSelect. Not required shows TextNone once the user has chosen; otherwise it
        /// shows TextOptional highlighted.
        /// </summary>
        protected virtual void DisplayHeaderTextForArticle(Controls.SelectionHandleDialog selectionHandle, Data.PropertyValueCollection article, bool requiredByUser, bool isOptional, bool userMadeChoice)
        {
            bool highlightHeader = false;

            if (selectionHandle != null)
            {
                if (requiredByUser)
                {
                    if (article != null)
                    {
                        string articleNumber = (string)article["articleNumber"].getFirstValueOrDefault("");
                        string displayName = (string)article["displayName"].getFirstValueOrDefault("");
                        if (articleNumber.Length > 0)
                        {
                            selectionHandle.HeaderText = articleNumber + " " + displayName;
                        }
                        else
                        {
                            selectionHandle.HeaderText = displayName;
                        }
                    }
                    else
                    {
                        highlightHeader = true;
                        if (isOptional)
                        {
                            selectionHandle.HeaderText = TextOptional;
                        }
                        else
                        {
                            selectionHandle.HeaderText = TextPleaseSelect;
                        }
                    }
                }
                else
                {
                    if (userMadeChoice)
                    {
                        selectionHandle.HeaderText = TextNone;
                    }
                    else if (!selectionHandle.Enabled)
                    {
                        if (valveHandle != null)
                        {
                            valveHandle.HeaderText = TextNoneAvailable;
                        }
                    }
                    else
                    {
                        selectionHandle.HeaderText = TextOptional;
                        highlightHeader = true;
                    }
                }
            }
            // Runs for every call; a null handle is ignored by HighlightHandle.
            HighlightHandle(selectionHandle, highlightHeader);
        }

        /// <summary>
        /// Changes only the collapsed header colours, to the highlighted filter-box pair or to the
        /// normal collapsed-dialog pair.
        /// </summary>
        protected void HighlightHandle(Controls.SelectionHandle handle, bool highlightHandle)
        {
            if (handle != null)
            {
                if (highlightHandle)
                {
                    handle.CollapsedHeaderBackColor = CI.OBColor.FilterBoxBackHighlighted;
                    handle.CollapsedHeaderForeColor = CI.OBColor.FilterBoxForeHighlighted;
                }
                else
                {
                    handle.CollapsedHeaderBackColor = CI.OBColor.DialogHandleCollapsedBack;
                    handle.CollapsedHeaderForeColor = CI.OBColor.DialogHandleCollapsedFore;
                }
            }
        }

        protected virtual void OnUpToDateBlobInfoRequired()
        {
            // The null check avoids a NullReferenceException when nobody has subscribed.
            if (UpToDateBlobInfoRequired != null)
            {
                UpToDateBlobInfoRequired(this, EventArgs.Empty);
            }
        }
        protected virtual void OnSocketArticleChanged(Tools.ResultingArticleChangedEventArgs e)
        {
            if (SocketArticleChanged != null)
            {
                SocketArticleChanged(this, e);
            }
        }

        protected virtual void OnLinerArticleChanged(Tools.ResultingArticleChangedEventArgs e)
        {
            if (LinerArticleChanged != null)
            {
                LinerArticleChanged(this, e);
            }
        }

        /// <summary>
        /// Read-only accessors for the questioners; each returns null until its Create method has
        /// run.
        /// </summary>
        public Tools.Questioner LinerQuestioner
        {
            get
            {
                return linerQuestioner;
            }
        }

        public Tools.Questioner SocketQuestioner
        {
            get
            {
                return socketQuestioner;
            }
        }

        public Tools.Questioner SockQuestioner
        {
            get
            {
                return sockQuestioner;
            }
        }

        public Tools.Questioner DistalCupQuestioner
        {
            get
            {
                return distalCupQuestioner;
            }
        }

        public Tools.Questioner OuterLinerQuestioner
        {
            get
            {
                return outerLinerQuestioner;
            }
        }

        public Tools.Questioner SocketStyleQuestioner
        {
            get
            {
                return socketStyleQuestioner;
            }
        }
        public Tools.Questioner ValveQuestioner
        {
            get
            {
                return valveQuestioner;
            }
        }

        public Tools.Questioner SleeveQuestioner
        {
            get
            {
                return sleeveQuestioner;
            }
        }

        public string Language
        {
            get
            {
                return language;
            }
            // Before Initialise only the field changes and TranslateQuestioners finds nothing to
            // update. Afterwards the option-selector handler, the QA engine and every created
            // questioner are switched over.
            set
            {
                language = value;
                if (osHandler != null)
                    osHandler.SelectTextDisplayLanguage(value);
                if (QaHandler != null)
                    QaHandler.QAEngine.Language = value;
                TranslateQuestioners();
            }
        }

        public string CountryID
        {
            get
            {
                return countryID;
            }
            // Only the socket-style questioner receives the new value; criteria collections
            // already handed to other questioners keep the old country.
            set
            {
                countryID = value;
                if (SocketStyleQuestioner != null)
                    SocketStyleQuestioner.CountryID = countryID;
            }
        }

        /// <summary>
        /// Replaceable UI texts; a new value affects only headers written after the change.
        /// </summary>
        public string TextNone
        {
            get
            {
                return textNone;
            }
            set
            {
                textNone = value;
            }
        }
        public string TextNoneAvailable
        {
            get
            {
                return textNoneAvailable;
            }
            set
            {
                textNoneAvailable = value;
            }
        }
        public string TextPleaseSelect
        {
            get
            {
                return textPleaseSelect;
            }
            set
            {
                textPleaseSelect = value;
            }
        }

        public string TextOptional
        {
            get
            {
                return textOptional;
            }
            set
            {
                textOptional = value;
            }
        }

        public string TextCannotFindArticleMatchingCriteria
        {
            get
            {
                return textCannotFindArticleMatchingCriteria;
            }
            set
            {
                textCannotFindArticleMatchingCriteria = value;
            }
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

        /// <summary>
        /// Copied onto each handle when its questioner is created, so later changes do not reach
        /// existing handles.
        /// </summary>
        public string TextOK
        {
            get
            {
                return textOK;
            }
            set
            {
                textOK = value;
            }
        }

        public string TextCancel
        {
            get
            {
                return textCancel;
            }
            set
            {
                textCancel = value;
            }
        }

        /// <summary>
        /// Passed to every questioner through CreateQuestioner.
        /// </summary>
        protected virtual string OSProductName
        {
            get
            {
                return "Lower Limb Prosthesis";
            }
        }

        /// <summary>
        /// Criteria built afterwards and the "TF" and "TT" checks use the new value; questioners
        /// already created keep their criteria.
        /// </summary>
        protected string AmputationLevel
        {
            get
            {
                return amputationLevel;
            }
            set
            {
                amputationLevel = value;
            }
        }

        protected Controls.InterrogatorHandleDialog LinerHandle
        {
            get
            {
                return linerHandle;
            }
            set
            {
                linerHandle = value;
            }
        }

        /// <summary>
        /// Set by InitQAHandler, or by an override of it.
        /// </summary>
        protected internal Data.QAEngineHandler QaHandler
        {
            get
            {
                return qaHandler;
            }
            set
            {
                qaHandler = value;
            }
        }

        protected string ApplicationName
        {
            get
            {
                return applicationName;
            }
            set
            {
                applicationName = value;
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

        public bool JobCreatedFromFax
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

        /// <summary>
        /// Reloads the QA texts, then updates each created questioner. Required properties are
        /// rebuilt only for the liner, socket and style, whose display-name properties are chosen
        /// when the lists are built; the others keep their lists and only get a header refresh.
        /// </summary>
        protected virtual void TranslateQuestioners()
        {
            if (QaHandler != null && QaHandler.QAEngine != null)
            {
                QaHandler.QAEngine.Language = Language;
                QaHandler.ReloadText();
            }

            if (LinerQuestioner != null)
            {
                LinerQuestioner.Language = Language;
                LinerQuestioner.RequiredProperties = GetInnerLinerRequiredProperties();
                DisplayHeaderTextForArticle(linerHandle, LinerQuestioner);
            }
            if (SocketQuestioner != null)
            {
                SocketQuestioner.Language = Language;
                SocketQuestioner.RequiredProperties = GetSocketRequiredProperties();
            }
            if (SocketStyleQuestioner != null)
            {
                SocketStyleQuestioner.Language = Language;
                SocketStyleQuestioner.RequiredProperties = GetSocketStyleRequiredProperties();
            }
            // The shared socket header is rewritten once for both questioners.
            if(SocketQuestioner != null || SocketStyleQuestioner != null)
            {
                DisplaySocketAndStyleHeaderText();
            }
            if (SockQuestioner != null)
            {
                SockQuestioner.Language = Language;
                DisplayHeaderTextForArticle(sockHandle, SockQuestioner);
            }

            if (DistalCupQuestioner != null)
            {
                DistalCupQuestioner.Language = Language;
                DisplayHeaderTextForArticle(distalCupHandle, DistalCupQuestioner);
            }
            if (OuterLinerQuestioner != null)
            {
                OuterLinerQuestioner.Language = Language;
                DisplayHeaderTextForArticle(outerLinerHandle, OuterLinerQuestioner);
            }
            if (ValveQuestioner != null)
            {
                ValveQuestioner.Language = Language;
                DisplayHeaderTextForArticle(valveHandle, ValveQuestioner);
            }
            if (SleeveQuestioner != null)
            {
                SleeveQuestioner.Language = Language;
                DisplayHeaderTextForArticle(sleeveHandle, SleeveQuestioner);
            }
        }


        /// <summary>
        /// Each expansion follows the same order: snapshot the current selections for a possible
        /// cancel, ask listeners to update the blob, then refresh the questioner for the user.
        /// </summary>
        private void outerLinerHandle_Expanded(object sender, EventArgs e)
        {
            Data.IDataAccessible blobState = new Data.DataBlob();
            SavePropertySelections(blobState, OuterLinerQuestioner);
            SaveState(outerLinerQuestioner, blobState);

            OnUpToDateBlobInfoRequired();

            outerLinerQuestioner.RefreshForUserSelection();
        }

        private void linerHandle_Expanded(object sender, EventArgs e)
        {
            Data.IDataAccessible blobState = new Data.DataBlob();
            SavePropertySelections(blobState, LinerQuestioner);
            SaveState(LinerQuestioner, blobState);

            OnUpToDateBlobInfoRequired();

            linerQuestioner.RefreshForUserSelection();
        }

        /// <summary>
        /// The socket and style get separate snapshots because ReturnToState restores each by its
        /// own category code; outside Audiology the style snapshot is taken even when no style
        /// questioner exists, since both calls tolerate null.
        /// </summary>
        private void socketHandle_Expanded(object sender, EventArgs e)
        {
            Data.IDataAccessible blobState = new Data.DataBlob();

            SavePropertySelections(blobState, SocketQuestioner);
            SaveState(SocketQuestioner, blobState);
            if (esMode != ESMode.Audiology)
            {
                blobState = new Data.DataBlob();
                SavePropertySelections(blobState, SocketStyleQuestioner);
                SaveState(SocketStyleQuestioner, blobState);
            }

            OnUpToDateBlobInfoRequired();

            if (SocketQuestioner != null)
            {
                SocketQuestioner.RefreshForUserSelection();
            }
            if (esMode != ESMode.Audiology)
            {
                SocketStyleQuestioner?.RefreshForUserSelection();
            }
        }

        private void sockHandle_Expanded(object sender, EventArgs e)
        {
            Data.IDataAccessible blobState = new Data.DataBlob();

            SavePropertySelections(blobState, SockQuestioner);
            SaveState(SockQuestioner, blobState);

            // Dereferences the liner questioner, so CreateLinerQuestioner must run before the sock
            // handle can be expanded.
            if (LinerQuestioner.ResultingArticle == null)
            {
                // Fix #7039 -- Data blob entry used to search for the base criteria's available articles,
                // but is only set after a user selects a liner. This is too late, and the default socket 
                // doesn't match the default and only visible liner.
                if (sockQuestioner.BaseCriteria.propertyExists("distalAttachmentFromLiner"))
                {
                    sockQuestioner.BaseCriteria["distalAttachmentFromLiner"].firstValue = false;
                }
                else
                {
                    sockQuestioner.BaseCriteria.Add("distalAttachment", false, "distalAttachmentFromLiner");
                }
            }

            else
            {
                // The default value needs to be used rather than an unset data entry if no choice is made;
                // this way our '_t4' modifier group works as expected
                bool distalAttachment = (bool)LinerQuestioner.ResultingArticle["distalAttachment"].getFirstValueOrDefault(false);

                // The first expansion adds the entry under key distalAttachmentFromLiner, and
                // later expansions overwrite its value in place, so the criterion is never
                // duplicated. For example, a liner with distalAttachment true limits socks to
                // distalAttachment=true.
                if (sockQuestioner.BaseCriteria.propertyExists("distalAttachmentFromLiner"))
                {
                    sockQuestioner.BaseCriteria["distalAttachmentFromLiner"].firstValue = distalAttachment;
                }
                else
                {
                    sockQuestioner.BaseCriteria.Add("distalAttachment", distalAttachment, "distalAttachmentFromLiner");
                }
            }

            OnUpToDateBlobInfoRequired();

            // The refresh follows the criteria update, so the sock list matches the current liner.
            sockQuestioner.RefreshForUserSelection();
        }

        private void sleeveHandle_Expanded(object sender, EventArgs e)
        {
            Data.IDataAccessible blobState = new Data.DataBlob();
            SavePropertySelections(blobState, SleeveQuestioner);
            SaveState(SleeveQuestioner, blobState);

            OnUpToDateBlobInfoRequired();

            SleeveQuestioner.RefreshForUserSelection();
        }

        private void valveHandle_Expanded(object sender, EventArgs e)
        {
            Data.IDataAccessible blobState = new Data.DataBlob();
            SavePropertySelections(blobState, ValveQuestioner);
            SaveState(ValveQuestioner, blobState);

            OnUpToDateBlobInfoRequired();

            valveQuestioner.RefreshForUserSelection();
        }

        private void distalCupHandle_Expanded(object sender, EventArgs e)
        {
            Data.IDataAccessible blobState = new Data.DataBlob();
            SavePropertySelections(blobState, DistalCupQuestioner);
            SaveState(DistalCupQuestioner, blobState);

            OnUpToDateBlobInfoRequired();

            distalCupQuestioner.RefreshForUserSelection();
        }

        /// <summary>
        /// Keyed by category code, so each category keeps only the snapshot from its latest
        /// expansion.
        /// </summary>
        private void SaveState(Tools.Questioner q, Data.IDataAccessible blobState)
        {
            if (q != null)
            {
                if (previousStates.ContainsKey(q.Category.CategoryCode))
                {
                    previousStates[q.Category.CategoryCode] = blobState;
                }
                else
                {
                    previousStates.Add(q.Category.CategoryCode, blobState);
                }
            }

        }

        /// <summary>
        /// Without a snapshot nothing happens; otherwise the snapshot is force-loaded and the
        /// header of the questioner's own handle is redrawn.
        /// </summary>
        private void ReturnToState(Tools.Questioner q)
        {
            if (q != null)
            {
                if (previousStates.ContainsKey(q.Category.CategoryCode))
                {
                    LoadPropertySelections((Data.IDataAccessible)previousStates[q.Category.CategoryCode], q, true);
                    DisplayHeaderTextForArticle(q.SelectionHandleDialog, q);
                }
            }
        }

        /// <summary>
        /// Clearing ImportedValue lets CheckValveAvailable's "TF" refresh apply to a socket that
        /// was originally imported.
        /// </summary>
        private void UserMadeChoice(Tools.Questioner q)
        {
            if (q != null)
            {
                q.UserMadeChoice = true;
                q.ImportedValue = false;
            }
        }

        /// <summary>
        /// Liner and socket confirmations run the same three checks in the same order as
        /// CheckComponentsAvailability.
        /// </summary>
        private void linerHandle_Confirmed(object sender, EventArgs e)
        {
            UserMadeChoice(LinerQuestioner);
            CheckValveAvailable();
            CheckSleeveRequired();
            CheckLinerRequired();
        }

        private void socketHandle_Confirmed(object sender, EventArgs e)
        {
            UserMadeChoice(SocketQuestioner);
            CheckValveAvailable();
            CheckSleeveRequired();
            CheckLinerRequired();
        }
        /// <summary>
        /// The other confirmations only mark the choice as made by the user.
        /// </summary>
        private void sockHandle_Confirmed(object sender, EventArgs e)
        {
            UserMadeChoice(SockQuestioner);
        }

        private void distalCupHandle_Confirmed(object sender, EventArgs e)
        {
            UserMadeChoice(DistalCupQuestioner);
        }

        private void outerLinerHandle_Confirmed(object sender, EventArgs e)
        {
            UserMadeChoice(OuterLinerQuestioner);
        }

        private void sleeveHandle_Confirmed(object sender, EventArgs e)
        {
            UserMadeChoice(SleeveQuestioner);
        }

        private void valveHandle_Confirmed(object sender, EventArgs e)
        {
            UserMadeChoice(ValveQuestioner);
        }



        private void questioner_Cancelled(object sender, EventArgs e)
        {
            // The sender is cast to Questioner, so this is subscribed only to questioner Cancelled
            // events.
            ReturnToState((Tools.Questioner)sender);
        }

        private void socketQuestioner_Cancelled(object sender, EventArgs e)
        {
            // The style is restored before the socket, and the shared header is written once after
            // both.
            if (SocketStyleQuestioner != null)
                ReturnToState(SocketStyleQuestioner);
            if (socketQuestioner != null)
                ReturnToState(SocketQuestioner);
            DisplaySocketAndStyleHeaderText();
        }

        private void questioner_GiveUserFeedback(object sender, EventArgs e)
        {
            Tools.Questioner q = (Tools.Questioner)sender;
            // OK stays disabled while further selection is required; the notes are shown as the
            // tooltip, and for interrogator dialogs also as the additional message.
            q.SelectionHandleDialog.OKEnabled = !q.FurtherSelectionRequired;
            q.SelectionHandleDialog.TooltipText = q.NotesForUser;
            if (q.SelectionHandleDialog is MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog)
            {
                ((Controls.InterrogatorHandleDialog)q.SelectionHandleDialog).AdditionalMessageText = q.NotesForUser;
            }
        }

        private void socketQuestioner_GiveUserFeedback(object sender, EventArgs e)
        {
            
            bool required = false;
            string messageForUser = "";
            Forms.Controls.SelectionHandleDialog handle = null;
            // Merges both questioners' feedback for the shared handle. OK is disabled if either
            // one requires further selection, and the notes are joined with a new line; for
            // example, "A" and "B" give "A", a new line, then "B".
            if (SocketStyleQuestioner != null)
            {
                required = SocketStyleQuestioner.FurtherSelectionRequired;
                messageForUser = SocketStyleQuestioner.NotesForUser;
                handle = SocketStyleQuestioner.SelectionHandleDialog;
            }
            if (SocketQuestioner != null)
            {
                required |= SocketQuestioner.FurtherSelectionRequired;
                if (messageForUser != null && messageForUser != "")
                {
                    messageForUser = messageForUser + Environment.NewLine + SocketQuestioner.NotesForUser;
                }
                else
                {
                    messageForUser = SocketQuestioner.NotesForUser;
                }
                // When both exist, the socket's handle is used, which CreateDeviceQuestioner made
                // the same dialog as the style's.
                handle = SocketQuestioner.SelectionHandleDialog;
            }
            if (handle != null)
            {
                handle.OKEnabled = !(required);
                handle.TooltipText = messageForUser;
            }
        }

        internal void AbortOngoingQueries()
        {
            // Stops the cache preloading started in Initialise; before Initialise this does
            // nothing.
            if (OSHandler != null && OSHandler.Engine != null)
            {
                OSHandler.Engine.StopPreloadingCaches();
            }
        }
    }
}
