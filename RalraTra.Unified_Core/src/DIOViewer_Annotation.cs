
/*
 * Routes mouse and paint events to the viewer's annotation list according to the annotation mode.
 * In Visible mode a click only shows the text of the topmost annotation under the pointer. In Edit
 * mode a right click selects an annotation, another click creates one of the edit type when none
 * is selected, and the selected annotation then receives press, move, release and leave events in
 * image coordinates. Painting scales a copy of the view transform and draws the annotations in
 * list order, and completed measurements are reported through the measurement event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RalraTra.Unified_Core.Annotations;

using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using Leadtools;
using Leadtools.ImageProcessing;
using RalraTra.Unified_Core.CosmeticObjects;
using DIALOGRESULT = System.Windows.Forms.DialogResult;
using IWin32Window = System.Windows.Forms.IWin32Window;
using MBUTTONS = System.Windows.Forms.MessageBoxButtons;
using MICON = System.Windows.Forms.MessageBoxIcon;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using MessageBox = System.Windows.Forms.MessageBox;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Cursors = System.Windows.Forms.Cursors;
using Pen = System.Drawing.Pen;
using UserControl = System.Windows.Forms.UserControl;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using ImageCodecInfo = System.Drawing.Imaging.ImageCodecInfo;

namespace RalraTra.Unified_Core {
    public partial class DIOViewer : UserControl {
        #region Methods
        /// <summary>
        /// Functions for switching to the right event handler
        /// </summary>
        private void AnnotationMouseDownFunction(MouseEventArgs e) {
            // Focus is taken on every click, whatever the annotation mode.
            Focus();

            // MouseButtons.None is accepted alongside Left, so a call with no button set also
            // triggers the tooltip lookup.
            if (_annotationMode == AnnotationModes.Visible && (e.Button == MouseButtons.Left || e.Button == MouseButtons.None)) {
                // Walks from the end of the list because painting goes in list order, so the
                // last-added annotation is drawn on top and the first hit here is that topmost
                // one.
                for (int i = _annotations.Count - 1; i >= 0; i--) {
                    if (_annotations[i].HitTest(ClientPointToImage(e.Location), new Size(DIO.ProcessedImage.Width, DIO.ProcessedImage.Height))) {
                        if (!String.IsNullOrEmpty(_annotations[i].Text)) {
                            toolTip.ToolTipTitle = string.Empty;
                            // The tooltip shows for 5 * 1000 = 5000 ms at the click location; a
                            // hit annotation with no text still ends the search, so annotations
                            // beneath it get no tooltip.
                            toolTip.Show(_annotations[i].Text, this, e.Location, 5 * 1000);
                        }
                        break; 
                    }
                }
            }
            else if (_annotationMode == AnnotationModes.Edit) {
                // A right click only selects: the topmost hit becomes AnnotationSelected and the
                // control repaints, while a miss leaves the previous selection in place.
                if (e.Button == MouseButtons.Right) {
                    for (int i = _annotations.Count - 1; i >= 0; i--) {
                        if (_annotations[i].HitTest(ClientPointToImage(e.Location), new Size(DIO.ProcessedImage.Width, DIO.ProcessedImage.Height))) {
                            AnnotationSelected = _annotations[i];
                            Invalidate();
                            break;
                        }
                    }
                }
                else if (AnnotationSelected == null) {
                    // A new annotation is created only when nothing is selected. Measurement types
                    // are always red with pen size 1, while polygon, alert and draw annotations
                    // take the viewer's current color and pen size; any other type leaves
                    // AnnotationSelected null.
                    switch (AnnotationTypeForEdit) {
                        case AnnotationType.DistanceMeasurement:
                            AnnotationSelected = new MeasurementAnnotation(AnnotationType.DistanceMeasurement) { ForegroundColor = Color.Red, PenSize = 1 };
                            // Each new annotation is wired to Annotation_OnRequestPaint so its own
                            // changes repaint the control, and it is appended last, so it paints
                            // on top.
                            AnnotationSelected.RequestPaintEvent += Annotation_OnRequestPaint;
                            _annotations.Add(AnnotationSelected);
                            break;
                        case AnnotationType.AngleMeasurement:
                            AnnotationSelected = new MeasurementAnnotation(AnnotationType.AngleMeasurement) { ForegroundColor = Color.Red, PenSize = 1 };
                            AnnotationSelected.RequestPaintEvent += Annotation_OnRequestPaint;
                            _annotations.Add(AnnotationSelected);
                            break;
                        case AnnotationType.RootCanalMeasurement:
                            AnnotationSelected = new RootCanalMeasurementAnnotation() { ForegroundColor = Color.Red, PenSize = 1 };
                            AnnotationSelected.RequestPaintEvent += Annotation_OnRequestPaint;
                            _annotations.Add(AnnotationSelected);
                            break;
                        case AnnotationType.Polygon:
                            AnnotationSelected = new PolygonAnnotation() { ForegroundColor = _annotationForegroundColor, PenSize = _annotationPenSize };
                            AnnotationSelected.RequestPaintEvent += Annotation_OnRequestPaint;
                            _annotations.Add(AnnotationSelected);
                            break;

						case AnnotationType.Alert:
							AnnotationSelected = new AlertAnnotation() { ForegroundColor = _annotationForegroundColor, PenSize = _annotationPenSize };
							AnnotationSelected.RequestPaintEvent += Annotation_OnRequestPaint;
							_annotations.Add(AnnotationSelected);
							break;

						case AnnotationType.Draw:
                            AnnotationSelected = new DrawAnnotation() { ForegroundColor = _annotationForegroundColor, PenSize = _annotationPenSize };
                            AnnotationSelected.RequestPaintEvent += Annotation_OnRequestPaint;
                            _annotations.Add(AnnotationSelected);
                            break;
                    }
                }
                // The selected annotation receives the press whether it was just created or chosen
                // earlier.
                if (AnnotationSelected != null) {
                    // Don't allow resize ...
                    if (AnnotationTypeForEdit == AnnotationType.Polygon) {
                        // While polygon editing is active, a press on a selected measurement is
                        // not forwarded, and the matching release then shows the warning instead.
                        if (AnnotationSelected.AnnotationType == AnnotationType.DistanceMeasurement ||
                            AnnotationSelected.AnnotationType == AnnotationType.AngleMeasurement ||
                            AnnotationSelected.AnnotationType == AnnotationType.RootCanalMeasurement) {

                            // This is handled on a MouseUp event
                            return;
                        }
                    }
                    AnnotationSelected.MouseDown(e, ClientPointToImage(e.Location));
                }
            }
        }
        /// <summary>
        /// Functions for switching to the right event handler
        /// </summary>
        private void AnnotationMouseUpFunction(MouseEventArgs e) {
            // Only Edit mode reacts to releases.
            if (_annotationMode != AnnotationModes.Edit)
                return;

            if (AnnotationSelected != null) {
                if (AnnotationTypeForEdit == AnnotationType.Polygon) {
                    // Mirrors the check in AnnotationMouseDownFunction: since the press was not
                    // forwarded, the release warns and is not forwarded either.
                    if (AnnotationSelected.AnnotationType == AnnotationType.DistanceMeasurement ||
                        AnnotationSelected.AnnotationType == AnnotationType.AngleMeasurement ||
                        AnnotationSelected.AnnotationType == AnnotationType.RootCanalMeasurement) {

                        // No resize on this

                        MessageBox.Show(Properties.Resources.StringWarningCannotModifyMeasurements, Properties.Resources.StringWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                AnnotationSelected.MouseUp(e, ClientPointToImage(e.Location));

                // The completion event depends on the tool type being edited, not on the selected
                // annotation's own type, and it fires on every release with the annotation's
                // current Points list.
                if (AnnotationTypeForEdit == AnnotationType.DistanceMeasurement)
                    FireDistanceMeasurementComplete(AnnotationSelected.Points);
                if (AnnotationTypeForEdit == AnnotationType.AngleMeasurement)
                    FireAngleMeasurementComplete(AnnotationSelected.Points);
                if (AnnotationTypeForEdit == AnnotationType.RootCanalMeasurement)
                    FireRootCanalMeasurementComplete(AnnotationSelected.Points);
            }
        }
        /// <summary>
        /// Functions for switching to the right event handler
        /// </summary>
        private void AnnotationMouseMoveFunction(MouseEventArgs e) {
            if (_annotationMode != AnnotationModes.Edit)
                return;

            if (AnnotationSelected != null) {
                // Distance and angle measurements receive moves only while the pointer is inside
                // the physical view rectangle; every other annotation receives all moves.
                if (AnnotationSelected.AnnotationType == AnnotationType.DistanceMeasurement ||
                    AnnotationSelected.AnnotationType == AnnotationType.AngleMeasurement) {

                    if (this.PhysicalViewRectangle.Contains(e.Location))
                        AnnotationSelected.MouseMove(e, ClientPointToImage(e.Location));
                }
                else
                    AnnotationSelected.MouseMove(e, ClientPointToImage(e.Location));

                // Inside the view, the selected annotation chooses the cursor for the image point
                // under the pointer; outside it, the default cursor is restored.
                Cursor = this.PhysicalViewRectangle.Contains(e.Location) ?
            AnnotationSelected.GetCursor(ClientPointToImage(e.Location)) : Cursors.Default;
            }
            else {
                // With nothing selected, the cursor previews the tool for AnnotationTypeForEdit
                // while the pointer is over the view.
                Cursor = this.PhysicalViewRectangle.Contains(e.Location) ?
            GetCursorFromAnnotationType(AnnotationTypeForEdit) : Cursors.Default;
            }
        }
        /// <summary>
        /// Functions for switching to the right event handler
        /// </summary>
        private void AnnotationMouseLeaveFunction() {
            if (_annotationMode != AnnotationModes.Edit)
                return;

            // Without a selection there is nothing to notify.
            if (AnnotationSelected != null)
                AnnotationSelected.MouseLeave();
        }
        /// <summary>
        /// Functions for switching to the right event handler
        /// </summary>
        private void AnnotationPaintFunction(PaintEventArgs e) {
            if (_annotationMode == AnnotationModes.Hidden)
                return;
            else if (_annotationMode == AnnotationModes.Visible) {
                // A clone is scaled so the control's own Transform stays unchanged; Scale prepends
                // by default, so annotation coordinates are multiplied by _annotationScaleRatio
                // before the view transform applies.
                using (Matrix m = Transform.Clone()) {
                    m.Scale((float)_annotationScaleRatio, (float)_annotationScaleRatio);

                    foreach (IAnnotation o in _annotations) {
                        IAnnotation annotation = o;
                        // Visible mode paints every annotation with both edit flags false, so no
                        // selection highlight appears.
                        annotation.Paint(e, m, (float)_annotationScaleRatio, false, false);
                    }
                }
            }
            else if (_annotationMode == AnnotationModes.Edit) {
                using (Matrix m = Transform.Clone()) {
                    m.Scale((float)_annotationScaleRatio, (float)_annotationScaleRatio);

                    switch (AnnotationTypeForEdit) {
                        case AnnotationType.DistanceMeasurement:
                        case AnnotationType.AngleMeasurement:
                        case AnnotationType.RootCanalMeasurement:
                            // The keyboard cursor marker appears only for measurement tools, and
                            // PointF.Empty at (0,0) stands for no cursor, so a cursor exactly at
                            // the image origin is not drawn.
                            if (_pointKeyboardCursor != PointF.Empty) {
                                PointF[] pts = new PointF[] { new PointF(_pointKeyboardCursor.X, _pointKeyboardCursor.Y) };
                                m.TransformPoints(pts);
                                // The point is mapped to client space first; inflating the 1x1
                                // ellipse by 6 on each side gives a second 13x13 ring around the
                                // same center.
                                RectangleF rc = new RectangleF(pts[0].X, pts[0].Y, 1, 1);

                                using (Pen p = new Pen(Brushes.OrangeRed)) {
                                    e.Graphics.DrawEllipse(p, rc);

                                    rc.Inflate(6, 6);
                                    e.Graphics.DrawEllipse(p, rc);
                                }
                            }
                            break;
                    }

                    // Annotations are drawn after the marker, in list order, with the edit flag
                    // on, and only the one equal to AnnotationSelected gets the selected flag.
                    foreach (IAnnotation o in _annotations) {
                        IAnnotation annotation = o;
                        annotation.Paint(e, m, (float)_annotationScaleRatio, true, (annotation == AnnotationSelected));
                    }
                }
            }
        }
        /// <summary>
        /// Every annotation created in AnnotationMouseDownFunction is wired to this handler, and
        /// any request invalidates the whole control.
        /// </summary>
        private void Annotation_OnRequestPaint(object sender, EventArgs e) {
            Invalidate();
        }
        #endregion
        #region Event and Delegate declarations

        #region Methods
        /// <summary>
        /// Each Fire method raises _measurementEvent only when a handler is attached, passing null
        /// as the sender along with the given points.
        /// </summary>
        private void FireDistanceMeasurementComplete(List<PointF> points) {
            if (null != _measurementEvent)
                _measurementEvent(null, new MeasurementEventArgs(MeasurementEventArgs.EventType.DistanceMeasurementComplete, points));
        }
        private void FireAngleMeasurementComplete(List<PointF> points) {
            if (null != _measurementEvent)
                _measurementEvent(null, new MeasurementEventArgs(MeasurementEventArgs.EventType.AngleMeasurementComplete, points));
        }
        private void FireRootCanalMeasurementComplete(List<PointF> points) {
            if (null != _measurementEvent)
                _measurementEvent(null, new MeasurementEventArgs(MeasurementEventArgs.EventType.RootCanalMeasurementComplete, points));
        }
        #endregion
        #endregion
    }
}
