#pragma warning disable 0108

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using RalraTra.Unified_Core.DEXISSpecific;

namespace RalraTra.Unified_Core
{
    #region Class: DIOViewer.
    public partial class DIOViewer : UserControl
    {
        #region Enumerations.
        public enum AnnotationModes { Hidden, Visible, Edit }
        public enum BlendModes { None, Blend, Erase }
        /// <summary>
        /// Values run from 1 to 10, so Size1 is 1 and Size10 is 10; GetPenWidth turns each of them
        /// into a pen width.
        /// </summary>
        public enum BrushSizes { Size1 = 1, Size2, Size3, Size4, Size5, Size6, Size7, Size8, Size9, Size10 }
        public enum BrushTypes { Round, Diamond, HorizontalLine, VerticalLine }
        public enum CalibrationModes { Hidden, Visible, Edit }
        public enum CloneModes { None, CloneFromOriginal, CloneFromCurrent, Erase }
        public enum CopyReshapeModes { None, CutObject, UnCutObject, FlipMirror, MoveSizeRotate, Rotate3D, AdjustColorSharpness }
        public enum CosmeticModes { None, Selection, Blend, Clone, CopyReshape, Draw, Pull, Whiten }
        public enum DrawModes { None, Draw, Erase }
        public enum HitTestResult
        {
            Outside, Inside, Center, North, NorthEast, East, SouthEast, South, SouthWest, West, NorthWest,
            OutNorth, OutNorthEast, OutEast, OutSouthEast, OutSouth, OutSouthWest, OutWest, OutNorthWest
        }
        public enum ImplantModes { Hidden, Visible, Edit }
        private enum MoveSizeRotateModes
        {
            None, Move, SizeN, SizeS, SizeE, SizeW, SizeNW, SizeNE, SizeSW, SizeSE, RotateNW, RotateNE, RotateSW, RotateSE
        }
        public enum PseudoColorModes { None, RedGreen, GreenRed, ColorWheel }
        public enum PullModes { None, Pull, Erase }
        private enum RectangleAdjustmentModes { None, Move, SizeN, SizeS, SizeE, SizeW, SizeNW, SizeNE, SizeSW, SizeSE }
        private enum RectangleSelectionModes { None, FullImageCross, RubberbandRectangle }
        public enum Rotate3DModes { None, Rotate3DN, Rotate3DS, Rotate3DE, Rotate3DW, Rotate3DCenter}
        public enum SelectionModes
        {
            None, RectangleSelection, RectangleAdjustment, PolygonSelection, CutSelection, UnCutSelection, 
            SplitHorizontalAdjustment, SplitVerticalAdjustment, WhitenAutoDetect
        }
        /// <summary>
        /// Flag values, but several members reuse each other's bits, so a bitwise test on one
        /// member can also match others; use == when one exact tool is meant.
        /// </summary>
        [Flags()]
        public enum SpecialToolModes
        {
            None = 0, PseudoColor = 1, Spotlight = 2, Region = 4, LineDensityGraph = 8, RectangleDensityGraph = 16,
            DistanceMeasurement = 32, AngleMeasurement = 64, RootCanalMeasurement = 128,

            /// <summary>
            /// LineCalibration is 256, BallCalibration is 288 (bits 256 and 32) and
            /// AutomaticBallCalibration is 320, so BallCalibration &amp; DistanceMeasurement is not
            /// zero.
            /// </summary>
            LineCalibration = 256, BallCalibration = 256 + 32, AutomaticBallCalibration = 256 + 64,

            /// <summary>
            /// Annotation is 384 (bits 128 and 256), Implant is 512, and RectangleDexBone is 544,
            /// which shares bit 512 with Implant and bit 32 with DistanceMeasurement.
            /// </summary>
            Annotation = 128 + 256, Implant = 256 + 256, RectangleDexBone = 32 + 512
        }
        public enum SpotlightRegionModes
        {
            None, Invert, PseudoColor, Optimize, Magnifyx2, SYDAVIASquareSpot
        }
        public enum SpotSizes { Size1 = 1, Size2, Size3, Size4, Size5, Size6, Size7, Size8, Size9, Size10 }
        /// <summary>
        /// None is -1, so White is 0 and the rest follow in order up to Blue at 5.
        /// </summary>
        public enum WhitenModes { None = -1, White, WhitePlusBlue, WhitePluseBlueMinusRed, Yellow, Red, Blue }
        #endregion
        #region Support classes and structures.
        /// <summary>
        /// Base dialog with empty defaults; a subclass overrides CurrentPoint and SetData and calls
        /// OnCurrentPointChanged whenever the selected sample moves.
        /// </summary>
        public class LineDensityGraphForm : Form
        {
            public event EventHandler CurrentPointChanged;

