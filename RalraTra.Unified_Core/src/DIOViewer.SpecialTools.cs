/*
 * Holds the viewer's special tools and the calibration input. The SpecialToolMode setter throws
 * away the unfinished input, spotlight spots, tool bitmap and overlay edits of the tool before,
 * then readies the new one. Mouse, leave and paint events reach a per-tool function chosen by
 * _specialToolMode. The calibration tools share _lineStartPoint, _activeEllipseF and
 * _rubberbandEndPoint with the setter: a first left click records the start and clips the cursor
 * to the image, and a second click ends the shape, asks for its known length and adds a
 * CalibrationLine or CalibrationEllipse to _dio.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.Calibration;
using RalraTra.Unified_Core.CustomCursors;
using RalraTra.Unified_Core.DEXISSpecific;

namespace RalraTra.Unified_Core
{
    /// <summary>
    /// The special tools: mode, mouse and paint dispatch, grid and calibration input.
    /// </summary>
    public partial class DIOViewer
    {
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GridMode
        {
            get { return _gridMode; }
            // Each change repaints at once, so the grid shows or hides without waiting for another
            // paint.
            set { _gridMode = value; Invalidate(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CalibrationModes CalibrationMode
        {
            get { return _calibrationMode; }
            // Repaints so the calibrations appear, hide or change their edit look right away.
            set { _calibrationMode = value; Invalidate(); }
        }

        /// <summary>
        /// Setting a tool drops the unfinished input of the one before, edits of annotations,
        /// implants and calibrations included, and prepares the new one: its bitmap, cursor and
        /// edit modes.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SpecialToolModes SpecialToolMode
        {
            get { return _specialToolMode; }
            set
            {
                // An empty rectangle lifts the clip that a first calibration click sets, so the
                // cursor is free again if the tool changes between the two clicks.
                Cursor.Clip = Rectangle.Empty;
                // Clears the half-drawn line or rectangle; the mouse-up and calibration handlers
                // treat PointF.Empty as "no start point yet", so leftover points would make the
                // new tool finish a shape it never began.
                _lineStartPoint = _lineEndPoint = _rubberbandEndPoint = PointF.Empty;
                _activeEllipseF = new EllipseF();
                _densityMeasurementComplete = false;
                // This reads the tool being left, before the assignment below, so the region
                // selection is only reset when Region was the active tool.
                if (_specialToolMode == SpecialToolModes.Region)
                {
                    ResetSelection();
                    _regionSelected = false;
                }
                // The working spot and both history stacks hold spots that own images, so each is
                // disposed before the lists are emptied.
                foreach (Spot spot in _spotlightSpots) Utility.SafeDispose(spot);
                _spotlightSpots.Clear();
                foreach (Spot[] spots in _spotlightUndo) foreach (Spot spot in spots) Utility.SafeDispose(spot);
                _spotlightUndo.Clear();
                foreach (Spot[] spots in _spotlightRedo) foreach (Spot spot in spots) Utility.SafeDispose(spot);
                _spotlightRedo.Clear();
                Utility.SafeDispose(_specialToolBitmap);
                _specialToolBitmap = null;
                // These go through the properties rather than the fields so that their setters
                // run; an overlay edit left open by the old tool ends in plain visible mode.
                if (_annotationMode == AnnotationModes.Edit) AnnotationMode = AnnotationModes.Visible;
                if (_implantMode == ImplantModes.Edit) ImplantMode = ImplantModes.Visible;
                if (_calibrationMode == CalibrationModes.Edit) CalibrationMode = CalibrationModes.Visible;

                // Assigned only after the cleanup above, which still needs the old value.
                _specialToolMode = value;
                Cursor = Cursors.Default;
                switch (value)
                {
                    case SpecialToolModes.PseudoColor:
                        // Setting the property to its own stored value runs its setter again for
                        // the new tool.
                        PseudoColorMode = _pseudoColorMode;
                        break;
                    case SpecialToolModes.Spotlight:
                        // Starts the working spot; SpecialToolMouseLeaveFunction always takes the
                        // last spot of this list, so Spotlight needs it to hold at least one.
                        _spotlightSpots.Add(new Spot());
                        SpotlightRegionMode = _spotlightRegionMode;
                        break;
                    case SpecialToolModes.Region:
                        SpotlightRegionMode = _spotlightRegionMode;
                        Cursor = Cursors.Cross;
                        break;
                    case SpecialToolModes.LineDensityGraph:
                    case SpecialToolModes.RectangleDensityGraph:
                    case SpecialToolModes.RectangleDexBone:
                        Cursor = GetCursor.CrossHair;
                        break;
                    case SpecialToolModes.DistanceMeasurement:
                    case SpecialToolModes.AngleMeasurement:
                    case SpecialToolModes.RootCanalMeasurement:
                        AnnotationMode = AnnotationModes.Edit;
                        // Maps the tool to its annotation type, for example AngleMeasurement to
                        // AnnotationType.AngleMeasurement; the root canal type is the fallback of
                        // the nested condition.
                        AnnotationTypeForEdit = value == SpecialToolModes.DistanceMeasurement ? AnnotationType.DistanceMeasurement
                            : value == SpecialToolModes.AngleMeasurement ? AnnotationType.AngleMeasurement : AnnotationType.RootCanalMeasurement;
                        Cursor = GetCursor.CrossHair;
                        break;
                    case SpecialToolModes.Annotation:
                        AnnotationMode = AnnotationModes.Edit;
                        break;
                    case SpecialToolModes.LineCalibration:
                    case SpecialToolModes.BallCalibration:
                    case SpecialToolModes.AutomaticBallCalibration:
                        CalibrationMode = CalibrationModes.Edit;
                        Cursor = GetCursor.CrossHair;
                        break;
                    case SpecialToolModes.Implant:
                        ImplantMode = ImplantModes.Edit;
                        break;
                }
                // One repaint after all the changes shows the new tool's state in a single pass.
                Invalidate();
            }
        }

        private void SpecialToolMouseDownFunction(MouseEventArgs e)
        {
            // PseudoColor has no case here, so presses in that tool go to no special-tool handler.
            switch (_specialToolMode)
            {
                case SpecialToolModes.Spotlight:
                    // Spotlight takes presses only once the tool bitmap exists.
                    if (_specialToolBitmap != null) SpotlightMouseDownFunction(e);
                    break;
                case SpecialToolModes.Region:
                    RegionMouseDownFunction(e);
                    break;
                case SpecialToolModes.LineDensityGraph:
                    LineDensityGraphMouseDownFunction(e);
                    break;
                case SpecialToolModes.RectangleDensityGraph:
                case SpecialToolModes.RectangleDexBone:
                    RectangleDensityGraphMouseDownFunction(e);
                    break;
                case SpecialToolModes.DistanceMeasurement:
                case SpecialToolModes.AngleMeasurement:
                case SpecialToolModes.RootCanalMeasurement:
                case SpecialToolModes.Annotation:
                    AnnotationMouseDownFunction(e);
                    break;
                case SpecialToolModes.LineCalibration:
                case SpecialToolModes.BallCalibration:
                case SpecialToolModes.AutomaticBallCalibration:
                    CalibrationMouseDownFunction(e);
                    break;
                case SpecialToolModes.Implant:
                    ImplantMouseDownFunction(e);
                    break;
            }
        }

        private void SpecialToolMouseMoveFunction(MouseEventArgs e)
        {
            switch (_specialToolMode)
            {
                case SpecialToolModes.Spotlight:
                    // Spotlight also ignores moves outside the visible image area, so the spot
                    // never follows the mouse off the picture.
                    if (_specialToolBitmap != null && PhysicalViewRectangle.Contains(e.Location)) SpotlightMouseMoveFunction(e);
                    break;
                case SpecialToolModes.Region:
                    RegionMouseMoveFunction(e);
                    break;
                case SpecialToolModes.LineDensityGraph:
                    LineDensityGraphMouseMoveFunction(e);
                    break;
                case SpecialToolModes.RectangleDensityGraph:
                case SpecialToolModes.RectangleDexBone:
                    RectangleDensityGraphMouseMoveFunction(e);
                    break;
                case SpecialToolModes.DistanceMeasurement:
                case SpecialToolModes.AngleMeasurement:
                case SpecialToolModes.RootCanalMeasurement:
                case SpecialToolModes.Annotation:
                    AnnotationMouseMoveFunction(e);
                    break;
                case SpecialToolModes.LineCalibration:
                case SpecialToolModes.BallCalibration:
                case SpecialToolModes.AutomaticBallCalibration:
                    CalibrationMouseMoveFunction(e);
                    break;
                case SpecialToolModes.Implant:
                    ImplantMouseMoveFunction(e);
                    break;
            }
        }

        private void SpecialToolMouseUpFunction(MouseEventArgs e)
        {
            // Only the rectangle, annotation, calibration and implant tools act on release;
            // Spotlight, Region and LineDensityGraph end their input elsewhere.
            switch (_specialToolMode)
            {
                case SpecialToolModes.RectangleDensityGraph:
                case SpecialToolModes.RectangleDexBone:
                    // A release with no recorded start point, such as one whose press came before
                    // the tool was chosen, does not finish a rectangle.
                    if (_lineStartPoint != PointF.Empty) RectangleDensityGraphMouseUpFunction(e);
                    break;
                case SpecialToolModes.DistanceMeasurement:
                case SpecialToolModes.AngleMeasurement:
                case SpecialToolModes.RootCanalMeasurement:
                case SpecialToolModes.Annotation:
                    AnnotationMouseUpFunction(e);
                    break;
                case SpecialToolModes.LineCalibration:
                case SpecialToolModes.BallCalibration:
                case SpecialToolModes.AutomaticBallCalibration:
                    // The release goes straight to the calibrations in image coordinates, ending
                    // any drag of an existing one.
                    _dio.OnCalibrationMouseUp(e, ClientPointToImage(e.Location));
                    break;
                case SpecialToolModes.Implant:
                    ImplantMouseUpFunction(e);
                    break;
            }
        }

        /// <summary>
        /// The working spot leaves with the mouse; edits of an annotation end their hover.
        /// </summary>
        private void SpecialToolMouseLeaveFunction()
        {
            switch (_specialToolMode)
            {
                case SpecialToolModes.Spotlight:
                    // The last spot in the list is the one following the mouse.
                    Spot spot = _spotlightSpots[_spotlightSpots.Count - 1];
                    // The spot's old area is invalidated before its image is dropped, so the next
                    // paint erases it.
                    if (spot.SpotImage != null && spot.SpotPoint != PointF.Empty) InvalidateSpot(spot);
                    Utility.SafeDispose(spot.SpotImage);
                    spot.SpotImage = null;
                    spot.SpotPoint = PointF.Empty;
                    break;
                case SpecialToolModes.DistanceMeasurement:
                case SpecialToolModes.AngleMeasurement:
                case SpecialToolModes.RootCanalMeasurement:
                case SpecialToolModes.Annotation:
                    AnnotationMouseLeaveFunction();
                    break;
            }
        }

        /// <summary>
        /// The tool's picture, then the calibrations, implants and annotations over it. Each part
        /// paints with its own clip and transform.
        /// </summary>
        private void SpecialToolsPaintFunction(PaintEventArgs e)
        {
            // Saving before and restoring after each part keeps one part's clip or transform from
            // reaching the next.
            GraphicsState state = e.Graphics.Save();
            switch (_specialToolMode)
            {
                case SpecialToolModes.PseudoColor:
                    PseudoColorPaintFunction(e);
                    break;
                case SpecialToolModes.Spotlight:
                    SpotlightPaintFunction(e);
                    break;
                case SpecialToolModes.Region:
                    // Region paints while nothing is selected yet, so the selection can be drawn,
                    // or once its bitmap exists.
                    if (_specialToolBitmap != null || !_regionSelected) RegionPaintFunction(e);
                    break;
                case SpecialToolModes.LineDensityGraph:
                    LineDensityGraphPaintFunction(e);
                    break;
                case SpecialToolModes.RectangleDensityGraph:
                case SpecialToolModes.RectangleDexBone:
                    RectangleDensityGraphPaintFunction(e);
                    break;
            }
            e.Graphics.Restore(state);
            state = e.Graphics.Save();
            // The calibrations paint in every tool, over whatever the tool drew.
            CalibrationPaintFunction(e);
            e.Graphics.Restore(state);
            ImplantPaintFunction(e);
            AnnotationPaintFunction(e);
        }

        #region Calibration input
        public bool CalibrationObjHitTest(MouseEventArgs e)
        {
            // Hidden calibrations never count as hit; otherwise the client point is turned into
            // image coordinates and tested against each line and ellipse.
            return _calibrationMode != CalibrationModes.Hidden && _dio.CalibrationHitTest(ClientPointToImage(e.Location));
        }

        /// <summary>
        /// A press on a calibration goes to it. Otherwise, in the calibration tools, a left click
        /// starts the line or ball at its first edge and the second click ends it; the known length
        /// (the ball's diameter) is asked for, and the new calibration scales the image.
        /// </summary>
        private void CalibrationMouseDownFunction(MouseEventArgs e)
        {
            if (_dio == null) return;
            PointF point = ClientPointToImage(e.Location);
            // A press on an existing calibration wins over starting a new one, so handles can be
            // dragged while a calibration tool is active.
            if (_calibrationMode != CalibrationModes.Hidden && _dio.OnCalibrationMouseDown(e, point))
            {
                Invalidate();
                return;
            }
            // Only the left button starts or ends a calibration shape.
            if (e.Button != MouseButtons.Left) return;
            switch (_specialToolMode)
            {
                case SpecialToolModes.LineCalibration:
                    if (_lineStartPoint == PointF.Empty)
                    {
                        // The cursor is held inside the image until the second click, so the end
                        // point cannot leave it.
                        Cursor.Clip = ImageClipRect;
                        _lineStartPoint = _rubberbandEndPoint = point;
                    }
                    else
                    {
                        Cursor.Clip = Rectangle.Empty;
                        var line = new LineF(_lineStartPoint, point);
                        // The start is cleared before the dialog opens, so the rubber band is no
                        // longer painted while it shows and the next click starts afresh.
                        _lineStartPoint = PointF.Empty;
                        Invalidate();
                        float length;
                        // A zero-length line is dropped before any division. The scale is
                        // millimetres per image pixel: a 200-pixel line with 5 mm entered gives 5
                        // / 200 = 0.025.
                        if (line.Length > 0 && AskCalibrationLength(new CalibrationLineInputDialog(), out length))
                        {
                            _dio.AddOverlay(new CalibrationLine(line, length / line.Length));
                            FireCalibrationComplete();
                        }
                    }
                    break;
                case SpecialToolModes.BallCalibration:
                case SpecialToolModes.AutomaticBallCalibration:
                    if (_activeEllipseF.Startpoint == PointF.Empty)
                    {
                        Cursor.Clip = ImageClipRect;
                        _activeEllipseF.Startpoint = _rubberbandEndPoint = point;
                    }
                    else
                    {
                        Cursor.Clip = Rectangle.Empty;
                        _activeEllipseF.Endpoint = point;
                        var ellipse = _activeEllipseF;
                        // A fresh ellipse replaces the active one before the dialog, as for the
                        // line, so a cancel leaves no half shape behind.
                        _activeEllipseF = new EllipseF();
                        Invalidate();
                        float diameter;
                        if (ellipse.Width > 0 && AskCalibrationLength(new CalibrationBallInputDialog(), out diameter))
                        {
                            // Each axis gets its own scale: a 5 mm ball drawn 100 by 125 pixels
                            // gives 0.05 across and 0.04 down.
                            _dio.AddOverlay(new CalibrationEllipse(new EllipseF(ellipse), diameter / ellipse.Width, diameter / ellipse.Height));
                            FireCalibrationComplete();
                        }
                    }
                    break;
            }
            Invalidate();
        }

        /// <summary>
        /// The dialog gives micrometres; the calibrations count in millimetres.
        /// </summary>
        private bool AskCalibrationLength(MeasurementCalibrationForm dialog, out float millimetres)
        {
            // The field holds the open dialog only while it is shown and is null again before
            // returning.
            _measurementCalibrationDialog = dialog;
            using (dialog)
            {
                bool ok = dialog.ShowDialog(this) == DialogResult.OK;
                // The value is converted even after a cancel; for example 2500 micrometres becomes
                // 2.5 mm.
                millimetres = (float)(dialog.UM / 1000.0);
                _measurementCalibrationDialog = null;
                // A cancel or a length of zero or less returns false, and the caller then adds no
                // calibration.
                return ok && millimetres > 0;
            }
        }

        /// <summary>
        /// The rubber band follows the mouse between the two clicks; the calibrations take the
        /// moves for hovering and dragging.
        /// </summary>
        private void CalibrationMouseMoveFunction(MouseEventArgs e)
        {
            PointF point = ClientPointToImage(e.Location);
            // Between the two clicks the moves only drag the rubber band, and for the ball also
            // the ellipse's far corner; existing calibrations get no hover then.
            if (_lineStartPoint != PointF.Empty || _activeEllipseF.Startpoint != PointF.Empty)
            {
                _rubberbandEndPoint = point;
                if (_activeEllipseF.Startpoint != PointF.Empty) _activeEllipseF.Endpoint = point;
                Invalidate();
            }
            else if (_calibrationMode != CalibrationModes.Hidden)
                _dio.OnCalibrationMouseMove(e, point);
        }

        private void OnCalibrationEvent(object sender, CalibrationEventArgs e)
        {
            // Calibration events that arrive after the image is gone are ignored.
            if (_dio == null) return;
            switch (e.Type)
            {
                case CalibrationEventArgs.EventType.PaintRequest:
                case CalibrationEventArgs.EventType.ScaleChanged:
                    // A repaint request and a new scale both only need the picture redrawn.
                    Invalidate();
                    break;
                case CalibrationEventArgs.EventType.Clicked:
                    // Only the viewer whose calibration was clicked shows its text.
                    if ((e.MouseArgs.Button == MouseButtons.Left || e.MouseArgs.Button == MouseButtons.None) && _dio.CalibrationHitTest(ClientPointToImage(e.MouseArgs.Location)))
                    {
                        var line = sender as CalibrationLine;
                        var ellipse = sender as CalibrationEllipse;
                        toolTip.ToolTipTitle = string.Empty;
                        // Shows the clicked calibration's text at the mouse for 5000 ms; a sender
                        // that is neither a line nor an ellipse gets an empty tip.
                        toolTip.Show(line != null ? line.AnnotationText : ellipse != null ? ellipse.AnnotationText : string.Empty, this, e.MouseArgs.Location, 5000);
                    }
                    break;
            }
        }
        #endregion
    }
}
