/*
 * Draws the calibration overlays, a dotted grid and a pseudo-color bitmap for the viewer, and
 * exposes the pseudo-color mode and threshold properties. Calibration painting scales a copy of
 * the viewer transform by the annotation ratio. It lets `_dio` draw its own shapes, then draws the
 * rubberband line or ellipse from points tracked elsewhere. The grid is built in an offscreen
 * bitmap sized to the image's on-screen rectangle, which is then drawn onto the control. Setting
 * the mode, or the threshold of the active mode, rebuilds `_specialToolBitmap` through
 * `CreatePseudoColorBitmap` and refreshes the control. `AddPseudoColorUndo` pairs a `_dio` undo
 * with the active threshold.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;



namespace RalraTra.Unified_Core
{
    public partial class DIOViewer : UserControl
    {
        #region Calibration Methods
        private void CalibrationPaintFunction(PaintEventArgs e)
        {
            // This is the paint function for displaying the calibration instruments
            if (_dio == null)
                return;

            // First we draw the normal calibration shapes
            using (Matrix transform = Transform.Clone())
            {
                // The clone is scaled so the shared `Transform` stays unchanged; annotation points
                // are mapped by both the view and the annotation ratio.
                transform.Scale((float)_annotationScaleRatio, (float)_annotationScaleRatio);
                
                // Hidden mode suppresses only the DIO's own shapes; the rubberbands below are
                // still drawn.
                if (CalibrationMode != CalibrationModes.Hidden)
                    _dio.OnCalibrationPaint(e, transform);

                // Since the DIO doesn't know anything about rubberbands, we must handle the calibration instruments
                // that have rubberbands - line and ball
                switch (_specialToolMode)
                {
                    case SpecialToolModes.LineCalibration:
                        // Draw the rubberband line
                        if (_lineStartPoint != PointF.Empty)
                        {
                            // `PointF.Empty` serves as the unset marker for the start point, so
                            // nothing is drawn until a start exists.
                            PointF[] ptArray = new PointF[] { _lineStartPoint, _rubberbandEndPoint };
                            // Points are mapped to client coordinates before drawing, so the pen
                            // and the end markers keep a fixed pixel size at any zoom.
                            transform.TransformPoints(ptArray);
                            e.Graphics.DrawLine(LinePen, ptArray[0], ptArray[1]);
                            // Inflating an empty rectangle by 2 gives a 4x4 box centred on the
                            // point, e.g. (10,10) becomes (8,8,4,4).
                            RectangleF ellipseRect = new RectangleF(ptArray[0], SizeF.Empty);
                            ellipseRect.Inflate(2f, 2f);
                            e.Graphics.FillEllipse(Brushes.Red, ellipseRect);
                            ellipseRect = new RectangleF(ptArray[1], SizeF.Empty);
                            ellipseRect.Inflate(2f, 2f);
                            e.Graphics.FillEllipse(Brushes.Red, ellipseRect);
                        }
                        break;
                    case SpecialToolModes.BallCalibration:
                    case SpecialToolModes.AutomaticBallCalibration:

                        // Draw the rubberband ellipse
                        if (_activeEllipseF.Startpoint != PointF.Empty)
                        {
                            PointF[] ptArray = new PointF[2];
                            ptArray[0] = _activeEllipseF.Startpoint;
                            // While rubberbanding, the second point follows the mouse; otherwise
                            // the stored endpoint is used.
                            if (_ellipseRubberbandMode)
                                ptArray[1] = _rubberbandEndPoint;
                            else
                                ptArray[1] = _activeEllipseF.Endpoint;
                            transform.TransformPoints(ptArray);

                            // Check for ellipse rubberbanding and FIRST eyeball calibrate
                            // Calibrate using mouse clicks
                            if (_ellipseRubberbandMode && _activeEllipseF.Endpoint != PointF.Empty)
                            {
                                float angle = _activeEllipseF.MajorAxisAngle;
                                // The distance is measured after transformation, so it is in
                                // client pixels.
                                float radius = Utility.Distance(ptArray[0], ptArray[1]);

                                // Width and height both equal the distance, so this is a circle of
                                // diameter `radius` with its top-left at the start. For example,
                                // start (100,100) and end (100,140) give the rectangle
                                // (100,100,40,40).
                                RectangleF ellipseRect = new RectangleF(ptArray[0].X, ptArray[0].Y, radius, radius);
                                Matrix m2 = new Matrix();

                                // This is the midpoint of the rectangle's left edge, (100,120) in
                                // the example, and serves as the rotation pivot.
                                PointF pt = new PointF(ptArray[0].X, ptArray[0].Y + ellipseRect.Height / 2f);

                                // `Translate` and `RotateAt` both prepend, so points are rotated
                                // about the pivot first and then shifted up by half the height.
                                // That shift puts the left-edge midpoint on the start point.
                                m2.Translate(0f, -ellipseRect.Height / 2f);
                                // A zero or negative angle leaves the circle unrotated.
                                if (angle > 0f)
                                    m2.RotateAt(angle, pt);
                                // This replaces the Graphics transform until the marker is drawn,
                                // after which the previous transform is restored.
                                Matrix oldTransform = e.Graphics.Transform;
                                // The whole Graphics transform is replaced rather than combined,
                                // because the points are already in client coordinates.
                                e.Graphics.Transform = m2;

                                e.Graphics.DrawEllipse(LinePen, ellipseRect);
                                m2.Dispose();
                                // The marker sits at the unrotated left-edge midpoint, (100,120)
                                // in the example. Under `m2` it lands on the start point
                                // (100,100).
                                ellipseRect = new RectangleF(ellipseRect.X, ellipseRect.Y + ellipseRect.Height / 2f, 0f, 0f);
                                ellipseRect.Inflate(2f, 2f);
                                e.Graphics.FillRectangle(Brushes.Red, ellipseRect);
                                // The transform is restored only after the marker is filled,
                                // because the marker must be drawn under `m2` too.
                                e.Graphics.Transform = oldTransform;
                                oldTransform.Dispose();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the image corners to client space, places one yellow dot per grid step on a
        /// transparent bitmap of that size, and draws the bitmap over the image.
        /// </summary>
        private void GridPaintFunction(PaintEventArgs e)
        {
            // First calculate the millimeter spacing in terms of client units
            PointF start = ImagePointToClient(new PointF(0, 0));
            PointF end = ImagePointToClient(new PointF(_dio.ProcessedImage.Width, _dio.ProcessedImage.Height));
            RectangleF imageRect = new RectangleF(start.X, start.Y, end.X - start.X, end.Y - start.Y);
            // The bitmap size is the image rectangle truncated to whole pixels.
            Bitmap bitmap = new Bitmap((int)imageRect.Width, (int)imageRect.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(bitmap);
            // The yellow pixel is opaque, so it is drawn as is over the transparent bitmap
            // (SourceCopy would clear all but the last dot under libgdiplus).

            // Create the pixel we'll use for the grid
            Bitmap pixel = new Bitmap(1, 1);
            pixel.SetPixel(0, 0, Color.Yellow);

            // Recalculate the pixel spacing based on the new image size
            float actualWidth, actualHeight;
            // `PixelSizeX` and `PixelSizeY` are divided by 10000 for DICOM and DCS images and by
            // 1000 otherwise, which sets how many grid units the image spans.
            if (DexImage.ImageCategory == ImageCategory.Dicom || DexImage.ImageCategory == ImageCategory.Dcs)
            {
                // Determine the number of micrometers wide the image is based on the PixelSizeX
                float imageWidthInMillimeters = _dio.ProcessedImage.Width * (float)DexImage.PixelSizeX / 10000f;
                float imageHeightInMillimeters = _dio.ProcessedImage.Height * (float)DexImage.PixelSizeY / 10000f;

                // Create the pixel spacing
                actualWidth = _dio.ProcessedImage.Width / (imageWidthInMillimeters * (_dio.ProcessedImage.Width / imageRect.Width));
                actualHeight = _dio.ProcessedImage.Height / (imageHeightInMillimeters * (_dio.ProcessedImage.Height / imageRect.Height));

            }
            else
            {
                // Determine the number of micrometers wide the image is based on the PixelSizeX
                float imageWidthInMicrometers = _dio.ProcessedImage.Width * (float)DexImage.PixelSizeX / 1000f;
                float imageHeightInMicrometers = _dio.ProcessedImage.Height * (float)DexImage.PixelSizeY / 1000f;

                // Create the pixel spacing
                actualWidth = _dio.ProcessedImage.Width / (imageWidthInMicrometers * (_dio.ProcessedImage.Width / imageRect.Width));
                actualHeight = _dio.ProcessedImage.Height / (imageHeightInMicrometers * (_dio.ProcessedImage.Height / imageRect.Height));
            }


            // Copy the pixels in
            for (float count = actualWidth; count <= imageRect.Width; count += actualWidth)
            {
                for (float count2 = actualHeight; count2 <= imageRect.Height; count2 += actualHeight)
                    g.DrawImageUnscaled(pixel, (int)count, (int)count2);
            }

            // Stretch the target
            e.Graphics.DrawImage(bitmap, imageRect.X, imageRect.Y, imageRect.Width, imageRect.Height);
            // All three GDI objects are created per paint and released here.
            bitmap.Dispose();
            g.Dispose();
            pixel.Dispose();
        }
        #endregion

        #region Pseudo Color Methods
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PseudoColorModes PseudoColorMode
        {
            get { return _pseudoColorMode; }
            set
            {
                _pseudoColorMode = value;
                // Modes other than the three listed only store the value, without rebuilding the
                // bitmap or refreshing.
                switch (_pseudoColorMode)
                {
                    case PseudoColorModes.RedGreen:
                        // Each mode rebuilds with its own stored threshold, so thresholds set
                        // while another mode was active take effect here.
                        CreatePseudoColorBitmap(_pseudoColorMode, _redGreenThreshold);
                        Refresh();
                        break;
                    case PseudoColorModes.GreenRed:
                        CreatePseudoColorBitmap(_pseudoColorMode, _greenRedThreshold);
                        Refresh();
                        break;
                    case PseudoColorModes.ColorWheel:
                        CreatePseudoColorBitmap(_pseudoColorMode, _colorWheelThreshold);
                        Refresh();
                        break;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RedGreenThreshold
        {
            get { return _redGreenThreshold; }
            set
            {
                // Clamped to 0–255. The value is stored in every mode, but the bitmap is rebuilt
                // only when this mode is active.
                _redGreenThreshold = Math.Max(0, Math.Min(value, 255));
                if (_pseudoColorMode == PseudoColorModes.RedGreen)
                {
                    CreatePseudoColorBitmap(_pseudoColorMode, _redGreenThreshold);
                    Refresh();
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GreenRedThreshold
        {
            get { return _greenRedThreshold; }
            set
            {
                // Clamped to 0–255. The bitmap is rebuilt only while GreenRed is active.
                _greenRedThreshold = Math.Max(0, Math.Min(value, 255));
                if (_pseudoColorMode == PseudoColorModes.GreenRed)
                {
                    CreatePseudoColorBitmap(_pseudoColorMode, _greenRedThreshold);
                    Refresh();
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColorWheelThreshold
        {
            get { return _colorWheelThreshold; }
            set
            {
                // The color-wheel threshold has its own narrower range of 0–5.
                _colorWheelThreshold = Math.Max(0, Math.Min(value, 5));
                if (_pseudoColorMode == PseudoColorModes.ColorWheel)
                {
                    CreatePseudoColorBitmap(_pseudoColorMode, _colorWheelThreshold);
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Records an undo point: `_dio` gets its own undo entry, and the active mode's threshold
        /// is pushed onto `_pseudoColorUndo`.
        /// </summary>
        public void AddPseudoColorUndo()
        {
            _dio.AddUndo();

            // A new undo point invalidates the redo history, as in a usual undo/redo scheme.
            _pseudoColorRedo.Clear();
            // In modes other than the three listed, no threshold is pushed.
            switch (_pseudoColorMode)
            {
                case PseudoColorModes.RedGreen:
                    _pseudoColorUndo.Add(_redGreenThreshold);
                    break;
                case PseudoColorModes.GreenRed:
                    _pseudoColorUndo.Add(_greenRedThreshold);
                    break;
                case PseudoColorModes.ColorWheel:
                    _pseudoColorUndo.Add(_colorWheelThreshold);
                    break;
            }
        }

        private void PseudoColorPaintFunction(PaintEventArgs e)
        {
            // Draw the psuedo-color bitmap
            if (_specialToolBitmap != null)
            {
                // The current Graphics transform is saved so it can be restored after drawing.
                Matrix m2 = e.Graphics.Transform;
                // The unscaled viewer `Transform` is used here, without the annotation ratio, so
                // the bitmap is placed in image coordinates at the image origin.
                e.Graphics.Transform = Transform;

                e.Graphics.DrawImageUnscaled(_specialToolBitmap, 0, 0);

                e.Graphics.Transform = m2;
            }
        }
        #endregion
    }
}
