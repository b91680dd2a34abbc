using System;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// One level of the build picture, from top to bottom: a component slot of the limb build,
	/// whose current selection is drawn, or a fixed article such as the socket. The level names
	/// the catalogue's image component and tilt the picture is looked up with, and, where pictures
	/// differ by amputation level, that level. ComponentBuildPicture links the levels in order and
	/// keeps the picture it last laid out for each in ComponentBuildPictureItem (null when the
	/// level is empty). TargetChanged is raised when the selection or the article changes, so the
	/// picture is drawn again.
	/// </summary>
	public class ComponentBuildPictureLevel
	{
		#region Fields
		private readonly ComponentStatus component;
		private PropertyValueCollection article;
		private readonly string imageComponentName;
		private readonly int defaultTilt;
		private string amputationLevel = "";
		private ComponentBuildPictureItem componentBuildPictureItem;
		private ComponentBuildPictureLevel nextLevel;
		private ComponentBuildPictureLevel previousLevel;
		#endregion

		#region Events
		/// <summary>Raised when the component's assembly or the level's article changes.</summary>
		public event AssemblyChangedEventHandler TargetChanged;
		#endregion

		#region Construction
		/// <summary>A level that shows a fixed article, which may be null (nothing drawn).</summary>
		public ComponentBuildPictureLevel(PropertyValueCollection article, string imageComponentName, int defaultTilt)
		{
			this.article = article;
			this.imageComponentName = imageComponentName;
			this.defaultTilt = defaultTilt;
		}

		/// <summary>A level that shows whatever is selected for the component.</summary>
		public ComponentBuildPictureLevel(ComponentStatus component, string imageComponentName, int defaultTilt)
		{
			this.component = component;
			this.imageComponentName = imageComponentName;
			this.defaultTilt = defaultTilt;
			if (component != null)
			{
				component.AssemblyChanged += new AssemblyChangedEventHandler(component_AssemblyChanged);
			}
		}
		#endregion

		#region Properties
		/// <summary>The component slot shown; null for an article level.</summary>
		public ComponentStatus Component
		{
			get { return component; }
		}

		/// <summary>The article shown when there is no component; setting it raises TargetChanged.</summary>
		public PropertyValueCollection Article
		{
			get { return article; }
			set
			{
				article = value;
				OnTargetChanged();
			}
		}

		/// <summary>The catalogue component the picture is looked up under, such as "Feet".</summary>
		public string ImageComponentName
		{
			get { return imageComponentName; }
		}

		/// <summary>The tilt of the picture looked up.</summary>
		public int DefaultTilt
		{
			get { return defaultTilt; }
		}

		/// <summary>The amputation level the picture must be valid for; empty for any.</summary>
		public string AmputationLevel
		{
			get { return amputationLevel; }
			set { amputationLevel = value ?? ""; }
		}

		/// <summary>The picture last laid out for this level; null when the level is empty.</summary>
		public ComponentBuildPictureItem ComponentBuildPictureItem
		{
			get { return componentBuildPictureItem; }
			set { componentBuildPictureItem = value; }
		}

		/// <summary>The level below; null for the lowest.</summary>
		public ComponentBuildPictureLevel NextLevel
		{
			get { return nextLevel; }
			set { nextLevel = value; }
		}

		/// <summary>The level above; null for the highest.</summary>
		public ComponentBuildPictureLevel PreviousLevel
		{
			get { return previousLevel; }
			set { previousLevel = value; }
		}
		#endregion

		#region Event raisers and handlers
		private void component_AssemblyChanged(object sender, EventArgs e)
		{
			OnTargetChanged();
		}

		protected virtual void OnTargetChanged()
		{
			if (TargetChanged != null)
			{
				TargetChanged(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
