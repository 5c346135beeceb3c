/*
 * Keeps a calibration line whose scale (known length divided by pixel length) turns image pixels
 * into a length unit, and lets the user move the line or its end points with the mouse.
 * OnMouseDown picks a drag mode by hit test, OnMouseMove tracks an offset and shows the drag
 * without moving the points, and OnMouseUp commits it; DraggedPoints supplies the moved ends to
 * both painting and the commit. Points may be held rotated for presentation, and
 * PresentationTransformation records the matrix so Serialize can store unrotated coordinates. All
 * notices go through the static CalibrationEvent, which every instance shares, with the line as
 * sender.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.Calibration
{
    /// <summary>
    /// A calibration line: a line of known length drawn on the image. Scale is the length unit
    /// per image pixel along the line. Stored as "S x1 y1 x2 y2 length*100" in unrotated image
    /// coordinates, like the "B" record of CalibrationEllipse.
    /// </summary>
    public class CalibrationLine : LineF
    {
        public enum DragModes { None, StartPoint, EndPoint, Inside }

        /// <summary>
        /// The flags combine, so a line can be hovered, selected, clicked and dragged at once.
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

        public static event EventHandler<CalibrationEventArgs> CalibrationEvent;

        /// <summary>
        /// In image pixels: an end is hit within 10, the body within 5, and a drag starts after a
        /// move of more than 5 on either axis.
        /// </summary>
        private const float SelectionMargin = 10;
        private PointF _dragStart;
        /// <summary>
        /// Offset from the press point; it is added to the dragged ends only when they are drawn or
        /// committed, never to Points during the drag.
        /// </summary>
        private SizeF _dragOffset;
        private float _scale;

        public CalibrationLine(LineF line, float scale)
            : base(new[] { line.Startpoint, line.Endpoint })
        {
            _scale = scale;
        }

        public float Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
                Fire(CalibrationEventArgs.EventType.ScaleChanged, null);
            }
        }

        public string AnnotationText
        {
            get
            {
                // Shows the known length (pixel length times scale) with two decimals and the
                // line's angle in whole degrees.
                return string.Format(Resources.StringCalibrationLineAnnotationText,
                    (Length * _scale).ToString("F2", CultureInfo.CurrentUICulture),
                    Utility.Normalize(-Utility.ToDegrees(Utility.SwapYAxis(Angle)), 180).ToString("F0", CultureInfo.CurrentUICulture));
            }
        }

        /// <summary>
        /// Elements of the matrix from unrotated image coordinates to the presentation; null when
        /// the points are unrotated.
        /// </summary>
        public float[] PresentationTransformation { get; set; }

        public DragModes DragMode { get; protected set; }

        public SelectionModes SelectionMode { get; protected set; }

        public static CalibrationLine DeSerialize(string serialized, Matrix imageTransformation)
        {
            string[] elements = serialized.Substring(1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (serialized[0] != 'S' || elements.Length < 5)
                throw new ApplicationException(string.Format(Resources.StringUnknownSerializationFormat, serialized));

            var line = new LineF(new PointF(float.Parse(elements[0], CultureInfo.InvariantCulture), float.Parse(elements[1], CultureInfo.InvariantCulture)),
                                 new PointF(float.Parse(elements[2], CultureInfo.InvariantCulture), float.Parse(elements[3], CultureInfo.InvariantCulture)));
            // The last field is the known length times 100.
            var calibrationLine = new CalibrationLine(line, float.Parse(elements[4], CultureInfo.InvariantCulture) / (100 * line.Length));
            // The file holds unrotated points; this applies imageTransformation to them and
            // records it.
            calibrationLine.SetTransform(imageTransformation);
            return calibrationLine;
        }

        public string Serialize()
        {
            PointF[] pts = { Startpoint, Endpoint };
            if (null != PresentationTransformation)
            {
                using (Matrix m = CreateMatrix(PresentationTransformation))
                {
                    // Inverting the presentation matrix gives the stored points in unrotated form;
                    // the known length is written from the scale, so 0.05 over 500 pixels gives
                    // 2500 again.
                    m.Invert();
                    m.TransformPoints(pts);
                }
            }
            return string.Format(CultureInfo.InvariantCulture, "S {0:F0} {1:F0} {2:F0} {3:F0} {4:F0}",
                Math.Round(pts[0].X), Math.Round(pts[0].Y), Math.Round(pts[1].X), Math.Round(pts[1].Y),
                Math.Round(Scale * Length * 100));
        }

        public float GetDistance(PointF target)
        {
            return Utility.Distance(Center, target);
        }

        public void AddTransform(Matrix mtrx)
        {
            // The points are moved now, and the matrix is appended after any earlier one, so
            // inverting the product returns the unrotated points.
            mtrx.TransformPoints(Points);
            using (Matrix pres = PresentationTransformation != null ? CreateMatrix(PresentationTransformation) : new Matrix())
            {
                pres.Multiply(mtrx, MatrixOrder.Append);
                PresentationTransformation = pres.Elements;
            }
            Fire(CalibrationEventArgs.EventType.PaintRequest, null);
        }

        public void SetTransform(Matrix mtrx)
        {
            // Returns the points to unrotated coordinates before the new matrix is applied, so
            // successive calls replace the transform instead of stacking it; a null matrix only
            // unrotates.
            if (null != PresentationTransformation)
            {
                using (Matrix m = CreateMatrix(PresentationTransformation))
                {
                    m.Invert();
                    m.TransformPoints(Points);
                }
                PresentationTransformation = null;
            }
            if (null != mtrx)
                AddTransform(mtrx);
        }

        public void Move(SizeF offset)
        {
            for (int i = 0; i < Points.Length; i++)
                Points[i] = new PointF(Points[i].X + offset.Width, Points[i].Y + offset.Height);
        }

        public void Select(bool selected)
        {
            SelectionMode = selected ? SelectionModes.Selected : SelectionModes.None;
        }

        public void Reset()
        {
            SelectionMode = SelectionModes.None;
            DragMode = DragModes.None;
            _dragOffset = SizeF.Empty;
        }

        public void CancelDragging()
        {
            _dragOffset = SizeF.Empty;
            DragMode = DragModes.None;
            SelectionMode &= ~SelectionModes.Dragging;
        }

        /// <summary>
        /// The end points are tested before the body; each end box is 20 by 20.
        /// </summary>
        public DragModes HitTest(PointF pt)
        {
            // The end points take priority over the body, and the start point over the end point
            // when both are in range.
            if (Startpoint.Distance(pt) <= SelectionMargin) return DragModes.StartPoint;
            if (Endpoint.Distance(pt) <= SelectionMargin) return DragModes.EndPoint;
            return DistanceTo(pt) <= SelectionMargin / 2 ? DragModes.Inside : DragModes.None;
        }

        public bool OnMouseDown(MouseEventArgs e, PointF imagePoint)
        {
            DragModes hitResult = HitTest(imagePoint);
            if (e.Button == MouseButtons.Left && hitResult != DragModes.None)
            {
                DragMode = hitResult;
                // A press toggles selection, and a completed drag toggles it back in OnMouseUp, so
                // dragging leaves the selection as it was.
                SelectionMode ^= SelectionModes.Selected;
                _dragStart = imagePoint;
            }
            if (hitResult == DragModes.None)
                SelectionMode &= ~SelectionModes.Clicked;
            else
            {
                SelectionMode |= SelectionModes.Clicked;
                Fire(CalibrationEventArgs.EventType.Clicked, e);
            }
            return hitResult != DragModes.None;
        }

        public void OnMouseMove(MouseEventArgs e, PointF imagePoint)
        {
            if (DragMode == DragModes.None)
            {
                SelectionModes oldVal = SelectionMode;
                if (HitTest(imagePoint) != DragModes.None)
                    SelectionMode |= SelectionModes.Hovering;
                else
                    SelectionMode &= ~SelectionModes.Hovering;
                if (oldVal != SelectionMode)
                    Fire(CalibrationEventArgs.EventType.PaintRequest, null);
            }
            else
            {
                _dragOffset = new SizeF(imagePoint.X - _dragStart.X, imagePoint.Y - _dragStart.Y);
                // Moves of 5 pixels or less on both axes are not a drag, so a plain click does not
                // shift the line; nothing repaints until that threshold is passed.
                if (Math.Abs(_dragOffset.Width) > SelectionMargin / 2 || Math.Abs(_dragOffset.Height) > SelectionMargin / 2)
                    SelectionMode |= SelectionModes.Dragging;
                if ((SelectionMode & SelectionModes.Dragging) == SelectionModes.Dragging)
                    Fire(CalibrationEventArgs.EventType.PaintRequest, null);
            }
        }

        /// <summary>
        /// A drag is committed on release. Moving an end keeps the known length, so the scale
        /// changes with the pixel length.
        /// </summary>
        public void OnMouseUp(MouseEventArgs e, PointF imagePoint)
        {
            if (e.Button != MouseButtons.Left) return;
            // Without the Dragging flag, a press and release change no points.
            if ((SelectionMode & SelectionModes.Dragging) == SelectionModes.Dragging)
            {
                SelectionMode ^= SelectionModes.Selected;
                SelectionMode &= ~SelectionModes.Dragging;
                // Taken before the points move: with 25 units over 500 pixels, dragging an end so
                // the line is 250 pixels long sets the scale to 0.1, while moving the whole line
                // keeps both the length and the scale.
                float knownLength = Length * _scale;
                PointF[] moved = DraggedPoints();
                Points[0] = moved[0];
                Points[Points.Length - 1] = moved[1];
                if (DragMode != DragModes.Inside && Length > 0)
                    Scale = knownLength / Length;
            }
            _dragOffset = SizeF.Empty;
            DragMode = DragModes.None;
            Fire(CalibrationEventArgs.EventType.PaintRequest, null);
        }

        public void OnPaint(PaintEventArgs e, Matrix transform)
        {
            // Painting uses the dragged points, so a drag in progress is shown before it is
            // committed.
            PointF[] pts = DraggedPoints();
            transform.TransformPoints(pts);
            using (Pen pen = new Pen(Color.Green))
            {
                e.Graphics.DrawLine(pen, pts[0], pts[1]);
                if ((SelectionMode & (SelectionModes.Hovering | SelectionModes.Selected)) != 0)
                {
                    foreach (PointF pt in pts)
                    {
                        // Each handle is a 4 by 4 circle centred on the end point.
                        RectangleF handle = new RectangleF(pt, SizeF.Empty);
                        handle.Inflate(2, 2);
                        e.Graphics.FillEllipse(Brushes.Red, handle);
                    }
                }
            }
        }

        private PointF[] DraggedPoints()
        {
            PointF start = Startpoint, end = Endpoint;
            if (DragMode == DragModes.StartPoint || DragMode == DragModes.Inside)
                start = new PointF(start.X + _dragOffset.Width, start.Y + _dragOffset.Height);
            if (DragMode == DragModes.EndPoint || DragMode == DragModes.Inside)
                end = new PointF(end.X + _dragOffset.Width, end.Y + _dragOffset.Height);
            return new[] { start, end };
        }

        private static Matrix CreateMatrix(float[] e)
        {
            // The six elements, in the order Matrix.Elements returns them.
            return new Matrix(e[0], e[1], e[2], e[3], e[4], e[5]);
        }

        private void Fire(CalibrationEventArgs.EventType type, MouseEventArgs mouseArgs)
        {
            if (null != CalibrationEvent)
                CalibrationEvent(this, mouseArgs == null ? new CalibrationEventArgs(type) : new CalibrationEventArgs(type, mouseArgs));
        }
    }
}
