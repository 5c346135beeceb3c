/*
 * Implements a freehand polyline annotation whose vertices are stored in image coordinates. Each
 * left-button mouse release appends a vertex. Paint maps the vertices to the screen through the
 * supplied matrix. HitTest redraws the line onto an off-screen bitmap and checks the pixel under
 * the cursor. Serialize and DeSerialize turn the vertices, colour, pen size and text into a
 * line-based string and back. Color, pen-size, mouse and undo changes raise RequestPaintEvent so
 * the host can redraw.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using RalraTra.Unified_Core.CustomCursors;

namespace RalraTra.Unified_Core.Annotations
{
    public class PolygonAnnotation : IAnnotation
    {
        #region "Fields"

        private Color _foregroundColor;

        /// <summary>
        /// Vertices in image coordinates, in drawing order; the first becomes the "M" entry when
        /// serialized and the rest become "L" entries.
        /// </summary>
        private readonly List<PointF> _points = new List<PointF>();

        private int _penSize;

        public event EventHandler RequestPaintEvent;

        public PolygonAnnotation()
        {
            KeepAnnotation = true;
        }

        #endregion

        #region "Properties"

        public bool KeepAnnotation
        { get; set; }
        public AnnotationType AnnotationType
        {
            get { return AnnotationType.Polygon; }
        }

        public Color ForegroundColor
        {
            get { return _foregroundColor; }
            set
            {
                _foregroundColor = value;
                OnRequestPaint();
            }
        }

        public int PenSize
        {
            get { return _penSize; }
            set
            {
                _penSize = value;
                OnRequestPaint();
            }
        }

        public string Text
        { get; set; }

        public List<PointF> Points
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region "Methods"

        public void MouseDown(MouseEventArgs e, PointF imagePoint)
        { }

        public void MouseUp(MouseEventArgs e, PointF imagePoint)
        {
            // Only a left-button release adds a vertex; other buttons leave the shape unchanged.
            if (e.Button != MouseButtons.Left)
                return;

            _points.Add(imagePoint);

            OnRequestPaint();
        }

        public void MouseMove(MouseEventArgs e, PointF imagePoint)
        {
            // Only asks for a repaint; Paint draws stored vertices alone, so nothing follows the
            // cursor.
            OnRequestPaint();
        }

        public void MouseLeave()
        {
            OnRequestPaint();
        }

        public void Paint(PaintEventArgs e, Matrix transform, float scaleRatio, bool editMode, bool selected)
        {
            if (_points.Count < 1)
                return;

            //Set the sizes
            float glowSize = (PenSize * scaleRatio);

            //Create an array of points for drawing
            PointF[] points = _points.ToArray();

            //Transform the points
            transform.TransformPoints(points);

            //Get graphics
            if (points.Length == 1)
            {
                // A lone vertex is drawn as a filled dot, gray when in edit mode but not selected.
                using (var brush = new SolidBrush(editMode && !selected ? Color.Gray : ForegroundColor))
                {
                    RectangleF rect = new RectangleF(points[0].X, points[0].Y, glowSize, glowSize);
                    // Shifts the rectangle by half its size to centre the dot, e.g. a 6-pixel dot
                    // at (100,50) spans from (97,47).
                    rect.Offset(rect.Width/-2, rect.Height/-2);
                    e.Graphics.FillEllipse(brush, rect);
                }
            }
            else
            {
                //Draw the polygon
                using (Pen pen = new Pen(editMode && !selected ? Color.Gray : ForegroundColor, glowSize))
                {
                    // Round caps and joins keep the ends and corners of thick lines smooth.
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    pen.LineJoin = LineJoin.Round;

                    e.Graphics.DrawLines(pen, points);
                }
            }
        }

        public bool HitTest(PointF imagePoint, Size imageSize)
        {
            // Shapes with fewer than two vertices never report a hit, even though a single vertex
            // is painted as a dot.
            if (_points.Count < 2)
                return false;

            //Round the image point.  HitTest expects int values
            Point iPointRounded = Point.Round(imagePoint);

            //Make sure the point is in the image dimensions
            if (new Rectangle(0, 0, imageSize.Width, imageSize.Height).Contains(iPointRounded) == false)
                return false;

            // The test runs in image space: the line is drawn white on black with a fixed 9-pixel
            // pen, whatever PenSize is, so points within about 4 pixels of the line count as hits.
            using (Bitmap gBmp = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(gBmp))
                {
                    //Create an array of points for drawing
                    using (Pen pen = new Pen(Color.White, 9.0f))
                    {
                        //FillRectangle the region black (otherwise GetPixel will return a null color)
                        g.FillRectangle(Brushes.Black, 0, 0, imageSize.Width, imageSize.Height);

                        //Draw the region in white
                        g.DrawLines(pen, _points.ToArray());
                    }
                }

                //Get the color at the point
                return gBmp.GetPixel(iPointRounded.X, iPointRounded.Y).ToArgb() == Color.White.ToArgb();
            }
        }

        public void UndoLastAction()
        {
            if (_points.Count == 0)
                return;

            // Removes only the most recently added vertex; repeated calls peel the shape back one
            // vertex at a time.
            _points.RemoveAt(_points.Count - 1);

            OnRequestPaint();
        }

        public string Serialize()
        {
            int colorIndex = DIOViewer.GetSydaviaAnnotationColorIndex(_foregroundColor);

            // Colours not found by the lookup are written as index 4.
            if (colorIndex == -1)
                colorIndex = 4;

            string penSizeStr = PenSize.ToString();

            // Serialize the list of points
            string pointStr = string.Empty;

            for (int i = 0; i < _points.Count; i++)
            {
                // Coordinates are rounded to whole pixels, so precision is lost across a save and
                // load.
                int x = (int)Math.Round(_points[i].X);
                int y = (int)Math.Round(_points[i].Y);

                if (i == 0)
                    pointStr += string.Format("M{0} {1} ", x, y);
                else
                    pointStr += string.Format("L{0} {1} ", x, y);
            }

            // Trim the trailing white space
            pointStr = pointStr.Trim();

            // Return composite string
            return string.Format("L{0} {1} {2}\r\n{3}",
                                 colorIndex.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                 penSizeStr,
                                 pointStr,
                                 Text);
        }

        public bool DeSerialize(string definition)
        {
            bool retVal = true;

            try
            {
                // Trim the leading L
                definition = definition.Substring(1);

                // Everything after the first CRLF becomes Text; with no CRLF the Remove call below
                // throws and the method returns false.
                Text = definition.Substring(definition.IndexOf("\r\n") + 2);
                definition = definition.Remove(definition.IndexOf("\r\n"));

                // Split
                string[] values = definition.Split(' ');

                // The first value is the color
                // the second value is the pen size
                // the rest are point values
                ForegroundColor = DIOViewer.SydaviaAnnotationColors[int.Parse(values[0])];
                // The colour and pen-size setters each raise a repaint, and these values stay set
                // even if point parsing later fails.
                PenSize = int.Parse(values[1]);

                // Get only the points
                string[] pointValues = new string[values.Length - 2];

                for (int i = 2; i < values.Length; i++)
                    pointValues[i-2] = values[i];

                // Create the point list
                List<PointF> points = new List<PointF>();
                // Values are taken in x,y pairs, stripping the M or L prefix from x; an odd count
                // throws and yields false.
                for (int i = 0; i < pointValues.Length; i += 2)
                    points.Add(new PointF(float.Parse(pointValues[i].TrimStart('M', 'L')), float.Parse(pointValues[i + 1])));

                // Parsed vertices are appended to any existing ones rather than replacing them.
                _points.AddRange(points);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                // Every parse error is reduced to a false return.
                retVal = false;
            }

            return retVal;
        }

        public Cursor GetCursor(PointF imagePoint)
        {
            return CustomCursors.GetCursor.CrossHair;
        }

        public void AddPoint(PointF newPoint)
        {
            // Unlike MouseUp, adding a vertex here raises no repaint.
            _points.Add(newPoint);
        }

        public void Rotate90(Point centerPoint)
        {
            using (Matrix m = new Matrix())
            {
                // Rotates 90 degrees about centerPoint; with a y-down image, (10,0) around (0,0)
                // becomes (0,10). No repaint is requested.
                m.RotateAt(90, centerPoint);
                PointF[] points = _points.ToArray();
                m.TransformPoints(points);

                _points.Clear();
                _points.AddRange(points);
            }
        }

        public void Mirror(int width)
        {
            // Maps x to width minus x with y unchanged, e.g. x 30 with width 100 becomes 70.
            using (Matrix m = new Matrix(-1, 0, 0, 1, width, 0))
            {
                PointF[] points = _points.ToArray();
                m.TransformPoints(points);
                
                _points.Clear();
                _points.AddRange(points);
            }
        }

        public IAnnotation Clone()
        {
            // Backing fields are set directly so the copy raises no repaint events; event
            // subscribers are not copied.
            PolygonAnnotation polygon = new PolygonAnnotation() { _foregroundColor = _foregroundColor, _penSize = _penSize, KeepAnnotation = KeepAnnotation, Text = Text };

            // PointF is a value type, so the copy's vertex list is independent of this one.
            polygon._points.AddRange(_points);

            return polygon;
        }

        #endregion

        #region "Event Notifications"

        private void OnRequestPaint()
        {
            // When there are no subscribers, nothing is raised.
            if (RequestPaintEvent != null)
                RequestPaintEvent(this, EventArgs.Empty);
        }
        #endregion
    }
}
