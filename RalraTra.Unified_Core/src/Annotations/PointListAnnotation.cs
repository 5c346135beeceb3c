/*
 * Holds an annotation as a list of image-space points that grows with mouse input, paints it as a
 * polyline through a screen transform, and reads and writes it as text. Subclasses supply the
 * record letter, the annotation type and whether points are shown as dots, and they may change how
 * points are added. Each change to the colour, the pen size or the points made through the mouse,
 * undo or mirroring raises RequestPaintEvent so the view repaints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.Annotations
{
    /// <summary>
    /// What the draw, measurement and root canal annotations share: a list of image points
    /// stored as "{letter}{colour index} {pen size} Mx y Lx y ..." followed by "\r\n" and the text,
    /// the form of PolygonAnnotation.
    /// </summary>
    public abstract class PointListAnnotation : IAnnotation
    {
        private Color _foregroundColor;
        private int _penSize;
        private List<PointF> _points = new List<PointF>();

        public event EventHandler RequestPaintEvent;

        protected PointListAnnotation()
        {
            KeepAnnotation = true;
        }

        protected abstract char Letter { get; }

        public bool KeepAnnotation { get; set; }

        public abstract AnnotationType AnnotationType { get; }

        public Color ForegroundColor
        {
            get { return _foregroundColor; }
            set { _foregroundColor = value; OnRequestPaint(); }
        }

        public int PenSize
        {
            get { return _penSize; }
            set { _penSize = value; OnRequestPaint(); }
        }

        public string Text { get; set; }

        public List<PointF> Points
        {
            get { return _points; }
        }

        public virtual void MouseDown(MouseEventArgs e, PointF imagePoint) { }

        /// <summary>
        /// By default each left-button release adds one point, so the shape is built click by
        /// click.
        /// </summary>
        public virtual void MouseUp(MouseEventArgs e, PointF imagePoint)
        {
            if (e.Button != MouseButtons.Left) return;
            AddPoint(imagePoint);
            OnRequestPaint();
        }

        public virtual void MouseMove(MouseEventArgs e, PointF imagePoint)
        {
            OnRequestPaint();
        }

        public void MouseLeave()
        {
            OnRequestPaint();
        }

        public virtual void Paint(PaintEventArgs e, Matrix transform, float scaleRatio, bool editMode, bool selected)
        {
            if (_points.Count < 1) return;
            PointF[] points = _points.ToArray();
            transform.TransformPoints(points);
            // In edit mode every annotation except the selected one is drawn gray.
            Color color = editMode && !selected ? Color.Gray : ForegroundColor;
            // The width scales with the view but never drops below one pixel: PenSize 3 at
            // scaleRatio 0.25 gives 0.75, drawn as 1.
            using (Pen pen = new Pen(color, Math.Max(1f, PenSize * scaleRatio)) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round })
            {
                if (points.Length > 1)
                    e.Graphics.DrawLines(pen, points);
                // A lone point is drawn as a dot because DrawLines needs at least two points; each
                // dot's radius is the pen width plus one.
                if (points.Length == 1 || ShowPoints)
                    using (var brush = new SolidBrush(color))
                        foreach (PointF pt in points)
                            e.Graphics.FillEllipse(brush, pt.X - pen.Width - 1, pt.Y - pen.Width - 1, 2 * pen.Width + 2, 2 * pen.Width + 2);
            }
        }

        protected virtual bool ShowPoints
        {
            get { return false; }
        }

        /// <summary>
        /// A hit is within 5 image pixels of a segment (or of the only point).
        /// </summary>
        public bool HitTest(PointF imagePoint, Size imageSize)
        {
            // A point outside the image bounds never hits, even when it is close to a segment.
            if (_points.Count == 0 || !new RectangleF(0, 0, imageSize.Width, imageSize.Height).Contains(imagePoint))
                return false;
            return new LineF(_points.ToArray()).DistanceTo(imagePoint) <= 5f;
        }

        public void UndoLastAction()
        {
            if (_points.Count == 0) return;
            _points.RemoveAt(_points.Count - 1);
            OnRequestPaint();
        }

        public virtual string Serialize()
        {
            // A colour not found in the palette is stored as index 4.
            int colorIndex = DIOViewer.GetSydaviaAnnotationColorIndex(_foregroundColor);
            if (colorIndex == -1)
                colorIndex = 4;
            var pointStr = new StringBuilder();
            // Coordinates are rounded to whole pixels. For example, pen 2, colour index 4, points
            // (10.4, 20.6) and (30, 40) and text "a" on a 'D' record give "D4 2 M10 21 L30 40",
            // then CRLF, then "a".
            for (int i = 0; i < _points.Count; i++)
                pointStr.AppendFormat(CultureInfo.InvariantCulture, "{0}{1} {2} ", i == 0 ? 'M' : 'L', (int)Math.Round(_points[i].X), (int)Math.Round(_points[i].Y));
            return string.Format(CultureInfo.InvariantCulture, "{0}{1} {2} {3}\r\n{4}", Letter, colorIndex, PenSize, pointStr.ToString().Trim(), Text);
        }

        public virtual bool DeSerialize(string definition)
        {
            try
            {
                if (definition[0] != Letter) return false;
                definition = definition.Substring(1);
                // Only the first CRLF separates the values from the text, so the text may itself
                // contain line breaks.
                int newLine = definition.IndexOf("\r\n", StringComparison.Ordinal);
                if (newLine >= 0)
                {
                    Text = definition.Substring(newLine + 2);
                    definition = definition.Remove(newLine);
                }
                string[] values = definition.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Setting ForegroundColor and PenSize raises repaint requests; a parse failure
                // after this step leaves them changed while the method returns false.
                ForegroundColor = DIOViewer.SydaviaAnnotationColors[int.Parse(values[0], CultureInfo.InvariantCulture)];
                PenSize = int.Parse(values[1], CultureInfo.InvariantCulture);
                var points = new List<PointF>();
                // Values from index 2 onwards come in x,y pairs, and the M or L prefix is stripped
                // from each x.
                for (int i = 2; i < values.Length; i += 2)
                    points.Add(new PointF(float.Parse(values[i].TrimStart('M', 'L'), CultureInfo.InvariantCulture), float.Parse(values[i + 1], CultureInfo.InvariantCulture)));
                // The loaded points are appended to those already held.
                _points.AddRange(points);
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }
        }

        public Cursor GetCursor(PointF imagePoint)
        {
            return CustomCursors.GetCursor.CrossHair;
        }

        public virtual void AddPoint(PointF newPoint)
        {
            _points.Add(newPoint);
        }

        public void Rotate90(Point centerPoint)
        {
            using (Matrix m = new Matrix())
            {
                m.RotateAt(90, centerPoint);
                TransformPoints(m);
            }
        }

        public void Mirror(int width)
        {
            // Maps x to width - x and leaves y unchanged: with width 100, x 30 becomes 70.
            using (Matrix m = new Matrix(-1, 0, 0, 1, width, 0))
                TransformPoints(m);
        }

        public IAnnotation Clone()
        {
            // MemberwiseClone would share the list and the subscribers, so the clone gets its own
            // copy of the points and no listeners.
            var clone = (PointListAnnotation)MemberwiseClone();
            clone._points = new List<PointF>(_points);
            clone.RequestPaintEvent = null;
            return clone;
        }

        private void TransformPoints(Matrix m)
        {
            // Matrix.TransformPoints works on an array, so the list is copied out, transformed and
            // refilled in the same order.
            PointF[] points = _points.ToArray();
            m.TransformPoints(points);
            _points.Clear();
            _points.AddRange(points);
        }

        protected void OnRequestPaint()
        {
            if (RequestPaintEvent != null)
                RequestPaintEvent(this, EventArgs.Empty);
        }
    }
}
