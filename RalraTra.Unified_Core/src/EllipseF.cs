/*
 * Represents an ellipse by four points: the major-axis ends (start, end) and the minor-axis ends
 * B1 and B2. Width, height, center and axis angles are computed from them on each read. Assigning
 * Startpoint or Endpoint rebuilds B1 and B2 as the major axis turned 90 degrees about the center,
 * giving a circle. The constructors and both Move overloads write the backing fields instead, so
 * the minor axis survives. The drag overload moves one handle chosen by
 * CalibrationEllipse.DragModes and rebuilds the other axis from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RalraTra.Unified_Core.Calibration;

namespace RalraTra.Unified_Core
{
    public class EllipseF
    {
        public EllipseF()
        {
            _startpoint = new PointF();
            _endpoint = new PointF();
            B1 = new PointF();
            B2 = new PointF();
        }
        public EllipseF(EllipseF ellipse)
        {
            Debug.Assert(ellipse.Startpoint != ellipse.Endpoint, "Two points on major axis can't be the same");
            Debug.Assert(ellipse.B1 != ellipse.B2, "Two points on minor axis can't be the same");
            _startpoint = ellipse.Startpoint;
            _endpoint = ellipse.Endpoint;
            B1 = ellipse.B1;
            B2 = ellipse.B2;
        }

        public EllipseF(PointF startpoint, PointF endpoint, PointF b1, PointF b2)
        {
            Debug.Assert(startpoint != endpoint, "Two points on major axis can't be the same");
            Debug.Assert(b1 != b2, "Two points on minor axis can't be the same");
            _startpoint = startpoint;
            _endpoint = endpoint;
            B1 = b1;
            B2 = b2;
        }

        /// <summary>
        /// Lays start and end r1 left and right of the center, and B1 and B2 r2 above and below it,
        /// then turns all four by angle degrees about the center, so Width is 2·r1 and Height is
        /// 2·r2; center (10,10), angle 0, r1 4, r2 2 gives start (6,10), end (14,10), B1 (10,8), B2
        /// (10,12).
        /// </summary>
        public EllipseF(PointF centerPoint, float angle, float r1, float r2)
        {
            using (Matrix angleMatrix = new Matrix())
            {

                PointF[] points = new PointF[] { new PointF(centerPoint.X - r1, centerPoint.Y),
                                         new PointF(centerPoint.X + r1, centerPoint.Y),
                                         new PointF(centerPoint.X, centerPoint.Y - r2),
                                         new PointF(centerPoint.X, centerPoint.Y + r2)};

                angleMatrix.RotateAt(angle, centerPoint);
                angleMatrix.TransformPoints(points);

                _startpoint = points[0];
                _endpoint = points[1];
                B1 = points[2];
                B2 = points[3];
            }
        }

        public PointF Startpoint
        {
            get
            {
                return _startpoint;
            }
            set
            {
                _startpoint = value;
                // An endpoint at exactly the origin counts as unset and leaves B1 and B2 alone.
                // Otherwise they become the major axis turned 90 degrees about the new center, so
                // Height equals Width; start (1,1) with end (5,1) gives B1 (3,-1) and B2 (3,3).
                if (_endpoint == PointF.Empty) return;
                using (Matrix vertiaclAngleMatrix = new Matrix())
                {
                    PointF[] points = new PointF[] { _startpoint, _endpoint };
                    vertiaclAngleMatrix.RotateAt(90, this.Center);
                    vertiaclAngleMatrix.TransformPoints(points);

                    B1 = points[0];
                    B2 = points[1];
                }
            }
        }

        public PointF Endpoint
        {
            get
            {
                return _endpoint;
            }
            set
            {
                _endpoint = value;
                // Same rule as the Startpoint setter, with a start point at the origin counting as
                // unset.
                if (_startpoint == PointF.Empty) return;
                using (Matrix vertiaclAngleMatrix = new Matrix())
                {
                    PointF[] points = new PointF[] { _startpoint, _endpoint };
                    vertiaclAngleMatrix.RotateAt(90, this.Center);
                    vertiaclAngleMatrix.TransformPoints(points);

                    B1 = points[0];
                    B2 = points[1];
                }
            }
        }

        public PointF B1
        {
            get;
            set;
        }

        public PointF B2
        {
            get;
            set;
        }

        public float MajorAxisAngle
        {
            get
            {
                if (_startpoint == _endpoint) return 0.0f; else return new LineF(_startpoint, _endpoint).Angle.ToDegrees();
            }
        }

        public float MinorAxisAngle
        {
            get
            {
                // Measures the line from B1 to B2 but returns 0 when the major-axis ends coincide,
                // whatever B1 and B2 are.
                if (_startpoint == _endpoint) return 0.0f; else return new LineF(B1, B2).Angle.ToDegrees();
            }
        }

        public float Width
        {
            get
            {
                return Startpoint.Distance(Endpoint);
            }
        }

        public float Height
        {
            get
            {
                // Both minor-axis points at the origin, as after the default constructor, make the
                // ellipse a circle of diameter Width.
                if (B1 == PointF.Empty && B2 == PointF.Empty) return Width; else return B1.Distance(B2);
            }
        }

        public PointF Center
        {
            get
            {
                float centerX = (Startpoint.X + Endpoint.X) / 2.0f;
                float centerY = (Startpoint.Y + Endpoint.Y) / 2.0f;
                return new PointF(centerX, centerY);
            }
        }

        public RectangleF CalculateInvalidateRectF()
        {
            float centerX = (Startpoint.X + Endpoint.X) / 2.0f;
            float centerY = (Startpoint.Y + Endpoint.Y) / 2.0f;
            RectangleF rect = new RectangleF(centerX, centerY, 0, 0);
            // Inflate grows the empty rectangle at the center by half of Width and half of Height
            // on each side, ignoring the axis angle; center (3,1), Width 4, Height 2 gives
            // (1,0,4,2).
            rect.Inflate(Width / 2.0f, Height / 2.0f);
            return rect;
        }

        public void Move(SizeF offset)
        {
            // Shifts all four points by the offset and writes the fields directly, since the
            // Startpoint and Endpoint setters would replace B1 and B2 with a circle.
            List<PointF> points = new List<PointF> { new PointF(_startpoint.X + offset.Width, _startpoint.Y + offset.Height),
                                                     new PointF(_endpoint.X + offset.Width, _endpoint.Y + offset.Height),
                                                     new PointF(B1.X + offset.Width, B1.Y + offset.Height),
                                                     new PointF(B2.X + offset.Width, B2.Y + offset.Height)};
            _startpoint = points[0];
            _endpoint = points[1];
            B1 = points[2];
            B2 = points[3];
        }

        public void Move(SizeF offset, CalibrationEllipse.DragModes dragMode)
        {
            if (dragMode == CalibrationEllipse.DragModes.StartPoint)
            {
                _startpoint = new PointF(_startpoint.X + offset.Width, _startpoint.Y + offset.Height);
                // Width already reflects the moved start point, but Height still comes from the
                // old B1 and B2, so only the major axis changes length. The minor axis is laid out
                // from the start point: at MajorAxisAngle 0, start (1,1), Width 4 and Height 2
                // give B1 (3,0) and B2 (3,2).
                float angle = -this.MajorAxisAngle.ToRadians();
                float r1 = this.Width / 2.0f;
                float r2 = this.Height / 2.0f;
                B1 = new PointF((float)(_startpoint.X + Math.Cos(angle) * r1 - Math.Sin(angle) * r2), (float)(_startpoint.Y - Math.Sin(angle) * r1 - Math.Cos(angle) * r2));
                B2 = new PointF((float)(_startpoint.X + Math.Cos(angle) * r1 + Math.Sin(angle) * r2), (float)(_startpoint.Y - Math.Sin(angle) * r1 + Math.Cos(angle) * r2));
            }
            else if (dragMode == CalibrationEllipse.DragModes.EndPoint)
            {
                _endpoint = new PointF(_endpoint.X + offset.Width, _endpoint.Y + offset.Height);
                // Same formulas as the start-point drag, still anchored at the start point, which
                // this drag leaves in place.
                float angle = -this.MajorAxisAngle.ToRadians();
                float r1 = this.Width / 2.0f;
                float r2 = this.Height / 2.0f;
                B1 = new PointF((float)(_startpoint.X + Math.Cos(angle) * r1 - Math.Sin(angle) * r2), (float)(_startpoint.Y - Math.Sin(angle) * r1 - Math.Cos(angle) * r2));
                B2 = new PointF((float)(_startpoint.X + Math.Cos(angle) * r1 + Math.Sin(angle) * r2), (float)(_startpoint.Y - Math.Sin(angle) * r1 + Math.Cos(angle) * r2));
            }
            else if (dragMode == CalibrationEllipse.DragModes.EllipseB1)
            {
                B1 = new PointF(B1.X + offset.Width, B1.Y + offset.Height);
                // Height now uses the moved B1, so the minor axis takes its new length while Width
                // stays. The major axis is rebuilt from B1 alone; at MinorAxisAngle 90 this gives
                // start (B1.X − r1, B1.Y + r2) and end (B1.X + r1, B1.Y + r2).
                float angle = (90.0f - this.MinorAxisAngle).ToRadians();
                float r1 = this.Width / 2.0f;
                float r2 = this.Height / 2.0f;

                _startpoint.X = B1.X - (float)Math.Cos(angle) * r1 + (float)Math.Sin(angle) * r2;
                _startpoint.Y = B1.Y + (float)Math.Sin(angle) * r1 + (float)Math.Cos(angle) * r2;
                _endpoint.X = B1.X + (float)Math.Cos(angle) * r1 + (float)Math.Sin(angle) * r2;
                _endpoint.Y = B1.Y - (float)Math.Sin(angle) * r1 + (float)Math.Cos(angle) * r2;
            }
            else if (dragMode == CalibrationEllipse.DragModes.EllipseB2)
            {
                B2 = new PointF(B2.X + offset.Width, B2.Y + offset.Height);
                // Moving B2 changes Height and the minor-axis angle, but the major axis is again
                // placed from B1 with the B1-drag formulas.
                float angle = (90.0f - this.MinorAxisAngle).ToRadians();
                float r1 = this.Width / 2.0f;
                float r2 = this.Height / 2.0f;

                _startpoint.X = B1.X - (float)Math.Cos(angle) * r1 + (float)Math.Sin(angle) * r2;
                _startpoint.Y = B1.Y + (float)Math.Sin(angle) * r1 + (float)Math.Cos(angle) * r2;
                _endpoint.X = B1.X + (float)Math.Cos(angle) * r1 + (float)Math.Sin(angle) * r2;
                _endpoint.Y = B1.Y - (float)Math.Sin(angle) * r1 + (float)Math.Cos(angle) * r2;
            }
        }

        /// <summary>
        /// Backing fields for the major-axis ends, written directly wherever B1 and B2 must not be
        /// recomputed.
        /// </summary>
        private PointF _startpoint;
        private PointF _endpoint;
    }
}
