using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Collections;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Provides a container for ExifProperties with methods for saving ExifProperty
	/// objects.
	/// </summary>
	public class ExifProperties
	{
		private Image image;
		private Hashtable properties = new Hashtable();

		/// <summary>
		/// Constructor for a container of ExifProperties.  If image is null, an
		/// empty container is created.
		/// </summary>
		/// <param name="image"></param>
		public ExifProperties(Image image) 
		{
			// set up container
			Initialize();

			this.image = image;

			// get properties if the passed in image isn't null so if people pass in
			// null and then set it with the property later, the container is magically
			// set up for them.
			if(image != null)
			{
				GetProperties();
			}
		}

		/// <summary>
		/// Returns the Exif Image object we are repairing/modifying with Exif.
		/// </summary>
		public Image ExifImage
		{
			set 
			{
				// Setting a different image reloads all properties, and any unsaved changes on the
				// old ones are lost.
				if(image != value)
				{
					image = value;
					GetProperties();
				}
			}
				
			get 
			{
				return this.image;
			}
		}

		/// <summary>
		/// Returns the hashtable of properties for the current image.
		/// </summary>
		public Hashtable Properties 
		{
			get 
			{
				return this.properties;
			}
		}

		/// <summary>
		/// Method to return an ExifProperty associated with a particular ExifCode
		/// </summary>
		/// <param name="code">one of the ExifCodes</param>
		/// <returns>the ExifProperty associated with Code</returns>
		public ExifProperty GetProperty(ExifCodes code)
		{
			ExifProperty ret = null;

			try
			{
				// Keys are enum member names, so lookups go through the name of the code instead
				// of its number.
				if(properties.ContainsKey(System.Enum.GetName(typeof(ExifCodes), code)))
				{
					ret = (ExifProperty)properties[System.Enum.GetName(typeof(ExifCodes), code)];
				}
			}
			catch
			{
			}

			return ret;
		}

		/// <summary>
		/// Method to set the value of a specified ExifProperty.
		/// </summary>
		/// <param name="code">the ExifProperty to set</param>
		/// <param name="val">the value to assign to the property</param>
		/// <returns>success</returns>
		public bool SetProperty(ExifCodes code, byte[] val) 
		{
			bool ret = false;
			ExifProperty temp = null;

			try
			{
				// Returns false when the image lacked this tag, because the slot holds null and a
				// new property is never created here.
				temp = (ExifProperty)properties[System.Enum.GetName(typeof(ExifCodes), code)];
				if(temp != null)
				{
					ret = true;
					temp.Value = val;
				}
			}
			catch
			{
			}

			return ret;
		}

		/// <summary>
		/// Saves all changed/modified ExifProperties
		/// </summary>
		public void Save()
		{
			ExifProperty temp = null;
					
			foreach(DictionaryEntry entry in properties)
			{	
				// Slots for tags missing from the image stay null and are skipped.
				if(properties[entry.Key] != null)
				{
					temp = (ExifProperty)properties[entry.Key];
					if(temp.IsModified)
					{
						// Only properties whose value was replaced are written back to the image.
						ExifUtilities.SetExifProperty(this.ExifImage, temp);
					}


				}
			}
		}

		/// <summary>
		/// Initializes the container with all of the tags we support.
		/// </summary>
		private void Initialize()
		{
			Type type = typeof(ExifCodes);
			FieldInfo [] fieldArray = type.GetFields(BindingFlags.Public | BindingFlags.Static);

			foreach(FieldInfo field in fieldArray)
			{
				try
				{
				// Enum members that share a value still have different names, and any duplicate
				// name that fails to add is ignored.
				properties.Add(field.Name, null);
				}
				catch
				{}
			}
		}

		/// <summary>
		/// Gets all of the properties of the current image.  Then it changes the 
		/// properties in out hashtable that we support.
		/// </summary>
		private void GetProperties() 
		{
			PropertyItem item = null;
			
			// clear the previous stored properties
			foreach(object key in new ArrayList(properties.Keys))
			{	
				if(properties[key] != null)
				{
					properties[key] = null;
				}
			}

			// A null image leaves all properties cleared.
			if(ExifImage == null)
			{
				return;
			}

			// retrieve the properties

			//Obtain an enumerator for the property item IDs
			//that are stored in the bytearray and 
			//continue to call MoveNext, Current
			//to reference all the items the enumerator has
			//retrieved. 
			this.ExifImage.PropertyIdList.GetEnumerator().Reset();
			foreach(int code in ExifImage.PropertyIdList)
			{
				 try
				 {
					item = ExifImage.GetPropertyItem(code);
					// Items whose id has no ExifCodes name give a null name; the resulting error
					// is caught and the item is skipped.
					if(properties.ContainsKey(System.Enum.GetName(typeof(ExifCodes), (ExifCodes)item.Id)))
					{
						properties[System.Enum.GetName(typeof(ExifCodes), (ExifCodes)item.Id)] = new ExifProperty(item);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Override toString to give the 'user friendly' view of the ExifProperties.
		/// </summary>
		/// <returns>the 'user friendly' view of the ExifProperties.</returns>
		public override string ToString()
		{
			string output=string.Empty;

			ExifProperty prop=null;
			StringBuilder sb = new StringBuilder(output); 
					
			foreach(DictionaryEntry entry in properties)
			{	
				// Each non-null property is written on its own line as name, type name and
				// formatted value.
				if(properties[entry.Key] != null)
				{
					prop = (ExifProperty)properties[entry.Key];
					if (prop!=null)
					{
						sb.Append(prop.Name+" ("+System.Enum.GetName(prop.Type.GetType(), prop.Type)+") : "+prop.ToString()+"\n");
					}
				}
			}

			output=sb.ToString();
			return output;
		}
	}
}
