/*
 * Configures an upper-limb build by querying, filtering, sorting and selecting assemblies for each
 * component slot, with each slot's state held in a ComponentStatus. NonMyoUpperLimbBuild adds a
 * second terminal device slot and its own filters for shoulders, elbows, wrists, terminal devices
 * and structural BE parts. Those filters match connections, grey out parts whose diameters don't
 * match the chosen neighbours, apply clearance checks and sort the result. Each filter then caches
 * its list in Filtered, sets FilterRequired false and PopulationRequired true. SetDirtyFlags
 * compares current assemblies with the Queried snapshots to mark neighbours for refiltering.
 * BPTHLimbBuild creates and registers the elbow, wrist and terminal device statuses that the
 * filters read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
  /// <summary>
  /// Size matching compares lamination ring diameters on wrists and elbows with the wrist
  /// connection diameter on terminal devices, in both directions, so changing any one of the three
  /// can regrey the other two.
  /// </summary>
  public class NonMyoUpperLimbBuild : UpperLimbBuild
  {
    /// <summary>
    /// Null until InitComponentStatus runs; read everywhere through the
    /// AdditionalTerminalDeviceComponentStatus property.
    /// </summary>
    private ComponentStatus additionalTerminalDeviceComponentStatus;

    public NonMyoUpperLimbBuild(OptionSelectorHandler osHandler,
                                string language)
      : base(osHandler, language)
    {
    }

    /// <summary>
    /// The base statuses are set up first, then the additional device slot is appended to
    /// AllComponentsStatus. It is left out of clearance totals but still gets a default selection.
    /// </summary>
    protected override void InitComponentStatus()
    {
      base.InitComponentStatus();

      additionalTerminalDeviceComponentStatus = new ComponentStatus();
      AdditionalTerminalDeviceComponentStatus.IncludeInClearanceCalculations = false;
      AdditionalTerminalDeviceComponentStatus.MakeDefaultSelection = true;
      AllComponentsStatus.Add(AdditionalTerminalDeviceComponentStatus);
    }

    /// <summary>
    /// Each status is null-checked because this class never creates the elbow, wrist, terminal
    /// device or structural BE statuses itself; BPTHLimbBuild creates the first three.
    /// </summary>
    protected override void InitAdditionalComponentRequirements()
    {
      base.InitAdditionalComponentRequirements();

      if (ElbowComponentStatus != null)
        ElbowComponentStatus.AssemblyCategoryName = "ConfiguredElbows";
      if (StructuralBEComponentStatus != null)
        StructuralBEComponentStatus.AssemblyCategoryName = "Structural BE";
      if (WristComponentStatus != null)
        WristComponentStatus.AssemblyCategoryName = "ConfiguredWrists";
      if (TerminalDeviceComponentStatus != null)
        TerminalDeviceComponentStatus.AssemblyCategoryName = "ConfiguredTerminalDevices";
      if (AdditionalTerminalDeviceComponentStatus != null)
      {
        AdditionalTerminalDeviceComponentStatus.AssemblyCategoryName = "ConfiguredTerminalDevices";
        // The second slot takes a clone of the main terminal device's contents requirements, so
        // both slots request the same properties of their contained articles.
        if (TerminalDeviceComponentStatus != null) AdditionalTerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties = TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Clone();
      }
    }

    protected override PropertyValueCollection GetWristCriteria()
    {
      PropertyValueCollection criteria = base.GetWristCriteria();
      return criteria;
    }

    /// <summary>
    /// laminationRingDiameter is what FilterElbows, FilterTerminalDevices and
    /// RemoveInvalidTerminalDevices read from wrists for size matching.
    /// </summary>
    protected override PropertyValueCollection GetWristRequiredProperties()
    {
      PropertyValueCollection requiredProperties = base.GetWristRequiredProperties();
      requiredProperties.Add("baseArticle", sortOrder.ascending);
      requiredProperties.Add("laminationRingDiameter");

      return requiredProperties;
    }

    /// <summary>
    /// wristConnectionDiameter is the terminal device side of every size match; priority gives an
    /// ascending sort.
    /// </summary>
    protected override PropertyValueCollection GetTerminalDeviceRequiredProperties()
    {
      PropertyValueCollection requiredProperties = base.GetTerminalDeviceRequiredProperties();
      requiredProperties.Add("priority", sortOrder.ascending);
      requiredProperties.Add("wristConnectionDiameter");

      return requiredProperties;
    }

    /// <summary>
    /// Adds both connector properties to what structural BE queries return.
    /// </summary>
    protected override PropertyValueCollection GetStructuralBERequiredProperties()
    {
      PropertyValueCollection requiredProperties = base.GetStructuralBERequiredProperties();
      requiredProperties.Add("downConnector");
      requiredProperties.Add("upConnector");
      return requiredProperties;
    }

    /// <summary>
    /// Runs the additional device query and then forces InitialQuantity to 0 on each returned
    /// assembly and on each of its contained articles. A null result is returned untouched.
    /// </summary>
    protected virtual ArrayList QueryAdditionalTerminalDevices()
    {
      ArrayList retVal = PerformAssemblyQuery(AdditionalTerminalDeviceComponentStatus,
                                              GetAdditionalTerminalDevicesAssemblyQuery,
                                              "ConfiguredTerminalDevices",
                                              false);

      if (retVal != null)
      {
        foreach (OBAssembly device in retVal)
        {
          // Writes the existing property or adds it, so every device ends up with InitialQuantity
          // 0 whether or not the query supplied it.
          if (device.AssemblyProperties.propertyExists("InitialQuantity"))
            device.AssemblyProperties["InitialQuantity"].firstValue = 0;
          else device.AssemblyProperties.Add("InitialQuantity", 0);

          //Try to update the property on the components as well...(The Hand is the only one that gets its InitialQuantity calculated)
          foreach (PropertyValueCollection pvc in device.AllContainedArticles)
          {
            // Same upsert as above, applied per contained article collection.
            if (pvc.propertyExists("InitialQuantity"))
              pvc["InitialQuantity"].firstValue = 0;
            else pvc.Add("InitialQuantity", 0);
          }
        }
      }

      return retVal;
    }

    /// <summary>
    /// Combines the criteria and required properties below into one engine query and attaches the
    /// default article requirements for the components inside each assembly.
    /// </summary>
    protected virtual IAssemblyQueryBuilder GetAdditionalTerminalDevicesAssemblyQuery()
    {
      IAssemblyQueryBuilder retVal = OSHandler.Engine.createAssemblyQuery(GetAdditionalTerminalDeviceCriteria(), GetAdditionalTerminalDeviceRequiredProperties());
      retVal.DefaultComponentRequiredProperties = GetDefaultArticleRequiredProperties();
      return retVal;
    }

    /// <summary>
    /// Sorted by priority ascending; the other two properties are only fetched.
    /// </summary>
    protected virtual PropertyValueCollection GetAdditionalTerminalDeviceRequiredProperties()
    {
      PropertyValueCollection requiredProperties = new PropertyValueCollection();
      requiredProperties.Add("priority", sortOrder.ascending);
      requiredProperties.Add("orderFormAlternativesBase");
      requiredProperties.Add("extraQueryCode");

      return requiredProperties;
    }

    /// <summary>
    /// Builds criteria that can only match something when the main terminal device's current
    /// assembly has type "hand". Otherwise it returns a single validFor criterion with a value the
    /// query is not expected to find.
    /// </summary>
    protected virtual PropertyValueCollection GetAdditionalTerminalDeviceCriteria()
    {
      PropertyValueCollection criteria = new PropertyValueCollection();

      //Terminal device also populated by current terminal device - make sure it is the correct type, else pass through nothing...
      bool isValidCurrentType = false;
      if (TerminalDeviceComponentStatus != null)
      {
        OBAssembly theDevice = TerminalDeviceComponentStatus.CurrentAssembly;
        if (theDevice != null)
          if ((string)theDevice.AssemblyProperties["type"].getFirstValueOrDefault("") == "hand") isValidCurrentType = true;
      }

      if (isValidCurrentType)
      {
        // When the main device is a hand, the second slot is limited to hooks.
        criteria.Add("type", "hook");

        criteria = AddPatientTypeCriteria(criteria);

        // Both availableIn entries share groupName "country", pairing the current CountryID with
        // the "all" value under one group.
        criteria.Add("availableIn", CountryID, "availableInSpecific").groupName = "country";
        criteria.Add("availableIn", "all", "availableInGeneral").groupName = "country";

        // Side is constrained only when it is non-empty and confirmed; otherwise both sides stay
        // eligible.
        if (!String.IsNullOrEmpty(Side) && SideConfirmed) criteria.Add("side", Side);
      }
      else
      {
        criteria.Add("validFor", "aValueThatDoesNotExist");
      }

      return criteria;
    }

    /// <summary>
    /// Returns the cached list while FilterRequired is false. Otherwise it matches connections,
    /// then size, then clearance, then alternative-hand checks, then sorts, and finally records the
    /// result on the terminal device status.
    /// </summary>
    protected override ArrayList FilterTerminalDevices(ArrayList queriedTerminalDevices)
    {
      if (!(TerminalDeviceComponentStatus.FilterRequired))
        return TerminalDeviceComponentStatus.Filtered;

      // The wrist is passed as the upper neighbour; there is no lower neighbour.
      ArrayList compatibleWithCurrentConnections = FilterByConnections(WristComponentStatus, null, queriedTerminalDevices);

      ArrayList retVal = new ArrayList();
      ArrayList esGreyed = new ArrayList();

      //Wrist and Elbow must have matching LaminationRingDiameter
      PropertyValuePair wristAbility = null;
      PropertyValuePair elbowAbility = null;

      // While IsEndo is true both abilities stay null, so the size step below is skipped and every
      // connection-compatible device passes through.
      if (!(IsEndo))
      {
        // A DBNull first value counts as no constraint from that neighbour.
        if ((WristComponentStatus != null) && (WristComponentStatus.CurrentAssembly != null) && (WristComponentStatus.CurrentAssembly.AssemblyProperties["laminationRingDiameter"].firstValue != DBNull.Value))
          wristAbility = WristComponentStatus.CurrentAssembly.AssemblyProperties["laminationRingDiameter"];
        if ((ElbowComponentStatus != null) && (ElbowComponentStatus.CurrentAssembly != null) && (ElbowComponentStatus.CurrentAssembly.AssemblyProperties["laminationRingDiameter"].firstValue != DBNull.Value))
          elbowAbility = ElbowComponentStatus.CurrentAssembly.AssemblyProperties["laminationRingDiameter"];
      }

      // Only a current wrist or elbow with a diameter triggers greying; with neither, all
      // connection-compatible devices pass as they are.
      if ((wristAbility != null) || (elbowAbility != null))
      {
        //Grey out all Terminal Devices that do not meet Elbow and Wrist criteria
        ArrayList sizes = FindCommonValues(wristAbility, elbowAbility);

        foreach (OBAssembly device in compatibleWithCurrentConnections)
        {
          bool sizeOK = false;
          // A null or empty sizes list leaves sizeOK false, so every device is greyed.
          if ((sizes != null) && (sizes.Count > 0))
          {
            foreach (int size in sizes)
            {
              if (device.AssemblyProperties["wristConnectionDiameter"].ContainsValue(size))
              {
                sizeOK = true;
                break;
              }
            }
          }
          if (sizeOK)
            retVal.Add(device);
          else
          {
            // Greyed devices are not dropped. They are flagged esGreyed-physical and kept aside
            // for later.
            esGreyed.Add(device);
            if (device.AssemblyProperties.propertyExists("esGreyed-physical"))
              device.AssemblyProperties["esGreyed-physical"].value = true;        // no threeState here...
            else device.AssemblyProperties.Add("esGreyed-physical", true);
          }
        }

        // Greyed devices are appended after all matching ones, so matches come first in their
        // original order.
        foreach (OBAssembly device in esGreyed)
          retVal.Add(device);
      }
      else
        retVal = compatibleWithCurrentConnections;

      //Check engineered clearance
      if (AllowClearanceChecks)
        retVal = PerformDirectClearanceFilterForAssemblies(TerminalDeviceComponentStatus, retVal, false, BEAvailableClearance, BESystemHeightMin, BESystemHeightMax, BEComponents, false);

      //Check alternative hands for size and clearance
      retVal = FilterTerminalDevicesForClearanceAndSize(retVal);

      //Sort appropriately
      retVal = SortFilteredAssemblies(retVal);

      //Update state
      TerminalDeviceComponentStatus.RecommendedCount = GetRecommendedAssembliesCount(retVal);
      // With FilterRequired cleared, later calls return the cached Filtered list until
      // SetDirtyFlags sets it again.
      TerminalDeviceComponentStatus.FilterRequired = false;
      TerminalDeviceComponentStatus.PopulationRequired = true;
      TerminalDeviceComponentStatus.Filtered = retVal;

      return retVal;
    }

    /// <summary>
    /// Passes empty criteria together with the alternative-hand lookup, size check and clearance
    /// check callbacks to FilterAllowingAlternativeItems under the "Terminal Devices" category.
    /// </summary>
    private ArrayList FilterTerminalDevicesForClearanceAndSize(ArrayList filteredAssemblies)
    {
      PropertyValueCollection criteria = new PropertyValueCollection();
      return FilterAllowingAlternativeItems(filteredAssemblies, "Terminal Devices", criteria, GetAlternativeHands, CheckAlternativeHandValidForSize, CheckAlternativeHandValidForClearance);
    }

    /// <summary>
    /// Shoulders are matched only against the elbow below, then checked for clearance against the
    /// AE components plus the elbow, then run through the shoulder-specific rules and sorted.
    /// </summary>
    protected override ArrayList FilterShoulders(ArrayList queriedShoulders)
    {
      if (!(ShoulderComponentStatus.FilterRequired))
        return ShoulderComponentStatus.Filtered;

      //in case user is going from PE to AE, filter current connections first
      ArrayList retVal = FilterByConnections(null, ElbowComponentStatus, queriedShoulders);

      //check that shoulder provides runway for elbow and device
      ArrayList combinedComponents = (ArrayList)AEComponents.Clone();
      // The elbow is added to a shallow copy of AEComponents, so the shared AEComponents list
      // itself does not gain the elbow.
      combinedComponents.Add(ElbowComponentStatus);
      if (AllowClearanceChecks)
        retVal = PerformDirectClearanceFilterForAssemblies(ShoulderComponentStatus, retVal, true, AEAvailableClearance, AESystemHeightMin, AESystemHeightMax, combinedComponents, false);

      //remove shoulders based on specific rules
      retVal = FilterShouldersForElbow(retVal);

      //sort appropriately
      retVal = SortFilteredAssemblies(retVal);

      //update state
      ShoulderComponentStatus.RecommendedCount = GetRecommendedAssembliesCount(retVal);
      ShoulderComponentStatus.FilterRequired = false;
      ShoulderComponentStatus.PopulationRequired = true;
      ShoulderComponentStatus.Filtered = retVal;

      return retVal;
    }

    /// <summary>
    /// Elbows are matched against the shoulder above and the wrist below. They are then
    /// size-matched on laminationRingDiameter against the wrist and the terminal device, and greyed
    /// where no common size exists.
    /// </summary>
    protected override ArrayList FilterElbows(ArrayList elbowAssemblies)
    {
      if (!(ElbowComponentStatus.FilterRequired))
        return ElbowComponentStatus.Filtered;

      // Unlike FilterTerminalDevices, this reads the wrist and terminal device statuses without
      // null checks, so both must exist when IsEndo is false.
      ArrayList retVal;
      ArrayList esGreyed = new ArrayList();

      //in case user is going from PE to AE, filter current connections first
      ArrayList compatibleWithCurrentConnections = FilterByConnections(ShoulderComponentStatus, WristComponentStatus, elbowAssemblies);

      //Wrist and Elbow must have matching LaminationRingDiameter
      PropertyValuePair wristAbility = null;
      PropertyValuePair terminalDeviceAbility = null;
      ArrayList sizes;

      if (!(IsEndo))
      {
        if ((WristComponentStatus.CurrentAssembly != null) && (WristComponentStatus.CurrentAssembly.AssemblyProperties["laminationRingDiameter"].firstValue != DBNull.Value))
          wristAbility = WristComponentStatus.CurrentAssembly.AssemblyProperties["laminationRingDiameter"];
        if ((TerminalDeviceComponentStatus.CurrentAssembly != null) && (TerminalDeviceComponentStatus.CurrentAssembly.AssemblyProperties["wristConnectionDiameter"].firstValue != DBNull.Value))
          terminalDeviceAbility = TerminalDeviceComponentStatus.CurrentAssembly.AssemblyProperties["wristConnectionDiameter"];
      }

      if ((wristAbility != null) || (terminalDeviceAbility != null))
      {
        //Grey out all elbows that do not meet Terminal Device and Wrist criteria
        sizes = FindCommonValues(wristAbility, terminalDeviceAbility);

        retVal = new ArrayList();

        foreach (OBAssembly theElbow in compatibleWithCurrentConnections)
        {
          bool sizeOK = false;
          if ((sizes != null) && (sizes.Count > 0))
          {
            foreach (int size in sizes)
            {
              if (theElbow.AssemblyProperties["laminationRingDiameter"].ContainsValue(size))
              {
                sizeOK = true;
                break;
              }
            }
          }
          if (sizeOK)
            retVal.Add(theElbow);
          else
          {
            esGreyed.Add(theElbow);
            if (theElbow.AssemblyProperties.propertyExists("esGreyed-physical"))
              theElbow.AssemblyProperties["esGreyed-physical"].value = true;        // no threeState here...
            else theElbow.AssemblyProperties.Add("esGreyed-physical", true);
          }
        }

        foreach (OBAssembly theElbow in esGreyed)
          retVal.Add(theElbow);
      }
      else
        retVal = compatibleWithCurrentConnections;

      // Built outside the clearance branch; it feeds the AE pass below.
      ArrayList combinedComponents = (ArrayList)AEComponents.Clone();
      combinedComponents.Add(ElbowComponentStatus);

      //Check shoulder & engineered clearance
      if (AllowClearanceChecks)
      {
        // The BE pass always runs when checks are allowed. The AE pass runs only if
        // AEAvailableClearance is positive, and it uses the AE list plus the elbow with the final
        // flag set true.
        retVal = PerformDirectClearanceFilterForAssemblies(ElbowComponentStatus, retVal, false, BEAvailableClearance, BESystemHeightMin, BESystemHeightMax, BEComponents, false);
        if (AEAvailableClearance > 0)
          retVal = PerformDirectClearanceFilterForAssemblies(ElbowComponentStatus, retVal, true, AEAvailableClearance, AESystemHeightMin, AESystemHeightMax, combinedComponents, true);
      }

      //remove elbows based on special rules
      retVal = FilterElbowsForShoulder(retVal);

      //Sort appropriately
      retVal = SortFilteredAssemblies(retVal);

      ElbowComponentStatus.RecommendedCount = GetRecommendedAssembliesCount(retVal);
      ElbowComponentStatus.FilterRequired = false;
      ElbowComponentStatus.PopulationRequired = true;
      ElbowComponentStatus.Filtered = retVal;

      return retVal;
    }

    /// <summary>
    /// The additional slot gets no connection, size or clearance filtering.
    /// </summary>
    protected virtual ArrayList FilterAdditionalTerminalDevices(ArrayList queriedAdditionalTerminalDevices)
    {
      return PassThroughFilter(AdditionalTerminalDeviceComponentStatus, queriedAdditionalTerminalDevices);
    }

    /// <summary>
    /// Elbow queries are constrained by the wrist below, with no upper neighbour.
    /// </summary>
    protected override PropertyValueCollection GetElbowCriteria()
    {
      PropertyValueCollection criteria = base.GetElbowCriteria();
      AddCriteriaForConnections(criteria, null, WristComponentStatus);
      return criteria;
    }


    /// <summary>
    /// Sorted by displayOrder ascending; laminationRingDiameter feeds the size matching in the
    /// filters.
    /// </summary>
    protected override PropertyValueCollection GetElbowRequiredProperties()
    {
      PropertyValueCollection requiredProperties = base.GetElbowRequiredProperties();
      requiredProperties.Add("baseArticle");
      requiredProperties.Add("displayOrder", sortOrder.ascending);
      requiredProperties.Add("laminationRingDiameter");
      return requiredProperties;
    }

    /// <summary>
    /// The base query result is pruned in place before being returned, so callers only see devices
    /// that fit some queried elbow or wrist diameter.
    /// </summary>
    protected override ArrayList QueryTerminalDevices()
    {
      ArrayList retVal = base.QueryTerminalDevices();

      //remove components not compatible with other components first (like buildoptimizer)
      RemoveInvalidTerminalDevices(retVal);

      return retVal;
    }

    /// <summary>
    /// Gathers every distinct laminationRingDiameter from the queried elbows, or from the queried
    /// wrists when there is no elbow status or queried elbow list. Devices whose
    /// wristConnectionDiameter lists none of those values are then removed. With neither source,
    /// the set is empty and every device is removed.
    /// </summary>
    private void RemoveInvalidTerminalDevices(ArrayList terminalDevices)
    {
      //Remove all terminal devices not compatible with wrist

      if (IsEndo)
        return; //Endo proj allows a slight size discrepancy

      // SortedList serves as a set of distinct diameters keyed by value.
      SortedList rangeValues = new SortedList();
      if ((ElbowComponentStatus != null) && (ElbowComponentStatus.Queried != null))
      {
        foreach (OBAssembly a in ElbowComponentStatus.Queried)
        {
          foreach (ValueItem val in a.AssemblyProperties["laminationRingDiameter"].values)
            if ((val.Value != null) && (val.Value != DBNull.Value) && (!rangeValues.ContainsKey(val.Value)))
              rangeValues.Add(val.Value, val.Value);
        }
      }
      else if ((WristComponentStatus != null) && (WristComponentStatus.Queried != null))
      {
        foreach (OBAssembly a in WristComponentStatus.Queried)
        {
          foreach (ValueItem val in a.AssemblyProperties["laminationRingDiameter"].values)
            if ((val.Value != null) && (val.Value != DBNull.Value) && (!rangeValues.ContainsKey(val.Value)))
              rangeValues.Add(val.Value, val.Value);
        }
      }

      // Rejects are collected first and removed afterwards, because removing from an ArrayList
      // while enumerating it throws InvalidOperationException.
      ArrayList rejected = new ArrayList();
      foreach (OBAssembly a in terminalDevices)
      {
        bool ok = false;
        // Keys are unboxed as int, so diameters are expected to be stored as int values.
        foreach (int size in rangeValues.Keys)
        {
          if (a.AssemblyProperties["wristConnectionDiameter"].ContainsValue(size))
          {
            ok = true;
            break;
          }
        }
        if (!(ok))
          rejected.Add(a);
      }

      if (rejected.Count > 0)
      {
        foreach (OBAssembly a in rejected)
          terminalDevices.Remove(a);
      }
    }

    /// <summary>
    /// The upper neighbour for connection matching falls back in order: the elbow, then the
    /// structural BE part, then a socket adapter that has a current assembly, then the initial down
    /// connector. The last two pass true and the wrist status as extra arguments.
    /// </summary>
    protected override ArrayList FilterWrists(ArrayList queriedWrists)
    {
      if (!(WristComponentStatus.FilterRequired))
        return WristComponentStatus.Filtered;

      ArrayList compatibleWithCurrentConnections;
      ArrayList retVal = new ArrayList();
      ArrayList esGreyed = new ArrayList();

      //in case user is going from PE to AE, filter current connections first
      if (ElbowComponentStatus != null)
        compatibleWithCurrentConnections = FilterByConnections(ElbowComponentStatus, TerminalDeviceComponentStatus, queriedWrists);
      else if (StructuralBEComponentStatus != null)
        compatibleWithCurrentConnections = FilterByConnections(StructuralBEComponentStatus, TerminalDeviceComponentStatus, queriedWrists);
      else if (SocketAdapterComponentStatus != null && SocketAdapterComponentStatus.CurrentAssembly != null)
        compatibleWithCurrentConnections = FilterByConnections(SocketAdapterComponentStatus, TerminalDeviceComponentStatus, queriedWrists, true, WristComponentStatus);
      else
        compatibleWithCurrentConnections = FilterByConnections(GetInitialDownConnector(), TerminalDeviceComponentStatus, queriedWrists, true, WristComponentStatus);

      //Wrist and Elbow must have matching LaminationRingDiameter
      PropertyValuePair elbowAbility = null;
      PropertyValuePair terminalDeviceAbility = null;

      // Wrist size matching uses the elbow's laminationRingDiameter and the terminal device's
      // wristConnectionDiameter, and greys as in the other filters.
      if (!(IsEndo))
      {
        if ((ElbowComponentStatus != null) && (ElbowComponentStatus.CurrentAssembly != null) && (ElbowComponentStatus.CurrentAssembly.AssemblyProperties["laminationRingDiameter"].firstValue != DBNull.Value))
          elbowAbility = ElbowComponentStatus.CurrentAssembly.AssemblyProperties["laminationRingDiameter"];
        // The terminal device status is read without a null check here, so it must exist when
        // IsEndo is false.
        if ((TerminalDeviceComponentStatus.CurrentAssembly != null) && (TerminalDeviceComponentStatus.CurrentAssembly.AssemblyProperties["wristConnectionDiameter"].firstValue != DBNull.Value))
          terminalDeviceAbility = TerminalDeviceComponentStatus.CurrentAssembly.AssemblyProperties["wristConnectionDiameter"];
      }

      if ((elbowAbility != null) || (terminalDeviceAbility != null))
      {
        //Grey out all wrists that do not meet Terminal Device and Elbow criteria
        ArrayList sizes = FindCommonValues(elbowAbility, terminalDeviceAbility);
        foreach (OBAssembly theWrist in compatibleWithCurrentConnections)
        {
          bool sizeOK = false;
          if ((sizes != null) && (sizes.Count > 0))
          {
            foreach (int size in sizes)
            {
              if (theWrist.AssemblyProperties["laminationRingDiameter"].ContainsValue(size))
              {
                sizeOK = true;
                break;
              }
            }
          }
          if (sizeOK)
            retVal.Add(theWrist);
          else
          {
            esGreyed.Add(theWrist);
            if (theWrist.AssemblyProperties.propertyExists("esGreyed-physical"))
              theWrist.AssemblyProperties["esGreyed-physical"].value = true;        // no threeState here...
            else theWrist.AssemblyProperties.Add("esGreyed-physical", true);
          }
        }

        foreach (OBAssembly theWrist in esGreyed)
          retVal.Add(theWrist);
      }
      else
        retVal = compatibleWithCurrentConnections;


      //Check engineered clearance
      if (AllowClearanceChecks)
        retVal = PerformDirectClearanceFilterForAssemblies(WristComponentStatus, retVal, false, BEAvailableClearance, BESystemHeightMin, BESystemHeightMax, BEComponents, false);

      //Sort appropriately
      retVal = SortFilteredAssemblies(retVal);

      WristComponentStatus.RecommendedCount = GetRecommendedAssembliesCount(retVal);
      WristComponentStatus.FilterRequired = false;
      WristComponentStatus.PopulationRequired = true;
      WristComponentStatus.Filtered = retVal;

      return retVal;
    }

    /// <summary>
    /// Structural BE parts are only matched against the wrist below and sorted; no size or
    /// clearance filtering applies.
    /// </summary>
    protected override ArrayList FilterStructuralBE(ArrayList queriedStructuralBE)
    {
      if (!(StructuralBEComponentStatus.FilterRequired))
        return StructuralBEComponentStatus.Filtered;

      //Allow approriate downconnectors...
      ArrayList connections = FilterByConnections(null, WristComponentStatus, queriedStructuralBE);

      //Sort appropriately
      ArrayList retVal = SortFilteredAssemblies(connections);

      StructuralBEComponentStatus.RecommendedCount = GetRecommendedAssembliesCount(retVal);
      StructuralBEComponentStatus.FilterRequired = false;
      StructuralBEComponentStatus.PopulationRequired = true;
      StructuralBEComponentStatus.Filtered = retVal;

      return retVal;
    }

    /// <summary>
    /// Runs after the base flags. A new terminal device makes the wrist refilter and the second
    /// slot requery, since that slot's criteria depend on whether the main device is a hand. A new
    /// wrist refilters the terminal device, and a new elbow refilters both.
    /// </summary>
    protected override void SetDirtyFlags()
    {
      base.SetDirtyFlags();

      //set more dirty flags
      if ((TerminalDeviceComponentStatus != null) && (TerminalDeviceComponentStatus.CurrentAssembly != QueriedTerminalDevice))
      {
        if (WristComponentStatus != null)
        {
          WristComponentStatus.FilterRequired = true;
        }

        if (AdditionalTerminalDeviceComponentStatus != null)
        {
          // A requery rather than a refilter, because the query criteria themselves change with
          // the main device.
          AdditionalTerminalDeviceComponentStatus.QueryRequired = true;
        }
      }
      if ((WristComponentStatus != null) && (WristComponentStatus.CurrentAssembly != QueriedWrist))
      {
        if (TerminalDeviceComponentStatus != null)
          TerminalDeviceComponentStatus.FilterRequired = true;
      }
      if ((ElbowComponentStatus != null) && (ElbowComponentStatus.CurrentAssembly != QueriedElbow))
      {
        if (TerminalDeviceComponentStatus != null)
          TerminalDeviceComponentStatus.FilterRequired = true;
        if (WristComponentStatus != null)
          WristComponentStatus.FilterRequired = true;
      }
    }

    /// <summary>
    /// The additional device refresh is appended after every refresh method the base returns.
    /// </summary>
    protected override List<RefreshComponent> GetRefreshMethods()
    {
      var retVal = base.GetRefreshMethods();
      retVal.Add(RefreshAdditionalTerminalDevices);
      return retVal;
    }

    /// <summary>
    /// The filtered list is not used here; FilterAdditionalTerminalDevices is handed the query
    /// result and its return value is discarded.
    /// </summary>
    private void RefreshAdditionalTerminalDevices()
    {
      ArrayList queriedAdditionalTerminalDevices = QueryAdditionalTerminalDevices();
      FilterAdditionalTerminalDevices(queriedAdditionalTerminalDevices);
    }

    /// <summary>
    /// After the base selection, the second slot's previous choice is reselected and then a default
    /// is applied.
    /// </summary>
    protected override void SelectComponents()
    {
      base.SelectComponents();
      ReSelectComponent(AdditionalTerminalDeviceComponentStatus);
      SelectDefaultForComponent(AdditionalTerminalDeviceComponentStatus);
    }

    public override void SelectDefaults(bool overrideAllUserSelections)
    {
      base.SelectDefaults(overrideAllUserSelections);
      SelectDefaultForComponent(AdditionalTerminalDeviceComponentStatus);
    }

    /// <summary>
    /// Looks up the named assembly in the ConfiguredTerminalDevices category, supplying the same
    /// required-properties builder the query uses.
    /// </summary>
    public virtual bool SelectAdditionalTerminalDevice(string assemblyName)
    {
      return SelectAssemblyWithName(AdditionalTerminalDeviceComponentStatus, "ConfiguredTerminalDevices", assemblyName, GetAdditionalTerminalDeviceRequiredProperties, true);
    }
      
    /// <summary>
    /// Refreshes the second slot before reselecting, so the reselection works on a freshly queried
    /// and filtered list.
    /// </summary>
    public override void PopulateMinimumRequiredForOrderForm()
    {
      base.PopulateMinimumRequiredForOrderForm();
      RefreshAdditionalTerminalDevices();
      ReSelectComponent(AdditionalTerminalDeviceComponentStatus);
      SelectDefaultForComponent(AdditionalTerminalDeviceComponentStatus);
    }

    public ComponentStatus AdditionalTerminalDeviceComponentStatus
    {
      get { return additionalTerminalDeviceComponentStatus; }
    }

    /// <summary>
    /// A subclass returning true skips every diameter comparison, including
    /// RemoveInvalidTerminalDevices.
    /// </summary>
    public virtual bool IsEndo
    {
      get { return false; }
    }
  }

  /// <summary>
  /// Adds only a constructor that defaults the language to "English".
  /// </summary>
  public class BPUpperLimbBuild : NonMyoUpperLimbBuild
  {
    public BPUpperLimbBuild(OptionSelectorHandler osHandler,
                            string language)
      : base(osHandler, language)
    {
    }

    public BPUpperLimbBuild(OptionSelectorHandler osHandler)
      : this(osHandler, "English")
    {
    }
  }


  /// <summary>
  /// Supplies the elbow, wrist and terminal device statuses that the inherited filters and flag
  /// logic depend on.
  /// </summary>
  public class BPTHLimbBuild : BPUpperLimbBuild
  {
    public BPTHLimbBuild(OptionSelectorHandler osHandler,
                         string language)
      : base(osHandler, language)
    {
    }

    public BPTHLimbBuild(OptionSelectorHandler osHandler)
      : this(osHandler, "English")
    {
    }

    /// <summary>
    /// The base call adds the additional device slot first, so AllComponentsStatus ends with it
    /// followed by the elbow, wrist and terminal device. Default selection order is elbow, terminal
    /// device, wrist. Only the elbow is marked required for a complete build, and all three join
    /// BEComponents for BE clearance checks.
    /// </summary>
    protected override void InitComponentStatus()
    {
      base.InitComponentStatus();

      ElbowComponentStatus = new ComponentStatus();
      WristComponentStatus = new ComponentStatus();
      TerminalDeviceComponentStatus = new ComponentStatus();

      // The three handlers are subscribed but have empty bodies.
      ElbowComponentStatus.AssemblyChanged +=
        new AssemblyChangedEventHandler(elbowComponentStatus_AssemblyChanged);
      WristComponentStatus.AssemblyChanged +=
        new AssemblyChangedEventHandler(wristComponentStatus_AssemblyChanged);
      TerminalDeviceComponentStatus.AssemblyChanged +=
        new AssemblyChangedEventHandler(terminalDeviceComponentStatus_AssemblyChanged);

      ElbowComponentStatus.MakeDefaultSelection = true;
      WristComponentStatus.MakeDefaultSelection = true;
      TerminalDeviceComponentStatus.MakeDefaultSelection = true;

      ElbowComponentStatus.RequiredForCompleteBuild = true;

      AllComponentsStatus.Add(ElbowComponentStatus);
      AllComponentsStatus.Add(WristComponentStatus);
      AllComponentsStatus.Add(TerminalDeviceComponentStatus);

      AllComponentsDefaultSelectionOrder.Add(ElbowComponentStatus);
      AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);
      AllComponentsDefaultSelectionOrder.Add(WristComponentStatus);

      BEComponents.Add(ElbowComponentStatus);
      BEComponents.Add(WristComponentStatus);
      BEComponents.Add(TerminalDeviceComponentStatus);
    }

    /// <summary>
    /// Returns the inherited requirements unchanged.
    /// </summary>
    protected override PropertyValueCollection GetElbowRequiredProperties()
    {
      PropertyValueCollection requiredProperties = base.GetElbowRequiredProperties();

      return (requiredProperties);
    }

    /// <summary>
    /// The three refresh methods go after the base list, which already ends with
    /// RefreshAdditionalTerminalDevices.
    /// </summary>
    protected override List<RefreshComponent> GetRefreshMethods()
    {
      var retVal = base.GetRefreshMethods();
      retVal.Add(RefreshElbows);
      retVal.Add(RefreshWrists);
      retVal.Add(RefreshTerminalDevices);
      return retVal;
    }

    /// <summary>
    /// Raises one populate event per slot with that slot's cached Filtered list.
    /// </summary>
    protected override void PopulateComponentsDisplay()
    {
      base.PopulateComponentsDisplay();
      OnPopulateElbows(new PopulateComponentRowEventArgs(ElbowComponentStatus.Filtered));
      OnPopulateWrists(new PopulateComponentRowEventArgs(WristComponentStatus.Filtered));
      OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(TerminalDeviceComponentStatus.Filtered));
    }

    protected override void SaveQueriedState()
    {
      base.SaveQueriedState();
      // This elbow snapshot is what SetDirtyFlags later compares against to detect a changed
      // elbow.
      QueriedElbow = ElbowComponentStatus.CurrentAssembly;
    }

    /// <summary>
    /// Adds to the inherited flags without null checks, which holds because InitComponentStatus
    /// here always creates all three statuses.
    /// </summary>
    protected override void SetDirtyFlags()
    {
      base.SetDirtyFlags();

      //Choosing a new Elbow makes Wrist compatibility suspect
      if (ElbowComponentStatus.CurrentAssembly != QueriedElbow)
      {
        WristComponentStatus.FilterRequired = true;
      }

      //Choosing a new Terminal Device makes Wrist compatibility suspect
      if (TerminalDeviceComponentStatus.CurrentAssembly != QueriedTerminalDevice)
      {
        WristComponentStatus.FilterRequired = true;
      }

      //Choosing a new Wrist makes other components suspect
      if (WristComponentStatus.CurrentAssembly != QueriedWrist)
      {
        ElbowComponentStatus.FilterRequired = true;
        TerminalDeviceComponentStatus.FilterRequired = true;
      }
    }

    public override string AmputationLevel
    {
      get { return "BPTH"; }
    }

    public override bool IsAE
    {
      get { return true; }
    }

    private void terminalDeviceComponentStatus_AssemblyChanged(object sender, System.EventArgs e)
    {
    }

    private void wristComponentStatus_AssemblyChanged(object sender, System.EventArgs e)
    {
    }

    private void elbowComponentStatus_AssemblyChanged(object sender, System.EventArgs e)
    {
    }
  }
}
