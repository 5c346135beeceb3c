/*
 * Handles the mouse and paint work for interactive image selection and for "pull" editing of a
 * cut-out object. The mouse-move and mouse-up handlers branch on SelectionMode or PullMode and
 * update shared state such as the rubberband points, polygon vertices, _selectionRectangle, brush
 * masks and _selectionPath. Each handler invalidates the screen areas it changed and calls Update,
 * and SelectionPaintFunction then draws that state through the view Transform.
 * CreateObjectFromSelectionPath copies the selected area into _objectBitmap, _objectMask and
 * _objectOriginal, which the pull handlers edit afterwards. PullMouseDownFunction builds the
 * pickup patch that Pull stamps along each later drag segment, so it has to run before any drag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.CustomCursors;
namespace RalraTra.Unified_Core
{
    /// <summary>
    /// Summary description for DIOViewer.
    /// </summary>
    public partial class DIOViewer : UserControl
    {
        #region Selection Event Handlers
        /// <summary>
        /// Mouse positions arrive in client pixels, and most branches convert them with
        /// ClientPointToImage before storing them, so the stored selection state is in image
        /// coordinates. A branch that changes something visible invalidates both the old and the
        /// new area and then calls Update, so the change is painted during the drag rather than
        /// after it.
        /// </summary>
        void SelectionMouseMoveFunction(MouseEventArgs e)

        {
            HitTestResult htr;

            switch (SelectionMode)

            {
                case SelectionModes.RectangleSelection: // full image and rubberband
                    switch (_rectangleSelectionMode)
                    {
                        // The cross is shown only while the pointer is inside
                        // PhysicalViewRectangle. Passing Point.Empty hides it, because
                        // UpdateFullImageCrossCursor treats a zero coordinate as "no line".
                        case RectangleSelectionModes.FullImageCross:
                            if (PhysicalViewRectangle.Contains(e.Location))
                            {
                                this.Cursor = CustomCursors.GetCursor.OneByOne;
                                this.UpdateFullImageCrossCursor(e.Location);
                            }
                            else
                            {
                                this.Cursor = Cursors.Default;
                                this.UpdateFullImageCrossCursor(Point.Empty);
                            }
                            break;
                        case RectangleSelectionModes.RubberbandRectangle:
                            // The old rubberband area is invalidated before the end point moves,
                            // so the stale frame gets erased; the second call then covers the new
                            // frame.
                            this.InvalidateImageRectangle(Utility.PointsToRectangle(_rubberbandStartPoint, _rubberbandEndPoint));
                            _rubberbandEndPoint = this.ClientPointToImage(e.Location);
                            this.InvalidateImageRectangle(Utility.PointsToRectangle(_rubberbandStartPoint, _rubberbandEndPoint));
                            this.Update();
                            break;
                    }
                    break;

                case SelectionModes.RectangleAdjustment:       // adjusting rectangle (move or resize)
                    if (e.Button == MouseButtons.None)
                    {    // mouse move w/o button - check for hit on handle or line

                        // With no button held, the hit test runs in client coordinates. For that,
                        // the selection rectangle's corners are mapped through Transform into the
                        // same space as e.X and e.Y, and the resulting cursor shows which handle
                        // or edge a drag would grab.
                        htr = HitTestPoint(
                            new PointF(e.X, e.Y),
                            Utility.PointsToRectangle(new PointF(_selectionRectangle.Left, _selectionRectangle.Top), new PointF(_selectionRectangle.Right, _selectionRectangle.Bottom), this.Transform),
                            false);
                        this.Cursor = this.GetAdjustRectangleCursorFromHitTest(htr);
                    }
                    else if (e.Button == MouseButtons.Left)
                    {      // button pressed
                        // A left drag moves or resizes the rectangle according to
                        // _rectangleAdjustmentMode; SelectionMouseUpFunction sets that mode back
                        // to None.
                        this.AdjustSelectionRectangleToNewPoint(this.ClientPointToImage(e.Location));
                    }
                    break;

                case SelectionModes.PolygonSelection:          // moving in polygon selection mode

                    // Once at least one vertex is placed, the preview path is rebuilt from the
                    // placed vertices plus the pointer as a temporary last vertex, and then
                    // closed. For example, vertices (0,0) and (10,0) with the pointer at (10,10)
                    // give a three-point array.
                    if (_polygonSelectionPoints.Count > 0)
                    {
                        this.Cursor = Cursors.Cross;
                        // GetBounds with Transform and _framePen returns client bounds that
                        // include the pen width, and inflating them by 2 covers the edge pixels.
                        // The old bounds are invalidated before the rebuild and the new bounds
                        // after it.
                        var rect = _selectionPath.GetBounds(Transform, _framePen);
                        rect.Inflate(2.0F, 2.0F);
                        this.Invalidate(Rectangle.Ceiling(rect));
                        _rubberbandEndPoint = this.ClientPointToImage(e.Location);
                        var arr = new PointF[_polygonSelectionPoints.Count + 1];
                        _polygonSelectionPoints.CopyTo(arr);
                        arr[arr.Length - 1] = _rubberbandEndPoint;
                        _selectionPath.Reset();
                        _selectionPath.AddLines(arr);
                        _selectionPath.CloseFigure();
                        rect = _selectionPath.GetBounds(Transform, _framePen);
                        rect.Inflate(2.0F, 2.0F);
                        this.Invalidate(Rectangle.Ceiling(rect));
                        this.Update();
                    }
                    else
                    {
                        // Before the first vertex exists, only the cursor changes: a cross over
                        // the image view and the default cursor elsewhere.
                        if (PhysicalViewRectangle.Contains(e.Location))
                            this.Cursor = Cursors.Cross;
                        else
                            this.Cursor = Cursors.Default;
                    }
                    break;
                case SelectionModes.CutSelection:
                case SelectionModes.UnCutSelection:
                    // In the brush modes, a move with no button only shows the brush-shaped
                    // cursor. A left drag paints one segment into _selectionMask: UnCutSelection
                    // uses _maskDrawPen and CutSelection uses _maskErasePen.
                    if (e.Button == MouseButtons.None)
                    {
                        this.Cursor = GetPenCursor(this._brushType, this._brushSize);
                    }
                    else if (e.Button == MouseButtons.Left)          // dragging to draw on mask
                    {
                        _drawEndPoint = this.ClientPointToImage(e.Location);
                        this.DrawOnImage(this._selectionMask, this._brushType,
                            this.SelectionMode == SelectionModes.UnCutSelection ? this._maskDrawPen : this._maskErasePen,
                            _drawStartPoint, _drawEndPoint);

                        // The selection path is regenerated from the whole mask after every
                        // segment, so the overlay always follows the mask.
                        RasterOperations.MaskToPath(_selectionMask, _selectionPath);
                        this.InvalidateBrushStroke(_brushType, _brushSize, _drawStartPoint, _drawEndPoint);
                        this.Update();
                        // Moving the start point to the end point makes the next move continue
                        // from here, which keeps the stroke one connected line.
                        _drawStartPoint = _drawEndPoint;
                    }
                    break;
                // Both split modes share the rectangle-adjustment handling exactly: hit testing
                // with no button, and resizing or moving on a left drag.
                case SelectionModes.SplitHorizontalAdjustment:   // adjusting rectangle (move or resize)
                case SelectionModes.SplitVerticalAdjustment:   // adjusting rectangle (move or resize)
                    if (e.Button == MouseButtons.None)
                    {    // mouse move w/o button - check for hit on handle or line

                        htr = HitTestPoint(
                            new PointF(e.X, e.Y),
                            Utility.PointsToRectangle(new PointF(_selectionRectangle.Left, _selectionRectangle.Top), new PointF(_selectionRectangle.Right, _selectionRectangle.Bottom), this.Transform),
                            false);
                        this.Cursor = this.GetAdjustRectangleCursorFromHitTest(htr);
                    }
                    else if (e.Button == MouseButtons.Left)
                    {      // button pressed
                        this.AdjustSelectionRectangleToNewPoint(this.ClientPointToImage(e.Location));
                    }
                    break;
            }
        }

        /// <summary>
        /// Ends a drag. Resetting _rectangleAdjustmentMode to None makes later buttonless moves
        /// only hit-test, and setting Cursor.Clip to Rectangle.Empty releases any confinement of
        /// the cursor. Rectangle and polygon selection need nothing here.
        /// </summary>
        void SelectionMouseUpFunction()
        {
            switch (this.SelectionMode)
            {
                case SelectionModes.RectangleSelection:
                    break;

                case SelectionModes.RectangleAdjustment:
                    if (this._rectangleAdjustmentMode != RectangleAdjustmentModes.None)
                    {
                        this._rectangleAdjustmentMode = RectangleAdjustmentModes.None;
                        Cursor.Clip = Rectangle.Empty;
                    }
                    break;

                case SelectionModes.PolygonSelection:
                    break;

                case SelectionModes.CutSelection:
                case SelectionModes.UnCutSelection:
                    // The brush modes release the cursor confinement every time, without checking
                    // any adjustment mode.
                    Cursor.Clip = Rectangle.Empty;
                    break;

                case SelectionModes.SplitHorizontalAdjustment:
                case SelectionModes.SplitVerticalAdjustment:
                    if (this._rectangleAdjustmentMode != RectangleAdjustmentModes.None)
                    {
                        this._rectangleAdjustmentMode = RectangleAdjustmentModes.None;
                        Cursor.Clip = Rectangle.Empty;
                    }
                    break;
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Maps the corners of _objectRect through _objectTransform first and then through the view
        /// Transform, so the object's placement is applied in image space before conversion to
        /// client space. It fills a polygon rather than a rectangle because the transforms may
        /// rotate or skew the corners.
        /// </summary>
        void PaintSelectionOverlay(PaintEventArgs e)
        {
            PointF[] arr = new PointF[]
            {
                new PointF(_objectRect.Left, _objectRect.Top),
                new PointF(_objectRect.Right, _objectRect.Top),
                new PointF(_objectRect.Right, _objectRect.Bottom),
                new PointF(_objectRect.Left, _objectRect.Bottom),
            };
            this._objectTransform.TransformPoints(arr);
            this.Transform.TransformPoints(arr);
            e.Graphics.FillPolygon(_overlaySelectionBrush, arr);
        }

        /// <summary>
        /// Clones _selectionPath so the stored path stays in image coordinates while the copy is
        /// moved to client space. The method narrows the clip to the selection and fills the whole
        /// view, which paints only the selected area. The narrowed clip stays on e.Graphics after
        /// the method returns.
        /// </summary>
        void PaintViewportOverlay(PaintEventArgs e)
        {
            using (var path = (GraphicsPath)_selectionPath.Clone())
            {
                path.Transform(this.Transform);
                var r = e.Graphics.Clip;
                r.Intersect(path);
                e.Graphics.Clip = r;
                e.Graphics.FillRectangle(_viewportBrush, this.PhysicalViewRectangle);
            }
        }

        /// <summary>
        /// physicalviewRect is the client rectangle of the image view. Each mode draws its own
        /// selection feedback on top of the already painted image.
        /// </summary>
        void SelectionPaintFunction(PaintEventArgs e, Rectangle physicalviewRect)
        {
            switch (this.SelectionMode)
            {
                // mode 1 - rectangular selection by dragging
                case SelectionModes.RectangleSelection:
                    switch (this._rectangleSelectionMode)
                    {
                        case RectangleSelectionModes.FullImageCross:
                            // _fullImageCrossPoint comes from e.Location, so it is already in
                            // client coordinates. Each line spans the full width or height of the
                            // view.
                            e.Graphics.DrawLine(_dimFramePen, physicalviewRect.Left, this._fullImageCrossPoint.Y, physicalviewRect.Right, this._fullImageCrossPoint.Y);
                            e.Graphics.DrawLine(_dimFramePen, this._fullImageCrossPoint.X, physicalviewRect.Top, this._fullImageCrossPoint.X, physicalviewRect.Bottom);
                            break;
                        case RectangleSelectionModes.RubberbandRectangle:
                            // The rubberband end points are stored in image coordinates;
                            // PointsToRectangle with Transform turns them into the client
                            // rectangle that is drawn.
                            var r1 = Utility.PointsToRectangle(_rubberbandStartPoint, _rubberbandEndPoint, this.Transform);
                            e.Graphics.DrawRectangle(_framePen, r1.X, r1.Y, r1.Width, r1.Height);
                            break;
                    }
                    break;

                // Dims everything outside the selection rectangle, or only the inside when
                // _inverseSelection is true. The original clip is restored before the frame is
                // drawn, so the frame itself is not clipped away.
                case SelectionModes.RectangleAdjustment:
                    var frect = Utility.PointsToRectangle(new PointF(_selectionRectangle.Left, _selectionRectangle.Top), new PointF(_selectionRectangle.Right, _selectionRectangle.Bottom), this.Transform);
                    var origClip = e.Graphics.Clip;
                    using (var newClip = origClip.Clone())
                    {
                        if (this._inverseSelection)
                            newClip.Intersect(frect);
                        else
                            newClip.Exclude(frect);
                        e.Graphics.Clip = newClip;
                        // paint viewport overlay region
                        e.Graphics.FillRectangle(_overlaySelectionBrush, physicalviewRect);
                        e.Graphics.Clip = origClip;
                    }
                    e.Graphics.DrawRectangle(_framePen, frect.X, frect.Y, frect.Width, frect.Height);
                    break;

                // DrawLines draws an open polyline through the vertices and the pointer, with no
                // closing segment, while the path used for invalidation during mouse moves is
                // closed.
                case SelectionModes.PolygonSelection:
                    if (_polygonSelectionPoints.Count > 0)
                    {
                        var arr = new PointF[_polygonSelectionPoints.Count + 1];
                        _polygonSelectionPoints.CopyTo(arr);
                        arr[arr.Length - 1] = _rubberbandEndPoint;
                        this.Transform.TransformPoints(arr);
                        e.Graphics.DrawLines(_framePen, arr);
                    }
                    break;

                // Uses the same dimming rule as the rectangle modes, but the clip comes from the
                // painted mask path. The narrowed clip stays on e.Graphics when this branch ends.
                case SelectionModes.CutSelection:
                case SelectionModes.UnCutSelection:
                    using (var region = (GraphicsPath)_selectionPath.Clone())
                    {
                        region.Transform(this.Transform);
                        var origClip1 = e.Graphics.Clip;
                        if (this._inverseSelection)
                            origClip1.Intersect(region);
                        else
                            origClip1.Exclude(region);
                        e.Graphics.Clip = origClip1;
                        // paint viewport overlay region
                        e.Graphics.FillRectangle(_overlaySelectionBrush, physicalviewRect);
                    }
                    break;

                // Same as the brush modes, but the shape comes from _whitenPath.
                case SelectionModes.WhitenAutoDetect:
                    using (var whitenRegion = (GraphicsPath)_whitenPath.Clone())
                    {
                        whitenRegion.Transform(this.Transform);
                        var origClip3 = e.Graphics.Clip;
                        if (this._inverseSelection)
                            origClip3.Intersect(whitenRegion);
                        else
                            origClip3.Exclude(whitenRegion);
                        e.Graphics.Clip = origClip3;
                        // paint viewport overlay region
                        e.Graphics.FillRectangle(_overlaySelectionBrush, physicalviewRect);
                    }
                    break;

                // The split modes paint exactly like RectangleAdjustment: the overlay goes outside
                // the rectangle (or inside when inverted), followed by an unclipped frame.
                case SelectionModes.SplitHorizontalAdjustment:
                case SelectionModes.SplitVerticalAdjustment:
                    var frect2 = Utility.PointsToRectangle(new PointF(_selectionRectangle.Left, _selectionRectangle.Top), new PointF(_selectionRectangle.Right, _selectionRectangle.Bottom), this.Transform);
                    var origClip2 = e.Graphics.Clip;
                    using (var newClip2 = origClip2.Clone())
                    {
                        if (this._inverseSelection)
                            newClip2.Intersect(frect2);
                        else
                            newClip2.Exclude(frect2);
                        e.Graphics.Clip = newClip2;
                        e.Graphics.FillRectangle(_overlaySelectionBrush, physicalviewRect);
                        e.Graphics.Clip = origClip2;
                    }
                    e.Graphics.DrawRectangle(_framePen, frect2.X, frect2.Y, frect2.Width, frect2.Height);
                    break;
            }
        }

        /// <summary>
        /// A coordinate of 0 means "line not shown", so a line lying exactly at client x or y 0 is
        /// neither drawn nor erased. For each axis the method invalidates a thin strip around the
        /// old line, stores the new coordinate, and invalidates a strip around the new line.
        /// </summary>
        void UpdateFullImageCrossCursor(Point newPoint)
        {
            var rect = this.PhysicalViewRectangle;
            RectangleF dirty = Rectangle.Empty;
            // invalidate old cross location if it was in view
            if (this._fullImageCrossPoint.Y != Point.Empty.Y)
            {
                // Example: with Y=100 and a view at Left=10, Width=200, the strip starts as
                // (10,100,200,0). Inflate(0,1) makes it (10,99,200,2), and Inflate(2,2) makes it
                // (8,97,204,6), which is wide enough to hold the dim pen line.
                dirty = new RectangleF(
                    rect.Left,
                    this._fullImageCrossPoint.Y,
                    rect.Width,
                    0
                    );
                dirty.Inflate(0, 1);
                dirty.Inflate(2, 2);
                this.Invalidate(Rectangle.Ceiling(dirty));
            }

            // draw new cross if in view
            this._fullImageCrossPoint.Y = newPoint.Y;
            if (this._fullImageCrossPoint.Y != Point.Empty.Y)
            {
                dirty = new RectangleF(
                    rect.Left,
                    this._fullImageCrossPoint.Y,
                    rect.Width,
                    0
                    );
                dirty.Inflate(0, 1);
                dirty.Inflate(2, 2);
                this.Invalidate(Rectangle.Ceiling(dirty));
            }
            // The horizontal line is repainted here, before the vertical strips are queued.
            this.Update();

            // do the same for the x line
            if (this._fullImageCrossPoint.X != Point.Empty.X)
            {
                dirty = new RectangleF(
                    this._fullImageCrossPoint.X,
                    rect.Top,
                    0,
                    rect.Height
                    );
                dirty.Inflate(1, 0);
                dirty.Inflate(2, 2);
                this.Invalidate(Rectangle.Ceiling(dirty));
            }
            this._fullImageCrossPoint.X = newPoint.X;
            if (this._fullImageCrossPoint.X != Point.Empty.X)
            {
                dirty = new RectangleF(
                    this._fullImageCrossPoint.X,
                    rect.Top,
                    0,
                    rect.Height
                    );
                dirty.Inflate(1, 0);
                dirty.Inflate(2, 2);
                this.Invalidate(Rectangle.Ceiling(dirty));
            }
            this.Update();
        }
        #endregion

        #region Sizing and Moving
        /// <summary>
        /// pt is in image coordinates. The old and new rectangles are both invalidated, so the
        /// previous frame and overlay get repainted.
        /// </summary>
        void AdjustSelectionRectangleToNewPoint(PointF pt)
        {
            this.InvalidateImageRectangle(_selectionRectangle);
            switch (_rectangleAdjustmentMode)
            {
                case RectangleAdjustmentModes.Move:
                    // Move keeps the size and places the top-left at the pointer minus the offset
                    // at which the rectangle was grabbed, clamped between 0 and imageWidth−width.
                    // Example: image 500 wide, rectangle 100 wide, pt.X 480, offset 20 gives 460,
                    // clamped to 400.
                    _selectionRectangle.X = Math.Min(Math.Max(pt.X - _moveObjectOffset.Width, 0F), _dio.ProcessedImage.Width - _selectionRectangle.Width);
                    _selectionRectangle.Y = Math.Min(Math.Max(pt.Y - _moveObjectOffset.Height, 0F), _dio.ProcessedImage.Height - _selectionRectangle.Height);
                    break;
                // The north edge is clamped between 0 and Bottom−2, so the height never drops
                // below 2 and the bottom stays fixed. Example: Top 50, Height 100, pt.Y 30 gives
                // Height 120 and Y 30.
                case RectangleAdjustmentModes.SizeN:
                    pt.Y = Math.Min(Math.Max(pt.Y, 0F), _selectionRectangle.Bottom - 2);
                    _selectionRectangle.Height = _selectionRectangle.Height + _selectionRectangle.Top - pt.Y;
                    _selectionRectangle.Y = pt.Y;
                    break;
                case RectangleAdjustmentModes.SizeE:
                    // Max is applied last, so the two-pixel minimum width wins over the image
                    // bound. Example: Left 50, pt.X 700, image 600 wide gives pt.X 600 and Width
                    // 550.
                    pt.X = Math.Max(Math.Min(pt.X, _dio.ProcessedImage.Width), _selectionRectangle.Left + 2);
                    _selectionRectangle.Width = pt.X - _selectionRectangle.Left;
                    break;
                case RectangleAdjustmentModes.SizeS:
                    // The south edge mirrors the east one: it is kept between Top+2 and the image
                    // height, and the top stays fixed.
                    pt.Y = Math.Max(Math.Min(pt.Y, _dio.ProcessedImage.Height), _selectionRectangle.Top + 2);
                    _selectionRectangle.Height = pt.Y - _selectionRectangle.Top;
                    break;
                case RectangleAdjustmentModes.SizeW:
                    // The west edge mirrors the north one: it is clamped between 0 and Right−2, so
                    // the width grows by as much as the left edge moves left.
                    pt.X = Math.Min(Math.Max(pt.X, 0F), _selectionRectangle.Right - 2);
                    _selectionRectangle.Width = _selectionRectangle.Width + _selectionRectangle.Left - pt.X;
                    _selectionRectangle.X = pt.X;
                    break;
                // Each corner mode applies the vertical edge rule first and then the horizontal
                // one. The two axes touch separate fields, so the order does not change the
                // result.
                case RectangleAdjustmentModes.SizeNE:
                    pt.Y = Math.Min(Math.Max(pt.Y, 0F), _selectionRectangle.Bottom - 2);
                    _selectionRectangle.Height = _selectionRectangle.Height + _selectionRectangle.Top - pt.Y;
                    _selectionRectangle.Y = pt.Y;
                    pt.X = Math.Max(Math.Min(pt.X, _dio.ProcessedImage.Width), _selectionRectangle.Left + 2);
                    _selectionRectangle.Width = pt.X - _selectionRectangle.Left;
                    break;
                case RectangleAdjustmentModes.SizeNW:
                    pt.Y = Math.Min(Math.Max(pt.Y, 0F), _selectionRectangle.Bottom - 2);
                    _selectionRectangle.Height = _selectionRectangle.Height + _selectionRectangle.Top - pt.Y;
                    _selectionRectangle.Y = pt.Y;
                    pt.X = Math.Min(Math.Max(pt.X, 0F), _selectionRectangle.Right - 2);
                    _selectionRectangle.Width = _selectionRectangle.Width + _selectionRectangle.Left - pt.X;
                    _selectionRectangle.X = pt.X;
                    break;
                case RectangleAdjustmentModes.SizeSW:
                    pt.Y = Math.Max(Math.Min(pt.Y, _dio.ProcessedImage.Height), _selectionRectangle.Top + 2);
                    _selectionRectangle.Height = pt.Y - _selectionRectangle.Top;
                    pt.X = Math.Min(Math.Max(pt.X, 0F), _selectionRectangle.Right - 2);
                    _selectionRectangle.Width = _selectionRectangle.Width + _selectionRectangle.Left - pt.X;
                    _selectionRectangle.X = pt.X;
                    break;
                case RectangleAdjustmentModes.SizeSE:
                    pt.Y = Math.Max(Math.Min(pt.Y, _dio.ProcessedImage.Height), _selectionRectangle.Top + 2);
                    _selectionRectangle.Height = pt.Y - _selectionRectangle.Top;
                    pt.X = Math.Max(Math.Min(pt.X, _dio.ProcessedImage.Width), _selectionRectangle.Left + 2);
                    _selectionRectangle.Width = pt.X - _selectionRectangle.Left;
                    break;
            }
            this.InvalidateImageRectangle(_selectionRectangle);
            this.Update();
        }
        #endregion

        /// <summary>
        /// After this call _selectionPath is in object-local coordinates: it is translated so its
        /// bounding box starts at the origin. The int casts drop fractional width and height, and a
        /// path with zero bounds makes the Bitmap constructor throw ArgumentException.
        /// </summary>
        void CreateObjectFromSelectionPath()
        {
            // crop based on bounds of selected path
            _objectRect = _selectionPath.GetBounds();
            using (Matrix translateMatrix = new Matrix())
            {
                translateMatrix.Translate(-_objectRect.X, -_objectRect.Y);
                _selectionPath.Transform(translateMatrix);
            }
            Utility.SafeDispose(_objectMask);
            // The mask is black with the path filled white. _objectClipMask starts as an exact
            // copy of it.
            _objectMask = new Bitmap((int)_objectRect.Width, (int)_objectRect.Height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(_objectMask))
            {
                g.Clear(Color.Black);
                g.FillPath(Brushes.White, _selectionPath);
            }
            Utility.SafeDispose(_objectClipMask);
            _objectClipMask = (Bitmap)_objectMask.Clone();
            Utility.SafeDispose(_objectBitmap);
            _objectBitmap = new Bitmap((int)_objectRect.Width, (int)_objectRect.Height, PixelFormat.Format32bppArgb);
            // DrawImage with a source rectangle copies only the _objectRect area of the processed
            // image, placed at 0,0 of the object bitmap. The temporary GDI+ bitmap is disposed
            // right after drawing.
            using (Graphics g = Graphics.FromImage(_objectBitmap))
            using (Bitmap bitmap = _dio.ProcessedImage.CreateGdiPlusBitmap())
                g.DrawImage(bitmap, 0, 0, _objectRect, GraphicsUnit.Pixel);

            // apply the selection mask as alpha channel
            RasterOperations.MaskToAlpha(_objectMask, _objectBitmap);

            // preserve original image fragment
            Utility.SafeDispose(_objectOriginal);
            // Keeps a copy of the masked fragment; the Erase pull later restores pixels from this
            // copy.
            _objectOriginal = (Bitmap)_objectBitmap.Clone();

            _selectionOverlayShown = false;
        }

        #region Polygon and Rectangle Paths
        /// <summary>
        /// Builds a closed path from the placed vertices. With no vertices the existing path stays
        /// as it is.
        /// </summary>
        void CreateSelectionPathFromPolygon()
        {
            if (_polygonSelectionPoints.Count > 0)
            {
                _selectionPath.Reset();
                _selectionPath.AddLines(_polygonSelectionPoints.ToArray());
                _selectionPath.CloseFigure();
            }
        }

        /// <summary>
        /// An empty rectangle leaves _selectionPath unchanged rather than clearing it.
        /// </summary>
        void CreateSelectionPathFromRectangle()
        {
            if (_selectionRectangle != RectangleF.Empty)
            {
                _selectionPath.Reset();
                _selectionPath.AddRectangle(_selectionRectangle);
                _selectionPath.CloseFigure();
            }
        }
        #endregion

        #region old stuff
        /// <summary>
        /// Returns all selection state to none. The two paths are Reset instead of replaced, so the
        /// same GraphicsPath objects stay in use. _selectionMask is disposed before it is set to
        /// null.
        /// </summary>
        void ResetSelection()
        {
            _selectionMode = SelectionModes.None;
            _rectangleSelectionMode = RectangleSelectionModes.None;
            _rectangleAdjustmentMode = RectangleAdjustmentModes.None;

            Utility.SafeDispose(_selectionMask);
            _selectionMask = null;
            _whitenMask = null;
            _selectionPath.Reset();
            _whitenPath.Reset();
            _selectionOverlayShown = false;
            _dontResetSelectionMask = false;

            _rubberbandStartPoint = PointF.Empty;
            _rubberbandEndPoint = PointF.Empty;
            _polygonSelectionPoints.Clear();
            _selectionRectangle = RectangleF.Empty;
        }
        #endregion

        /// <summary>
        /// Handlers are stored in the _pullModeChanged delegate field, which the PullMode setter
        /// invokes.
        /// </summary>
        public event EventHandler PullModeChanged
        {
            add { _pullModeChanged += value; }
            remove { _pullModeChanged -= value; }
        }

        #region Pull Events

        /// <summary>
        /// Setting the current value again does nothing and raises no event. Any value other than
        /// None forces CosmeticMode to Pull and shows the brush cursor, while setting None leaves
        /// CosmeticMode alone. The event fires after the field changes, so handlers read the new
        /// mode.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PullModes PullMode
        {
            get { return _pullMode; }
            set
            {
                if (value == _pullMode) return;
                if (value != PullModes.None)
                {
                    if (this.CosmeticMode != CosmeticModes.Pull)
                        this.CosmeticMode = CosmeticModes.Pull;
                    this.Cursor = GetPenCursor(_brushType, _brushSize);
                }
                _pullMode = value;
                if (this._pullModeChanged != null)
                    this._pullModeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A left press prepares a stroke: it creates the mask pens, confines the cursor to
        /// ImageClipRect and records the start point in image coordinates. A right press toggles
        /// between Pull and Erase.
        /// </summary>
        private void PullMouseDownFunction(MouseEventArgs e)
        {
            // ignore if cosmetic mode is not pull
            if (PullMode == PullModes.None) return;

            if (e.Button == MouseButtons.Left)
            {
                CreateMaskPens();
                Cursor.Clip = this.ImageClipRect;
                _drawStartPoint = this.ClientPointToImage(e.Location);
                if (_pullMode == PullModes.Pull)
                {
                    // In Pull mode the pickup patch is a square one pen width across, centred on
                    // the start point and cut to the image bounds. Example: pen width 20 at (5,50)
                    // gives (−5,40,20,20), cut to (0,40,15,20), so near an edge the patch shrinks
                    // and is off-centre.
                    float penwidth = GetPenWidth(_brushType, _brushSize);
                    RectangleF rect = new RectangleF(_drawStartPoint, SizeF.Empty);
                    rect.Inflate(penwidth / 2, penwidth / 2);
                    rect.Intersect(new RectangleF(0, 0, _dio.ProcessedImage.Width, _dio.ProcessedImage.Height));
                    Rectangle r = Rectangle.Round(rect);

                    // create bitmaps for mask and pickup region
                    Utility.SafeDispose(_pullSource);
                    Utility.SafeDispose(_pullMask);
                    _pullSource = new Bitmap(r.Width, r.Height, PixelFormat.Format32bppArgb);
                    _pullMask = new Bitmap(r.Width, r.Height, PixelFormat.Format24bppRgb);
                    RasterOperations.CopyImageWithSourceOffset(_objectBitmap, this._pullSource, r.Location);
                    // Setting full alpha makes every copied pixel opaque, whatever the object's
                    // own mask was.
                    RasterOperations.SetAlpha(_pullSource, 255);
                    using (Graphics g = Graphics.FromImage(_pullMask))
                        g.Clear(Color.Black);
                    // The pull mask is black with a single brush dab at its centre (integer halves
                    // of its size). Pull later uses it to shape each stamped copy.
                    DrawOnImage(_pullMask,
                        _brushType, _maskDrawPen,
                        new PointF(_pullMask.Width / 2, _pullMask.Height / 2),
                        new PointF(_pullMask.Width / 2, _pullMask.Height / 2)
                        );

                }
                // The undo point is saved before any pixel changes. Calling the move handler with
                // this same event then applies a zero-length stroke, so a click without movement
                // still has an effect.
                AddCosmeticUndo();
                this.DIOViewer_MouseMove(this, e);
            }
            else if (e.Button == MouseButtons.Right)
                this.PullMode = (this.PullMode == PullModes.Pull ? PullModes.Erase : PullModes.Pull);
        }

        /// <summary>
        /// With no button the method only refreshes the brush cursor. A left drag applies one
        /// segment from _drawStartPoint to the pointer, in image coordinates.
        /// </summary>
        private void PullMouseMoveFunction(MouseEventArgs e)
        {
            // ignore if pull mode is not selected
            if (PullMode == PullModes.None)
                return;

            if (e.Button == MouseButtons.None)
            {
                this.Cursor = this.GetPenCursor(_brushType, _brushSize);
            }
            else if (e.Button == MouseButtons.Left)     // drag while left button is pressed - pickup or erase
            {

                _drawEndPoint = ClientPointToImage(e.Location);
                // tempMask matches the object size and starts black, so only the current segment
                // is marked in it.
                using (Bitmap tempMask = new Bitmap((int)_objectRect.Width, (int)_objectRect.Height, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(tempMask))
                    {
                        g.Clear(Color.Black);
                    }

                    // mouse has moved while left button is pressed
                    if (_pullMode == PullModes.Erase)
                    {
                        // Erase takes the stroke out of _objectMask, puts the original pixels
                        // under the stroke back from _objectOriginal, and then reapplies the mask
                        // as alpha.
                        DrawOnImage(_objectMask, _brushType, _maskErasePen, _drawStartPoint, _drawEndPoint);
                        DrawOnImage(tempMask, _brushType, _maskDrawPen, _drawStartPoint, _drawEndPoint);
                        RasterOperations.CopyImageWithMask(_objectOriginal, this._objectBitmap, tempMask);
                        RasterOperations.MaskToAlpha(_objectMask, _objectBitmap);
                    }
                    else
                    {
                        // Pull adds the stroke to _objectMask, stamps the pickup patch along the
                        // segment, and then reapplies the mask as alpha.
                        DrawOnImage(_objectMask, _brushType, _maskDrawPen, _drawStartPoint, _drawEndPoint);
                        this.Pull(_drawStartPoint, _drawEndPoint);
                        RasterOperations.MaskToAlpha(_objectMask, _objectBitmap);
                    }
                }
                this.InvalidateBrushStroke(_brushType, _brushSize, _drawStartPoint, _drawEndPoint);
                this.Update();
                // The end point becomes the next start, so consecutive moves form one continuous
                // stroke.
                _drawStartPoint = _drawEndPoint;
            }
        }

        /// <summary>
        /// Both points are moved back by half the patch size (integer halves), which centres the
        /// patch on the stroke. The segment is then walked in n equal steps, where n is the larger
        /// of |dx| and |dy| truncated, giving n+1 stamps about one pixel apart along the major
        /// axis.
        /// </summary>
        private void Pull(PointF a, PointF b)
        {
            a.X -= _pullSource.Width / 2;
            a.Y -= _pullSource.Height / 2;
            b.X -= _pullSource.Width / 2;
            b.Y -= _pullSource.Height / 2;

            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double x = a.X;
            double y = a.Y;
            // Example: shifted a=(10,10) and b=(14,12) give n=4 and steps of (1,0.5), so stamps
            // land at (10,10),(11,10),(12,11),(13,11),(14,12). A move shorter than one pixel gives
            // n=0 and a single stamp.
            int xInc = (int)Math.Abs(dx);
            int yInc = (int)Math.Abs(dy);
            int n = Math.Max(xInc, yInc);

            RasterOperations.CopyImageWithDestinationOffsetAndMask(_pullSource, this._objectBitmap,
                new Point((int)x, (int)y), _pullMask);
            if (n > 0)
            {
                dx = dx / n;
                dy = dy / n;
                for (int i = 0; i < n; i++)
                {
                    x += dx;
                    y += dy;
                    // The (int) casts truncate toward zero, so negative positions round up rather
                    // than down.
                    RasterOperations.CopyImageWithDestinationOffsetAndMask(_pullSource, this._objectBitmap,
                        new Point((int)x, (int)y), _pullMask);
                }
            }
        }
        #endregion
    }
}
