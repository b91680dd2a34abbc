/*
 * Caches picture items for components, each found by component name, image code, tilt and an
 * optional amputation level. On a miss, the public GetImage queries the "Images" data through the
 * option selector handler's engine and builds a ComponentBuildPictureItem from the images and
 * anchor points. It stores that item under a composite string key, so the same combination is only
 * queried once. SetImage can also put items in directly, replacing any entry with the same key.
 */
using System;
using System.Drawing;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;
using MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Data
{

	public class OSImageCache
	{
		/// <summary>
		/// Maps keys built by GetImageKey to ComponentBuildPictureItem values.
		/// </summary>
		private System.Collections.Hashtable cachedImages;
		private OptionSelectorHandler osHandler;

		public OSImageCache( OptionSelectorHandler osHandler )
		{
			cachedImages = new System.Collections.Hashtable();
			this.osHandler = osHandler;
		}

		/// <summary>
		/// Example: ("Foot", "A1", 5, null) gives "Foot:::A1:::5", and an amputation level "K"
		/// gives "Foot:::A1:::5:::K". A null level and an empty level produce the same key.
		/// </summary>
		private string GetImageKey( string imageComponentName, string imageCode, int tilt, string amputationLevel)
		{
			string key = imageComponentName + ":::" + imageCode + ":::" + tilt;
			if (amputationLevel != null && amputationLevel != "" )
			{
				key += ":::" + amputationLevel;
			}
			return key;
		}

		public bool ImageExists( string imageComponentName, string imageCode, int tilt, string amputationLevel)
		{
			string key = GetImageKey( imageComponentName, imageCode, tilt,amputationLevel );
			return cachedImages.ContainsKey( key );
		}

		/// <summary>
		/// imageCodePropertyName only names the column matched against imageCode and is not part of
		/// the cache key, so calls that differ only in that name share one cache entry.
		/// </summary>
		public ComponentBuildPictureItem GetImage( string imageComponentName, string imageCode, int tilt, string imageCodePropertyName,
			string amputationLevel )
		{
			ComponentBuildPictureItem componentBuildPictureItem;
			Image imgFinal = null;
			Image imgRowImage = null;
			Point topPos = new Point(0,0);
			Point bottomPos = new Point(0,0);
			Point clearanceMeasureTopPos = new Point(0,0);
			Point clearanceMeasureBottomPos = new Point(0,0);
			bool topOverlaps = false;
			//Get image from cache
			if ( ImageExists( imageComponentName, imageCode, tilt, amputationLevel ) )
			{
				// Four arguments resolve to the private overload, which only reads the hashtable
				// and does not recurse.
				componentBuildPictureItem = GetImage( imageComponentName, imageCode, tilt, amputationLevel );
				imgFinal = componentBuildPictureItem.Image;
				imgRowImage = componentBuildPictureItem.ComponentRowImage;
			}
			else
			{
				imgFinal = null;
				imgRowImage = null;
				PropertyValueCollection p;
				//Get image from database
				PropertyValueCollection restrictions = new PropertyValueCollection();
				PropertyValueCollection selectList = new PropertyValueCollection();
				restrictions.Add(imageCodePropertyName,imageCode);
				restrictions.Add("tilt",tilt);

				// Same rule as the key: the validFor restriction is only added when the level is
				// non-empty.
				if ( amputationLevel!= null && amputationLevel!="" )
				{
					restrictions.Add("validFor",amputationLevel);
				}
				selectList.Add("image");
				selectList.Add("componentRowImage");
				selectList.Add("topX");
				selectList.Add("topY");
				selectList.Add("bottomX");
				selectList.Add("bottomY");
				selectList.Add("clearanceMeasureTopX");
				selectList.Add("clearanceMeasureTopY");
				selectList.Add("clearanceMeasureBottomX");
				selectList.Add("clearanceMeasureBottomY");
				selectList.Add("topOverlaps");
                OSArticleQueryResultSet results = osHandler.Engine.performQuery(restrictions, selectList, "Images",imageComponentName);
				// Only a result with exactly one row is used. With zero or several rows, both
				// images stay null, all points stay (0,0) and topOverlaps stays false.
				if (results.ResultCount==1)
				{
					p = results[0];
					imgFinal = MELTAZA.ELNOREN.Tools.GraphicUtilities.ConvertByteArrayToImage( (byte[])p["image"].firstValue );
					// The row image is optional. When the column has no value it stays null.
					byte[] rowImage = ( byte[] )p["componentRowImage"].getFirstValueOrDefault(null);
					if (rowImage != null) 
					{
						imgRowImage = MELTAZA.ELNOREN.Tools.GraphicUtilities.ConvertByteArrayToImage((byte[])rowImage);
					}
					// Coordinates that are missing default to 0.
					topPos = new Point((int)p[ "topX" ].getFirstValueOrDefault(0), (int)p[ "topY" ].getFirstValueOrDefault(0));
					bottomPos = new Point((int)p[ "bottomX" ].getFirstValueOrDefault(0), (int)p[ "bottomY" ].getFirstValueOrDefault(0));
					clearanceMeasureTopPos = new Point((int)p[ "clearanceMeasureTopX" ].getFirstValueOrDefault(0), (int)p[ "clearanceMeasureTopY" ].getFirstValueOrDefault(0));
					clearanceMeasureBottomPos = new Point((int)p[ "clearanceMeasureBottomX" ].getFirstValueOrDefault(0), (int)p[ "clearanceMeasureBottomY" ].getFirstValueOrDefault(0));
					topOverlaps = (bool)p["topOverlaps"].getFirstValueOrDefault(false);
				}
				componentBuildPictureItem = new ComponentBuildPictureItem( imgFinal, imgRowImage, topPos, bottomPos, topOverlaps);
				componentBuildPictureItem.ClearanceMeasureTopPos = clearanceMeasureTopPos;
				componentBuildPictureItem.ClearanceMeasureBottomPos = clearanceMeasureBottomPos;
				// The item is cached whether or not a row was found, so later calls with the same
				// key return it without a query.
				SetImage( imageComponentName, imageCode, tilt, componentBuildPictureItem,amputationLevel );
			}
			return componentBuildPictureItem;
		}

		private ComponentBuildPictureItem GetImage( string imageComponentName, string imageCode, int tilt, string amputationLevel )
		{
			string key = GetImageKey( imageComponentName, imageCode, tilt, amputationLevel );
			return (ComponentBuildPictureItem)cachedImages[key];
		}

		public void SetImage( string imageComponentName, string imageCode, int tilt, ComponentBuildPictureItem pictureItem, string amputationLevel )
		{
			string key = GetImageKey( imageComponentName, imageCode, tilt, amputationLevel );
			// Hashtable.Add throws on a duplicate key, so the old entry is removed first, which
			// makes SetImage overwrite.
			if (cachedImages.ContainsKey( key ) )
			{
				cachedImages.Remove( key );
			}
			cachedImages.Add(key,pictureItem);
		}

		/// <summary>
		/// This property is used to get and set the option selector.handler<br/>
		/// Type: MELTAZA.CAFS.Data.OptionSelectorHandler<br/>
		/// </summary>
		public MELTAZA.ELNOREN.Data.OptionSelectorHandler OSHandler
		{
			// Replacing the handler does not clear the cache. Items already stored remain, and
			// only later misses use the new handler.
			get{ return osHandler; }
			set{ osHandler = value; }
		}
		
	}
}
