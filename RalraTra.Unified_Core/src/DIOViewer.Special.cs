/*
 * Implements the viewer's special tools. The spotlight lens shows a processed copy of the image
 * under the cursor, and the region painter shows that copy inside a selection. A rectangle tool
 * either measures average density or writes the processed image to a temporary file for an
 * external process. Implant overlay input, painting and tooltips are forwarded to _dio. The
 * spotlight and region painters read _specialToolBitmap, which CreateSpotlightRegionBitmap must
 * build first. The rectangle tool is a small state machine on _lineStartPoint and _lineEndPoint,
 * where PointF.Empty means "not set": press sets the start, moves drag a rubber band, and release
 * sets the end and runs the measurement. Mouse positions go to image space through
 * ClientPointToImage, and drawing returns to view space through Transform.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using RalraTra.BusinessObjects;
using RalraTra.DexBusinessObjects;
using RalraTra.DataLayer;
using Leadtools;

using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.Implants;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace RalraTra.Unified_Core
{
    public partial class DIOViewer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The last entry of _spotlightSpots is the live spot that follows the mouse, so the list
        /// must not be empty. All entries are painted by SpotlightPaintFunction.
        /// </summary>
        void SpotlightMouseMoveFunction(MouseEventArgs e)
        {
            //--- Invalidate the last position of the spotlight bitmap
            Spot lastSpot = _spotlightSpots[(_spotlightSpots.Count - 1)];
            // An empty point marks a spot that has not been placed yet, so there is no old area to
            // repaint.
            if ((lastSpot.SpotImage != null) &&
                (lastSpot.SpotPoint != Point.Empty))
            {
                InvalidateSpot(lastSpot);
            }
            // The old image is disposed only after InvalidateSpot, because that method reads the
            // image size.
            Utility.SafeDispose(lastSpot.SpotImage);
            //--- Determine the size of the spotlight bitmap to display
            float spotdia = 0f;
            // Diameters are given in screen pixels. A size outside these cases leaves the diameter
            // at 0.
            switch (this.SpotSize)
            {
                case SpotSizes.Size1:	spotdia = 15f;	break;
                case SpotSizes.Size2:	spotdia = 20f;	break;
                case SpotSizes.Size3:	spotdia = 30f;	break;
                case SpotSizes.Size4:	spotdia = 60f;	break;
                case SpotSizes.Size5:	spotdia = 100f;	break;
                case SpotSizes.Size6:	spotdia = 150f;	break;
                case SpotSizes.Size7:	spotdia = 200f;	break;
                case SpotSizes.Size8:	spotdia = 250f;	break;
                case SpotSizes.Size9:	spotdia = 300f;	break;
                case SpotSizes.Size10:	spotdia = 400f;	break;
            }
            // Dividing by the scale keeps the lens the same size on screen. For example, Size4
            // (60) at a scale factor of 2 gives 30 image pixels. The result is then capped at the
            // smaller image side, so 400 on a 300x500 image becomes 300.
            spotdia /= (float)CosmeticScaleFactor;
            spotdia = Math.Min(
                spotdia,
                Math.Min(
                    DIO.ProcessedImage.Width,
                    DIO.ProcessedImage.Height));
            lastSpot.SpotImage = new Bitmap(
                (int)spotdia, (int)spotdia, PixelFormat.Format32bppArgb);
            // The centre is kept in image coordinates. Painting and invalidation map it back to
            // the view.
            lastSpot.SpotPoint = ClientPointToImage(e.Location);
            //--- Draw the image part from which the spotlight shall shine...
            using (Graphics graphics = Graphics.FromImage(lastSpot.SpotImage))
            {
                // Normal modes copy a same-size square centred on the cursor at 1:1. Magnifyx2
                // takes a half-size square and stretches it to the full lens. With a diameter of
                // 100, the source is the 50x50 square starting at (x-25, y-25), drawn into
                // 100x100.
                if (_spotlightRegionMode != SpotlightRegionModes.Magnifyx2)
                    graphics.DrawImage(
                        _specialToolBitmap,
                        new Rectangle(
                            Point.Empty, 
                            lastSpot.SpotImage.Size),
                        new Rectangle(
                            (int)lastSpot.SpotPoint.X - (lastSpot.SpotImage.Width / 2),
                            (int)lastSpot.SpotPoint.Y - (lastSpot.SpotImage.Height / 2),
                            lastSpot.SpotImage.Width,
                            lastSpot.SpotImage.Height),
                        GraphicsUnit.Pixel);
                else // IDS 44112: magnify 2x around the selection point
                    graphics.DrawImage(
                        _specialToolBitmap,
                        new Rectangle(
                            0,
                            0,
                            lastSpot.SpotImage.Width,
                            lastSpot.SpotImage.Height),
                        Rectangle.Round(new RectangleF(
                            lastSpot.SpotPoint.X - (spotdia / 4.0f),
                            lastSpot.SpotPoint.Y - (spotdia / 4.0f),
                            spotdia / 2.0f,
                            spotdia / 2.0f)),
                        GraphicsUnit.Pixel);
            }
            //--- Now create a mask to make the spotlight round...
            if (_spotlightRegionMode != SpotlightRegionModes.SYDAVIASquareSpot) // IDS 44172: leave the region magnifier rectangular
            using (Bitmap mask = 
                new Bitmap(
                    lastSpot.SpotImage.Width, 
                    lastSpot.SpotImage.Height, 
                    PixelFormat.Format24bppRgb))
            {
                // For every mode except the square one, a white ellipse on black becomes the lens
                // alpha, so only the circle shows and the corners drop out.
                using (Graphics graphics = Graphics.FromImage(mask))
                {
                    graphics.Clear(Color.Black);
                    graphics.FillEllipse(
                        Brushes.White, 
                        0, 
                        0,
                        lastSpot.SpotImage.Width,
                        lastSpot.SpotImage.Height);
                } 
                RasterOperations.MaskToAlpha(mask, lastSpot.SpotImage);
            }
            else // IDS 44172: equalize the square spot
            using (Leadtools.RasterImage raster = new Leadtools.RasterImage(lastSpot.SpotImage))
            {
                // The square mode instead equalizes the lens histogram in gray. The converted
                // image replaces SpotImage, and the unequalized bitmap is disposed only after the
                // swap.
                Leadtools.ImageProcessing.Color.HistogramEqualizeCommand heCommand
                    = new Leadtools.ImageProcessing.Color.HistogramEqualizeCommand();
                heCommand.Type = Leadtools.ImageProcessing.Color.HistogramEqualizeType.Gray;
                heCommand.Run(raster);
                Bitmap unequalizedSpot = lastSpot.SpotImage;
                lastSpot.SpotImage = (Bitmap)raster.ConvertToGdiPlusImage();
                Utility.SafeDispose(unequalizedSpot);
            }
            //--- Invalidate the new place...
            InvalidateSpot(lastSpot);
            // Repaints immediately so the lens keeps up with the mouse.
            this.Update(); //--> synchron redraw
        }

        /// <summary>
        /// Once a region is selected, the processed bitmap is painted inside it over the normal
        /// image. Until then, the polygon being built is drawn as rubber-band lines.
        /// </summary>
        void RegionPaintFunction(PaintEventArgs e)
        {
            if (_regionSelected) // paint the selected region from the processed bitmap on top of original
            {
                // The path is cloned because GraphicsPath.Transform changes it in place.
                // _selectionPath must stay in image coordinates.
                using (GraphicsPath path = 
                           (GraphicsPath)_selectionPath.Clone())
                {
                    path.Transform(this.Transform);
                    // Intersecting with the existing clip keeps drawing limited to the area being
                    // repainted as well as to the selection.
                    Region clipRegion = e.Graphics.Clip;
                    clipRegion.Intersect(path);
                    e.Graphics.Clip = clipRegion;
                    // From here the Graphics draws in image coordinates, so area can serve
                    // directly as both source and destination.
                    e.Graphics.Transform = this.Transform;
                    RectangleF area = _selectionPath.GetBounds(); // magnify about the center
                    // Bugfix 44598: only magnify 2x from selection
                    if (_spotlightRegionMode == SpotlightRegionModes.Magnifyx2)
                    {
                        // Shrinking by a quarter on each side keeps the centre and halves the
                        // size. A 200x100 selection reads a 100x50 centre part and draws it over
                        // the full area, which gives 2x magnification.
                        RectangleF source = area;
                        source.Inflate(
                            -area.Width / 4f,
                            -area.Height / 4f);

                        e.Graphics.DrawImage(
                            _specialToolBitmap,
                            area,
                            source,
                            GraphicsUnit.Pixel);
                    }
                    else
                    e.Graphics.DrawImage(
                        _specialToolBitmap,
                        area, 
                        area, 
                        GraphicsUnit.Pixel);
                }
            }
            else if (_polygonSelectionPoints.Count > 0) // show polygon rubber bands
            {
                // One extra slot holds the current mouse position, so three placed points give
                // four vertices and an open line to the cursor.
                PointF[] linePoints = new PointF[_polygonSelectionPoints.Count + 1];
                _polygonSelectionPoints.CopyTo(linePoints);
                linePoints[linePoints.Length - 1] = _rubberbandEndPoint;
                Transform.TransformPoints(linePoints);
                e.Graphics.DrawLines(_framePen, linePoints);
            }
        }

        /// <summary>
        /// Each spot is drawn with the view transform, centred on its image point. The previous
        /// transform is restored after every spot so that later painting is unaffected.
        /// </summary>
        void SpotlightPaintFunction(PaintEventArgs e)
		{
			// IDS_RESPONSIVE_VIEW
			Matrix curTransform;
			foreach (Spot spot in _spotlightSpots)
				if (spot.SpotImage!=null && spot.SpotPoint!=Point.Empty)
				{
					curTransform = e.Graphics.Transform;
					e.Graphics.Transform = Transform;
					e.Graphics.DrawImageUnscaled(spot.SpotImage, 
						(int)spot.SpotPoint.X-spot.SpotImage.Width/2,
						(int)spot.SpotPoint.Y-spot.SpotImage.Height/2);
					e.Graphics.Transform = curTransform;
				}
		}

        /// <summary>
        /// Builds the spot's image-space square, maps it to client coordinates through Transform,
        /// and grows it by 2 pixels on each side. Rectangle.Ceiling then rounds it outward so the
        /// edge pixels are repainted too. SpotImage must not be null.
        /// </summary>
        void InvalidateSpot(Spot spot)
        {
            RectangleF spotRect = new RectangleF(
                new PointF(
                    spot.SpotPoint.X - (spot.SpotImage.Width / 2),
                    spot.SpotPoint.Y - (spot.SpotImage.Height / 2)),
                spot.SpotImage.Size);
            spotRect = Utility.PointsToRectangle(
                new PointF(spotRect.Left, spotRect.Top),
                new PointF(spotRect.Right, spotRect.Bottom),
                this.Transform);
            spotRect.Inflate(2f, 2f);
            this.Invalidate(Rectangle.Ceiling(spotRect));
        }

		/// <summary>
		/// Rebuilds _specialToolBitmap as a full-size ARGB copy of the processed image, transformed
		/// for the given mode. Any previous bitmap is disposed first. Alpha is set to opaque before
		/// a mode writes its pixels into it.
		/// </summary>
		void CreateSpotlightRegionBitmap(SpotlightRegionModes spotlightRegionMode)
		{
			// create spot image from processed image:
			Utility.SafeDispose(_specialToolBitmap);
			_specialToolBitmap = new Bitmap(
                DIO.ProcessedImage.Width,
                DIO.ProcessedImage.Height,
                PixelFormat.Format32bppArgb);
            RasterOperations.SetAlpha(_specialToolBitmap, 255);
            switch (spotlightRegionMode)
            {
                case SpotlightRegionModes.Invert:
                    // The temporary GDI+ copy of the processed image is disposed once the
                    // operation has written its result into _specialToolBitmap.
                    using (Bitmap sourceBitmap = DIO.ProcessedImage.CreateGdiPlusBitmap())
                    RasterOperations.InvertImage(
                        sourceBitmap,
                        _specialToolBitmap);
                    break;
                case SpotlightRegionModes.PseudoColor:
                    using (Bitmap sourceBitmap = DIO.ProcessedImage.CreateGdiPlusBitmap())
                    RasterOperations.PseudoColorImage(
                        sourceBitmap,
                        _specialToolBitmap);
                    break;
                case SpotlightRegionModes.Optimize:
                    // Optimize runs a Gaussian multiscale enhancement with fixed settings on a
                    // separate raster. The result is then drawn unscaled at the origin.
                    using (Leadtools.RasterImage raster = DIO.ProcessedImage.CreateLeadtoolsImage())
                    {
                        Leadtools.ImageProcessing.Core.MultiscaleEnhancementCommand command
                            = new Leadtools.ImageProcessing.Core.MultiscaleEnhancementCommand();
                        command.Contrast = 1000;
                        command.EdgeCoefficient = 200;
                        command.EdgeLevels = 3;
                        command.Flags 
                            = Leadtools.ImageProcessing.Core.MultiscaleEnhancementCommandFlags
                            .Sigmoid;
                        command.LatitudeCoefficient = 0;
                        command.LatitudeLevels = 0;
                        command.Type = Leadtools.ImageProcessing.Core.MultiscaleEnhancementCommandType
                            .Gaussian;
                        command.Run(raster);
                        using (Bitmap bitmap = (Bitmap)raster.ConvertToGdiPlusImage())
                        using (Graphics graphics = Graphics.FromImage(_specialToolBitmap))
                        graphics.DrawImageUnscaled(bitmap, 0, 0);
                    }
                    break;
                // Both modes take a plain copy here. Magnification or equalization is applied
                // later, per spot or per region, when the lens is drawn.
                case SpotlightRegionModes.Magnifyx2:
                case SpotlightRegionModes.SYDAVIASquareSpot:
                    using (Bitmap sourceBitmap
                        = DIO.ProcessedImage.CreateGdiPlusBitmap())
                    using (Graphics graphics = Graphics.FromImage(_specialToolBitmap))
                    graphics.DrawImageUnscaled(sourceBitmap, 0, 0);
                    break;
            }
		}

        /// <summary>
        /// Gets or sets the average density within the measurement rectangle, in AL.
        /// </summary>
        public float AverageDensity
        {
            get
            {
                return this._averageDensity;
            }
            // Only this class and its subclasses assign the value. The rectangle tool stores each
            // successful result before raising its event.
            protected set
            {
                this._averageDensity = value;
            }
        }

        #region DexBone launcher

        /// <summary>定义启动DexBone方法</summary>
        /// <param name="filePath">用于启动DexBone的.dex 文件</param>
        /// <param name="selectedRect">定义图像的左、上、右和下边界。这些边界在图像边缘，而不在分析矩形边缘</param>
        static void FireDexBoneFunction(string filePath, RectangleF selectedRect)
        {
            // Launches only when the selection is at least 88 wide and 44 high. Smaller selections
            // do nothing. Any exception from the launch is caught and dropped, so it never reaches
            // the mouse handler.
            try
            {
                // check rectangle size against DexBone limitations
                if (selectedRect.Width >= 88 && selectedRect.Height >= 44)
                {
                    // The bounds are truncated to integers, so a left edge of 10.7 is passed as
                    // 10.
                    ProcessLauncher launcher = new ProcessLauncher();
                    // pass boundary values as ints
                    launcher.LaunchDexBone(
                        filePath,
                        (int)selectedRect.Left,
                        (int)selectedRect.Top,
                        (int)selectedRect.Right,
                        (int)selectedRect.Bottom);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the processed image to the .dex file for DexBone. Kept apart so that the density
        /// tool runs where the WPF bitmaps are missing (Mono).
        /// </summary>
        void SaveDexBoneFile(string path)
        {
            // Writes the processed image to the given path with the values from
            // TwoDImageValues.CreateAll().
            DexImageEncoder encoder = new DexImageEncoder(path);
            using (DexBitmapBase dexbmp = this.DIO.ProcessedImage.CreateDexBitmap())
            {
                encoder.SaveFile(dexbmp.ToBitmapSource(), TwoDImageValues.CreateAll());
            }
        }

        #endregion

        #region MeasurementMouseHandling
        /// <summary>
        /// Only a left press while no start point is set begins a rectangle. Later presses are
        /// ignored until the points are cleared.
        /// </summary>
        void RectangleDensityGraphMouseDownFunction(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this._lineStartPoint == PointF.Empty)
                {
                    // keep cursor inside active image area
                    Cursor.Clip = this.ImageClipRect;
                    this._lineStartPoint = ClientPointToImage(e.Location);
                }
            }
        }

        /// <summary>
        /// Runs once per rectangle, while the end point is still empty. It marks the measurement as
        /// done, releases the cursor clip and stores the end point. It then repaints so the
        /// finished rectangle shows before the slower work below.
        /// </summary>
        void RectangleDensityGraphMouseUpFunction(MouseEventArgs e)
        {
            if (this._lineEndPoint == PointF.Empty)
            {
                // tell perceptive algorithm that measurement is finished
                this._densityMeasurementComplete = true;
                // allow cursor movement outside inactive image area
                Cursor.Clip = Rectangle.Empty;
                this.Cursor = Cursors.Default;
                this._lineEndPoint = ClientPointToImage(e.Location);
                // IDS 46880: Quick and Dirty Fix!!! 
                // IDS 48508: received focus events after measurement
                this.Refresh();

                // The selection is clamped to the processed image bounds before use.
                Bitmap bmp = this.DIO.ProcessedImage.CreateGdiPlusBitmap();
                RectangleF selectionRect = this.GetSelectionRect(bmp);

                // bugfix 43345/42455/46125: handle DexBone tool here due to
                // limitations of wrapper class
                if (this.SpecialToolMode == SpecialToolModes.RectangleDexBone)
                {
                    // The same temporary file name is used each time, so every launch overwrites
                    // the previous file.
                    string path = System.IO.Path.Combine(
                        System.IO.Path.GetTempPath(), "DEXbone.dex");

                    SaveDexBoneFile(path);
                    FireDexBoneFunction(path, selectionRect);

                    // Switching through None and back forces a real mode change, so the code that
                    // runs on entering the tool runs again.
                    this.SpecialToolMode = SpecialToolModes.None; // IDS 47484 update to new OK cursor
                    this.SpecialToolMode = SpecialToolModes.RectangleDexBone;
                }
                else
                {
                    float fDensity = 0;
                    // AverageDensity is updated and listeners are notified only when the
                    // measurement succeeds. Otherwise the previous value is kept.
                    if (Utility.GetAverageDensity(bmp, selectionRect, ref fDensity))
                    {
                        this.AverageDensity = fDensity;
                        this.FireDensityMeasurementComplete();
                    }
                    this.Refresh();
                    this.SpecialToolMode = SpecialToolModes.None; // IDS 47484 update to new OK cursor
                    this.SpecialToolMode = SpecialToolModes.RectangleDensityGraph;
                }
            }
        }
        
        /// <summary>
        /// sizes the graph rectangle to fit inside the DEXIS image
        /// </summary>
        /// <param name="image">image to measure</param>
        /// <returns>legal selection rectangle</returns>
        RectangleF GetSelectionRect(Bitmap image)
        {
            // Spans the start and end points, then intersects the span with the image bounds.
            // Start (50,40) and end (-10,5) on a 100x100 image give (0,5,50,35). A rectangle
            // wholly outside the image becomes empty.
            RectangleF selectionRect
                = Utility.PointsToRectangle(this._lineStartPoint, this._lineEndPoint);
            RectangleF imageRect = new RectangleF(0f, 0f, image.Width, image.Height);
            imageRect.Intersect(selectionRect);
            return imageRect;
        }

        /// <summary>
        /// forwards notification event to listeners
        /// </summary>
        void FireDensityMeasurementComplete()
        {
            // The event is raised with a null sender, so listeners rely on the event type in the
            // arguments.
            if (this.DensityMeasurementComplete != null)
            this.DensityMeasurementComplete(null, new MeasurementEventArgs(
                MeasurementEventArgs.EventType.DensityMeasurementComplete));
        }
        
        /// <summary>
        /// Uses the same event as the density measurement, told apart only by the
        /// CalibrationComplete type.
        /// </summary>
        void FireCalibrationComplete()
        {
            if (this.DensityMeasurementComplete != null)
            this.DensityMeasurementComplete(null, new MeasurementEventArgs(
                MeasurementEventArgs.EventType.CalibrationComplete));
        }

        /// <summary>
        /// While a rectangle is being dragged, both the old and the new rubber-band areas are
        /// invalidated, grown by 2 pixels to cover the border and end markers. The old area must be
        /// taken before _rubberbandEndPoint moves.
        /// </summary>
        void RectangleDensityGraphMouseMoveFunction(MouseEventArgs e)
        {
            if (this._lineStartPoint != PointF.Empty &&
                this._lineEndPoint == PointF.Empty)
            {
                // creation underway...
                this.Cursor = CustomCursors.GetCursor.CrossHair;
                RectangleF lastRect = Utility.PointsToRectangle(
                    this._lineStartPoint, this._rubberbandEndPoint, this.Transform);
                lastRect.Inflate(2f, 2f);
                this.Invalidate(Rectangle.Ceiling(lastRect));

                this._rubberbandEndPoint = ClientPointToImage(e.Location);
                RectangleF currentRect = Utility.PointsToRectangle(
                    this._lineStartPoint, this._rubberbandEndPoint, this.Transform);
                currentRect.Inflate(2f, 2f);
                this.Invalidate(Rectangle.Ceiling(currentRect));
                
                // Painting now keeps the rubber band in step with the cursor.
                this.Update(); // update canvas before next mouse move
            }
            else
            {
                // When no drag is under way, a crosshair shows over the image until a measurement
                // has completed, and the default cursor shows elsewhere.
                if (this.PhysicalViewRectangle.Contains(e.Location))
                {
                    this.Cursor = this._densityMeasurementComplete ?
                    Cursors.Default :
                    CustomCursors.GetCursor.CrossHair;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Draws nothing until a start point exists. During the drag it draws the red rectangle and
        /// a start marker. After release it adds an end marker.
        /// </summary>
        void RectangleDensityGraphPaintFunction(PaintEventArgs e)
        {
            if (this._lineStartPoint != PointF.Empty)
            {
                if (this._lineEndPoint == PointF.Empty)
                {
                    PointF[] rect = new PointF[] {
						this._lineStartPoint, /* image space */ 
						this._rubberbandEndPoint /* image space */};
                    // The markers are placed from these view-space points, while the rectangle is
                    // mapped through PointsToRectangle.
                    this.Transform.TransformPoints(rect); // now in view space

                    RectangleF lineRect = Utility.PointsToRectangle(
                        this._lineStartPoint, this._rubberbandEndPoint, this.Transform);
                    e.Graphics.DrawRectangle(Pens.Red,
                        lineRect.X, lineRect.Y, lineRect.Width, lineRect.Height);

                    // Growing a zero-size rectangle by 2 gives a 4x4 view-pixel dot centred on the
                    // point.
                    RectangleF startRect = new RectangleF(rect[0], SizeF.Empty);
                    startRect.Inflate(2f, 2f);
                    e.Graphics.FillEllipse(Brushes.Orange, startRect);
                }
                else
                {
                    PointF[] rect = new PointF[] {
						this._lineStartPoint, /* image space */
						this._lineEndPoint /* image space */};
                    this.Transform.TransformPoints(rect); // to view space

                    RectangleF lineRect = Utility.PointsToRectangle(
                        this._lineStartPoint, this._rubberbandEndPoint, this.Transform);
                    e.Graphics.DrawRectangle(Pens.Red, 
                        lineRect.X, lineRect.Y, lineRect.Width, lineRect.Height);

                    RectangleF startRect = new RectangleF(rect[0], SizeF.Empty);
                    startRect.Inflate(2f, 2f);
                    e.Graphics.FillEllipse(Brushes.Orange, startRect);

                    RectangleF endRect = new RectangleF(rect[1], SizeF.Empty);
                    endRect.Inflate(2f, 2f);
                    e.Graphics.FillEllipse(Brushes.Orange, endRect);
                }
            }
        } 
        #endregion

        #region Implant support
        /// <summary>
        /// Gets or sets the display mode of the Implant overlays
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImplantModes ImplantMode
        {
            get
            {
                return _implantMode;
            }
            set
            {
                // Edit mode switches to the hand cursor, while other modes leave the cursor
                // unchanged. Every assignment repaints the whole control.
                _implantMode = value;
                if (_implantMode == ImplantModes.Edit)
                    this.Cursor = Cursors.Hand;
                this.Invalidate();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Implant SelectedImplant
        {
            get { return _selectedImplant; }
            set { _selectedImplant = value; }
        }

        /// <summary>
        /// Gets or sets whether implant instances will replace identical instances of them
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ImplantReplaceMode
        {
            get { return _implantReplaceMode; }
            set { _implantReplaceMode = value; }
        }

        /// <summary>
        /// Tries to find a implant instance which can be hit at the client position
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool ImplantHitTest(MouseEventArgs e)
        {
            // Converts the position to image coordinates and lets _dio test its overlays there.
            return _dio.ImplantHitTest(ClientPointToImage(e.Location));
        }

        public void SelectImplantFromHitTest(MouseEventArgs e)
        {
            _dio.SelectImplantFromHitTest(ClientPointToImage(e.Location));
        }

        public void ResetImplantModes()
        {
            _dio.ResetImplantModes();
        }

        /// <summary>
        /// A clone of the view transform is scaled by _annotationScaleRatio, so overlays kept at
        /// annotation scale land on the view. The control's own Transform is left untouched. Hidden
        /// mode skips overlay painting.
        /// </summary>
        void ImplantPaintFunction(PaintEventArgs e)
        {
            using (Matrix trafo = Transform.Clone())
            {
                trafo.Scale(
                    (float)_annotationScaleRatio,
                    (float)_annotationScaleRatio);
                if (ImplantMode != ImplantModes.Hidden)
                    _dio.OnImplantPaint(e, trafo);
            }
        }

        /// <summary>
        /// Gets the current transformation of the DIO instance
        /// </summary>
        /// <returns></returns>
        private Matrix GetTransformation()
        {
            // Turns the image orientation into a rotation in degrees and a horizontal flip, then
            // inverts the flip when the preference for the image category asks for a flipped view.
            // For example, Rn0_Left gives 90 degrees with a flip, and a category that needs a
            // flipped view turns that flip off. With no _dio it returns an identity matrix. The
            // caller disposes the result.
            if (_dio == null)
                return new Matrix();
            float rotation = 0;
            bool filpx = false;
            switch (DexImage.Orientation)
            {
                case SydaviaOrientation.NOK_Right:
                    filpx = true;
                    break;
                case SydaviaOrientation.R0_Left:
                    rotation = 90;
                    break;
                case SydaviaOrientation.R1_Left:
                    rotation = 180;
                    break;
                case SydaviaOrientation.R2_Left:
                    rotation = 270;
                    break;
                case SydaviaOrientation.Rn2_Left:
                    filpx = true;
                    rotation = 270;
                    break;
                case SydaviaOrientation.Rn0_Left:
                    filpx = true;
                    rotation = 90;
                    break;
                case SydaviaOrientation.Rn1_Left:
                    filpx = true;
                    rotation = 180;
                    break;
                default:
                    break;
            }
            if (DEXISPreferences.DEXIS
                .NeedsFlippedView(DexImage.ImageCategory))
                filpx = !filpx;
            return _dio.GetTransformation(
                rotation,
                filpx,
                true);
        }

        void ImplantMouseDownFunction(MouseEventArgs e)
        {
            if (_dio == null)
                return;
            // Focus is taken on every press, before _dio handles it.
            this.Focus();
            bool overlayIsBeingEdited = _dio.OnImplantMouseDown(
                e, ClientPointToImage(e.Location));

            // A new overlay is added only with the left button and a selected implant, and only
            // when no overlay was grabbed for editing or replace mode is on. The final argument is
            // true only when both hold, which asks _dio to replace the grabbed overlay.
            if (!overlayIsBeingEdited ||
                _implantReplaceMode)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (_selectedImplant != null)
                    {
                        using (Matrix trafo = GetTransformation())
                        {
                            _dio.AddOverlay(
                                _selectedImplant.Id,
                                _selectedImplant.FamilyId,
                                ClientPointToImage(e.Location),
                                trafo,
                                overlayIsBeingEdited && _implantReplaceMode);
                        }
                        this.Invalidate();
                    }
                }
            }
        }

        void ImplantMouseUpFunction(MouseEventArgs e)
        {
            if (_dio == null)
                return;

            // Releasing outside the view area first tries to delete the dragged implants. If
            // nothing was deleted, the drag is cancelled. The release is still forwarded to _dio
            // afterwards.
            if (!(this.PhysicalViewRectangle.Contains(e.Location)))
            {
                if (!(_dio.DeleteDraggedImplants()))
                    _dio.CancelImplantDragging();
                this.Invalidate();
            }

            _dio.OnImplantMouseUp(e, ClientPointToImage(e.Location));
        }

        /// <summary>
        /// Moves are forwarded only while the pointer is inside the view area.
        /// </summary>
        void ImplantMouseMoveFunction(MouseEventArgs e)
        {
            if (_dio != null && this.PhysicalViewRectangle.Contains(e.Location))
                _dio.OnImplantMouseMove(e, this.ClientPointToImage(e.Location));
        }

        /// <summary>
        /// Stopping the timer means each Start shows the tooltip once, using the text and position
        /// stored by the hover handler.
        /// </summary>
        void OnToolTipTimer(Object timer, EventArgs eventArgs)
        {
            Debug.Assert(
                null != timer as Timer,
                "Need to get timer reference!");
            (timer as Timer).Stop();
            toolTip.ToolTipTitle = string.Empty;
            toolTip.Show(_toolTipText, this, _toolTipPoint);
        }

        void OnImplantEvent(Object sender, ImplantEventArgs e)
        {
            // Ignores events whose sender is not an implant instance held by _dio.
            ImplantInstance instance = sender as ImplantInstance;
            if (instance == null || !_dio.Contains(instance))
                return;

            switch (e.Type)
            {
                case ImplantEventArgs.EventType.PaintRequest:
                    this.Invalidate();
                    break;
                case ImplantEventArgs.EventType.Clicked:
                    // 43212: Present tooltip only with left button or null
                    if (e.MouseArgs.Button == MouseButtons.Left ||
                        e.MouseArgs.Button == MouseButtons.None)
                    {
                        // A click shows the annotation text at the click position for 5000 ms.
                        toolTip.ToolTipTitle = string.Empty;
                        toolTip.Show(
                            instance.AnnotationText,
                            this,
                            e.MouseArgs.Location,
                            5000);
                    }
                    break;
                case ImplantEventArgs.EventType.Hovering:
                    // A hovering instance gets a delayed tooltip: text and position are stored for
                    // OnToolTipTimer and the timer starts. Otherwise any pending tooltip is
                    // stopped and hidden.
                    if ((instance.SelectionMode &
                            ImplantInstance.SelectionModes.Hovering) ==
                            ImplantInstance.SelectionModes.Hovering)
                    {
                        _toolTipText = instance.AnnotationText;
                        _toolTipPoint = e.MouseArgs.Location;
                        _toolTipTimer.Start();
                    }
                    else
                    {
                        _toolTipTimer.Stop();
                        toolTip.Hide(this);
                    }
                    break;
                case ImplantEventArgs.EventType.ActivePointChanged:
                    // Picks the cursor for the part under the pointer. Any hit area not listed
                    // leaves the cursor unchanged.
                    switch (instance.PartUnderCursor)
                    {
                        case ImplantInstance.HitAreaType.None:
                            this.Cursor = Cursors.Hand;
                            break;
                        case ImplantInstance.HitAreaType.Center:
                            this.Cursor = CustomCursors.GetCursor.Shift;
                            break;
                        case ImplantInstance.HitAreaType.NE:
                            this.Cursor = CustomCursors.GetCursor.RotateNE;
                            break;
                        case ImplantInstance.HitAreaType.SE:
                            this.Cursor = CustomCursors.GetCursor.RotateSE;
                            break;
                        case ImplantInstance.HitAreaType.SW:
                            this.Cursor = CustomCursors.GetCursor.RotateSW;
                            break;
                        case ImplantInstance.HitAreaType.NW:
                            this.Cursor = CustomCursors.GetCursor.RotateNW;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// After implants are deleted, the cursor goes back to the hand. Other event types are
        /// ignored.
        /// </summary>
        void OnImplantsEvent(Object sender, ImplantsEventArgs e)
        {
            switch (e.Type)
            {
                case ImplantsEventArgs.EventType.Deleted:
                    this.Cursor = Cursors.Hand;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
