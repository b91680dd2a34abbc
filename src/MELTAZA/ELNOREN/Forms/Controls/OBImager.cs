/*
 * Wraps a native imaging engine in a Windows Forms control. Most public methods forward to an
 * OBImagerLib function, passing the active image pointer obImageActive, and turn a non-zero return
 * code into an OBImagerException whose text comes from IntToString. Several members test
 * obImageActive for null first and then do nothing or return 10001, while others pass it on
 * unchecked. Painting goes through backBuffer: OnPaint copies it to the screen, and the screenshot
 * methods clone it into the name-keyed Screenshots table, temporarily switching Active while they
 * redraw. Notifications leave through the public Fire methods, each of which wraps its data and
 * raises one of seven events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualC;
using System.Collections;

namespace MELTAZA.ELNOREN.Forms.Controls
{
    public partial class OBImager : Control
    {
        /// <summary>
        /// Returns 0 on every call and changes no state; 0 equals OBImagerError.OK.
        /// </summary>
        public static int Initialize()
        {
            return 0;
        }

        /// <summary>
        /// Like Initialize, returns 0 on every call with no side effect.
        /// </summary>
        public static int Terminate()
        {
            return 0;
        }

        /// <summary>
        /// Integer result codes. OK is 0, and that is the value every checked native call in this
        /// class is compared against. The methods here turn a non-zero code into exception text
        /// through IntToString. The values fall into separate, non-contiguous ranges, so a new code
        /// must not reuse any number listed here.
        /// </summary>
        public enum OBImagerError
        {
            NoRefPieceLength = 4000,
            EmptyString = 1536,
            NotAValidCall = 1282,
            WrongParamter = 1281,
            Cancel = 1280,
            BadPatchHeightPoss = 1081,
            BadComment = 1080,
            BadPatch = 1079,
            MissingControlPoints = 1078,
            NoPointFound = 1077,
            MissingSpline = 1076,
            PointOutsideContour = 1075,
            MisingLeadbitmap = 1074,
            BadAlignmentTool = 1073,
            BadVariant = 1072,
            MissingIntersection = 1065,
            GettingHandle = 1064,
            MissingPatch = 1063,
            ContourTooLarge = 1062,
            GettingFotos = 1061,
            CreatingThumbnails = 1060,
            ClosingCamera = 1059,
            OpeningCamera = 1058,
            PixelOutOfRange = 1057,
            TwainSourceActive = 1056,
            TwainSelect = 1049,
            PasswordIncorrect = 1048,
            ContourTooSmall = 1047,
            Rotation270Degrees = 1046,
            Rotation180Degrees = 1045,
            Rotation90Degrees = 1044,
            Orientation270Degrees = 1043,
            Orientation180Degrees = 1042,
            Orientation90Degrees = 1041,
            NotEnoughAccuratePoints = 1033,
            FindingHistogram = 1032,
            FindingContour = 1031,
            MissingAlignmentTool = 1030,
            Resampling = 1029,
            EnknownSide = 1028,
            MissingContour = 1027,
            MissingMarker = 1026,
            MissingOBImage = 1025,
            NotEnoughMarker = 1024,
            LeadError = 776,
            LeadbitmapIsEmpty = 775,
            NotSupportedFiletype = 774,
            Not_A_DCA = 773,
            Not_A_GIF = 772,
            Not_A_TIFF = 771,
            Not_A_PCX = 770,
            Not_A_FXR = 769,
            Not_A_BMP = 768,
            WriteToMemory = 519,
            OldFileFormat = 517,
            DiskFull = 516,
            CantOpenFile = 513,
            FileNotFound = 512,
            CreatingSurface = 82,
            FindingCurve = 81,
            CreatingPolyline = 80,
            MissingFile = 70,
            FindingMarker = 60,
            DivideByZero = 51,
            ImaginaryRoots = 50,
            LowMemory = 2,
            IncompleteOptions = 1,
            OK = 0,
            WriteFile = 515,
            ReadFile = 514,
            Unknown = 256,
            // The alignment tool could not be made from the scale face (fiducial) markers (photo editor).
            OBImagerError_FIDUCIAL_MARKERS = 1082,
        }

        #region enums

        /// <summary>
        /// Mouse modes stored by the MouseMode property and sent as ints by FireMouseModeChanged.
        /// No member has the value 7, so casting 7 yields an unnamed Mouse value. The members from
        /// 24 to 29 extend the list after MouseSkewMedialLateral.
        /// </summary>
        public enum Mouse
        {
            MouseSkewMedialLateral = 23,
            MouseRotateTranslate = 22,
            MouseCreateSplineControlPoint = 21,
            MouseRotate = 20,
            MouseSelect = 19,
            MouseDragPatch = 18,
            MouseDeletePointsInBox = 17,
            MouseDeletePoint = 16,
            MouseRotateOverlayAboutSF1 = 15,
            MouseDragOverlay = 14,
            MouseClickZoom = 13,
            MouseSetMarkerPenColour = 12,
            MouseDragImage = 11,
            MouseLocalHistogram = 10,
            MouseRemoveNotches = 9,
            MouseDragPoint = 8,
            MouseSelectColour = 6,
            MouseZoomOut = 5,
            MouseZoom = 4,
            MousePaintBox = 3,
            MouseShade = 2,
            MousePaint = 1,
            MouseNone = 0,
            // The photo editor's own modes, which the engine's list above does not hold.
            SelectPan = 24,
            SetMarker = 25,
            MarkerCameraCalibration = 26,
            ViewContour = 27,
            AddNotch = 28,
            ZoomToFit = 29,
        }

        /// <summary>
        /// DrawStyle casts these values to int before passing them to the engine. No member is 0,
        /// so default(Style) has no name.
        /// </summary>
        public enum Style
        {
            Style3 = 3,
            Style2 = 2,
            Style1 = 1,
            // The photo editor's own drawing styles.
            Solid = 4,
            Curves = 5,
            Halo = 6,
            Contour = 7,
        }

        /// <summary>
        /// In AddMarker and SetMarkerDefPos, only NormalisedControlCoords (1) has bit 1 set, so the
        /// bit test there matches that member alone. 4, 2 and 0 reach the engine unchanged.
        /// </summary>
        public enum CoordinateSystem
        {
            ControlCoords = 4,
            NormalisedLeadBitmapCoords = 2,
            NormalisedControlCoords = 1,
            LeadBitmapCoords = 0,
        }

        /// <summary>
        /// Cast to int and handed unchanged to CBase_Rotate by Rotate. There is no zero member.
        /// </summary>
        public enum ClockwiseAngleCode
        {
            Rotate270Degrees = 3,
            Rotate180Degrees = 2,
            Rotate90Degrees = 1,
        }

        /// <summary>
        /// Every member except NoMirror is a distinct power of two, so OR-ing PatchUpper and
        /// XAxisMirror gives 5, which does not collide with any single option.
        /// </summary>
        public enum CreatePatchOption
        {
            PatchUpper = 4,
            XAxisMirror = 1,
            NoMirror = 0,
        }

        /// <summary>
        /// No member is 0, so an uninitialised value of this type matches neither option.
        /// </summary>
        public enum ContourIntersectOption
        {
            FindExtremePoints = 2,
            FindFirstAndLastPoints = 1,
        }

        /// <summary>
        /// Values run without gaps from 0 to 13. NoEntity is 0 and is therefore the default value.
        /// </summary>
        public enum Entity
        {
            SplineControl = 9,
            EdgePatchPolyLine = 8,
            EdgePatchHigh = 7,
            EdgePatchLow = 6,
            EdgePatchCentre = 5,
            Marker = 4,
            AlignmentToolRotate = 3,
            AlignmentToolTranslate = 2,
            Patch = 1,
            NoEntity = 0,
            // The edge patches' height handles of the photo editor.
            PatchMedialFlareHeight = 10,
            PatchLateralFlareHeight = 11,
            PatchMedialWastageHeight = 12,
            PatchLateralWastageHeight = 13,
        }

        //
        // Summary:
        //     OBI_FILTER OPTIONS
        [Flags]
        public enum ObjectFilter
        {
            //
            // Summary:
            //     Associate changes with the electrode points
            Electrodes = 512,
            //
            // Summary:
            //     Associate changes with the splines
            Splines = 256,
            //
            // Summary:
            //     Associate changes with the edge patch
            EdgePatch = 128,
            //
            // Summary:
            //     Associate changes with the alignment tool
            AlignmentTool = 64,
            //
            // Summary:
            //     Associate changes with the patches
            Patches = 32,
            //
            // Summary:
            //     Associate changes with the smoothed histogram
            HistoSmooth = 16,
            //
            // Summary:
            //     Associate changes with the original histogram
            HistoOriginal = 8,
            //
            // Summary:
            //     Associate changes with the contour
            Contour = 4,
            //
            // Summary:
            //     Associate changes with the markers
            Markers = 2,
            //
            // Summary:
            //     Associate changes with the lead bitmap
            LeadBitmap = 1
,
            //
            // Summary:
            //     No objects
            None = 0,
            //
            // Summary:
            //     The texts placed at the contour markers (photo editor)
            ContourMarkerText = 1024,
            //
            // Summary:
            //     The texts made for this session only (photo editor)
            ThisTimeTexts = 2048,
            //
            // Summary:
            //     The patches interpolated between the views (photo editor)
            InterpolatedPatches = 4096,
            //
            // Summary:
            //     The lines drawn on the calibration piece (photo editor)
            Lines = 8192
        }

        /// <summary>
        /// Each member is a distinct power of two, so options can be combined with a bitwise OR
        /// without ambiguity. The enum lacks the Flags attribute, so ToString on a combined value
        /// prints the bare number instead of the member names.
        /// </summary>
        public enum FindContourOption
        {
            BasicContourDetection = 2048,
            AdvancedPointReduction = 1024,
            BlueBackground = 512,
            RedMarks = 256,
            DebugPaintOnLeadBMP = 128,
            SmoothAfterSecondPass = 64,
            TwoPasses = 32,
            SmoothAfterFirstPass = 16,
            TrigColFromSectionGrad = 8,
            TrigColFromWholeImage = 4,
            BlurWorkingImage = 1,
            // The photo editor's own options.
            OBIM_SQUARISE_CONTOUR = 4096,
            ImageObjectColour = 8192,
            WhiteObjectOnBlackBackground = 16384,
            ConnectedWithProximalAreaThresholdCenterMarker = 32768,
            AutoPhoto = 65536,
            BackgroundThreshold = 131072,
            NegativeFirstDerivativeThreshold = 262144,
            ArrayFilter = 524288,
        }

        /// <summary>
        /// The three members are distinct bits (1, 2, 4), so they can be combined with a bitwise
        /// OR.
        /// </summary>
        public enum LoadContourFileOption
        {
            TTUpdateOldProximalAlignToolLength = 1,
            // The photo editor's own options.
            CompletionSave = 2,
            UnPackageAndLoad = 4,
        }

        #endregion enums

        #region delegates

        /// <summary>
        /// Carries the tracked point plus the RGB, HSV and lightness values that
        /// FireTrackingDataChanged packs into TrackingDataChangedEventArgs.
        /// </summary>
        public delegate void TrackingDataChangedEventHandler(object sender, TrackingDataChangedEventArgs tdc);
        public event TrackingDataChangedEventHandler TrackingDataChangedEvent;

        /// <summary>
        /// The handler is copied to a local before the null test, so a subscriber that detaches
        /// between the test and the call cannot cause a null invocation. With no subscribers, the
        /// event is silently dropped.
        /// </summary>
        protected void raise_TrackingDataChangedEvent(object sender, TrackingDataChangedEventArgs tdc)
        {
            TrackingDataChangedEventHandler handler = TrackingDataChangedEvent;
            if (handler != null)
            {
                handler(sender, tdc);
            }
        }

        public delegate void NewMarkerLocationEventHandler(object sender, NewMarkerLocationEventArgs nml);
        public event NewMarkerLocationEventHandler NewMarkerLocationEvent;

        /// <summary>
        /// Same copy-then-test-then-invoke sequence as raise_TrackingDataChangedEvent.
        /// </summary>
        protected void raise_NewMarkerLocationEvent(object sender, NewMarkerLocationEventArgs nml)
        {
            NewMarkerLocationEventHandler handler = NewMarkerLocationEvent;
            if (handler != null)
            {
                handler(sender, nml);
            }
        }

        public delegate void ContourPointDraggedEventHandler(object sender);
        public event ContourPointDraggedEventHandler ContourPointDraggedEvent;

        /// <summary>
        /// Takes no event args; listeners get only the sender.
        /// </summary>
        protected void raise_ContourPointDraggedEvent(object sender)
        {
            ContourPointDraggedEventHandler handler = ContourPointDraggedEvent;
            if (handler != null)
            {
                handler(sender);
            }
        }

        public delegate void ContourNotchRemovedEventHandler(object sender);
        public event ContourNotchRemovedEventHandler ContourNotchRemovedEvent;

        /// <summary>
        /// Same pattern as raise_ContourPointDraggedEvent, also without event args.
        /// </summary>
        protected void raise_ContourNotchRemovedEvent(object sender)
        {
            ContourNotchRemovedEventHandler handler = ContourNotchRemovedEvent;
            if (handler != null)
            {
                handler(sender);
            }
        }

        /// <summary>
        /// Shares PatchClickActivatedEventArgs with the edge-patch event, so a listener tells the
        /// two apart only by the event it subscribed to.
        /// </summary>
        public delegate void PatchClickActivatedHandler(object sender, PatchClickActivatedEventArgs pa);
        public event PatchClickActivatedHandler PatchClickActivatedEvent;

        protected void raise_PatchClickActivatedEvent(object sender, PatchClickActivatedEventArgs pa)
        {
            PatchClickActivatedHandler handler = PatchClickActivatedEvent;
            if (handler != null)
            {
                handler(sender, pa);
            }
        }

        public delegate void EdgePatchClickActivatedHandler(object sender, PatchClickActivatedEventArgs pa);
        public event EdgePatchClickActivatedHandler EdgePatchClickActivatedEvent;

        /// <summary>
        /// Same copy-then-invoke pattern, used for edge patches.
        /// </summary>
        protected void raise_EdgePatchClickActivatedEvent(object sender, PatchClickActivatedEventArgs pa)
        {
            EdgePatchClickActivatedHandler handler = EdgePatchClickActivatedEvent;
            if (handler != null)
            {
                handler(sender, pa);
            }
        }

        public delegate void MouseModeChangedHandler(object sender, MouseModeChangedEventArgs args);
        public event MouseModeChangedHandler MouseModeChangedEvent;

        /// <summary>
        /// Receives the old and new modes as ints, built by FireMouseModeChanged.
        /// </summary>
        protected void raise_MouseModeChangedEvent(object sender, MouseModeChangedEventArgs args)
        {
            MouseModeChangedHandler handler = MouseModeChangedEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        #endregion delegates


        #region variables

        /// <summary>
        /// Written by InvertHighlight and InvertRubberband. HighlightLargerThanCursor reads its
        /// highlight size.
        /// </summary>
        private OBImagerPaintState paintState;

        unsafe private NativeObject* password;
        private bool passwordOK;
        private bool started;
        /// <summary>
        /// Backing field for MouseMode. Writing the field directly skips the MouseModeChangedEvent.
        /// </summary>
        Mouse mouseMode;
        int mouseAction;
        unsafe CObArray* obImageArray;
        /// <summary>
        /// The engine object that the native calls act on. It may be null, and only some members
        /// check for that.
        /// </summary>
        unsafe COBImage* obImageActive;
        uint brushColor;
        /// <summary>
        /// RefreshForeground and RefreshActiveEntity set this to false around a synchronous Refresh
        /// and afterwards set it back to true.
        /// </summary>
        bool drawBackground;
        bool drawActiveEntity;
        int trackX;
        int trackY;
        int trackR;
        int trackG;
        int trackB;
        double hue;
        double saturation;
        double value;
        int lightness;
        double markerPenHue;
        double markerPenSaturation;
        double markerPenValue;
        unsafe HICON__* cursor;
        /// <summary>
        /// Exposed through ContourFilterAngle and stored exactly as given, with no range check or
        /// normalisation.
        /// </summary>
        int contourFilterAngleDegrees;
        unsafe CRect* contourFilterRect;
        unsafe CMarkerArr* originalMarkerArr;
        unsafe NativeSplineSet* originalSplines;
        /// <summary>
        /// Filled by DrawBackBuffer, drawn at the origin by OnPaint, and cloned by
        /// CaptureScreenshot. When it is null, the capture methods make a black bitmap instead.
        /// </summary>
        private Bitmap backBuffer;
        /// <summary>
        /// Maps a name to a Bitmap. The capture methods only replace entries whose key already
        /// exists, so a name must be added before it can be captured.
        /// </summary>
        private Hashtable Screenshots;
        private System.ComponentModel.Container components;


        unsafe NativeObject* onPaintOBImageActive;
        double onPaintZoomScaleCurrent;
        protected bool disposed;
        #endregion variables

		#region Methods

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// The back buffer is rebuilt and blitted at 0,0 without scaling before base.OnPaint runs,
        /// so Paint event subscribers draw on top of the finished image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawBackBuffer();
            e.Graphics.DrawImageUnscaled(backBuffer, 0, 0);
            base.OnPaint(e);
        }

        /// <summary>
        /// Only raises the highlight flag; the highlight rectangle itself is left unchanged.
        /// </summary>
        private void InvertHighlight()
        {
            paintState.drawHighlight = true;
        }

        /// <summary>
        /// True only when both sides exceed 8 pixels. For example, 9 by 20 gives true, but 8 by 100
        /// gives false.
        /// </summary>
        private bool HighlightLargerThanCursor()
        {
            bool isLarger = false;
            if (paintState.highlight.Width > 8 && paintState.highlight.Height > 8)
            {
                isLarger = true;
            }
            return isLarger;
        }

        /// <summary>
        /// Copies both end points into slots 0 and 1 of notchRemovalLine and sets the flag that
        /// marks the line for drawing.
        /// </summary>
        private void InvertRubberband(CPlusPlusTypes.OBImagerTypes.Vec2D lineStart, CPlusPlusTypes.OBImagerTypes.Vec2D lineEnd)
        {
            paintState.drawNotchRemovalLine = true;
            paintState.notchRemovalLine[0].x = lineStart.x;
            paintState.notchRemovalLine[0].y = lineStart.y;
            paintState.notchRemovalLine[1].x = lineEnd.x;
            paintState.notchRemovalLine[1].y = lineEnd.y;
        }

		/// <summary>
		/// Packs the point and the seven colour values into event args and raises them with this
		/// control as the sender.
		/// </summary>
		public void FireTrackingDataChanged(CPlusPlusTypes.OBImagerTypes.Vec2D trackPoint, double r, double g, double b, double h, double s, double v, double l)
		{
			TrackingDataChangedEventArgs tdc = new TrackingDataChangedEventArgs(trackPoint, r, g, b, h, s, v, l);
            raise_TrackingDataChangedEvent(this, tdc);
		}

		/// <summary>
		/// The marker type is forwarded as the raw ushort without checking it against the Landmark
		/// enum.
		/// </summary>
		public void FireNewMarkerLocation(ushort type, double x, double y)
        {
            NewMarkerLocationEventArgs nml = new NewMarkerLocationEventArgs(type, x, y);
            raise_NewMarkerLocationEvent(this, nml);
        }

        public void FireContourPointDragged()
        {
            raise_ContourPointDraggedEvent(this);
        }

        public void FireContourNotchRemoved()
        {
            raise_ContourNotchRemovedEvent(this);
        }

        /// <summary>
        /// Uses the same argument type as FireEdgePatchClickActivated but raises
        /// PatchClickActivatedEvent.
        /// </summary>
        public void FirePatchClickActivated(bool activated, string name)
        {
            PatchClickActivatedEventArgs pa = new PatchClickActivatedEventArgs(activated, name);
            raise_PatchClickActivatedEvent(this, pa);
        }

        public void FireEdgePatchClickActivated(bool activated, string name)
        {
            PatchClickActivatedEventArgs pa = new PatchClickActivatedEventArgs(activated, name);
            raise_EdgePatchClickActivatedEvent(this, pa);
        }

        /// <summary>
        /// Both modes are converted to int, so a listener receives raw numbers rather than Mouse
        /// values.
        /// </summary>
        public void FireMouseModeChanged(Mouse oldMouseMode, Mouse newMouseMode)
        {
            MouseModeChangedEventArgs args = new MouseModeChangedEventArgs((int)oldMouseMode, (int)newMouseMode);
            raise_MouseModeChangedEvent(this, args);
        }

        #endregion Methods

		#region properties

		/// <summary>
		/// Setting the current value again raises no event.
		/// </summary>
		public Mouse MouseMode
		{
			get
			{
				return mouseMode;
			}
			set
			{
				// The field is updated before the event fires, so handlers that read MouseMode
				// already see the new mode.
				Mouse old = mouseMode;
				mouseMode = value;
				if (old != value) FireMouseModeChanged(old, value);
			}
		}

        /// <summary>
        /// Set-only. The value is ignored while no image is active.
        /// </summary>
        unsafe public Style DrawStyle
        {
            set
            {
                if (obImageActive != null)
                {
                    OBImagerLib.COBImage_Set_DrawStyle(obImageActive, (int)value);
                }
            }
        }

        /// <summary>
        /// The format of the pictures the control saves (screenshots); the views keep their photos
        /// as they were loaded.
        /// </summary>
        public MELTAZA.ELNOREN.FileFormat FileFormat
        {
            set { }
        }

        /// <summary>
        /// Returns the running application's product version as reported by
        /// Application.ProductVersion.
        /// </summary>
        public string Version
		{
			get
			{
				return Application.ProductVersion.ToString();
			}
		}

        /// <summary>
        /// While no image is active, writes are ignored and reads return 10001 without raising an
        /// exception.
        /// </summary>
        unsafe public double Patch3DRadialHeight
        {
            get
            {
                if (obImageActive != null)
                {
                    return OBImagerLib.COBImage_Get_Radial3DPatchHeight(obImageActive);
                }
                else
                {
                    // No exception is thrown here, so callers must compare against 10001 to detect
                    // the missing image.
                    return 10001;
                }
            }
            set
            {
                if (obImageActive != null)
                {
                    OBImagerLib.COBImage_Set_Radial3DPatchHeight(obImageActive, value);
                }
            }
        }

        /// <summary>
        /// Read-only. Like Patch3DRadialHeight, it returns 10001 while no image is active.
        /// </summary>
        unsafe public double PixelsPerMM
        {
            get
            {
                if (obImageActive != null)
                {
                    return OBImagerLib.COBImage_Get_PixPerMM(obImageActive);
                }
                else
                {
                    return 10001;
                }
            }
        }

        /// <summary>
        /// Set-only. The value is ignored while no image is active.
        /// </summary>
        unsafe public double PatchLength
        {
            set
            {
                if (obImageActive != null)
                {
                    OBImagerLib.COBImage_Set_PatchLength(obImageActive, value);
                }
            }
        }

        /// <summary>
        /// Plain pass-through to contourFilterAngleDegrees with no validation.
        /// </summary>
        public int ContourFilterAngle
        {
            get { return contourFilterAngleDegrees; }
            set { contourFilterAngleDegrees = value; }
        }

        /// <summary>
        /// Forwards obImageActive without a null test and ignores any result code.
        /// </summary>
        unsafe public void Zoom(double Scale)
        {
            OBImagerLib.CBase_Zoom(obImageActive, Scale);
        }

        /// <summary>
        /// Normalised control coordinates are first scaled to control pixels. For example, with
        /// Width 400 and Height 300, the point (0.5, 0.25) becomes (200, 75) and is sent as
        /// ControlCoords (4). Other systems pass through unscaled.
        /// </summary>
        unsafe public void AddMarker(CoordinateSystem coordinateSystem, CPlusPlusTypes.OBImagerTypes.Landmark markerType, double posX, double posY)
        {
            if ((coordinateSystem & CoordinateSystem.NormalisedControlCoords) == CoordinateSystem.NormalisedControlCoords)
            {
                posX = Width * posX;
                posY = Height * posY;
                coordinateSystem = CoordinateSystem.ControlCoords;
            }
            // A non-zero code becomes an OBImagerException, so the marker is either added or the
            // call throws.
            int errorCode = OBImagerLib.COBImage_AddMarkerToMarkerArray(obImageActive, (int)coordinateSystem, (int)markerType, posX, posY);
            if (errorCode != 0)
            {
                throw new OBImagerException(IntToString(errorCode));
            }
        }

        /// <summary>
        /// Uses the same normalised-to-control conversion as AddMarker. Tolerance is passed on
        /// unscaled, even when the position was scaled.
        /// </summary>
        unsafe public void SetMarkerDefPos(CoordinateSystem coordinateSystem, CPlusPlusTypes.OBImagerTypes.Landmark markerType, double PosX, double PosY, double Tolerance)
        {
            if ((coordinateSystem & CoordinateSystem.NormalisedControlCoords) == CoordinateSystem.NormalisedControlCoords)
            {
                PosX = Width * PosX;
                PosY = Height * PosY;
                coordinateSystem = CoordinateSystem.ControlCoords;
            }
            int errorCode = OBImagerLib.COBImage_SetMarkerDefaultPos(obImageActive, (int)coordinateSystem, (int)markerType, PosX, PosY, Tolerance);
            if (errorCode != 0)
            {
                throw new OBImagerException(IntToString(errorCode));
            }
        }

        /// <summary>
        /// Redraws with all flags left at their current values; Refresh repaints synchronously
        /// before returning.
        /// </summary>
        public void RefreshAll()
        {
            this.Refresh();
        }

        /// <summary>
        /// Because Refresh paints before it returns, that paint pass sees drawBackground as false.
        /// The flag is then set to true, not restored to whatever it held before.
        /// </summary>
        public void RefreshForeground()
        {
            drawBackground = false;
            this.Refresh();
            drawBackground = true;
        }

        /// <summary>
        /// Stores a backbuffer with a desired name inside a hashtable so it can be used later with GetLastScreenshot method
        /// It is recommended to call this after Refresh() or Paint() procedures to have the displayed backbuffer.
        /// </summary>
        public Bitmap CaptureScreenshot(string name)
        {
            Bitmap bmp = null;

            // An unknown name is neither stored nor drawn, and the method returns null.
            if (Screenshots.ContainsKey(name))
            {
                // The previous bitmap is disposed first, so any reference a caller still holds
                // from GetLastScreenshot becomes unusable.
                if (Screenshots[name] != null)
                    (Screenshots[name] as Bitmap).Dispose();

                // Active is switched to the requested name only while the back buffer is redrawn,
                // then put back.
                string pref_empno_key = Active;
                Active = name;

                DrawBackBuffer();

                // Active is restored before the clone, but the buffer still holds the image drawn
                // under the requested name, so the copy reflects that name.
                Active = pref_empno_key;
                if (backBuffer != null)
                {
                    bmp = backBuffer.Clone() as Bitmap;
                    Screenshots[name] = bmp;
                }
                else //empty screenshot covered mostly in console application
                {
                    // With no back buffer, a black bitmap the size of the control is stored and
                    // returned instead.
                    bmp = new Bitmap(Width, Height);
                    Graphics gp = Graphics.FromImage(bmp);

                    Color awesomeBlue = Color.Black; 

                    gp.FillRectangle(new SolidBrush(awesomeBlue), 0, 0,Width, Height);
                    Screenshots[name] = bmp;

                    gp.Dispose();
                }
            }

            return bmp;
        }

        /// <summary>
        /// Stores a backbuffer with an internal name associated to Active overlay so it can be used later with GetLastScreenshot method
        /// It is recommended to call this after Refresh() or Paint() procedures to have the displayed backbuffer.
        /// </summary>
        public Bitmap CaptureScreenshot()
        {
            Bitmap bmp = null;

            // Keyed by the current Active name. As in the named overload, nothing happens unless
            // that key already exists.
            if (Screenshots.ContainsKey(Active))
            {
                if (Screenshots[Active] != null)
                    (Screenshots[Active] as Bitmap).Dispose();

                // When Active is empty, no redraw occurs and whatever the back buffer currently
                // holds is copied.
                if (Active != String.Empty)
                {
                    DrawBackBuffer();
                }

                if (backBuffer != null)
                {
                    bmp = backBuffer.Clone() as Bitmap;
                    Screenshots[Active] = bmp;
                }
                else //empty screenshot covered mostly in console application
                {
                    bmp = new Bitmap(Width, Height);
                    Graphics gp = Graphics.FromImage(bmp);

                    Color awesomeBlue = Color.Black; 

                    gp.FillRectangle(new SolidBrush(awesomeBlue), 0, 0, Width, Height);
                    Screenshots[Active] = bmp;

                    gp.Dispose();
                }
            }

            return bmp;
        }

        /// <summary>
        /// Returns a last screenshot from the Hashtable with a matching name or a null value if this overlay wasn't captured before.
        /// </summary>
        public Bitmap GetLastScreenshot(string name)
        {
            // Returns null both for an unknown name and for a key stored with a null value. The
            // bitmap returned is the stored instance, not a copy.
            Bitmap shot = null;
            if (Screenshots.ContainsKey(name))
            {
                shot = Screenshots[name] as Bitmap;
            }
            return shot;
        }

        /// <summary>
        /// Both flags change only for the duration of one synchronous Refresh. Afterwards
        /// drawActiveEntity is set to false and drawBackground to true.
        /// </summary>
        public void RefreshActiveEntity()
        {
            drawActiveEntity = true;
            drawBackground = false;
            this.Refresh();
            drawBackground = true;
            drawActiveEntity = false;
        }

        /// <summary>deletes the selected control point */</summary>
        unsafe public void DeleteSelectedContourPoint()
        {
            OBImagerLib.CContour_Delete_Selected(obImageActive);
        }

        unsafe public void SetEdgePatchZLengthBelow(double length)
        {
            // Any non-zero engine code is raised as an OBImagerException carrying IntToString's
            // text.
            int errorCode = OBImagerLib.CEdgePatch_Set_ZLengthBelow(obImageActive, length);
            if (errorCode != 0)
            {
                throw new OBImagerException(IntToString(errorCode));
            }
        }

        unsafe public void SetEdgePatchZLengthAbove(double length)
        {
            // Same error handling as SetEdgePatchZLengthBelow.
            int errorCode = OBImagerLib.CEdgePatch_Set_ZLengthAbove(obImageActive, length);
            if (errorCode != 0)
            {
                throw new OBImagerException(IntToString(errorCode));
            }
        }

        unsafe public void UpdateEdgePatch()
        {
            // Any result of the native update is discarded.
            OBImagerLib.CEdgePatch_Update_Shape(obImageActive);
        }

        unsafe public double PixelsBelowThreshold(int Threshold)
        {
            // Threshold is narrowed to short. In the default unchecked context, values beyond
            // 32767 wrap; for example, 40000 becomes -25536.
            return OBImagerLib.COBImage_GetPixelBelowThreshold(obImageActive, (short)Threshold);
        }

        unsafe public void CalibrationPieceAddLines(double offset1AlongPieceMM, double offset2AlongPieceMM, double offsetPerpPieceMM, double lineLengthMM, int pixelWidth, Color colour)
        {
            // pixelWidth is narrowed to short in the same way. Only the colour's R, G and B bytes
            // are sent, so its alpha is dropped.
            int errorCode = OBImagerLib.COBImage_CalibrationPieceAddLines(obImageActive, offset1AlongPieceMM, offset2AlongPieceMM, offsetPerpPieceMM, lineLengthMM, (short)pixelWidth, colour.R, colour.G, colour.B);
            if (errorCode != 0)
            {
                throw new OBImagerException(IntToString(errorCode));
            }
        }

        unsafe public void OverlayMirror(CPlusPlusTypes.Axis2D mirrorAxis)
        {
            // While no image is active, the mirror is silently skipped and no exception is thrown.
            if (obImageActive != null)
            {
                int errorCode = OBImagerLib.COBImage_Mirror(obImageActive, (int)mirrorAxis);
                if (errorCode != 0)
                {
                    throw new OBImagerException(IntToString(errorCode));
                }
            }
        }

        unsafe public bool OverlayChangedSinceLoad()
        {
            if (obImageActive != null)
            {
                // Any non-zero engine result counts as changed. With no active image, the method
                // reports false.
                bool changed = OBImagerLib.COBImage_OverlayChangedSinceLoad(obImageActive) == 0 ? false : true;
                return changed;
            }
            return false;
        }

        unsafe public void Rotate(ClockwiseAngleCode clockwiseAngleCode)
        {
            // Silently skipped while no image is active; a non-zero return code is raised as an
            // OBImagerException.
            if (obImageActive != null)
            {
                int retVal = OBImagerLib.CBase_Rotate(obImageActive, (int)clockwiseAngleCode);
                if (retVal != 0)
                {
                    throw new OBImagerException(IntToString(retVal));
                }
            }
        }

        unsafe public bool EdgePatchExists()
        {
            // A null active image counts as having no edge patch, and the engine is not called.
            if (obImageActive == null)
            {
                return false;
            }
            bool edgePatchExists = OBImagerLib.COBImage_Get_EdgePatchExists(obImageActive) == 0 ? false : true;
            return edgePatchExists;
        }

        #region Copy from CObArray. CObArray is not a CAFS type, so I hacked out the functions I needed.

        public void set_StringComment(int index, string newValue)
        {
        }

        #endregion  //Copy from CObARray

        #region DrawShapes

        /// <summary>
        /// The corners are sorted first, so the arguments may be given in either order. arcSize is
        /// the diameter of each corner arc, and the straight edges stop half of it in from the
        /// corners.
        /// </summary>
        public void DrawRoundedRectangle(Graphics g, Pen pen, int left, int top, int right, int bottom, int arcSize)
        {
            //sort out ordinates
            if (left > right)
            {
                int temp = left;
                left = right;
                right = temp;
            }

            if (top > bottom)
            {
                int temp = top;
                top = bottom;
                bottom = temp;
            }

            // Example: left 10, top 20, right 110, bottom 70 and arcSize 20 give arcRadius 10. The
            // upper and lower lines then run from x 20 to 100, and the side lines from y 30 to 60.
            int arcRadius = arcSize / 2;
            g.DrawArc(pen, left, top, arcSize, arcSize, 180, 90);     //Upper Left Corner
            // The right-hand arcs start at right - arcSize - 1 (89 in the example). The same x is
            // reused for the lower-right arc.
            int x = right - arcSize - 1;
            g.DrawArc(pen, x, top, arcSize, arcSize, 270, 90);    //Upper Right Corner
            int lastX = right - arcRadius;
            int y = bottom - arcSize - 1;
            g.DrawArc(pen, x, y, arcSize, arcSize, 0, 90);    //Lower Right Corner
            x = left;
            g.DrawArc(pen, x, y, arcSize, arcSize, 90, 90);    //Lower Left Corner
            // x now becomes the start of the horizontal lines (left + arcRadius) and is reused for
            // the lower line.
            x = arcRadius + left;
            g.DrawLine(pen, x, top, lastX, top);  //Upper Line

            int lastY = bottom - arcRadius;
            g.DrawLine(pen, right, arcRadius + top, right, lastY);   //Right line
            g.DrawLine(pen, lastX, bottom, x, bottom);  //Lower Line
            g.DrawLine(pen, left, lastY, left, arcRadius + top);  //Left Line
        }

        /// <summary>
        /// Rectangle.Right and Bottom equal X+Width and Y+Height and are passed on unchanged, so
        /// the right and bottom edges are drawn at those values.
        /// </summary>
        public void DrawRoundedRectangle(Graphics g, Pen pen, Rectangle rectangle, int arcSize)
        {
            DrawRoundedRectangle(g, pen, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, arcSize);
        }

        /// <summary>
        /// Coordinates are truncated to int. A 6-pixel circle is centred on each end point, and the
        /// line joins the two ends.
        /// </summary>
        public void DrawNotchRemovalTool(Graphics g, Pen pen, CPlusPlusTypes.OBImagerTypes.Vec2D pointStart, CPlusPlusTypes.OBImagerTypes.Vec2D pointEnd)
        {
            g.DrawLine(pen, (int)pointStart.x, (int)pointStart.y, (int)pointEnd.x, (int)pointEnd.y);
            g.DrawEllipse(pen, (int)pointStart.x - 3, (int)pointStart.y - 3, 6, 6);
            g.DrawEllipse(pen, (int)pointEnd.x - 3, (int)pointEnd.y - 3, 6, 6);
        }

        #endregion

        #endregion properties

        /// <summary>
        /// Finalization is suppressed before Dispose(false) runs, so the finalizer will not call
        /// Dispose again afterwards. False is the argument the standard dispose pattern uses for
        /// the path that leaves managed members alone.
        /// </summary>
        public void ReleaseResources()
        {
            GC.SuppressFinalize(this);
            Dispose(false);
        }
    }
}

