/*
 * Shows image files as fixed 128x128 tiles in a centered grid that either scrolls vertically or is
 * split into pages, and tracks which tiles are selected. The nested Thumbnail class holds one file
 * name, loads its bitmap the first time it is painted, and draws it scaled into a 120x90 area with
 * a caption below. The control keeps two lists: every thumbnail in display order, and the selected
 * subset, which holds the same instances. The Layout handler recomputes the scroll area and each
 * tile's bounds. OnPaint draws the tiles on the current page that touch the clip area, mouse down
 * changes the selection, and mouse move raises ItemDrag; the public add, remove and select methods
 * update the lists, raise SelectionChanged and repaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.CosmeticObjects
{
    /// <summary>
    /// A control to display and manage smile object image thumbnails.
    /// </summary>
    public class SmileObjectThumbnailViewer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// One tile: equality goes by file name, the bitmap is loaded lazily, and the tile owns its
        /// font and, unless it is the SmileObjectNotFound resource, its bitmap.
        /// </summary>
        public class Thumbnail : IDisposable
        {
            /// <summary>
            /// Kept in unscrolled control coordinates, as set by SetThumbnailBounds; painting and
            /// hit testing shift by AutoScrollPosition themselves.
            /// </summary>
            private Rectangle _bounds;
            private String _filename = String.Empty;
            private Bitmap _image = null;
            private Font _font = new Font("Arial", 8f);
            private String _footer1 = String.Empty;
            private String _footer2 = String.Empty;
            private Boolean _disposed = false;

            /// <summary>
            /// Shared by every tile; the grid math divides client width and height by these values.
            /// </summary>
            public static Size Size = new Size(128, 128);
            public static Int32 Padding = 4;
            /// <summary>
            /// The image area inside a tile: 128 - 2*4 = 120 wide, leaving 128 - 8 - 90 = 30 px of
            /// height for the two caption lines.
            /// </summary>
            private static SizeF thumbnailSize = new SizeF(120, 90);

            public Thumbnail(String filename)
            {
                _filename = filename;
                // The first caption is the bare name, so "C:\img\smile.png" shows as "smile".
                _footer1 = Path.GetFileNameWithoutExtension(filename);
                _footer2 = String.Empty;
            }

            public Rectangle Bounds
            {
                get { return _bounds; }
                set { _bounds = value; }
            }

            public String Filename
            {
                get { return _filename; }
            }

            /// <summary>
            /// Two nulls are equal and one null is not; otherwise tiles match when their file names
            /// are equal, even if they are different instances.
            /// </summary>
            public static Boolean operator ==(Thumbnail t1, Thumbnail t2)
            {
                if ((object)t1 == null || (object)t2 == null)
                    return ((object)t1 == (object)t2);
                else
                    return (t1.Filename == t2.Filename);
            }

            public static Boolean operator !=(Thumbnail t1, Thumbnail t2)
            {
                if ((object)t1 == null || (object)t2 == null)
                    return !((object)t1 == (object)t2);
                else
                    return (t1.Filename != t2.Filename);
            }

            public override Boolean Equals(object obj)
            {
                Thumbnail t = obj as Thumbnail;
                // With a non-Thumbnail argument this compares references, so the result is false
                // for any non-null argument that is not a Thumbnail.
                if (t == null)
                    return (this == obj);
                else
                    return (Filename == t.Filename);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public void Dispose()
            {
                // The flag turns repeat calls into no-ops, which matters because RemoveThumbnail
                // and ClearThumbnails dispose the same instance once from each list.
                if (!_disposed)
                {
                    // The bitmap is not disposed when it equals the SmileObjectNotFound resource.
                    if (_image != Resources.SmileObjectNotFound)
                        Utility.SafeDispose(_image);
                    Utility.SafeDispose(_font);
                    _disposed = true;
                }
            }

            public void Paint(PaintEventArgs e, Boolean selected)
            {
                // Loading happens here, so only tiles that OnPaint actually draws ever read their
                // files.
                LoadImage();

                // The highlight is inset by Padding/2 on each side, giving a 124x124 box at offset
                // (2,2) inside the tile.
                if (selected)
                {
                    e.Graphics.FillRectangle(Brushes.LightGreen,
                         _bounds.X + Padding / 2, _bounds.Y + Padding / 2, Size.Width - Padding, Size.Height - Padding);
                    e.Graphics.DrawRectangle(Pens.Green,
                        _bounds.X + Padding / 2, _bounds.Y + Padding / 2, Size.Width - Padding, Size.Height - Padding);
                }

                SizeF imgSize = new SizeF(_image.Width, _image.Height);
                Single multiplier = 1;
                // Fit to width if the resulting height stays within 90, else fit to height. For a
                // 240x120 image, 120/240 = 0.5 gives 120x60. For a 100x200 image, width-fitting
                // gives a height of 240, so 90/200 = 0.45 gives 45x90. Smaller images are scaled
                // up the same way.
                if ((thumbnailSize.Width / imgSize.Width) * imgSize.Height <= thumbnailSize.Height)
                    multiplier = thumbnailSize.Width / imgSize.Width;
                else
                    multiplier = thumbnailSize.Height / imgSize.Height;

                // Centers the scaled image in the 120x90 box: a 120x60 result starts at x+4 and y
                // + 4 + 15.
                RectangleF imgBounds = new RectangleF(_bounds.X + Padding + (thumbnailSize.Width - imgSize.Width * multiplier) / 2,
                    _bounds.Y + Padding + (thumbnailSize.Height - imgSize.Height * multiplier) / 2,
                    imgSize.Width * multiplier, imgSize.Height * multiplier);

                e.Graphics.DrawImage(_image, imgBounds);

                // The measured sizes center each caption horizontally and center both lines
                // together vertically in the 30 px strip.
                SizeF footer1Size = e.Graphics.MeasureString (_footer1, _font);
                SizeF footer2Size = e.Graphics.MeasureString(_footer2, _font);

                StringFormat nf = (StringFormat)StringFormat.GenericTypographic.Clone();
                // Captions wider than the 120 px layout rectangle are cut with an ellipsis.
                nf.Trimming = StringTrimming.EllipsisCharacter;

                // Math.Min clamps the left offset to zero, so a caption wider than 120 px starts
                // at the image's left edge; the second caption is drawn directly below the first.
                e.Graphics.DrawString(_footer1, _font, Brushes.Black,
                    new RectangleF(
                        _bounds.X + Padding + (thumbnailSize.Width - (Math.Min(footer1Size.Width, thumbnailSize.Width))) / 2,
                        _bounds.Y + Padding + thumbnailSize.Height + (Size.Height - Padding * 2 - thumbnailSize.Height - footer1Size.Height - footer2Size.Height) / 2,
                        thumbnailSize.Width, footer1Size.Height),
                    nf);
                e.Graphics.DrawString(_footer2, _font, Brushes.Black,
                    new RectangleF(
                        _bounds.X + Padding + (thumbnailSize.Width - (Math.Min(footer2Size.Width, thumbnailSize.Width))) / 2,
                        _bounds.Y + Padding + thumbnailSize.Height + (Size.Height - Padding * 2 - thumbnailSize.Height - footer1Size.Height - footer2Size.Height) / 2
                            + footer1Size.Height,
                        thumbnailSize.Width, footer2Size.Height),
                    nf);
            }

            private void LoadImage()
            {
                if (_image == null)
                    _image = Utility.LoadBitmapFromFile(_filename);
            }
        }

        /// <summary>
        /// Display order: a tile's index fixes its grid cell and its page.
        /// </summary>
        private List<Thumbnail> _thumbnails = new List<Thumbnail>();
        /// <summary>
        /// Holds instances from _thumbnails in the order they were selected; ItemDrag passes this
        /// list on as an array.
        /// </summary>
        private List<Thumbnail> _selection = new List<Thumbnail>();

        private Boolean _allowDrag = false;
        private Boolean _allowMultiSelect = false;
        private Boolean _limitMultiSelect = false;
        private Boolean _pagedView = false;
        /// <summary>
        /// Enforced only when both AllowMultiSelect and LimitMultiSelect are true.
        /// </summary>
        private Int32 _multiSelectLimit = 2;
        /// <summary>
        /// One-based; the Page setter and the Layout handler keep it within 1..TotalPages.
        /// </summary>
        private Int32 _page = 1;


        public event EventHandler PageChanged;

        public event EventHandler SelectionChanged;

        public event ItemDragEventHandler ItemDrag;


        public SmileObjectThumbnailViewer()
        {
            InitializeComponent();
        }

        #region Public properties
        public Thumbnail[] Thumbnails
        {
            // Returns a copy, so changing the array does not change the control.
            get { return _thumbnails.ToArray(); }
        }

        public Thumbnail[] Selection
        {
            get { return _selection.ToArray(); }
        }

        public Boolean AllowDrag
        {
            get { return _allowDrag; }
            set { _allowDrag = value; }
        }

        public Boolean AllowMultiSelect
        {
            get { return _allowMultiSelect; }
            set { _allowMultiSelect = value; }
        }

        public Boolean LimitMultiSelect
        {
            get { return _limitMultiSelect; }
            set { _limitMultiSelect = value; }
        }

        public Int32 MultiSelectLimit
        {
            get { return _multiSelectLimit; }
            set { _multiSelectLimit = value; }
        }

        public Boolean PagedView
        {
            get { return _pagedView; }
            // Paging turns auto-scroll off and clears the scroll area; tile bounds are recomputed
            // in the next Layout pass.
            set { _pagedView = value; this.AutoScroll = !_pagedView; ResetAutoScrollMinSize(); }
        }

        public Boolean PageSelected
        {
            get
            {
                // True only when the selection is non-empty and every tile on the current page is
                // in it; a page with no tiles counts as selected whenever anything is selected.
                Boolean IsSelected = (_selection.Count > 0);
                Int32 firstThumbInPage = (ThumbnailsPerPage * (_page - 1));
                for (Int32 curIndex = firstThumbInPage; curIndex < Math.Min(_thumbnails.Count, ThumbnailsPerPage * _page); curIndex++)
                {
                    if (!_selection.Contains(_thumbnails[curIndex]))
                    {
                        IsSelected = false;
                        break;
                    }
                }
                return IsSelected;
            }
            set
            {
                // Adds or removes each tile on the page without applying AllowMultiSelect or the
                // limit, and raises SelectionChanged even when nothing changed.
                Int32 firstThumbInPage = (ThumbnailsPerPage * (_page - 1));
                for (Int32 curIndex = firstThumbInPage; curIndex < Math.Min(_thumbnails.Count, ThumbnailsPerPage * _page); curIndex++)
                {
                    if (_selection.Contains(_thumbnails[curIndex]))
                    {
                        if (!value)
                            _selection.Remove(_thumbnails[curIndex]);
                    }
                    else
                    {
                        if (value)
                            _selection.Add(_thumbnails[curIndex]);
                    }
                }
                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
                this.Refresh();
            }
        }

        public Int32 Page
        {
            get { return _page; }
            // Clamps to 1..TotalPages, so setting 5 with 3 pages gives 3; PageChanged fires even
            // when the value is unchanged.
            set { _page = Math.Max(1, Math.Min(TotalPages, value)); if (PageChanged != null) PageChanged(this, EventArgs.Empty); this.Refresh(); }
        }

        public Int32 TotalPages
        {
            get
            {
                // Ceiling of count over tiles per page, at least 1: 25 tiles at 12 per page gives
                // 3 pages, and 0 tiles gives 1.
                if (_pagedView)
                    return (Int32)Math.Max(Math.Ceiling((Double)_thumbnails.Count / (Double)ThumbnailsPerPage), 1);
                else
                    return 1;
            }
        }
        #endregion

        #region Protected properties
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams baseParams = base.CreateParams;
                // Clears the 0x00010000 bit from the extended window style the base class
                // supplies.
                baseParams.ExStyle &= (~(0x00010000));
                return baseParams;
            }
        }
        #endregion

        #region Private properties
        private Int32 ThumbnailsPerPage
        {
            get
            {
                // In scrolling mode the column count comes from the full scroll height, so one
                // page covers every tile and all of them are on page 1.
                return ThumbnailsPerRow * ThumbnailsPerColumn;
            }
        }

        private Int32 ThumbnailsPerRow
        {
            get
            {
                // A client width of 600 gives 4 per row; a control narrower than 128 px still gets
                // 1.
                return Math.Max(this.ClientSize.Width / Thumbnail.Size.Width, 1);
            }
        }

        private Int32 ThumbnailsPerColumn
        {
            get
            {
                // Paged mode counts the rows that fit in the client height.
                if (_pagedView)
                    return Math.Max(this.ClientSize.Height / Thumbnail.Size.Height, 1);
                else
                    return Math.Max(this.AutoScrollMinSize.Height / Thumbnail.Size.Height, 1);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// PerformLayout runs before selecting and invalidating so the new tile already has bounds.
        /// Inserting at the head shifts every index, which calls for a full Refresh.
        /// </summary>
        public void AddThumbnail(String filename, Boolean addToHead, Boolean select)
        {
            Thumbnail thumb = new Thumbnail(filename);

            if (addToHead)
                _thumbnails.Insert(0, thumb);
            else
                _thumbnails.Add(thumb);
            PerformLayout();
            if (select)
            {
                // Single-select replaces the selection; limited multi-select silently skips the
                // new tile once the limit is reached.
                if (!_allowMultiSelect)
                    _selection.Clear();
                if (_allowMultiSelect && _limitMultiSelect)
                {
                    if (_selection.Count < _multiSelectLimit)
                        _selection.Add(thumb);
                }
                else
                    _selection.Add(thumb);
                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
            }

            if (addToHead)
                Refresh();
            else
            {
                // An appended tile is repainted only if it falls on the current page.
                if (IsThumbnailVisible(_thumbnails.Count - 1))
                {
                    InvalidateThumbnail(thumb);
                    Update();
                }
            }
        }

        public void AddThumbnails(String[] filenames)
        {
            // Work starts at the last existing tile, or at 0 for an empty list. The scroll size is
            // reset first because in scrolling mode tiles per page depends on it.
            Int32 dirtyStart = Math.Max(_thumbnails.Count - 1, 0);
            foreach (String filename in filenames)
                _thumbnails.Add(new Thumbnail(filename));
            ResetAutoScrollMinSize();

            for (Int32 curObj = dirtyStart; curObj < _thumbnails.Count; ++curObj)
            {
                SetThumbnailBounds(curObj);
                if (IsThumbnailVisible(curObj))
                    InvalidateThumbnail(_thumbnails[curObj]);
            }
            // Forces the invalidated tiles to paint now rather than on the next message loop pass.
            Update();
        }

        public void RemoveThumbnail(String filename)
        {
            // Walks backward so RemoveAt does not skip entries; every tile with a matching name is
            // removed.
            for (Int32 curObj = _thumbnails.Count - 1; curObj >= 0; --curObj)
            {
                if (_thumbnails[curObj].Filename == filename)
                {
                    _thumbnails[curObj].Dispose();
                    _thumbnails.RemoveAt(curObj);
                }
            }
            Boolean selectionChanged = false;
            for (Int32 curObj = _selection.Count - 1; curObj >= 0; --curObj)
            {
                if (_selection[curObj].Filename == filename)
                {
                    // Selected entries are the same instances already disposed above, and the
                    // _disposed flag makes this call a no-op.
                    _selection[curObj].Dispose();
                    _selection.RemoveAt(curObj);
                    selectionChanged = true;
                }
            }

            // Relayout moves the remaining tiles into the freed cells; SelectionChanged is raised
            // only after the repaint.
            PerformLayout();
            Refresh();

            if (selectionChanged && SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        public void ClearThumbnails()
        {
            foreach (Thumbnail thumb in _thumbnails)
                thumb.Dispose();
            _thumbnails.Clear();
            // Recorded before clearing so the event fires only if something was selected.
            Boolean selectionChanged = (_selection.Count > 0);
            if (_selection.Count > 0)
            {
                foreach (Thumbnail thumb in _selection)
                    thumb.Dispose();
                _selection.Clear();
            }
            ResetAutoScrollMinSize();
            Refresh();

            if (selectionChanged && SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Takes the first tile whose name matches and throws if there is none. The page is not
        /// changed to show the tile.
        /// </summary>
        public void SelectThumbnail(String filename)
        {
            Thumbnail thumb = null;
            foreach (Thumbnail t in _thumbnails)
            {
                if (t.Filename == filename)
                {
                    thumb = t;
                    break;
                }
            }
            if (thumb == null)
                throw new Exception(Resources.StringThumbnailDoesnotExist);

            // Previously selected visible tiles are invalidated before the clear so their
            // highlight is erased.
            if (!_allowMultiSelect)
            {
                foreach (Thumbnail t in _selection)
                    if (IsThumbnailVisible(t))
                        InvalidateThumbnail(t);
                _selection.Clear();
            }
            // As in AddThumbnail, a full limited selection drops the new tile, yet
            // SelectionChanged is still raised below.
            if (_allowMultiSelect && _limitMultiSelect)
            {
                if (_selection.Count < _multiSelectLimit)
                    _selection.Add(thumb);
            }
            else
                _selection.Add(thumb);
            
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);

            if (IsThumbnailVisible(thumb))
            {
                InvalidateThumbnail(thumb);
                Update();
            }
        }

        public void ClearSelectedThumbnails()
        {
            if (_selection.Count > 0)
            {
                _selection.Clear();
                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
                Refresh();
            }
        }
        #endregion

        #region Overrides
        protected override void OnPaint(PaintEventArgs e)
        {
            // Bicubic interpolation smooths the scaling done in Thumbnail.Paint.
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            using (Matrix mat = new Matrix())
            {
                // AutoScrollPosition is zero or negative once scrolled, so tiles drawn at
                // unscrolled bounds land in place. The clip rectangle is shifted the other way
                // into the same space: scrolled 200 px down, a clip of 0..300 becomes 200..500.
                mat.Translate(AutoScrollPosition.X, AutoScrollPosition.Y, MatrixOrder.Append);
                e.Graphics.Transform = mat;

                Rectangle clipBounds = e.ClipRectangle;
                clipBounds.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);

                foreach (Thumbnail thumb in _thumbnails)
                {
                    // Tiles off the current page or outside the clip area are skipped and never
                    // load their images.
                    if (IsThumbnailVisible(thumb) && clipBounds.IntersectsWith(thumb.Bounds))
                        thumb.Paint(e, _selection.Contains(thumb));
                }
            }

            base.OnPaint(e);
        }
        #endregion

        #region Private methods
        private void ResetAutoScrollMinSize()
        {
            // Scrolling height is rows times 128 plus twice the 3D border height: 10 tiles at 4
            // per row gives 3 rows, which is 384 plus the borders.
            if (_pagedView)
                this.AutoScrollMinSize = Size.Empty;
            else
                this.AutoScrollMinSize = new Size(0,
                    (Int32)Math.Ceiling((Double)_thumbnails.Count / (Double)ThumbnailsPerRow) * RalraTra.Unified_Core.CosmeticObjects.SmileObjectThumbnailViewer.Thumbnail.Size.Height +
                    SystemInformation.Border3DSize.Height * 2);

        }

        private void SetThumbnailBounds(Int32 index)
        {
            // X is column*128 plus half the leftover width, to center the grid: width 600 with 4
            // per row leaves 88, so index 5 (column 1) gets 128 + 44 = 172. Y is the row within
            // the page, (index % perPage) / perRow.
            Rectangle whereTo = new Rectangle(
                ((index % ThumbnailsPerRow) * RalraTra.Unified_Core.CosmeticObjects.SmileObjectThumbnailViewer.Thumbnail.Size.Width) + (this.ClientRectangle.Width - ThumbnailsPerRow * RalraTra.Unified_Core.CosmeticObjects.SmileObjectThumbnailViewer.Thumbnail.Size.Width) / 2,
                ((index % ThumbnailsPerPage) / ThumbnailsPerRow) * RalraTra.Unified_Core.CosmeticObjects.SmileObjectThumbnailViewer.Thumbnail.Size.Height,
                RalraTra.Unified_Core.CosmeticObjects.SmileObjectThumbnailViewer.Thumbnail.Size.Width,
                RalraTra.Unified_Core.CosmeticObjects.SmileObjectThumbnailViewer.Thumbnail.Size.Height);
            // In paged mode the rows are also centered vertically in the client height.
            if (_pagedView)
                whereTo.Y += (this.ClientRectangle.Height - ThumbnailsPerColumn * RalraTra.Unified_Core.CosmeticObjects.SmileObjectThumbnailViewer.Thumbnail.Size.Height) / 2;
            _thumbnails[index].Bounds = whereTo;
        }

        private void InvalidateThumbnail(Thumbnail thumb)
        {
            // Bounds are unscrolled, so they are shifted by AutoScrollPosition into client
            // coordinates before Invalidate.
            Rectangle invalid = thumb.Bounds;
            invalid.Offset(AutoScrollPosition.X, AutoScrollPosition.Y);
            Invalidate(invalid);
        }

        private Boolean IsThumbnailVisible(Thumbnail thumb)
        {
            // IndexOf gives -1 for a tile not in the list, which is below every page start and so
            // reads as not visible.
            return IsThumbnailVisible(_thumbnails.IndexOf(thumb));
        }

        private Boolean IsThumbnailVisible(Int32 index)
        {
            Int32 firstThumbInPage = (ThumbnailsPerPage * (_page - 1));
            // The visible range is the half-open interval [first, last), and the end is clamped to
            // the tile count on the last page.
            Int32 lastThumbInPage = Math.Min(_thumbnails.Count, ThumbnailsPerPage * _page);
            return ((index >= firstThumbInPage) && (index < lastThumbInPage));
        }
        #endregion

        #region Control event handlers
        /// <summary>
        /// Order matters: the scroll size is reset before bounds are set, because in scrolling mode
        /// the column count reads AutoScrollMinSize. The page is then pulled back if the total page
        /// count shrank.
        /// </summary>
        private void ThumbnailViewer_Layout(object sender, LayoutEventArgs e)
        {
            ResetAutoScrollMinSize();
            for (Int32 curObj = 0; curObj < _thumbnails.Count; curObj++)
                SetThumbnailBounds(curObj);

            if (_pagedView && _page > TotalPages)
            {
                _page = TotalPages;
                if (PageChanged != null)
                    PageChanged(this, EventArgs.Empty);
            }
        }

        private void ThumbnailViewer_MouseDown(object sender, MouseEventArgs e)
        {
            // Only single left clicks act; the second press of a double-click is ignored.
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                // Converts the click to the unscrolled coordinates used by Bounds.
                Point mousePos = new Point(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);

                Thumbnail target = null;
                foreach (Thumbnail thumb in _thumbnails)
                {
                    if (IsThumbnailVisible(thumb) && thumb.Bounds.Contains(mousePos))
                    {
                        target = thumb;
                        break;
                    }
                }
                if (target != null)
                {
                    // Clicking a selected tile deselects it only in multi-select mode; otherwise
                    // SelectThumbnail applies the clear and limit rules.
                    if (_selection.Contains(target))
                    {
                        if (_allowMultiSelect)
                        {
                            _selection.Remove(target);
                            if (SelectionChanged != null)
                                SelectionChanged(this, EventArgs.Empty);
                            InvalidateThumbnail(target);
                            Update();
                        }
                    }
                    else
                        SelectThumbnail(target.Filename);
                }
            }
        }

        private void ThumbnailViewer_MouseMove(object sender, MouseEventArgs e)
        {
            // Raised on every mouse move while the left button is held and the selection is
            // non-empty, passing a copy of the selection as the item.
            if (e.Button == MouseButtons.Left && !(_selection.Count <= 0) && _allowDrag && (ItemDrag != null))
                ItemDrag(this, new ItemDragEventArgs(MouseButtons.Left, Selection));
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is disposed here.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmileObjectThumbnailViewer));
            this.SuspendLayout();
            // 
            // SmileObjectThumbnailViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Name = "SmileObjectThumbnailViewer";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ThumbnailViewer_Layout);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ThumbnailViewer_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ThumbnailViewer_MouseDown);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code
    }
}
