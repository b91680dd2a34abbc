/*
 * Adds program details to assembly row items after the base text is set. When an assembly carries
 * a "program" property, it builds a short label from "briefDisplayName", or from the program value
 * when that is missing or empty. That label selects an icon from ProgramIcons, forms the row's
 * MiscText as ProgramText plus the label, and, when "programDisplayName" exists, becomes part of a
 * tooltip title. Callers set ProgramIcons and ProgramText through the properties before rows are
 * populated.
 */
using System;
using System.Drawing;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Row populator that adds program mode icons and texts to the row items
	/// </summary>
	public class MyoAssemblyRowPopulator : AssemblyRowPopulator
	{
		#region Fields
		/// <summary>
		/// Maps brief labels to images; it stays null until assigned, and while null no status
		/// icons are added.
		/// </summary>
		private System.Collections.Hashtable programIcons;		
		/// <summary>
		/// Prefix placed before the brief label in both MiscText and tooltip titles.
		/// </summary>
		private string programText = "Program";
		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Both constructors only forward to the base populator and add no state of their own.
		/// </summary>
		public MyoAssemblyRowPopulator(OBRowSelector row, ComponentStatus targetComponent, OSImageCache imageCache) : base(row, targetComponent, imageCache)
        {
		}

        public MyoAssemblyRowPopulator(OBRowSelector row, ComponentStatus targetComponent, OSImageCache imageCache, string displayTextKey, string selectedDisplayTextKey, string imageComponentName, string imageCodeName) : base(row, targetComponent, imageCache, displayTextKey, selectedDisplayTextKey, imageComponentName, imageCodeName)
        {
		}
 
		#endregion Constructors and Destructor
	
		#region Base class method overrides
		/// <summary>
		/// The base text is applied first, so the program details here are added on top of it
		/// rather than replacing it.
		/// </summary>
		protected override void SetText(OBAssembly assembly, OBRowSelectorItem rowItem)
		{
			base.SetText(assembly, rowItem);
            if (assembly.AssemblyProperties != null )
            {
                PropertyValueCollection assemblyProperties = assembly.AssemblyProperties;
                if (assemblyProperties.propertyExists("program"))
                {
                    // The brief display name falls back to the program number when not available
                    string briefDisplayName = null;
                    if ( assemblyProperties.propertyExists( "briefDisplayName" ) )
                        briefDisplayName = (string)assemblyProperties[ "briefDisplayName" ].getFirstValueOrDefault( "" );
                    if ( string.IsNullOrEmpty( briefDisplayName ) )
                        briefDisplayName = assemblyProperties[ "program" ].firstValue.ToString();
                    if (!String.IsNullOrEmpty(briefDisplayName))
                    {
                        if (programIcons != null)
                        {
                            // The icon key is prefixed with "mode", for example "mode3". A label
                            // with no entry in the table makes the Hashtable lookup yield null.
                            rowItem.AddStatusIcon("mode" + briefDisplayName, (Image)programIcons[briefDisplayName], ContentAlignment.MiddleRight);
                        }

                        if (assemblyProperties.propertyExists("programDisplayName"))
                        {
                            string description = "";
                            string programDisplayName = assemblyProperties["programDisplayName"].getFirstValueOrDefault("").ToString();
                            string title;
                            // Example: label "3" and display name "Walk" give the title "Program
                            // 3: Walk". An empty display name gives just "Program 3".
                            if (programDisplayName != "")
                                title = programText + " " + briefDisplayName + ": " + programDisplayName;
                            else
                                title = programText + " " + briefDisplayName;
                            if (assemblyProperties.propertyExists("programDescription"))
                            {
                                description = assemblyProperties["programDescription"].getFirstValueOrDefault("").ToString();
                            }
                            // MiscText is the same in both branches. Only this branch adds a
                            // tooltip, and its description stays empty when "programDescription"
                            // is absent.
                            rowItem.MiscText = programText + " " + briefDisplayName;
                            rowItem.TooltipAddContentItem(title, description, "");
                        }
                        else
                        {
                            rowItem.MiscText = programText + " " + briefDisplayName;
                        }
                    }
                }
            }
        }
		#endregion Base class overrides
	
	
		#region Public properties
		public System.Collections.Hashtable ProgramIcons
		{
			get{return this.programIcons;}
			set{this.programIcons = value;}
		}
		public string ProgramText
		{
			get{return this.programText;}
			set{this.programText = value;}
		}

		#endregion Public properties

	}
}
