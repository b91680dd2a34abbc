using System;
using MELTAZA.ELNOREN.Forms.Controls;
using System.IO;

using fileOption = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.FileOption;
using landmark = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark;
using truncateOption = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.TruncateOption;
using resampleOption = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.ResampleOption;

namespace MELTAZA.ELNOREN.Tools
{
    /// <summary>
    /// Loads OB3 reference models of body part, device and liner into the geometry modeller once,
    /// then copies them to working objects. Each public create method puts back the active model it
    /// found.
    /// </summary>
    public class DeviceBuilder
    {
        /// <summary>
        /// Class attributes
        /// </summary>
        #region Fields

        private GeoModeller geoModeller;
        private string fixedDataPath;
        private string deviceFile;
        private string linerFile;
        private Side side;
        private bool productionMode;

        // device object names
        public const string ReferenceBodyPartName = "ReferenceBodyPart";
        public const string WorkingBodyPartName = "WorkingBodyPart";

        public const string ReferenceDeviceName = "ReferenceDevice";
        public const string WorkingDeviceName = "WorkingDevice";
        public const string ResampledReferenceDeviceName = "ResampledReferenceDevice";

        public const string ReferenceLinerName = "ReferenceLiner";
        public const string WorkingBasicLinerName = "WorkingBasicLiner";
        public const string WorkingSmallLinerName = "WorkingSmallLiner";
        public const string WorkingBigLinerName = "WorkingBigLiner";

        private bool referenceBodyPartFileLoaded;
        private string referenceDeviceFileLoaded;
        private string referenceLinerFileLoaded;
        private bool resampledReferenceDeviceCreated;

        #endregion

        #region Exceptions
        /// <summary>
        /// Exception class to handle errors in the DeviceBuilder class.
        /// </summary>
        public class DeviceBuilderException : ApplicationException
        {
            public const string MissingOB3File = "Missing OB3 file";

            public DeviceBuilderException(string message, ApplicationException ex)
                : base(message, ex)
            {
            }

            public DeviceBuilderException(string message)
                : base(message)
            {
            }
        }
        #endregion

        #region Properties
        public GeoModeller GM
        {
            get { return this.geoModeller; }
            set { this.geoModeller = value; }
        }

        public string FixedDataPath
        {
            get { return this.fixedDataPath; }
            set { this.fixedDataPath = value; }
        }

        public string DeviceFile
        {
            get { return this.deviceFile; }
            set { this.deviceFile = value; }
        }

        public string LinerFile
        {
            get { return this.linerFile; }
            set { this.linerFile = value; }
        }

        public Side Side
        {
            get { return this.side; }
            set { this.side = value; }
        }

        public bool ProductionMode
        {
            get { return this.productionMode; }
            set { this.productionMode = value; }
        }

        #endregion

        #region Methods
        #region Public Methods
        /// <summary>
        /// Generate device password.
        /// </summary>
        /// <returns>Password.</returns>
        private string Password()
        {
            int password1 = System.DateTime.Now.Day;
            int password2 = DateTime.Now.Month;
            int word;
            string inword = "MODELLER_PASSWORD"; // default password
            string outword = "";

            for (int i = 0; i < inword.Length; i++)
            {
                word = inword[i];
                int remainder = (i + 1) % 2;
                switch (remainder)
                {
                    case 0:
                        word -= password1;
                        break;

                    case 1:
                        word -= password2;
                        break;

                    default:
                        break;
                }

                outword += (char)word;
            }

            return outword;
        }

        /// <summary>
        /// Start rhino or the modeller.
        /// </summary>
        /// <param name="usingGraphics">USe graphics?</param>
        public void StartGeoModeller(bool usingGraphics)
        {
            this.geoModeller.Start(usingGraphics, this.Password());
        }