            public virtual Point CurrentPoint
            {
                get { return Point.Empty; }
            }

            public virtual void SetData(Bitmap image, Point startPoint, Point endPoint) { }

            /// <summary>
            /// Raises CurrentPointChanged with EventArgs.Empty, only when a handler is attached.
            /// </summary>
            protected void OnCurrentPointChanged()
            {
                if (CurrentPointChanged != null)
                    CurrentPointChanged(this, EventArgs.Empty);
            }
        }
        public class ArrowKeyEventArgs : EventArgs
        {
            public Keys Key;
        }
        /// <summary>
        /// SpotImage belongs to the Spot and is released in Dispose; Clone makes a new bitmap
        /// through Bitmap.Clone, so a copy and its source can be disposed separately, and it needs
        /// SpotImage to be set.
        /// </summary>
        private class Spot : IDisposable, ICloneable
        {
            public Bitmap SpotImage = null;
            public PointF SpotPoint = PointF.Empty;
            public void Dispose()
            {
                Utility.SafeDispose(SpotImage);
            }
            public object Clone()
            {
                Spot spot = new Spot();
                spot.SpotImage = (Bitmap) SpotImage.Clone();
                spot.SpotPoint = SpotPoint;
                return spot;
            }
        }
        /// <summary>
        /// Base form that stores one calibration value in UM; it starts at 0 and subclasses may
        /// override the property.
        /// </summary>
        public class MeasurementCalibrationForm : Form
        {
            private double _um = 0;
            public virtual double UM
            {
                get { return _um; }
                set { _um = value; }
            }
        }
        /// <summary>
        /// One integer per whiten mode except None; Copy gives a separate instance so a snapshot is
        /// not changed by later edits, and Reset sets every value to 0.
        /// </summary>
        public class WhitenValues
        {
            public int WhiteValue = 0;
            public int WhitePlusBlueValue = 0;
            public int WhitePluseBlueMinusRedValue = 0;
            public int YellowValue = 0;
            public int RedValue = 0;
            public int BlueValue = 0;

            public WhitenValues Copy()
            {
                WhitenValues copy = new WhitenValues();
                copy.WhiteValue = WhiteValue;
                copy.WhitePlusBlueValue = WhitePlusBlueValue;
                copy.WhitePluseBlueMinusRedValue = WhitePluseBlueMinusRedValue;
                copy.YellowValue = YellowValue;
                copy.RedValue = RedValue;
                copy.BlueValue = BlueValue;
                return copy;
            }
            public void Reset()
            {
                WhiteValue = 0;
                WhitePlusBlueValue = 0;
                WhitePluseBlueMinusRedValue = 0;
                YellowValue = 0;
                RedValue = 0;
                BlueValue = 0;
            }
        }
        /// <summary>
        /// Scale, offset and rotation of the cosmetic object; SizeF is a value type, so Copy copies
        /// the numbers, and Reset goes back to scale 1,1, offset 0,0 and rotation 0.
        /// </summary>
        private class XForm
        {
            public SizeF Scale = new SizeF(1, 1);
            public SizeF Offset = new SizeF(0, 0);
            public float Rotation = 0;

            public XForm Copy()
            {
                XForm copy = new XForm();
                copy.Scale = Scale;
                copy.Offset = Offset;
                copy.Rotation = Rotation;
                return copy;
            }
            public void Reset()
            {
                Scale = new SizeF(1, 1);
                Offset = new SizeF(0, 0);
                Rotation = 0;
            }
        }
        /// <summary>
        /// One entry in the cosmetic undo or redo history; it owns separate copies of the
        /// transform, whiten values and three bitmaps, so later edits to the viewer's fields leave
        /// it unchanged.
        /// </summary>
        private class CosmeticSnapshot : IDisposable
        {
            private XForm _transform;
            private WhitenValues _whitenValues;
            private Bitmap _objectClipMask;
            private Bitmap _objectMask;
            private Bitmap _objectBitmap;

