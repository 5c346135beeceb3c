/*
 * A WinForms control that shows a DynamicImageObject and sends each mouse event down one of
 * several paths, checked in a fixed order: the active special tool, then the active cosmetic mode,
 * then hit-tested implant, calibration and annotation objects, and finally the base control. A
 * Matrix in Transform maps image coordinates to client pixels. Its scale elements and offsets give
 * the view rectangles used for hit tests and repaint regions. Assigning DIO writes the current
 * annotations back into DexImage and detaches the old object's handlers before it attaches the new
 * object and loads its annotations. The line density graph tool takes two clicks, shows a modal
 * graph dialog, and repaints its markers as the dialog's current point moves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.Calibration;
using RalraTra.Unified_Core.CustomCursors;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.Implants;


namespace RalraTra.Unified_Core
{
	[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public partial class DIOViewer : UserControl
	{
		#region Fields

		private const float EllipseWidth = 12f;

		private const float SmileObjectViewportInflation = 1.2f;

		private const double Rotate3DMaxTwist = 25.0;

		private const double Rotate3DMouseRes = 4.0;

		private const float CloneCrossDiameter = 12f;

		public const string DexisAnnotationDelimiter = "\a";

		public const double WhitenToleranceMin = -0.75;

		public const double WhitenToleranceMax = 0.75;

		public const double WhitenToleranceDetect = 0.75;

		public const double WhitenTolerancePrecision = 0.005;

		public const int WhitenInitialAmount = 25;

		private const float AntiAliasInflation = 2f;

		private const float FrameWidth = 2f;

		private const float HandleLength = 25f;

		private const float HitTestTolerance = 4f;

		/// <summary>
		/// Win32 extended style bit that marks a window as a container for tab navigation;
		/// CreateParams removes it from the style this control is created with.
		/// </summary>
		private const int WS_EX_CONTROLPARENT = 0x00010000;

		DynamicImageObject _dio;
		/// <summary>
		/// Set on a right press over an implant, calibration or annotation object and cleared on
		/// the matching right release; DenyContextMenu exposes it for whoever decides whether to
		/// show a context menu.
		/// </summary>
		bool _denyContextMenu = false;

		private Bitmap _selectionMask;

		private Bitmap _pullMask;

		private Bitmap _pullSource;

		private Bitmap _specialToolBitmap;

		private ToolTip toolTip;

		private bool _gridMode;

		private MeasurementCalibrationForm _measurementCalibrationDialog;

		private bool _regionSelected;

		private string _toolTipText;

		private Point _toolTipPoint;

		private TextureBrush _drawBrush;

		private Bitmap _rotate3DClipMaskSource;

		private Bitmap _rotate3DMaskSource;

		private Bitmap _rotate3DObjectSource;

		private Color _annotationForegroundColor;

		private int _annotationPenSize;

		private IAnnotation _annotationSelected;

		private Bitmap _whitenMask;

		private Bitmap _clearCommitBackup;

		private Bitmap _commitBackup;

		private Bitmap _objectBitmap;

		private Bitmap _objectClipMask;

		private Bitmap _objectMask;

		private Bitmap _objectOriginal;

		private Pen _maskDrawPen;

		private Pen _maskErasePen;

		private LineDensityGraphForm _lineDensityGraphDialog = null;

		/// <summary>
		/// Starts as the identity matrix, so image and client coordinates match until something
		/// replaces it.
		/// </summary>
		private Matrix _transform = new Matrix();

		private bool _useHighQualityPaint = true;

		/// <summary>
		/// Set only when a cosmetic-mode press lands inside the image, and cleared on mouse up in
		/// cosmetic mode; while a button is held, mouse moves reach the cosmetic handler only if
		/// this is true.
		/// </summary>
		private bool _cosmeticMouseDown = false;

		private BlendModes _blendMode = BlendModes.None;

		private float _blendPercent = 0.5f;

		private SelectionModes _selectionMode = SelectionModes.None;

		private RectangleSelectionModes _rectangleSelectionMode = RectangleSelectionModes.None;

		private RectangleAdjustmentModes _rectangleAdjustmentMode = RectangleAdjustmentModes.None;

		private GraphicsPath _selectionPath = new GraphicsPath();

		private bool _selectionOverlayShown = false;

		private bool _dontResetSelectionMask = false;

		private Point _fullImageCrossPoint = Point.Empty;

		private PointF _rubberbandStartPoint = PointF.Empty;

		private PointF _rubberbandEndPoint = PointF.Empty;

		private List<PointF> _polygonSelectionPoints = new List<PointF>();

		private RectangleF _selectionRectangle = RectangleF.Empty;

		private PullModes _pullMode = PullModes.None;

		private SpecialToolModes _specialToolMode = SpecialToolModes.None;

		/// <summary>
		/// PointF.Empty means "not yet picked" for the line density tool, so a picked point equal
		/// to (0,0) reads as unset.
		/// </summary>
		private PointF _lineStartPoint = PointF.Empty;

		/// <summary>
		/// Stays Empty while the user is still choosing the second point; the move and paint code
		/// use the rubberband end point until this is set.
		/// </summary>
		private PointF _lineEndPoint = PointF.Empty;

		private IContainer components = null;

		private EllipseF _activeEllipseF = new EllipseF();

		private bool _ellipseRubberbandMode = true;

		private CalibrationModes _calibrationMode = CalibrationModes.Visible;

		private PseudoColorModes _pseudoColorMode = PseudoColorModes.None;

		private int _redGreenThreshold = 128;

		private int _greenRedThreshold = 128;

		private int _colorWheelThreshold = 0;

		private List<int> _pseudoColorUndo = new List<int>();

		private List<int> _pseudoColorRedo = new List<int>();

		private readonly List<Spot> _spotlightSpots = new List<Spot>();

		private readonly List<Spot[]> _spotlightUndo = new List<Spot[]>();

		private readonly List<Spot[]> _spotlightRedo = new List<Spot[]>();

		private SpotlightRegionModes _spotlightRegionMode = SpotlightRegionModes.None;

		private bool _densityMeasurementComplete = false;

		/// <summary>
		/// Ticks every 3000 ms once started; it is set up in the constructor and disposed in
		/// Dispose.
		/// </summary>
		private readonly Timer _toolTipTimer = new Timer();

		private ImplantModes _implantMode = ImplantModes.Visible;

		private DrawModes _drawMode = DrawModes.None;

		private Color _drawColor = Color.Red;

		private int _drawTransparency = 255;

		private PointF _drawStartPoint = PointF.Empty;

		private PointF _drawEndPoint = PointF.Empty;

		private CopyReshapeModes _copyReshapeMode = CopyReshapeModes.None;

		private MoveSizeRotateModes _moveSizeRotateMode = MoveSizeRotateModes.None;

		private Rotate3DModes _rotate3DMode = Rotate3DModes.None;

		private PointF _rotate3DStartPoint = PointF.Empty;

		/// The x and y members are offsets.
		private SizeF _moveObjectOffset = new SizeF(0f, 0f);

		private Rotate3DModes _rotate3DLastMode = Rotate3DModes.None;

		private CloneModes _cloneMode = CloneModes.None;

		private PointF _cloneStartPoint = PointF.Empty;

		private PointF _cloneCurrentPoint = PointF.Empty;

		private SizeF _cloneStartOffset = SizeF.Empty;

		private readonly List<IAnnotation> _annotations = new List<IAnnotation>();

		private AnnotationModes _annotationMode = AnnotationModes.Visible;

		private PointF _pointKeyboardCursor = PointF.Empty;

		private double _annotationScaleRatio = 1.0;

		private WhitenModes _whitenMode = WhitenModes.None;

		private GraphicsPath _whitenPath = new GraphicsPath();

		private WhitenValues _lastWhitenValues = null;

		private WhitenValues _whitenValues = new WhitenValues();

		private double _whitenAutoDetectTolerance = 0.0;

		private CosmeticModes _cosmeticMode = CosmeticModes.None;

		private int _allowCosmeticPaint = 0;

		private bool _halfAlphaOnCopyReshape = false;

		private bool _showGrayOverlay = false;

		private bool _showSelectionOverlay = false;

		private bool _viewportSelection = false;

		private bool _inverseSelection = false;

		private BrushTypes _brushType = BrushTypes.Round;

		private BrushSizes _brushSize = BrushSizes.Size5;

		private Matrix _objectTransform = new Matrix();

		private XForm _xform = new XForm();

		private List<CosmeticSnapshot> _cosmeticUndo = new List<CosmeticSnapshot>();

		private List<CosmeticSnapshot> _cosmeticRedo = new List<CosmeticSnapshot>();
		#endregion

		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[BrowsableAttribute(false)]
		public LineDensityGraphForm LineDensityGraphDialog
		{
			get
			{
				//NCrunch: no coverage start
				return _lineDensityGraphDialog;
				//NCrunch: no coverage end
			}
			set
			{
				//NCrunch: no coverage start
				_lineDensityGraphDialog = value;
				//NCrunch: no coverage end
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		public DIOViewer()
		{
			SpotSize = SpotSizes.Size5;
			// ResizeRedraw repaints the whole control on every resize, because the image placement
			// depends on the client size.
			SetStyle(ControlStyles.ResizeRedraw, true);
			UpdateStyles();
			InitializeComponent();
			// These three are static events reached through the type name, so they would hold a
			// reference to this control beyond its life; Dispose unsubscribes the same three
			// handlers.
			CalibrationLine.CalibrationEvent += OnCalibrationEvent;
			CalibrationEllipse.CalibrationEvent += OnCalibrationEvent;
			ImplantInstance.ImplantEvent += OnImplantEvent;
			_toolTipTimer.Interval = 3000;
			_toolTipTimer.Tick += OnToolTipTimer;
			TabStop = false;
		}

		/// <summary>
		/// Static, so a subscriber hears clicks from every viewer instance; the sender argument
		/// tells them apart.
		/// </summary>
		public static event EventHandler<ElementClickedEventArgs> ElementClickedEvent;

		public event ItemDragEventHandler ItemDrag;

		public event EventHandler<ArrowKeyEventArgs> ArrowKeyPressed;

		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[BrowsableAttribute(false)]
		public DynamicImageObject DIO
		{
			get
			{
				//NCrunch: no coverage start
				return _dio;
				//NCrunch: no coverage end
			}
			set
			{
				// Before the old object is dropped, its annotations are serialized back into
				// DexImage using the image's orientation and whether its category needs a flipped
				// view.
				if (_dio != null)
				{
					if (DexImage != null)
					{
						try
						{
							DexImage.Annotations = SerializeAnnotations(DexImage.Orientation, DEXISPreferences.DEXIS.NeedsFlippedView(DexImage.ImageCategory));
						}
						catch (ImplantException e)
						{
							// A cancelled serialization is swallowed so the swap still goes ahead;
							// any other ImplantException aborts the assignment and leaves the old
							// object attached.
							if (e.Cause != ImplantException.Causes.SerializationCancelled)
								throw;
						}
					}
					// The in-memory annotations and the old object's overlays are cleared and its
					// handlers detached, so events from it no longer reach this control.
					_annotations.Clear();
					_dio.ClearOverlays();
					_dio.ImageReferenceChanged -= DIO_ImageReferenceChanged;
					_dio.Undo -= DIO_Undo;
					_dio.Redo -= DIO_Redo;
					_dio.Restore -= DIO_Restore;
					_dio.ImplantsEvent -= OnImplantsEvent;
				}
				_dio = value;
				if (_dio != null)
				{
					//NCrunch: no coverage start
					_dio.ImageReferenceChanged += DIO_ImageReferenceChanged;
					_dio.Undo += DIO_Undo;
					_dio.Redo += DIO_Redo;
					_dio.Restore += DIO_Restore;
					_dio.ImplantsEvent += OnImplantsEvent;
					// Annotations come from whatever DexImage holds at this moment and are read
					// with that image's orientation.
					if (DexImage != null)
						LoadAnnotations(DexImage.Annotations, DexImage.Orientation);
					//NCrunch: no coverage end
				}
				// Repaints whether the new value is an object or null.
				Invalidate();
			}
		}

		[BrowsableAttribute(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public DexImage DexImage { get; set; }

		[BrowsableAttribute(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public bool UseHighQualityPaint
		{
			get
			{
				return _useHighQualityPaint;
			}
			set
			{
				_useHighQualityPaint = value;
			}
		}

		[BrowsableAttribute(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public bool ShowMagnifyCursor { get; set; }

		public bool ThumbnailMode { get; set; }

		/// <summary>
		/// Used to transform logical coordinates to physical coordinates (and vice-versa).
		/// </summary>
		[BrowsableAttribute(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		private Matrix Transform
		{
			get
			{
				return _transform;
			}
			set
			{
				_transform = value;
			}
		}

		/// <summary>
		/// Selectively turning off extended styles for the view provides a faster
		/// rendering path.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// Clears just the one bit with AND NOT and keeps every other extended style from
				// the base class.
				createParams.ExStyle &= ~WS_EX_CONTROLPARENT;
				return createParams;
			}
		}

		private float CurrentXScaleFactor
		{
			get
			{
				//NCrunch: no coverage start
				var result = Transform.Elements[0];
				return result;
				//NCrunch: no coverage end
			}
		}

		private float CurrentYScaleFactor
		{
			get
			{
				//NCrunch: no coverage start
				return Transform.Elements[3];
				//NCrunch: no coverage end
			}
		}

		private RectangleF LogicalViewRectangle
		{
			get
			{
				RectangleF left = RectangleF.Empty;
				if (_dio != null)
				{
					// The client offset divided by the scale gives the offset in image units,
					// while width and height stay in image pixels. Example: OffsetX 100 at scale 2
					// gives X 50. Returns Empty when no DIO is set.
					left = new RectangleF(
						Transform.OffsetX / CurrentXScaleFactor,
						Transform.OffsetY / CurrentYScaleFactor,
						(float)_dio.ProcessedImage.Width,
						(float)_dio.ProcessedImage.Height);
				}
				return left;
			}
		}

		private Rectangle PhysicalViewRectangle
		{
			get
			{
				RectangleF left = RectangleF.Empty;
				if (_dio != null)
				{
					// Client-pixel bounds of the drawn image. Example: a 1000x800 image at scale
					// 0.5 with offset (20,10) gives (20,10,500,400), rounded to whole pixels.
					// OnMouseDown uses this to require special-tool and cosmetic clicks to land on
					// the image.
					left = new RectangleF(
						Transform.OffsetX,
						Transform.OffsetY,
						(float)_dio.ProcessedImage.Width * CurrentXScaleFactor,
						(float)_dio.ProcessedImage.Height * CurrentYScaleFactor);
				}
				return Rectangle.Round(left);
			}
		}

		public Image PaintToImage()
		{
			// Renders through the same paint handler as the screen into a 32bpp RGB bitmap of the
			// client size, which the caller then owns; a zero-sized client area makes the Bitmap
			// constructor throw.
			var image = new Bitmap(ClientSize.Width, ClientSize.Height, PixelFormat.Format32bppRgb);

			using (Graphics graphics = Graphics.FromImage(image))
			{
				var pe = new PaintEventArgs(graphics, ClientRectangle);
				DIOViewer_Paint(this, pe);
			}

			return image;
		}

		/// <summary>
		///     When the ElementClickedEvent happens, anyone listening for the custom event is notified, and passes its arguments to any interested subscribers
		/// </summary>
		/// <param name="elementType"></param>
		/// <param name="e"></param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		protected void FireElementClickedEvent(ElementClickedEventArgs.ElementTypes elementType, MouseEventArgs e)
		{
			// Copying the delegate to a local means a subscriber removed between the null check
			// and the call cannot cause a null invocation.
			EventHandler<ElementClickedEventArgs> handler = ElementClickedEvent;
			if (handler != null)
			{
				handler(this, new ElementClickedEventArgs(elementType, e));
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CalibrationLine.CalibrationEvent -= OnCalibrationEvent;
				CalibrationEllipse.CalibrationEvent -= OnCalibrationEvent;
				ImplantInstance.ImplantEvent -= OnImplantEvent;
				if (_dio != null)
				{
					_dio.ImplantsEvent -= OnImplantsEvent;
					// Once assigned, the DIO is disposed with the control, so a caller must not
					// keep using it after disposal.
					_dio.Dispose();
				}
				ImplantFactory.Instance.CollectGarbage();
				if (_toolTipTimer != null)
					_toolTipTimer.Dispose();
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		public bool DenyContextMenu
		{
			get
			{
				return _denyContextMenu;
			}
		}

		/// <summary>
		/// Invoked when the user clicks the view.
		/// </summary>
		/// <param name="e">Information passed when the MouseDown is raised.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			MouseEventArgs translatedEvent;

			// A special tool or cosmetic mode claims the press only when it lands inside the
			// image; a press outside falls through to the object hit tests and then to the base
			// handler.
			if (SpecialToolMode != SpecialToolModes.None && PhysicalViewRectangle.Contains(e.Location))
			{
				SpecialToolMouseDownFunction(e);
			}
			else if (CosmeticMode != CosmeticModes.None && PhysicalViewRectangle.Contains(e.Location))
			{
				_cosmeticMouseDown = true;
				CosmeticMouseDownFunction(e);
			}
			else if (!ThumbnailMode && (ImplantHitTest(e) || CalibrationObjHitTest(e) || AnnotationObjHitTest(e)))
			{
				switch (e.Button)
				{
					case MouseButtons.Left:
						// The object handlers receive a copy of the event with its button set to
						// None. All three run whichever one was hit, so each must check for its
						// own hit.
						translatedEvent = new MouseEventArgs(MouseButtons.None, e.Clicks, e.X, e.Y, e.Delta);
						ImplantMouseDownFunction(translatedEvent);
						CalibrationMouseDownFunction(translatedEvent);
						AnnotationMouseDownFunction(translatedEvent);
						break;
					case MouseButtons.Right:
						// A right press over an object only sets the flag and skips base handling;
						// the elements clicked event is raised on release in OnMouseUp.
						_denyContextMenu = true;
						break;
				}
			}
			else
				base.OnMouseDown(e);
		}

		private void DIOViewer_MouseLeave(object sender, EventArgs e)
		{
			if (SpecialToolMode != SpecialToolModes.None)
			{
				if (SpecialToolMode != SpecialToolModes.None)
					SpecialToolMouseLeaveFunction();
			}
			if (CosmeticMode != CosmeticModes.None)
			{
				// On leaving the control, the trackers for the full-image cross and the clone
				// cursor point get an Empty point, so their on-image indicators stop following the
				// mouse.
				switch (CosmeticMode)
				{
					case CosmeticModes.Selection:
						if (SelectionMode == SelectionModes.RectangleSelection && _rectangleSelectionMode == RectangleSelectionModes.FullImageCross)
							UpdateFullImageCrossCursor(Point.Empty);
						break;
					case CosmeticModes.Clone:
						if (CloneMode == CloneModes.CloneFromCurrent || CloneMode == CloneModes.CloneFromOriginal)
							UpdateCloneCurrentPoint(PointF.Empty);
						break;
				}
			}
		}

		/// <summary>
		/// Invoked when the user moves the mouse within the view.
		/// </summary>
		/// <param name="e">Information passed when the MouseMove is raised.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void DIOViewer_MouseMove(object sender, MouseEventArgs e)
		{
			if (SpecialToolMode != SpecialToolModes.None)
				SpecialToolMouseMoveFunction(e);
			else if (CosmeticMode != CosmeticModes.None)
			{
				// Moves with no button are always forwarded so hover feedback works, but drags
				// reach the cosmetic handler only if the press began inside the image.
				if(e.Button == MouseButtons.None || _cosmeticMouseDown)
					CosmeticMouseMoveFunction(e);
			}
			else if (!ThumbnailMode)
			{
				// No button - change the cursor if over an object.
				if (e.Button == MouseButtons.Left && _dio != null && ItemDrag != null)
					ItemDrag(this, new ItemDragEventArgs(MouseButtons.Left));
				else if (e.Button == MouseButtons.None)
					Cursor = (ImplantHitTest(e) || CalibrationObjHitTest(e) || AnnotationObjHitTest(e)) ? Cursors.Hand : ShowMagnifyCursor ? GetCursor.Magnify : Cursors.Default;
			}
		}

		/// <summary>
		/// Invoked when the mouse is released within the view.
		/// </summary>
		/// <param name="e">Information passed when the MouseUp is raised.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (SpecialToolMode != SpecialToolModes.None)
				SpecialToolMouseUpFunction(e);
			else if (CosmeticMode != CosmeticModes.None)
			{
				switch (CosmeticMode)
				{
					case CosmeticModes.Selection:
						SelectionMouseUpFunction();
						break;
					case CosmeticModes.Blend:
					case CosmeticModes.Clone:
					case CosmeticModes.Draw:
					case CosmeticModes.Pull:
						// Releasing the button ends the cursor confinement set up for
						// painting-style strokes by assigning an empty clip rectangle.
						Cursor.Clip = Rectangle.Empty;
						break;
					case CosmeticModes.CopyReshape:
						CopyReshapeMouseUpFunction();
						break;
				}
				_cosmeticMouseDown = false;
			}
			else if (!ThumbnailMode && e.Button == MouseButtons.Right)
			{
				// Each hit test runs on its own, so a release over overlapping objects raises one
				// event per object type hit.
				if (ImplantHitTest(e))
					FireElementClickedEvent(ElementClickedEventArgs.ElementTypes.Implant, e);
				if (CalibrationObjHitTest(e))
					FireElementClickedEvent(ElementClickedEventArgs.ElementTypes.Calibration, e);
				if (AnnotationObjHitTest(e))
					FireElementClickedEvent(ElementClickedEventArgs.ElementTypes.Annotation, e);

				// Cleared here, after the element events fire, so a menu shown from those handlers
				// still sees the flag set.
				_denyContextMenu = false;
			}
			else
				base.OnMouseUp(e);
		}

		#region Private Methods
		void LineDensityGraphMouseDownFunction(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The first left click confines the cursor to the image and records the start in
				// image coordinates; the second click records the end. Once both are set, further
				// clicks do nothing until the points are reset.
				if (_lineStartPoint == PointF.Empty)
				{
					//NCrunch: no coverage start
					Cursor.Clip = ImageClipRect;
					_lineStartPoint = ClientPointToImage(e.Location);
					//NCrunch: no coverage end
				}
				else if (_lineEndPoint == PointF.Empty)
				{
					//NCrunch: no coverage start
					Cursor.Clip = Rectangle.Empty;
					_lineEndPoint = ClientPointToImage(e.Location);
					// Refresh paints the finished line at once, before the modal dialog blocks the
					// message loop.
					Refresh();

					// Created on first use and then reused for later measurements.
					if (_lineDensityGraphDialog == null)
						_lineDensityGraphDialog = new LineDensityGraphDialog();

					// The dialog gets a GDI+ copy of the processed image and the endpoints rounded
					// to whole image pixels.
					_lineDensityGraphDialog.SetData(DIO.ProcessedImage.CreateGdiPlusBitmap(), Point.Round(_lineStartPoint), Point.Round(_lineEndPoint));
					_lineDensityGraphDialog.CurrentPointChanged += LineDensityGraph_CurrentPointChanged;
					Point desiredLocation = Parent.PointToScreen(Location);
					// Centers the dialog over the control and sits its bottom edge on the
					// control's top. Example: control width 800 and dialog width 400 give an X
					// offset of 200.
					_lineDensityGraphDialog.Location = new Point(desiredLocation.X + (Width - _lineDensityGraphDialog.Width) / 2, desiredLocation.Y - _lineDensityGraphDialog.Height);

					_lineDensityGraphDialog.ShowDialog();

					// Setting the property to None and back sends the current mode through its
					// setter's leave and enter handling once the dialog closes.
					SpecialToolModes tempMode = SpecialToolMode;
					SpecialToolMode = SpecialToolModes.None;
					SpecialToolMode = tempMode;
					//NCrunch: no coverage end
				}
			}
		}

		void LineDensityGraphMouseMoveFunction(MouseEventArgs e)
		{
			if (_lineStartPoint != PointF.Empty && _lineEndPoint == PointF.Empty)
			{
				//NCrunch: no coverage start
				Cursor = GetCursor.CrossHair;
				// The old rubberband rectangle, built from the previous end point, is invalidated
				// before the end point moves, so the stale line is erased; the new rectangle is
				// invalidated after. Inflating by 2 covers anti-aliased edge pixels.
				RectangleF dirtyRect = Utility.PointsToRectangle(_lineStartPoint, _rubberbandEndPoint, Transform);
				dirtyRect.Inflate(AntiAliasInflation, AntiAliasInflation);
				Invalidate(Rectangle.Ceiling(dirtyRect));

				_rubberbandEndPoint = ClientPointToImage(e.Location);

				dirtyRect = Utility.PointsToRectangle(_lineStartPoint, _rubberbandEndPoint, Transform);
				dirtyRect.Inflate(AntiAliasInflation, AntiAliasInflation);
				Invalidate(Rectangle.Ceiling(dirtyRect));
				// Update paints the invalidated areas now, so the rubberband tracks the mouse
				// without waiting for idle paint.
				Update();
				//NCrunch: no coverage end
			}
			else
			{
				// Before the first click, the cursor shows a crosshair only over the image,
				// matching where a click can start a line.
				if (PhysicalViewRectangle.Contains(e.Location))
					Cursor = GetCursor.CrossHair;
				else
					Cursor = Cursors.Default;
			}
		}

		void LineDensityGraphPaintFunction(PaintEventArgs e)
		{
			if (_lineStartPoint != PointF.Empty)
			{
				PointF[] points;
				if (_lineEndPoint == PointF.Empty)
				{
					//NCrunch: no coverage start
					points = new[] { _lineStartPoint, _rubberbandEndPoint };
					// Converts the image-space endpoints to client pixels in place before drawing.
					Transform.TransformPoints(points);
					e.Graphics.DrawLine(Pens.Yellow, points[0], points[1]);
					// A zero-size rectangle inflated by 2 on each side gives a 4x4 dot centered on
					// the point.
					var startDotRect = new RectangleF(points[0], SizeF.Empty);
					startDotRect.Inflate(AntiAliasInflation, AntiAliasInflation);
					e.Graphics.FillEllipse(Brushes.Red, startDotRect);
					//NCrunch: no coverage end
				}
				else
				{
					//NCrunch: no coverage start
					points = new[] { _lineStartPoint, _lineEndPoint };
					Transform.TransformPoints(points);
					e.Graphics.DrawLine(Pens.Yellow, points[0], points[1]);
					var startDotRect = new RectangleF(points[0], SizeF.Empty);
					startDotRect.Inflate(AntiAliasInflation, AntiAliasInflation);
					e.Graphics.FillEllipse(Brushes.Red, startDotRect);
					var endDotRect = new RectangleF(points[1], SizeF.Empty);
					endDotRect.Inflate(AntiAliasInflation, AntiAliasInflation);
					e.Graphics.FillEllipse(Brushes.Red, endDotRect);
					if (_lineDensityGraphDialog != null)
					{
						// The dialog's current point is in image coordinates; it is mapped to
						// client space and drawn as an outlined circle on the line.
						var graphDialogPointRect = new RectangleF(ImagePointToClient(_lineDensityGraphDialog.CurrentPoint), SizeF.Empty);
						graphDialogPointRect.Inflate(AntiAliasInflation, AntiAliasInflation);
						e.Graphics.DrawEllipse(Pens.Red, graphDialogPointRect);
					}
					//NCrunch: no coverage end
				}
			}
		}

		void LineDensityGraph_CurrentPointChanged(object sender, EventArgs e)
		{
			//NCrunch: no coverage start
			RectangleF dirtyRect = Utility.PointsToRectangle(_lineStartPoint, _lineEndPoint, Transform);
			dirtyRect.Inflate(AntiAliasInflation, AntiAliasInflation);
			Invalidate(Rectangle.Round(dirtyRect));
			Update();
			//NCrunch: no coverage end
		}

		#endregion 
	}
}
