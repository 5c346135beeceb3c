/*
 * Lets the user drag out a rectangle on an image and marks it by drawing an L-shaped bracket at
 * each of its four corners. Left-button press, move and release track a pair of rubber-band points
 * in image coordinates. While both points are non-empty, Paint draws from them; otherwise it draws
 * the committed rectangle. Changes to color, pen size or the drag raise RequestPaintEvent so the
 * host repaints. Serialize and DeSerialize turn the color index, pen size, rectangle and text into
 * a header line followed by the text, and back again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Globalization;

namespace RalraTra.Unified_Core.Annotations
{
    public class AlertAnnotation : IAnnotation
    {
        #region Private Members
        /// <summary>
        /// Committed rectangle in image coordinates, set by MouseUp, AddPoint and DeSerialize and
        /// changed in place by Rotate90 and Mirror; HitTest and Serialize read only this field.
        /// </summary>
        private RectangleF _alertRect;
        /// <summary>
        /// Reset to PointF.Empty when no drag is active; PointF.IsEmpty is also true for a point at
        /// (0,0).
        /// </summary>
        private PointF _firstRubberbandPoint;
        private PointF _lastRubberbandPoint;
        private Color _foregroundColor;
        private Int32 _penSize;
        #endregion

        #region Constructor & Destructor

        public AlertAnnotation()
        {
            // New annotations are kept by default.
            this.KeepAnnotation = true;
        }

        #endregion

        #region IAnnotation Members

        public event EventHandler RequestPaintEvent;

        private bool _keepAnnotation;
        public bool KeepAnnotation
        {
            get { return _keepAnnotation; }
            set { _keepAnnotation = value; }
        }

        public AnnotationType AnnotationType
        {
            get { return AnnotationType.Alert; }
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
        public Int32 PenSize
        {
            get { return _penSize; }
            set
            {
                _penSize = value;
                OnRequestPaint();
            }
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public List<System.Drawing.PointF> Points
        {
            get { throw new NotSupportedException(); }
        }

        public void MouseDown(MouseEventArgs e, PointF imagePoint)
        {
            if (e.Button != MouseButtons.Left)
                return;

            _firstRubberbandPoint = imagePoint;
            _lastRubberbandPoint = imagePoint;
        }

        public void MouseUp(MouseEventArgs e, PointF imagePoint)
        {
            if (e.Button != MouseButtons.Left)
                return;

            // Uses the release point rather than _lastRubberbandPoint, so the final position
            // counts even if no move event came before the release.
            _alertRect = Utility.PointsToRectangle(_firstRubberbandPoint, imagePoint);
            // Clearing both points makes Paint fall back to _alertRect.
            _firstRubberbandPoint = PointF.Empty;
            _lastRubberbandPoint = PointF.Empty;

            OnRequestPaint();
        }

        public void MouseMove(MouseEventArgs e, PointF imagePoint)
        {
            if (e.Button != MouseButtons.Left)
                return;

            _lastRubberbandPoint = imagePoint;

            OnRequestPaint();
        }

        /// <summary>
        /// Ends any drag without committing it, so _alertRect keeps its earlier value.
        /// </summary>
        public void MouseLeave()
        {
            _firstRubberbandPoint = PointF.Empty;
            _lastRubberbandPoint = PointF.Empty;

            OnRequestPaint();
        }

        public void Paint(PaintEventArgs e, Matrix transform, float scaleRatio, bool editMode, bool selected)
        {
            RectangleF rect;
            if (!_firstRubberbandPoint.IsEmpty && !_lastRubberbandPoint.IsEmpty)
                rect = Utility.PointsToRectangle(_firstRubberbandPoint, _lastRubberbandPoint);
            else
                rect = _alertRect;

            // RectangleF.IsEmpty is true when width or height is zero or less, so such a rectangle
            // draws nothing.
            if (rect.IsEmpty)
                return;

            // Transform the points from image coordinates into pixel coordinates
            PointF[] transformedPoints = 
            {
                new PointF(rect.Left, rect.Top),
                new PointF(rect.Right, rect.Bottom)
            };
            // Maps image coordinates to pixel coordinates; only the top-left and bottom-right
            // corners are mapped, and the rectangle is rebuilt from them.
            transform.TransformPoints(transformedPoints);
            rect = RectangleF.FromLTRB(
                transformedPoints[0].X, transformedPoints[0].Y,
                transformedPoints[1].X, transformedPoints[1].Y);
            
            // Each bracket arm is a quarter of the shorter side, so a 200 by 80 pixel rectangle
            // gets 20-pixel arms.
            float graphicsSize = Math.Min(rect.Right - rect.Left, rect.Bottom - rect.Top) / 4.0f;
            // The pen scales with zoom, so PenSize 3 at scaleRatio 2 gives a 6-pixel pen.
            float pensize = this.PenSize * scaleRatio;

            // In edit mode, unselected annotations are drawn gray so the selected one stands out.
            using (Pen pen = new Pen(editMode && !selected ? Color.Gray : this.ForegroundColor, pensize))
            {
                // Draw a bracket at each corner
                e.Graphics.DrawLines(pen, new PointF[] { new PointF(rect.Left, rect.Top + graphicsSize), new PointF(rect.Left, rect.Top), new PointF(rect.Left + graphicsSize, rect.Top) });
                e.Graphics.DrawLines(pen, new PointF[] { new PointF(rect.Right - graphicsSize, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Top + graphicsSize) });
                e.Graphics.DrawLines(pen, new PointF[] { new PointF(rect.Left, rect.Bottom - graphicsSize), new PointF(rect.Left, rect.Bottom), new PointF(rect.Left + graphicsSize, rect.Bottom) });
                e.Graphics.DrawLines(pen, new PointF[] { new PointF(rect.Right - graphicsSize, rect.Bottom), new PointF(rect.Right, rect.Bottom), new PointF(rect.Right, rect.Bottom - graphicsSize) });
            }
        }

        public bool HitTest(PointF imagePoint, Size imageSize)
        {
            return _alertRect.Contains(imagePoint);
        }

        public void UndoLastAction()
        {
        }

        public string Serialize()
        {
            // An index of -1 means the color is not in the palette, and index 4 is used instead.
            int colorIndex = DIOViewer.GetSydaviaAnnotationColorIndex(_foregroundColor);
            if (colorIndex == -1) colorIndex = 4;

            string def = PenSize.ToString();
            Rectangle rect = Rectangle.Round(this._alertRect);
            // Rectangle.Round rounds each value, so X 10.6 is written as 11; the full output looks
            // like "A4 3 11 20 100 50" followed by CRLF and the text.
            string points = string.Format("{0} {1} {2} {3}", rect.X, rect.Y, rect.Width, rect.Height);

            return 
                    string.Format("A{0} {1} {2}\r\n{3}", 
                             colorIndex.ToString(CultureInfo.InvariantCulture),
                             def,
                             points,
                             this.Text);
        }

        public bool DeSerialize(string definition)
        {
            bool toReturn = true;
            try
            {
                // Drops the leading type letter; everything after the first CRLF becomes Text. If
                // there is no CRLF, Remove(-1) throws and false is returned, but only after Text
                // has been set.
                definition = definition.Substring(1);
                this.Text = definition.Substring(definition.IndexOf("\r\n") + "\r\n".Length);
                definition = definition.Remove(definition.IndexOf("\r\n"));

                // Header fields in order: color index, pen size, x, y, width, height.
                string[] def = definition.Split(' ');

                // Goes through the properties, so each assignment raises RequestPaintEvent; an
                // index outside the palette throws and returns false.
                this.ForegroundColor = DIOViewer.SydaviaAnnotationColors[int.Parse(def[0])];
                this.PenSize = int.Parse(def[1]);
                this._alertRect = new RectangleF(float.Parse(def[2]), float.Parse(def[3]), float.Parse(def[4]), float.Parse(def[5]));
            }
            catch (Exception ex)
            {
                // Any failure is swallowed, and fields assigned before the failure keep their new
                // values.
                Debug.WriteLine(ex.Message);
                toReturn = false;
            }
            return toReturn;
        }

        public Cursor GetCursor(PointF imagePoint)
        {
            return CustomCursors.GetCursor.CrossHair;
        }

        /// <summary>
        /// Moves the window of points along, so the rectangle always spans the last two points
        /// added.
        /// </summary>
        public void AddPoint(PointF newPoint)
        {
            _firstRubberbandPoint = _lastRubberbandPoint;
            _lastRubberbandPoint = newPoint;
            _alertRect = Utility.PointsToRectangle(_firstRubberbandPoint, _lastRubberbandPoint);
        }

        public void Rotate90(System.Drawing.Point centerPoint)
        {
            using (Matrix matrix = new Matrix())
            {
                // Rotates two opposite corners about centerPoint and rebuilds the rectangle from
                // them.
                matrix.RotateAt(90f, centerPoint);
                PointF[] points = new PointF[] { new PointF(this._alertRect.Left, this._alertRect.Top), new PointF(this._alertRect.Right, this._alertRect.Bottom) };
                matrix.TransformPoints(points);
                this._alertRect = Utility.PointsToRectangle(points[0], points[1]);
            }
        }

        public void Mirror(int width)
        {
            // This matrix maps x to width minus x and leaves y as it is: with width 100, corners
            // at x 10 and 30 go to x 90 and 70.
            using (Matrix matrix = new Matrix(-1, 0, 0, 1, width, 0))
            {
                PointF[] points = new PointF[] { new PointF(this._alertRect.Left, this._alertRect.Top), new PointF(this._alertRect.Right, this._alertRect.Bottom) };
                matrix.TransformPoints(points);
                this._alertRect = Utility.PointsToRectangle(points[0], points[1]);
            }
        }

        public IAnnotation Clone()
        {
            // Copies only the committed state; rubber-band points and event subscribers are not
            // carried over.
            AlertAnnotation anno = new AlertAnnotation();
            anno._alertRect = this._alertRect;
            anno._foregroundColor = this._foregroundColor;
            anno._penSize = this._penSize;
            anno.KeepAnnotation = this.KeepAnnotation;
            anno.Text = this.Text;

            return anno;
        }

        #endregion

        #region Private Methods

        private void OnRequestPaint()
        {
            // Skips raising when nothing is subscribed.
            if (RequestPaintEvent != null)
                RequestPaintEvent(this, EventArgs.Empty);
        }

        #endregion
    }
}