            /// <summary>
            /// Each argument is copied or cloned, so none of them may be null, and the caller keeps
            /// owning the bitmaps it passed in.
            /// </summary>
            public CosmeticSnapshot(XForm transform, WhitenValues whitenValues, Bitmap objectClipMask, Bitmap objectMask, Bitmap objectBitmap)
            {
                _transform = transform.Copy();
                _whitenValues = whitenValues.Copy();
                _objectClipMask = (Bitmap) objectClipMask.Clone();
                _objectMask = (Bitmap) objectMask.Clone();
                _objectBitmap = (Bitmap) objectBitmap.Clone();
            }
            /// <summary>
            /// Writes the saved state back into the caller's fields through ref; the caller's old
            /// bitmaps are disposed and then replaced by fresh clones, so the snapshot keeps its
            /// own copies and can be restored again.
            /// </summary>
            public void CopyTo(ref XForm transform, ref WhitenValues whitenValues, ref Bitmap objectClipMask, ref Bitmap objectMask, ref Bitmap objectBitmap)
            {
                transform = _transform.Copy();

                whitenValues = _whitenValues.Copy();

                Utility.SafeDispose(objectClipMask);
                objectClipMask = (Bitmap) _objectClipMask.Clone();

                Utility.SafeDispose(objectMask);
                objectMask = (Bitmap) _objectMask.Clone();

                Utility.SafeDispose(objectBitmap);
                objectBitmap = (Bitmap) _objectBitmap.Clone();
            }
            /// <summary>
            /// Releases only the three cloned bitmaps; the copied XForm and WhitenValues hold no
            /// resources.
            /// </summary>
            public void Dispose()
            {
                Utility.SafeDispose(_objectClipMask);
                Utility.SafeDispose(_objectMask);
                Utility.SafeDispose(_objectBitmap);
            }
        }
        #endregion
        #region Cosmetic helpers.
        /// <summary>
        /// Round and Diamond brushes take a width from the size table and divide it by
        /// CosmeticScaleFactor, so Size5 gives 17 and, with a factor of 2, 8.5; the line brushes
        /// take their width from GetLinePenSize(true, CosmeticScaleFactor) and ignore the brush
        /// size. A size outside 1 to 10 matches no case and leaves 0.
        /// </summary>
        private float GetPenWidth(BrushTypes brushType, BrushSizes brushSize)
        {
            float width = 0;

            if (brushType == BrushTypes.Round || brushType == BrushTypes.Diamond)
            {
                switch (brushSize)
                {
                    case BrushSizes.Size1:
                        width = 6;
                        break;
                    case BrushSizes.Size2:
                        width = 7;
                        break;
                    case BrushSizes.Size3:
                        width = 13;
                        break;
                    case BrushSizes.Size4:
                        width = 14;
                        break;
                    case BrushSizes.Size5:
                        width = 17;
                        break;
                    case BrushSizes.Size6:
                        width = 20;
                        break;
                    case BrushSizes.Size7:
                        width = 23;
                        break;
                    case BrushSizes.Size8:
                        width = 27;
                        break;
                    case BrushSizes.Size9:
                        width = 30;
                        break;
                    case BrushSizes.Size10:
                        width = 32;
                        break;
                }

                // The division happens after the switch, so a factor of 4 turns Size10's 32 into
                // 8.
                width /= (float)CosmeticScaleFactor;
            }
            else
            {
                width = GetLinePenSize(true, CosmeticScaleFactor).Width;
            }

            return width;
        }
        /// <summary>
        /// Passes the point through Transform.TransformPoints and rounds the result to the nearest
        /// integer, e.g. 10.6,3.2 becomes 11,3.
        /// </summary>
        private Point ImagePointToClient(PointF imagePoint)
        {
            PointF[] points = new PointF[] { imagePoint };
            Transform.TransformPoints(points);
            return Point.Round(points[0]);
        }
        /// <summary>
        /// Rebuilds _selectionPath from the current rectangle or polygon first, so the mask matches
        /// what the user selected; other selection modes keep the path they already have. The old
        /// mask is released before a new one is made at the processed image's size.
        /// </summary>
        private void PrepareDrawEraseMask()
        {
            if (_selectionMode == SelectionModes.RectangleAdjustment)
                CreateSelectionPathFromRectangle();
            else if (_selectionMode == SelectionModes.PolygonSelection)
                CreateSelectionPathFromPolygon();

            Utility.SafeDispose(_selectionMask);
            _selectionMask = new Bitmap(_dio.ProcessedImage.Width, _dio.ProcessedImage.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            // The mask is black everywhere and white inside the selection path.
            using (Graphics g = Graphics.FromImage(_selectionMask))
            {
                g.Clear(Color.Black);
                g.FillPath(Brushes.White, _selectionPath);
            }
        }
        /// <summary>
        /// Puts every cosmetic mode selector back to None and releases all cosmetic bitmaps, pens,
        /// brushes and undo history. resetProperties only decides whether the SetCosmeticProperties
        /// flags and the brush type and size (Round, Size5) are reset; blend percent, draw color
        /// and transparency are reset in every case.
        /// </summary>
        private void ResetCosmetic(bool resetProperties)
        {
            // Reset mode selectors.
            _cosmeticMode = CosmeticModes.None;
            _selectionMode = SelectionModes.None;
            _blendMode = BlendModes.None;
            _cloneMode = CloneModes.None;
            _copyReshapeMode = CopyReshapeModes.None;
            _drawMode = DrawModes.None;
            _pullMode = PullModes.None;
            _whitenMode = WhitenModes.None;
            _rectangleSelectionMode = RectangleSelectionModes.None;
            _rectangleAdjustmentMode = RectangleAdjustmentModes.None;
            _moveSizeRotateMode = MoveSizeRotateModes.None;
            _rotate3DMode = Rotate3DModes.None;

            // Reset cosmetic properties.
            if (resetProperties == true)
            {
                SetCosmeticProperties(false, false, false, false, false);
                _brushType = BrushTypes.Round;
                _brushSize = BrushSizes.Size5;
            }

            // Reset blending mode properties.
            _blendPercent = 0.5f;

            // Reset drawing mode properties.
            _drawColor = Color.Red;
            // 255 makes the draw color fully opaque.
            _drawTransparency = 255;

            // Release and clear bitmaps.
            Utility.SafeDispose(_clearCommitBackup);
            Utility.SafeDispose(_commitBackup);
            Utility.SafeDispose(_objectBitmap);
            Utility.SafeDispose(_objectClipMask);
            Utility.SafeDispose(_objectMask);
            Utility.SafeDispose(_objectOriginal);
            Utility.SafeDispose(_pullMask);
            Utility.SafeDispose(_pullSource);
            Utility.SafeDispose(_rotate3DClipMaskSource);
            Utility.SafeDispose(_rotate3DMaskSource);
            Utility.SafeDispose(_rotate3DObjectSource);
            Utility.SafeDispose(_selectionMask);
            Utility.SafeDispose(_whitenMask);

            // Each field is set to null after its bitmap is disposed, so no disposed bitmap stays
            // referenced.
            _clearCommitBackup = null;
            _commitBackup = null;
            _objectBitmap = null;
            _objectClipMask = null;
            _objectMask = null;
            _objectOriginal = null;
            _pullMask = null;
            _pullSource = null;
            _rotate3DClipMaskSource = null;
            _rotate3DMaskSource = null;
            _rotate3DObjectSource = null;
            _selectionMask = null;
            _whitenMask = null;

            // Release and clear drawing tools.
            Utility.SafeDispose(_maskDrawPen);
            Utility.SafeDispose(_maskErasePen);

            _maskDrawPen = null;
            _maskErasePen = null;

            Utility.SafeDispose(_drawBrush);

            _drawBrush = null;

            // Reset cosmetic information.
            _selectionPath.Reset();
            _whitenPath.Reset();
            _objectTransform.Reset();
            _xform.Reset();
            _lastWhitenValues = null;
            _whitenValues.Reset();
            // Every snapshot owns cloned bitmaps, so each is disposed before the undo and redo
            // lists are cleared.
            foreach (CosmeticSnapshot snapshot in _cosmeticUndo)
            {
                Utility.SafeDispose(snapshot);
            }
            _cosmeticUndo.Clear();
            foreach (CosmeticSnapshot snapshot in _cosmeticRedo)
            {
                Utility.SafeDispose(snapshot);
            }
            _cosmeticRedo.Clear();
            _selectionOverlayShown = false;
            _dontResetSelectionMask = false;
            _whitenAutoDetectTolerance = 0;

            // Zeroes every point, rectangle and offset left by rubberband, draw, clone, rotate and
            // polygon input, so the next tool starts with no old coordinates.
            _fullImageCrossPoint = Point.Empty;
            _rubberbandStartPoint = PointF.Empty;
            _rubberbandEndPoint = PointF.Empty;
            _drawStartPoint = PointF.Empty;
            _drawEndPoint = PointF.Empty;
            _rotate3DStartPoint = PointF.Empty;
            _cloneStartPoint = PointF.Empty;
            _cloneCurrentPoint = PointF.Empty;
            _polygonSelectionPoints.Clear();
            _selectionRectangle = RectangleF.Empty;
            _objectRect = RectangleF.Empty;
            _moveObjectOffset = new SizeF(0, 0);
            _cloneStartOffset = SizeF.Empty;
            _rotate3DLastMode = Rotate3DModes.None;
            // Restores the default cursor and asks for a repaint so no selection or edit overlay
            // is left on screen.
            Cursor = Cursors.Default;
            Invalidate();
        }
        #endregion
        #region Variables. Overlay control variables.
        /// <summary>
        /// Static, so one brush is shared by every viewer; the alpha values (96 and 192 out of 255)
        /// make the overlays see-through.
        /// </summary>
        private static Brush _overlaySelectionBrush = new SolidBrush(Color.FromArgb(96, Color.RoyalBlue));
        private static Brush _overlayEditBrush = new SolidBrush(Color.FromArgb(192, Color.Gray));
        private static Brush _viewportBrush = new SolidBrush(Color.FromArgb(96, Color.Gray));
        #endregion
        #region Variables. Frame drawing parameters.
        /// <summary>
        /// The dim frame uses alpha 64 of the same RoyalBlue at the same 2-pixel width.
        /// </summary>
        private static Pen _framePen = new Pen(Color.RoyalBlue, 2);
        private static Pen _dimFramePen = new Pen(Color.FromArgb(64, Color.RoyalBlue), 2);
        #endregion
        #region Variables. Special tool data.
        // Line cursor.
        private static readonly Pen LinePen = Pens.Green;
        #endregion

        /// <summary>
        /// Twenty fixed colors; FromArgb with three arguments gives alpha 255, so every entry is
        /// opaque.
        /// </summary>
        public static readonly Color[] SydaviaAnnotationColors = new Color[]
        {
            Color.FromArgb(0, 0, 0),
		    Color.FromArgb(0, 0, 191),
		    Color.FromArgb(0, 191, 0),
		    Color.FromArgb(0, 191, 191),
		    Color.FromArgb(191, 0, 0),
		    Color.FromArgb(191, 0, 191),
		    Color.FromArgb(191, 191, 0),
		    Color.FromArgb(192, 192, 192),
		    Color.FromArgb(128, 128, 128),
		    Color.FromArgb(164, 200, 240),
		    Color.FromArgb(192, 220, 192),
		    Color.FromArgb(0, 255, 255),
		    Color.FromArgb(255, 0, 0),
		    Color.FromArgb(255, 0, 255),
		    Color.FromArgb(255, 255, 0),
		    Color.FromArgb(255, 255, 255),
		    Color.FromArgb(160, 160, 164),
		    Color.FromArgb(255, 251, 240),
		    Color.FromArgb(0, 0, 255),
		    Color.FromArgb(0, 255, 0)
        };
    }
    #endregion