        /// <summary>
        /// Create reference and working body part.
        /// </summary>
        /// <param name="OB3FileName">Output file name.</param>
        /// <remarks>
        /// If the reference body part has not been previously created and
        /// loaded then this method will attempt to create and load it.
        /// A copy of <c>ReferenceBodyPart</c> will then be made and saved
        /// as <c>WorkingBodyPart</c> and its left/right side adjusted, 
        /// if appropriate.
        /// </remarks>
        public void BodyPartReferenceAndWorkingCreate(string OB3FileName)
        {
            string oldModelName = this.geoModeller.Active;

            // Check if the body part has been already loaded
            if (!this.referenceBodyPartFileLoaded)
            {
                // Check if object already exists
                if (!this.geoModeller.Exists(ReferenceBodyPartName))
                {
                    this.geoModeller.Create(ReferenceBodyPartName);
                }

                // Make the reference object active
                this.geoModeller.Active = ReferenceBodyPartName;

                // Create path to file
                string fullPath = Path.Combine(this.FixedDataPath, OB3FileName);

                // Check file exists
                if (!File.Exists(fullPath))
                {
                    throw new DeviceBuilderException(String.Concat(DeviceBuilderException.MissingOB3File + " ", fullPath));
                }

                // Open the file
                this.geoModeller.OpenFile(fileOption.LoadNative, fullPath);

                // Set the body part file as loaded
                this.referenceBodyPartFileLoaded = true;
            }

            // Verify Body Part type (left or right)
            this.geoModeller.Active = ReferenceBodyPartName;
            if (this.GM.ShapeSide != this.side)
            {
                this.GM.Mirror();
            }

            // Copy the reference body part to the working one
            this.GM.Copy(DeviceBuilder.ReferenceBodyPartName, DeviceBuilder.WorkingBodyPartName);

            // Restore the old active model
            this.geoModeller.Active = oldModelName;
        }

        /// <summary>
        /// Creates reference and working devices.
        /// </summary>
        /// <param name="createResampledReference">Create a resampled reference?</param>
        /// <param name="dTheta">Angular spacing.</param>
        /// <param name="dZ">Axial spacing.</param>
        /// <remarks>
        /// If the reference device has not already been loaded then it 
        /// is loaded.
        /// If a resampled reference device is to be created then the 
        /// reference device is copied to a new object called 
        /// <c>ResampledReferenceDevice</c> which is then resampled 
        /// using the angular and axial spacings passed.
        /// Finally the reference device is copied to create the 
        /// <c>WorkingDevice</c>. If the device side does not correspond
        /// to the requested side then it will be mirrored.
        /// </remarks>
        public void DeviceReferenceAndWorkingCreate(bool createResampledReference, double dTheta, double dZ)
        {
            string oldModelName = GM.Active;

            if (createResampledReference && !this.resampledReferenceDeviceCreated)
            {
                this.referenceDeviceFileLoaded = null;
            }

            if (this.referenceDeviceFileLoaded != this.deviceFile)
            {
                // **************************************************
                // Create and load the reference device
                // **************************************************

                // Check if the object already exists
                if (!this.geoModeller.Exists(DeviceBuilder.ReferenceDeviceName))
                {
                    this.GM.Create(DeviceBuilder.ReferenceDeviceName);
                }

                // Make the reference object active
                this.GM.Active = DeviceBuilder.ReferenceDeviceName;

                // Create path to device file
                string fullPath = Path.Combine(this.fixedDataPath, this.deviceFile) + ".ob3";

                // Check device file exists
                if (!File.Exists(fullPath))
                {
                    throw new DeviceBuilderException(String.Concat(DeviceBuilderException.MissingOB3File + " ", fullPath));
                }

                // Open the device file
                this.geoModeller.OpenFile(fileOption.LoadNative, fullPath);
                // Set as device file loaded
                this.referenceDeviceFileLoaded = deviceFile;
                this.resampledReferenceDeviceCreated = createResampledReference;

                // Truncate the device at its most distal point
                if (!this.productionMode)
                {
                    this.GM.Truncate(truncateOption.TruncateZ, landmark.MostDistalPoint, 0, 10001);
                }

                // Check if a resampled reference is to be made
                if (createResampledReference)
                {
                    // **********************************************************
                    // Create, load and resample the resampled reference device
                    // **********************************************************
                    // Create Resampled Reference
                    this.GM.Copy(DeviceBuilder.ReferenceDeviceName, DeviceBuilder.ResampledReferenceDeviceName);
                    // Make the resampled reference object active
                    this.GM.Active = DeviceBuilder.ResampledReferenceDeviceName;
                    // Truncate the reference device at its most distal point
                    if (this.productionMode)
                    {
                        this.GM.Truncate(truncateOption.TruncateZ, landmark.MostDistalPoint, 0, 10001);
                    }

                    // Resample the reference device
                    this.GM.Resample(resampleOption.ResampleBoth, 5, 10001, dTheta, dZ);
                }
            }

            // Verify device side (left or right). Do this for both the
            // resampled reference device and the reference device if it 
            // has been created and/or loaded.
            this.GM.Active = DeviceBuilder.ReferenceDeviceName;
            if (this.GM.ShapeSide != this.side)
            {
                this.GM.Mirror();
                if (createResampledReference)
                {
                    this.GM.Active = DeviceBuilder.ResampledReferenceDeviceName;
                    this.GM.Mirror();
                }
            }

            // Copy the reference to make the working device
            this.GM.Copy(DeviceBuilder.ReferenceDeviceName, DeviceBuilder.WorkingDeviceName);

            // Restore the pre-existing active model
            this.geoModeller.Active = oldModelName;
        }

