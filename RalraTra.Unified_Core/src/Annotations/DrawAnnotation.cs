/*
 * Records a free-hand stroke as one point per mouse event while the left button is held, using the
 * point list, pen and storage of PointListAnnotation.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.Annotations
{
    /// <summary>
    /// A free-hand line: points are taken while the left button is held down ("D" record).
    /// </summary>
    public class DrawAnnotation : PointListAnnotation
    {
        /// <summary>
        /// Set by a left press on this annotation, so moves and a release that did not start with
        /// that press add no points.
        /// </summary>
        private bool _drawing;

        protected override char Letter
        {
            get { return 'D'; }
        }

        public override AnnotationType AnnotationType
        {
            get { return AnnotationType.Draw; }
        }

        public override void MouseDown(MouseEventArgs e, PointF imagePoint)
        {
            if (e.Button != MouseButtons.Left) return;
            _drawing = true;
            AddPoint(imagePoint);
            OnRequestPaint();
        }

        public override void MouseMove(MouseEventArgs e, PointF imagePoint)
        {
            if (_drawing && e.Button == MouseButtons.Left)
                AddPoint(imagePoint);
            // A repaint is requested on every move, even when no point was added.
            OnRequestPaint();
        }

        public override void MouseUp(MouseEventArgs e, PointF imagePoint)
        {
            if (!_drawing || e.Button != MouseButtons.Left) return;
            _drawing = false;
            AddPoint(imagePoint);
            OnRequestPaint();
        }
    }
}
