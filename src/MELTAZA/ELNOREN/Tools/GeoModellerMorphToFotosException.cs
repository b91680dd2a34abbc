using System;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// ApplicationException for errors while morphing a model to the photos
	/// (GeoModellerMorphToFotos), beside GeoModellerAdjustException and GeoModellerLinerException.
	/// </summary>
	public class GeoModellerMorphToFotosException : ApplicationException
	{
		public GeoModellerMorphToFotosException(string message) : base(message) { }
	}
}
