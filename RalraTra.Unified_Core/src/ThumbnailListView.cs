/*
 * Provides a scrolling, single-column control that shows image thumbnails and lets the user select
 * one and drag it out. Thumbnails live in a private list with the newest at index 0. The Layout
 * handler stacks them vertically by list index and sets the scrollable height. OnPaint shifts
 * drawing by the scroll offset and draws only thumbnails inside the clip area. A single left click
 * selects a thumbnail and records where it was grabbed; moving with the button held starts a drag
 * whose cursor is a semi-transparent copy of the thumbnail with the arrow at that grab offset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using RalraTra.Unified_Core.CustomCursors;
using System.Linq;
namespace RalraTra.Unified_Core
{
    /// <summary>
    /// Represents a UserControl used to display a list of image thumbnails
    /// </summary>
    public class ThumbnailListView : UserControl
    {
        #region Inner Class - Thumbnail
        /// <summary>
        /// Represents a collection of image bits and their relative associations
        /// </summary>
        public class Thumbnail
        {
            /// <summary>
            /// Fixed cell size of every thumbnail; layout, highlight and scroll height all use it
            /// rather than each thumbnail's own Bounds.
            /// </summary>
            internal static readonly Size Size = new Size(128, 113);
            private const int Padding = 4;
            private static readonly Font Font = new Font("Arial", 8);
            /// <summary>
            /// Box the picture is scaled into, keeping its aspect ratio; with Padding 4 it leaves
            /// 128 - 8 - 90 = 15 pixels of height for the caption.
            /// </summary>
            private static readonly Size ImageSize = new Size(120, 90);
            private const string CloseGlyphString = "X";


            /// <summary>
            /// Initializes a new instance of the <see cref="Thumbnail"/> class
            /// </summary>
            /// <param name="image">An image that represents the current thumbnail</param>
            public Thumbnail(Bitmap image)
            {
                Image = image;
            }

            /// <summary>
            /// Gets or sets a reference to a thumbnail image
            /// </summary>
            public Bitmap Image { get; private set; }

            /// <summary>
            /// Gets or sets a caption for the thumbnail
            /// </summary>
            public string Footer { private get; set; }

            /// <summary>
            /// Gets or sets a the source of the thumbnail
            /// </summary>
            public string Source { get; set; }

            /// <summary>
            /// Gets or sets a indication of whether this is a new or pre-existing thumbnail
            /// </summary>
            public bool New { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the item has been modified since last save.
            /// </summary>
            /// <value><c>true</c> if the thumbnail is modified; otherwise, <c>false</c>.</value>
            public bool Modified { get; set; }

            /// <summary>
            /// Cell rectangle in scrolled content coordinates, not client coordinates; assigned by
            /// SetThumbnailBounds during layout.
            /// </summary>
            internal Rectangle Bounds { get; set; }

            /// <summary>
            /// Places a box just big enough for the measured "X" in the top-right corner of the
            /// cell, 2 pixels in from the top and right edges; painting and hit-testing both call
            /// this so they agree.
            /// </summary>
            internal static Rectangle GetThumbnailCloseGlyphRect(Graphics graphics, Rectangle bounds)
            {
                Size closeGlyphSize = Size.Round(graphics.MeasureString(CloseGlyphString, Font));
                return new Rectangle(bounds.Right - 2 - closeGlyphSize.Width, bounds.Top + 2, closeGlyphSize.Width, closeGlyphSize.Height);
            }

            internal void Paint(PaintEventArgs e, bool selected, bool showCloseGlyph)
            {
                DrawThumbnail(e.Graphics, selected, showCloseGlyph, Bounds);
            }

            /// <summary>
            /// Draws at the bitmap's origin using only the size of Bounds, without the close glyph,
            /// for building the drag cursor.
            /// </summary>
            internal void DrawToBitmap(Bitmap bitmap, bool selected)
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    DrawThumbnail(graphics, selected, false, new Rectangle(0, 0, Bounds.Width, Bounds.Height));
                }
            }

            private void DrawThumbnail(Graphics graphics, bool selected, bool drawCloseGlyph, Rectangle bounds)
            {
                // The highlight is inset 2 pixels and sized from the static cell size, giving 124
                // by 109.
                if (selected)
                {
                    graphics.FillRectangle(Brushes.LightGreen, bounds.X + 2, bounds.Y + 2, Size.Width - 4, Size.Height - 4);
                    graphics.DrawRectangle(Pens.Green, bounds.X + 2, bounds.Y + 2, Size.Width - 4, Size.Height - 4);
                }

                SizeF imageSizeF = new SizeF(ImageSize);
                Rectangle rectangle;
                float scalingFactor;
                // Picks the fitting axis by checking whether scaling to full width keeps the
                // height within 90. A 400x300 image gives 120/400*300 = 90, so it fits to width at
                // factor 0.3. A 300x450 image gives 180, so it fits to height at factor 90/450 =
                // 0.2 and is 60 wide.
                if (imageSizeF.Width / Image.Width * Image.Height <= imageSizeF.Height)
                {
                    scalingFactor = imageSizeF.Width / Image.Width;
                    rectangle = Rectangle.Round(new RectangleF(0, (imageSizeF.Height - Image.Height * scalingFactor) / 2, imageSizeF.Width, Image.Height * scalingFactor));
                }
                else
                {
                    scalingFactor = imageSizeF.Height / Image.Height;
                    rectangle = Rectangle.Round(new RectangleF((imageSizeF.Width - Image.Width * scalingFactor) / 2, 0, Image.Width * scalingFactor, imageSizeF.Height));
                }
                
                // Centres the scaled picture inside the image box using only the computed width
                // and height; for the 60-wide case that is 4 + (120 - 60) / 2 = 34 pixels from the
                // cell's left edge.
                graphics.DrawImage(Image, bounds.X + Padding + (ImageSize.Width - rectangle.Width) / 2, bounds.Y + Padding + (ImageSize.Height - rectangle.Height) / 2, rectangle.Width, rectangle.Height);


                if (drawCloseGlyph)
                {
                    Rectangle glyphRect = GetThumbnailCloseGlyphRect(graphics, bounds);

                    // Draw Box
                    graphics.FillRectangle(Brushes.LightGreen, glyphRect);
                    graphics.DrawRectangle(Pens.Green, glyphRect);
                    graphics.DrawString(CloseGlyphString, Font, Brushes.Red, glyphRect.Location);
                }

                // Centres the caption horizontally with its width capped at 120, so a 50-pixel
                // caption starts 4 + 35 = 39 pixels in. It is centred vertically in the space
                // below the image, and a longer caption is cut off with an ellipsis.
                SizeF captionMeasurements = graphics.MeasureString(Footer, Font);
                StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
                format.Trimming = StringTrimming.EllipsisCharacter;

                graphics.DrawString(Footer, Font, Brushes.Black, new RectangleF(bounds.X + Padding + (ImageSize.Width - Math.Min(captionMeasurements.Width, ImageSize.Width)) / 2, bounds.Y + Padding + ImageSize.Height + (Size.Height - 2 * Padding - ImageSize.Height - captionMeasurements.Height) / 2, ImageSize.Width, captionMeasurements.Height), format);
            }
        }
        #endregion

        private readonly List<Thumbnail> _thumbnails = new List<Thumbnail>(); //Stores reference to our thumbnails
        private Thumbnail _selectedThumbnail; //Stores reference to the selected thumbnail
        private CustomCursor _currentCursor; //Current mouse cursor
        private DragDropEffects _lastEffect; //Current drop effects
        /// <summary>
        /// Offset of the mouse from the selected thumbnail's top-left corner at mouse-down;
        /// CreateCursor uses it so the dragged image stays under the pointer at the same spot.
        /// </summary>
        private Point _thumbnailClickPoint; //Point in the thumbnail where the user 'grabbed' it

        #region Events

        public event EventHandler SelectionChanged;
        public event EventHandler SelectedThumbnailCloseGlyphClicked;

        #endregion

        public bool ShowThumbnailCloseGlyph { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailListView"/> class
        /// </summary>
        public ThumbnailListView()
        {
            InitializeComponent();
        }

        private IContainer components = null;

        /// <summary>
        /// A collection of <see cref="Thumbnail"/> s displayed on this view
        /// </summary>
        public Thumbnail[] Thumbnails
        {
            get
            {
                // Returns a copy, so callers cannot add or remove thumbnails without going through
                // AddThumbnail and RemoveThumbnail.
                return _thumbnails.ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the selected <see cref="Thumbnail"/>
        /// </summary>
        public Thumbnail SelectedThumbnail
        {
            get
            {
                return _selectedThumbnail;
            }
            set
            {
                // Repaints first and then raises SelectionChanged on every assignment, including
                // when the value is unchanged or null.
                _selectedThumbnail = value;
                Refresh();

                //Alert any watchers
                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
            }
        }

        protected override CreateParams CreateParams
        {
            [PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
            get {
                CreateParams cp = base.CreateParams;
                cp.ExStyle &= ~0x00010000; // Turn off WS_EX_CLIENTEDGE

                return cp;
            }
        }

        /// <summary>
        /// Adds a new <see cref="Thumbnail"/> to this <see cref="ThumbnailListView"/>
        /// </summary>
        /// <param name="thumbnail">A <see cref="Thumbnail"/> to add</param>
        public void AddThumbnail(Thumbnail thumbnail)
        {
            // Inserting at index 0 puts the newest thumbnail at the top. Layout then reassigns
            // every thumbnail's Bounds, since each one's position depends on its index.
            _thumbnails.Insert(0, thumbnail);

            //Recalculate the locations of our thumbnails
            PerformLayout();

            //Force a re-paint
            Refresh();
        }

        /// <summary>
        /// Removes a <see cref="Thumbnail"/>
        /// </summary>
        /// <param name="thumbnail">A <see cref="Thumbnail"/> to remove</param>
        public void RemoveThumbnail(Thumbnail thumbnail)
        {
            // Going through the property clears the selection before removal, so SelectionChanged
            // fires.
            if (SelectedThumbnail == thumbnail)
                SelectedThumbnail = null;

            _thumbnails.Remove(thumbnail);

            // The view disposes the thumbnail's bitmap, so the caller must not use the Image after
            // removing it.
            thumbnail.Image.Dispose();

            //Recalculate the locations of our thumbnails
            PerformLayout();

            //Force a re-paint
            Refresh();
        }

        /// <summary>
        /// Raises the Paint event
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            using (Matrix offsetMatrix = new Matrix())
            {
                // AutoScrollPosition is negative once scrolled, so this shifts content-space
                // Bounds up into view.
                offsetMatrix.Translate(AutoScrollPosition.X, AutoScrollPosition.Y, MatrixOrder.Append);
                e.Graphics.Transform = offsetMatrix;

                Rectangle offsetClipRect = e.ClipRectangle;
                // Moves the clip rectangle into content space to match Bounds. For example,
                // scrolled down 200 pixels, a clip rectangle at y 0 becomes y 200 and intersects
                // the thumbnails at indices 1 and 2 (rows 113 to 226 and 226 to 339).
                offsetClipRect.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);

                foreach (Thumbnail thumbnail in _thumbnails.Where(thumbnail => offsetClipRect.IntersectsWith(thumbnail.Bounds)))
                    thumbnail.Paint(e, _selectedThumbnail == thumbnail, ShowThumbnailCloseGlyph);
            }

            base.OnPaint(e);
        }

        private void ThumbnailListView_Layout(object sender, LayoutEventArgs e)
        {
            //Resize our thumbnails
            for (int i = 0; i < _thumbnails.Count; i++)
                SetThumbnailBounds(i);

            // Width 0 keeps horizontal scrolling off; height is count times 113 plus two 3D border
            // heights, for example 339 plus borders for three thumbnails.
            ResetAutoScrollMinSize();
        }

        /// <summary>
        /// Handles the MouseDown event
        /// </summary>
        private void ThumbnailListView_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a single left click selects; the second press of a double click is ignored and
            // leaves the selection as it is.
            if (e.Button != MouseButtons.Left || e.Clicks != 1)
                return;

            Point clickPoint = new Point(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);

            // Assigning through the property means a click on empty space clears the selection and
            // still raises SelectionChanged.
            SelectedThumbnail = _thumbnails.FirstOrDefault(t => t.Bounds.Contains(clickPoint));
            if (SelectedThumbnail == null)
                return;

            int x = clickPoint.X - SelectedThumbnail.Bounds.X;
            int y = clickPoint.Y - SelectedThumbnail.Bounds.Y;
            _thumbnailClickPoint = new Point(x, y);

            // Send close click event if applicable!
            if (!ShowThumbnailCloseGlyph)
                return;

            // Hit-tests with the same rectangle painting uses. The event is raised after the
            // selection is set, so handlers see the clicked thumbnail as SelectedThumbnail.
            Rectangle glyphRect = Thumbnail.GetThumbnailCloseGlyphRect(Graphics.FromHwnd(Handle), SelectedThumbnail.Bounds);
            if (glyphRect.Contains(clickPoint) && SelectedThumbnailCloseGlyphClicked != null)
                SelectedThumbnailCloseGlyphClicked(this, EventArgs.Empty);
        }

        private void ThumbnailListView_MouseMove(object sender, MouseEventArgs e)
        {
            // Any movement with the left button held over a selected thumbnail starts a drag;
            // DoDragDrop does not return until the drag ends.
            if (e.Button != MouseButtons.Left || SelectedThumbnail == null)
                return;

            DataObject data = new DataObject();
            data.SetImage(SelectedThumbnail.Image);
            // Offers the image, the Source path as a file drop and the Thumbnail object itself, so
            // a target can take whichever format it understands.
            data.SetData(DataFormats.FileDrop, new[] { SelectedThumbnail.Source });
            data.SetData(SelectedThumbnail);
            // Reset so the first GiveFeedback of this drag always builds a fresh cursor.
            _lastEffect = DragDropEffects.None;
            DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
        }

        private void SetThumbnailBounds(int index)
        {
            // Centres the fixed-width cell in the client area and stacks rows by index; with a
            // 200-pixel-wide client the cell starts at x = (200 - 128) / 2 = 36.
            Rectangle bounds = new Rectangle((ClientRectangle.Width - Thumbnail.Size.Width) / 2, index * Thumbnail.Size.Height, Thumbnail.Size.Width, Thumbnail.Size.Height);
            _thumbnails[index].Bounds = bounds;
        }

        private void ResetAutoScrollMinSize()
        {
            AutoScrollMinSize = new Size(0, _thumbnails.Count * Thumbnail.Size.Height + 2 * SystemInformation.Border3DSize.Height);
        }

        private void ThumbnailListViewGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Builds the custom cursor only for Copy or Move effects; Link or None fall back to
            // the system cursors.
            if ((e.Effect & DragDropEffects.Move) == DragDropEffects.Move || (e.Effect & DragDropEffects.Copy) == DragDropEffects.Copy)
            {
                e.UseDefaultCursors = false;

                // Rebuilds only when the effect changes, disposing the previous cursor. Copy and
                // Move both produce the same arrow-plus-thumbnail image.
                if (_lastEffect != e.Effect)
                {
                    _lastEffect = e.Effect;
                    if (_currentCursor != null)
                    {
                        _currentCursor.Dispose();
                    }
                    _currentCursor = CreateCursor(Cursors.Arrow, _thumbnailClickPoint);
                    Cursor.Current = _currentCursor.Cursor;
                }
            }
            else
            {
                e.UseDefaultCursors = true;
                // Clearing the last effect makes a later return to Copy or Move rebuild the
                // cursor.
                _lastEffect = DragDropEffects.None;
            }
        }

        private CustomCursor CreateCursor(Cursor pointer, Point mousePos)
        {
            // Margins give the arrow room around the thumbnail; the top margin is needed only when
            // the arrow's hotspot sits above the grab point. With a 32x32 arrow, hotspot (1,1) and
            // grab point (10,5): t = 0, b = 31, l = 1, r = 31, giving a 160x144 bitmap. The
            // thumbnail sits at (1,0), the arrow is drawn at (10,4) and the hotspot lands at
            // (11,5).
            int t = Math.Max(0, pointer.HotSpot.Y - mousePos.Y);
            int b = pointer.Size.Height - pointer.HotSpot.Y;
            int l = pointer.HotSpot.X;
            int r = pointer.Size.Width - pointer.HotSpot.X;
            using (Bitmap cursorBitmap = new Bitmap(SelectedThumbnail.Bounds.Width + l + r, SelectedThumbnail.Bounds.Height + t + b))
            {
                using (Graphics graphics = Graphics.FromImage(cursorBitmap))
                {
                    DrawThumbnailTransparent(graphics, new Rectangle(l, t, SelectedThumbnail.Bounds.Width, SelectedThumbnail.Bounds.Height));
                    pointer.Draw(graphics, new Rectangle(mousePos.X + l - pointer.HotSpot.X, mousePos.Y + t - pointer.HotSpot.Y, pointer.Size.Width, pointer.Size.Height));
                }
                
                // The hotspot Y is mousePos.Y + t, matching the arrow drawn at mousePos.Y + t -
                // HotSpot.Y.
                return new CustomCursor(cursorBitmap, mousePos.X + l, mousePos.Y + t);
            }
        }

        private void DrawThumbnailTransparent(Graphics graphics, Rectangle destinationRect)
        {
            using (Bitmap bitmap = new Bitmap(SelectedThumbnail.Bounds.Width, SelectedThumbnail.Bounds.Height))
            {
                SelectedThumbnail.DrawToBitmap(bitmap, true);
                // Identity colour matrix except that alpha is scaled by 0.8, so the dragged image
                // is 80 percent opaque with colours unchanged.
                float[][] matrixItems = { new float[] { 1, 0, 0, 0, 0 }, new float[] { 0, 1, 0, 0, 0 }, new float[] { 0, 0, 1, 0, 0 }, new float[] { 0, 0, 0, 0.8f, 0 }, new float[] { 0, 0, 0, 0, 1 } };

                using (System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes())
                {
                    imgAttributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(matrixItems), System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                    graphics.DrawImage(bitmap, destinationRect, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imgAttributes);
                }
            }
        }

        /// <summary>
        /// Disposes only the designer container; thumbnail bitmaps and the drag cursor are not
        /// released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThumbnailListView));
            SuspendLayout();
            // 
            // ThumbnailListView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            DoubleBuffered = true;
            Name = "ThumbnailListView";
            Layout += ThumbnailListView_Layout;
            MouseMove += ThumbnailListView_MouseMove;
            MouseDown += ThumbnailListView_MouseDown;
            GiveFeedback += ThumbnailListViewGiveFeedback;
            ResumeLayout(false);

        }
        #endregion
    }
}
