/*
 * Extends the upper-limb build with two extra component slots, inputs and batteries, plus a set of
 * electrical cables, and lets the user's channel signal strengths and co-contraction setting steer
 * which elbows, wrists, terminal devices and inputs are offered. Each slot follows the same cycle:
 * query criteria and required properties are sent to OSHandler.Engine, and the results are
 * filtered, marked with an "esGreyed-electronic" flag, sorted and cached in its ComponentStatus.
 * SetDirtyFlags compares the current selections with the snapshot taken by SaveQueriedState to
 * decide which slots need a new query and which only need refiltering. GetRefreshMethods adds the
 * input and battery refresh steps after those of the base build.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{

    /// <summary>
    /// Most hooks are protected virtual methods or properties such as InputsPropertyName and
    /// ValidSignalStrengthPropertyName, so a subclass can change property names or query parts
    /// without rewriting the filters that read them.
    /// </summary>
    public class MyoUpperLimbBuild : UpperLimbBuild
    {
        /// <summary>
        /// Created in InitComponentStatus and exposed through read-only properties; they are null
        /// before that call, which is why many methods below check InputComponentStatus or
        /// BatteryComponentStatus for null first.
        /// </summary>
        private ComponentStatus inputComponentStatus;
        private ComponentStatus batteryComponentStatus;
        /// <summary>
        /// The available list is loaded once by InitElectronicCables; the selected list is replaced
        /// as a whole by RefreshCables or SetSelectedCablesFromArticleNames and stays null until
        /// one of them runs.
        /// </summary>
        private List<ElectronicCable> electronicCablesAvailable;
        private List<ElectronicCable> electronicCablesSelected;

        /// <summary>
        /// Current user choices. An empty strength string means no strength was chosen for that
        /// channel, and the query and filter code tests Length or IsNullOrEmpty before using it.
        /// </summary>
        private bool cocontraction;
        private string channel1Strength;
        private string channel2Strength;

        /// <summary>
        /// Snapshot of the choices used for the last query, written by SaveQueriedState and
        /// GetInputCriteria and compared in SetDirtyFlags to detect changes.
        /// </summary>
        private bool queriedCocontraction;
        private string queriedChannel1Strength;
        private string queriedChannel2Strength;
        private OBAssembly queriedInput;

        /// <summary>
        /// When false, QueryInputs skips the input query and returns an empty list.
        /// </summary>
        private bool showInputs= true;
        private bool physicalTherapistVersion;

        private PopulateComponentRow populateInputsHandler;

        /// <summary>
        /// These two flags pick the input strategy. DebugRestrictByInput makes elbow and
        /// terminal-device queries require the selected input's inputs string.
        /// DebugHideIncompatibleInputs, when restriction is off, narrows the input query to inputs
        /// shared by the selected elbow and terminal device.
        /// </summary>
        private bool debugHideIncompatibleInputs;
        private bool debugRestrictByInput;
        private bool queriedWristItemNone;

        private bool filterIncludeGreifers;
        private bool filterIncludeHands;

        private bool electrodesMarkedOnPhoto;

        //Contains pairs of signal strengths and priority properties that aren't just 'priority'.
        // name must be of the form BE-S (in which case it will be used for non-AE limbs) or AE-SS
        // (in which case it will only be used for AE limbs) where S is a signal strength setting.
        private Dictionary<string, string> exceptionalPriorityProperties;

        /// <summary>
        /// Strength strings start empty rather than null so that the Length checks in
        /// GetInputCriteria and InputSignalStrengths can run before the user sets anything.
        /// </summary>
        public MyoUpperLimbBuild(OptionSelectorHandler osHandler, string language)
             : base(osHandler, language)
        {
            cocontraction= false;
            channel1Strength= "";
            channel2Strength= "";

            queriedCocontraction= false;
            queriedChannel1Strength= "";
            queriedChannel2Strength= "";
            filterIncludeGreifers= true;
            filterIncludeHands= true;

            electrodesMarkedOnPhoto= false;

            queriedWristItemNone= false;
        }

        /// <summary>
        /// Add and remove are marked Synchronized, so subscribing and unsubscribing take a lock on
        /// this instance while the handler delegate is combined or removed.
        /// </summary>
        public event PopulateComponentRow PopulateInputs
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { populateInputsHandler += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { populateInputsHandler -= value; }
        }

        #region Initialisation
        /// <summary>
        /// Order matters here. The exceptional priority table is loaded before any terminal-device
        /// query can ask GetPriorityProperty for it. Both new slots are added to
        /// AllComponentsStatus before the base initialisation runs, and cables are loaded last.
        /// </summary>
        protected override void InitComponentStatus()
        {
            inputComponentStatus= new ComponentStatus();
            batteryComponentStatus= new ComponentStatus();

            InitExceptionalPriorityProperties();
            inputComponentStatus.AssemblyChanged += new AssemblyChangedEventHandler(inputComponentStatus_AssemblyChanged);

            // Inputs and batteries are left out of clearance calculations and receive a default
            // selection when one is available.
            InputComponentStatus.IncludeInClearanceCalculations= false;
            InputComponentStatus.MakeDefaultSelection= true;

            BatteryComponentStatus.IncludeInClearanceCalculations= false;
            BatteryComponentStatus.MakeDefaultSelection= true;

            AllComponentsStatus.Add(inputComponentStatus);
            AllComponentsStatus.Add(batteryComponentStatus);
            base.InitComponentStatus();

            InitElectronicCables();
        }

        /// <summary>
        /// Builds the cable list once from the "ElectricalCables" element of "Upper Limb
        /// Prosthesis", sorted by ascending size, so later cable selection works only from this
        /// list.
        /// </summary>
        private void InitElectronicCables()
        {
            electronicCablesAvailable= new List<ElectronicCable>();

            PropertyValueCollection req= new PropertyValueCollection();
            req.Add("electricalUpConnector");
            req.Add("electricalDownConnector");
            req.Add("size", sortOrder.ascending);

            // With no criteria, every cable article is returned with its up and down electrical
            // connectors and its size.
            OSArticleQueryResultSet qrs= OSHandler.Engine.performQuery(null, req, "Upper Limb Prosthesis", "ElectricalCables");
            if (qrs.ResultCount > 0)
            {
                ElectronicCable ec;
                foreach (PropertyValueCollection pvc in qrs.QueriedArticles)
                {
                    ec= new ElectronicCable(pvc);
                    electronicCablesAvailable.Add(ec);
                }
            }
        }

        /// <summary>
        /// Fills exceptionalPriorityProperties from the "ExceptionalPriorities" config element.
        /// Each result element's name becomes the value, keyed by "BE-" or "AE-" joined to every
        /// signal-strength value it lists, so GetPriorityProperty can swap the default "priority"
        /// sort property for a strength-specific one.
        /// </summary>
        private void InitExceptionalPriorityProperties()
        {
            PropertyValueCollection req= new PropertyValueCollection();
            req.Add("validSignalStrengths");
            req.Add("validSignalStrengthsBE");

            // The dictionary is created only if absent, so a second call adds to the existing
            // entries instead of replacing them.
            if (exceptionalPriorityProperties== null)
            {
                exceptionalPriorityProperties= new Dictionary<string, string>();
            }

            OSQueryResultSet qrs= OSHandler.Engine.performQuery(null, req, "Config", "ExceptionalPriorities");
            if (qrs.ResultCount > 0)
            {
                PropertyValueCollection pvc;
                string priorityProp;
                PropertyValuePair valStr;
                foreach (PropertyValueCollection pvcIn in qrs.ResultingElements)
                {
                    // ResultingElements is untyped, so each element is cast to
                    // PropertyValueCollection before its properties are read.
                    pvc= (PropertyValueCollection)pvcIn; //I hate doing this but .Net is rather naff with untyped collections
                    priorityProp= pvc.ElementName;

                    //be-limbs
                    if (pvc.propertyExists("validSignalStrengthsBE"))
                    {
                        // Null and DBNull values are skipped, and a key that already exists is not
                        // overwritten, so when two elements list the same strength the first one
                        // returned keeps it.
                        valStr= pvc["validSignalStrengthsBE"];
                        foreach (ValueItem vi in valStr.values)
                        {
                            if (vi.Value!= null && vi.Value!= System.DBNull.Value && (!exceptionalPriorityProperties.ContainsKey("BE-"+(string)vi.Value)))
                            {
                                exceptionalPriorityProperties.Add("BE-"+(string)vi.Value, priorityProp);
                            }
                        }
                    }

                    //ae-limbs
                    if (pvc.propertyExists("validSignalStrengths"))
                    {
                        // The non-BE list supplies the "AE-" keys, used by GetPriorityProperty
                        // when IsAE is true.
                        valStr= pvc["validSignalStrengths"];
                        foreach (ValueItem vi in valStr.values)
                        {
                            if (vi.Value!= null && vi.Value!= System.DBNull.Value && (!exceptionalPriorityProperties.ContainsKey("AE-"+(string)vi.Value)))
                            {
                                exceptionalPriorityProperties.Add("AE-"+(string)vi.Value, priorityProp);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// After the base sets its own requirements, each slot is given the assembly category its
        /// queries and selections use.
        /// </summary>
        protected override void InitAdditionalComponentRequirements()
        {
            base.InitAdditionalComponentRequirements();

            if (InputComponentStatus!= null)
            {
                InputComponentStatus.AssemblyCategoryName= "InputAssemblies";
                if (TerminalDeviceComponentStatus!= null)
                {
                    // Inputs and batteries take a clone of the terminal device's extra required
                    // contents properties, so both ask for the same article properties as terminal
                    // devices. This only happens if the terminal-device slot exists.
                    InputComponentStatus.AdditionalAssemblyContentsRequiredProperties= TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Clone();
                }
            }

            if (batteryComponentStatus!= null)
            {
                batteryComponentStatus.AssemblyCategoryName= "BatteryAssemblies";
                if (TerminalDeviceComponentStatus != null)
                {
                    batteryComponentStatus.AdditionalAssemblyContentsRequiredProperties= TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Clone();
                }
            }

            if (ElbowComponentStatus!= null)
            {
                ElbowComponentStatus.AssemblyCategoryName= "ConfiguredMyoElbows";
            }

            if (StructuralBEComponentStatus!= null)
            {
                StructuralBEComponentStatus.AssemblyCategoryName= "Structural BE";
            }

            if (WristComponentStatus!= null)
            {
                WristComponentStatus.AssemblyCategoryName= "ConfiguredMyoWrists";
                // Wrist queries also need "allowsPronation" on the assembly contents;
                // GetWristAssemblyQuery adds the same name to the default component properties.
                WristComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("allowsPronation");
            }

            if (TerminalDeviceComponentStatus!= null)
            {
                TerminalDeviceComponentStatus.AssemblyCategoryName= "ConfiguredMyoTerminalDevices";
            }
        }
        #endregion

        /// <summary>
        /// Uses the current channel strengths and limb level to pick the property that terminal
        /// devices are sorted by.
        /// </summary>
        protected string GetPriorityProperty()
        {
            return GetPriorityProperty(InputSignalStrengths, IsAE);
        }
        /// <summary>
        /// Returns "priority" unless a matching exceptional key exists. For example, with isAE
        /// false and signalStrengths "XY", the key is "BE-XY". If InitExceptionalPriorityProperties
        /// stored "BE-XY" under the element name "priorityXY", that name is returned and used both
        /// as the ascending sort in GetTerminalDeviceRequiredProperties and by the PriorityComparer
        /// in FilterTerminalDevices.
        /// </summary>
        protected string GetPriorityProperty(string signalStrengths, bool isAE)
        {
            string priorityProperty= "priority";

            if (exceptionalPriorityProperties != null)
            {
                string key;
                if (isAE)
                {
                    key= "AE-"+signalStrengths;
                }
                else
                {
                    key= "BE-"+signalStrengths;
                }
                if (exceptionalPriorityProperties.ContainsKey(key))
                {
                    priorityProperty= exceptionalPriorityProperties[key];
                }
            }

            return priorityProperty;
        }

        #region Query Generation
        /// <summary>
        /// Input and battery queries are both built the same way: criteria and required properties
        /// from the virtual getters, plus the build's default article required properties for the
        /// contained components.
        /// </summary>
        protected virtual IAssemblyQueryBuilder GetInputAssemblyQuery()
        {
            IAssemblyQueryBuilder assemblyQuery= OSHandler.Engine.createAssemblyQuery(GetInputCriteria(), GetInputRequiredProperties());
            assemblyQuery.DefaultComponentRequiredProperties= GetDefaultArticleRequiredProperties();
            return assemblyQuery;
        }

        protected virtual IAssemblyQueryBuilder GetBatteryAssemblyQuery()
        {
            IAssemblyQueryBuilder assemblyQuery= OSHandler.Engine.createAssemblyQuery(GetBatteryCriteria(), GetBatteryRequiredProperties());
            assemblyQuery.DefaultComponentRequiredProperties= GetDefaultArticleRequiredProperties();
            return assemblyQuery;
        }

        /// <summary>
        /// In ShowAll mode the only criterion is validForShowAll. Otherwise the query is limited to
        /// the amputation level and, where chosen, each channel's strength.
        /// </summary>
        protected virtual PropertyValueCollection GetInputCriteria()
        {
            PropertyValueCollection assemblyCriteria= new PropertyValueCollection();

            if (ShowAll)
            {
                assemblyCriteria.Add("validForShowAll", true);
            }
            else
            {
                assemblyCriteria.Add("validForNotShowAll", true);
                assemblyCriteria.Add("validFor", this.AmputationLevel);
                if (channel1Strength.Length > 0)
                {
                    assemblyCriteria.Add("signalStrengthCh1", channel1Strength);
                }
                // The strengths are recorded even when empty, so SetDirtyFlags sees them as
                // matching until the user changes a channel again.
                queriedChannel1Strength= channel1Strength;

                if (channel2Strength.Length > 0)
                {
                    assemblyCriteria.Add("signalStrengthCh2", channel2Strength);
                }
                queriedChannel2Strength= channel2Strength;

                // This narrowing applies only when restriction by input is off and hiding
                // incompatible inputs is on. It reads the "inputs" property of the selected elbow
                // and terminal device.
                if (!DebugRestrictByInput && DebugHideIncompatibleInputs)
                {

                    ArrayList elbowInputs = null;
                    ArrayList terminalDeviceInputs = null;

                    if (ElbowComponentStatus.CurrentAssembly!= null)
                    {
                        OBAssembly elbow = ElbowComponentStatus.CurrentAssembly;
                        ArrayList temp = elbow.AssemblyProperties[InputsPropertyName].values;
                        elbowInputs = new ArrayList();
                        foreach (ValueItem vi in temp)
                        {
                            elbowInputs.Add(vi.Value.ToString());
                        }
                    }

                    if (TerminalDeviceComponentStatus.CurrentAssembly!= null)
                    {
                        OBAssembly td = TerminalDeviceComponentStatus.CurrentAssembly;
                        ArrayList temp = td.AssemblyProperties[InputsPropertyName].values;
                        terminalDeviceInputs = new ArrayList();
                        foreach (ValueItem vi in temp)
                        {
                            terminalDeviceInputs.Add(vi.Value.ToString());
                        }
                    }

                    ArrayList allInputStrings = new ArrayList();
                    // With both an elbow and a terminal device selected, only inputs both support
                    // are allowed. With one of them, that one's list is used. With neither, the
                    // list stays empty, and AppendInputCriteria then adds its no-match criterion.
                    if (terminalDeviceInputs!= null && elbowInputs!= null)
                    {
                        allInputStrings= FindCommonStringValues(terminalDeviceInputs, elbowInputs);
                    }
                    else
                    {
                        if (terminalDeviceInputs!= null)
                        {
                            allInputStrings= terminalDeviceInputs;
                        }
                        else if (elbowInputs != null)
                        {
                            allInputStrings= elbowInputs;
                        }
                    }

                    AppendInputCriteria(assemblyCriteria, allInputStrings);
                }
            }

            return assemblyCriteria;
        }

        protected virtual PropertyValueCollection GetBatteryRequiredProperties()
        {
            PropertyValueCollection required= new PropertyValueCollection();
            required.Add("orderFormAlternativesBase");
            required.Add("extraQueryCode");
            return required;
        }

        /// <summary>
        /// Battery criteria depend on the elbow and terminal device selected: if either carries a
        /// true "includesBattery" value, batteries are not offered at all.
        /// </summary>
        protected virtual PropertyValueCollection GetBatteryCriteria()
        {
            PropertyValueCollection criteria= new PropertyValueCollection();

            bool includesBatteryInBuild= false;
            // Each step of the chain is checked in turn, and a missing or false value leaves the
            // flag false. getFirstValueOrDefault(false) covers a property that exists but has no
            // value.
            if (ElbowComponentStatus!= null && ElbowComponentStatus.CurrentAssembly != null &&
                ElbowComponentStatus.CurrentAssembly.AssemblyProperties != null &&
                ElbowComponentStatus.CurrentAssembly.AssemblyProperties.propertyExists("includesBattery") &&
                (bool)ElbowComponentStatus.CurrentAssembly.AssemblyProperties["includesBattery"].getFirstValueOrDefault(false))
            {
                includesBatteryInBuild= true;
            }

            bool includesBatteryInTD= false;
            if (TerminalDeviceComponentStatus!= null && TerminalDeviceComponentStatus.CurrentAssembly != null &&
                TerminalDeviceComponentStatus.CurrentAssembly.AssemblyProperties != null &&
                TerminalDeviceComponentStatus.CurrentAssembly.AssemblyProperties.propertyExists("includesBattery") &&
                (bool)TerminalDeviceComponentStatus.CurrentAssembly.AssemblyProperties["includesBattery"].getFirstValueOrDefault(false))
            {
                includesBatteryInTD= true;
            }

            // Instead of the amputation level and the default flag, validFor is given a fixed
            // string, so the default-battery criteria are not added.
            if (includesBatteryInBuild || includesBatteryInTD)
            {
                //Battery should not be displayed
                criteria.Add("validFor", "aValueThatDoesNotExist");
            }
            else
            {
                criteria.Add("validFor", this.AmputationLevel);
                criteria.Add("isDefault", true);
            }
            
            // Patient-type criteria are added in both cases, and the returned collection replaces
            // the local one.
            criteria= AddPatientTypeCriteria(criteria);

            return criteria;
        }

        /// <summary>
        /// Inputs are returned one per distinct imageCode and sorted by ascending "priority". The
        /// display-name key is mapped to "displayName", and the channel, switch and transducer
        /// values are read later by CreateInputsString and FilterInputs.
        /// </summary>
        protected virtual PropertyValueCollection GetInputRequiredProperties()
        {
            PropertyValueCollection required= new PropertyValueCollection();
            required.Add("imageCode").distinct= true;
            required.Add("priority", sortOrder.ascending);
            required.Add(new PropertyValuePair(DisplayNameKey, "displayName"));

            required.Add("signalStrengthCh1");
            required.Add("signalStrengthCh2");
            required.Add("switch");
            required.Add("transducer");

            required.Add("baseArticle");
            required.Add("electricalDownConnector");
            
            return required;
        }

        /// <summary>
        /// Wrists, elbows and terminal devices in this build are all queried from their
        /// "ConfiguredMyo…" categories instead of the base categories.
        /// </summary>
        protected override ArrayList QueryWrists()
        {
            return PerformAssemblyQuery(WristComponentStatus, new GetAssemblyQuery(GetWristAssemblyQuery), "ConfiguredMyoWrists", false);
        }

        /// <summary>
        /// Adds to the base terminal-device criteria, unless ShowAll is on, which keeps the base
        /// criteria as they are.
        /// </summary>
        protected override PropertyValueCollection GetTerminalDeviceCriteria()
        {
            PropertyValueCollection criteria= base.GetTerminalDeviceCriteria();

            if (!ShowAll)
            {
                if (!DebugGreyOutFiltered)
                {
                    // Skipped in grey-out mode, where FilterTerminalDevices applies prosthesis
                    // contents through FilterByProsthesisContents instead of in the query.
                    string prosthesisContents= GetProsthesisContentsString();
                    if (prosthesisContents.Length>0)
                    {
                        if (criteria== null)
                        {
                            criteria= new PropertyValueCollection();
                        }
                        // Both values are added under one group name, so a terminal device listing
                        // either the current contents string or "all" can match.
                        // PrepareProsthesisContents later expands "all" for in-memory checks.
                        criteria.Add("prosthesisContaining", prosthesisContents).groupName= "prosthesisContainingGroup";
                        criteria.Add("prosthesisContaining", "all").groupName= "prosthesisContainingGroup";
                    }
                }

                // With restriction by input, the selected input's inputs string becomes a
                // criterion and that input is remembered as queriedInput. Without restriction, the
                // combined signal strengths are used, under the name given by
                // ValidSignalStrengthPropertyName.
                if (debugRestrictByInput)
                {
                    if (inputComponentStatus.CurrentAssembly != null)
                    {
                        string inputsStr = CreateInputsString(inputComponentStatus.CurrentAssembly);
                        if (inputsStr.Length > 0)
                        {
                            criteria.Add(InputsPropertyName, inputsStr);
                        }
                        queriedInput= inputComponentStatus.CurrentAssembly;
                    }
                    else
                    {
                        queriedInput= null;
                    }
                }
                else if (InputSignalStrengths.Length>0)
                {
                    criteria.Add(ValidSignalStrengthPropertyName, InputSignalStrengths);
                }
            }
            return criteria;
        }

        /// <summary>
        /// Builds the contents string from the build's slots. The base is "h"; "w" is added when
        /// the selected wrist has an "includesRotation" property whose first value is true (true if
        /// it has no value); "e" is appended whenever an elbow slot exists, whether or not an elbow
        /// is chosen. For example, a rotating wrist in a build with an elbow slot gives "hwe".
        /// </summary>
        protected string GetProsthesisContentsString()
        {
            string prosthesisContents= "";
            // A missing wrist slot or an explicit "none" wrist is treated like a wrist without
            // rotation. If the wrist slot exists, is not "none" and has nothing selected, the
            // result stays empty, and callers then apply no contents restriction.
            if (WristComponentStatus== null || WristComponentStatus.ItemNoneSelected)
            {
                if (ElbowComponentStatus!= null)
                {
                    prosthesisContents= "he";
                }
                else
                {
                    prosthesisContents= "h";
                }
            }
            else if (WristComponentStatus.CurrentAssembly!= null)
            {
                if (WristComponentStatus.CurrentAssembly.AssemblyProperties.propertyExists("includesRotation")&&
                     (bool)WristComponentStatus.CurrentAssembly.AssemblyProperties["includesRotation"].getFirstValueOrDefault(true))
                {
                    if (ElbowComponentStatus!= null)
                    {
                        prosthesisContents= "hwe";
                    }
                    else
                    {
                        prosthesisContents= "hw";
                    }
                }
                else if (ElbowComponentStatus!= null)
                {
                    prosthesisContents= "he";
                }
                else
                {
                    prosthesisContents= "h";
                }
            }
            return prosthesisContents;
        }

        /// <summary>
        /// Elbows need the contents, input, program and electrical properties that the wrist and
        /// input filters and the cable selection read from ElbowComponentStatus.CurrentAssembly.
        /// </summary>
        protected override PropertyValueCollection GetElbowRequiredProperties()
        {
            PropertyValueCollection required= base.GetElbowRequiredProperties();
            required.Add("prosthesisContaining");
            required.Add("doppelgangerKey");

            required.Add("inputs");
            required.Add("program");
            required.Add("baseArticle");
            required.Add("myoTestCode");
            required.Add("programCatalogueCode");

            required.Add("electricalUpConnector");
            required.Add("includesBattery");
            return required;
        }

        /// <summary>
        /// After the query, each terminal device marked "all" is expanded so the contents filters
        /// can match it against a concrete contents string.
        /// </summary>
        protected override ArrayList QueryTerminalDevices()
        {
            ArrayList terminalDevices= PerformAssemblyQuery(TerminalDeviceComponentStatus, new GetAssemblyQuery(GetTerminalDeviceAssemblyQuery), "ConfiguredMyoTerminalDevices", false);
            PrepareProsthesisContents(terminalDevices);
            return terminalDevices;
        }

        /// <summary>
        /// Assemblies that are fully queried later go through the same "all" expansion, but only
        /// for the terminal-device slot.
        /// </summary>
        protected override void FullyQueryAssembly(ComponentStatus component, OBAssembly assembly)
        {
            base.FullyQueryAssembly(component, assembly);
            if (component == TerminalDeviceComponentStatus)
            {
                PrepareProsthesisContents(assembly);
            }
        }

        protected void PrepareProsthesisContents(ArrayList assemblies)
        {
            if (assemblies != null)
            {
                foreach (OBAssembly assy in assemblies)
                {
                    PrepareProsthesisContents(assy);
                }
            }
        }

        /// <summary>
        /// Replaces a "prosthesisContaining" list that includes "all" with the four values h, he,
        /// hw and hwe. After this, ContainsValue("hw") succeeds on such an assembly, while the
        /// other values it listed with "all" are dropped.
        /// </summary>
        protected void PrepareProsthesisContents(OBAssembly assembly)
        {
            if (assembly!= null && assembly.AssemblyProperties!= null && assembly.AssemblyProperties.propertyExists("prosthesisContaining")
                && assembly.AssemblyProperties["prosthesisContaining"].ContainsValue("all"))
            {
                assembly.AssemblyProperties.Remove("prosthesisContaining");
                assembly.AssemblyProperties.Add("prosthesisContaining", "h");
                assembly.AssemblyProperties["prosthesisContaining"].addValue("he");
                assembly.AssemblyProperties["prosthesisContaining"].addValue("hw");
                assembly.AssemblyProperties["prosthesisContaining"].addValue("hwe");
            }
        }

        protected override ArrayList QueryElbows()
        {
            return PerformAssemblyQuery(ElbowComponentStatus, new GetAssemblyQuery(GetElbowAssemblyQuery), "ConfiguredMyoElbows", false);
        }

        protected override PropertyValueCollection GetTerminalDeviceRequiredProperties()
        {
            PropertyValueCollection required= base.GetTerminalDeviceRequiredProperties();

            required.Add(GetPriorityProperty(), sortOrder.ascending);
            required.Add("prosthesisContaining");
            required.Add("doppelgangerKey");
            required.Add("programCatalogueCode");
            required.Add(InputsPropertyName);
            required.Add("program");
            required.Add("myoTestCode");

            required.Add("electricalUpConnector");
            required.Add("includesBattery");

            return required;
        }

        protected override IAssemblyQueryBuilder GetTerminalDeviceAssemblyQuery()
        {
            IAssemblyQueryBuilder terminalDeviceAssemblyQuery= base.GetTerminalDeviceAssemblyQuery();

            return terminalDeviceAssemblyQuery;
        }

        protected virtual ArrayList QueryBatteries()
        {
            return PerformAssemblyQuery(BatteryComponentStatus, new GetAssemblyQuery(GetBatteryAssemblyQuery), "BatteryAssemblies", false);
        }

        /// <summary>
        /// When inputs are hidden, both the query and filter flags are cleared so the refresh cycle
        /// does not ask for inputs again, and an empty list is returned in place of a query.
        /// </summary>
        protected virtual ArrayList QueryInputs()
        {
            if (!this.ShowInputs)
            {
                InputComponentStatus.QueryRequired= false;
                InputComponentStatus.FilterRequired= false;
                return new ArrayList();
            }
            else
            {
                ArrayList queriedAssemblies= PerformAssemblyQuery(InputComponentStatus, new GetAssemblyQuery(GetInputAssemblyQuery), "InputAssemblies", false);
                return queriedAssemblies;
            }
        }

        /// <summary>
        /// Turns a list of input names into alternative baseArticle criteria. For example,
        /// ["P","Q"] gives baseArticle=P keyed "inputs-0" and baseArticle=Q keyed "inputs-1", both
        /// in the group "inputAlternatives".
        /// </summary>
        protected void AppendInputCriteria(PropertyValueCollection criteria, ArrayList possibleInputStrings)
        {
            int i= 0;
            // An empty list adds a single fixed baseArticle value instead of alternatives and
            // returns without adding anything else.
            if (possibleInputStrings.Count < 1)
            {
                criteria.Add("baseArticle", "noCommonInputsAvailable");
                return;
            }

            foreach (object obj in possibleInputStrings)
            {
                string inputsStr = (string)obj;
                PropertyValuePair pvp= criteria.Add("baseArticle", inputsStr, "inputs-"+i.ToString());
                pvp.groupName= "inputAlternatives";

                i++;
            }
        }

        /// <summary>
        /// Encodes the selected input as channel 1 strength, then channel 2 strength, then a hyphen
        /// and switch/transducer marks when there are any. For example, strengths "A" and "B" with
        /// one non-DBNull switch value and transducer "T" give "AB-ST", while "A" and "B" alone
        /// give "AB". This string is compared with the "inputs" values of elbows, wrists and
        /// terminal devices.
        /// </summary>
        private string CreateInputsString(OBAssembly inputsAssembly)
        {
            string inputsStr= "";
            string switchString= "";
            string transducerString= "";

            // A channel property with no first value contributes the letter "N".
            inputsStr= (inputsAssembly.AssemblyProperties["signalStrengthCh1"].getFirstValueOrDefault("N")).ToString();
            inputsStr += (inputsAssembly.AssemblyProperties["signalStrengthCh2"].getFirstValueOrDefault("N")).ToString();

            // Each switch value that is not DBNull adds one "S", so two switch values give "SS".
            // Transducer values are instead appended as text, skipping null.
            if (inputsAssembly.AssemblyProperties.propertyExists("switch"))
            {
                foreach (Object v in inputsAssembly.AssemblyProperties["switch"].values)
                {
                    if (((ValueItem)v).Value != System.DBNull.Value)
                    {
                        switchString += "S";
                    }
                }
            }

            if (inputsAssembly.AssemblyProperties.propertyExists("transducer"))
            {
                foreach (Object v in inputsAssembly.AssemblyProperties["transducer"].values)
                {
                    if (((ValueItem)v).Value != null)
                    {
                        transducerString += ((ValueItem)v).Value.ToString();
                    }
                }
            }

            if (switchString.Length > 0 || transducerString.Length > 0)
            {
                inputsStr+="-";
            }
            
            inputsStr += switchString;
            inputsStr += transducerString;

            return inputsStr;
        }

        /// <summary>
        /// Joins channel 2 before channel 1, each replaced by "N" when empty. For example,
        /// Channel1Strength "A" with Channel2Strength empty gives "NA". This is the reverse of
        /// CreateInputsString's order, and the string never comes out empty.
        /// </summary>
        private string InputSignalStrengths
        {
            get
            {
                return (this.Channel2Strength.Length!= 0 ? this.Channel2Strength : "N") + (this.Channel1Strength.Length!= 0 ? this.Channel1Strength : "N");
            }
        }

        /// <summary>
        /// Outside ShowAll, wrists that require co-contraction are excluded unless co-contraction
        /// is enabled, and wrists must accept the combined signal strengths.
        /// </summary>
        protected override PropertyValueCollection GetWristCriteria()
        {
            PropertyValueCollection criteria= base.GetWristCriteria();
            if (!ShowAll)
            {
                if (!cocontraction)
                {
                    criteria.Add("cocontractionRequired", true, osComparisonType.notEqualTo);
                }

                if (InputSignalStrengths.Length > 0)
                {
                    criteria.Add(ValidSignalStrengthPropertyName, InputSignalStrengths);
                }
            }
            return criteria;
        }

        /// <summary>
        /// The same co-contraction rule as wrists. Elbows are then limited either by the selected
        /// input's inputs string (restriction mode) or by the literal "validSignalStrengths"
        /// property.
        /// </summary>
        protected override PropertyValueCollection GetElbowCriteria()
        {
            PropertyValueCollection criteria= base.GetElbowCriteria();

            if (!ShowAll)
            {
                if (!cocontraction)
                {
                    criteria.Add("cocontractionRequired", true, osComparisonType.notEqualTo);
                }

                // queriedInput is updated here as in GetTerminalDeviceCriteria, recording which
                // input the latest elbow criteria were built from, or null if none.
                if (debugRestrictByInput)
                {
                    if (inputComponentStatus.CurrentAssembly != null)
                    {
                        string inputsStr = CreateInputsString(inputComponentStatus.CurrentAssembly);
                        if (inputsStr.Length > 0)
                        {
                            criteria.Add(InputsPropertyName, inputsStr);
                        }
                        queriedInput= inputComponentStatus.CurrentAssembly;
                    }
                    else
                    {
                        queriedInput= null;
                    }
                }
                else if (InputSignalStrengths.Length > 0)
                {
                    if (criteria == null)
                    {
                        criteria= new PropertyValueCollection();
                    }
                    criteria.Add("validSignalStrengths", InputSignalStrengths);
                }
            }
            return criteria;
        }

        /// <summary>
        /// Adds "allowsPronation" to the default component properties of the base wrist query,
        /// matching the contents requirement set in InitAdditionalComponentRequirements.
        /// </summary>
        protected override IAssemblyQueryBuilder GetWristAssemblyQuery()
        {
            IAssemblyQueryBuilder wristAssemblyQuery= base.GetWristAssemblyQuery();
            wristAssemblyQuery.DefaultComponentRequiredProperties.Add("allowsPronation");
            return wristAssemblyQuery;
        }

        protected override PropertyValueCollection GetWristRequiredProperties()
        {
            PropertyValueCollection required= base.GetWristRequiredProperties();

            required.Add(InputsPropertyName);
            required.Add("program");
            required.Add("baseArticle");
            required.Add("prosthesisContaining");
            required.Add("myoTestCode");
            required.Add("includesRotation");
            required.Add("programCatalogueCode");
            required.Add("electricalUpConnector");

            return required;
        }
        #endregion

        #region Queried Article Processing
        /// <summary>
        /// Assumes that the assembly passed in will have been queried.
        /// </summary>
        /// <param name="whichComponent">The component to which the assembly belongs</param>
        /// <param name="assembly">An assembly that has been queried (and contents not individually requested).</param>
        protected override PropertyValueCollection RetrieveCatalogueInfo(ComponentStatus whichComponent, OBAssembly assembly)
        {
            // Adds program catalogue details on top of the base catalogue info. The program's
            // display name, description and brief name are looked up by "programCatalogueCode" and
            // copied onto the assembly itself, so later calls find them there.
            PropertyValueCollection returnParams= base.RetrieveCatalogueInfo(whichComponent, assembly);

            if (assembly != null && assembly.AssemblyProperties != null)
            {
                // The catalogue is queried only when the base did not already supply a program
                // display name and the assembly has a non-empty catalogue code.
                if (!returnParams.propertyExists("programDisplayName") && assembly.AssemblyProperties.propertyExists("programCatalogueCode"))
                {
                    string catalogueCode= (assembly.AssemblyProperties["programCatalogueCode"].getFirstValueOrDefault("")).ToString();
                    if (catalogueCode != "")
                    {
                        PropertyValueCollection criteria= new PropertyValueCollection();
                        criteria.Add("catalogueCode", catalogueCode);

                        PropertyValueCollection required= new PropertyValueCollection();
                        required.Add(new PropertyValuePair(OSHandler.DisplayName, "programDisplayName"));
                        required.Add(new PropertyValuePair(OSHandler.TooltipDescription, "programDescription"));
                        required.Add(new PropertyValuePair(OSHandler.BriefDisplayName, "briefDisplayName"));

                        OSArticleQueryResultSet qrs= OSHandler.Engine.performQuery(criteria, required, "Catalogue", "Info");
                        // Only an exact single match is used. Zero or several matches leave
                        // returnParams without the program entries.
                        if (qrs.ResultCount==1)
                        {
                            returnParams.Add((PropertyValuePair)qrs[0]["programDisplayName"].Clone());
                            returnParams.Add((PropertyValuePair)qrs[0]["programDescription"].Clone());
                            returnParams.Add((PropertyValuePair)qrs[0]["briefDisplayName"].Clone());
                        }                        
                    }
                }

                // Each value is copied onto the assembly only if the assembly lacks it, so values
                // already on the assembly are kept. The stored pairs are clones of those returned.
                if (!assembly.AssemblyProperties.propertyExists("programDisplayName") && returnParams.propertyExists("programDisplayName"))
                {
                    assembly.AssemblyProperties.Add((PropertyValuePair)returnParams["programDisplayName"].Clone());
                }

                if (!assembly.AssemblyProperties.propertyExists("programDescription") && returnParams.propertyExists("programDescription"))
                {
                    assembly.AssemblyProperties.Add((PropertyValuePair)returnParams["programDescription"].Clone());
                }

                if (!assembly.AssemblyProperties.propertyExists("briefDisplayName") && returnParams.propertyExists("briefDisplayName"))
                {
                    assembly.AssemblyProperties.Add((PropertyValuePair)returnParams["briefDisplayName"].Clone());
                }
            }

            return returnParams;
        }

        /// <summary>
        /// Batteries get no filtering of their own; they go through the base pass-through filter
        /// for the battery slot.
        /// </summary>
        protected virtual ArrayList FilterBatteries(ArrayList queriedBatteries)
        {
            return base.PassThroughFilter(BatteryComponentStatus, queriedBatteries);
        }

        /// <summary>
        /// Orders and greys the queried inputs, choosing one of three strategies: matching on
        /// channel strengths (when hiding incompatible inputs or in ShowAll), no filtering when
        /// nothing is selected yet, or matching each input's baseArticle against the "inputs" lists
        /// of the selected elbow, terminal device and wrist. Compatible inputs come first and
        /// incompatible ones follow, flagged "esGreyed-electronic".
        /// </summary>
        protected virtual ArrayList FilterInputs(ArrayList inputAssemblies)
        {
            ArrayList returnAssemblies;
            bool haveElbow= (ElbowComponentStatus!= null);

            // A clean filter returns the cached list without touching the greyed flags.
            if (!InputComponentStatus.FilterRequired)
            {
                return InputComponentStatus.Filtered;
            }
            else if (DebugHideIncompatibleInputs || ShowAll)
            {
                // If neither local strength is set after the swap below, this unfiltered list is
                // returned and no flags change.
                returnAssemblies= inputAssemblies;

                ArrayList incompatibleInputs= new ArrayList();
                string channel1StrengthLocal= Channel1Strength;
                string channel2StrengthLocal= Channel2Strength;

                //This allows us to put the compatible option at the front of the items.
                if ((channel1StrengthLocal== null || channel1StrengthLocal=="" || channel1StrengthLocal=="N") && 
                    channel2StrengthLocal!= null && channel2StrengthLocal!= "" && channel2StrengthLocal!= "N")
                {
                    // After the swap, the chosen channel is compared with each input's channel 1.
                    // For example, Channel1 "" and Channel2 "X" become local1 "X" and local2 "",
                    // so inputs need signalStrengthCh1 "X" (or "E") and have their channel 2
                    // unchecked.
                    String temp= channel1StrengthLocal;
                    channel1StrengthLocal= channel2StrengthLocal;
                    channel2StrengthLocal= temp;
                }

                if (!String.IsNullOrEmpty(channel1StrengthLocal) || !String.IsNullOrEmpty(channel2StrengthLocal))
                {
                    returnAssemblies= new ArrayList();
                    foreach (OBAssembly assy in inputAssemblies)
                    {
                        if (assy.AssemblyProperties != null)
                        {
                            bool ok= true;

                            if (assy.AssemblyProperties.propertyExists("signalStrengthCh1"))
                            {
                                string inputStr= (string)assy.AssemblyProperties["signalStrengthCh1"].getFirstValueOrDefault("");
                                // An input fails when its value differs from a set local strength,
                                // except that an input value of "E" is accepted for any set
                                // strength other than "N". For example, local "N" accepts only
                                // "N", while local "X" accepts "X" or "E".
                                if (inputStr!= channel1StrengthLocal && !String.IsNullOrEmpty(channel1StrengthLocal) && !(inputStr== "E" && channel1StrengthLocal != "N"))
                                {
                                    ok= false;
                                }
                            }
                            else
                            {
                                // An input lacking either channel property is always incompatible
                                // in this branch, even when that channel is unset.
                                ok= false;
                            }

                            if (assy.AssemblyProperties.propertyExists("signalStrengthCh2"))
                            {
                                string inputStr= (string)assy.AssemblyProperties["signalStrengthCh2"].getFirstValueOrDefault("");
                                if (inputStr!= channel2StrengthLocal && !String.IsNullOrEmpty(channel2StrengthLocal) && !(inputStr== "E" && channel2StrengthLocal != "N"))
                                {
                                    ok= false;
                                }
                            }
                            else
                            {
                                ok= false;
                            }

                            if (ok)
                            {
                                returnAssemblies.Add(assy);
                            }
                            else
                            {
                                incompatibleInputs.Add(assy);
                            }

                            // The last argument is false, so the flag is redefined: an input
                            // greyed earlier can become available again.
                            AddFilterProperty(assy.AssemblyProperties, "esGreyed-electronic", !ok, false);
                        }
                    }

                    foreach (OBAssembly incompa in incompatibleInputs)
                    {
                        returnAssemblies.Add(incompa);
                    }
                }
            }
            else if ((!haveElbow || ElbowComponentStatus.CurrentAssembly == null) && TerminalDeviceComponentStatus.CurrentAssembly == null && (WristComponentStatus==null || WristComponentStatus.CurrentAssembly==null))
            {
                // With no elbow, terminal device or wrist selected, every input stays in query
                // order and any greyed flag is cleared.
                returnAssemblies= inputAssemblies;
                //Don't bother filtering for anything.

                foreach (OBAssembly assy in returnAssemblies)
                {
                    if (assy.AssemblyProperties.propertyExists("esGreyed-electronic"))
                    {
                        assy.AssemblyProperties["esGreyed-electronic"].value= false;
                    }
                    else
                    {
                        assy.AssemblyProperties.Add("esGreyed-electronic", false);
                    }
                }
            }
            else
            {
                // Each selected component contributes its list of input names. Elbows are read
                // through the literal "inputs" property; terminal devices and wrists through
                // InputsPropertyName.
                returnAssemblies= new ArrayList();
                ArrayList elbowInputs= null;
                ArrayList terminalDeviceInputs= null;
                ArrayList wristInputs= null;

                if (haveElbow && ElbowComponentStatus.CurrentAssembly!= null)
                {
                    OBAssembly elbow= ElbowComponentStatus.CurrentAssembly;
                    ArrayList temp= elbow.AssemblyProperties["inputs"].values;
                    elbowInputs= new ArrayList();
                    foreach (object vio in temp)
                    {
                        ValueItem vi= (ValueItem)vio;
                        elbowInputs.Add(vi.Value.ToString());
                    }
                }

                if (TerminalDeviceComponentStatus.CurrentAssembly!= null)
                {
                    OBAssembly td= TerminalDeviceComponentStatus.CurrentAssembly;
                    ArrayList temp= td.AssemblyProperties[InputsPropertyName].values;
                    terminalDeviceInputs= new ArrayList();
                    foreach (object vio in temp)
                    {
                        ValueItem vi= (ValueItem)vio;
                        terminalDeviceInputs.Add(vi.Value.ToString());
                    }
                }

                // A wrist whose first inputs value is missing or empty contributes nothing,
                // leaving wristInputs null.
                if (WristComponentStatus != null && WristComponentStatus.CurrentAssembly!= null)
                {
                    OBAssembly wr= WristComponentStatus.CurrentAssembly;
                    bool ok= true;
                    if ((wr.AssemblyProperties[InputsPropertyName].getFirstValueOrDefault("")).ToString()=="")
                    {
                        ok= false;
                    }

                    if (ok)
                    {
                        ArrayList temp= wr.AssemblyProperties[InputsPropertyName].values;
                        wristInputs= new ArrayList();
                        foreach (object vio in temp)
                        {
                            ValueItem vi= (ValueItem)vio;
                            wristInputs.Add(vi.Value.ToString());
                        }
                    }
                }
                ArrayList allInputStrings= new ArrayList();
                // The lists are intersected: terminal device with elbow and then with wrist when
                // an elbow slot exists, or terminal device with wrist otherwise.
                if (haveElbow)
                {
					allInputStrings= FindCommonStringValues(terminalDeviceInputs, elbowInputs);
					allInputStrings= FindCommonStringValues(allInputStrings, wristInputs);
                }
                else
                {
					allInputStrings= FindCommonStringValues(terminalDeviceInputs, wristInputs);
                }

                ArrayList incompatibleInputs= new ArrayList();
                foreach (object oasm in inputAssemblies)
                {
                    bool ok= false;
                    OBAssembly assy= (OBAssembly)oasm;
                    // A null intersection accepts every input. A non-null one accepts only inputs
                    // whose baseArticle equals one of its names.
                    if (allInputStrings != null)
                    {
                        foreach (object o in allInputStrings)
                        {
                            string prospros= (string)o;
                            if ((string)assy.AssemblyProperties["baseArticle"].getFirstValueOrDefault("")==prospros)
                            {
                                ok= true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        ok= true;
                    }

                    if (ok)
                    {
                        returnAssemblies.Add(assy);
                    }
                    else
                    {
                        incompatibleInputs.Add(assy);
                    }

                    if (assy.AssemblyProperties.propertyExists("esGreyed-electronic"))
                    {
                        assy.AssemblyProperties["esGreyed-electronic"].value= !ok;
                    }
                    else
                    {
                        assy.AssemblyProperties.Add("esGreyed-electronic", !ok);
                    }
                }

                foreach (OBAssembly incompa in incompatibleInputs)
                {
                    returnAssemblies.Add(incompa);
                }
            }

            // Every branch except the early return ends here. The result is sorted, the
            // recommended count is computed, and the list is cached as Filtered with the filter
            // marked clean and population marked needed.
            returnAssemblies= SortFilteredAssemblies(returnAssemblies);

            InputComponentStatus.RecommendedCount= GetRecommendedAssembliesCount(returnAssemblies);
            InputComponentStatus.FilterRequired= false;
            InputComponentStatus.PopulationRequired= true;
            InputComponentStatus.Filtered= returnAssemblies;

            return returnAssemblies;
        }

        protected virtual ArrayList FilterByCommonInputs(ComponentStatus sourceComponent, ArrayList assemblies, bool respectExistingFilter)
        {
            return FilterByCommonInputs(new ComponentStatus[] {sourceComponent}, assemblies, respectExistingFilter);
        }

        /// <summary>
        /// Intersects the "inputs" and "prosthesisContaining" values of each source component that
        /// has current properties. An assembly is accepted only when it shares at least one value
        /// with both intersections.
        /// </summary>
        protected virtual ArrayList FilterByCommonInputs(ComponentStatus[] sourceComponents, ArrayList assemblies, bool respectExistingFilter)
        {
            ArrayList unacceptable= new ArrayList();
            ArrayList returnArrayList= new ArrayList();
            bool haveConnections= false;
            ArrayList commonInputs= null;
            ArrayList commonHandType= null;

            foreach (ComponentStatus sourceComponent in sourceComponents)
            {
                // A single source with properties is enough to switch on filtering. Sources
                // without properties add nothing to the intersections.
                if (sourceComponent!= null  && sourceComponent.CurrentProperties != null)
                {
                    haveConnections = true;
                    if (sourceComponent.CurrentProperties.propertyExists(InputsPropertyName))
                    {
                        if (commonInputs == null)
                        {
                            commonInputs= new ArrayList();
                            foreach (ValueItem vi in sourceComponent.CurrentProperties[InputsPropertyName].values)
                            {
                                commonInputs.Add(vi.Value);
                            }
                        }
                        else
                        {
                            commonInputs = FindCommonStringValues(commonInputs, sourceComponent.CurrentProperties[InputsPropertyName]);
                        }
                    }
                    if (sourceComponent.CurrentProperties.propertyExists("prosthesisContaining"))
                    {
                        if (commonHandType== null)
                        {
                            commonHandType= new ArrayList();
                            foreach (ValueItem vi in sourceComponent.CurrentProperties["prosthesisContaining"].values)
                            {
                                commonHandType.Add(vi.Value);
                            }
                        }
                        else
                        {
                            commonHandType = FindCommonStringValues(commonHandType, sourceComponent.CurrentProperties["prosthesisContaining"]);
                        }
                    }
                }
            }

            // With no usable source, every assembly is accepted unchanged.
            if (!haveConnections)
            {
                returnArrayList= assemblies;
            }
            else
            {
                foreach (OBAssembly assy in assemblies)
                {
                    ArrayList assyInputs = FindCommonStringValues(commonInputs, assy.AssemblyProperties[InputsPropertyName]);
                    ArrayList assyHandType = FindCommonStringValues(commonHandType, assy.AssemblyProperties["prosthesisContaining"]);

                    if ((assyInputs.Count > 0) && (assyHandType.Count > 0))
                    {
                        returnArrayList.Add(assy);
                    }
                    else
                    {
                        unacceptable.Add(assy);
                    }
                }
            }

            // When not respecting the existing filter, accepted assemblies that were greyed before
            // are made available again. When respecting it, their flag is left as it was.
            if (!respectExistingFilter)
            {
                foreach (OBAssembly assy in returnArrayList)
                {
                    if (assy.AssemblyProperties.propertyExists("esGreyed-electronic"))
                    {
                        assy.AssemblyProperties["esGreyed-electronic"].value= false;
                    }
                }
            }

            // Rejected assemblies are always greyed, creating the flag if needed, and are appended
            // after the accepted ones.
            foreach (OBAssembly assy in unacceptable)
            {
                if (assy.AssemblyProperties.propertyExists("esGreyed-electronic"))
                {
                    assy.AssemblyProperties["esGreyed-electronic"].value= true;
                }
                else
                {
                    assy.AssemblyProperties.Add("esGreyed-electronic", true);
                }
                returnArrayList.Add(assy);
            }

            return returnArrayList;
        }

        /// <summary>
        /// Elbows are filtered in a fixed order: connections, then inputs or prosthesis contents,
        /// then mutual exclusion, clearance, shoulder compatibility and sorting. The result is
        /// cached in the elbow slot.
        /// </summary>
        protected override ArrayList FilterElbows(ArrayList elbowAssemblies)
        {
            if (!ElbowComponentStatus.FilterRequired)
            {
                return ElbowComponentStatus.Filtered;
            }

            ArrayList returnList;

            // If the wrist is explicitly "none" with nothing selected, the elbow must connect
            // straight through to the terminal device; otherwise it must connect to the wrist.
            if (WristComponentStatus != null && WristComponentStatus.CurrentAssembly==null && WristComponentStatus.ItemNoneSelected)
            {
                returnList= FilterByConnections(ShoulderComponentStatus, TerminalDeviceComponentStatus, elbowAssemblies);
            }
            else
            {
                returnList= FilterByConnections(ShoulderComponentStatus, WristComponentStatus, elbowAssemblies);
            }

            // ShowAll or non-grey-out mode greys by the selected input's string. Grey-out mode
            // uses prosthesis contents, computed from the queried elbowAssemblies.
            if (ShowAll || !DebugGreyOutFiltered)
            {
                returnList= FilterBySelectedInputs(returnList, false);
            }
            else
            {
                returnList= FilterByProsthesisContents(ElbowComponentStatus, elbowAssemblies);
            }

            returnList= base.FilterOutMutuallyExclusive(ElbowComponentStatus, returnList);

            // A clone of the AE component list, so adding the elbow here leaves AEComponents
            // itself unchanged.
            ArrayList allComponentsSoFar= (ArrayList)AEComponents.Clone();
            allComponentsSoFar.Add(ElbowComponentStatus);

            if (AllowClearanceChecks)
            {
                returnList= PerformDirectClearanceFilterForAssemblies(ElbowComponentStatus, returnList, false, BEAvailableClearance, BESystemHeightMin, BESystemHeightMax, BEComponents, false);
                // The BE clearance check always runs when clearance checks are allowed. The AE
                // check runs only when some AE clearance is available, and then it counts the
                // elbow among the AE components.
                if (AEAvailableClearance > 0)
                {
                    returnList= PerformDirectClearanceFilterForAssemblies(ElbowComponentStatus, returnList, true, AEAvailableClearance, AESystemHeightMin, AESystemHeightMax, allComponentsSoFar, true);
                }
            }

            returnList= FilterElbowsForShoulder(returnList);
            returnList= SortFilteredAssemblies(returnList);

            ElbowComponentStatus.RecommendedCount= GetRecommendedAssembliesCount(returnList);
            ElbowComponentStatus.FilterRequired= false;
            ElbowComponentStatus.PopulationRequired= true;
            ElbowComponentStatus.Filtered= returnList;

            return returnList;
        }

        /// <summary>
        /// Filters wrists by inputs or contents, then by connection, then by hand type shared with
        /// the selected terminal device and elbow. Incompatible wrists are greyed and placed last,
        /// and the result is cached in the wrist slot.
        /// </summary>
        protected override ArrayList FilterWrists(ArrayList queriedAssemblies)
        {
            bool haveElbow= (ElbowComponentStatus!= null);
            ArrayList returnAssemblies= new ArrayList();
            ArrayList inputsFilteredAssemblies= new ArrayList();

            // The cached list is returned before any flags are touched when no refilter is needed.
            if (!WristComponentStatus.FilterRequired)
            {
                return WristComponentStatus.Filtered;
            }

            // for wrists, items can be greyed out because of:
            // - no compatible connection
            // - incompatible inputs
            // - incompatible hand type
            if (ShowAll || !DebugGreyOutFiltered)
            {
                inputsFilteredAssemblies= FilterBySelectedInputs(queriedAssemblies, false);
            }
            else
            {
                // In grey-out mode the electronic flag is first cleared on every wrist (not
                // respecting the existing filter), so only the later hand-type check can grey one.
                foreach (OBAssembly assy in queriedAssemblies)
                {
                    AddFilterProperty(assy.AssemblyProperties, "esGreyed-electronic", false, false);
                }
                inputsFilteredAssemblies= FilterByProsthesisContents(WristComponentStatus, queriedAssemblies);
            }

            // The upstream connection comes from the elbow slot if there is one, then from a
            // selected socket adapter, and otherwise from the build's initial down connector. The
            // terminal device is the downstream end in all three cases.
            if (haveElbow)
            {
                inputsFilteredAssemblies= FilterByConnections(ElbowComponentStatus, TerminalDeviceComponentStatus, inputsFilteredAssemblies, true, WristComponentStatus);
            }
            else if (SocketAdapterComponentStatus!= null && SocketAdapterComponentStatus.CurrentAssembly!= null)
            {
                inputsFilteredAssemblies= FilterByConnections(SocketAdapterComponentStatus, TerminalDeviceComponentStatus, inputsFilteredAssemblies, true, WristComponentStatus);
            }
            else
            {
                inputsFilteredAssemblies= FilterByConnections(GetInitialDownConnector(), TerminalDeviceComponentStatus, inputsFilteredAssemblies, true, WristComponentStatus);
            }

            ArrayList elbowHandTypes= null;
            ArrayList terminalDeviceHandTypes= null;

            if (haveElbow && ElbowComponentStatus.CurrentAssembly!= null)
            {
                OBAssembly elbow= ElbowComponentStatus.CurrentAssembly;
                ArrayList temp= elbow.AssemblyProperties["prosthesisContaining"].values;
                elbowHandTypes= new ArrayList();
                foreach (object ov in temp)
                {
                    ValueItem v= (ValueItem)ov;
                    elbowHandTypes.Add(v.Value.ToString());
                }
            }

            if (TerminalDeviceComponentStatus.CurrentAssembly!= null)
            {
                OBAssembly td= TerminalDeviceComponentStatus.CurrentAssembly;
                ArrayList temp= td.AssemblyProperties["prosthesisContaining"].values;
                terminalDeviceHandTypes= new ArrayList();
                foreach (object ov in temp)
                {
                    ValueItem v= (ValueItem)ov;
                    terminalDeviceHandTypes.Add(v.Value.ToString());
                }
            }

            // Without an elbow slot, the terminal device's contents values alone decide. With one,
            // only values shared by elbow and terminal device count.
            ArrayList allowedHands;
            if (haveElbow)
            {
                allowedHands= FindCommonStringValues(terminalDeviceHandTypes, elbowHandTypes);
            }
            else
            {
                allowedHands= terminalDeviceHandTypes;
            }

            ArrayList incompatibleWrists= new ArrayList();
            foreach (OBAssembly wrist in inputsFilteredAssemblies)
            {
                bool ok= false;
                // If neither a terminal device nor an elbow is selected, there is no hand
                // constraint and every wrist passes.
                if (TerminalDeviceComponentStatus.CurrentAssembly== null && (!haveElbow || ElbowComponentStatus.CurrentAssembly==null))
                {
                    ok= true;
                }
                else
                {
                    foreach (string str in allowedHands)
                    {
                        if (wrist.AssemblyProperties["prosthesisContaining"].ContainsValue(str))
                        {
                            ok= true;
                            break;
                        }
                    }                    
                }

                if (ok)
                {
                    returnAssemblies.Add(wrist);
                }
                else
                {
                    incompatibleWrists.Add(wrist);
                }

                // Here the flag respects the existing filter, so a wrist already greyed by an
                // earlier step stays greyed even when it passes this check.
                AddFilterProperty(wrist.AssemblyProperties, "esGreyed-electronic", !ok, true);
            }

            foreach (OBAssembly wrist in incompatibleWrists)
            {
                returnAssemblies.Add(wrist);
            }

            // Only the BE clearance check applies to wrists.
            returnAssemblies= FilterOutMutuallyExclusive(WristComponentStatus, returnAssemblies);
            if (AllowClearanceChecks)
            {
                returnAssemblies= PerformDirectClearanceFilterForAssemblies(WristComponentStatus, returnAssemblies, false, BEAvailableClearance, BESystemHeightMin, BESystemHeightMax, BEComponents, false);
            }

            returnAssemblies= SortFilteredAssemblies(returnAssemblies);
            WristComponentStatus.RecommendedCount= GetRecommendedAssembliesCount(returnAssemblies);
            WristComponentStatus.FilterRequired= false;
            WristComponentStatus.PopulationRequired= true;
            WristComponentStatus.Filtered= returnAssemblies;

            return returnAssemblies;
        }

        /// <summary>
        /// Filters terminal devices by inputs or contents, the user filter, the upstream
        /// connection, mutual exclusion and clearance, then lets hands be swapped for size and
        /// clearance. The result is sorted by the priority property chosen for the current signal
        /// strengths.
        /// </summary>
        protected override ArrayList FilterTerminalDevices(ArrayList terminalDeviceAssemblies)
        {
            if (!TerminalDeviceComponentStatus.FilterRequired)
            {
                return TerminalDeviceComponentStatus.Filtered;
            }

            bool haveElbow= (ElbowComponentStatus!= null);
            ArrayList returnAssemblies= new ArrayList();
            ArrayList preFilteredAssemblies;

            if (ShowAll || !DebugGreyOutFiltered)
            {
                preFilteredAssemblies= FilterBySelectedInputs(terminalDeviceAssemblies, false);
            }
            else
            {
                preFilteredAssemblies= FilterByProsthesisContents(TerminalDeviceComponentStatus, terminalDeviceAssemblies);
            }

            returnAssemblies= PerformUserFilterForAssemblies(TerminalDeviceComponentStatus, preFilteredAssemblies, false);
            // With no wrist slot, no connection filter is applied. A "none" wrist makes the device
            // connect to the elbow, socket adapter or initial down connector in that order, and
            // the last is skipped when it is null.
            if (WristComponentStatus != null)
            {
                if (WristComponentStatus.ItemNoneSelected)
                {
                    if (haveElbow)
                    {
                        returnAssemblies= FilterByConnections(ElbowComponentStatus, null, returnAssemblies);
                    }
                    else if (SocketAdapterComponentStatus!= null && SocketAdapterComponentStatus.CurrentAssembly != null)
                    {
                        returnAssemblies= FilterByConnections(SocketAdapterComponentStatus, null, returnAssemblies);
                    }
                    else
                    {
                        PropertyValuePair downConnector= GetInitialDownConnector();
                        if (downConnector!= null)
                        {
                            returnAssemblies= FilterByConnections(downConnector, null, returnAssemblies);
                        }
                    }
                }
                else
                {
                    returnAssemblies= FilterByConnections(WristComponentStatus, null, returnAssemblies);
                }
            }

            returnAssemblies= FilterOutMutuallyExclusive(TerminalDeviceComponentStatus, returnAssemblies);
            if (AllowClearanceChecks)
            {
                returnAssemblies= PerformDirectClearanceFilterForAssemblies(TerminalDeviceComponentStatus, returnAssemblies, false, BEAvailableClearance, BESystemHeightMin, BESystemHeightMax, BEComponents, false);
            }
            // This step may replace hand articles inside terminal device assemblies with
            // alternatives that fit the hand size and clearance, so it runs after the other
            // filters have narrowed the list.
            returnAssemblies= FilterTerminalDevicesForClearanceAndSize(returnAssemblies);

            // Sorting uses GetPriorityProperty, matching the sort order requested in
            // GetTerminalDeviceRequiredProperties.
            returnAssemblies= SortFilteredAssemblies(returnAssemblies, null, new PriorityComparer(GetPriorityProperty()));
            TerminalDeviceComponentStatus.RecommendedCount= GetRecommendedAssembliesCount(returnAssemblies);
            TerminalDeviceComponentStatus.FilterRequired= false;
            TerminalDeviceComponentStatus.PopulationRequired= true;
            TerminalDeviceComponentStatus.Filtered= returnAssemblies;

            return returnAssemblies;
        }

        /// <param name="respectExistingFilter">If true, will keep the existing filter - that is, this filter can only
        /// make more things unavailable.  If false, the filter will be redefined - that is, things may become available
        /// that were previously unavailable - and upon clicking okay or apply, seeing those previously unavailable
        /// articles for the first time.</param>
        private ArrayList FilterBySelectedInputs(ArrayList assemblies, bool respectExistingFilter)
        {
            // Without a selected input, or when its inputs string is empty, the list is returned
            // unchanged and no flags are set.
            if (InputComponentStatus != null && InputComponentStatus.CurrentAssembly != null)
            {
                string inputsStr = CreateInputsString(InputComponentStatus.CurrentAssembly);
                if (inputsStr == "")
                {
                    return assemblies;
                }

                ArrayList returnAssemblies = new ArrayList();
                ArrayList incompatibleAssemblies = new ArrayList();

                // Assemblies whose inputs property contains the exact input string are kept in
                // order. Those that do not, or that lack the property, are appended at the end and
                // greyed.
                foreach (OBAssembly assy in assemblies)
                {
                    if(assy.AssemblyProperties != null && assy.AssemblyProperties.propertyExists(InputsPropertyName))
                    {
                        if (assy.AssemblyProperties[InputsPropertyName].ContainsValue(inputsStr))
                        {
                            returnAssemblies.Add(assy);
                        }
                        else
                        {
                            incompatibleAssemblies.Add(assy);
                        }
                    }
                    else
                    {
                        incompatibleAssemblies.Add(assy);
                    }
                }

                foreach (OBAssembly assy in returnAssemblies)
                {
                    AddFilterProperty(assy.AssemblyProperties, "esGreyed-electronic", false, respectExistingFilter);
                }

                foreach (OBAssembly assy in incompatibleAssemblies)
                {
                    returnAssemblies.Add(assy);
                    AddFilterProperty(assy.AssemblyProperties, "esGreyed-electronic", true, respectExistingFilter);
                }

                return returnAssemblies;
            }
            return assemblies;
        }

        /// <summary>
        /// Returns the first contained article whose componentTypeName is "Terminal Devices" and
        /// whose handType is "h", or null when none matches.
        /// </summary>
        private PropertyValueCollection FindFirstHandInAssembly(OBAssembly whichAssembly)
        {
            PropertyValueCollection returnArticle = null;
            foreach (PropertyValueCollection article in whichAssembly.AllContainedArticles)
            {
                if (article.propertyExists("componentTypeName") &&
                    article.propertyExists("handType") &&
                    (string)article["componentTypeName"].getFirstValueOrDefault("") == "Terminal Devices" &&
                    (string)article["handType"].getFirstValueOrDefault("") == "h")
                {
                    returnArticle = article;
                    break;
                }
            }
            return returnArticle;
        }

        /// <summary>
        /// Decides whether an alternative hand can replace a hand in a terminal device. If it can,
        /// and heights are known, it performs the swap in the assembly's contents. When clearance
        /// checks are off it accepts the alternative without changing anything.
        /// </summary>
        private bool CheckAlternativeHandValidForClearanceAndSize(PropertyValueCollection replaceableHandArticle, PropertyValueCollection alternativeHandArticle, OBAssembly terminalDeviceAssembly)
        {
            bool ok = false;

            if (AllowClearanceChecks)
            {
                if (alternativeHandArticle != null)
                {
                    if (alternativeHandArticle.propertyExists("minHandCirc") && alternativeHandArticle.propertyExists("maxHandCirc"))
                    {
                        // A missing circumference bound falls back to 0 or 600, but the two
                        // properties must exist; otherwise ok stays false.
                        int minHandCirc = (int)alternativeHandArticle["minHandCirc"].getFirstValueOrDefault(0);
                        int maxHandCirc = (int)alternativeHandArticle["maxHandCirc"].getFirstValueOrDefault(600);

                        if (HandCirc >= minHandCirc && HandCirc <= maxHandCirc)
                        {
                            ok = true;
                        }
                    }
                    
                    // The height check and swap run only for a different article with known
                    // heights. When the articles are the same or a height is missing, the size
                    // result alone is returned and nothing is replaced.
                    if (ok && replaceableHandArticle != alternativeHandArticle &&
                        replaceableHandArticle.propertyExists("systemHeight") &&
                        alternativeHandArticle.propertyExists("systemHeight"))
                    {
                        double tdOldSystemHeight= (double)terminalDeviceAssembly.AssemblyProperties["systemHeight"].getFirstValueOrDefault(-999d);
                        double hwSystemHeight = (double)replaceableHandArticle["systemHeight"].getFirstValueOrDefault(-999d);
                        double hhSystemHeight = (double)alternativeHandArticle["systemHeight"].getFirstValueOrDefault(-999d);

                        if (tdOldSystemHeight > -999 && hwSystemHeight > -999 && hhSystemHeight > -999)
                        {
                            // The new device height swaps the old hand's height for the
                            // alternative's. For example, a 120 device with an 80 hand and a 90
                            // alternative gives 130. -999 marks a height that is missing.
                            double tdNewSystemHeight = tdOldSystemHeight - hwSystemHeight + hhSystemHeight;

                            bool includeLoad = CheckAllOtherComponentsInSectionSpecified(TerminalDeviceComponentStatus, BEComponents);
                            double minSystemHeight= BESystemHeightMin;
                            double maxSystemHeight= BESystemHeightMax;
                            CorrectSystemHeightsForRemovedAssembly(terminalDeviceAssembly, false, ref minSystemHeight, ref maxSystemHeight);
                            double loadMinZ = 0;
                            double loadMaxZ = 0;
                            if (!IsAE)
                            {
                                loadMinZ = GetSocketComfortSystemHeight();
                                loadMaxZ = GetSocketComfortSystemHeightMax();
                            }
                            // The load window is the BE clearance minus the build's corrected
                            // height range and the socket comfort heights. The comfort heights
                            // stay 0 for AE limbs.
                            double loadMaxZCutOff = BEAvailableClearance - minSystemHeight - loadMinZ;
                            double loadMinZCutOff = BEAvailableClearance - maxSystemHeight - loadMaxZ;

                            ok = CheckAssemblyFitsInClearance(minSystemHeight, maxSystemHeight, loadMinZCutOff, loadMaxZCutOff, includeLoad);

                            if (ok && replaceableHandArticle != null && alternativeHandArticle != null)
                            {
                                // On success the alternative takes the replaced hand's position in
                                // Contents, records the replaced article's ElementID under
                                // "ArticleDynamicallyReplaced", and is given a componentTypeName
                                // if it lacks one.
                                int currentHandIndex = terminalDeviceAssembly.Contents.IndexOf(replaceableHandArticle);
                                terminalDeviceAssembly.Contents.Remove(replaceableHandArticle);
                                terminalDeviceAssembly.Contents.Insert(currentHandIndex, alternativeHandArticle);
                                if (alternativeHandArticle.propertyExists("ArticleDynamicallyReplaced"))
                                {
                                    alternativeHandArticle["ArticleDynamicallyReplaced"].firstValue = replaceableHandArticle.ElementID;
                                }
                                else
                                {
                                    alternativeHandArticle.Add("ArticleDynamicallyReplaced", replaceableHandArticle.ElementID);
                                }
                                if (!alternativeHandArticle.propertyExists("componentTypeName"))
                                {
                                    alternativeHandArticle.Add("componentTypeName", "Terminal Devices");
                                }

								// The device's stored systemHeight is updated only if it already
								// has one, so later clearance checks see the height with the
								// alternative hand.
								if (terminalDeviceAssembly.AssemblyProperties.propertyExists("systemHeight"))
								{
									terminalDeviceAssembly.AssemblyProperties["systemHeight"].firstValue= tdNewSystemHeight;
								}
                            }
                        }
                    }
                }
            }
            else
            {
                ok = true;
            }

            return ok;
        }

        /// <summary>
        /// Alternatives are searched only among articles with handType "h", and the size and
        /// clearance checks are supplied as delegates to the shared FilterAllowingAlternativeItems.
        /// </summary>
        private ArrayList FilterTerminalDevicesForClearanceAndSize(ArrayList filteredAssemblies)
        {
            PropertyValueCollection alternativeCriteria = new PropertyValueCollection();

            alternativeCriteria.Add("handType", "h");

            return FilterAllowingAlternativeItems(filteredAssemblies, "Terminal Devices", alternativeCriteria, new GetAlternativeItems(GetAlternativeHands), new CheckAlternativeItemValid(CheckAlternativeHandValidForSize), new CheckAlternativeItemValidForClearance(CheckAlternativeHandValidForClearance));
        }

        /// <summary>
        /// An empty inputs string disables the check; otherwise the assembly's inputs must contain
        /// it.
        /// </summary>
        protected virtual bool CheckAssemblyAgainstProsthesisContents(OBAssembly assembly, string inputsStr)
        {
            return (inputsStr.Length == 0 || assembly.AssemblyProperties[InputsPropertyName].ContainsValue(inputsStr));
        }

        /// <summary>
        /// Each empty argument disables its own check, so passing two empty strings accepts every
        /// assembly.
        /// </summary>
        protected virtual bool CheckAssemblyAgainstProsthesisContents(OBAssembly assembly, string prosthesisContaining, string inputsStr)
        {
            return ((prosthesisContaining.Length == 0 || assembly.AssemblyProperties["prosthesisContaining"].ContainsValue(prosthesisContaining)) &&
                (inputsStr.Length == 0 || assembly.AssemblyProperties[InputsPropertyName].ContainsValue(inputsStr)));
        }

        /// <summary>
        /// Splits assemblies into those matching the current prosthesis contents and selected
        /// input, and those that do not. The contents string used is stored in
        /// QueriedProsthesisContaining for later change checks.
        /// </summary>
        protected override void CheckAssembliesAgainstProsthesisContents(ComponentStatus sourceComponent, ArrayList unfilteredAssemblies, ArrayList filteredAssemblies, ArrayList filteredOutAssemblies, Hashtable doppelgangerKeys)
        {
            string prosthesisContents= "";
            string inputsStr = "";
            // Wrists are not matched on contents, so for them the contents string stays empty and
            // only the input condition applies.
            if (sourceComponent != WristComponentStatus)
            {
                prosthesisContents = GetProsthesisContentsString();
            }
            if (InputComponentStatus.CurrentAssembly != null)
            {
                // The input condition uses the selected input's baseArticle value, unlike
                // FilterBySelectedInputs, which uses the string built by CreateInputsString.
                inputsStr = (string)InputComponentStatus.CurrentAssembly.AssemblyProperties["baseArticle"].value;
            }


            foreach (object obj in unfilteredAssemblies)
            {
                OBAssembly assembly = (OBAssembly)obj;
                if (CheckAssemblyAgainstProsthesisContents(assembly, prosthesisContents, inputsStr))
                {
                    filteredAssemblies.Add(assembly);
                }
                else
                {
                    filteredOutAssemblies.Add(assembly);
                }
            }

            QueriedProsthesisContaining = prosthesisContents;
        }
        #endregion

        #region Refreshing and Refiltering
        /// <summary>
        /// Both refresh steps query first and then filter the fresh results; the filter caches its
        /// result in the component's Filtered list.
        /// </summary>
        protected virtual void RefreshBatteries()
        {
            ArrayList queried = QueryBatteries();
            FilterBatteries(queried);
        }

        protected virtual void RefreshInputs()
        {
            ArrayList queried= QueryInputs();
            FilterInputs(queried);
        }

        /// <summary>
        /// Builds cable selection from the available list with the selected input as provider. With
        /// an elbow slot, the elbow is the only consumer; without one, the wrist and terminal
        /// device are consumers. The chosen cables replace electronicCablesSelected.
        /// </summary>
        protected virtual void RefreshCables()
        {
            CablesSelector cs= new CablesSelector(electronicCablesAvailable, OSHandler, QueriedConnectors);
            if (InputComponentStatus != null)
            {
                cs.AddProvider(InputComponentStatus.CurrentAssembly);
            }
             if (ElbowComponentStatus != null)
             {
                 cs.AddConsumer(ElbowComponentStatus.CurrentAssembly); 
             }
             else  //this 'else' allows for tiered socket adapters...
             {
                 if (WristComponentStatus != null)
                 {
                     cs.AddConsumer(WristComponentStatus.CurrentAssembly);
                 }
                 if (TerminalDeviceComponentStatus != null)
                 {
                     cs.AddConsumer(TerminalDeviceComponentStatus.CurrentAssembly);  
                 }
             }

            electronicCablesSelected= cs.SelectConnectingCables();
            // The count and each cable's text form are written to the console.
            Console.WriteLine(""+electronicCablesSelected.Count+" cables:");
            foreach (ElectronicCable ec in electronicCablesSelected)
            {
                Console.WriteLine(ec.ToString());
            }
        }
        #endregion

        /// <summary>
        /// The input is reselected and a default battery picked before the base selects the
        /// remaining components.
        /// </summary>
        protected override void SelectComponents()
        {
            ReSelectComponent(InputComponentStatus);
            SelectDefaultForComponent(BatteryComponentStatus);
            base.SelectComponents();
        }

        /// <summary>
        /// After the base refilters its own slots, inputs and batteries are forced to refilter from
        /// their cached query results without a new query.
        /// </summary>
        protected override void RefreshComponentFilters()
        {
            base.RefreshComponentFilters();
            if (InputComponentStatus != null)
            {
                InputComponentStatus.FilterRequired = true;
                FilterInputs(InputComponentStatus.Queried);
            }
            if (BatteryComponentStatus != null)
            {
                BatteryComponentStatus.FilterRequired = true;
                FilterBatteries(BatteryComponentStatus.Queried);
            }
        }

        /// <summary>
        /// Only the inputs row and the terminal-device row are repopulated here, each from its
        /// cached Filtered list.
        /// </summary>
        protected override void PopulateComponentsDisplay()
        {
            OnPopulateInputs(new PopulateComponentRowEventArgs(InputComponentStatus.Filtered));
            OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(TerminalDeviceComponentStatus.Filtered));
        }

        /// <summary>
        /// In the non-therapist version, a build with no input selected never counts as connected
        /// completely.
        /// </summary>
        public override void ConfirmAllConnections()
        {
            base.ConfirmAllConnections();
            BuildConnectsCompletely= BuildConnectsCompletely & (PhysicalTherapistVersion || InputComponentStatus.CurrentAssembly != null);
        }

        #region For Caching and Dirty Flags
        /// <summary>
        /// Adds input, battery and channel-related rules to the base dirty checks. Query flags
        /// cause a new database query; filter flags only re-run filtering of cached results.
        /// </summary>
        protected override void SetDirtyFlags()
        {
            base.SetDirtyFlags();
            // Outside the therapist version, inputs are queried once, when no query result is
            // cached yet.
            if (!PhysicalTherapistVersion && InputComponentStatus.Queried == null)
            {
                InputComponentStatus.QueryRequired = true;
            }

            // Batteries depend on patient type and on whether the selected elbow or terminal
            // device includes a battery, so a change to any of these from the queried state forces
            // a new battery query.
            if (this.PatientType != QueriedPatientType && BatteryComponentStatus!= null)
            {
                BatteryComponentStatus.QueryRequired = true;
            }

            if (ElbowComponentStatus != null && ElbowComponentStatus.CurrentAssembly != QueriedElbow && BatteryComponentStatus!= null)
            {
                BatteryComponentStatus.QueryRequired = true;
            }

            if (TerminalDeviceComponentStatus!= null && TerminalDeviceComponentStatus.CurrentAssembly != QueriedTerminalDevice && BatteryComponentStatus!= null)
            {
                BatteryComponentStatus.QueryRequired = true;
            }

            // A changed channel strength only refilters inputs in ShowAll mode. Otherwise it
            // requeries inputs (outside the therapist version) along with terminal devices and
            // wrists, whose criteria include the strengths.
            if (channel1Strength != queriedChannel1Strength || channel2Strength != queriedChannel2Strength)
            {
                if (ShowAll)
                {
                    if (!PhysicalTherapistVersion)
                    {
                        InputComponentStatus.FilterRequired = true; //these should be queried once only, if at all.
                    }
                }
                else
                {
                    if (!PhysicalTherapistVersion)
                    {
                        InputComponentStatus.QueryRequired = true;
                        InputComponentStatus.FilterRequired = true;
                    }
                    TerminalDeviceComponentStatus.QueryRequired = true;
                    if (WristComponentStatus != null)
                    {
                        WristComponentStatus.QueryRequired = true;
                    }
                }
            }

            // Co-contraction changes the wrist and terminal-device criteria, so both are requeried
            // outside ShowAll.
            if (!ShowAll && this.CoContractionCapability != QueriedCoContraction)
            {
                TerminalDeviceComponentStatus.QueryRequired= true;
                if (WristComponentStatus!= null)
                {
                    WristComponentStatus.QueryRequired= true;
                }
            }

            if (ShowAll)
            {
                // The three cases together mean the selected input differs from QueriedInput,
                // including when only one of them is null. In ShowAll mode that makes elbows,
                // wrists and terminal devices refilter against the new input.
                if (QueriedInput == null && InputComponentStatus.CurrentAssembly != null || 
                    (QueriedInput != null && InputComponentStatus.CurrentAssembly == null || 
                    (QueriedInput != null && InputComponentStatus.CurrentAssembly != null &&
                    QueriedInput != InputComponentStatus.CurrentAssembly)))
                {
                    if (ElbowComponentStatus != null)
                    {
                        ElbowComponentStatus.FilterRequired = true;
                    }

                    if (WristComponentStatus != null)
                    {
                        WristComponentStatus.FilterRequired = true;
                    }

                    if (TerminalDeviceComponentStatus != null)
                    {
                        TerminalDeviceComponentStatus.FilterRequired = true;
                    }
                }

            }

            if (TerminalDeviceComponentStatus.UserFilterChanged)
            {
                TerminalDeviceComponentStatus.FilterRequired= true;
            }
        }

        /// <summary>
        /// Records the current input, co-contraction and strengths so the next SetDirtyFlags
        /// compares against them.
        /// </summary>
        protected override void SaveQueriedState()
        {
            base.SaveQueriedState();
            queriedInput = InputComponentStatus.CurrentAssembly;
            QueriedCoContraction = CoContractionCapability;
            QueriedChannel1Strength = Channel1Strength;
            QueriedChannel2Strength = Channel2Strength;
        }

        #endregion

        #region Properties

        public bool ShowInputs
        {
            get { return showInputs; }
            set { showInputs = value; }
        }

        public bool CoContractionCapability
        {
            get
            {
                return cocontraction;
            }
            set
            {
                cocontraction= value;
            }
        }

        public string Channel1Strength
        {
            get
            {
                return channel1Strength;
            }
            set
            {
                channel1Strength= value;
            }
        }

        public string Channel2Strength
        {
            get
            {
                return channel2Strength;
            }
            set
            {
                channel2Strength= value;
            }
        }

        public ComponentStatus InputComponentStatus
        {
            get
            {
                return inputComponentStatus;
            }
        }

        public ComponentStatus BatteryComponentStatus
        {
            get
            {
                return batteryComponentStatus;
            }
        }

        public bool DebugHideIncompatibleInputs
        {
            get
            {
                return debugHideIncompatibleInputs;
            }
            set
            {
                debugHideIncompatibleInputs = value;
            }
        }

        public bool PhysicalTherapistVersion
        {
            get
            {
                return physicalTherapistVersion;
            }
            set
            {
                physicalTherapistVersion = value;
            }
        }

        public bool DebugRestrictByInput
        {
            get
            {
                return debugRestrictByInput;
            }
            set
            {
                debugRestrictByInput = value;
            }
        }

        #region Things to do with filtering lists of articles
        public bool FilterIncludeHands
        {
            get { return filterIncludeHands; }
            set { filterIncludeHands = value; }
        }
        
        public bool FilterIncludeGreifers
        {
            get { return filterIncludeGreifers; }
            set { filterIncludeGreifers = value; }
        }
        #endregion
        #endregion

        #region Properties introduced for Query Caching
        protected bool QueriedWristItemNone
        {
            get { return queriedWristItemNone; }
            set { queriedWristItemNone = value; }
        }

        protected virtual string QueriedChannel1Strength
        {
            get
            {
                return queriedChannel1Strength;
            }
            set
            {
                queriedChannel1Strength= value;
            }
        }

        protected virtual string QueriedChannel2Strength
        {
            get
            {
                return queriedChannel2Strength;
            }
            set
            {
                queriedChannel2Strength= value;
            }
        }

        protected virtual bool QueriedCoContraction
        {
            get
            {
                return queriedCocontraction;
            }
            set
            {
                queriedCocontraction= value;
            }
        }

        protected OBAssembly QueriedInput
        {
            get { return queriedInput; }
            set { queriedInput = value; }
        }

        /// <summary>
        /// The build counts as dirty when the input slot is, alongside whatever the base checks.
        /// </summary>
        protected override bool ComponentsDirty
        {
            get
            {
                return base.ComponentsDirty || (inputComponentStatus != null && InputComponentStatus.IsDirty);
            }
        }

        public override void RefreshAll()
        {
            base.RefreshAll();
        }

        /// <summary>
        /// Default selections are turned off in the therapist version and in ShowAll mode, whatever
        /// the base allows.
        /// </summary>
        protected override bool AllowSelectionOfDefaults
        {
            get
            {
                return !PhysicalTherapistVersion && !ShowAll && base.AllowSelectionOfDefaults;
            }
        }

        /// <summary>
        /// Overridable name of the property holding input strings. Some code paths use the literal
        /// "inputs" instead.
        /// </summary>
        protected virtual string InputsPropertyName
        {
            get { return "inputs"; }
        }

        protected virtual string ValidSignalStrengthPropertyName
        {
            get { return "validSignalStrengths"; }
        }

        //This is needed in several modules.
        public virtual bool SelectInputs(string articleName)
        {
            // Each select method looks up the named assembly in its slot's category and passes the
            // getter for that slot's required properties.
            return SelectAssemblyWithName(InputComponentStatus, "InputAssemblies", articleName, new GetPropertyValueCollection(GetInputRequiredProperties), true);
        }

        public virtual bool SelectBattery(string assemblyName)
        {
            return SelectAssemblyWithName(BatteryComponentStatus, "BatteryAssemblies", assemblyName, new GetPropertyValueCollection(GetBatteryRequiredProperties), true);
        }

        public override bool SelectTerminalDevice(string articleName)
        {
            return SelectAssemblyWithName(TerminalDeviceComponentStatus, "ConfiguredMyoTerminalDevices", articleName, new GetPropertyValueCollection(GetTerminalDeviceRequiredProperties), true);
        }

        public override bool SelectWrist(string articleName)
        {
            return SelectAssemblyWithName(WristComponentStatus, "ConfiguredMyoWrists", articleName, new GetPropertyValueCollection(GetWristRequiredProperties), true);
        }

        public override bool SelectElbow(string articleName)
        {
            return SelectAssemblyWithName(ElbowComponentStatus, "ConfiguredMyoElbows", articleName, new GetPropertyValueCollection(GetElbowRequiredProperties), true);
        }

        #endregion

        public bool ElectrodesMarkedOnPhoto
        {
            get { return electrodesMarkedOnPhoto; }
            set { electrodesMarkedOnPhoto = value; }
        }

        #region MiscellaneousArticles and ImageValueChanges

        public override bool AllowClearanceChecks
        {
            get
            {
                bool retVal= base.AllowClearanceChecks;

                return retVal;
            }
        }

        /// <summary>
        /// Myo builds default to no harness and one vacuum tube.
        /// </summary>
        protected override int HarnessDefaultQuantity
        {
            get
            {
                return 0;
            }
        }

        protected override int VacuumTubeDefaultQuantity
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// For a socket whose "vacuumType" is "suction", the first valve valid for the amputation
        /// level is added as a miscellaneous article with quantity 1, with its component type set
        /// if missing.
        /// </summary>
        protected override void UpdateMiscellaneousArticles()
        {
            base.UpdateMiscellaneousArticles();

            string vacuumType = "na";
            if (SocketArticle != null && SocketArticle.propertyExists("vacuumType"))
            {
                vacuumType = (string)SocketArticle["vacuumType"].getFirstValueOrDefault("na");
            }

            if (vacuumType == "suction")
            {
                PropertyValueCollection required = new PropertyValueCollection();
                required.Add("articleNumber");
                required.Add("orderFormAlternativesBase");
                required.Add("extraQueryCode");
                required.Add("catalogueCode");
                required.Add("size");

                PropertyValueCollection criteria = new PropertyValueCollection();
                criteria.Add("validFor", AmputationLevel);

                OSArticleQueryResultSet osqrs = OSHandler.Engine.performQuery(criteria, required, "Upper Limb Prosthesis", "Valves");
                if (osqrs.ResultCount > 0)
                {
                    if (MiscellaneousArticles == null)
                    {
                        MiscellaneousArticles = new ArrayList();
                    }
                    PropertyValueCollection pvc = (PropertyValueCollection)osqrs.QueriedArticles[0];
                    if (!pvc.propertyExists("componentTypeName"))
                    {
                        pvc.Add("componentTypeName", "Valves");
                    }
                    if (pvc.propertyExists("InitialQuantity"))
                    {
                        pvc["InitialQuantity"].firstValue = 1;
                    }
                    else
                    {
                        pvc.Add("InitialQuantity", 1);
                    }
                    MiscellaneousArticles.Add(pvc);
                }
            }
        }

        /// <summary>
        /// Procedures of type "any" are always requested. The built-in-electrode type is added in
        /// the same group only when electrodes are marked on the photo and the ES mode uses limb
        /// kits or is an electrode change.
        /// </summary>
        protected override void UpdateMiscellaneousProcedures()
        {
            PropertyValueCollection criteria = new PropertyValueCollection();
            criteria.Add("type", "any", "anyTypes").groupName = "miscellaneousType";
            if(ElectrodesMarkedOnPhoto && (ESMode== Enums.ESMode.UseESLimbKits || ESMode== Enums.ESMode.ElectrodeChange) )
            {
                criteria.Add("type", "buildInElectrodes", "buildInElectrodesType").groupName= "miscellaneousType";
            }

            criteria.Add("validFor", AmputationLevel);

            PropertyValueCollection required = new PropertyValueCollection();
            required.Add("articleNumber");
            required.Add("orderFormAlternativesBase");

            OSArticleQueryResultSet osqrs = OSHandler.Engine.performQuery(criteria, required, "Upper Limb Prosthesis", "General Procedures");

            // An empty result clears the procedure list instead of leaving the previous one in
            // place.
            if (osqrs.ResultCount > 0)
            {
                MiscellaneousProcedures = osqrs.QueriedArticles;
            }
            else
            {
                MiscellaneousProcedures = null;
            }
        }
        #endregion

        /// <summary>
        /// Input and battery refreshes run after every base refresh method, so they can read the
        /// elbow and terminal device selections those methods produce.
        /// </summary>
        protected override List<LimbBuild.RefreshComponent> GetRefreshMethods()
        {
            List<RefreshComponent> retVal= base.GetRefreshMethods();
            retVal.Add(RefreshInputs);
            retVal.Add(RefreshBatteries);

            return retVal;
        }


        /// <summary>
        /// Raises PopulateInputs with this build as sender, if any handler is attached.
        /// </summary>
        private void OnPopulateInputs(PopulateComponentRowEventArgs e)
        {
            if (populateInputsHandler != null)
            {
                populateInputsHandler(this, e);
            }
        }

        /// <summary>
        /// Forwards the input slot's assembly-changed event to the overridable
        /// InputAssemblyChanged, which does nothing here.
        /// </summary>
        private void inputComponentStatus_AssemblyChanged(object sender, EventArgs e)
        {
            InputAssemblyChanged();
        }

        protected virtual void InputAssemblyChanged()
        {
        }


        ///<remarks>not yet tested</remarks>
        public List<string> GetSelectedCableArticleNames()
        {
            // Returns the element names of selected cables that have an article, skipping null
            // entries; the list is empty before any selection.
            List<string> returnList= new List<string>();
            if (electronicCablesSelected!= null)
            {
                foreach (ElectronicCable ec in electronicCablesSelected)
                {
                    if (ec != null && ec.CableArticle!= null)
                    {
                        returnList.Add(ec.CableArticle.ElementName);
                    }
                }
            }

            return returnList;
        }

        ///<remarks>not yet tested</remarks>
        public List<PropertyValueCollection> GetSelectedCableArticles()
        {
            List<PropertyValueCollection> returnList= new List<PropertyValueCollection>();
            if (electronicCablesSelected!= null)
            {
                foreach (ElectronicCable ec in electronicCablesSelected)
                {
                    if (ec != null && ec.CableArticle!= null)
                    {
                        returnList.Add(ec.CableArticle);
                    }
                }
            }

            return returnList;
        }

        ///<remarks>not yet tested</remarks>
        public bool SetSelectedCablesFromArticleNames(List<string> cableArticleNames)
        {
            // The result is true whatever the names are. Unknown or empty names are skipped, each
            // name takes the first available cable with that element name, and a name listed twice
            // adds that cable twice.
            bool success= true;   //we'll assume this is ok, there are occasions in limb that don't have electronic cables - so if it's not there, it's not worth asserting it.

            electronicCablesSelected= new List<ElectronicCable>();
            if (cableArticleNames!= null)
            {
                foreach (string name in cableArticleNames)
                {
                    if (!String.IsNullOrEmpty(name))
                    {
                        // The search walks electronicCablesAvailable, so InitElectronicCables must
                        // have run before this method is called.
                        foreach (ElectronicCable ec in electronicCablesAvailable)
                        {
                            if (ec.CableArticle != null && ec.CableArticle.ElementName == name)
                            {
                                electronicCablesSelected.Add(ec);
                                break;
                            }
                        }
                    }
                }
            }
            return success;
        }

        public override PropertyValueCollection GetTerminalDeviceFilterCriteria()
        {
            PropertyValueCollection filterCriteria= base.GetTerminalDeviceFilterCriteria();
            return filterCriteria;
        }
    }
}
