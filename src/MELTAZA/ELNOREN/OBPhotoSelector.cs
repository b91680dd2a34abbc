using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN
{
	/// <summary>The photo chosen for a slot of an OBPhotoSelector.</summary>
	public delegate void PhotoSelectedEventHandler(PhotoSelectedEventArgs e);

	/// <summary>A photo file highlighted in the list of an OBPhotoSelector.</summary>
	public delegate void PhotoHighlightedEventHandler(PhotoHighlightedEventArgs e);

	public class PhotoSelectedEventArgs : EventArgs
	{
		public string photoName;
		public Image photo;
		public string photoPath;

		public PhotoSelectedEventArgs(string photoName, Image photo, string photoPath)
		{
			this.photoName = photoName;
			this.photo = photo;
			this.photoPath = photoPath;
		}
	}

	public class PhotoHighlightedEventArgs : EventArgs
	{
		public string photoPath;

		public PhotoHighlightedEventArgs(string photoPath)
		{
			this.photoPath = photoPath;
		}
	}

	/// <summary>
	/// Chooses photos for named slots: the JPEG files of JpgDirectory are listed with thumbnails;
	/// highlighting one raises PhotoHighlighted, and a click on a slot's picture box then puts it in
	/// that slot and raises PhotoSelected. The picture boxes sit in a row above the list.
	/// </summary>
	public class OBPhotoSelector : UserControl
	{
		#region Fields
		private readonly ListView fileList = new ListView();
		private readonly ImageList thumbnails = new ImageList();
		private readonly List<PictureBox> slots = new List<PictureBox>();
		private readonly List<Label> labels = new List<Label>();
		private int[] labelIDs = new int[0];
		private IOBTranslation translator;
		private string jpgDirectory = string.Empty;
		private string highlightedPath;
		#endregion

		#region Properties
		/// <summary>The folder whose JPEG files are listed; setting it lists them again.</summary>
		public string JpgDirectory
		{
			get { return jpgDirectory; }
			set
			{
				jpgDirectory = value ?? string.Empty;
				ListPhotos();
			}
		}

		/// <summary>Set to stop the making of thumbnails that is under way.</summary>
		public bool KillThreadCreateThumbnails { get; set; }

		/// <summary>The height of the picture boxes as a share of the list's height.</summary>
		public double PictureBoxesToListViewHeightScale { get; set; }

		/// <summary>The space between two picture boxes, in pixels.</summary>
		public int PictureBoxSeparationSpacing { get; set; }

		/// <summary>The space beside the outer picture boxes, in pixels.</summary>
		public int PictureBoxSideSpacing { get; set; }
		#endregion

		#region Construction and set-up
		public OBPhotoSelector()
		{
			thumbnails.ImageSize = new Size(64, 48);
			thumbnails.ColorDepth = ColorDepth.Depth24Bit;
			fileList.LargeImageList = thumbnails;
			fileList.MultiSelect = false;
			fileList.HideSelection = false;
			fileList.SelectedIndexChanged += FileList_SelectedIndexChanged;
			Controls.Add(fileList);
		}

		public void SetTranslator(IOBTranslation translator)
		{
			this.translator = translator;
		}

		/// <summary>
		/// Makes a picture box for each photo name, labelled by the text of labelIDs, with the
		/// given rows of boxes, spacings and height share.
		/// </summary>
		public void Initialize(string[] photoNames, int[] labelIDs, int rows, int sideSpacing, int separationSpacing, double heightScale)
		{
			foreach (Control old in slots.ToArray())
			{
				Controls.Remove(old);
			}
			foreach (Control old in labels.ToArray())
			{
				Controls.Remove(old);
			}
			slots.Clear();
			labels.Clear();
			this.labelIDs = labelIDs;
			PictureBoxSideSpacing = sideSpacing;
			PictureBoxSeparationSpacing = separationSpacing;
			PictureBoxesToListViewHeightScale = heightScale;
			foreach (string name in photoNames)
			{
				PictureBox slot = new PictureBox();
				slot.Name = name;
				slot.SizeMode = PictureBoxSizeMode.Zoom;
				slot.BorderStyle = BorderStyle.FixedSingle;
				slot.Click += Slot_Click;
				slots.Add(slot);
				Controls.Add(slot);
				Label label = new Label();
				label.AutoSize = false;
				label.TextAlign = ContentAlignment.MiddleCenter;
				labels.Add(label);
				Controls.Add(label);
			}
			TranslateUI();
			LayoutSlots();
		}

		public void TranslateUI()
		{
			for (int i = 0; i < labels.Count && i < labelIDs.Length; i++)
			{
				labels[i].Text = translator != null ? translator.GetTranslation(labelIDs[i]) : string.Empty;
			}
		}

		/// <summary>Shows the photo in the named slot, without raising PhotoSelected.</summary>
		public void SetPhoto(string photoName, Image photo, string photoPath)
		{
			PictureBox slot = slots.Find(s => s.Name == photoName);
			if (slot != null)
			{
				slot.Image = photo;
				slot.Tag = photoPath;
			}
		}
		#endregion

		#region Layout and events
		private void LayoutSlots()
		{
			int count = Math.Max(1, slots.Count);
			int slotHeight = (int)(Height * PictureBoxesToListViewHeightScale / (1 + PictureBoxesToListViewHeightScale));
			int slotWidth = Math.Max(1, (Width - 2 * PictureBoxSideSpacing - (count - 1) * PictureBoxSeparationSpacing) / count);
			for (int i = 0; i < slots.Count; i++)
			{
				int x = PictureBoxSideSpacing + i * (slotWidth + PictureBoxSeparationSpacing);
				labels[i].SetBounds(x, 0, slotWidth, 20);
				slots[i].SetBounds(x, 20, slotWidth, Math.Max(1, slotHeight - 20));
			}
			fileList.SetBounds(0, slots.Count > 0 ? slotHeight : 0, Width, Math.Max(1, Height - (slots.Count > 0 ? slotHeight : 0)));
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutSlots();
		}

		/// <summary>Lists the JPEG files of JpgDirectory with their thumbnails.</summary>
		private void ListPhotos()
		{
			fileList.Items.Clear();
			thumbnails.Images.Clear();
			KillThreadCreateThumbnails = false;
			if (jpgDirectory.Length == 0 || !Directory.Exists(jpgDirectory))
			{
				return;
			}
			List<string> files = new List<string>(Directory.GetFiles(jpgDirectory, "*.jp*g"));
			files.Sort(StringComparer.OrdinalIgnoreCase);
			foreach (string file in files)
			{
				if (KillThreadCreateThumbnails)
				{
					break;
				}
				try
				{
					using (Image photo = Image.FromFile(file))
					{
						thumbnails.Images.Add(file, photo.GetThumbnailImage(thumbnails.ImageSize.Width, thumbnails.ImageSize.Height, null, IntPtr.Zero));
					}
					ListViewItem item = fileList.Items.Add(Path.GetFileName(file), file);
					item.Tag = file;
				}
				catch (OutOfMemoryException)
				{
					// GDI+ answers so for a file that is no picture: it is not listed.
				}
			}
		}

		private void FileList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (fileList.SelectedItems.Count == 1)
			{
				highlightedPath = (string)fileList.SelectedItems[0].Tag;
				PhotoHighlightedEventHandler handler = PhotoHighlighted;
				if (handler != null)
				{
					handler(new PhotoHighlightedEventArgs(highlightedPath));
				}
			}
		}

		/// <summary>Puts the highlighted photo in the clicked slot and raises PhotoSelected.</summary>
		private void Slot_Click(object sender, EventArgs e)
		{
			if (highlightedPath == null)
			{
				return;
			}
			PictureBox slot = (PictureBox)sender;
			// Read through a stream that stays open, so that the photo keeps its EXIF comments and the file is not locked.
			Image photo = Image.FromStream(new MemoryStream(File.ReadAllBytes(highlightedPath)));
			SetPhoto(slot.Name, photo, highlightedPath);
			PhotoSelectedEventHandler handler = PhotoSelected;
			if (handler != null)
			{
				handler(new PhotoSelectedEventArgs(slot.Name, photo, highlightedPath));
			}
		}
		#endregion

		#region Events
		public event PhotoSelectedEventHandler PhotoSelected;
		public event PhotoHighlightedEventHandler PhotoHighlighted;
		#endregion
	}
}
