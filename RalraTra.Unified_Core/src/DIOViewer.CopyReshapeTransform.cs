/*
 * Lets the user place and reshape a cosmetic bitmap laid over the viewer's processed image.
 * LoadCosmeticObject reads the object, builds its mask and clip mask from the alpha channel, and
 * fits and centres it on the image. The CopyReshapeMode setter switches the sub-mode and runs the
 * colour-adjust dialog as a one-shot step. The hit-test helpers turn a handle hit into a drag mode
 * and a cursor. During a drag, MoveSizeRotateObject and Rotate3DObject update the shared state:
 * _xform holds offset, scale and rotation, and _objectTransform is rebuilt from it.
 * LoadCosmeticObject must run first, because every later step reads _objectRect, _xform and the
 * object bitmaps it sets up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RalraTra.Unified_Core.CosmeticObjects;
using System.Drawing.Text;
using Leadtools;
using System.Linq;
namespace RalraTra.Unified_Core
{
    public partial class DIOViewer : UserControl
    {
        #region Cosmetic Fields

        /// <summary>
        /// Bounds of the cosmetic in its own bitmap pixels, with origin 0,0 and the loaded bitmap's
        /// size. All scale and offset arithmetic uses it as the unscaled reference that
        /// _objectTransform maps onto the image.
        /// </summary>
        private RectangleF _objectRect;
        #endregion

        #region CopyReshape Implementation--------------------------------------

        /// <summary>
        /// Hidden from designer serialization and the property grid, so the value only changes at
        /// runtime through this setter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public CopyReshapeModes CopyReshapeMode
        {
            get
            {
                return _copyReshapeMode;
            }
            set
            {
                // Returning on an unchanged value stops the change event from firing again. It
                // also keeps AdjustColorSharpness from reopening its dialog.
                if (value == _copyReshapeMode) return;

                // Choosing any real sub-mode also forces the overall cosmetic mode to CopyReshape,
                // so callers can set this property alone; when that is refused the mode stays.
                if (value != CopyReshapeModes.None && CosmeticMode != CosmeticModes.CopyReshape) CosmeticMode = CosmeticModes.CopyReshape;
                if (value != CopyReshapeModes.None && CosmeticMode != CosmeticModes.CopyReshape) return;

                switch (value)
                {
                    case CopyReshapeModes.None:
                        // None clears the copy/reshape state, then breaks to the shared tail,
                        // which stores the value and raises the event.
                        ResetCopyReshape();
                        break;
                    case CopyReshapeModes.CutObject:
                    case CopyReshapeModes.UnCutObject:
                        // Cut and uncut paint with a brush, so the cursor is built from the
                        // current brush type and size.
                        this.Cursor = GetPenCursor(_brushType, _brushSize);
                        break;
                    case CopyReshapeModes.FlipMirror:
                    case CopyReshapeModes.MoveSizeRotate:
                    case CopyReshapeModes.Rotate3D:
                        this.Cursor = Cursors.Default;
                        break;
                    case CopyReshapeModes.AdjustColorSharpness:
                        // AdjustColorSharpness acts once instead of staying as a mode. The
                        // previous sub-mode is saved here so it can be restored when the dialog
                        // closes.
                        CopyReshapeModes saveReshapeMode = _copyReshapeMode;
                        // The mode is stored and announced before the modal dialog opens, so
                        // listeners and the repaint reflect it while the dialog is up.
                        _copyReshapeMode = value;
                        if (CopyReshapeModeChanged != null) CopyReshapeModeChanged(this, EventArgs.Empty);
                        this.Refresh();

                        // Create an undo marker
                        AddCosmeticUndo();

                        // Allow user to Adjust Hue and Saturation
                        using (AdjustCosmeticObjectDialog dlg = new AdjustCosmeticObjectDialog())
                        {
                            // The dialog works on the live object bitmap. Its ImageChanged
                            // notifications go to AdjustCosmeticObject_ImageChanged while it is
                            // open.
                            dlg.Image = this._objectBitmap;
                            dlg.ImageChanged += new EventHandler(this.AdjustCosmeticObject_ImageChanged);

                            // Any result other than OK calls _dio.UndoTool, which pairs with the
                            // undo marker added just before the dialog.
                            if (dlg.ShowDialog(this) != DialogResult.OK) this._dio.UndoTool();
                        }

                        // Go to last copy/reshape mode
                        if (saveReshapeMode != CopyReshapeModes.None) CopyReshapeMode = saveReshapeMode;
                        else CopyReshapeMode = CopyReshapeModes.MoveSizeRotate;

                        // Returning here skips the shared tail, because the nested CopyReshapeMode
                        // assignment above has already stored the mode, raised the event and
                        // invalidated. If the saved mode was None, the control lands in
                        // MoveSizeRotate.
                        return;
                }
                // Shared tail for every other sub-mode: store the value, notify listeners, mark
                // only the object's area dirty, then paint it at once with Update.
                _copyReshapeMode = value;
                if (CopyReshapeModeChanged != null) CopyReshapeModeChanged(this, EventArgs.Empty);
                InvalidateObjectRectangle();
                this.Update();
            }
        }

        /// <summary>
        /// Replaces any current cosmetic with the bitmap in filename and leaves the viewer in
        /// CopyReshape with MoveSizeRotate active. _dio.ProcessedImage must already exist, because
        /// its size drives the initial placement.
        /// </summary>
        public void LoadCosmeticObject(string filename)
        {
            // Hide last cosmetic objects if present and reset all.
            // We have to set the cosmeticMode before invoking
            // the event handler to get the module name right for
            // the main form caption line.
            ResetCosmetic(false);        
    
            // Get the bitmap from a file
            _objectBitmap = Utility.LoadBitmapFromFile(filename);
            // The object rectangle stays in object pixel space. Placement on the image is carried
            // only by _xform and _objectTransform.
            _objectRect = new RectangleF(0, 0, _objectBitmap.Width, _objectBitmap.Height);

            // Create a new mask the same size as the bitmap
            _objectMask = new Bitmap((int)_objectRect.Width, (int)_objectRect.Height, PixelFormat.Format24bppRgb);

            // Fill the mask from the alpha channel of the cosmetic
            RasterOperations.AlphaToMask(_objectBitmap, _objectMask);

            // Create a clipping mask to the same dimensions as the cosmetic.
            // This will hold the user selected areas that can be erased during this cosmetic
            // session.  Until the user changes to something other than CutOuts or Undo, this
            // mask will not clear.
            _objectClipMask = (Bitmap)_objectMask.Clone();

            // Initially resize the cosmetic to at most half size in each dimension
            RectangleF imageRect = new RectangleF(0, 0, _dio.ProcessedImage.Width, _dio.ProcessedImage.Height);
            // The target box is half the image in each dimension, using integer division. For
            // example, a 1001x600 image gives a 500x300 box.
            RectangleF clipRect = new RectangleF(0, 0, _dio.ProcessedImage.Width / 2, _dio.ProcessedImage.Height / 2);
            float clipWidthScale = clipRect.Width / _objectRect.Width;
            float clipHeightScale = clipRect.Height / _objectRect.Height;
            // The smaller of the two scales decides the fit, so the object fills the box along one
            // axis and keeps its aspect ratio. A smaller object is scaled up to fill it. Example:
            // a 400x100 object in a 500x300 box gives scales 1.25 and 3 and a ratio of 0.25, so
            // the height becomes 500*0.25=125 and the box is 500x125.
            float objectRatio = _objectRect.Height / _objectRect.Width;

            // Maintain aspect ratio
            if (clipWidthScale < clipHeightScale)
                clipRect.Height = clipRect.Width * objectRatio; 
            else
                clipRect.Width = clipRect.Height / objectRatio; 

            // Put cosmetic in center of image
            clipRect.X += (imageRect.Width - clipRect.Width) / 2;
            // The box starts at 0,0, so these additions centre it. Continuing the example on a
            // 1001x600 image: X=(1001-500)/2=250.5 and Y=(600-125)/2=237.5.
            clipRect.Y += (imageRect.Height - clipRect.Height) / 2;

            // Initialize the transforms
            _xform.Offset.Width = clipRect.X;
            _xform.Offset.Height = clipRect.Y;
            // Scale is box size over object size, so 500/400=1.25 and 125/100=1.25 in the example.
            // Both axes match because the aspect ratio was kept.
            _xform.Scale.Width = clipRect.Width / _objectRect.Width;
            _xform.Scale.Height = clipRect.Height / _objectRect.Height;
            // Translate then Scale in the default prepend order maps an object point p to
            // offset+scale*p. The example's far corner (400,100) lands at (750.5,362.5). No
            // rotation is applied here.
            _objectTransform.Reset();
            _objectTransform.Translate(_xform.Offset.Width, _xform.Offset.Height);
            _objectTransform.Scale(_xform.Scale.Width, _xform.Scale.Height);

            // Immediately transition into the copy/reshape cosmetics mode
            _cosmeticMode = CosmeticModes.CopyReshape;
            _copyReshapeMode = CopyReshapeModes.MoveSizeRotate;
            this.Cursor = Cursors.Default;

            // Cause OnImageCosmeticModeChanged() to be executed
            if (_cosmeticModeChanged != null) _cosmeticModeChanged(this, EventArgs.Empty);
            // Refresh repaints the whole control synchronously, because the object may appear
            // anywhere on the image.
            this.Refresh();
        }

        /// <summary>
        /// Edge and corner hits map to a resize along that side, Inside and Center map to Move, and
        /// the four outside-corner hits map to rotation. Any other hit, including the outside-edge
        /// results, falls through as None.
        /// </summary>
        private MoveSizeRotateModes GetMoveSizeRotateModeFromHitTest(HitTestResult hitResult)
        {
            MoveSizeRotateModes mode = MoveSizeRotateModes.None;
            switch (hitResult)
            {
                case HitTestResult.Outside:
                    mode = MoveSizeRotateModes.None;
                    break;
                case HitTestResult.Inside:
                case HitTestResult.Center:
                    mode = MoveSizeRotateModes.Move;
                    break;
                case HitTestResult.North:
                    mode = MoveSizeRotateModes.SizeN;
                    break;
                case HitTestResult.NorthEast:
                    mode = MoveSizeRotateModes.SizeNE;
                    break;
                case HitTestResult.East:
                    mode = MoveSizeRotateModes.SizeE;
                    break;
                case HitTestResult.SouthEast:
                    mode = MoveSizeRotateModes.SizeSE;
                    break;
                case HitTestResult.South:
                    mode = MoveSizeRotateModes.SizeS;
                    break;
                case HitTestResult.SouthWest:
                    mode = MoveSizeRotateModes.SizeSW;
                    break;
                case HitTestResult.West:
                    mode = MoveSizeRotateModes.SizeW;
                    break;
                case HitTestResult.NorthWest:
                    mode = MoveSizeRotateModes.SizeNW;
                    break;
                case HitTestResult.OutNorthEast:
                    mode = MoveSizeRotateModes.RotateNE;
                    break;
                case HitTestResult.OutSouthEast:
                    mode = MoveSizeRotateModes.RotateSE;
                    break;
                case HitTestResult.OutSouthWest:
                    mode = MoveSizeRotateModes.RotateSW;
                    break;
                case HitTestResult.OutNorthWest:
                    mode = MoveSizeRotateModes.RotateNW;
                    break;
            }
            return mode;
        }

        /// <summary>
        /// Parallels the mode mapping above. All four corner handles use the SizeAll cursor, and
        /// the outside-edge hits keep the default cursor.
        /// </summary>
        private Cursor GetMoveSizeRotateCursorFromHitTest(HitTestResult hitResult)
        {
            Cursor cursor = Cursors.Default;
            switch (hitResult)
            {
                case HitTestResult.Outside:
                    cursor = Cursors.Default;
                    break;
                case HitTestResult.Inside:
                case HitTestResult.Center:
                    cursor = Cursors.Hand;
                    break;
                case HitTestResult.North:
                case HitTestResult.South:
                    cursor = Cursors.SizeNS;
                    break;
                case HitTestResult.East:
                case HitTestResult.West:
                    cursor = Cursors.SizeWE;
                    break;
                case HitTestResult.NorthEast:
                case HitTestResult.SouthEast:
                case HitTestResult.SouthWest:
                case HitTestResult.NorthWest:
                    cursor = Cursors.SizeAll;
                    break;
                case HitTestResult.OutNorthEast:
                case HitTestResult.OutSouthEast:
                case HitTestResult.OutSouthWest:
                case HitTestResult.OutNorthWest:
                    cursor = CustomCursors.GetCursor.Rotate;
                    break;
            }
            return cursor;
        }

        /// <summary>
        /// Only Center and the four outside-edge hits start a 3D rotation. Inside, the edges and
        /// the corners give None.
        /// </summary>
        private Rotate3DModes GetRotate3DModeFromHitTest(HitTestResult hitResult)
        {
            Rotate3DModes mode = Rotate3DModes.None;
            switch (hitResult)
            {
                case HitTestResult.Outside:
                    mode = Rotate3DModes.None;
                    break;
                case HitTestResult.Center:
                    mode = Rotate3DModes.Rotate3DCenter;
                    break;
                case HitTestResult.OutNorth:
                    mode = Rotate3DModes.Rotate3DN;
                    break;
                case HitTestResult.OutSouth:
                    mode = Rotate3DModes.Rotate3DS;
                    break;
                case HitTestResult.OutEast:
                    mode = Rotate3DModes.Rotate3DE;
                    break;
                case HitTestResult.OutWest:
                    mode = Rotate3DModes.Rotate3DW;
                    break;
            }
            return mode;
        }
		
        /// <summary>
        /// Shows the 3D-rotate cursor on exactly the hits that GetRotate3DModeFromHitTest turns
        /// into a mode, and the default cursor everywhere else.
        /// </summary>
        private Cursor GetRotate3DCursorFromHitTest(HitTestResult hitResult)
        {
            Cursor cursor = Cursors.Default;
            switch (hitResult)
            {
                case HitTestResult.Outside:
                    cursor = Cursors.Default;
                    break;
                case HitTestResult.Center:
                case HitTestResult.OutNorth:
                case HitTestResult.OutEast:
                case HitTestResult.OutSouth:
                case HitTestResult.OutWest:
                    cursor = CustomCursors.GetCursor.Rotate3D;
                    break;
            }
            return cursor;
        }

        /// <summary>
        /// Only outside-edge hits change the cursor: north and south show Flip, east and west show
        /// Mirror. Every listed inside, edge or corner hit keeps the default cursor.
        /// </summary>
        private Cursor GetFlipMirrorCursorFromHitTest(HitTestResult hitResult)
        {
            Cursor cursor = Cursors.Default;
            switch (hitResult)
            {
                case HitTestResult.Outside:
                case HitTestResult.Inside:
                case HitTestResult.Center:
                case HitTestResult.North:
                case HitTestResult.NorthEast:
                case HitTestResult.East:
                case HitTestResult.SouthEast:
                case HitTestResult.South:
                case HitTestResult.SouthWest:
                case HitTestResult.West:
                case HitTestResult.NorthWest:
                case HitTestResult.OutNorthEast:
                case HitTestResult.OutSouthEast:
                case HitTestResult.OutSouthWest:
                case HitTestResult.OutNorthWest:
                    cursor = Cursors.Default;
                    break;
                case HitTestResult.OutNorth:
                case HitTestResult.OutSouth:
                    cursor = CustomCursors.GetCursor.Flip;
                    break;
                case HitTestResult.OutEast:
                case HitTestResult.OutWest:
                    cursor = CustomCursors.GetCursor.Mirror;
                    break;
            }
            return cursor;
        }

        /// <summary>
        /// Called for each drag step with the client mouse point. It applies the drag kind held in
        /// _moveSizeRotateMode to _xform and rebuilds _objectTransform. The area is invalidated
        /// both before and after the change, so the old and new footprints are both repainted.
        /// </summary>
        private void MoveSizeRotateObject(PointF pt)
        {
            // Invalidate the old object size and angle
            InvalidateObjectRectangle();
 
            // Compute the transformed hit rectangle
            RectangleF hitRect = RectangleF.Empty;
            PointF mappedPoint = PointF.Empty;

            // The clone is inverted and reset freely while _objectTransform stays untouched. The
            // using block disposes the GDI+ matrix.
            using (Matrix invTx = _objectTransform.Clone())
            {
                // Bounds a cosmetic hit area.
                //      Cosmetic hit areas are:
                //      northeast, northwest, east, west, north, south, 
                //      southeast, southwest & rotate_northwest, rotate_northeast, 
                //      rotate_southeast, rotate_southwest measured in 
                //           image size coordinates
                PointF[] fpt = new PointF[] { pt };  // transform original screen point to fpt

                    // Map the client point into the inverted object scale
                    invTx.Invert();

                    // Apply the inverted transform to fpt in place
                    invTx.TransformPoints(fpt);

                    // Make a transform that will apply only the offset and
                    // scale, but will not apply the rotation and skew
                    invTx.Reset();
                    // Inverting the full transform took the mouse into object pixels with any
                    // rotation removed. Re-applying only offset and scale puts it back into an
                    // axis-aligned client frame. There, hitRect and mappedPoint share coordinates,
                    // so the resize arithmetic below works whatever the current rotation.
                    invTx.Translate(_xform.Offset.Width, _xform.Offset.Height);
                    invTx.Scale(_xform.Scale.Width, _xform.Scale.Height);

                    // Transform the image object rectangle into the client
                    // coordinate space (offset and scale only)
                    hitRect =
                        Utility.PointsToRectangle(new PointF(_objectRect.Left, _objectRect.Top),
                                new PointF(_objectRect.Right, _objectRect.Bottom), invTx);

                    // Transform the client point using the scale only transformation
                    invTx.TransformPoints(fpt);
                     // mappedPoint is the mouse in the unrotated frame, while hitRect is the
                     // object's unrotated bounds in that frame.
                     mappedPoint = fpt[0];
            }
            

            // Adjust the new rectangle and angle based on how the object
            // was hit during the mouse down
            float origOffset;
            float widthOffset;
            float w;
            float h;
            float sw;
            float sh;
            PointF leftTop, centerPt, pt2;

            // Each resize case keeps the opposite edge or corner fixed. It records the offset that
            // edge needs under the old scale, then rebuilds the offset from the new scale plus
            // that amount.
            switch (_moveSizeRotateMode)
            {
                case MoveSizeRotateModes.Move:
                    // Move uses the raw client point minus the grab offset _moveObjectOffset, so
                    // the object keeps the same spot under the cursor. _objectRect.X and .Y are
                    // zero after loading.
                    _xform.Offset =
                        new SizeF(pt.X - _objectRect.X - _moveObjectOffset.Width,
                        pt.Y - _objectRect.Y - _moveObjectOffset.Height);
                    break;
                case MoveSizeRotateModes.SizeN:
                    // Clamping keeps the dragged top at least one unit above the bottom, so the
                    // new height scale stays positive.
                    if (mappedPoint.Y >= hitRect.Bottom) mappedPoint.Y = hitRect.Bottom - 1;
                    // The bottom edge stays fixed. In the load example (height 100, scale 1.25,
                    // offset 237.5), origOffset=262.5 and the bottom is at 362.5. Dragging the top
                    // to 312.5 gives scale 0.5 and offset 312.5, so the bottom is still at 362.5.
                    origOffset = _xform.Offset.Height - (_objectRect.Bottom - _objectRect.Bottom * _xform.Scale.Height);
                    _xform.Scale.Height = (hitRect.Height + hitRect.Top - mappedPoint.Y) / _objectRect.Height;
                    _xform.Offset.Height = _objectRect.Bottom - _objectRect.Bottom * _xform.Scale.Height + origOffset;
                    break;
                case MoveSizeRotateModes.SizeS:
                    // Mirror of SizeN: the bottom may not cross above the top, and the top edge
                    // stays where it is.
                    if (mappedPoint.Y <= hitRect.Top) mappedPoint.Y = hitRect.Top + 1;
                    origOffset = _xform.Offset.Height - (_objectRect.Y - _objectRect.Y * _xform.Scale.Height);
                    // hitRect.Height minus hitRect.Bottom is -Top, so the new height is mouse Y
                    // minus the fixed top. In the example, dragging to 412.5 gives
                    // (412.5-237.5)/100=1.75.
                    _xform.Scale.Height = (hitRect.Height + mappedPoint.Y - hitRect.Bottom) / _objectRect.Height;
                    _xform.Offset.Height = _objectRect.Y - _objectRect.Y * _xform.Scale.Height + origOffset;
                    break;
                case MoveSizeRotateModes.SizeE:
                    // East resize keeps the left edge fixed and the width at least one unit.
                    if (mappedPoint.X <= hitRect.Left) mappedPoint.X = hitRect.Left + 1;
                    widthOffset = _xform.Offset.Width - (_objectRect.X - _objectRect.X * _xform.Scale.Width);
                    _xform.Scale.Width = (hitRect.Width + mappedPoint.X - hitRect.Right) / _objectRect.Width;
                    _xform.Offset.Width = _objectRect.X - _objectRect.X * _xform.Scale.Width + widthOffset;
                    break;
                case MoveSizeRotateModes.SizeW:
                    // West resize keeps the right edge fixed, the same way SizeN keeps the bottom.
                    if (mappedPoint.X >= hitRect.Right) mappedPoint.X = hitRect.Right - 1;
                    widthOffset = _xform.Offset.Width - (_objectRect.Right - _objectRect.Right * _xform.Scale.Width);
                    _xform.Scale.Width = (hitRect.Width + hitRect.Left - mappedPoint.X) / _objectRect.Width;
                    _xform.Offset.Width = _objectRect.Right - _objectRect.Right * _xform.Scale.Width + widthOffset;
                    break;
                case MoveSizeRotateModes.SizeNW:
                    if (mappedPoint.Y >= hitRect.Bottom) mappedPoint.Y = hitRect.Bottom - 1;
                    if (mappedPoint.X >= hitRect.Right) mappedPoint.X = hitRect.Right - 1;
                    origOffset = _xform.Offset.Height - (_objectRect.Bottom - _objectRect.Bottom * _xform.Scale.Height);
                    widthOffset = _xform.Offset.Width - (_objectRect.Right - _objectRect.Right * _xform.Scale.Width);

                    // The corner cases keep the current width-to-height scale ratio w. Each axis
                    // proposes a scale from the mouse, and the axis whose proposal grows more, or
                    // shrinks less, wins; the other axis follows through w. Example: with scales
                    // 1.25/1.25, candidates h=1.5 and sw=1.3 give gains of 0.25 and 0.05, so both
                    // scales become 1.5.
                    w = _xform.Scale.Width / _xform.Scale.Height;
                    h = (hitRect.Height + hitRect.Top - mappedPoint.Y) / _objectRect.Height;
                    sw = (hitRect.Width + hitRect.Left - mappedPoint.X) / _objectRect.Width;

                    if (h - _xform.Scale.Height > sw - _xform.Scale.Width)
                    {
                        _xform.Scale.Height = h;
                        _xform.Scale.Width = h * w;
                    }
                    else
                    {
                        _xform.Scale.Height = sw / w;
                        _xform.Scale.Width = sw;
                    }
                    // The opposite corner, bottom-right for this handle, stays in place, using the
                    // offsets saved before the scales changed.
                    _xform.Offset.Height = _objectRect.Bottom - _objectRect.Bottom * _xform.Scale.Height + origOffset;
                    _xform.Offset.Width = _objectRect.Right - _objectRect.Right * _xform.Scale.Width + widthOffset;
                    break;
                case MoveSizeRotateModes.SizeNE:
                    if (mappedPoint.Y >= hitRect.Bottom) mappedPoint.Y = hitRect.Bottom - 1;
                    if (mappedPoint.X <= hitRect.Left) mappedPoint.X = hitRect.Left + 1;
                    // The NE handle anchors the bottom and left edges, so it combines the SizeN
                    // and SizeE arithmetic.
                    origOffset = _xform.Offset.Height - (_objectRect.Bottom - _objectRect.Bottom * _xform.Scale.Height);
                    widthOffset = _xform.Offset.Width - (_objectRect.X - _objectRect.X * _xform.Scale.Width);

                    w = _xform.Scale.Width / _xform.Scale.Height;
                    h = (hitRect.Height + hitRect.Top - mappedPoint.Y) / _objectRect.Height;
                    sw = (hitRect.Width + mappedPoint.X - hitRect.Right) / _objectRect.Width;

                    if (h - _xform.Scale.Height > sw - _xform.Scale.Width)
                    {
                        _xform.Scale.Height = h;
                        _xform.Scale.Width = h * w;
                    }
                    else
                    {
                        _xform.Scale.Height = sw / w;
                        _xform.Scale.Width = sw;
                    }
                    _xform.Offset.Height = _objectRect.Bottom - _objectRect.Bottom * _xform.Scale.Height + origOffset;
                    _xform.Offset.Width = _objectRect.X - _objectRect.X * _xform.Scale.Width + widthOffset;
                    break;
                case MoveSizeRotateModes.SizeSW:
                    if (mappedPoint.Y <= hitRect.Top) mappedPoint.Y = hitRect.Top + 1;
                    if (mappedPoint.X >= hitRect.Right) mappedPoint.X = hitRect.Right - 1;
                    // The SW handle anchors the top and right edges.
                    origOffset = _xform.Offset.Height - (_objectRect.Y - _objectRect.Y * _xform.Scale.Height);
                    widthOffset = _xform.Offset.Width - (_objectRect.Right - _objectRect.Right * _xform.Scale.Width);

                    w = _xform.Scale.Width / _xform.Scale.Height;
                    h = (hitRect.Height + mappedPoint.Y - hitRect.Bottom) / _objectRect.Height;
                    sw = (hitRect.Width + hitRect.Left - mappedPoint.X) / _objectRect.Width;

                    if (h - _xform.Scale.Height > sw - _xform.Scale.Width)
                    {
                        _xform.Scale.Height = h;
                        _xform.Scale.Width = h * w;
                    }
                    else
                    {
                        _xform.Scale.Height = sw / w;
                        _xform.Scale.Width = sw;
                    }
                    _xform.Offset.Height = _objectRect.Y - _objectRect.Y * _xform.Scale.Height + origOffset;
                    _xform.Offset.Width = _objectRect.Right - _objectRect.Right * _xform.Scale.Width + widthOffset;
                    break;
                case MoveSizeRotateModes.SizeSE:
                    if (mappedPoint.Y <= hitRect.Top) mappedPoint.Y = hitRect.Top + 1;
                    if (mappedPoint.X <= hitRect.Left) mappedPoint.X = hitRect.Left + 1;
                    // The SE handle anchors the top and left edges, which are the object's origin
                    // side.
                    origOffset = _xform.Offset.Height - (_objectRect.Y - _objectRect.Y * _xform.Scale.Height);
                    widthOffset = _xform.Offset.Width - (_objectRect.X - _objectRect.X * _xform.Scale.Width);

                    w = _xform.Scale.Width / _xform.Scale.Height;
                    h = (hitRect.Height + mappedPoint.Y - hitRect.Bottom) / _objectRect.Height;
                    sw = (hitRect.Width + mappedPoint.X - hitRect.Right) / _objectRect.Width;

                    if (h - _xform.Scale.Height > sw - _xform.Scale.Width)
                    {
                        _xform.Scale.Height = h;
                        _xform.Scale.Width = h * w;
                    }
                    else
                    {
                        _xform.Scale.Height = sw / w;
                        _xform.Scale.Width = sw;
                    }
           
                    _xform.Offset.Height = _objectRect.Y - _objectRect.Y * _xform.Scale.Height + origOffset;
                    _xform.Offset.Width = _objectRect.X - _objectRect.X * _xform.Scale.Width + widthOffset;
                    break;
                case MoveSizeRotateModes.RotateNW:
                    // The angle comes from the unrotated box's corner for this handle, its centre,
                    // and the raw mouse point. When FindSide reports a negative side, the angle is
                    // reflected to 360 minus it. The other three rotate cases differ only in which
                    // corner they use.
                    leftTop = hitRect.Location;
                    centerPt = new PointF(hitRect.X + hitRect.Width / 2, hitRect.Y + hitRect.Height / 2);
                    pt2 = pt;
                    _xform.Rotation = Utility.FindAngle(leftTop, centerPt, pt2);
                    // negate the right hand side to get in the proper angle quad
                    if (Utility.FindSide(leftTop, centerPt, pt2) < 0)
                        _xform.Rotation = 360 - _xform.Rotation;
                    break;
                case MoveSizeRotateModes.RotateNE:
                    // Uses the top-right corner of the unrotated box as the reference.
                    leftTop = new PointF(hitRect.Right, hitRect.Top);
                    centerPt = new PointF(hitRect.X + hitRect.Width / 2, hitRect.Y + hitRect.Height / 2);
                    pt2 = pt;
                    _xform.Rotation = Utility.FindAngle(leftTop, centerPt, pt2);
                    // negate the right hand side to get in the proper angle quad
                    if (Utility.FindSide(leftTop, centerPt, pt2) < 0)
                        _xform.Rotation = 360 - _xform.Rotation;
                    break;
                case MoveSizeRotateModes.RotateSW:
                    // Uses the bottom-left corner of the unrotated box as the reference.
                    leftTop = new PointF(hitRect.Left, hitRect.Bottom);
                    centerPt = new PointF(hitRect.X + hitRect.Width / 2, hitRect.Y + hitRect.Height / 2);
                    pt2 = pt;
                    _xform.Rotation = Utility.FindAngle(leftTop, centerPt, pt2);
                    // negate the right hand side to get in the proper angle quad
                    if (Utility.FindSide(leftTop, centerPt, pt2) < 0)
                        _xform.Rotation = 360 - _xform.Rotation;
                    break;
                case MoveSizeRotateModes.RotateSE:
                    // Uses the bottom-right corner of the unrotated box as the reference.
                    leftTop = new PointF(hitRect.Right, hitRect.Bottom);
                    centerPt = new PointF(hitRect.X + hitRect.Width / 2, hitRect.Y + hitRect.Height / 2);
                    pt2 = pt;
                    _xform.Rotation = Utility.FindAngle(leftTop, centerPt, pt2);
                    // negate the right hand side to get in the proper angle quad
                    if (Utility.FindSide(leftTop, centerPt, pt2) < 0)
                        _xform.Rotation = 360 - _xform.Rotation;
                    break;
            }

            // Update the transformation (translate, scale, rotate), in
            // that order
            // Note that we do not use the SetWorldTransform,
            // so we don't need to deal with temporarily loosing all of the
            // .NET mutable attributes
            _objectTransform.Reset();
            _objectTransform.Translate(_xform.Offset.Width, _xform.Offset.Height);
            // Rotation is held back until the centre is known. The bounds below use translate and
            // scale only. RotateAt with Append then turns the placed object about that centre in
            // client space, so a change of angle never moves the centre.
            _objectTransform.Scale(_xform.Scale.Width, _xform.Scale.Height);

            // Find the new rectangle
            hitRect =
                        Utility.PointsToRectangle(new PointF(_objectRect.Left, _objectRect.Top),
                                new PointF(_objectRect.Right, _objectRect.Bottom), _objectTransform);
            // Rotate the object around its center
            _objectTransform.RotateAt(_xform.Rotation, new PointF(hitRect.X + hitRect.Width / 2, hitRect.Y + hitRect.Height / 2), MatrixOrder.Append);

            // Invalidate the new object size and angle
            InvalidateObjectRectangle();
            
            // Update the new location
            this.Update();
        }

        /// <summary>
        /// Invoke whenever a rotation3d handle is dragged, using the given mouse position.  
        /// </summary>
        /// <param name="pt">Mouse location.</param>
        private void Rotate3DObject(PointF pt)
        {
            // Bounds a cosmetic in a 3d hit area.
            // Cosmetic 3d hit areas are: north, south, east, west, 
            // measured in image size coordinates

            // Transform the pt location from screen to image size.
            PointF[] fpt;
            // Runs the same inverse-then-offset-and-scale mapping as MoveSizeRotateObject. The
            // mouse point is expressed in the object's unrotated client frame before it is
            // compared with _rotate3DStartPoint.
            using (Matrix invTx = _objectTransform.Clone())
            {
                // "apply" the _objectTransorm to the point pt in place.
                fpt = new PointF[] { pt };

                // Map the client point into the inverted object scale
                invTx.Invert();
                invTx.TransformPoints(fpt);

                // Make a transform that will apply only the offset and
                // scale, but will not apply the rotation and skew
                invTx.Reset();
                invTx.Translate(_xform.Offset.Width, _xform.Offset.Height);
                invTx.Scale(_xform.Scale.Width, _xform.Scale.Height);

                // Transform the client point using the scale only transformation 
                invTx.TransformPoints(fpt);
                // The parameter is overwritten, so the code below only ever sees the mapped point.
                pt = fpt[0];
            }
            

            // Adjust the new rectangle and angle based on how the object
            // was hit during the mouse down
            double twist;

            // Each case warps from the _rotate3D...Source bitmaps into the live object bitmap,
            // mask and clip mask. A drag step is computed from those sources and the total travel
            // since _rotate3DStartPoint, not from the previous step's output. Each case passes its
            // own fixed direction argument.
            switch (_rotate3DMode)
            {
            case Rotate3DModes.Rotate3DN:
                // The north handle only twists when the mouse has moved down from the start point.
                // The twist is negative, scaled by Rotate3DMouseRes, and clamped to at most
                // Rotate3DMaxTwist in size.
                twist = Math.Max(-Rotate3DMaxTwist, Math.Min(0, (_rotate3DStartPoint.Y - pt.Y) / Rotate3DMouseRes));
                RasterOperations.WarpImage(_rotate3DObjectSource, _objectBitmap, _rotate3DMaskSource,
                    _objectMask, _rotate3DClipMaskSource, _objectClipMask, 90, twist, Rotate3DModes.Rotate3DN);
                // WarpImage rewrites the mask, so the bitmap's alpha is rebuilt from it and the
                // transparency follows the warped shape.
                RasterOperations.MaskToAlpha(_objectMask, _objectBitmap); // set alpha channel from new mask
                break;
            case Rotate3DModes.Rotate3DS:
                // South twists only for upward travel, giving a positive value clamped to
                // Rotate3DMaxTwist.
                twist = Math.Min(Rotate3DMaxTwist, Math.Max(0, (_rotate3DStartPoint.Y - pt.Y) / Rotate3DMouseRes));
                RasterOperations.WarpImage(_rotate3DObjectSource, _objectBitmap, _rotate3DMaskSource,
                    _objectMask, _rotate3DClipMaskSource, _objectClipMask, 90, twist, Rotate3DModes.Rotate3DS);
                RasterOperations.MaskToAlpha(_objectMask, _objectBitmap); // set alpha channel from new mask
                break;
            case Rotate3DModes.Rotate3DE:
                // East twists only when the mouse moves left of the start point. West, below,
                // twists only for rightward travel.
                twist = Math.Min(Rotate3DMaxTwist, Math.Max(0, (_rotate3DStartPoint.X - pt.X) / Rotate3DMouseRes));
                RasterOperations.WarpImage(_rotate3DObjectSource, _objectBitmap, _rotate3DMaskSource,
                    _objectMask, _rotate3DClipMaskSource, _objectClipMask, 0, twist, Rotate3DModes.Rotate3DE);
                RasterOperations.MaskToAlpha(_objectMask, _objectBitmap); // set alpha channel from new mask
                break;
            case Rotate3DModes.Rotate3DW:
                twist = Math.Min(Rotate3DMaxTwist, Math.Max(0, (pt.X - _rotate3DStartPoint.X) / Rotate3DMouseRes));
                RasterOperations.WarpImage(_rotate3DObjectSource, _objectBitmap, _rotate3DMaskSource,
                    _objectMask, _rotate3DClipMaskSource, _objectClipMask, -180, twist, Rotate3DModes.Rotate3DW);
                RasterOperations.MaskToAlpha(_objectMask, _objectBitmap); // set alpha channel from new mask
                break;
            case Rotate3DModes.Rotate3DCenter:
                // The 720x720 square is centred on the start point, so side is 720 and the divisor
                // is 716. Mouse travel is truncated to whole pixels, and mouseV is zero, so each
                // component is 3*travel/716.
                Rectangle r = new Rectangle((int)(_rotate3DStartPoint.X - 360), (int)(_rotate3DStartPoint.Y - 360), 720, 720);
                int side = Math.Min(r.Width, r.Height);
                Point ctr = new Point(r.X + side / 2, r.Y + side / 2);
                PointF mouseV = new PointF(0.0f, 0.0f);
                int dx = (int)(pt.X - _rotate3DStartPoint.X);
                int dy = (int)(pt.Y - _rotate3DStartPoint.Y);
                float ux = mouseV.X / 89.9f + 3f * dx / (side - 4);
                float uy = mouseV.Y / 89.9f + 3f * dy / (side - 4);
                float ul = (float) Math.Sqrt(ux * ux + uy * uy);
                // The drag vector is capped at unit length. Example: dx=100, dy=0 gives ux≈0.419,
                // which is kept as is. dx=300 gives about 1.257, which is normalised to 1.
                float ul1 = (ul > 1.0f) ? 1.0f : ul;

                // The zero check avoids dividing by zero when the mouse has not moved from the
                // start point.
                if (ul == 0) { ux = 0; uy = 0; } else { ux = ux * ul1 / ul; uy = uy * ul1 / ul; }

                double theta = 180 * Math.Atan2(uy, ux) / Math.PI;
                // theta is the drag direction in degrees, measured in screen axes where y points
                // down. The twist is 89.94 times the capped length, so about 37.7 for dx=100, then
                // clamped to ±Rotate3DMaxTwist.
                twist = Math.Max(-Rotate3DMaxTwist, Math.Min(Rotate3DMaxTwist, 89.94 * Math.Sqrt(ux * ux + uy * uy)));
                RasterOperations.WarpImage(_rotate3DObjectSource, _objectBitmap, _rotate3DMaskSource,
                    _objectMask, _rotate3DClipMaskSource, _objectClipMask, theta, twist, Rotate3DModes.Rotate3DCenter);
                // As in the edge cases, the alpha channel is regenerated from the freshly warped
                // mask before the area is repainted.
                RasterOperations.MaskToAlpha(_objectMask, _objectBitmap); // set alpha channel from new mask
                break;
            }
            
            // Invalidate the object size and location
            InvalidateObjectRectangle();

            // Update the new location
            this.Update();
        }       

        #endregion
    }
}
