/*
 * Holds the selection and refresh state of one component. Three flags track the query, filter and
 * population stages, SetAll sets all three together, and IsDirty is true while query or filter
 * work is pending. Setting CurrentAssembly or CurrentProperties can raise AssemblyChanged. Changes
 * to the user filter or to IsActive set marker flags that persist until something clears them:
 * FilterRequired = false clears userFilterChanged, and activeChanged is cleared only through its
 * own setter. While the component is inactive, CurrentAssembly reads as null, so CurrentProperties
 * falls back to its stored collection.
 */
using System;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;
using System.Collections;

namespace MELTAZA.ELNOREN.Editors
{

	public class ComponentStatus
	{
		private bool queryRequired;
        private bool filterRequired;
        private bool populationRequired;

        /// <summary>
        /// Both lists start null and are only assigned through Queried and Filtered; nothing here
        /// creates them.
        /// </summary>
        private ArrayList queried;
        private ArrayList filtered;
	    
		private OBAssembly currentAssembly;
		private PropertyValueCollection currentProperties;

		private bool	itemNoneSelected;

		private PropertyValueCollection userFilterCriteria;
		private PropertyValueCollection userFilterRequiredProperties;

		private bool userFilterChanged;
		private bool userMadeChoice;
		private bool makeDefaultSelection;
		private bool requiredForCompleteBuild;
		private bool activeChanged;
		/// <summary>
		/// Starts at -1 until RecommendedCount is set; this class only stores it.
		/// </summary>
		private int recommendedCount = -1;

		private bool includeInClearanceCalculations = true;
		private bool allowNone;
		private bool isActive = true;
	    private bool itemNoneDisabled = false;
		private bool itemOtherManufacturerSelected;

		private string assemblyCategoryName;
	    private List<string> obsoleteAssemblyNamesToInclude;

		private PropertyValueCollection additionalRequiredProperties;
		private PropertyValueCollection additionalAssemblyContentsRequiredProperties;

		public event AssemblyChangedEventHandler AssemblyChanged;

		public ComponentStatus()
		{
            // Created here so the getter returns a non-null list unless the setter later assigns
            // null.
            this.obsoleteAssemblyNamesToInclude = new List<string>();

			this.itemNoneSelected = false;
			// A new status starts with query, filter and population all pending.
			this.SetAll(true);
		}

		public void SetAll(bool refreshRequired)
		{
			this.QueryRequired = refreshRequired;
			this.FilterRequired = refreshRequired;
			this.PopulationRequired = refreshRequired;
		}

		public bool IncludeInClearanceCalculations
		{
			get
			{
				return this.includeInClearanceCalculations;
			}
			set
			{
				this.includeInClearanceCalculations = value;
			}
		}

		public bool MakeDefaultSelection
		{
			get
			{
				return this.makeDefaultSelection;
			}
			set
			{
				this.makeDefaultSelection = value;
			}
		}

		public bool QueryRequired
		{
			get
			{
				return this.queryRequired;
			}
			set
			{
				this.queryRequired = value;
			}
		}

		public bool RequiredForCompleteBuild
		{
			get
			{
				return this.requiredForCompleteBuild;
			}
			set
			{
				this.requiredForCompleteBuild = value;
			}
		}

		public bool FilterRequired
		{
			get
			{
				return this.filterRequired;
			}
			set
			{
				this.filterRequired = value;
				// Clearing the filter requirement also resets the user-filter change marker.
				// Setting it to true leaves the marker as it is.
				if(!value)
				{
					this.userFilterChanged = false;
				}
			}
		}

		public int RecommendedCount
		{
			get
			{
				return this.recommendedCount;
			}
			set
			{
				this.recommendedCount = value;
			}
		}


		public bool PopulationRequired
		{
			get
			{
				return this.populationRequired;
			}
			set
			{
				this.populationRequired = value;
			}
		}

		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
			set
			{
				// The marker is set only on a real change and stays set: switching IsActive back
				// again does not clear it, only the ActiveChanged setter does.
				if(value != this.isActive)
				{
					this.activeChanged = true;
				}
				this.isActive = value;
			}
		}


		public bool ActiveChanged
		{
			get
			{
				return this.activeChanged;
			}
			set
			{
				this.activeChanged = value;
			}
		}


		public System.Collections.ArrayList Queried
		{
			get
			{
				return this.queried;
			}
			set
			{
				this.queried = value;
			}
		}

		public System.Collections.ArrayList Filtered
		{
			get
			{
				return this.filtered;
			}
			set
			{
				this.filtered = value;
			}
		}


		public bool UserMadeChoice
		{
			get
			{
				return this.userMadeChoice;
			}
			set
			{
				this.userMadeChoice = value;
			}
		}