    #region Class: LineDensityGraphDialog.
    /// <summary>
    /// Works from the image and two end points given to SetData, shows the samples as a graph, and
    /// uses the scroll bar position as the index of the current sample.
    /// </summary>
    public class LineDensityGraphDialog : DIOViewer.LineDensityGraphForm
	{
		#region Variables.
		/// <summary>
		/// Stores the bitmap reference from SetData; the dialog does not copy it.
		/// </summary>
		private Bitmap _image = null;
		/// <summary>
		/// _points and _data have the same length, and index i in both is scroll bar value i.
		/// </summary>
		private Point[] _points;
		private byte[] _data;
        private System.Windows.Forms.HScrollBar hScrollBar;
        private System.Windows.Forms.Panel panelGraph;
        private System.Windows.Forms.Panel panelInfo;
        private System.Windows.Forms.Label labelValue;
        private System.Windows.Forms.Label labelLocation;
        private System.Windows.Forms.Label labelIntensity;
        private System.Windows.Forms.Button buttonDone;
        private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider LineDensityGraphHelp;
        private System.ComponentModel.IContainer components = null;
		#endregion

        #region Constructors.
        public LineDensityGraphDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Overridden base class methods.
        /// <summary>
        /// Valid only after SetData has filled _points.
        /// </summary>
        public override Point CurrentPoint
        {
            get { return _points[hScrollBar.Value]; }
        }
        /// <summary>
        /// The scroll bar runs from 0 to the last index, so each position is one sample. Intensity
        /// uses integer math: a value of 128 gives 12800 / 255 = 50%.
        /// </summary>
        public override void SetData(Bitmap image, Point startPoint, Point endPoint)
        {
            _image = image;
            GetDensityData(startPoint, endPoint);
            hScrollBar.Minimum = 0;
            hScrollBar.Maximum = _points.Length-1;
            hScrollBar.Value = 0;
            labelLocation.Text = string.Format("Location: {0}, {1}", _points[hScrollBar.Value].X, _points[hScrollBar.Value].Y);
            labelValue.Text = string.Format("Value: {0}", _data[hScrollBar.Value]);
            labelIntensity.Text = string.Format("Intensity: {0}%", ((_data[hScrollBar.Value] * 100) / 255));
        }
        #endregion