#region tmp

/// <summary>
/// Opaque value type with sequential layout and a declared size of 27 bytes. Its contents are
/// accessible only as raw memory. The NativeBlock structs that follow differ only in their declared
/// size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 27)]
[DebugInfoInPDB]
[UnsafeValueType]
[NativeCppClass]
[MiscellaneousBits(65)]
internal struct NativeBlock27
{
    /// <summary>
    /// Only the first eight bytes are reachable through this field; the rest of the declared size
    /// is unnamed storage.
    /// </summary>
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[DebugInfoInPDB]
[UnsafeValueType]
[NativeCppClass]
[MiscellaneousBits(65)]
internal struct NativeBlock28
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 29)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct NativeBlock29
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 30)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct NativeBlock30
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 31)]
[NativeCppClass]
[MiscellaneousBits(65)]
[UnsafeValueType]
[DebugInfoInPDB]
internal struct NativeBlock31
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
[UnsafeValueType]
internal struct NativeBlock32
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 33)]
[UnsafeValueType]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(65)]
internal struct NativeBlock33
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 34)]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock34
{
    private long data;
}

[UnsafeValueType]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 35)]
internal struct NativeBlock35
{
    private long data;
}
/// <summary>
/// Same opaque layout as the smaller blocks, with a declared size of 116 bytes.
/// </summary>
[UnsafeValueType]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 116)]
internal struct NativeBlock116
{
    private long data;
}

/// <summary>
/// Declared size of 120 bytes; as in the other blocks, only the leading long is named.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 120)]
[MiscellaneousBits(65)]
[NativeCppClass]
[DebugInfoInPDB]
[UnsafeValueType]
internal struct NativeBlock120
{
    private long data;
}

#endregion