		public OBAssembly CurrentAssembly
		{
			get
			{
				// The stored assembly is kept while inactive, so it comes back unchanged when
				// IsActive is set to true again.
				if(this.isActive)
				{
					return this.currentAssembly;
				}
				return null;
			}
			set
			{
				// Change detection: null to null raises nothing, null to non-null or the reverse
				// raises the event, and two non-null values are compared by ID only. For example,
				// replacing assembly ID 7 with another instance of ID 7 stores the new instance
				// but raises no event.
				bool assmblyChanged = false;

				if((this.currentAssembly == null) &&
					(value == null))
				{
					assmblyChanged = false;
				}
				else if((this.currentAssembly == null) ||
					(value == null))
				{
					assmblyChanged = true;
				}
				else if(this.currentAssembly.ID != value.ID)
				{
					assmblyChanged = true;
				}
				this.currentAssembly = value;
				// Any assignment counts as a user choice, including null or an assembly with the
				// same ID.
				this.userMadeChoice = true;

				if(assmblyChanged)
				{
					this.OnAssemblyChanged();
				}

			}
		}

		public PropertyValueCollection CurrentProperties
		{
			get
			{
				// Reads the property rather than the field, so an inactive component or no
				// assembly falls back to currentProperties.
				if(this.CurrentAssembly != null)
				{
					return this.CurrentAssembly.AssemblyProperties;
				}
				return this.currentProperties;
			}
			set
			{
				this.currentProperties = value;
				// Raises the event on every assignment, even the same value. While an active
				// assembly exists, the getter still returns that assembly's properties instead of
				// this value.
				this.OnAssemblyChanged();
			}
		}


		public PropertyValueCollection UserFilterCriteria
		{
			get
			{
				return this.userFilterCriteria;
			}
			set
			{
				// Marks a change when criteria go from null to a value, or when the old criteria
				// are not Equal to the new value (this includes going to null). Null to null marks
				// nothing. The flag is never cleared here.
				if(((this.userFilterCriteria == null) && (value != null)) ||
					((this.userFilterCriteria != null) && (!this.userFilterCriteria.Equals(value))))
				{
					this.userFilterChanged = true;
				}
				this.userFilterCriteria = value;
			}
		}

		public PropertyValueCollection UserFilterRequiredProperties
		{
			get
			{
				return this.userFilterRequiredProperties;
			}
			set
			{
				this.userFilterRequiredProperties = value;
			}
		}

		public string AssemblyCategoryName
		{
			get
			{
				return this.assemblyCategoryName;
			}
			set
			{
				this.assemblyCategoryName = value;
			}
		}

		public PropertyValueCollection AdditionalRequiredProperties
		{
			get
			{
				return this.additionalRequiredProperties;
			}
			set
			{
				this.additionalRequiredProperties = value;
			}
		}

		public PropertyValueCollection AdditionalAssemblyContentsRequiredProperties
		{
			get
			{
				return this.additionalAssemblyContentsRequiredProperties;
			}
			set
			{
				this.additionalAssemblyContentsRequiredProperties = value;
			}
		}


		public bool ItemNoneSelected
		{
			get
			{
				return this.itemNoneSelected;
			}
			set
			{
				this.itemNoneSelected = value;
				// Selecting "none" counts as a user choice. Setting it to false leaves
				// userMadeChoice unchanged.
				if(this.itemNoneSelected)
				{
					this.userMadeChoice = true;
				}
			}
		}

		public bool AllowNone
		{
			get
			{
				return this.allowNone;
			}
			set
			{
				this.allowNone = value;
			}
		}


		public bool ItemNoneDisabled
		{
			get
			{
				return this.itemNoneDisabled;
			}
			set
			{
				this.itemNoneDisabled = value;
			}
		}

		public bool ItemOtherManufacturerSelected
		{
			get
			{
				return this.itemOtherManufacturerSelected;
			}
			set
			{
				this.itemOtherManufacturerSelected = value;
			}
		}

		public bool IsDirty
		{
			get
			{
				// Pending population alone does not make the status dirty.
				return (this.filterRequired || this.queryRequired);
			}
		}

		private void OnAssemblyChanged()
		{
			// Without subscribers the event is skipped. Handlers receive only this status as
			// sender, with empty event args.
			if(this.AssemblyChanged != null)
			{
				this.AssemblyChanged(this, new System.EventArgs());
			}
		}


		public bool UserFilterChanged
		{
			get
			{
				return this.userFilterChanged;
			}
			set
			{
				this.userFilterChanged = value;
			}
		}


        public List<string> ObsoleteAssemblyNamesToInclude
        {
            get
            {
                return this.obsoleteAssemblyNamesToInclude;
            }
            set
            {
                this.obsoleteAssemblyNamesToInclude = value;
            }
        }
	}
}
