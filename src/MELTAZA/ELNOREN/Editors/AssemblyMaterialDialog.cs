/*
 * Presents a borderless dialog where the user picks one part per display level, and the dialog
 * works out which of the supplied alternative assemblies those picks form. On load it walks every
 * alternative assembly recursively to find the display levels in use and the distinct articles at
 * each. It then builds one row selector per level in the engine's level order, fills each row with
 * items ordered by material, and pre-selects the starting assembly's articles. Each user pick
 * narrows the candidate assemblies, clears other rows while no candidate fits, chooses the best
 * remaining assembly and refreshes the preview image and invalid markers. The result is exposed
 * through SelectedAssembly, and OK closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using System.Collections.Specialized;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Summary description for AssemblyMaterialDialog.
	/// </summary>
	public class AssemblyMaterialDialog : System.Windows.Forms.Form
	{
		private MELTAZA.ELNOREN.Forms.Controls.SelectionHandle shMain;
		private System.ComponentModel.IContainer components;
	
		private Button btnCancel;
		private Button btnOK;

		/// <summary>
		/// Mouse-down position within shMain. While the header is dragged it is subtracted from the
		/// cursor's screen position, so the grab point stays under the cursor. The first mouse-down
		/// replaces the initial form location stored by the constructor.
		/// </summary>
		private Point			basePos;
		/// <summary>
		/// Set by a mouse-down in the bottom-right 10-pixel corner. Cleared as soon as a move
		/// arrives without the left button held.
		/// </summary>
		private bool			resizing;
		
		private ArrayList		alternativeAssemblies;
		private OBAssembly		selectedAssembly;
		/// <summary>
		/// Maps a material key to the text shown as an item's MiscText. StringDictionary compares
		/// keys case-insensitively.
		/// </summary>
		private StringDictionary	materialTranslations;
		private ArrayList		displayLevelNames;
		private OptionSelectorHandler	osHandler;
		/// <summary>
		/// Holds the rows in display-level order. These are the same row objects stored as values
		/// in keyedRows.
		/// </summary>
		private ArrayList		componentRows;	//Of OBRowSelector
		private Hashtable		keyedRows;
		private OSImageCache	imageCache;
		private PictureBox		picPreview;
		private string			assemblyImageCategory;
		/// <summary>
		/// Passed to the image cache for both item images and the assembly preview.
		/// </summary>
		private int				tilt;
		/// <summary>
		/// True while the dialog changes a row's selection itself. This makes row_ItemSelected
		/// ignore those changes instead of re-entering assembly matching.
		/// </summary>
		private bool			selecting;
		private ImageList		ilIcons;
		/// <summary>
		/// Maps a display level name to a Hashtable of article id to PropertyValueCollection. It is
		/// filled as a side effect of GetAssemblyRequiredDisplayLevels and read by PopulateRow.
		/// </summary>
		private Hashtable       levelContents;

		/// <summary>
		/// Only stores the inputs and creates empty collections. Rows are built in OnLoad, so
		/// AddMaterialTranslation must be called between construction and showing for translations
		/// to reach the items.
		/// </summary>
		public AssemblyMaterialDialog(OptionSelectorHandler osHandler, OSImageCache imageCache, OBAssembly selectedAssembly, ArrayList alternativeAssemblies, string assemblyImageCategory, int tilt)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			basePos						= this.Location;
			this.selectedAssembly		= selectedAssembly;
			this.alternativeAssemblies	= alternativeAssemblies;
			this.imageCache				= imageCache;
			this.osHandler				= osHandler;
			this.componentRows			= new ArrayList();
			this.keyedRows				= new Hashtable();
			this.resizing				= false;
			this.levelContents			= new Hashtable();
			this.selecting				= false;
			this.assemblyImageCategory	= assemblyImageCategory;
			this.tilt					= tilt;
			this.materialTranslations	= new StringDictionary();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region CI

		/// <summary>
		/// Initialise the controls with the CI.
		/// </summary>
		private void InitCI()
		{
			// Replaces the designer colours with the shared CI palette. Must run after
			// InitialiseRows, because only rows already in componentRows receive the selection and
			// hover colours.
			shMain.ExpandedHeaderBackColor	= CI.OBColor.DialogHandleHeaderExpandedBack;
			shMain.ExpandedHeaderForeColor	= CI.OBColor.DialogHandleHeaderExpandedFore;
			shMain.ExpandedBackColor		= CI.OBColor.DialogHandleExpandedBack;
			shMain.ExpandedForeColor		= CI.OBColor.DialogHandleExpandedFore;

			foreach (OBRowSelector s in componentRows)
			{
				s.SelectedBackColor	= CI.OBColor.ComponentSelectionHighlight;
				s.SelectedForeColor	= CI.OBColor.ComponentSelectionForeColor;
				s.HoverHighlightColor = CI.OBColor.ComponentHoverHighlight;
			}
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AssemblyMaterialDialog));
			this.shMain = new MELTAZA.ELNOREN.Forms.Controls.SelectionHandle();
			this.picPreview = new System.Windows.Forms.PictureBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.ilIcons = new System.Windows.Forms.ImageList(this.components);
			shMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// shMain
			// 
			this.shMain.AllowExpandCollapse = false;
			this.shMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.shMain.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
			this.shMain.BorderColor = System.Drawing.Color.White;
			this.shMain.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Raised3D;
			this.shMain.CollapsedBorderColor = System.Drawing.Color.White;
			this.shMain.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
			this.shMain.CollapsedHeaderForeColor = System.Drawing.Color.Black;
			this.shMain.Controls.Add(this.picPreview);
			this.shMain.Controls.Add(this.btnOK);
			this.shMain.Controls.Add(this.btnCancel);
			this.shMain.DrawCloseCross = false;
			this.shMain.DrawExpansionArrow = false;
			this.shMain.ExpandDuration = 0;
			this.shMain.ExpandedBackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
			this.shMain.ExpandedBorderColor = System.Drawing.Color.White;
			this.shMain.ExpandedForeColor = System.Drawing.Color.Black;
			this.shMain.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
			this.shMain.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.shMain.ExpandedHeight = 0;
			this.shMain.ExpandedWidth = 0;
			this.shMain.ForeColor = System.Drawing.Color.Black;
			this.shMain.HeaderText = "Material Selection";
			this.shMain.IsExpanded = true;
			this.shMain.Location = new System.Drawing.Point(1, 1);
			this.shMain.Name = "shMain";
			this.shMain.Size = new System.Drawing.Size(494, 406);
			this.shMain.TabIndex = 0;
			this.shMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.shMain_MouseDown);
			this.shMain.DrawBorder += new System.EventHandler(this.shMain_DrawBorder);
			this.shMain.Paint += new System.Windows.Forms.PaintEventHandler(this.shMain_Paint);
			this.shMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.shMain_MouseMove);
			// 
			// picPreview
			// 
			this.picPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.picPreview.Location = new System.Drawing.Point(16, 32);
			this.picPreview.Name = "picPreview";
			this.picPreview.Size = new System.Drawing.Size(144, 360);
			this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picPreview.TabIndex = 10;
			this.picPreview.TabStop = false;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(320, 368);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(400, 368);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			// 
			// ilIcons
			// 
			this.ilIcons.ImageSize = new System.Drawing.Size(23, 14);
			this.ilIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilIcons.ImageStream")));
			this.ilIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// AssemblyMaterialDialog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(496, 408);
			this.ControlBox = false;
			this.Controls.Add(this.shMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AssemblyMaterialDialog";
			this.ShowInTaskbar = false;
			shMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Layout Functions

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// InitialiseRows fills levelContents and keyedRows, which PopulateRows needs. Items
			// must exist before MatchArticlesToAssembly can select them, and IndicateValidItems
			// judges each item against those selections.
			InitialiseRows();
			PopulateRows();
			InitCI();

			MatchArticlesToAssembly(selectedAssembly);
			ShowAssemblyPreview(selectedAssembly);
			IndicateValidItems();
            
			LayoutRows();

			this.Invalidate();
			this.PerformLayout();
		}

		private void InitialiseRows()
		{
			// Besides returning the ordered level names, this call fills levelContents.
			ArrayList levelNames = GetRequiredDisplayLevels();

			//Create a row for each one.
			if (levelNames.Count > 0)
			{
				OBRowSelector row;
				// Each level gets a row with an empty title. The row is appended to componentRows
				// in level order and registered in keyedRows under the level name, so articles can
				// find their row.
				foreach (string key in levelNames)
				{
					row					= new OBRowSelector();
					row.RowTitle		= "";
					row.AutoSizeItems	= true;
					row.ItemMinWidth	= 90;
                    row.ItemMaxProportionOfOriginal = 1.5;
					row.SortType		= RowItemDisplayOrderSortType.UseItemSortIndex;
					row.ItemSelected	+= new ItemSelectedEventHandler(row_ItemSelected);

					shMain.AddControl(row);
					componentRows.Add(row);
					keyedRows.Add(key,row);
				}
			}
			displayLevelNames = levelNames;
			LayoutRows();
		}

		/// <summary>
		/// Determine where to put the control on the screen, based on the width
		/// and heights of other controls, as well as the dialogs size.
		/// </summary>
		private void LayoutRows()
		{
			int rowHeight, top;

			//Make the control fit
			top = 3;
			if (componentRows != null && componentRows.Count > 0)
			{
				// The space between the header and the buttons is split evenly with integer
				// division. For example, with btnOK.Top 368, a header height of 24 and three rows:
				// (368 - 24) / 3 = 114 pixels per row.
				rowHeight = (btnOK.Top - shMain.HeaderHeight)/componentRows.Count;
				
				foreach (OBRowSelector s in componentRows)
				{
					// Rows start 2 pixels right of the preview (16 + 144 + 2 = 162) and stretch to
					// the Cancel button's right edge. With the default button width of 75, that
					// gives 400 + 75 - 162 = 313 pixels.
					s.Location	= new Point(picPreview.Left + picPreview.Width + 2, top);
					s.Size		= new Size(btnCancel.Left + btnCancel.Width - picPreview.Left - picPreview.Width - 2, rowHeight);
					top += rowHeight;
				}
			}
		}

		private void PopulateRows()
		{
			foreach (string s in displayLevelNames)
			{
				PopulateRow(s);
			}
		}

		private void PopulateRow(string displayLevel)
		{
			// A level seen only as an assembly's own displayLevel has no entry in levelContents,
			// so its row stays empty.
			if (keyedRows.ContainsKey(displayLevel) && levelContents.ContainsKey(displayLevel))
			{
				OBRowSelector		row		= (OBRowSelector)keyedRows[displayLevel];
				Hashtable			partList	= (Hashtable)levelContents[displayLevel];
				PropertyValueCollection pvc;
                
				if (row != null)
				{
					// Clearing first lets a row be repopulated without duplicate items.
					row.Clear();
				
					//Populate it.
					if (partList != null)
					{
						// Hashtable enumeration order is unspecified, so the displayed order comes
						// from SortIndex and row.SortItems.
						foreach	(DictionaryEntry de in partList)
						{
							pvc = (PropertyValueCollection)de.Value;

							string articleNumber	= "";
							string displayName		= "";
							System.Drawing.Image image		= null;

							if (pvc.propertyExists("articleNumber"))
							{
								articleNumber	= (string)pvc["articleNumber"].getFirstValueOrDefault("");
							}							if (pvc.propertyExists("displayName"))
							{
								displayName		= (string)pvc["displayName"].getFirstValueOrDefault("");
							}							
							if (pvc.propertyExists("imageCode"))
							{
								string imageCode	= (string)pvc["imageCode"].getFirstValueOrDefault("");
								// componentTypeName serves as the image category. It is read only
								// when the article has an imageCode property.
								string categoryCode	= (string)pvc["componentTypeName"].value;
							
								if (imageCode != "")
								{
									ComponentBuildPictureItem cbpic = imageCache.GetImage(categoryCode,imageCode,tilt,"imageCode","");
									if (cbpic != null)
									{
										image = cbpic.Image;
									}
								}
							}
							
							// The name becomes the item's key, which MatchArticlesToAssembly later
							// selects by. AssociatedData keeps the article so selection handling
							// and IndicateValidItems can recover it.
							OBRowSelectorItem newItem = row.AddItem(pvc["name"].value,articleNumber,image,null);
							newItem.AssociatedData = pvc;
							newItem.SelectedDisplayName = displayName;

							if (pvc.propertyExists("material"))
							{
								// Keys without a translation get an empty MiscText.
								string materialKey = pvc["material"].firstValue.ToString();
								if (materialTranslations.ContainsKey(materialKey))
								{
									newItem.MiscText = materialTranslations[materialKey];
								}
								else
								{
									newItem.MiscText = "";
								}				
												
								// SortItems orders items by these values: titan 10, ssteel 20, alu
								// 30, other 40, metal 110, plastic 120, mixed 998, and any
								// unlisted key 999. Articles with no material property keep the
								// item's default SortIndex.
								switch (materialKey)
								{
									case ("alu"):
										newItem.SortIndex = 30;
										break;
									case ("titan"):
										newItem.SortIndex = 10;
										break;
									case ("ssteel"):
										newItem.SortIndex = 20;
										break;
									case ("other"):
										newItem.SortIndex = 40;
										break;	
									case ("mixed"):
										newItem.SortIndex = 998;
										break;								
									case ("metal"):
										newItem.SortIndex = 110;
										break;
									case ("plastic"):
										newItem.SortIndex = 120;
										break;
									default:
										newItem.SortIndex = 999;
										break;
								}
							}
						}
					}
				}
				row.SortItems();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// Rows are re-laid out so their height follows the new dialog size.
			LayoutRows();
			this.Refresh();
		}

		public void AddMaterialTranslation(string materialKey, string materialDisplayName)
		{
			// StringDictionary.Add throws if the key, compared case-insensitively, is already
			// present.
			materialTranslations.Add(materialKey,materialDisplayName);
		}

		/// <summary>
		/// From all the alternate assemblies, extract a hash of all the display
		/// levels that are actually needed, and return them.
		/// </summary>
		/// <returns></returns>
		private ArrayList GetRequiredDisplayLevels()
		{
			// Level names are gathered from all alternatives, then reordered by the engine's list;
			// names not in that list are dropped. For example, engine levels A, B, C with
			// assemblies using C and A yield A, C.
			ArrayList requiredDisplayLevels = new ArrayList();
			ArrayList allLevels				= this.osHandler.Engine.QueryDisplayLevels();
			Hashtable assemblyLevels		= new Hashtable();
			
			foreach (OBAssembly assembly in alternativeAssemblies)
			{
				assemblyLevels = GetAssemblyRequiredDisplayLevels(assembly, assemblyLevels);
			}

			foreach (string s in allLevels)
			{
				if (assemblyLevels.ContainsKey(s))
				{
					requiredDisplayLevels.Add(s);
				}
			}
			return requiredDisplayLevels;
		}

		private Hashtable GetAssemblyRequiredDisplayLevels(OBAssembly assembly, Hashtable requiredDisplayLevels)
		{
			string displayLevel = "";
			Hashtable levelItems;
            
			// Lets the first call pass null and still get a table back, which recursive calls then
			// keep extending.
			if (requiredDisplayLevels == null)
			{
				requiredDisplayLevels = new Hashtable();
			}

			if (assembly != null)
			{
				// An assembly's own displayLevel counts as a required level, but it adds nothing
				// to levelContents.
				if (assembly.AssemblyProperties != null && assembly.AssemblyProperties.propertyExists("displayLevel"))
				{
					displayLevel = (string)assembly.AssemblyProperties["displayLevel"].getFirstValueOrDefault("");
				}

				if (displayLevel != "" && !requiredDisplayLevels.ContainsKey(displayLevel))
				{
					//! Check the display levels, otherwise we get random entries appearing
					//! with no contents (as screenDisplayLevel instead of displayLevel)

					requiredDisplayLevels.Add(displayLevel,displayLevel);
				}
                
				// Nested assemblies are walked recursively with the same table, so levels from
				// every depth are collected.
				foreach (object o in assembly.Contents)
				{
					if (o is OBAssembly)
					{
						requiredDisplayLevels = GetAssemblyRequiredDisplayLevels((OBAssembly)o, requiredDisplayLevels);
					}
					else if (o is PropertyValueCollection)
					{
						PropertyValueCollection pvc = (PropertyValueCollection)o;
                        
                        if (pvc.propertyExists("displayLevel"))
                        {
							displayLevel = (string)pvc["displayLevel"].getFirstValueOrDefault("");
							
							if (displayLevel != "")
							{
								if (!requiredDisplayLevels.ContainsKey(displayLevel))
								{
									requiredDisplayLevels.Add(displayLevel,displayLevel);
								}
                
								//Check for varying contents.
								if (!levelContents.ContainsKey(displayLevel))
								{
									levelItems = new Hashtable();
									levelContents.Add(displayLevel,levelItems);
								}
								else
								{
									levelItems = (Hashtable)levelContents[displayLevel];
								}

								// Articles are deduplicated per level by id. The first collection
								// seen with a given id is the one shown, even if later assemblies
								// hold another collection with that id.
								if (!levelItems.ContainsKey(pvc["id"].value))
								{
									levelItems.Add(pvc["id"].value,pvc);
								}
							}
                        }
					}
				}
			}

			return requiredDisplayLevels;
		}
		#endregion

		#region Events

		private void shMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		}

		private void shMain_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Releasing the left button anywhere ends a resize.
			if (e.Button != MouseButtons.Left)
			{
				resizing = false;
			}

			if (resizing) 
			{
				if (e.Button == MouseButtons.Left) 
				{
					Point newPos = this.PointToScreen(new Point(e.X,e.Y));
					// The form's corner follows the cursor. With the form at screen (100,100) and
					// the cursor at (600,500), the size becomes 505 by 405.
					Size = new Size(newPos.X - this.Location.X + 5,newPos.Y - this.Location.Y + 5);
				}
				shMain.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			}
			else
			{
				// Outside a resize, the NWSE cursor only hints at the 10-pixel grab corner.
				if (e.X > shMain.Width - 10 && e.Y > shMain.Height - 10)
				{
					shMain.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
				}
				else
				{
					shMain.Cursor = System.Windows.Forms.Cursors.Arrow;
				}
		
				if (e.Y < shMain.HeaderHeight && e.Button == MouseButtons.Left)
				{
					Point newPos = this.PointToScreen(new Point(e.X,e.Y));
					// Dragging in the header moves the whole form. Subtracting basePos keeps the
					// original grab offset.
					this.Location = new Point(newPos.X - basePos.X,newPos.Y - basePos.Y);
				}
			}
		}
		
		/// <summary>
		/// Skipping exceptRow lets a caller swap in another article for that row's selection.
		/// </summary>
		private ArrayList GetCurrentlySelectedArticles(OBRowSelector exceptRow)
		{
			ArrayList matchingArticles = new ArrayList();

			foreach (OBRowSelector r in componentRows)
			{
				if (r != exceptRow && r.SelectedItem != null && r.SelectedItem.AssociatedData != null)
				{
					matchingArticles.Add(r.SelectedItem.AssociatedData);
				}
			}

			return matchingArticles;
		}

		private bool CheckAssemblyExists(bool mustMatchExactly)
		{
			return CheckAssemblyExists(mustMatchExactly,null,null);
		}

		private bool CheckAssemblyExists(bool mustMatchExactly, PropertyValueCollection substituteArticle, OBRowSelector substituteRow)
		{
			return GetMatchingAssemblies(mustMatchExactly,substituteArticle,substituteRow).Count > 0;
		}

		private ArrayList GetMatchingAssemblies(bool mustMatchExactly, PropertyValueCollection substituteArticle, OBRowSelector substituteRow)
		{
			// The substitute article stands in for whatever substituteRow currently has selected.
			ArrayList			selected	= GetCurrentlySelectedArticles(substituteRow);
			
			if (substituteArticle != null)
			{
				selected.Add(substituteArticle);
			}
			
			// Filtering a copy leaves the alternativeAssemblies list itself unchanged.
			ArrayList			candidates	= (ArrayList)alternativeAssemblies.Clone();

			if (selected.Count > 0)
			{
				// Each pass keeps only candidates containing that article, so the survivors
				// contain every selected article.
				foreach (PropertyValueCollection t in selected)
				{
					candidates = (ArrayList)GetAssembliesContainingArticle (mustMatchExactly,t,candidates,selected);
				}
			}
			else
			{
				candidates = new ArrayList();//No pvcs, no assemblies
			}

			return candidates;
		}

		private ArrayList GetAssembliesContainingArticle(bool mustMatchExactly, PropertyValueCollection article, ArrayList assemblies, ArrayList allArticles)
		{
			ArrayList	retVal = new ArrayList();

			foreach (OBAssembly candidate in assemblies)
			{
				if (candidate.ContainsArticle(article,true,true))
				{
					// In exact mode a candidate must also hold exactly as many articles as are
					// selected. For example, with two picks, a candidate holding those two plus a
					// third is rejected in exact mode but kept otherwise.
					if (!mustMatchExactly || candidate.GetTotalContainedArticleCount() == allArticles.Count)
					{
						retVal.Add(candidate);
					}
				}
			}

			return retVal;
		}

		private void IndicateValidItems()
		{
			foreach (OBRowSelector row in componentRows)
			{
				IndicateValidItems(row);
			}
		}

		private void IndicateValidItems(OBRowSelector row)
		{
			PropertyValueCollection currArticle;
            
			//Find valid assemblies for all items in the row that isn't selected.
 			foreach (OBRowSelectorItem item in row)
			{
				currArticle = (PropertyValueCollection)item.AssociatedData;

				// The item is valid only if picking it instead of the row's current selection
				// would give an exact match with the other rows' picks.
				if (CheckAssemblyExists(true,currArticle,row))
				{
					item.RemoveStatusIcon("invalid");
				}
				else
				{
					item.AddStatusIcon("invalid",ilIcons.Images[0],System.Drawing.ContentAlignment.TopRight);
				}
			}
		}

		private void SelectAppropriateAssembly()
		{
			// An exact match is preferred and a partial match is the fallback. Either way the
			// first hit in alternativeAssemblies order wins.
			ArrayList matchingAssemblies = GetMatchingAssemblies(true,null,null);

			if (matchingAssemblies.Count > 0)
			{
				this.selectedAssembly = (OBAssembly)matchingAssemblies[0];
			}
			else
			{
				matchingAssemblies = GetMatchingAssemblies(false,null,null);

				if (matchingAssemblies.Count > 0)
				{
					this.selectedAssembly = (OBAssembly)matchingAssemblies[0];
				}
				else
				{
					this.selectedAssembly = null;
				}
			}

			// When no assembly matches, selectedAssembly is null: no items are selected and the
			// preview is cleared.
			MatchArticlesToAssembly(selectedAssembly);
			ShowAssemblyPreview(this.selectedAssembly);
		}

		private void MatchArticlesToAssembly(OBAssembly assembly)
		{
			if (assembly != null)
			{
				foreach (object o in assembly.Contents)
				{
					if (o is OBAssembly)
					{
						MatchArticlesToAssembly((OBAssembly)o);
					}
					else if (o is PropertyValueCollection)
					{
						PropertyValueCollection pvc = (PropertyValueCollection)o;
						string displayLevel = "";
                        
						if (pvc.propertyExists("displayLevel"))
						{
							displayLevel = (string)pvc["displayLevel"].getFirstValueOrDefault("");
						}

						// Articles whose level has no row are skipped.
						if (displayLevel != "" && keyedRows.ContainsKey(displayLevel))
						{
							OBRowSelector row = (OBRowSelector)keyedRows[displayLevel];
							// The flag stops the resulting ItemSelected event from triggering
							// another round of matching.
							selecting = true;
							row.SelectItem(pvc["name"].getFirstValueOrDefault(""));
							selecting = false;
						}
					}
				}
			}
		}

		private void ShowAssemblyPreview(OBAssembly assembly)
		{
			string imageCode = "";
			System.Drawing.Image image = null;

			if (assembly != null
				&& assembly.AssemblyProperties != null
				&& assembly.AssemblyProperties.propertyExists("imageCode"))
			{
				imageCode = (string)assembly.AssemblyProperties["imageCode"].getFirstValueOrDefault("");
			}
            
			// A preview is drawn only when both the image code and the category are non-empty.
			// Otherwise the picture is cleared.
			if (imageCode != "" && this.assemblyImageCategory != "")
			{
				ComponentBuildPictureItem cbi = imageCache.GetImage(assemblyImageCategory,imageCode, tilt,"imageCode","");
                
				if (cbi != null)
				{
					image = cbi.Image;
				}
			}

			picPreview.Image = image;
		}

		private void FindValidAssembliesForSelectedArticle(OBRowSelector selectedRow, PropertyValueCollection selectedArticle)
		{
			if (selectedRow != null && selectedArticle != null)
			{
				foreach (OBRowSelector row in componentRows)
				{
					// CheckAssemblyExists(false) tests all current picks together. Rows are
					// therefore cleared in componentRows order only until the remaining picks fit
					// some assembly, and later rows keep their selections.
					if (row != selectedRow && !CheckAssemblyExists(false))
					{
						//This is the row that doesn't contain a selection
						//that will result in a valid assembly
						selecting = true;
						row.SelectedItem = null;
						selecting = false;
					}
				}

				SelectAppropriateAssembly();
				IndicateValidItems();
			}
		}
		
		#endregion

		#region Form Events

		private void shMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			basePos = new Point(e.X,e.Y);
			// Only a press inside the bottom-right 10-pixel corner starts a resize.
			if (e.X > shMain.Width - 10 && e.Y > shMain.Height - 10)
			{
				resizing = true;
			}
		}

		#endregion

		#region Properties

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Cancel needs no handler, because its DialogResult is set in the designer.
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Setting this before the dialog is shown changes which assembly OnLoad pre-selects. After
		/// each user pick it holds the chosen assembly, or null when no assembly contains the
		/// picks.
		/// </summary>
		public OBAssembly SelectedAssembly
		{
			set
			{
				selectedAssembly = value;
			}
			get
			{
				return selectedAssembly;
			}
		}

		public string HeaderText
		{
			get 
			{
				return shMain.HeaderText;
			}
			set
			{
				shMain.HeaderText = value;
			}
		}

		public string OKText
		{
			get 
			{
				return btnOK.Text;
			}
			set
			{
				btnOK.Text = value;
			}
		}


		public string CancelText
		{
			get 
			{
				return btnCancel.Text;
			}
			set
			{
				btnCancel.Text = value;
			}
		}

		#endregion

		private void row_ItemSelected(object sender, ItemSelectedEventArgs e)
		{
			// Only user picks trigger assembly matching.
			if (!selecting)
			{
				FindValidAssembliesForSelectedArticle((OBRowSelector)sender,(PropertyValueCollection)e.SelectedItem.AssociatedData);
			}
		}

		private void shMain_DrawBorder(object sender, EventArgs e)
		{
			// Clips the borderless form to the handle's region so the form takes the handle's
			// shape.
			this.Region = shMain.Region;
		}

	}
}
