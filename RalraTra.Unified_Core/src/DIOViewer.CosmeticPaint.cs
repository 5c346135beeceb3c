/*
 * Implements the cosmetic editing layer of the viewer control: it hit-tests a rectangle and its
 * outer handles, routes mouse and paint events by CosmeticMode, draws brush strokes onto bitmaps,
 * and asks for repaint of only the screen areas that changed. The state shared between methods is
 * a floating object: _objectBitmap placed at _objectRect in image space and moved by
 * _objectTransform, which is then mapped to client space by the control's Transform.
 * CreateTransparentObject builds that object from the whole processed image, and CommitCosmetic
 * later merges it back into _dio.ProcessedImage. CommitCosmetic, ClearCosmeticCommit and
 * RestoreCosmeticCommit are meant to run in that order, passing the image between _commitBackup
 * and _clearCommitBackup.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using RalraTra.Unified_Core.Properties;
using Leadtools;
using Leadtools.ImageProcessing;
using Leadtools.ImageProcessing.Color;
using RalraTra.Unified_Core.CustomCursors;

namespace RalraTra.Unified_Core
{
    public partial class DIOViewer : UserControl
    {
        /// <summary>
        /// Classifies a point against a rectangle, checking in order: outside, center, inside,
        /// edges, corners, then (only with testHandles) the handle tips beyond the rectangle. The
        /// order matters because the zones overlap, and the first one that contains the point wins.
        /// </summary>
        public static HitTestResult HitTestPoint(PointF pt, RectangleF rect, bool testHandles)
        {
            // Defaults are a 4-unit band on each side of an edge and a 6-unit half-size for the
            // center grip; both shrink for small rectangles so the zones still fit.
            float rectInflation = 4f;
            float gonRadius = 6f;
            // Example: a rectangle 9 wide gets a band of 3; a rectangle 2 wide would get 0.67,
            // which is raised to 1.
            if (12f > rect.Width)
            {
                rectInflation = (float)Math.Max(1, rect.Width / 3);
            }
            else if (12f > rect.Height)
            {
                rectInflation = (float)Math.Max(1, rect.Height / 3);
            }
            // Example: width 14 gives a center half-size of (14 - 8) / 2 = 3; width 8 or less
            // gives 1.
            if (20f > rect.Width)
            {
                gonRadius = (float)Math.Max(1, (rect.Width - 8) / 2);
            }
            else if (12f > rect.Height)
            {
                gonRadius = (float)Math.Max(1, (rect.Height - 8) / 2);
            }


            RectangleF gr = rect;
            // With handles enabled the outer limit grows by 29 units so the tips beyond the edges
            // can still be reached.
            if (testHandles)
            {
                gr.Inflate(29f, 29f);
            }
            else
            {
                gr.Inflate(rectInflation, rectInflation);
            }
            if (!gr.Contains(pt))
            {
                return HitTestResult.Outside;
            }

            // The center zone is a square around the midpoint with half-size gonRadius +
            // rectInflation (10 by default, so 20 by 20). It is tested before Inside so a click
            // near the middle selects the center grip.
            gr = new RectangleF(rect.Left + rect.Width / 2,
                rect.Top + rect.Height / 2,
                0, 0);
            gr.Inflate(gonRadius, gonRadius);
            gr.Inflate(rectInflation, rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.Center;
            }

            // The inside zone is the rectangle shrunk by the band on every side, so points near an
            // edge fall through to the edge and corner tests.
            gr = rect;
            gr.Inflate(-rectInflation, -rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.Inside;
            }

            // Each edge band is 2 * rectInflation thick and is shortened by rectInflation at both
            // ends, so the ends are left to the corner squares tested next.
            gr = new RectangleF(rect.X, rect.Y,
                rect.Width, 0);
            gr.Inflate(-rectInflation, rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.North;
            }

            gr = new RectangleF(rect.X, rect.Bottom,
                rect.Width, 0);
            gr.Inflate(-rectInflation, rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.South;
            }

            gr = new RectangleF(rect.Right, rect.Y,
                0, rect.Height);
            gr.Inflate(rectInflation, -rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.East;
            }

            gr = new RectangleF(rect.X, rect.Y, 0, rect.Height);
            gr.Inflate(rectInflation, -rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.West;
            }

            // Corner squares are 2 * rectInflation wide and centered on each corner.
            gr = new RectangleF(rect.Right, rect.Y, 0, 0);
            gr.Inflate(rectInflation, rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.NorthEast;
            }

            gr = new RectangleF(rect.X, rect.Y, 0, 0);
            gr.Inflate(rectInflation, rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.NorthWest;
            }

            gr = new RectangleF(rect.Right, rect.Bottom, 0, 0);
            gr.Inflate(rectInflation, rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.SouthEast;
            }

            gr = new RectangleF(rect.X, rect.Bottom, 0, 0);
            gr.Inflate(rectInflation, rectInflation);
            if (gr.Contains(pt))
            {
                return HitTestResult.SouthWest;
            }

            // Handle tips sit HandleLength beyond each edge midpoint and are hit within an 8 by 8
            // box.
            if (testHandles)
            {
                gr = new RectangleF(rect.X + rect.Width / 2, rect.Y - HandleLength, 0, 0);
                gr.Inflate(4f, 4f);
                if (gr.Contains(pt))
                {
                    return HitTestResult.OutNorth;
                }

                gr = new RectangleF(rect.X + rect.Width / 2, rect.Bottom + HandleLength, 0, 0);
                gr.Inflate(4f, 4f);
                if (gr.Contains(pt))
                {
                    return HitTestResult.OutSouth;
                }

                gr = new RectangleF(rect.Right + HandleLength, rect.Y + rect.Height / 2, 0, 0);
                gr.Inflate(4f, 4f);
                if (gr.Contains(pt))
                {
                    return HitTestResult.OutEast;
                }

                gr = new RectangleF(rect.X - HandleLength, rect.Y + rect.Height / 2, 0, 0);
                gr.Inflate(4f, 4f);
                if (gr.Contains(pt))
                {
                    return HitTestResult.OutWest;
                }

                // Diagonal tips use HandleLength scaled by Math.Sin(45d), the same factor
                // PaintCornerHandlesAroundObject uses, so these boxes sit on the ends of the drawn
                // corner handles.
                float offset = (float)Math.Sin(45d) * HandleLength;

                gr = new RectangleF(rect.Right + offset, rect.Y - offset, 0, 0);
                gr.Inflate(4f, 4f);
                if (gr.Contains(pt))
                {
                    return HitTestResult.OutNorthEast;
                }

                gr = new RectangleF(rect.X - offset, rect.Y - offset, 0, 0);
                gr.Inflate(4f, 4f);
                if (gr.Contains(pt))
                {
                    return HitTestResult.OutNorthWest;
                }

                gr = new RectangleF(rect.Right + offset, rect.Bottom + offset, 0, 0);
                gr.Inflate(4f, 4f);
                if (gr.Contains(pt))
                {
                    return HitTestResult.OutSouthEast;
                }

                gr = new RectangleF(rect.X - offset, rect.Bottom + offset, 0, 0);
                gr.Inflate(4f, 4f);
                if (gr.Contains(pt))
                {
                    return HitTestResult.OutSouthWest;
                }

                // A point inside the enlarged outer area that misses every zone and every handle
                // box counts as Outside.
                return HitTestResult.Outside;
            }
            else
            {
                // Without handle testing, a point that passed the outer test but matched no zone
                // raises an exception with the resource message.
                throw new Exception(RalraTra.Unified_Core.Properties.Resources.StringHitTestFailure);
            }
        }

        /// <summary>
        /// Returns the stamp size of the line brushes, 28 by 5 units (or 5 by 28 for vertical),
        /// divided by scale. Example: a scale of 2 gives 14 by 2.5. A scale of zero gives infinite
        /// sizes, not an exception.
        /// </summary>
        public static SizeF GetLinePenSize(bool horizontalLine, double scale)
        {
            if (horizontalLine)
            {
                return new SizeF(28f / (float)scale, 5f / (float)scale);
            }
            return new SizeF(5f / (float)scale, 28f / (float)scale);
        }

        // Functions
        public void SetCosmeticProperties(bool halfAlphaOnCopyReshape,
            bool showGrayOverlay, bool showSelectionOverlay, bool viewportSelection, bool inverseSelection)
        {
            // The mode is reset to None before the flags are stored, so no tool stays active
            // across a property change.
            CosmeticMode = CosmeticModes.None;
            _halfAlphaOnCopyReshape = halfAlphaOnCopyReshape;
            _showGrayOverlay = showGrayOverlay;
            _showSelectionOverlay = showSelectionOverlay;
            _viewportSelection = viewportSelection;
            _inverseSelection = inverseSelection;
        }
        /// <summary>
        /// Maps a client point into image coordinates by inverting a clone of Transform. The clone
        /// keeps the control's own matrix untouched. Invert throws if Transform cannot be inverted,
        /// for example after a zero scale.
        /// </summary>
        public PointF ClientPointToImage(Point clientPoint)
        {
            PointF[] pts = new PointF[] { clientPoint };
            Matrix inverted = Transform.Clone();
            try
            {
                inverted.Invert();
                inverted.TransformPoints(pts);
            }
            finally
            {
                if (inverted != null)
                {
                    inverted.Dispose();
                }
            }
            return pts[0];
        }
        /// <summary>
        /// Records a document-level undo step, then drops and disposes every cosmetic redo
        /// snapshot, because a new action makes them stale. Finally it pushes a snapshot of the
        /// current transform, whiten values, masks and object bitmap.
        /// </summary>
        public void AddCosmeticUndo()
        {
            _dio.AddUndo();

            foreach (CosmeticSnapshot s in _cosmeticRedo)
            {
                Utility.SafeDispose(s);
            }

            _cosmeticRedo.Clear();
            _cosmeticUndo.Add(new CosmeticSnapshot(_xform, _whitenValues, _objectClipMask, _objectMask, _objectBitmap));
        }
        /// <summary>
        /// Does nothing unless an object bitmap exists. Any earlier commit and clear backups are
        /// disposed first, so ClearCosmeticCommit can only revert this commit and
        /// RestoreCosmeticCommit cannot reapply an older one.
        /// </summary>
        public void CommitCosmetic()
        {
            if (_objectBitmap != null)
            {
                Utility.SafeDispose(_commitBackup);
                Utility.SafeDispose(_clearCommitBackup);
                _clearCommitBackup = null;
                _commitBackup = null;

                // Backup current image
                _commitBackup = _dio.ProcessedImage.CreateGdiPlusBitmap();

                // Create clone copy
                Bitmap _cloneCopy = _dio.ProcessedImage.CreateGdiPlusBitmap();
                // Draws the object onto a copy of the processed image in image coordinates, so
                // only _objectTransform is applied and not the view Transform that
                // PaintObjectBitmap adds.
                using (Graphics g = Graphics.FromImage(_cloneCopy))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // When the viewport selection flag is set and the path has points, the draw is
                    // limited to the selection path. An empty path leaves the drawing unclipped.
                    if (_viewportSelection && _selectionPath.PointCount != 0)
                    {
                        Region clip = g.Clip;
                        clip.Intersect(_selectionPath);
                        g.Clip = clip;
                    }
                    using (Matrix transform = new Matrix())
                    {
                        transform.Multiply(_objectTransform);
                        g.Transform = transform;
                        g.DrawImage(_objectBitmap, _objectRect);
                    }
                }

                // The merged copy replaces the processed image, while _commitBackup still holds
                // the image from before the merge.
                _dio.ProcessedImage = new RasterImage(_cloneCopy);
            }
        }
        /// <summary>
        /// Reverts a commit once. The current committed image goes into _clearCommitBackup for
        /// RestoreCosmeticCommit, and the image is rebuilt from a clone because the backup is
        /// disposed right after. Calling it a second time does nothing, since _commitBackup is null
        /// by then.
        /// </summary>
        public void ClearCosmeticCommit()
        {
            // Revert to _commitBackup
            if (_commitBackup != null)
            {
                Utility.SafeDispose(_clearCommitBackup);

                // Remember prior to this call for undo
                _clearCommitBackup = _dio.ProcessedImage.CreateGdiPlusBitmap();

                // Actually revert
                _dio.ProcessedImage = new RasterImage((Bitmap)_commitBackup.Clone());
                Utility.SafeDispose(_commitBackup);
                _commitBackup = null;
            }
        }
        /// <summary>
        /// Reapplies the image saved by ClearCosmeticCommit, only once. It does not rebuild
        /// _commitBackup, so a later ClearCosmeticCommit has nothing to revert until the next
        /// CommitCosmetic.
        /// </summary>
        public void RestoreCosmeticCommit()
        {
            if (_clearCommitBackup != null)
            {
                _dio.ProcessedImage = new RasterImage((Bitmap)_clearCommitBackup.Clone());
                Utility.SafeDispose(_clearCommitBackup);
                _clearCommitBackup = null;
            }
        }
        /// <summary>
        /// Sends a mouse press to the handler of the active tool. None and Whiten have no press
        /// handler, so presses are ignored in those modes.
        /// </summary>
        private void CosmeticMouseDownFunction(MouseEventArgs e)
        {
            switch (CosmeticMode)
            {
                case CosmeticModes.Selection:
                    SelectionMouseDownFunction(e);
                    break;

                case CosmeticModes.Blend:
                    BlendMouseDownFunction(e);
                    break;

                case CosmeticModes.Clone:
                    CloneMouseDownFunction(e);
                    break;

                case CosmeticModes.CopyReshape:
                    CopyReshapeMouseDownFunction(e);
                    break;

                case CosmeticModes.Draw:
                    DrawMouseDownFunction(e);
                    break;

                case CosmeticModes.Pull:
                    PullMouseDownFunction(e);
                    break;
            }
        }
        /// <summary>
        /// Sends a mouse move to the active tool, with the same set of modes as the press dispatch.
        /// </summary>
        private void CosmeticMouseMoveFunction(MouseEventArgs e)
        {
            switch (CosmeticMode)
            {
                case CosmeticModes.Selection:
                    SelectionMouseMoveFunction(e);
                    break;

                case CosmeticModes.Blend:
                    BlendMouseMoveFunction(e);
                    break;

                case CosmeticModes.Clone:
                    CloneMouseMoveFunction(e);
                    break;

                case CosmeticModes.CopyReshape:
                    CopyReshapeMouseMoveFunction(e);
                    break;

                case CosmeticModes.Draw:
                    DrawMouseMoveFunction(e);
                    break;

                case CosmeticModes.Pull:
                    PullMouseMoveFunction(e);
                    break;
            }
        }
        /// <summary>
        /// Clips painting to the physical view rectangle before any tool draws, so overlays stay
        /// inside the image view area. The clip stays set on the Graphics after this method
        /// returns.
        /// </summary>
        private void CosmeticPaintFunction(PaintEventArgs e)
        {
            Rectangle physicalViewRectangle = PhysicalViewRectangle;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            Region clip = e.Graphics.Clip;
            clip.Intersect(physicalViewRectangle);
            e.Graphics.Clip = clip;

            switch (CosmeticMode)
            {
                case CosmeticModes.Selection:
                    SelectionPaintFunction(e, physicalViewRectangle);
                    break;

                // Blend, Draw, Pull and Whiten only show the floating object bitmap; None paints
                // nothing.
                case CosmeticModes.Blend:
                    PaintObjectBitmap(e);
                    break;

                case CosmeticModes.Clone:
                    ClonePaintFunction(e);
                    break;

                case CosmeticModes.CopyReshape:
                    CopyReshapePaintFunction(e, physicalViewRectangle);
                    break;

                case CosmeticModes.Draw:
                    PaintObjectBitmap(e);
                    break;

                case CosmeticModes.Pull:
                    PaintObjectBitmap(e);
                    break;

                case CosmeticModes.Whiten:
                    PaintObjectBitmap(e);
                    break;
            }
        }

        /// <summary>
        /// Repaints the client area one brush segment covers. Example: pen width 10 from (100,100)
        /// to (120,100) gives an image box from (95,95) to (125,105). That box is converted with
        /// Transform into client space, then grown by 2 pixels to cover anti-aliased edges.
        /// </summary>
        private void InvalidateBrushStroke(BrushTypes brushType, BrushSizes brushSize, PointF a, PointF b)
        {
            float pw = GetPenWidth(brushType, brushSize);
            RectangleF r = Utility.PointsToRectangle(a, b);
            r.Inflate(pw / 2f, pw / 2f);
            PointF[] pts = new PointF[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Bottom) };
            r = Utility.PointsToRectangle(pts[0], pts[1], Transform);
            r.Inflate(2, 2);

            Invalidate(Rectangle.Ceiling(r));
        }
        /// <summary>
        /// Maps the top-left and bottom-right corners of an image rectangle to client space, then
        /// invalidates their bounding box plus 2 pixels.
        /// </summary>
        private void InvalidateImageRectangle(RectangleF imageRect)
        {
            PointF[] pts = new PointF[] { new PointF(imageRect.Left, imageRect.Top), new PointF(imageRect.Right, imageRect.Bottom) };
            Transform.TransformPoints(pts);
            imageRect = Utility.PointsToRectangle(pts[0], pts[1]);
            imageRect.Inflate(2, 2);

            Invalidate(Rectangle.Ceiling(imageRect));
        }
        /// <summary>
        /// Invalidates the object together with its handles. The handle length, given in screen
        /// units, is turned into object-local units by dividing by the view scale and the object
        /// scale. Example: HandleLength 20, view scale 2, object scale 0.5 gives 20 / 2 / 0.5 = 20.
        /// </summary>
        private void InvalidateObjectRectangle()
        {
            float xOffset = (HandleLength / (float)CurrentXScaleFactor) / _xform.Scale.Width;
            float yOffset = (HandleLength / (float)CurrentYScaleFactor) / _xform.Scale.Height;
            RectangleF objectRect = _objectRect;
            objectRect.Inflate(xOffset, yOffset);

            // All four corners go through the object transform and then the view transform. A
            // rotated object is therefore covered by the axis-aligned bounds of the transformed
            // corners, not by its original rectangle.
            PointF[] pts = new PointF[] { new PointF(objectRect.Left, objectRect.Top), new PointF(objectRect.Right, objectRect.Top), new PointF(objectRect.Right, objectRect.Bottom), new PointF(objectRect.Left, objectRect.Bottom) };
            _objectTransform.TransformPoints(pts);
            Transform.TransformPoints(pts);
            float minY = Math.Min(Math.Min(Math.Min(pts[0].Y, pts[1].Y), pts[2].Y), pts[3].Y);
            float minX = Math.Min(Math.Min(Math.Min(pts[0].X, pts[1].X), pts[2].X), pts[3].X);
            float maxY = Math.Max(Math.Max(Math.Max(pts[0].Y, pts[1].Y), pts[2].Y), pts[3].Y);
            float maxX = Math.Max(Math.Max(Math.Max(pts[0].X, pts[1].X), pts[2].X), pts[3].X);
            objectRect = RectangleF.FromLTRB(minX, minY, maxX, maxY);
            objectRect.Inflate(2, 2);

            Invalidate(Rectangle.Ceiling(objectRect));
        }
        private void PaintCornerHandlesAroundObject(PaintEventArgs e, Pen p)
        {
            
            // Handle length is converted into object-local units as in InvalidateObjectRectangle,
            // then scaled by the same diagonal factor HitTestPoint uses for its corner tips.
            float xOffset = (HandleLength / (float)CurrentXScaleFactor) / _xform.Scale.Width * (float)Math.Sin(45d);
            float yOffset = (HandleLength / (float)CurrentYScaleFactor) / _xform.Scale.Height * (float)Math.Sin(45d);

            // Points come in pairs: a corner, then its outward tip. Each pair is drawn as one line
            // after both transforms.
            PointF[] pts = new PointF[] { new PointF(_objectRect.Left, _objectRect.Top), new PointF(_objectRect.Left - xOffset, _objectRect.Top - yOffset), new PointF(_objectRect.Right, _objectRect.Top), new PointF(_objectRect.Right + xOffset, _objectRect.Top - yOffset), new PointF(_objectRect.Left, _objectRect.Bottom), new PointF(_objectRect.Left - xOffset, _objectRect.Bottom + yOffset), new PointF(_objectRect.Right, _objectRect.Bottom), new PointF(_objectRect.Right + xOffset, _objectRect.Bottom + yOffset) };
            _objectTransform.TransformPoints(pts);
            Transform.TransformPoints(pts);
            // Draw corner handles
            e.Graphics.DrawLine(p, pts[0], pts[1]);
            e.Graphics.DrawLine(p, pts[2], pts[3]);
            e.Graphics.DrawLine(p, pts[4], pts[5]);
            e.Graphics.DrawLine(p, pts[6], pts[7]);
        }
        private void PaintFrameAroundObject(PaintEventArgs e, Pen p)
        {
          
            // The four corners go through the object transform and then the view transform, so the
            // frame follows any rotation and scaling of the object.
            PointF[] pts = new PointF[] { new PointF(_objectRect.Left, _objectRect.Top), new PointF(_objectRect.Right, _objectRect.Top), new PointF(_objectRect.Right, _objectRect.Bottom), new PointF(_objectRect.Left, _objectRect.Bottom) };
            _objectTransform.TransformPoints(pts);
            Transform.TransformPoints(pts);
            // Draw object border
            e.Graphics.DrawPolygon(p, pts);
        }
        private void PaintObjectBitmap(PaintEventArgs e)
        {
            // Composes the view Transform with the object transform, the object transform applied
            // first, so the bitmap moves from object space to image space to client space. The
            // original Graphics transform is restored afterwards.
            Matrix original = e.Graphics.Transform;
            using (Matrix transform = new Matrix())
            {
                transform.Multiply(Transform);
                transform.Multiply(_objectTransform);
                e.Graphics.Transform = transform;
                e.Graphics.DrawImage(_objectBitmap, _objectRect);
                e.Graphics.Transform = original;
            }
        }
        /// <summary>
        /// Side handles run outward from each edge midpoint by the handle length in object-local
        /// units, so on screen they keep the same length whatever the zoom or object scale.
        /// </summary>
        private void PaintSideHandlesAroundObject(PaintEventArgs e, Pen p)
        {
            float xOffset = (HandleLength / (float)CurrentXScaleFactor) / _xform.Scale.Width;
            float yOffset = (HandleLength / (float)CurrentYScaleFactor) / _xform.Scale.Height;

            PointF[] pts = new PointF[] { new PointF(_objectRect.Left + _objectRect.Width / 2, _objectRect.Top), new PointF(_objectRect.Left + _objectRect.Width / 2, _objectRect.Top - yOffset), new PointF(_objectRect.Left + _objectRect.Width / 2, _objectRect.Bottom), new PointF(_objectRect.Left + _objectRect.Width / 2, _objectRect.Bottom + yOffset), new PointF(_objectRect.Left, _objectRect.Top + _objectRect.Height / 2), new PointF(_objectRect.Left - xOffset, _objectRect.Top + _objectRect.Height / 2), new PointF(_objectRect.Right, _objectRect.Top + _objectRect.Height / 2), new PointF(_objectRect.Right + xOffset, _objectRect.Top + _objectRect.Height / 2) };
            _objectTransform.TransformPoints(pts);
            Transform.TransformPoints(pts);
            // Draw side handles
            e.Graphics.DrawLine(p, pts[0], pts[1]);
            e.Graphics.DrawLine(p, pts[2], pts[3]);
            e.Graphics.DrawLine(p, pts[4], pts[5]);
            e.Graphics.DrawLine(p, pts[6], pts[7]);
        }
        /// <summary>
        /// Builds a pen as wide as the brush size: round caps for Round, triangle caps for Diamond,
        /// and the default flat caps for the line brushes. The caller owns the pen and must dispose
        /// it.
        /// </summary>
        private Pen CreateBrushPen(Brush brush, BrushTypes brushType, BrushSizes brushSize)
        {
            Pen p = new Pen(brush, GetPenWidth(brushType, brushSize));
            if (brushType == BrushTypes.Round)
            {
                p.StartCap = LineCap.Round;
                p.EndCap = LineCap.Round;
            }
            else if (brushType == BrushTypes.Diamond)
            {
                p.StartCap = LineCap.Triangle;
                p.EndCap = LineCap.Triangle;
            }

            return p;
        }
        /// <summary>
        /// The mask pens are rebuilt from the current brush settings, with the old ones disposed
        /// first. White marks mask pixels and black clears them, matching the all-black mask
        /// CreateTransparentObject starts from.
        /// </summary>
        private void CreateMaskPens()
        {
            // Create pens
            Utility.SafeDispose(_maskDrawPen);
            _maskDrawPen = CreateBrushPen(Brushes.White, _brushType, _brushSize);
            Utility.SafeDispose(_maskErasePen);
            _maskErasePen = CreateBrushPen(Brushes.Black, _brushType, _brushSize);
        }
        /// <summary>
        /// Builds the floating object as a full-size copy of the processed image at the origin. It
        /// starts with an all-black mask and an identical clip mask, and the mask is applied to the
        /// object's alpha channel. _objectOriginal keeps an unedited copy of the result.
        /// </summary>
        private void CreateTransparentObject()
        {
            // Set destination image dimensions
            _objectRect = new RectangleF(0, 0, _dio.ProcessedImage.Width, _dio.ProcessedImage.Height);

            // Create masks and object bitmap.
            Utility.SafeDispose(_objectMask);
            // A 24-bit mask cleared to black is the starting state that the mask pens then paint
            // over.
            _objectMask = new Bitmap((int)_objectRect.Width, (int)_objectRect.Height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(_objectMask))
            {
                g.Clear(Color.Black);
            }
            Utility.SafeDispose(_objectClipMask);
            _objectClipMask = (Bitmap)_objectMask.Clone();
            Utility.SafeDispose(_objectBitmap);
            _objectBitmap = new Bitmap((int)_objectRect.Width, (int)_objectRect.Height, PixelFormat.Format32bppArgb);

            using (Graphics g = Graphics.FromImage(_objectBitmap))
            {
                using (Bitmap b = _dio.ProcessedImage.CreateGdiPlusBitmap())
                {
                    g.DrawImage(b, 0, 0, _objectRect, GraphicsUnit.Pixel);
                }
            }
            RasterOperations.MaskToAlpha(_objectMask, _objectBitmap);
            Utility.SafeDispose(_objectOriginal);
            _objectOriginal = (Bitmap)_objectBitmap.Clone();

            _selectionOverlayShown = false;
        }
        /// <summary>
        /// Wraps the Pen overload with a temporary pen built from the given brush, and disposes it
        /// once the stroke is drawn.
        /// </summary>
        private void DrawOnImage(Bitmap image, BrushTypes brushType, BrushSizes brushSize, Brush drawBrush, PointF startPoint, PointF endPoint)
        {
            using (Pen drawPen = CreateBrushPen(drawBrush, brushType, brushSize))
            {
                DrawOnImage(image, brushType, drawPen, startPoint, endPoint);
            }
        }
        /// <summary>
        /// Draws one brush stroke or stamp from startPoint to endPoint. The shape comes from
        /// brushType, but the stamp width comes from the control's current _brushType and
        /// _brushSize fields, not from the parameters or the pen.
        /// </summary>
        private void DrawOnImage(Bitmap image, BrushTypes brushType, Pen drawPen, PointF startPoint, PointF endPoint)
        {
            float brushWidth = GetPenWidth(_brushType, _brushSize);

            using (Graphics graph = Graphics.FromImage(image))
            {
                // Fix line drawing when object has been scaled

                if (CosmeticMode == CosmeticModes.CopyReshape
                    && (CopyReshapeMode == CopyReshapeModes.CutObject
                    || CopyReshapeMode == CopyReshapeModes.UnCutObject))
                {
                    // Logical to physical on image.
                    Matrix b = graph.Transform;
                    // The endpoints go through the object's scale and its rotation about the
                    // center of the scaled bounds, and the Graphics is given the inverse matrix.
                    // The endpoints therefore land where they started, while pen widths and stamp
                    // sizes come out divided by the object scale (at scale 2, a 10-wide stroke
                    // covers 5 bitmap pixels).
                    b.Scale(_xform.Scale.Width, _xform.Scale.Height);
                    RectangleF r = Utility.PointsToRectangle(new PointF(0, 0), new PointF(image.Width, image.Height), b);
                    b.RotateAt(_xform.Rotation, new PointF(r.X + r.Width / 2, r.Y + r.Height / 2), MatrixOrder.Append);

                    PointF[] pts = new PointF[] { startPoint, endPoint };
                    b.TransformPoints(pts);
                    startPoint = pts[0];
                    endPoint = pts[1];
                    b.Invert();
                    graph.Transform = b;
                }

                switch (brushType)
                {
                    // Line
                    case BrushTypes.Round:
                        // A zero-length stroke is drawn as a filled circle of diameter brushWidth
                        // centered on the point, instead of a line.
                        if (startPoint == endPoint)
                        //create circle
                        { RectangleF _rect = new RectangleF(endPoint.X - brushWidth / 2, endPoint.Y - brushWidth / 2, brushWidth, brushWidth); graph.FillEllipse(drawPen.Brush, _rect); }
                        else { graph.DrawLine(drawPen, startPoint, endPoint); }
                        break;

                    //create diamond
                    case BrushTypes.Diamond:
                        // A zero-length stroke is drawn as a filled diamond whose four tips lie
                        // brushWidth / 2 from the point.
                        if (startPoint == endPoint)
                        {
                            PointF[] diamondPoints =
                                        {
                                            new PointF(endPoint.X - brushWidth/2,endPoint.Y),
                                            new PointF(endPoint.X,endPoint.Y - brushWidth/2),
                                            new PointF(endPoint.X + brushWidth/2,endPoint.Y),
                                            new PointF(endPoint.X,endPoint.Y + brushWidth/2)
                                        };
                            graph.FillPolygon(drawPen.Brush, diamondPoints);
                        }

                        else { graph.DrawLine(drawPen, startPoint, endPoint); }
                        break;

                    // Horizontal Line
                    case BrushTypes.HorizontalLine:
                        SizeF horizontalLineSize = GetLinePenSize(true, CosmeticScaleFactor);
                        PointF[] points;

                        // The quad joins the top edge of the stamp at the upper point to the
                        // bottom edge at the lower point. Example at scale 1, from (10,10) to
                        // (30,40): (-4,7.5), (24,7.5), (44,42.5), (16,42.5).
                        if (startPoint.Y <= endPoint.Y)
                        {
                            points = new PointF[] { new PointF(startPoint.X - horizontalLineSize.Width / 2, startPoint.Y - horizontalLineSize.Height / 2), new PointF(startPoint.X + horizontalLineSize.Width / 2, startPoint.Y - horizontalLineSize.Height / 2), new PointF(endPoint.X + horizontalLineSize.Width / 2, endPoint.Y + horizontalLineSize.Height / 2), new PointF(endPoint.X - horizontalLineSize.Width / 2, endPoint.Y + horizontalLineSize.Height / 2) };
                        }
                        else
                        {
                            points = new PointF[] { new PointF(endPoint.X - horizontalLineSize.Width / 2, endPoint.Y - horizontalLineSize.Height / 2), new PointF(endPoint.X + horizontalLineSize.Width / 2, endPoint.Y - horizontalLineSize.Height / 2), new PointF(startPoint.X + horizontalLineSize.Width / 2, startPoint.Y + horizontalLineSize.Height / 2), new PointF(startPoint.X - horizontalLineSize.Width / 2, startPoint.Y + horizontalLineSize.Height / 2) };
                        }
                        graph.FillPolygon(drawPen.Brush, points);

                        break;

                    // Vertical Line
                    case BrushTypes.VerticalLine:
                        SizeF verticalLineSize = GetLinePenSize(false, CosmeticScaleFactor);
                        // Likewise, the quad joins the left side of the stamp at the leftmost
                        // point to the right side at the other point, so the polygon does not fold
                        // over itself.
                        if (startPoint.X <= endPoint.X)
                        {
                            points = new PointF[] { new PointF(startPoint.X - verticalLineSize.Width / 2, startPoint.Y + verticalLineSize.Height / 2), new PointF(startPoint.X - verticalLineSize.Width / 2, startPoint.Y - verticalLineSize.Height / 2), new PointF(endPoint.X + verticalLineSize.Width / 2, endPoint.Y - verticalLineSize.Height / 2), new PointF(endPoint.X + verticalLineSize.Width / 2, endPoint.Y + verticalLineSize.Height / 2) };
                        }
                        else
                        {
                            points = new PointF[] { new PointF(endPoint.X - verticalLineSize.Width / 2, endPoint.Y + verticalLineSize.Height / 2), new PointF(endPoint.X - verticalLineSize.Width / 2, endPoint.Y - verticalLineSize.Height / 2), new PointF(startPoint.X + verticalLineSize.Width / 2, startPoint.Y - verticalLineSize.Height / 2), new PointF(startPoint.X + verticalLineSize.Width / 2, startPoint.Y + verticalLineSize.Height / 2) };
                        }
                        graph.FillPolygon(drawPen.Brush, points);
                        break;
                }
            }
        }
        /// <summary>
        /// Chooses a cursor matching the brush shape and size. Round and Diamond have one cursor
        /// per size from 1 to 10, and the two line brushes have one each. Any other combination
        /// keeps the default cursor.
        /// </summary>
        private Cursor GetPenCursor(BrushTypes brushType, BrushSizes brushSize)
        {
            Cursor cursor = Cursors.Default;

            switch (brushType)
            {
                case BrushTypes.Round:
                    switch (brushSize)
                    {
                        case BrushSizes.Size1:
                            cursor = CustomCursors.GetCursor.R1;
                            break;

                        case BrushSizes.Size2:
                            cursor = CustomCursors.GetCursor.R2;
                            break;

                        case BrushSizes.Size3:
                            cursor = CustomCursors.GetCursor.R3;
                            break;

                        case BrushSizes.Size4:
                            cursor = CustomCursors.GetCursor.R4;
                            break;

                        case BrushSizes.Size5:
                            cursor = CustomCursors.GetCursor.R5;
                            break;

                        case BrushSizes.Size6:
                            cursor = CustomCursors.GetCursor.R6;
                            break;

                        case BrushSizes.Size7:
                            cursor = CustomCursors.GetCursor.R7;
                            break;

                        case BrushSizes.Size8:
                            cursor = CustomCursors.GetCursor.R8;
                            break;

                        case BrushSizes.Size9:
                            cursor = CustomCursors.GetCursor.R9;
                            break;

                        case BrushSizes.Size10:
                            cursor = CustomCursors.GetCursor.R10;
                            break;
                    }
                    break;


                case BrushTypes.Diamond:
                    switch (brushSize)
                    {
                        case BrushSizes.Size1:
                            cursor = CustomCursors.GetCursor.D1;
                            break;

                        case BrushSizes.Size2:
                            cursor = CustomCursors.GetCursor.D2;
                            break;

                        case BrushSizes.Size3:
                            cursor = CustomCursors.GetCursor.D3;
                            break;

                        case BrushSizes.Size4:
                            cursor = CustomCursors.GetCursor.D4;
                            break;

                        case BrushSizes.Size5:
                            cursor = CustomCursors.GetCursor.D5;
                            break;

                        case BrushSizes.Size6:
                            cursor = CustomCursors.GetCursor.D6;
                            break;

                        case BrushSizes.Size7:
                            cursor = CustomCursors.GetCursor.D7;
                            break;

                        case BrushSizes.Size8:
                            cursor = CustomCursors.GetCursor.D8;
                            break;

                        case BrushSizes.Size9:
                            cursor = CustomCursors.GetCursor.D9;
                            break;
                        case BrushSizes.Size10:
                            cursor = CustomCursors.GetCursor.D10;
                            break;
                    }
                    break;


                case BrushTypes.HorizontalLine:
                    cursor = CustomCursors.GetCursor.HL;
                    break;

                case BrushTypes.VerticalLine:
                    cursor = CustomCursors.GetCursor.VL;
                    break;
            }

            return cursor;
        }
    }
}