        /// <summary>
        /// Creates reference and working liners.
        /// </summary>
        /// <remarks>
        /// If the reference liner has not already been loaded then it 
        /// is loaded. The reference liner is then copied to create the 
        /// <c>WorkingBasicLiner</c>. If the liner side does not correspond
        /// to the requested side then it will be mirrored.
        /// </remarks>
        public void LinerReferenceAndWorkingBasicCreate()
        {
            // Follows the same reload rule as the device, keyed on LinerFile. Only
            // WorkingBasicLiner is made here.
            string oldModelName = this.geoModeller.Active;

            if (this.referenceLinerFileLoaded != this.linerFile)
            {
                // Check if the object already exists
                if (!this.geoModeller.Exists(DeviceBuilder.ReferenceLinerName))
                {
                    this.geoModeller.Create(DeviceBuilder.ReferenceLinerName);
                }

                // Make the reference object active
                this.geoModeller.Active = DeviceBuilder.ReferenceLinerName;

                // Create path to device file
                string fullPath = Path.Combine(this.fixedDataPath, this.linerFile) + ".ob3";

                // Check device file exists
                if (!File.Exists(fullPath))
                {
                    throw new DeviceBuilderException(String.Concat(DeviceBuilderException.MissingOB3File + " ", fullPath));
                }

                // Open the device file
                this.geoModeller.OpenFile(fileOption.LoadNative, fullPath);
                // Set as liner file loaded
                this.referenceLinerFileLoaded = this.linerFile;
            }

            // Verify liner side (left or right)
            this.geoModeller.Active = DeviceBuilder.ReferenceLinerName;
            if (this.GM.ShapeSide != this.side)
            {
                this.GM.Mirror();
            }

            // Copy the reference to make the working liner
            this.GM.Copy(DeviceBuilder.ReferenceLinerName, DeviceBuilder.WorkingBasicLinerName);

            // Restore the pre-existing active model
            this.geoModeller.Active = oldModelName;
        }

        /// <summary>
        /// Make the WorkingBodyPart the active model.
        /// </summary>
        public void WorkingBodyPartSetActive()
        {
            this.geoModeller.Active = DeviceBuilder.WorkingBodyPartName;
        }

        /// <summary>
        /// Make the WorkingDevice the active model.
        /// </summary>
        public void WorkingDeviceSetActive()
        {
            this.geoModeller.Active = DeviceBuilder.WorkingDeviceName;
        }

        /// <summary>
        /// Make the WorkingSmallLiner the active model.
        /// </summary>
        public void WorkingSmallLinerSetActive()
        {
            this.geoModeller.Active = DeviceBuilder.WorkingSmallLinerName;
        }

        /// <summary>
        /// Make the WorkingBigLiner the active model.
        /// </summary>
        public void WorkingBigLinerSetActive()
        {
            this.geoModeller.Active = DeviceBuilder.WorkingBigLinerName;
        }

        /// <summary>
        /// Saves active model to named file.
        /// </summary>
        /// <param name="fileType">File type (i.e. NURMB or OB3).</param>
        /// <param name="fileName">File name.</param>
        /// <param name="decimalPlaces">Level of precision.</param>
        public void SaveFile(fileOption fileType, string fileName, int decimalPlaces)
        {
            this.geoModeller.SaveFile(
                fileType, 
                Path.Combine(this.FixedDataPath, fileName), 
                decimalPlaces
                );
        }
        #endregion
        #endregion
    }
}
