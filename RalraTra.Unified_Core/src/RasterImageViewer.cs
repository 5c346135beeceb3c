/*
 * Paints the assigned RasterImage across the client area and then, when BorderStyle is not None, a
 * one-pixel ControlDark border on top of it. Setting Image repaints at once. Resizing repaints
 * through ResizeRedraw. The fitting itself is left to the image's own Paint, which gets the client
 * rectangle and the quality flag.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace RalraTra.Unified_Core
{
    /// <summary>
    /// Shows a RasterImage fitted and centred in the control.
    /// </summary>
    public class RasterImageViewer : Control
    {
        private RasterImage _image;

        public RasterImageViewer()
        {
            // Double-buffered user painting keeps the image from flickering. ResizeRedraw makes a
            // resize repaint the whole control, not just the newly exposed strip.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public RasterImage Image
        {
            get { return _image; }
            set
            {
                _image = value;
                // Without Invalidate, a newly set image would not appear until something else
                // caused a repaint.
                Invalidate();
            }
        }

        public bool UseHighQualityPaint { get; set; }

        public BorderStyle BorderStyle { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // With no image, only the background and any border are drawn.
            if (_image != null)
                _image.Paint(e.Graphics, ClientRectangle, UseHighQualityPaint);
            // The border is drawn after the image so the picture never covers it.
            if (BorderStyle != BorderStyle.None)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, System.Drawing.SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