        #region Private methods.
        /// <summary>
        /// The scale maps sample indexes to the panel width and values 0 to 255 to its height; with
        /// 400 pixels and 200 samples each step is 2 pixels wide. Y is drawn as 255 minus the
        /// value, so bright pixels sit at the top, and the red line marks the current index.
        /// </summary>
        private void PanelGraph_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.ScaleTransform((float) panelGraph.ClientSize.Width / (float)_data.Length, panelGraph.ClientSize.Height / 256.0f);
            for (int k = 0; k < _data.Length - 1; k++)
                e.Graphics.DrawLine(Pens.Blue, k, 255-_data[k], k + 1, 255-_data[k + 1]);
            e.Graphics.DrawLine(Pens.Red, hScrollBar.Value, 0, hScrollBar.Value, 255);
        }
        /// <summary>
        /// Raises the event first so listeners see the new CurrentPoint, then updates the three
        /// labels and repaints the graph.
        /// </summary>
        private void HScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
			OnCurrentPointChanged();
            labelLocation.Text = string.Format("Location: {0}, {1}", _points[hScrollBar.Value].X, _points[hScrollBar.Value].Y);
            labelValue.Text = string.Format("Value: {0}", _data[hScrollBar.Value]);
            labelIntensity.Text = string.Format("Intensity: {0}%", ((_data[hScrollBar.Value] * 100) / 255));
            panelGraph.Refresh();
        }
        /// <summary>
        /// Walks from a to b in max(|dx|, |dy|) equal steps, so the longer axis moves one pixel per
        /// step. For a=(0,0) and b=(4,2) there are 4 steps of 1 and 0.5; y is 0, 0.5, 1, 1.5, 2,
        /// which Math.Round (half to even) turns into 0, 0, 1, 2, 2.
        /// </summary>
        private void GetDensityData(Point a, Point b)
        {
            double xStep = (double)(b.X - a.X);
            double yStep = (double)(b.Y - a.Y);
            double xFloat = (double)a.X;
            double yFloat = (double)a.Y;

            int xDistance = (int)Math.Abs((double)(b.X - a.X));
            int yDistance = (int)Math.Abs((double)(b.Y - a.Y));
            int distance = (int)Math.Max(xDistance, yDistance);
            _points = new Point[distance + 1];
            _points[0] = new Point((int)Math.Round(xFloat), (int)Math.Round(yFloat));

            // When both points are the same, distance is 0; this check skips the division and
            // leaves one sample.
            if (distance > 0)
            {
                xStep /= (double)distance;
                yStep /= (double)distance;

                for (int i = 0; i < distance; ++i)
                {
                    xFloat += xStep;
                    yFloat += yStep;
                    _points[i + 1] = new Point((int)Math.Round(xFloat), (int)Math.Round(yFloat));
                }
            }

            // Reads only the blue channel of each pixel; GetPixel throws if a point falls outside
            // the image, so both end points must lie inside it.
            _data = new byte[_points.Length];
            for (int i = 0; i < _points.Length; ++i)
                _data[i] = _image.GetPixel(_points[i].X, _points[i].Y).B;
        }
        #endregion

