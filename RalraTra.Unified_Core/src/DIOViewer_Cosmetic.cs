/*
 * Manages the viewer's cosmetic editing state. Setting CosmeticMode prepares the working object
 * for the chosen tool, resets that tool's sub-mode and raises CosmeticModeChanged. Other
 * properties draw the edited object back onto the processed image or cut it out as its own bitmap.
 * The object is kept as _objectBitmap placed at _objectRect and moved by _objectTransform, while
 * the selection is kept both as _selectionPath and as a black-and-white _selectionMask.
 * AllowCosmeticPaint is a nesting counter that lets code suppress cosmetic painting around image
 * restores.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Resources;
using Leadtools;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.CosmeticObjects;
using GOC = System.Windows.Forms.Cursor;
using CTRLKEY = System.Windows.Forms.Keys;
using MBUTTON = System.Windows.Forms.MouseButtons;
using MessageBox = System.Windows.Forms.MessageBox;
using DialogResult = System.Windows.Forms.DialogResult;
using UserControl = System.Windows.Forms.UserControl;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace RalraTra.Unified_Core {
    public partial class DIOViewer : UserControl {
        #region Event and Delegate declarations
        #region Delegates and events
        /// <summary>
        /// Subscribers are called at the end of the CosmeticMode setter, only when the mode
        /// actually changed and the setter did not return early.
        /// </summary>
        public event EventHandler CosmeticModeChanged {
            add { _cosmeticModeChanged += value; }
            remove { _cosmeticModeChanged -= value; }
        }
        #endregion
        #endregion

        #region Methods
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public RasterImage CosmeticComposedImage {
            // Without an object bitmap the processed image itself is returned; otherwise a new
            // image is built from a GDI+ copy of the processed image with the object drawn onto
            // it.
            get {
                if (_objectBitmap != null) {
                    Bitmap bitmap = _dio.ProcessedImage.CreateGdiPlusBitmap();
                    using (Graphics g = Graphics.FromImage(bitmap)) {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        // With a viewport selection, drawing is clipped to the selection path, so
                        // object pixels outside it leave the copy unchanged; an empty path skips
                        // the clipping.
                        if (_viewportSelection && _selectionPath.PointCount > 0) {
                            Region region = g.Clip;
                            region.Intersect(_selectionPath);
                            g.Clip = region;
                        }
                        using (Matrix m = new Matrix()) {
                            // The object is drawn through its own transform, so a moved, scaled or
                            // rotated object lands at its transformed position in image space.
                            m.Multiply(_objectTransform);
                            g.Transform = m;
                            g.DrawImage(_objectBitmap, _objectRect);
                        }
                    }
                    return new RasterImage(bitmap);
                }
                else
                    return _dio.ProcessedImage;
            }
        }
        #endregion

        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CosmeticModes CosmeticMode {
            get { return _cosmeticMode; }
            set {
                // Setting the current mode again does nothing and raises no event.
                if (value == _cosmeticMode)
                    return;

                // CopyReshape first turns the rectangle or polygon selection into _selectionPath.
                if (value == CosmeticModes.CopyReshape) {
                    if (_selectionMode == SelectionModes.RectangleAdjustment)
                        CreateSelectionPathFromRectangle();
                    else if (_selectionMode == SelectionModes.PolygonSelection)
                        CreateSelectionPathFromPolygon();

                    // For a viewport selection the object comes from a picker dialog instead of
                    // the image: OK loads the chosen file, cancel falls back to UnCutSelection,
                    // and both return before the mode is stored or the event is raised. When
                    // _dontResetSelectionMask is set, the dialog is skipped and the switch below
                    // runs.
                    if (_viewportSelection) {
                        if (!_dontResetSelectionMask) {
                            using (CosmeticObjectViewerDialog d = new CosmeticObjectViewerDialog()) {
                                if (d.ShowDialog(this) == DialogResult.OK) {
									LoadCosmeticObjectWithViewport(d.SelectedSmileObjectFilename);
                                }
                                else {
									SelectionMode = SelectionModes.UnCutSelection;
                                }
                            }
                            return;
                        }
                    }
                    else {
                        // An empty path has bounds 0,0,0,0, which rounds to Rectangle.Empty; the
                        // error is shown and the mode stays unchanged.
                        if (Rectangle.Round(_selectionPath.GetBounds()) == Rectangle.Empty) {
                            MessageBox.Show(Properties.Resources.StringSelectionError, Properties.Resources.StringError);
                            return;
                        }
                        CreateObjectFromSelectionPath();
                    }
                }
                else if (value == CosmeticModes.Whiten) {
                    if (Rectangle.Round(_selectionPath.GetBounds()) == Rectangle.Empty) {
                        MessageBox.Show(Properties.Resources.StringSelectionError, Properties.Resources.StringError);
                        return;
                    }

                    // Destroy the original selection mask for the paths. From now on the Whiten Mask is the selection mask
                    // This forces rubber banding to be redrawn and allows erasing of rubber band areas
                    if (_selectionPath.PointCount == 4) {
                        // The clones keep the selection independent of later changes to
                        // _whitenMask and _whitenPath.
                        _selectionMask = (Bitmap)_whitenMask.Clone();
                        _selectionPath = (GraphicsPath)_whitenPath.Clone();
                    }
                    CreateObjectFromSelectionPath();
                }
                else if (value == CosmeticModes.Blend ||
                        value == CosmeticModes.Clone ||
                        value == CosmeticModes.Draw ||
                        value == CosmeticModes.Pull) {
                    // The brush-based tools work on a transparent object instead of one cut from
                    // the selection.
                    CreateTransparentObject();
                }

                // This switch resets the new tool's sub-mode; _cosmeticMode still holds the
                // previous mode here, and the Selection case relies on that.
                switch (value) {
                    case CosmeticModes.None:
                        ResetCosmetic(true);
                        break;

                    case CosmeticModes.Selection:
                        SelectionMode = SelectionModes.None;
                        // Returning to Selection after a viewport object shifts the path by the
                        // object's position and repaints a mask at image size, white inside the
                        // path and black elsewhere. Example: with _objectRect at (40,30), a path
                        // point at (5,5) becomes (45,35). _dontResetSelectionMask then keeps this
                        // mask for a later CopyReshape.
                        if (_viewportSelection) {
                            using (Matrix m = new Matrix()) {
                                m.Translate(_objectRect.X, _objectRect.Y);
                                _selectionPath.Transform(m);
                            }

                            Utility.SafeDispose(_selectionMask);
                            _selectionMask = new Bitmap(_dio.ProcessedImage.Width, _dio.ProcessedImage.Height, PixelFormat.Format24bppRgb);

                            using (Graphics g = Graphics.FromImage(_selectionMask)) {
                                g.Clear(Color.Black);
                                g.FillPath(Brushes.White, _selectionPath);
                            }
                            _dontResetSelectionMask = true;
                        }
                        else if (_cosmeticMode == CosmeticModes.Whiten) {
                            // When leaving Whiten for Selection, the path is shifted the same way
                            // and the current whiten settings are saved in _lastWhitenValues, or
                            // fresh values at WhitenInitialAmount when there is no undo entry. The
                            // image is then restored.
                            using (Matrix m = new Matrix()) {
                                m.Translate(_objectRect.X, _objectRect.Y);
                                _selectionPath.Transform(m);
                            }
                            _dontResetSelectionMask = true;
							if (_cosmeticUndo.Count > 0) {
								_lastWhitenValues = _whitenValues.Copy();
							}
						    else {
							      _lastWhitenValues = new WhitenValues();
							    _lastWhitenValues.WhitePluseBlueMinusRedValue = WhitenInitialAmount;
						    }
                            // The false/true pair brackets the restore so cosmetic painting is
                            // suppressed during it; the counter returns to its previous value
                            // afterward.
                            AllowCosmeticPaint = false;
                            _dio.RestoreImage();
                            AllowCosmeticPaint = true;

                        }
                        break;

                    case CosmeticModes.Blend:
                        BlendMode = BlendModes.None;
                        break;

                    case CosmeticModes.Clone:
                        CloneMode = CloneModes.None;
                        break;

                    case CosmeticModes.CopyReshape:
                        // The CopyReshape sub-mode is reset only when no earlier switch back to
                        // Selection preserved the selection mask.
                        if (!_dontResetSelectionMask)
                            CopyReshapeMode = CopyReshapeModes.None;
                        Invalidate();
                        break;

                    case CosmeticModes.Draw:
                        DrawMode = DrawModes.None;
                        CreateDrawBrush();
                        break;
                        
                    case CosmeticModes.Pull:
                        PullMode = PullModes.None;
                        break;

                    case CosmeticModes.Whiten:
                        WhitenMode = WhitenModes.None;
                        // When Whiten is re-entered after Selection, the saved settings are pushed
                        // onto undo and reapplied to the object from its unwhitened original, with
                        // the mask turned back into alpha; clearing _lastWhitenValues makes this
                        // happen once per round trip.
                        if (_lastWhitenValues != null) {
                            AddCosmeticUndo();
                            _whitenValues = _lastWhitenValues.Copy();
                            _lastWhitenValues = null;
                            RasterOperations.Whiten(_objectOriginal, _objectBitmap, _whitenValues);
                            RasterOperations.MaskToAlpha(_objectMask, _objectBitmap);
                            _cosmeticMode = CosmeticModes.Whiten;
                            Refresh();
                        }
                        break;
                }

                // Set the value of CosmeticMode then invoke the event handler
                _cosmeticMode = value;
                if (_cosmeticModeChanged != null)
                    _cosmeticModeChanged(this, EventArgs.Empty);
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool AllowCosmeticPaint {
            // Works as a nesting counter: false increments, true decrements, and painting is
            // allowed only at zero. Example: two false sets followed by one true leave the counter
            // at 1, so the property still reads false.
            get { return (_allowCosmeticPaint == 0); }
            set { if (value) _allowCosmeticPaint--; else _allowCosmeticPaint++; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public double CosmeticScaleFactor {
            // Reports only the horizontal view scale.
            get { return CurrentXScaleFactor; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public Bitmap CosmeticObjectBitmap {
            get {
                // Get the region covered by the controls rectangle in image space...
                PointF[] pts = new [] { new PointF(_objectRect.Left, _objectRect.Top), new PointF(_objectRect.Right, _objectRect.Top),
                new PointF(_objectRect.Right, _objectRect.Bottom),new PointF(_objectRect.Left, _objectRect.Bottom)};
                // The four corners of _objectRect are mapped through the object transform and
                // their axis-aligned bounds are taken, so a rotated object gets a box that covers
                // all of its corners.
                _objectTransform.TransformPoints(pts);

                float top = Math.Min(Math.Min(Math.Min(pts[0].Y, pts[1].Y), pts[2].Y), pts[3].Y);
                float left = Math.Min(Math.Min(Math.Min(pts[0].X, pts[1].X), pts[2].X), pts[3].X);
                float bottom = Math.Max(Math.Max(Math.Max(pts[0].Y, pts[1].Y), pts[2].Y), pts[3].Y);
                float right = Math.Max(Math.Max(Math.Max(pts[0].X, pts[1].X), pts[2].X), pts[3].X);

                RectangleF objectRect = RectangleF.FromLTRB(left, top, right, bottom);

                // Create an object a tad bit bigger...
                Rectangle bounds = Rectangle.Ceiling(objectRect);
                // Rectangle.Ceiling rounds each of X, Y, Width and Height up, so the bitmap covers
                // the bounds in whole pixels.
                Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb);

                using (Matrix m = new Matrix()) {
                    // The translation is appended and Multiply prepends the object transform, so
                    // points are transformed first and then shifted to start at the bitmap origin.
                    // Example: with _objectRect at (0,0,10,10) and a transform that only moves it
                    // by (100,50), the bounds are (100,50,10,10) and the object is drawn at (0,0).
                    m.Translate(-bounds.X, -bounds.Y, MatrixOrder.Append);
                    m.Multiply(_objectTransform);

                    using (Graphics g = Graphics.FromImage(bitmap)) {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.Transform = m;
                        // Clearing to transparent leaves the pixels outside the object see-through
                        // in the 32-bit ARGB result.
                        g.Clear(Color.Transparent);
                        g.DrawImage(_objectBitmap, _objectRect);
                    }
                }
                // Each read creates a new bitmap, which the caller owns.
                return bitmap;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public BrushTypes BrushType {
            get { return _brushType; }
            set { _brushType = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public BrushSizes BrushSize {
            get { return _brushSize; }
            set { _brushSize = value; }
        }
        #endregion
    }
}
