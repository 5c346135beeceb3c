/*
 * Keeps the pose of one implant on an image and turns it to and from a one-line text record.
 * DeSerialize parses a record, and SetTransform then maps the pose from stored image coordinates
 * into presentation coordinates, keeping that matrix in PresentationTransformation so that
 * Serialize can invert it later. Mouse handlers keep a drag preview in the _drag fields. OnPaint
 * draws the preview on top of Center and Angle, and OnMouseUp commits it. Every instance reports
 * clicks, hovering and repaint requests through the one static ImplantEvent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.Implants
{
    /// <summary>
    /// One implant placed on an image: its centre and tilt (degrees, clockwise) in presentation
    /// coordinates. Its size comes from the model in millimetres and the image's calibration at
    /// the centre; an uncalibrated image shows the model picture at its own size. Stored as
    /// "I familyId implantId x y angle*100" in unrotated image coordinates.
    /// </summary>
    public class ImplantInstance
    {
        /// <summary>
        /// Flags combine, so a hovered, selected implant has Hovering | Selected = 3; Dragging is
        /// set only while a drag that began on the implant is moving.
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

        /// <summary>
        /// Corner names are in the implant's unrotated frame with y growing downward, so NE is at
        /// (+half width, -half height) from the centre.
        /// </summary>
        public enum HitAreaType { None, Center, NE, SE, SW, NW }

        /// <summary>
        /// Static, so handlers see events from all instances and tell them apart by the sender.
        /// </summary>
        public static event EventHandler<ImplantEventArgs> ImplantEvent;

        /// <summary>
        /// Half the side of each corner hit square in HitTest, and the diameter of the drawn handle
        /// circle in OnPaint.
        /// </summary>
        private const float HandleSize = 8;
        private readonly DynamicImageObject _dio;
        /// <summary>
        /// Drag state: _dragPart None means no drag is in progress; the offset and rotation are
        /// previews and change Center and Angle only in OnMouseUp.
        /// </summary>
        private PointF _dragStart;
        private HitAreaType _dragPart;
        private SizeF _dragOffset;
        private float _dragRotation;

        public ImplantInstance(Implant implant, DynamicImageObject dio, PointF center, float angle)
        {
            Implant = implant;
            _dio = dio;
            Center = center;
            Angle = angle;
        }

        public Implant Implant { get; private set; }

        public PointF Center { get; private set; }

        public float Angle { get; private set; }

        /// <summary>
        /// The six Matrix.Elements of every matrix applied since the pose was in image coordinates;
        /// null means Center and Angle are still in image coordinates.
        /// </summary>
        public float[] PresentationTransformation { get; set; }

        public SelectionModes SelectionMode { get; protected set; }

        public HitAreaType PartUnderCursor { get; protected set; }

        public string AnnotationText
        {
            get
            {
                // Three lines: family name, implant name, and the model size with one decimal in
                // the current UI culture.
                ImplantModel model = Implant.GetModel();
                return string.Format(CultureInfo.CurrentUICulture, "{0}\n{1}\n{2:F1} x {3:F1} mm",
                    ImplantFactory.Instance.GetFamily(Implant.FamilyId).Name, Implant.Name, model.Width, model.Height);
            }
        }

        /// <summary>
        /// Size in image pixels at the centre.
        /// </summary>
        public SizeF Size
        {
            get
            {
                ImplantModel model = Implant.GetModel();
                float scaleX, scaleY;
                // Dividing millimetres by the scale at the centre gives pixels, so a 40 mm model
                // at 0.2 gives 200; a missing or non-positive scale falls through.
                if (_dio != null && _dio.FindScales(out scaleX, out scaleY, Center) && scaleX > 0 && scaleY > 0)
                    return new SizeF(model.Width / scaleX, model.Height / scaleY);
                if (model.ImageWidth > 0 && model.ImageHeight > 0)
                    return new SizeF(model.ImageWidth, model.ImageHeight);
                // Last fallback of 10 pixels per millimetre: a 12 x 40 mm model becomes 120 x 400.
                return new SizeF(model.Width * 10, model.Height * 10);
            }
        }

        public static ImplantInstance DeSerialize(string serialized, DynamicImageObject dio, Matrix imageTransformation)
        {
            // Substring(1) drops the leading record letter, and RemoveEmptyEntries accepts
            // repeated spaces; the fields are family id, implant id, x, y and the angle times 100.
            string[] elements = serialized.Substring(1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Implant implant = ImplantFactory.Instance.GetFamily(new Guid(elements[0])).GetImplant(new Guid(elements[1]));
                var instance = new ImplantInstance(implant, dio,
                    new PointF(float.Parse(elements[2], CultureInfo.InvariantCulture), float.Parse(elements[3], CultureInfo.InvariantCulture)),
                    float.Parse(elements[4], CultureInfo.InvariantCulture) / 100);
                // Moves the pose from stored image coordinates into presentation coordinates and
                // records the matrix for Serialize.
                instance.SetTransform(imageTransformation);
                return instance;
            }
            catch (Exception ex)
            {
                // A missing field, bad Guid, number that fails to parse or failed lookup ends
                // here, with the record text and the inner message joined.
                throw new ImplantException(ImplantException.Causes.DeSerializationFailure, string.Format(Resources.StringUnknownSerializationFormat, serialized) + " " + ex.Message);
            }
        }

        public string Serialize()
        {
            PointF center = Center;
            float angle = Angle;
            // Inverting the presentation matrix returns the pose to image coordinates; the
            // position is rounded to whole pixels and the angle to hundredths of a degree, so
            // 45.504 is written as 4550.
            if (null != PresentationTransformation)
            {
                using (Matrix m = CreateMatrix(PresentationTransformation))
                {
                    m.Invert();
                    TransformPose(m, ref center, ref angle);
                }
            }
            return string.Format(CultureInfo.InvariantCulture, "I {0} {1} {2:F0} {3:F0} {4:F0}",
                Implant.FamilyId, Implant.Id, Math.Round(center.X), Math.Round(center.Y), Math.Round(angle * 100));
        }

        /// <summary>
        /// Moves the pose by mtrx and appends mtrx to the kept matrix, so it stays the product of
        /// all matrices applied so far, the later ones applied last.
        /// </summary>
        public void AddTransform(Matrix mtrx)
        {
            PointF center = Center;
            float angle = Angle;
            TransformPose(mtrx, ref center, ref angle);
            Center = center;
            Angle = angle;
            using (Matrix pres = PresentationTransformation != null ? CreateMatrix(PresentationTransformation) : new Matrix())
            {
                pres.Multiply(mtrx, MatrixOrder.Append);
                PresentationTransformation = pres.Elements;
            }
        }

        /// <summary>
        /// Undoes the kept matrix first, so the new matrix replaces the old one instead of stacking
        /// on it; a null mtrx leaves the pose in image coordinates with no matrix.
        /// </summary>
        public void SetTransform(Matrix mtrx)
        {
            if (null != PresentationTransformation)
            {
                using (Matrix m = CreateMatrix(PresentationTransformation))
                {
                    PointF center = Center;
                    float angle = Angle;
                    m.Invert();
                    TransformPose(m, ref center, ref angle);
                    Center = center;
                    Angle = angle;
                }
                PresentationTransformation = null;
            }
            if (null != mtrx)
                AddTransform(mtrx);
        }

        /// <summary>
        /// Applies at once, without the drag preview, and asks for a repaint with no mouse data.
        /// </summary>
        public void Move(SizeF offset)
        {
            Center = new PointF(Center.X + offset.Width, Center.Y + offset.Height);
            Fire(ImplantEventArgs.EventType.PaintRequest, null);
        }

        public void Select(bool selected)
        {
            // Replaces all flags, so Hovering, Clicked and Dragging are cleared too.
            SelectionMode = selected ? SelectionModes.Selected : SelectionModes.None;
        }

        public void Reset()
        {
            SelectionMode = SelectionModes.None;
            PartUnderCursor = HitAreaType.None;
            CancelDragging();
        }

        public void CancelDragging()
        {
            // Drops the preview only; Center and Angle stay as they were.
            _dragPart = HitAreaType.None;
            _dragOffset = SizeF.Empty;
            _dragRotation = 0;
            SelectionMode &= ~SelectionModes.Dragging;
        }

        /// <summary>
        /// The corner handles turn the implant, the body moves it.
        /// </summary>
        public HitAreaType HitTest(PointF pt)
        {
            SizeF size = Size;
            PointF[] local = { pt };
            using (Matrix m = new Matrix())
            {
                // Turning the point back by -Angle about the centre makes the implant box
                // axis-aligned, so plain comparisons suffice.
                m.RotateAt(-Angle, Center);
                m.TransformPoints(local);
            }
            float x = local[0].X - Center.X, y = local[0].Y - Center.Y;
            float w = size.Width / 2, h = size.Height / 2;
            // Handles are tested before the body, so they win where they overlap: for a 100 x 40
            // box, local (52, -18) gives |52-50| = 2 and |-18+20| = 2, which is NE.
            if (Math.Abs(x - w) <= HandleSize && Math.Abs(y + h) <= HandleSize) return HitAreaType.NE;
            if (Math.Abs(x - w) <= HandleSize && Math.Abs(y - h) <= HandleSize) return HitAreaType.SE;
            if (Math.Abs(x + w) <= HandleSize && Math.Abs(y - h) <= HandleSize) return HitAreaType.SW;
            if (Math.Abs(x + w) <= HandleSize && Math.Abs(y + h) <= HandleSize) return HitAreaType.NW;
            return Math.Abs(x) <= w && Math.Abs(y) <= h ? HitAreaType.Center : HitAreaType.None;
        }

        public bool OnMouseDown(MouseEventArgs e, PointF imagePoint)
        {
            HitAreaType part = HitTest(imagePoint);
            if (part == HitAreaType.None)
            {
                // A miss clears only Clicked; Selected stays until Select or Reset.
                SelectionMode &= ~SelectionModes.Clicked;
                return false;
            }
            // Any button selects the implant and fires Clicked, but only the left button starts a
            // drag.
            if (e.Button == MouseButtons.Left)
            {
                _dragPart = part;
                _dragStart = imagePoint;
            }
            SelectionMode |= SelectionModes.Clicked | SelectionModes.Selected;
            Fire(ImplantEventArgs.EventType.Clicked, e);
            return true;
        }

        public void OnMouseMove(MouseEventArgs e, PointF imagePoint)
        {
            // With no drag, it updates hovering and the part under the cursor, firing each event
            // only on a change.
            if (_dragPart == HitAreaType.None)
            {
                HitAreaType part = HitTest(imagePoint);
                SelectionModes old = SelectionMode;
                if (part != HitAreaType.None) SelectionMode |= SelectionModes.Hovering;
                else SelectionMode &= ~SelectionModes.Hovering;
                if (old != SelectionMode)
                    Fire(ImplantEventArgs.EventType.Hovering, e);
                if (part != PartUnderCursor)
                {
                    PartUnderCursor = part;
                    Fire(ImplantEventArgs.EventType.ActivePointChanged, e);
                }
                return;
            }
            SelectionMode |= SelectionModes.Dragging;
            // The body moves by the cursor offset from the start. A handle turns by the angle of
            // the cursor about the centre minus its angle at the start: from (10, 0) to (0, 10)
            // relative to the centre gives 90 degrees, clockwise on screen.
            if (_dragPart == HitAreaType.Center)
                _dragOffset = new SizeF(imagePoint.X - _dragStart.X, imagePoint.Y - _dragStart.Y);
            else
                _dragRotation = (float)(Math.Atan2(imagePoint.Y - Center.Y, imagePoint.X - Center.X) -
                                        Math.Atan2(_dragStart.Y - Center.Y, _dragStart.X - Center.X)) * 180f / (float)Math.PI;
            Fire(ImplantEventArgs.EventType.PaintRequest, e);
        }

        public void OnMouseUp(MouseEventArgs e, PointF imagePoint)
        {
            // Only a left-button release that ends a drag commits it; the angle is normalized with
            // 360 before the preview is cleared.
            if (e.Button != MouseButtons.Left || _dragPart == HitAreaType.None) return;
            Center = new PointF(Center.X + _dragOffset.Width, Center.Y + _dragOffset.Height);
            Angle = (Angle + _dragRotation).Normalize(360);
            CancelDragging();
            Fire(ImplantEventArgs.EventType.PaintRequest, e);
        }

        public void OnPaint(PaintEventArgs e, Matrix transform)
        {
            SizeF size = Size;
            RectangleF rect = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
            GraphicsState state = e.Graphics.Save();
            try
            {
                // Cloning leaves the caller's matrix unchanged; translating then rotating puts the
                // origin at the previewed centre, so rect is centred on it.
                using (Matrix m = transform.Clone())
                {
                    m.Translate(Center.X + _dragOffset.Width, Center.Y + _dragOffset.Height);
                    m.Rotate(Angle + _dragRotation);
                    e.Graphics.MultiplyTransform(m);
                }
                ImplantModel model = Implant.GetModel();
                if (model.Image != null)
                    e.Graphics.DrawImage(model.Image, rect);
                bool active = (SelectionMode & (SelectionModes.Hovering | SelectionModes.Selected)) != 0;
                // Red when hovered or selected, yellow otherwise; a width of 0 draws one device
                // pixel at any zoom.
                using (Pen pen = new Pen(active ? Color.Red : Color.Yellow, 0))
                {
                    if (model.Image == null || active)
                        e.Graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                    if (active)
                        foreach (PointF corner in new[] { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) })
                            e.Graphics.DrawEllipse(pen, corner.X - HandleSize / 2, corner.Y - HandleSize / 2, HandleSize, HandleSize);
                }
            }
            finally
            {
                // Restores the caller's transform even if drawing throws.
                e.Graphics.Restore(state);
            }
        }

        /// <summary>
        /// Maps the centre through the matrix, and the tilt through the direction of the implant's
        /// axis.
        /// </summary>
        private static void TransformPose(Matrix m, ref PointF center, ref float angle)
        {
            double radians = angle * Math.PI / 180;
            // A unit step along the tilt is mapped too, so the new tilt follows rotation, scaling
            // and mirroring: a mirror in x turns (0.866, 0.5) at 30 degrees into (-0.866, 0.5), or
            // 150 degrees.
            PointF[] pts = { center, new PointF(center.X + (float)Math.Cos(radians), center.Y + (float)Math.Sin(radians)) };
            m.TransformPoints(pts);
            center = pts[0];
            angle = ((float)(Math.Atan2(pts[1].Y - pts[0].Y, pts[1].X - pts[0].X) * 180 / Math.PI)).Normalize(360);
        }

        private static Matrix CreateMatrix(float[] e)
        {
            // Elements in Matrix.Elements order: m11, m12, m21, m22, dx, dy.
            return new Matrix(e[0], e[1], e[2], e[3], e[4], e[5]);
        }

        private void Fire(ImplantEventArgs.EventType type, MouseEventArgs mouseArgs)
        {
            if (null != ImplantEvent)
                ImplantEvent(this, mouseArgs == null ? new ImplantEventArgs(type) : new ImplantEventArgs(type, mouseArgs));
        }
    }
}