 		#region Dispose.
		/// <summary>
		/// The designer container is disposed only when disposing is true, i.e. on an explicit
		/// Dispose and not from the finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
                    components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion
		#region Windows Form Designer generated code.
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LineDensityGraphDialog));
            this.hScrollBar = new System.Windows.Forms.HScrollBar();
            this.panelGraph = new System.Windows.Forms.Panel();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.buttonDone = new System.Windows.Forms.Button();
            this.labelValue = new System.Windows.Forms.Label();
            this.labelLocation = new System.Windows.Forms.Label();
            this.labelIntensity = new System.Windows.Forms.Label();
            this.LineDensityGraphHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // hScrollBar
            // 
            resources.ApplyResources(this.hScrollBar, "hScrollBar");
            this.hScrollBar.LargeChange = 1;
            this.hScrollBar.Name = "hScrollBar";
            this.LineDensityGraphHelp.SetPDFBookmark(this.hScrollBar, "LineDensityGraphDialog");
            this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HScrollBar_Scroll);
            // 
            // panelGraph
            // 
            this.panelGraph.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panelGraph, "panelGraph");
            this.panelGraph.Name = "panelGraph";
            this.LineDensityGraphHelp.SetPDFBookmark(this.panelGraph, "LineDensityGraphDialog");
            this.panelGraph.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelGraph_Paint);
            // 
            // panelInfo
            // 
            this.panelInfo.BackColor = System.Drawing.SystemColors.Control;
            this.panelInfo.Controls.Add(this.buttonDone);
            this.panelInfo.Controls.Add(this.labelValue);
            this.panelInfo.Controls.Add(this.labelLocation);
            this.panelInfo.Controls.Add(this.labelIntensity);
            resources.ApplyResources(this.panelInfo, "panelInfo");
            this.panelInfo.Name = "panelInfo";
            this.LineDensityGraphHelp.SetPDFBookmark(this.panelInfo, "LineDensityGraphDialog");

            // 
            // buttonDone
            // 
            resources.ApplyResources(this.buttonDone, "buttonDone");
            this.buttonDone.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonDone.Name = "buttonDone";
            this.LineDensityGraphHelp.SetPDFBookmark(this.buttonDone, "LineDensityGraphDialog");
            this.buttonDone.UseVisualStyleBackColor = true;
            // 
            // labelValue
            // 
            resources.ApplyResources(this.labelValue, "labelValue");
            this.labelValue.Name = "labelValue";
            this.LineDensityGraphHelp.SetPDFBookmark(this.labelValue, "LineDensityGraphDialog");
            // 
            // labelLocation
            // 
            resources.ApplyResources(this.labelLocation, "labelLocation");
            this.labelLocation.Name = "labelLocation";
            this.LineDensityGraphHelp.SetPDFBookmark(this.labelLocation, "LineDensityGraphDialog");
            // 
            // labelIntensity
            // 
            resources.ApplyResources(this.labelIntensity, "labelIntensity");
            this.labelIntensity.Name = "labelIntensity";
            this.LineDensityGraphHelp.SetPDFBookmark(this.labelIntensity, "LineDensityGraphDialog");
            // 
            // LineDensityGraphDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelGraph);
            this.Controls.Add(this.hScrollBar);
            this.Controls.Add(this.panelInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LineDensityGraphDialog";
            this.LineDensityGraphHelp.SetPDFBookmark(this, "LineDensityGraphDialog");
            this.ShowInTaskbar = false;
            this.panelInfo.ResumeLayout(false);
            this.panelInfo.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
	#endregion
}
