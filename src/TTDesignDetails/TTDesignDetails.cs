/*
 * Provides an about-box plugin for TT-Design that gives the host a rich-text control showing the
 * product version, license and manufacturer. Each read of ProvidedUserControl creates a new
 * control and fills it through TTDesingInfo, which builds one RTF string. PerformAction calls
 * LoadPkdFile with the plugin name and answers a help-file-name request by writing that name into
 * the context. Dispose releases the control built last.
 */
using System;
using MELTAZA.ELNOREN.Tools;
using System.Windows.Forms;

namespace TTDesignDetails
{
	public class TTDesignDetails : AboutPluginBase, IAboutPlugin, IDisposable
	{
		private const string name = "TTDesign";
	    private const int ProductID = 40;
        private TTDesignDetailsControl detailsControl;
        private bool disposed;

		public TTDesignDetails()
		{
        }

        public override string ToString()
		{
			return VersionInfo(Name);
		}

        /// <summary>
        /// License text is added only when the version string is non-empty. If an exception is
        /// thrown, a message box shows it, and the text built so far is still ended with "}" and
        /// displayed, so the header and version line still appear.
        /// </summary>
        private void TTDesingInfo(TTDesignDetailsControl uctrl)
        {
            string version = GetAppVersion;
            string info = RtfHeader() + "TT-Design " + version + @"\par ";

            try
            {
                if (version.Length > 0)
                {
                    string licInfo = GetLicenseInfo(version, TTDesignDetails.ProductID);
                    if (licInfo.Length > 0)
                    {
                        info = info + licInfo + @"\par ";
                    }
                }

                info = info + ManufacturerInfo(@"Example Medical GmbH|Sample Street 1|D-00000 Sampletown|Germany") + @"\par ";
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            uctrl.RtfBox.Rtf = info + "}";
        }

		public string Identifier
		{
			get
			{
				return "9F59D0CF-B030-4ca4-8BD1-EDDEA3351697";
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

        public override void PerformAction(MELTAZA.ELNOREN.Tools.IAboutPluginContext context)
        {
            base.PerformAction(context);
            LoadPkdFile(name);

            // Only the "GetHelpBaseFileName" request is answered here; any other text leaves the
            // context unchanged.
            if (context != null &&
                context.AnyText == "GetHelpBaseFileName")
            {
                context.AnyObject = name;
            }

        }


        #region IAboutPlugin Member

		public System.Windows.Forms.UserControl ProvidedUserControl
		{
			get 
			{
                // Each read creates and fills a fresh control and stores it in the field so
                // Dispose can release it.
                detailsControl = new TTDesignDetailsControl();
                TTDesingInfo(detailsControl);

                return detailsControl; 
			}
		}

		#endregion

        #region IDisposable Member

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false, only the flag is set. The flag makes later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (detailsControl != null)
                    {
                        detailsControl.Dispose();
                        detailsControl = null;
                    }
                }
                disposed = true;
            }
        }

        #endregion
    }
}
