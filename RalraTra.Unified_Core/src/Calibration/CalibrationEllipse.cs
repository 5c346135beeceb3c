/*
 * Keeps a calibration ellipse defined by four points (the two ends of its major axis and the two
 * ends of its minor axis), with one scale factor per axis, and lets the user select, move and
 * resize it with the mouse. The mouse handlers run in the order down, move, up. OnMouseDown picks
 * a DragMode by hit test and records the start point, and OnMouseMove accumulates a drag offset.
 * Only OnMouseUp applies that offset to the points, while OnPaint draws the pending offset as a
 * preview. PresentationTransformation records the matrix applied to the points, so Serialize and
 * SetTransform can undo it, and all instances report paint, click and scale changes through one
 * shared static event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RalraTra.Unified_Core.CustomCursors;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.Calibration
{
    public class CalibrationEllipse : EllipseF
    {
        #region Enums

        /// <summary>
        /// Which part of the ellipse a press hit, and so what a drag changes: one of the four axis
        /// end points, the whole ellipse (Inside), or nothing.
        /// </summary>
        public enum DragModes
        {
            None,
            StartPoint,
            EndPoint,
            EllipseB1,
            EllipseB2,
            Inside
        }

        /// <summary>
        /// Bit flags combined per instance; the mouse handlers set and clear Hovering, Selected,
        /// Clicked and Dragging independently of each other.
        /// </summary>
        [Flags]
        public enum SelectionModes
        {
            None = 0,
            Hovering = 1,
            Selected = 2,
            Clicked = 4,
            Dragging = 8,
        }

        public enum CalibrationObjMode
        {
            None = 0,
            Selected = 1,
        }

        #endregion

        #region Fields (public static)

        /// <summary>
        /// Static, so one subscription receives events from every instance; the sender is the
        /// ellipse itself, or null when FireScalesChanged raises it, so handlers must accept a null
        /// sender.
        /// </summary>
        public static event EventHandler<CalibrationEventArgs> CalibrationEvent;

        #endregion

        #region Fields

        /// <summary>
        /// Half of this value (5 image units) is how far the mouse must travel on either axis
        /// before a press turns into a drag.
        /// </summary>
        private const double SelectionMargin = 10;
        /// <summary>
        /// Image point of the last left press that hit the ellipse; drag offsets are measured from
        /// it.
        /// </summary>
        private PointF _dragStart = new PointF();
        /// <summary>
        /// Pending drag displacement, applied to the points only on mouse up and reset to zero
        /// afterwards.
        /// </summary>
        private SizeF _dragOffset = new SizeF();
        /// <summary>
        /// Units per image unit along the major axis; AnnotationText multiplies Width by it.
        /// </summary>
        private float _scaleMajor;
        private float _scaleMinor;
        private Color _foregroundColor = Color.Green;

        private Color _resizeActiveHandleColor = Color.Red;

        #endregion

        #region Constructors

        /// <summary>
        /// Copies the geometry from the given ellipse and keeps both scales;
        /// PresentationTransformation starts as null, meaning no transform has been applied.
        /// </summary>
        public CalibrationEllipse(EllipseF ellipse, float scaleMajor, float scaleMinor)
            : base(ellipse)
        {
            _scaleMajor = scaleMajor;
            _scaleMinor = scaleMinor;
        }

        #endregion

        #region Properties (public)

        /// <summary>
        /// Setting raises a ScaleChanged event, so the scale updates in OnMouseUp after a resize
        /// also notify listeners.
        /// </summary>
        public float ScaleMajor
        {
            get { return _scaleMajor; }
            set
            {
                _scaleMajor = value;
                FireScaleChanged();
            }
        }

        public float ScaleMinor
        {
            get { return _scaleMinor; }
            set
            {
                _scaleMinor = value;
                FireScaleChanged();
            }
        }

        /// <summary>
        /// Formats the scaled width and both axis angles with the current UI culture; the angle
        /// conversion is the same one Serialize applies to the major axis.
        /// </summary>
        public string AnnotationText
        {
            get
            {
                return string.Format(
                    Resources.StringCalibrationEllipseAnnotationText,
                    (Width * _scaleMajor).ToString("F2", System.Globalization.CultureInfo.CurrentUICulture),
                    Utility.Normalize(-Utility.ToDegrees(Utility.SwapYAxis(Utility.ToRadians(MajorAxisAngle))) - 90, 180).ToString("F0", System.Globalization.CultureInfo.CurrentUICulture),
                    Utility.Normalize(-Utility.ToDegrees(Utility.SwapYAxis(Utility.ToRadians(MinorAxisAngle))) - 90, 180).ToString("F0", System.Globalization.CultureInfo.CurrentUICulture)
                    );
            }
        }

        /// <summary>
        /// The transformation required to render unrotated images.
        /// The object coordinates are stored always unrotated/ flipped for simplicity.
        /// </summary>
        public float[] PresentationTransformation { get; set; }

        /// <summary>
        /// Builds a new line from the current points on every call, so the result is a snapshot
        /// that does not follow later edits.
        /// </summary>
        public CalibrationLine CalibrationLineMajor
        {
            get { return new CalibrationLine(new LineF(Startpoint, Endpoint), _scaleMajor); }
        }

        public CalibrationLine CalibrationLineMinor
        {
            get { return new CalibrationLine(new LineF(B1, B2), _scaleMinor); }
        }

        public DragModes DragMode { get; protected set; }

        /// <summary>
        /// Reflects only the Selected flag; Hovering, Clicked and Dragging do not affect it.
        /// </summary>
        public CalibrationObjMode Mode
        {
            get { return SelectionModes.Selected == (SelectionMode & SelectionModes.Selected) ? CalibrationObjMode.Selected : CalibrationObjMode.None; }
        }

        public SelectionModes SelectionMode { get; protected set; }

        #endregion

        #region Methods (public static)

        /// <summary>
        /// Static counterpart of FireScaleChanged, used when scales change for every ellipse; it
        /// passes a null sender.
        /// </summary>
        public static void FireScalesChanged()
        {
            if (null != CalibrationEvent)
                CalibrationEvent(null, new CalibrationEventArgs(CalibrationEventArgs.EventType.ScaleChanged));
        }

        /// <summary>
        /// Parses the format written by Serialize: a leading B, then center X and Y, major and
        /// minor radius, the major axis angle in hundredths of a degree, and the scaled major axis
        /// length times 100. The axis ends are rebuilt around the origin, rotated and moved to the
        /// center, and then imageTransformation is applied through SetTransform.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "scaleMinor")]
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "scaleMajor")]
        public static CalibrationEllipse DeSerialize(string serialized, Matrix imageTransformation)
        {
            // The B prefix and the part count are checked only by debug assertions; in release
            // builds fewer than six parts throw below, while extra parts are ignored.
            System.Diagnostics.Debug.Assert(serialized[0] == 'B', "Serialized calibration ellipse object must start with a B!");
            string[] elements = serialized.Substring(1).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            System.Diagnostics.Debug.Assert(elements.Length == 6, "Serialized calibration ellipse object must contain 6 parts!");

            if (elements.Length < 6)
                throw new ApplicationException(string.Format(Resources.StringUnknownSerializationFormat, serialized));

            PointF ptCenter = new PointF(float.Parse(elements[0]), float.Parse(elements[1]));
            float majorRadius = float.Parse(elements[2]);
            float minorRadius = float.Parse(elements[3]);
            // A stored angle of 9000 gives 90 - 90 = 0 degrees before the axis flip; the matrix
            // below applies the resulting rotation.
            float angle = Utility.ToDegrees(Utility.SwapYAxis(Utility.ToRadians((90.0f - (float.Parse(elements[4]) / 100))))); // reverse calculations
            // Inverse of Serialize: major radius 50 and a stored value of 1000 give 1000 / (200 *
            // 50) = 0.1, and Serialize writes back 0.1 * 100 * 100 = 1000. The minor scale reuses
            // the same stored value, so scaleMinor * minorRadius equals scaleMajor * majorRadius.
            float scaleMajor = float.Parse(elements[5]) / (200 * majorRadius);
            float scaleMinor = float.Parse(elements[5]) / (200 * minorRadius);

            // the ellipse is defined a bit different 
            PointF[] pts =
            {
                new PointF(-majorRadius, 0),
                new PointF(majorRadius, 0),
                new PointF(0, -minorRadius),
                new PointF(0, minorRadius)
            };

            // Matrix prepends by default, so the points are rotated around the origin first and
            // only then moved to the center.
            using (Matrix mtrx = new Matrix())
            {
                mtrx.Translate(ptCenter.X, ptCenter.Y);
                mtrx.Rotate(angle);
                mtrx.TransformPoints(pts);
            }
            CalibrationEllipse calibrationEllipse = new CalibrationEllipse(new EllipseF(pts[0], pts[1], pts[2], pts[3]), scaleMajor, scaleMinor);
            // SetTransform records imageTransformation as PresentationTransformation, so a later
            // Serialize can undo it.
            calibrationEllipse.SetTransform(imageTransformation);

            return calibrationEllipse;
        }

        #endregion

        #region Methods (public)

        /// <summary>
        /// Temporarily maps the points through the inverse of PresentationTransformation so the
        /// output is in the untransformed frame, formats them, then restores the saved points so
        /// the visible ellipse is unchanged. Center is read while the points are replaced, so it is
        /// in that frame too.
        /// </summary>
        public string Serialize()
        {
            // save point in local object
            PointF startpoint = Startpoint;
            PointF endpoint = Endpoint;
            PointF b1 = B1;
            PointF b2 = B2;

            PointF[] pts;
            if (null != PresentationTransformation)
            {
                using (Matrix mtrx = new Matrix(PresentationTransformation[0], PresentationTransformation[1], PresentationTransformation[2], PresentationTransformation[3], PresentationTransformation[4], PresentationTransformation[5]))
                {
                    // store the FLIPPED/ROTATED coordinate for Software A
                    pts = new PointF[] { Startpoint, Endpoint, B1, B2 };
                    mtrx.Invert();
                    mtrx.TransformPoints(pts);
                    Startpoint = pts[0];
                    Endpoint = pts[1];
                    B1 = pts[2];
                    B2 = pts[3];
                }
            }

            // These are full axis lengths. Halving them gives the radii DeSerialize expects, and
            // ScaleMajor * line1.Length * 100 inverts its scale formula.
            LineF line1 = new LineF(Startpoint, Endpoint);
            LineF line2 = new LineF(B1, B2);

            // create serialized output
            string serialized = string.Format("B {0:F0} {1:F0} {2:F0} {3:F0} {4:F0} {5:F0}",
                                              Math.Round(Center.X),
                                              Math.Round(Center.Y), Math.Round(line1.Length / 2),
                                              Math.Round(line2.Length / 2),
                                              Math.Round(100 * Utility.Normalize(-Utility.ToDegrees(Utility.SwapYAxis(line1.Angle)) - 90, 180)),
                                              Math.Round(ScaleMajor * line1.Length * 100));


            // restore pts
            Startpoint = startpoint;
            Endpoint = endpoint;
            B1 = b1;
            B2 = b2;

            return serialized;
        }

        /// <summary>
        /// Measures from the center only, not from the outline.
        /// </summary>
        public float GetDistance(PointF target)
        {
            return Utility.Distance(Center, target);
        }

        /// <summary>
        /// Checks whether the given angle is valid, e.g. within 0..360 degree and whether we have
        /// two distinct points for the main and side axis.
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public bool IsValid(float angle)
        {
            // Both bounds are inclusive, so 0 and 360 are accepted; a zero-length major or minor
            // axis is rejected.
            if (angle < 0 || angle > 360)
                return false;
            if (Startpoint == Endpoint || B1 == B2)
                return false;

            return true;
        }

        /// <summary>
        /// Drops a pending drag without applying its offset; unlike Reset, it keeps Hovering,
        /// Selected and Clicked.
        /// </summary>
        public void CancelDragging()
        {
            _dragOffset = new SizeF();
            DragMode = DragModes.None;
            SelectionMode &= ~SelectionModes.Dragging;
        }

        /// <summary>
        /// Returns true when the point hits the ellipse. A left press on a hit toggles Selected and
        /// records the drag start. A press with any button on a hit sets Clicked and raises a
        /// Clicked event, while a miss only clears Clicked.
        /// </summary>
        public bool OnMouseDown(MouseEventArgs e, PointF imagePoint)
        {
            DragModes hitResult;

            hitResult = HitTest(imagePoint);
            if (e.Button == MouseButtons.Left)
            {
                // Assigned even on a miss, so a left press outside leaves DragMode at None and
                // OnMouseMove stays in hover tracking.
                DragMode = hitResult;

                if (DragModes.None != DragMode)
                {
                    if ((int)SelectionModes.Selected == ((int)SelectionMode & (int)SelectionModes.Selected))
                        SelectionMode &= ~SelectionModes.Selected;
                    else
                        SelectionMode |= SelectionModes.Selected;

                    _dragStart = imagePoint;
                }
            }

            if (DragModes.None == hitResult)
                SelectionMode &= ~SelectionModes.Clicked;
            else
            {
                SelectionMode |= SelectionModes.Clicked;
                FireEventObjSelected(e);
            }
            return DragModes.None != hitResult;
        }

        /// <summary>
        /// Applies the drag only if OnMouseMove passed the drag threshold; a press and release
        /// without movement leaves the points unchanged but keeps the Selected toggle from
        /// OnMouseDown.
        /// </summary>
        public void OnMouseUp(MouseEventArgs e, PointF imagePoint)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (SelectionModes.Dragging == (SelectionMode & SelectionModes.Dragging))
                {
                    // Undoes the Selected toggle made on mouse down, so a drag leaves the
                    // selection as it was: an unselected ellipse becomes selected on press and
                    // unselected again on release.
                    if ((SelectionMode & SelectionModes.Selected) == SelectionModes.Selected)
                        SelectionMode &= ~SelectionModes.Selected;
                    else
                        SelectionMode |= SelectionModes.Selected;

                    SelectionMode &= ~SelectionModes.Dragging;

                    if (DragMode == DragModes.Inside)
                        Move(_dragOffset);
                    else
                    {
                        // Keeps scaled lengths constant while the pixel size changes. Width 100 at
                        // scale 0.2, resized to 200, gives scale 0.2 * 100 / 200 = 0.1, still 20
                        // units. Each assignment raises ScaleChanged.
                        float width = Width, height = Height;
                        Move(_dragOffset, DragMode);
                        ScaleMajor *= width / Width;
                        ScaleMinor *= height / Height;
                    }
                }

                _dragOffset = new SizeF();
                DragMode = DragModes.None;

                FireEventPaint();
            }
        }

        /// <summary>
        /// With no drag active, tracks hover and repaints only when the Hovering flag flips. During
        /// a drag, it updates the offset from the press point and repaints only when the offset
        /// changed after the threshold was passed.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e, PointF imagePoint)
        {

            if (DragMode == DragModes.None)
            {
                SelectionModes oldVal = SelectionMode;
                if (DragModes.None != HitTest(imagePoint))
                    SelectionMode |= SelectionModes.Hovering;
                else
                    SelectionMode &= ~SelectionModes.Hovering;

                if (SelectionMode != oldVal)
                    FireEventPaint();
            }
            else
            {
                SizeF oldDragOffset = _dragOffset;
                _dragOffset = new SizeF(imagePoint.X - _dragStart.X, imagePoint.Y - _dragStart.Y);
                // A move of more than 5 image units on either axis starts a drag; once set,
                // Dragging stays set even if the pointer returns near the start.
                if ((Math.Abs(_dragOffset.Width) > SelectionMargin / 2) || Math.Abs(_dragOffset.Height) > SelectionMargin / 2)
                    SelectionMode |= SelectionModes.Dragging;

                if ((SelectionMode & SelectionModes.Dragging) == SelectionModes.Dragging && oldDragOffset != _dragOffset)
                    FireEventPaint();
            }
        }

        /// <summary>
        /// Draws through a copy of transform and previews any pending drag: a handle drag moves a
        /// copy of the geometry, and an Inside drag shifts the matrix. Handles and corner marks are
        /// added while the ellipse is hovered or selected.
        /// </summary>
        public void OnPaint(PaintEventArgs e, Matrix transform)
        {
            using (Pen p = new Pen(_foregroundColor))
            using (Matrix mtrx = transform.Clone())
            {
                PointF[] pts = new PointF[4];
                if (DragMode == DragModes.EllipseB1 ||
                    DragMode == DragModes.EllipseB2 ||
                    DragMode == DragModes.StartPoint ||
                    DragMode == DragModes.EndPoint)
                {
                    // Works on a copy, so the stored points change only on mouse up.
                    EllipseF ell = new EllipseF(this);
                    ell.Move(_dragOffset, DragMode);
                    pts[0] = ell.Startpoint;
                    pts[1] = ell.Endpoint;
                    pts[2] = ell.B1;
                    pts[3] = ell.B2;
                }
                else
                {
                    pts[0] = Startpoint;
                    pts[1] = Endpoint;
                    pts[2] = B1;
                    pts[3] = B2;

                    if (DragMode == DragModes.Inside)
                        mtrx.Translate(_dragOffset.Width, _dragOffset.Height);
                }

                // The points are now in device space, which is why the graphics transform below is
                // replaced rather than combined.
                mtrx.TransformPoints(pts);
                EllipseF newEll = new EllipseF(pts[0], pts[1], pts[2], pts[3]);

                // the coordinates to draw the elliptical circle can be easily obtained: pt1/pt2 
                // are the start/ end coordinates, pt2 is even the width/ height.
                RectangleF rect = new RectangleF(newEll.Startpoint.X, newEll.Startpoint.Y, newEll.Width, newEll.Height);
                PointF ptCenterLeft = new PointF(newEll.Startpoint.X, newEll.Startpoint.Y + newEll.Height / 2);

                // Shifts the axis-aligned rectangle up by half its height and rotates it about its
                // left-middle point; no rotation is applied when MajorAxisAngle is zero or
                // negative.
                using (Matrix drawMatrix = new Matrix())
                {
                    drawMatrix.Translate(0, -newEll.Height / 2);
                    if (newEll.MajorAxisAngle > 0)
                        drawMatrix.RotateAt(newEll.MajorAxisAngle, ptCenterLeft);

                    // Graphics.Transform returns a copy, which is assigned back to restore the
                    // previous transform before the handles are drawn and is then disposed.
                    using (Matrix oldTransform = e.Graphics.Transform)
                    {
                        e.Graphics.Transform = drawMatrix;
                        e.Graphics.DrawEllipse(p, rect);

                        // restore old transform
                        e.Graphics.Transform = oldTransform;

                        if (((int)SelectionModes.Hovering == ((int)SelectionMode & (int)SelectionModes.Hovering)) ||
                        ((int)SelectionModes.Selected == ((int)SelectionMode & (int)SelectionModes.Selected)))
                        {
                            using (SolidBrush solidBrush = new SolidBrush(_resizeActiveHandleColor))
                            {
                                foreach (PointF pt in pts)
                                {
                                    // A zero-size rectangle inflated by 2 gives a 4 by 4 dot
                                    // centered on each axis end point.
                                    RectangleF rectangleF = new RectangleF(pt.X, pt.Y, 0, 0);
                                    rectangleF.Inflate(2, 2);

                                    e.Graphics.FillEllipse(solidBrush, rectangleF);
                                }

                                // Builds a square of the larger side around the center and grows
                                // it by 10 on each side; the eight 10-unit lines below draw its
                                // corners as bracket marks.
                                int maxside = (int)Math.Max(newEll.Width, newEll.Height);
                                Rectangle rect2 = new Rectangle((int)newEll.Center.X, (int)newEll.Center.Y, maxside, maxside);
                                rect2.Offset(-maxside / 2, -maxside / 2);
                                rect2.Inflate(10, 10);
                                e.Graphics.DrawLine(p, rect2.Left, rect2.Top, rect2.Left + 10, rect2.Top);
                                e.Graphics.DrawLine(p, rect2.Right - 10, rect2.Top, rect2.Right, rect2.Top);
                                e.Graphics.DrawLine(p, rect2.Left, rect2.Top, rect2.Left, rect2.Top + 10);
                                e.Graphics.DrawLine(p, rect2.Right, rect2.Top, rect2.Right, rect2.Top + 10);

                                e.Graphics.DrawLine(p, rect2.Left, rect2.Bottom - 10, rect2.Left, rect2.Bottom);
                                e.Graphics.DrawLine(p, rect2.Right, rect2.Bottom - 10, rect2.Right, rect2.Bottom);
                                e.Graphics.DrawLine(p, rect2.Left, rect2.Bottom, rect2.Left + 10, rect2.Bottom);
                                e.Graphics.DrawLine(p, rect2.Right - 10, rect2.Bottom, rect2.Right, rect2.Bottom);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Transforms the points and appends mtrx to PresentationTransformation (identity when
        /// null), so the stored matrix keeps mapping the untransformed points to the current ones.
        /// </summary>
        public void AddTransform(Matrix mtrx)
        {
            PointF[] pts = new PointF[] { Startpoint, Endpoint, B1, B2 };
            mtrx.TransformPoints(pts);
            Startpoint = pts[0];
            Endpoint = pts[1];
            B1 = pts[2];
            B2 = pts[3];

            using (Matrix pres = PresentationTransformation != null ? new Matrix(PresentationTransformation[0], PresentationTransformation[1], PresentationTransformation[2], PresentationTransformation[3], PresentationTransformation[4], PresentationTransformation[5]) : new Matrix())
            {
                pres.Multiply(mtrx, MatrixOrder.Append);
                PresentationTransformation = pres.Elements;
            }

            FireEventPaint();
        }

        /// <summary>
        /// Replaces rather than composes. It first undoes the current PresentationTransformation
        /// with its inverse and clears it, then applies mtrx through AddTransform; a null mtrx only
        /// undoes and repaints.
        /// </summary>
        public void SetTransform(Matrix mtrx)
        {
            if (null != PresentationTransformation)
            {
                using (Matrix m = new Matrix(PresentationTransformation[0], PresentationTransformation[1], PresentationTransformation[2], PresentationTransformation[3], PresentationTransformation[4], PresentationTransformation[5]))
                {
                    PointF[] pts = new PointF[] { Startpoint, Endpoint, B1, B2 };
                    m.Invert();
                    m.TransformPoints(pts);
                    Startpoint = pts[0];
                    Endpoint = pts[1];
                    B1 = pts[2];
                    B2 = pts[3];
                }

                PresentationTransformation = null;
            }

            if (null != mtrx)
                AddTransform(mtrx);
            else
                FireEventPaint();
        }

        #endregion

        #region Methods (public)

        /// <summary>
        /// Overwrites all flags, so Hovering, Clicked and Dragging are cleared as well.
        /// </summary>
        public void Select(bool selected)
        {
            SelectionMode = selected ? SelectionModes.Selected : SelectionModes.None;
        }

        /// <summary>
        /// Clears every selection and drag state, including the press point; the geometry and
        /// scales are untouched.
        /// </summary>
        public void Reset()
        {
            SelectionMode = SelectionModes.None;
            DragMode = DragModes.None;
            _dragOffset = new SizeF();
            _dragStart = new PointF();
        }

        /// <summary>
        /// Handles are 20 by 20 boxes tested in the order start, end, B1, B2, so overlapping
        /// handles resolve to the first. Otherwise the point is tested against an ellipse inscribed
        /// in the rectangle from CalculateInvalidateRectF, grown by 10 on each side.
        /// </summary>
        public DragModes HitTest(PointF pt)
        {
            RectangleF startpointRectangleF = new RectangleF(Startpoint.X, Startpoint.Y, 0, 0);
            startpointRectangleF.Inflate(10, 10);

            RectangleF endpointRectangleF = new RectangleF(Endpoint.X, Endpoint.Y, 0, 0);
            endpointRectangleF.Inflate(10, 10);

            RectangleF b1RectangleF = new RectangleF(B1.X, B1.Y, 0, 0);
            b1RectangleF.Inflate(10, 10);

            RectangleF b2RectangleF = new RectangleF(B2.X, B2.Y, 0, 0);
            b2RectangleF.Inflate(10, 10);

            if (startpointRectangleF.Contains(pt))
                return DragModes.StartPoint;
            if (endpointRectangleF.Contains(pt))
                return DragModes.EndPoint;
            if (b1RectangleF.Contains(pt))
                return DragModes.EllipseB1;
            if (b2RectangleF.Contains(pt))
                return DragModes.EllipseB2;

            using (GraphicsPath path = new GraphicsPath())
            {
                RectangleF rectangleF = CalculateInvalidateRectF();
                rectangleF.Inflate(10, 10);
                path.AddEllipse(rectangleF);
                return path.IsVisible(pt) ? DragModes.Inside : DragModes.None;
            }
        }

        /// <summary>
        /// None gives the crosshair, Inside the hand, and any handle the size-all cursor; the
        /// default cursor remains only for values outside the enum.
        /// </summary>
        public Cursor GetMoveSizeCursorFromHitTest(DragModes hitResult)
        {
            Cursor cursor = Cursors.Default;
            switch (hitResult)
            {
                case DragModes.None:
                    cursor = GetCursor.CrossHair;
                    break;
                case DragModes.Inside:
                    cursor = Cursors.Hand;
                    break;
                case DragModes.StartPoint:
                case DragModes.EndPoint:
                case DragModes.EllipseB1:
                case DragModes.EllipseB2:
                    cursor = Cursors.SizeAll;
                    break;
            }
            return cursor;
        }

        #endregion

        #region Methods (private)

        /// <summary>
        /// All three Fire methods do nothing when no handler is subscribed.
        /// </summary>
        private void FireEventPaint()
        {
            if (null != CalibrationEvent)
                CalibrationEvent(this, new CalibrationEventArgs(CalibrationEventArgs.EventType.PaintRequest));
        }

        private void FireEventObjSelected(MouseEventArgs mouseArgs)
        {
            if (null != CalibrationEvent)
                CalibrationEvent(this, new CalibrationEventArgs(CalibrationEventArgs.EventType.Clicked, mouseArgs));
        }

        private void FireScaleChanged()
        {
            if (null != CalibrationEvent)
                CalibrationEvent(this, new CalibrationEventArgs(CalibrationEventArgs.EventType.ScaleChanged));
        }

        #endregion
    }
}
