/*
 * Builds the printable reports for a TT job on top of the shared PrintJob machinery.
 * PrepareReports reads print options from the data blob and then either prepares only the limb
 * statistics report or runs a fixed sequence of report preparers, each switched on by its own
 * option. Each preparer works the same way: it creates a named target report and a scratch report
 * called CopyReport, loads an .rpx layout into the scratch report and copies it into the target.
 * It then fills labels and check boxes from job, parent, order and print values, appends a
 * ReportDetails entry to generatedReports and deletes the scratch report. The translation table
 * and option selector engine are fetched in PrepareReports and then used by the preparers, so that
 * method has to run first.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using Microsoft.Win32;
using System.Resources;
using System.Drawing.Printing;
using ARPrint;

namespace MELTAZA.ELNOREN.Printing
{
	/// <summary>
	/// Print job that prepares the TT reports.
	/// </summary>
	public class PrintTT : PrintJob
	{
        /// <summary>
        /// Default constructor
        /// </summary>
        public PrintTT() : base()
        {
            // PrepareReports uses this file name to locate the translated label texts when it
            // opens obTranslation.
            TextDatabaseFileName = "TTPrintingText.dat";
        }

        /// <summary>
        /// Prepares the reports and returns them in an arraylist.
        /// </summary>
        /// <returns>ArrayList - list of the reports to print</returns>
        public override ArrayList PrepareReports()
        {
            // Open text database
            if (obTranslation == null)
            {
                // Opened only while obTranslation is still null, so repeated calls on the same
                // instance reuse the same table. Every preparer reads its label captions through
                // it, which is why this runs before any of them.
                obTranslation = new MELTAZA.ELNOREN.Data.OBTranslation(GetFixedDataItemPath(TextDatabaseFileName,false), base.Language, true);
            }

            // Get reference to option selector engine
            if (osEngine == null)
            {
                // The engine comes from blob state rather than print values. GetSocketDisplayName
                // depends on it, so it must be set before PrepareSocketViewReport runs. The cast
                // throws if the stored object does not implement IOptionSelectorQueryable.
                osEngine = (IOptionSelectorQueryable)DataBlob.GetStateValue("osEngine");
            }

            // The existence check comes first, so a missing option simply means the full set of
            // reports is built.
            bool limbStatsOnly = false;
            if (DataBlob.PrintValueExists("PrintLimbStatisticsOnly") && (bool)DataBlob.GetPrintValue("PrintLimbStatisticsOnly", false))
            {
                // When this flag is set, the limb statistics report is the only report prepared
                // and every option below is ignored.
                limbStatsOnly = true;
                PrepareLimbStatisticsReport(GetFixedDataItemPath("TTLimbStatisticsV5.rpx", false));
            }

            if (!limbStatsOnly)
            {
                // All of these reads pass a fallback value, so an absent option counts as false,
                // or as the default PrintoutType.
                bool faxing = (bool)DataBlob.GetPrintValue("PrintoutIsForFaxing", false);
                PrintoutType printoutType = (PrintoutType)DataBlob.GetPrintValue("PrintoutType", default(PrintoutType));
                // Faxing only matters for invoices and credit invoices. For any other printout
                // type faxingInvoice is false even when the faxing flag is set.
                bool faxingInvoice = (printoutType == PrintoutType.Invoice || printoutType == PrintoutType.CreditInvoice) ? faxing : false;
                bool printDefaultReports = (bool)DataBlob.GetPrintValue("PrintDefaultReports", false);

                // Invoices and credit invoices always get the order report, whatever the
                // IncludeJobReport-Order option says.
                if ((bool)DataBlob.GetPrintValue("IncludeJobReport-Order", false) || printoutType == PrintoutType.Invoice || printoutType == PrintoutType.CreditInvoice)
                    PrepareOrderReport();

                // The measurements report is added when it was asked for, when an invoice is being
                // faxed, or when default reports were requested.
                if ((bool)DataBlob.GetPrintValue("IncludeJobReport-PatientMeasurements", false) || faxingInvoice || printDefaultReports)
                    PrepareMeasurementsReport();

                if ((bool)DataBlob.GetPrintValue("IncludeJobReport-PhotoViewAnterior", false))
                    PrepareAnteriorPhotoViewReport();

                if ((bool)DataBlob.GetPrintValue("IncludeJobReport-PhotoViewLateral", false))
                    PrepareLateralPhotoViewReport();

                if ((bool)DataBlob.GetPrintValue("IncludeJobReport-SocketView", false))
                    PrepareSocketViewReport();

                // The four manufacturing sheets are all prepared together or not at all. Each one
                // appends itself to generatedReports, so they always appear in the order 1 to 4.
                if ((bool)DataBlob.GetPrintValue("IncludeJobReport-Manufacturing", false))
                {
                    PrepareManufacturingReport1();
                    PrepareManufacturingReport2();
                    PrepareManufacturingReport3();
                    PrepareManufacturingReport4();
                }
            }
            // The list holds one ReportDetails entry per prepared report, in the order the
            // preparers ran above: order, measurements, anterior, lateral, socket view, then
            // manufacturing 1 to 4.
            return generatedReports;
        }

        /// <summary>
        /// Prepares an ARPrint report that will show the Measurements used in a TT job.
        /// </summary>
        private void PrepareMeasurementsReport()
        {
			// Create printing report
			whichARPrintReport.ReportCreate("TTMeasurementsReport");
			// Create copy report
			whichARPrintReport.ReportCreate("CopyReport");

            // Select copy report as the active report
			whichARPrintReport.ReportSetCurrent("CopyReport");

			// The side selects both the layout file and the side caption. Any value other than
			// Left or Right loads the left layout and leaves ValueSide as the layout has it.
			Side side;
            // Get the amputation side from the Data Blob.
            side = this.GetAmputationSideFromDataBlob();
						
            // Work out the name of the standard measure report
			string loadRpxString = "";
			if(side == MELTAZA.ELNOREN.Side.Left)
			{
				loadRpxString = "Left";				
			}
			else if(side == MELTAZA.ELNOREN.Side.Right)
			{
				loadRpxString = "Right";
			}
			else
			{
				loadRpxString = "Left";
			}
            // The specification type decides below whether the components block and the patient
            // and foot values are shown.
            string specType = (string)DataBlob.GetPrintValue("SpecificationType", "");

			// For example, a right amputation loads "TTFullSpecificationRightV5.rpx".
			string loadRpxLocation = GetFixedDataItemPath("TTFullSpecification" + loadRpxString + "V5.rpx",false);

			// A return of 1 means the layout file could not be loaded, and any other non-zero
			// value is reported by number alone. In both cases the method carries on and still
			// registers the report.
			int error = whichARPrintReport.ReportOpen(loadRpxLocation);

			if (error == 1)
			{
				MessageBox.Show("Error - " + error + "\nCould not load report file" + loadRpxLocation);
			} 
			else if (error != 0)
			{
				MessageBox.Show("Error - " + error);
			}

			// SET THE TEXT VALUES
			// HEADER
			//----------
			whichARPrintReport.LabelTextReplace("ValueDistCirc", DataBlob.GetJobValue("DistCirc", "").ToString());
			// These replacements happen while CopyReport is still current, so the filled-in texts
			// are carried into TTMeasurementsReport by CopyAll further down. Moving them after
			// CopyAll would change which report they land in.
			whichARPrintReport.LabelTextReplace("ValueKneeCirc", DataBlob.GetJobValue("KneeCirc", "").ToString());
			whichARPrintReport.LabelTextReplace("ValueMTPtoDistalEnd", DataBlob.GetJobValue("MTPtoDistalEnd", "").ToString());

			// TEXT VALUES AND LABELS
			//---------------------
			whichARPrintReport.LabelTextReplace("lblDetailsType", obTranslation.GetTranslation(970));
			// The numbers are keys into the translation table opened in PrepareReports.
			whichARPrintReport.LabelTextReplace("lblMTP", obTranslation.GetTranslation(983));
			whichARPrintReport.LabelTextReplace("lblFloor", obTranslation.GetTranslation(984));
			whichARPrintReport.LabelTextReplace("lblAllDimensionsInMMUnlessOtherwiseStated", obTranslation.GetTranslation(985));
			
			// The socket design specification hides every control tagged "Components" and skips
			// the patient and foot values entirely. Those labels keep whatever text the layout
			// holds.
			if(specType == "TTSocketDesignSpecification")
			{
				whichARPrintReport.SetVisibilityByTag("Components", false, true);
			}
            else
            {
                // Mobility, MTP height, foot size and heel height are printed as stored. Only the
                // weight passes through GetPatientWeightInLocalUnits.
                whichARPrintReport.LabelTextReplace("ValuePatientMobility", DataBlob.GetJobValue("PatientMobility", "").ToString());
                whichARPrintReport.LabelTextReplace("ValuePatientWeight", GetPatientWeightInLocalUnits());
                whichARPrintReport.LabelTextReplace("ValueMTPHeight", DataBlob.GetJobValue("MTPHeight", "").ToString());
                whichARPrintReport.LabelTextReplace("ValueFootSize", DataBlob.GetJobValue("FootSize", "").ToString());
                whichARPrintReport.LabelTextReplace("ValueHeelHeight", DataBlob.GetJobValue("HeelHeight", "").ToString());
                // LABELS
                //--------

                whichARPrintReport.LabelTextReplace("lblMobilityGrade", obTranslation.GetTranslation(1001));
                whichARPrintReport.LabelTextReplace("lblPatientWeight", obTranslation.GetTranslation(1002));
                whichARPrintReport.LabelTextReplace("lblFootSize", obTranslation.GetTranslation(987));
                whichARPrintReport.LabelTextReplace("lblEffectiveHeelHeight", obTranslation.GetTranslation(988));
            }
            // Only Left and Right get a translated side caption. Any other side value falls
            // through without touching ValueSide.
            switch (side)
			{
				case MELTAZA.ELNOREN.Side.Left:
					whichARPrintReport.LabelTextReplace("ValueSide", obTranslation.GetTranslation(981));
					break;
				case MELTAZA.ELNOREN.Side.Right:
					whichARPrintReport.LabelTextReplace("ValueSide", obTranslation.GetTranslation(982));
					break;
				default:
					break;
			}

			// Swap to the printing report and copy everything over
			whichARPrintReport.ReportSetCurrent("TTMeasurementsReport");
			// Copies the layout, already filled in above, from the scratch report into the report
			// that will actually be printed.
			whichARPrintReport.CopyAll("CopyReport",0);


			// PREPARE REPORTDETAILS OBJECT
			ReportDetails newReport = new ReportDetails();
			// The name has to match the report created at the start of this method, because the
			// printing side finds the report by this name.
			newReport.ReportName    = "TTMeasurementsReport";
			newReport.ReportLength  = 6.0;

			// ADD REPORT AND REPORTDETAILS
			generatedReports.Add(newReport);

			// REMOVE COPY REPORT
			whichARPrintReport.ReportDelete("CopyReport");
		}

		/// <summary>
		/// Builds the anterior photo page from the shared PhotoView layout. Its caption is filled
		/// in after CopyAll, so it is written straight into the target report. The stored anterior
		/// photo is then scaled to fit the picture1 placeholder.
		/// </summary>
		private void PrepareAnteriorPhotoViewReport()
		{
			// Create printing report
			whichARPrintReport.ReportCreate("TTAnteriorPhotoViewReport");
			// Create copy report
			whichARPrintReport.ReportCreate("CopyReport");

			// Select copy report as the active report
			whichARPrintReport.ReportSetCurrent("CopyReport");

			string loadRpxLocation = GetFixedDataItemPath("PhotoView.rpx",false);

			// A load error is shown to the user but does not stop the method. The report is still
			// copied, filled in and registered.
			int error = whichARPrintReport.ReportOpen(loadRpxLocation);

			if (error == 1)
			{
				MessageBox.Show("Error - " + error + "\nCould not load report file" + loadRpxLocation);
			} 
			else if (error != 0)
			{
				MessageBox.Show("Error - " + error);
			}

			// Swap to the printing report and copy everything over
			whichARPrintReport.ReportSetCurrent("TTAnteriorPhotoViewReport");
			whichARPrintReport.CopyAll("CopyReport",0);

            // Unlike the measurements report, this caption is set after CopyAll, on the target
            // report that is now current.
            whichARPrintReport.LabelTextReplace("lblDetailsType", obTranslation.GetTranslation(100001));
            
            // Dynamically resize the picture for best fit depending on the picture image height/width ratio
            System.Drawing.Image newImage = (System.Drawing.Image)DataBlob.GetPrintValue("AnteriorPhotoData");
            // With no stored photo, picture1 keeps the size and content it has in the layout.
            if (newImage != null)
            {
                // Width over height of the source image. For example, an 800 by 400 image gives
                // 2.0 and a 300 by 600 image gives 0.5.
                double imageLWRatio = (double)newImage.Width / (double)newImage.Height;
                double newWidthInMM = 0;
                double newHeightInMM = 0;
                double newXInMM = 0;
                double newYInMM = 0;
                double dummyNotUsedSizeHeight = 0;
                double dummyNotUsedSizeWidth = 0;
                // Record the existing bounding dimensions of the pictureResizableArea placeholder area
                whichARPrintReport.ControlGet("picture1", ref newXInMM, ref newYInMM, ref dummyNotUsedSizeHeight, ref dummyNotUsedSizeWidth);
                // On a report space 8.2 wide and 10.6 high count in 0.1 inch or so on each size to ensure we don't clip the picture.
                newXInMM = newXInMM - 0.1;
                // Takes 0.1 off each limit so the scaled picture stays inside the placeholder.
                newYInMM = newYInMM - 0.1;
                // decide auto-sizing using the following logic
                // (1) iamgeLW is greater than 1, it's a landscape picture, so set the max height relative to width                 
                if(newYInMM * imageLWRatio > newXInMM)
                {    
                    newWidthInMM = newXInMM;
                    newHeightInMM = newXInMM / imageLWRatio;
                }
                    // (2) Otherwise the picture is portrait, so set the max width relative to height
                else if (newYInMM * imageLWRatio <= newXInMM)
                {
                    newHeightInMM = newYInMM;
                    newWidthInMM = newYInMM * imageLWRatio;
                }
                // The box is resized before the image is loaded, so the image is placed into the
                // fitted box.
                whichARPrintReport.ImageBoxSetSize("picture1", newWidthInMM, newHeightInMM);
                whichARPrintReport.ImageBoxLoadImage("picture1", newImage); 
            }

			// PREPARE REPORTDETAILS OBJECT
			ReportDetails newReport = new ReportDetails();
			newReport.ReportName    = "TTAnteriorPhotoViewReport";
			// Both photo pages register the same length, since they share the PhotoView layout.
			newReport.ReportLength  = 7.5;

			// ADD REPORT AND REPORTDETAILS
			generatedReports.Add(newReport);

			// REMOVE COPY REPORT
			whichARPrintReport.ReportDelete("CopyReport");
        }

        /// <summary>
        /// Builds the lateral photo page. It works the same way as the anterior page, with the same
        /// layout and fitting rule, but uses the lateral photo and its own caption.
        /// </summary>
        private void PrepareLateralPhotoViewReport()
        {
            // Create printing report
            whichARPrintReport.ReportCreate("TTLateralPhotoViewReport");
            // Create copy report
            whichARPrintReport.ReportCreate("CopyReport");

            // Select copy report as the active report
            whichARPrintReport.ReportSetCurrent("CopyReport");

            string loadRpxLocation = GetFixedDataItemPath("PhotoView.rpx",false);

            int error = whichARPrintReport.ReportOpen(loadRpxLocation);

            if (error == 1)
            {
                MessageBox.Show("Error - " + error + "\nCould not load report file" + loadRpxLocation);
            }
            else if (error != 0)
            {
                MessageBox.Show("Error - " + error);
            }

            // Swap to the printing report and copy everything over
            whichARPrintReport.ReportSetCurrent("TTLateralPhotoViewReport");
            whichARPrintReport.CopyAll("CopyReport", 0);
            // The caption is written into the target report, because it is current after CopyAll.
            whichARPrintReport.LabelTextReplace("lblDetailsType", obTranslation.GetTranslation(100002));
            
            // Dynamically resize the picture for best fit depending on the picture image height/width ratio
            System.Drawing.Image newImage = (System.Drawing.Image)DataBlob.GetPrintValue("LateralPhotoData");
            if (newImage != null)
            {
                // Fitting follows the anterior page: the picture keeps its proportions and is
                // limited by whichever side of the reduced placeholder it reaches first.
                double imageLWRatio = (double)newImage.Width / (double)newImage.Height;
                double newWidthInMM = 0;
                double newHeightInMM = 0;
                double newXInMM = 0;
                double newYInMM = 0;
                double dummyNotUsedSizeHeight = 0;
                double dummyNotUsedSizeWidth = 0;
                // Record the existing bounding dimensions of the pictureResizableArea placeholder area
                whichARPrintReport.ControlGet("picture1", ref newXInMM, ref newYInMM, ref dummyNotUsedSizeHeight, ref dummyNotUsedSizeWidth);
                // On a report space 8.2 wide and 10.6 high count in 0.1 inch or so on each size to ensure we don't clip the picture.
                newXInMM = newXInMM - 0.1;
                // The same 0.1 margin as on the anterior page, taken off both limits before the
                // comparison.
                newYInMM = newYInMM - 0.1;
                // decide auto-sizing using the following logic
                // (1) iamgeLW is greater than 1, it's a landscape picture, so set the max height relative to width                 
                if(newYInMM * imageLWRatio > newXInMM)
                {    
                    newWidthInMM = newXInMM;
                    newHeightInMM = newXInMM / imageLWRatio;
                }
                    // (2) Otherwise the picture is portrait, so set the max width relative to height
                else if (newYInMM * imageLWRatio <= newXInMM)
                {
                    newHeightInMM = newYInMM;
                    newWidthInMM = newYInMM * imageLWRatio;
                }
                whichARPrintReport.ImageBoxSetSize("picture1", newWidthInMM, newHeightInMM);
                whichARPrintReport.ImageBoxLoadImage("picture1", newImage); 
            }

            // PREPARE REPORTDETAILS OBJECT
            ReportDetails newReport = new ReportDetails();
            newReport.ReportName = "TTLateralPhotoViewReport";
            newReport.ReportLength = 7.5;

            // ADD REPORT AND REPORTDETAILS
            generatedReports.Add(newReport);

            // REMOVE COPY REPORT
            whichARPrintReport.ReportDelete("CopyReport");
        }
        /// <summary>
        /// Builds the socket view page. It uses the SocketView layout, prints a caption with the
        /// socket's display name, and fits the stored socket image into picture1 with the same rule
        /// as the photo pages.
        /// </summary>
        private void PrepareSocketViewReport()
        {
            // Create printing report
            whichARPrintReport.ReportCreate("TTSocketViewReport");
            // Create copy report
            whichARPrintReport.ReportCreate("CopyReport");

            // Select copy report as the active report
            whichARPrintReport.ReportSetCurrent("CopyReport");

            string loadRpxLocation = GetFixedDataItemPath("SocketView.rpx", false);

            int error = whichARPrintReport.ReportOpen(loadRpxLocation);

            if (error == 1)
            {
                MessageBox.Show("Error - " + error + "\nCould not load report file" + loadRpxLocation);
            }
            else if (error != 0)
            {
                MessageBox.Show("Error - " + error);
            }

            // Swap to the printing report and copy everything over
            whichARPrintReport.ReportSetCurrent("TTSocketViewReport");
            whichARPrintReport.CopyAll("CopyReport", 0);
            whichARPrintReport.LabelTextReplace("lblDetailsType", obTranslation.GetTranslation(100000));
            // The socket caption joins the translated word for socket with the display name from
            // the option selector. If no single article matches, the name part is empty and the
            // label ends with ": ".
            whichARPrintReport.LabelTextReplace("lblSocketType", obTranslation.GetTranslation(120001,"Socket") + ": " + GetSocketDisplayName());

            // Dynamically resize the picture for best fit depending on the picture image height/width ratio
            System.Drawing.Image newImage = (System.Drawing.Image)DataBlob.GetPrintValue("ImageData");
            if (newImage != null)
            {
                double imageLWRatio = (double)newImage.Width / (double)newImage.Height;
                double newWidthInMM = 0;
                double newHeightInMM = 0;
                double newXInMM = 0;
                double newYInMM = 0;
                double dummyNotUsedSizeHeight = 0;
                double dummyNotUsedSizeWidth = 0;
                // Record the existing bounding dimensions of the pictureResizableArea placeholder area
                whichARPrintReport.ControlGet("picture1", ref newXInMM, ref newYInMM, ref dummyNotUsedSizeHeight, ref dummyNotUsedSizeWidth);
                // On a report space 8.2 wide and 10.6 high count in 0.1 inch or so on each size to ensure we don't clip the picture.
                newXInMM = newXInMM - 0.1;
                newYInMM = newYInMM - 0.1;
                // decide auto-sizing using the following logic
                // (1) iamgeLW is greater than 1, it's a landscape picture, so set the max height relative to width                 
                if(newYInMM * imageLWRatio > newXInMM)
                {    
                    newWidthInMM = newXInMM;
                    newHeightInMM = newXInMM / imageLWRatio;
                }
                    // (2) Otherwise the picture is portrait, so set the max width relative to height
                else if (newYInMM * imageLWRatio <= newXInMM)
                {
                    newHeightInMM = newYInMM;
                    newWidthInMM = newYInMM * imageLWRatio;
                }
                whichARPrintReport.ImageBoxSetSize("picture1", newWidthInMM, newHeightInMM);
                whichARPrintReport.ImageBoxLoadImage("picture1", newImage);
            }

            // PREPARE REPORTDETAILS OBJECT
            ReportDetails newReport = new ReportDetails();
            newReport.ReportName = "TTSocketViewReport";
            // This page registers a shorter length than the photo pages.
            newReport.ReportLength = 4.563;

            // ADD REPORT AND REPORTDETAILS
            generatedReports.Add(newReport);

            // REMOVE COPY REPORT
            whichARPrintReport.ReportDelete("CopyReport");
        }
        /// <summary>
        /// Fills the first manufacturing sheet with the production number, club and patient
        /// identity, the session creation date, and whether the session file is of the bd4 type.
        /// </summary>
        private void PrepareManufacturingReport1()
        {
            // Create printing report
            whichARPrintReport.ReportCreate("TTManufacturing1");
            // Create copy report
            whichARPrintReport.ReportCreate("CopyReport");

            // Select copy report as the active report
            whichARPrintReport.ReportSetCurrent("CopyReport");

            // Load Copy report
            string loadRpxLocation = GetFixedDataItemPath("TTManufacturing1.rpx", false);
            int error = whichARPrintReport.ReportOpen(loadRpxLocation);

            if (error == 1)
            {
                MessageBox.Show("Error - " + error + "\nCould not load report file" + loadRpxLocation);
            }
            else if (error != 0)
            {
                MessageBox.Show("Error - " + error);
            }

            // Swap to the printing report and copy everything over
            whichARPrintReport.ReportSetCurrent("TTManufacturing1");
            whichARPrintReport.CopyAll("CopyReport", 0);

            // The production number comes from GetProductionNumber and is printed on all four
            // manufacturing sheets.
            whichARPrintReport.LabelTextReplace("lblProductionNumber", GetProductionNumber());
            whichARPrintReport.LabelTextReplace("lblCompanyName", (string)whichDataBlob.GetParentValue(ParentDataLevel.Club, "CompanyName", ""));
            // The customer number is built as "<CountryID>-<CustomerNumber>". For example, values
            // "12" and "3456" print as "12-3456".
            string susbscriberNumber = whichDataBlob.GetParentValue(ParentDataLevel.Club, "CountryID", "").ToString() + "-" + whichDataBlob.GetParentValue(ParentDataLevel.Club, "CustomerNumber", "").ToString();
            whichARPrintReport.LabelTextReplace("lblCustomerNumber", susbscriberNumber);
            string patientName = (string)whichDataBlob.GetParentValue(ParentDataLevel.Patient, "LastName", "");
            string firstName = (string)whichDataBlob.GetParentValue(ParentDataLevel.Patient, "FirstName", "");
            // Gives "Last, First" when a first name is present, and only the last name when the
            // first name is empty.
            if (firstName != string.Empty)
            {
                patientName = patientName + ", " + firstName;
            }
            whichARPrintReport.LabelTextReplace("lblPatientName", patientName);

            // The date is read without a fallback and unboxed to DateTime. It is printed as
            // two-digit day, two-digit month and four-digit year, separated by dots, and the same
            // text fills both date labels.
            string importDate = ((DateTime)whichDataBlob.GetParentValue(ParentDataLevel.Session, "DateCreated")).ToString("dd.MM.yyyy");
            whichARPrintReport.LabelTextReplace("lblImportDate", importDate);
            whichARPrintReport.LabelTextReplace("lblDate", importDate);

            // The file type match ignores case, so "BD4" also ticks the BD-4 box. Any other type
            // leaves the box as the layout has it.
            if (System.Convert.ToString(whichDataBlob.GetParentValue(ParentDataLevel.Session, "FileType", "")).Equals("bd4", StringComparison.InvariantCultureIgnoreCase))
            {
                whichARPrintReport.CheckBoxSetValue("BD-4", true);
            }

            // PREPARE REPORTDETAILS OBJECT
            ReportDetails newReport = new ReportDetails();
            newReport.ReportName = "TTManufacturing1";
            newReport.ReportLength = 7.99;

            // ADD REPORT AND REPORTDETAILS
            generatedReports.Add(newReport);

            // REMOVE COPY REPORT
            whichARPrintReport.ReportDelete("CopyReport");
        }
        /// <summary>
        /// Fills the second manufacturing sheet: liner size, deliverable size, socket style,
        /// amputation side and whether a distal liner attachment applies. Each of these ticks a
        /// check box on the layout.
        /// </summary>
        private void PrepareManufacturingReport2()
        {
            // Create printing report
            whichARPrintReport.ReportCreate("TTManufacturing2");
            // Create copy report
            whichARPrintReport.ReportCreate("CopyReport");

            // Select copy report as the active report
            whichARPrintReport.ReportSetCurrent("CopyReport");

            // Load Copy report
            string loadRpxLocation = GetFixedDataItemPath("TTManufacturing2.rpx", false);

            int error = whichARPrintReport.ReportOpen(loadRpxLocation);

            if (error == 1)
            {
                MessageBox.Show("Error - " + error + "\nCould not load report file" + loadRpxLocation);
            }
            else if (error != 0)
            {
                MessageBox.Show("Error - " + error);
            }

            // Swap to the printing report and copy everything over
            whichARPrintReport.ReportSetCurrent("TTManufacturing2");
            whichARPrintReport.CopyAll("CopyReport",0);

            whichARPrintReport.LabelTextReplace("lblProductionNumber", GetProductionNumber());
            whichARPrintReport.LabelTextReplace("lblLinerSize", Convert.ToString(whichDataBlob.GetJobValue("linerSize", "", "Component Selection", "innerLinerPropertySelections")));
            // Only the exact lower-case values "s", "sm" and "m" tick a box. Anything else,
            // including the empty fallback, leaves all three unticked.
            switch (Convert.ToString(whichDataBlob.GetJobValue("deliverables", "", "Component Selection", "SocketPropertySelections")))
            {
                case "s":
                    whichARPrintReport.CheckBoxSetValue("6T5=S", true);
                    break;
                case "sm":
                    whichARPrintReport.CheckBoxSetValue("6T5=SM", true);
                    break;
                case "m":
                    whichARPrintReport.CheckBoxSetValue("6T5=M", true);
                    break;
            }
            // The style is converted to an integer, so a non-numeric stored value makes
            // Convert.ToInt32 throw.
            int socketStyle = Convert.ToInt32(whichDataBlob.GetJobValue("style", "-1", "Component Selection", "SocketStylePropertySelections"));
            // The style codes come in pairs that tick the same box. Any code not listed, including
            // the -1 fallback, ticks "Kundenform", so exactly one style box is always ticked.
            switch (socketStyle)
            {
                case 219:
                case 229:
                    whichARPrintReport.CheckBoxSetValue("KBM anat.", true);
                    break;
                case 220:
                case 231:
                    whichARPrintReport.CheckBoxSetValue("PTB anat.", true);
                    break;
                case 221:
                case 230:
                    whichARPrintReport.CheckBoxSetValue("KBM stand.", true);
                    break;
                case 222:
                case 232:
                    whichARPrintReport.CheckBoxSetValue("PTB stand.", true);
                    break;
                case 233:
                    whichARPrintReport.CheckBoxSetValue("Haft-Kontakt", true);
                    break;
                case 234:
                    whichARPrintReport.CheckBoxSetValue("PTS", true);
                    break;
                default:
                    whichARPrintReport.CheckBoxSetValue("Kundenform", true);
                    break;
            }

            // Side code 1 ticks L and 2 ticks R. Any other value, including the 0 fallback, ticks
            // neither box.
            switch (Convert.ToInt32(whichDataBlob.GetJobValue("AmputationSide", "0")))
            {
                case 1:
                    whichARPrintReport.CheckBoxSetValue("L", true);
                    break;
                case 2:
                    whichARPrintReport.CheckBoxSetValue("R", true);
                    break;
            }

            // "ja" needs both conditions: the inner liner must be required by the user and its
            // distal attachment value must be 1. Every other combination ticks "nein".
            if (Convert.ToBoolean(whichDataBlob.GetJobValue("RequiredByUser", "False", "Component Selection", "innerLinerPropertySelections")) && Convert.ToInt32(whichDataBlob.GetJobValue("distalAttachment", "0", "Component Selection", "innerLinerPropertySelections")) == 1)
            {
                whichARPrintReport.CheckBoxSetValue("ja", true);
            }
            else
            {
                whichARPrintReport.CheckBoxSetValue("nein", true);
            }

            // PREPARE REPORTDETAILS OBJECT
            ReportDetails newReport = new ReportDetails();
            newReport.ReportName = "TTManufacturing2";
            newReport.ReportLength = 7.99;

            // ADD REPORT AND REPORTDETAILS
            generatedReports.Add(newReport);

            // REMOVE COPY REPORT
            whichARPrintReport.ReportDelete("CopyReport");
        }
        /// <summary>
        /// Fills the third manufacturing sheet from both job values and the items of the most
        /// recent order. It covers liner preparation, the closed patella option, the valve and its
        /// position, socket adapters and socket material. At the end it relabels the suffixed
        /// yes/no and adapter boxes with their short captions.
        /// </summary>
        private void PrepareManufacturingReport3()
        {
            // Create printing report
            whichARPrintReport.ReportCreate("TTManufacturing3");
            // Create copy report
            whichARPrintReport.ReportCreate("CopyReport");

            // Select copy report as the active report
            whichARPrintReport.ReportSetCurrent("CopyReport");

            // Load Copy report
            string loadRpxLocation = GetFixedDataItemPath("TTManufacturing3.rpx", false);

            int error = whichARPrintReport.ReportOpen(loadRpxLocation);

            if (error == 1)
            {
                MessageBox.Show("Error - " + error + "\nCould not load report file" + loadRpxLocation);
            }
            else if (error != 0)
            {
                MessageBox.Show("Error - " + error);
            }

            // Swap to the printing report and copy everything over
            whichARPrintReport.ReportSetCurrent("TTManufacturing3");
            whichARPrintReport.CopyAll("CopyReport", 0);

            whichARPrintReport.LabelTextReplace("lblProductionNumber", GetProductionNumber());
            // All order lookups below use this order ID together with the package list read next.
            int orderId = whichDataBlob.GetMostRecentOrder().OrderID;
            // The same package list is walked several times below, once for each group of check
            // boxes.
            ArrayList allComponentItemsInOrder = whichDataBlob.QueryOrderPackages("OrderedItems", orderId);

            switch (Convert.ToString(whichDataBlob.GetJobValue("deliverables", "", "Component Selection", "SocketPropertySelections")))
            {
                case "s":
                    whichARPrintReport.CheckBoxSetValue("6T5=S", true);
                    break;
                case "sm":
                    whichARPrintReport.CheckBoxSetValue("6T5=SM", true);
                    break;
                case "m":
                    whichARPrintReport.CheckBoxSetValue("6T5=M", true);
                    break;
            }

            switch (Convert.ToInt32(whichDataBlob.GetJobValue("AmputationSide", "0")))
            {
                case 1:
                    whichARPrintReport.CheckBoxSetValue("L", true);
                    break;
                case 2:
                    whichARPrintReport.CheckBoxSetValue("R", true);
                    break;
            }
            // Same rule as on sheet 2, but the boxes carry a suffix so this yes/no pair is kept
            // apart from the other pairs on this sheet. Their captions are reset to "ja" and
            // "nein" at the end.
            if (Convert.ToBoolean(whichDataBlob.GetJobValue("RequiredByUser", "False", "Component Selection", "innerLinerPropertySelections")) && Convert.ToInt32(whichDataBlob.GetJobValue("distalAttachment", "0", "Component Selection", "innerLinerPropertySelections")) == 1)
            {
                whichARPrintReport.CheckBoxSetValue("ja-Linervorbereitung", true);
            }
            else
            {
                whichARPrintReport.CheckBoxSetValue("nein-Linervorbereitung", true);
            }

            foreach (IPackage currentPackageId in allComponentItemsInOrder)
            {
                string orderName = ((object)whichDataBlob.GetOrderValue("Name", orderId, "", currentPackageId)).ToString();
                int quantity = (int)whichDataBlob.GetOrderValue("Quantity", orderId, 0, currentPackageId);

                // "SFD-PR=50" with a positive quantity ticks yes and "SFD-PR=60" ticks no. If the
                // order holds neither, both stay unticked. If it holds both, both are ticked.
                if (orderName.Equals("SFD-PR=50") && quantity > 0)
                {
                    whichARPrintReport.CheckBoxSetValue("ja-PatellaGeschlossen", true);
                }
                if (orderName.Equals("SFD-PR=60") && quantity > 0)
                {
                    whichARPrintReport.CheckBoxSetValue("nein-PatellaGeschlossen", true);
                }
            }


            // When no valve is required, only "ohne" is ticked and the valve items in the order
            // are not looked at.
            if (!Convert.ToBoolean(whichDataBlob.GetJobValue("RequiredByUser", "False", "Component Selection", "valvePropertySelections")))
            {
                whichARPrintReport.CheckBoxSetValue("ohne", true);
            }
            else
            {
                foreach (IPackage currentPackageId in allComponentItemsInOrder)
                {
                    string orderName = ((object)whichDataBlob.GetOrderValue("Name", orderId, "", currentPackageId)).ToString();
                    int quantity = (int)whichDataBlob.GetOrderValue("Quantity", orderId, 0, currentPackageId);
                    // This flag is reset for every item, so "nur Vorbereitung" depends only on the
                    // current item's own quantity.
                    bool prepared = false;

                    switch (orderName)
                    {
                        // The two valve parts tick their box whatever the quantity. With quantity
                        // 0 they also tick "nur Vorbereitung" below.
                        case "4R140":
                            whichARPrintReport.CheckBoxSetValue("4R140", true);
                            prepared = true;
                            break;
                        case "21Y15":
                            whichARPrintReport.CheckBoxSetValue("21Y15", true);
                            prepared = true;
                            break;
                        // The valve positions are ticked only when the corresponding item is
                        // actually ordered, meaning its quantity is above 0.
                        case "SFD-PR=45":
                            if (quantity > 0)
                            {
                                whichARPrintReport.CheckBoxSetValue("Dorsal", true);
                            }
                            break;
                        case "SFD-PR=30":
                            if (quantity > 0)
                            {
                                whichARPrintReport.CheckBoxSetValue("Medial", true);
                            }
                            break;
                        case "SFD-PR=40":
                            if (quantity > 0)
                            {
                                whichARPrintReport.CheckBoxSetValue("Lateral", true);
                            }
                            break;
                    }
                    if (prepared && quantity == 0)
                    {
                        whichARPrintReport.CheckBoxSetValue("nur Vorbereitung", true);
                    }
                }

            }

            // The soft inner socket pair uses the same suffix scheme as the other yes/no pairs on
            // this sheet.
            if (Convert.ToBoolean(whichDataBlob.GetJobValue("RequiredByUser", "False", "Component Selection", "outerLinerPropertySelections")))
            {
                whichARPrintReport.CheckBoxSetValue("ja-Weichwandinnentrichter", true);
            }
            else
            {
                whichARPrintReport.CheckBoxSetValue("nein-Weichwandinnentrichter", true);
            }

            foreach (IPackage currentPackageId in allComponentItemsInOrder)
            {
                // Only items whose component type is "Socket Adapters", compared without regard to
                // case, are looked at.
                string itemType = ((object)whichDataBlob.GetOrderValue("OSComponentType", orderId, "", currentPackageId)).ToString();
                if (itemType.Equals("Socket Adapters", StringComparison.InvariantCultureIgnoreCase))
                {
                    string orderName = ((object)whichDataBlob.GetOrderValue("Name", orderId, "", currentPackageId)).ToString();
                    // An adapter name such as "SF5R10=2" ticks the box "SF5R10" and the box
                    // "2-SF5R10", whose caption is later replaced with "2".
                    string[] sfr_values = orderName.Split('=');
                    if (sfr_values.Length != 2)
                    {
                        // A name that does not split into exactly two parts ends the whole loop,
                        // so adapters after it in the list are not ticked.
                        break;
                    }
                    whichARPrintReport.CheckBoxSetValue(sfr_values[0], true);
                    whichARPrintReport.CheckBoxSetValue(sfr_values[1] + "-" + sfr_values[0], true);
                }
            }

            // Each known material value ticks one article box. An unknown or empty value ticks
            // none.
            switch (Convert.ToString(whichDataBlob.GetJobValue("socketMaterial", "", "Component Selection", "SocketPropertySelections")))
            {
                case "thermoplasticStiff":
                    whichARPrintReport.CheckBoxSetValue("616T52", true);
                    break;
                case "thermoplasticStiffAB":
                    whichARPrintReport.CheckBoxSetValue("616T252", true);
                    break;
                case "thermoplasticClear":
                    whichARPrintReport.CheckBoxSetValue("616T83", true);
                    break;
                case "thermoplasticSoft":
                    whichARPrintReport.CheckBoxSetValue("616T53", true);
                    break;
                case "thermoplasticSoftAB":
                    whichARPrintReport.CheckBoxSetValue("616T253", true);
                    break;
            }

            // The suffixed control names are only needed to tell the boxes apart while ticking
            // them. Here their printed captions are set back to plain "ja" and "nein".
            whichARPrintReport.CheckBoxTextReplace("ja-Linervorbereitung", "ja");
            whichARPrintReport.CheckBoxTextReplace("nein-Linervorbereitung", "nein");
            whichARPrintReport.CheckBoxTextReplace("ja-PatellaGeschlossen", "ja");
            whichARPrintReport.CheckBoxTextReplace("nein-PatellaGeschlossen", "nein");
            whichARPrintReport.CheckBoxTextReplace("ja-Weichwandinnentrichter", "ja");
            whichARPrintReport.CheckBoxTextReplace("nein-Weichwandinnentrichter", "nein");

            
            // Adapter quantity boxes are named "<quantity>-<article>", so each one's caption is
            // reduced to the quantity part alone.
            whichARPrintReport.CheckBoxTextReplace("1-SF5R10", "1");
            whichARPrintReport.CheckBoxTextReplace("2-SF5R10", "2");
            whichARPrintReport.CheckBoxTextReplace("3-SF5R10", "3");
            whichARPrintReport.CheckBoxTextReplace("4-SF5R10", "4");

            whichARPrintReport.CheckBoxTextReplace("1-SF5R11", "1");
            whichARPrintReport.CheckBoxTextReplace("2-SF5R11", "2");
            whichARPrintReport.CheckBoxTextReplace("3-SF5R11", "3");
            whichARPrintReport.CheckBoxTextReplace("4-SF5R11", "4");

            whichARPrintReport.CheckBoxTextReplace("10-SF6A60", "10");
            whichARPrintReport.CheckBoxTextReplace("20-SF6A60", "20");
            whichARPrintReport.CheckBoxTextReplace("30-SF6A60", "30");
            whichARPrintReport.CheckBoxTextReplace("40-SF6A60", "40");

            // PREPARE REPORTDETAILS OBJECT
            ReportDetails newReport = new ReportDetails();
            newReport.ReportName = "TTManufacturing3";
            newReport.ReportLength = 7.99;

            // ADD REPORT AND REPORTDETAILS
            generatedReports.Add(newReport);

            // REMOVE COPY REPORT
            whichARPrintReport.ReportDelete("CopyReport");
        }
        /// <summary>
        /// Fills the fourth manufacturing sheet with the ordered components in numbered rows, up to
        /// 24, and blanks any unused rows. It then ticks whether parts are delivered along and
        /// whether the socket is to be built up, with the MTP height shown in the second case.
        /// </summary>
        private void PrepareManufacturingReport4()
        {
            // Create printing report
            whichARPrintReport.ReportCreate("TTManufacturing4");
            // Create copy report
            whichARPrintReport.ReportCreate("CopyReport");

            // Select copy report as the active report
            whichARPrintReport.ReportSetCurrent("CopyReport");

            // Load Copy report
            string loadRpxLocation = GetFixedDataItemPath("TTManufacturing4.rpx", false);

            int error = whichARPrintReport.ReportOpen(loadRpxLocation);

            if (error == 1)
            {
                MessageBox.Show("Error - " + error + "\nCould not load report file" + loadRpxLocation);
            }
            else if (error != 0)
            {
                MessageBox.Show("Error - " + error);
            }

            // Swap to the printing report and copy everything over
            whichARPrintReport.ReportSetCurrent("TTManufacturing4");
            whichARPrintReport.CopyAll("CopyReport", 0);

            whichARPrintReport.LabelTextReplace("lblProductionNumber", GetProductionNumber());

            // Both flags start false and can only be switched on inside the loop below, never back
            // off.
            bool deliverTube = false;
            bool deliverAssembly = false;

            int orderId = whichDataBlob.GetMostRecentOrder().OrderID;
            ArrayList allComponentItemsInOrder = whichDataBlob.QueryOrderPackages("OrderedItems", orderId);

            // The next free component row. Rows are numbered from 1, and only items that are
            // actually listed advance it.
            int i = 1;
            foreach (IPackage currentPackage in allComponentItemsInOrder)
            {
                int orderQuantity = (int)whichDataBlob.GetOrderValue("Quantity", orderId, 0, currentPackage);
                string componentName = ((object)whichDataBlob.GetOrderValue("Name", orderId, "", currentPackage)).ToString();
                // This sheet looks at "ComponentTypeName", while sheet 3 reads "OSComponentType"
                // to find adapters.
                string componentType = ((object)whichDataBlob.GetOrderValue("ComponentTypeName", orderId, "", currentPackage)).ToString();

                // Socket and general procedure items are never listed as rows. They are checked
                // only for the build-up item "SFD-PR=20".
                if (componentType.Equals("Sockets", StringComparison.InvariantCultureIgnoreCase) || componentType.Equals("General Procedures", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (componentName.Equals("SFD-PR=20", StringComparison.InvariantCultureIgnoreCase) && orderQuantity > 0)
                    {
                        deliverTube = true;
                    }
                }
                else
                {
                    // Items with a quantity of 0 are left out, so the rows stay packed without
                    // gaps.
                    if (orderQuantity > 0)
                    {
                        whichARPrintReport.CheckBoxTextReplace("cbComponent" + i, componentName);
                        whichARPrintReport.LabelTextReplace("lblComponentQuantity" + i, orderQuantity.ToString());
                        i++;
                        // Valves are listed in the rows but do not count as parts to deliver
                        // along.
                        if (!componentType.Equals("Valves", StringComparison.InvariantCultureIgnoreCase))
                        {
                            deliverAssembly = true;
                        }
                    }
                }
            }
            // Unused rows get a single space as text. For example, three listed items fill rows 1
            // to 3, and rows 4 to 24 are blanked.
            for (; i <= 24; i++)
            {
                whichARPrintReport.CheckBoxTextReplace("cbComponent" + i, " ");
                whichARPrintReport.LabelTextReplace("lblComponentQuantity" + i, " ");
            }

            if (deliverAssembly)
            {
                whichARPrintReport.CheckBoxSetValue("ja-mitliefern", true);
            }
            else
            {
                whichARPrintReport.CheckBoxSetValue("nein-mitliefern", true);
            }

            // The MTP height is printed only when build-up is ticked. Otherwise the label is set
            // to an empty string.
            if (deliverTube)
            {
                whichARPrintReport.CheckBoxSetValue("ja-Aufbauen", true);
                whichARPrintReport.LabelTextReplace("lblMPTBoden", Convert.ToString(whichDataBlob.GetJobValue("MTPHeight", "")));
            }
            else
            {
                whichARPrintReport.CheckBoxSetValue("nein-Aufbauen", true);
                whichARPrintReport.LabelTextReplace("lblMPTBoden", "");
            }

            // Captions are set back to plain "ja" and "nein", as on sheet 3.
            whichARPrintReport.CheckBoxTextReplace("ja-mitliefern", "ja");
            whichARPrintReport.CheckBoxTextReplace("nein-mitliefern", "nein");
            whichARPrintReport.CheckBoxTextReplace("ja-Aufbauen", "ja");
            whichARPrintReport.CheckBoxTextReplace("nein-Aufbauen", "nein");

            // PREPARE REPORTDETAILS OBJECT
            ReportDetails newReport = new ReportDetails();
            newReport.ReportName = "TTManufacturing4";
            newReport.ReportLength = 7.99;

            // ADD REPORT AND REPORTDETAILS
            generatedReports.Add(newReport);

            // REMOVE COPY REPORT
            whichARPrintReport.ReportDelete("CopyReport");
        }

        /// <summary>
        /// Gets the socket name to print
        /// </summary>
        /// <returns>string - The socket name to print</returns>
        private string GetSocketDisplayName()
        {
            // The socket style stored under Component Selection is the article code looked up in
            // the option selector. An empty code skips the lookup and returns an empty name.
            string socketArticleCode = DataBlob.GetJobValue("SocketStyle", "", "Component Selection", "Components").ToString();
            string socketDisplayName = "";

            if (socketArticleCode != "")
            {
                string countryId = (string)DataBlob.GetParentValue(ParentDataLevel.Club, "CountryID", ""); 
                PropertyValueCollection requiredProperties = new PropertyValueCollection();

                // Tries the most specific display-name property first, then falls back. For
                // example, with Language "German" and country "X" it tries "displayName_German_X",
                // then "displayName_German", then "displayName_English". The last one is used
                // without checking that it exists.
                string displayNameProp = "displayName_" + Language + "_" + countryId;
                if (!osEngine.CheckPropertyExists(displayNameProp))
                {
                    displayNameProp = "displayName_" + Language;
                    if (!osEngine.CheckPropertyExists(displayNameProp))
                    {
                        displayNameProp = "displayName_English";
                    }
                }

                // The chosen property is requested under the alias "displayName", so the result is
                // read by that name whichever variant was picked.
                requiredProperties.Add(new PropertyValuePair(displayNameProp, "displayName"));

                OSArticleQueryResultSet osResults = osEngine.performQuery("Lower Limb Prosthesis", "Socket Style", socketArticleCode, requiredProperties);
                // The name is used only when exactly one article matches. No match or several
                // matches leave the name empty.
                if (osResults.ResultCount == 1)
                {
                    PropertyValueCollection result = osResults[0];
                    socketDisplayName = ((object)result["displayName"].getFirstValueOrDefault("")).ToString();
                }
            }
            return socketDisplayName;
        }

        /// <summary>
        /// Gets the production number
        /// </summary>
        /// <returns>string - The production number</returns>
        private string GetProductionNumber()
        {
            // The order ID is read at job level with 0 as the fallback.
            int orderId = Convert.ToInt32(whichDataBlob.GetParentValue(ParentDataLevel.Job, "OrderID", 0));
            // The "d6" format pads the number to at least six digits. For example, 42 gives
            // "TT000042", while 1234567 keeps all seven digits and gives "TT1234567".
            string orderIdInFormat = "TT" + String.Format("{0:d6}", orderId);
            return orderIdInFormat;
        }
    }
}
