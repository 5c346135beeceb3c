#region using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using RalraTra.DataLayer;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.Calibration;
using RalraTra.Unified_Core.CustomCursors;
using RalraTra.Unified_Core.Implants;
using RalraTra.Unified_Core.Properties;

#endregion

namespace RalraTra.Unified_Core
{
    ///<summary>
    /// The control class for the Sydavia dynamic image viewer.  This Class is
    /// responsible for rendering the DIO (which is provided to this class) to its client area.
    ///</summary>
    public partial class DIOViewer : UserControl
    {
        public event EventHandler AnnotationSelectedChanged
        {
            add { _annotationSelectedChanged += value; }
            remove { _annotationSelectedChanged -= value; }
        }

        public event EventHandler<MeasurementEventArgs> MeasurementEvent
        {
            add { _measurementEvent += value; }
            remove { _measurementEvent -= value; }
        }

        private void UpdateCloneCurrentPoint(PointF newPoint)
        {
            var rectangleFCloneRegion = RectangleF.Empty;

            // PointF.Empty means no clone point. Both the old and the new square are invalidated
            // so the previous marker is erased before the new one is drawn.
            if (_cloneCurrentPoint != PointF.Empty)
            {
                rectangleFCloneRegion = new RectangleF(ImagePointToClient(_cloneCurrentPoint), SizeF.Empty);
                // Together these give a 16x16 px square around the point in client coordinates.
                rectangleFCloneRegion.Inflate(6, 6);
                rectangleFCloneRegion.Inflate(2, 2); // give a couple extra pixels to pad to the point cursor can be seen and erased completely!!!
                Invalidate(Rectangle.Ceiling(rectangleFCloneRegion));
            }

            _cloneCurrentPoint = newPoint;
            if (_cloneCurrentPoint != PointF.Empty)
            {
                rectangleFCloneRegion = new RectangleF(ImagePointToClient(_cloneCurrentPoint), SizeF.Empty);
                rectangleFCloneRegion.Inflate(6, 6);
                rectangleFCloneRegion.Inflate(2, 2); // give a couple extra pixels to pad to the point cursor can be seen and erased completely!!!
                Invalidate(Rectangle.Ceiling(rectangleFCloneRegion));
            }

            // Update forces the invalidated areas to paint now, not when the message queue
            // empties, so the marker tracks the mouse.
            Update();
        }

        ///<summary>
        /// Simple wrapper around corrections to backwards capability and Sydavia/DCIM specifications.
        /// 1. If we are storing artefacts, be sure sure we always end in a CR-LF! (unterminated types will appear blank)
        /// 2. If we are storing optimized-rects (which were added 12/23/2010) then these are auto ignored by resorting to
        /// old behavior to load rects that don't have the new format keyword before their coordinates!  Nothing special
        /// need be done here, or anywhere else for that matter, other than to store the actual rects coordinates! Classic
        /// example of forwards compatibility!
        /// </summary>
        /// <param name="legacyAnnotation"></param>
        /// <returns>The annotation, terminated with CR-LF where required</returns>
        private static string CorrectLegacyAnnotation(string legacyAnnotation)
        {
            IEnumerable<char> acceptableAnnotationTypes = new List<char> { 'A', 'K', 'P', 'D', 'L', 'R' };
            // Only these tag letters get a terminator, and only when no CR-LF appears anywhere in
            // the record, not just at its end. An empty string passes through unchanged.
            if (acceptableAnnotationTypes.Any(x => legacyAnnotation.StartsWith(x.ToString())) && !legacyAnnotation.Contains("\r\n"))
                return legacyAnnotation + "\r\n";
            return legacyAnnotation;
        }

        /// <summary> Used to determine how mouse clicks, moves and button-ups are handled; basically they cause a state change that determines
        /// what gets painted and in what conditions. This is easier to work with than having multiple exclusive boolean 'view' properties.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public AnnotationModes AnnotationMode
        {
            get
            {
                return _annotationMode;
            }
            set
            {
                // Setting the same mode is a no-op, so the edit type and the selection are not
                // reset.
                if (_annotationMode == value)
                    return;
                _annotationMode = value;
                // Any mode change clears the edit type and then the selection. The selection
                // setter raises AnnotationSelectedChanged.
                AnnotationTypeForEdit = AnnotationType.None;
                AnnotationSelected = null;
                if (_annotationMode != AnnotationModes.Edit)
                    Cursor = Cursors.Default;
                Invalidate();
            }
        }

        /// <summary> Forcibly select an annotation type for editing/measuring without making an actual object; this is used by caller while
        /// polygons are in progress etc. The caller, as usual, must insure that no edit types are changed after an object has been edited.
        /// If this is a problem: either enforce in caller, disallow in editor or change the objects when edit type is changed.
        /// Changing EditType=Null or None doesn't change the AnnotationSelected; they are totally different!
        ///  </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public AnnotationType AnnotationTypeForEdit
        {
            get
            {
                return _annotationTypeForEdit;
            }
            set
            {
                _annotationTypeForEdit = value;
            }
        }

        /// <summary> KeepAnnotation and the AnnotationSelected and AnnotationTypeForEdit just getters, so callers need the public ability to clear all, to delete all (only after checking keep flag), to cancel an edit etc</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public IAnnotation[] Annotations
        {
            get
            {
                // Returns a snapshot; changing the array does not change the control's list.
                return _annotations.ToArray(); //  can never add or remove via the getter, even if the callers get an Array!
            }
        }

        /// <summary> The AnnotationType is not necessarily the same as the ones declared in AnnotationObj base class; this is done to accomodate ongoing edits! </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAnnotation AnnotationSelected
        {
            get
            {
                return _annotationSelected;
            }
            set
            {
                // Every set invalidates and raises the change event, even when the value is
                // unchanged or null. A null selection leaves the cursor as it was.
                _annotationSelected = value;
                Invalidate();
                if (_annotationSelected != null)
                    Cursor = GetCursorFromAnnotationType(_annotationSelected.AnnotationType);
                if (_annotationSelectedChanged != null)
                    _annotationSelectedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary> The semantics here are a little tricky; one they differ from real properties (like annotation mode) in that they can be
        /// set while AnnotationSelected is null, in which case we are only saving them, or when it is selected in which case it is a real property
        /// This works because the other thing to realize is that when we start editing we make a new AO which overwrites the back end properties.
        /// These accessors are used to set the visual properties both on the currently selected object and on the stored back end visual properties
        /// used while in state of null AnnotationSelected. </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Color AnnotationForegroundColor
        {
            get
            {
                // These getters read from the selected annotation when there is one. The setters
                // always update the stored default too, so the next new annotation inherits it.
                return (AnnotationSelected != null ? AnnotationSelected.ForegroundColor : _annotationForegroundColor);
            }
            set
            {
                _annotationForegroundColor = value;
                if (AnnotationSelected != null)
                    AnnotationSelected.ForegroundColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int AnnotationPenSize
        {
            get
            {
                return (AnnotationSelected != null ? AnnotationSelected.PenSize : _annotationPenSize);
            }
            set
            {
                _annotationPenSize = value;
                if (AnnotationSelected != null)
                    AnnotationSelected.PenSize = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public double AnnotationScaleRatio { set { _annotationScaleRatio = value > 0.0 ? value : 1.0; } }

        public bool InvalidImplants
        {
            get { return _invalidImplants; }
            protected set { _invalidImplants = value; }
        }

        /// <summary>DEX Image Editor implementation was hardwired to base annotation pen sizes at 800 pixels, would
        /// substitute the data it had to higher resolutions... we will follow the same rule</summary>
        public static int SydaviaCorrectPen(int width, int height, int pen, bool correctForPrinting)
        {
            var minpen = correctForPrinting ? 5 : 1;
            var size = Math.Max(width, height);
            while (size > 800)
            {
                pen = pen * 2 - 1;
                size /= 2;
            }
            // The cap applies only after upscaling, so the small-image loop can only shrink from
            // at most 15.
            pen = Math.Min(pen, 15);
            // ADDDED pen resize to meet DCIM for big images - Ortho images!!!
            while (size < 400)
            {
                pen = pen / 2 + 1;
                size *= 2;
            }
            // Printing enforces a floor of 5 so lines stay visible on paper; on screen the floor
            // is 1.
            return Math.Max(pen, minpen);
        }

        /// <summary> Returns the index of the matching color in SydaviaAnnotationColors, or -1 if there is none.</summary>
        public static int GetSydaviaAnnotationColorIndex(Color color)
        {
            var index = -1;
            for (var j = 0; j < SydaviaAnnotationColors.Length; j++)
                if (SydaviaAnnotationColors[j].B == color.B && SydaviaAnnotationColors[j].G == color.G && SydaviaAnnotationColors[j].R == color.R)
                {
                    index = j;
                    break;
                }
            return index;
        }

        public void NextAnnotation()
        {
            var found = false;
            // The search starts at the current selection and skips it. There is no wrap-around:
            // past the last match the selection becomes null.
            for (var i = (AnnotationSelected == null ? 0 : _annotations.IndexOf(AnnotationSelected)); i < _annotations.Count; i++)
            {
                if (_annotations[i] != AnnotationSelected && _annotations[i].AnnotationType == AnnotationTypeForEdit)
                {
                    AnnotationSelected = _annotations[i];
                    found = true;
                    break;
                }
                // ALIASING FOR BACKWARDS COMPATIBILITY !!!!
                if (_annotations[i] != AnnotationSelected && AnnotationTypeForEdit == AnnotationType.Polygon && (_annotations[i].AnnotationType == AnnotationType.AngleMeasurement || _annotations[i].AnnotationType == AnnotationType.DistanceMeasurement || _annotations[i].AnnotationType == AnnotationType.RootCanalMeasurement))
                {
                    AnnotationSelected = _annotations[i];
                    found = true;
                    break;
                }
            }
            if (!found)
                AnnotationSelected = null;
        }

        ///<summary>
        /// DEPRECATED: THIS has been deprecated.  It should be used when in draw mode.. which is unsupported. 
        /// In older Sydavia editor, this would delete the last line, but not be allowed beyond last point.
        /// We are going to allow this to delete the selected annotation, which may result in eventually
        /// going all the way back to a newly chosen shape.  This is just a safety mechanism - going back to
        /// original view, then select new shape.
        ///</summary>
        public bool DeleteAnnotationOrLastPoint()
        {
            // no annotation selected, nothing to delete.
            if (AnnotationSelected == null)
                return false;

            // Measurements lose one point per call instead of being removed whole.
            if ((AnnotationSelected.AnnotationType == AnnotationType.AngleMeasurement) ||
                (AnnotationSelected.AnnotationType == AnnotationType.DistanceMeasurement) ||
                (AnnotationSelected.AnnotationType == AnnotationType.RootCanalMeasurement))
            {
                return DeleteLastMeasurementPoint();
            }
            // remove the selected object, and invalidate the annotation selected.
            _annotations.Remove(AnnotationSelected);
            AnnotationSelected = null;
            return true;
        }

        public bool DeleteAnnotation()
        {
            // no annotation selected, nothing to delete.
            if (AnnotationSelected == null)
                return false;
            
            // remove the selected object, and invalidate the annotation selected.
            _annotations.Remove(AnnotationSelected);
            AnnotationSelected = null;
            return true;
        }

        /// <summary> Call when annotation is edited and being re-saved to remove all that don't have the Keep flag set. AnnotationsSelected is
        /// not changed and can still point to a deleted object, so all caller should reset it to null after any delete operations. </summary>
        public void DeleteFlaggedAnnotations()
        {
            // Copied first because removing from _annotations while enumerating it would throw.
            var arAO = new IAnnotation[_annotations.Count];
            _annotations.CopyTo(arAO);

            foreach (var ao in arAO)
                if (ao.KeepAnnotation == false)
                    _annotations.Remove(ao);
            Invalidate();
        }

        /// <summary> Sets a flag so that the keep all flag does not get turned off when we inherit an UnKnown annotation; it essentially
        /// allows us to inherit them on any file we can process until they get re-written by a later action on the diox.xml file. </summary>
        public void SetKeepFlagForAllAnnotations(bool keepAnnotation)
        {
            // Affects only annotations currently loaded; ones added later keep their own flag.
            foreach (var ao in _annotations)
                ao.KeepAnnotation = keepAnnotation;
        }

        /// <summary>  The AnnotationSerial is the bulk string that comes from the editor's annotations that requires very tiny parsing
        /// Tag-Length-Value where the length is required because we rely on a delimitter character in that string, 
        /// where we assume no other numbers are delimitters; an increase in delimitters will require a larger-scale 
        /// parsing using CommaIndexArray or some such algorithm where we can have a loop that ref's the actual index 
        /// into the buffer and only compares lengths when delimitter requested, and copies in between!  
        /// Each DynamicImageObjectViewer can write whoe contents to a DOM node, and cache the string between calls whenever 
        /// we switch images - to preserved all annotations across any number of images, even tho the data per se is in 
        /// one big annotations string.</summary>
        public void LoadAnnotations(string annotations, SydaviaOrientation orientation)
        {
            // NOTE: if you want to disbale this operation use the Visible! property on the ImageViewer, not 'Enabled'
            Debug.Assert(_dio != null, "Must have an image to add annotation objects into!");
            // Both lists are cleared before the empty check, so null or empty input leaves no
            // annotations and no overlays.
            _annotations.Clear();
            _dio.ClearOverlays();
            if (String.IsNullOrEmpty(annotations))
                return;

            // Sizes come from OriginalImage on load, but SerializeAnnotations uses ProcessedImage.
            // Both are divided by the scale ratio so points stay in annotation units.
            var rotS = new SizeF(_dio.OriginalImage.Width / (float)_annotationScaleRatio, _dio.OriginalImage.Height / (float)_annotationScaleRatio);
            // Rotation centre (h/2, h/2) for a w x h frame. Rotating 90 degrees about it maps the
            // w x h frame onto an h x w frame at the same origin. Example: 1000x600 gives
            // (300,300).
            var pt90 = Point.Round(new PointF(rotS.Width / 2 - (rotS.Width - rotS.Height) / 2, rotS.Height / 2));
            var rotS720 = new SizeF(_dio.OriginalImage.Height / (float)_annotationScaleRatio, _dio.OriginalImage.Width / (float)_annotationScaleRatio);
            // Centre for the already rotated h x w frame, (w/2, w/2). Successive quarter turns
            // must alternate pt90 and pt720 because the frame's shape swaps each time.
            var pt720 = Point.Round(new PointF(rotS720.Width / 2 - (rotS720.Width - rotS720.Height) / 2, rotS720.Height / 2));

            var rotation = 0f;
            var mirror = false;
            switch (orientation)
            {
                case SydaviaOrientation.NOK_Right:
                    mirror = true;
                    break;
                case SydaviaOrientation.Rn0_Left:
                    mirror = true;
                    rotation = 90f;
                    break;
                case SydaviaOrientation.R0_Left:
                    rotation = 90f;
                    break;
                case SydaviaOrientation.Rn1_Left:
                    mirror = true;
                    rotation = 180f;
                    break;
                case SydaviaOrientation.R1_Left:
                    rotation = 180f;
                    break;
                case SydaviaOrientation.Rn2_Left:
                    mirror = true;
                    rotation = 270f;
                    break;
                case SydaviaOrientation.R2_Left:
                    rotation = 270f;
                    break;
                default:
                    break;
            }
            
            using (var transformationMatrix = _dio.GetTransformation(rotation, mirror, true))
            {
                // Records are separated by BEL characters. Empty pieces, such as those from a
                // leading or trailing separator, are skipped, so Substring(0,1) below always has a
                // character.
                foreach (var annotationSerial in annotations.Split(new[] { DexisAnnotationDelimiter }, StringSplitOptions.None))
                {
                    if (String.IsNullOrEmpty(annotationSerial))
                        continue;   

                    IAnnotation ao = null;
                    // HANDLE NEW STYLE ANNOTATIONS
                    try
                    {
                        switch (annotationSerial.Substring(0, 1))
                        {
                            case "A":
                                ao = new AlertAnnotation { KeepAnnotation = true };
                                break;
                            case "D":
                                ao = new DrawAnnotation { KeepAnnotation = true };
                                break;
                            case "L":
                                ao = new PolygonAnnotation { KeepAnnotation = true };
                                break;
                            case "M":
                                ao = new MeasurementAnnotation(AnnotationType.DistanceMeasurement) { KeepAnnotation = true };
                                break;
                            case "R":
                                ao = new RootCanalMeasurementAnnotation { KeepAnnotation = true };
                                break;

                            case "S":
                                _dio.AddOverlay(CalibrationLine.DeSerialize(annotationSerial, transformationMatrix));
                                break;

                            case "B":
                                _dio.AddOverlay(CalibrationEllipse.DeSerialize(annotationSerial, transformationMatrix));
                                break;

                            case "I":
                                _dio.AddOverlay(ImplantInstance.DeSerialize(annotationSerial, DIO, transformationMatrix));
                                break;
                        }
                    }
                    catch (ImplantException ex)
                    {
                        // Only implant deserialization failures are tolerated. Every other
                        // exception, including other ImplantException causes, propagates and
                        // aborts the whole load with the list partly filled.
                        if (ex.Cause != ImplantException.Causes.DeSerializationFailure)
                            throw;
                        // User has be warned that some annotations could not be re-populated
                        InvalidImplants = true;
                        MessageBox.Show(ex.Message);
                    }

                    if (ao != null)
                    {
                        if (ao.DeSerialize(CorrectLegacyAnnotation(annotationSerial)))
                        {
                            // Load applies the stored orientation: mirror first, then one quarter
                            // turn per 90 degrees. SerializeAnnotations applies the inverse (270
                            // on save for 90 on load), so a load and save round trip restores the
                            // stored coordinates.
                            switch (orientation)
                            {
                                case SydaviaOrientation.OK_Left:
                                case SydaviaOrientation.OK_Right:
                                    break;
                                case SydaviaOrientation.R0_Left:
                                    ao.Rotate90(pt90);
                                    break;
                                case SydaviaOrientation.R1_Left:
                                    ao.Rotate90(pt90);
                                    ao.Rotate90(pt720);
                                    break;
                                case SydaviaOrientation.R2_Left:
                                    ao.Rotate90(pt90);
                                    ao.Rotate90(pt720);
                                    ao.Rotate90(pt90);
                                    break;
                                case SydaviaOrientation.NOK_Right:
                                    ao.Mirror((int)Math.Round(rotS.Width));
                                    break;
                                case SydaviaOrientation.Rn0_Left:
                                    ao.Mirror((int)Math.Round(rotS.Width));
                                    goto case SydaviaOrientation.R0_Left;
                                case SydaviaOrientation.Rn1_Left:
                                    ao.Mirror((int)Math.Round(rotS.Width));
                                    goto case SydaviaOrientation.R1_Left;
                                case SydaviaOrientation.Rn2_Left:
                                    ao.Mirror((int)Math.Round(rotS.Width));
                                    goto case SydaviaOrientation.R2_Left;
                                default:
                                    throw new ArgumentOutOfRangeException("orientation");
                            }

                            // The paint hook is attached only after a successful DeSerialize, so
                            // failed records never reach the list or request repaints.
                            ao.RequestPaintEvent += Annotation_OnRequestPaint;
                            _annotations.Add(ao);
                        }
                        else
                            MessageBox.Show(Resources.StringAnnotationDeserializeError + annotationSerial);
                    }
                    //ELSE ao==null - UnKnown type in annotationSerial. This might be a feature in a future version on the diox.xml file
                }
            }
            Invalidate();
        }

        /// <summary> Called to build the bulk string for our annotations, which will be omitted by Editor if empty; members are self-terminating.
        /// as discussed in the constructor Each string is:  6-digit zero-padded LENGTH + predecessor + CR-LF.</summary>
        public string SerializeAnnotations(SydaviaOrientation orientation, bool flippedView)
        {
            Debug.Assert(_dio != null, "Must have an image to serialize annotation objects from!");

            // A flipped view toggles the mirror part of the orientation while keeping the
            // rotation, so Mirrored* becomes its plain counterpart and the reverse.
            if (flippedView)
            {
                // Convert the orientation to the appropriate mirror type of orientation.
                switch (orientation)
                {
                    case SydaviaOrientation.OK_Left:
                    case SydaviaOrientation.OK_Right:
                        orientation = SydaviaOrientation.NOK_Right;
                        break;
                    case SydaviaOrientation.R0_Left:
                        orientation = SydaviaOrientation.Rn0_Left;
                        break;
                    case SydaviaOrientation.R1_Left:
                        orientation = SydaviaOrientation.Rn1_Left;
                        break;
                    case SydaviaOrientation.R2_Left:
                        orientation = SydaviaOrientation.Rn2_Left;
                        break;
                    case SydaviaOrientation.NOK_Right:
                        orientation = SydaviaOrientation.OK_Right;
                        break;
                    case SydaviaOrientation.Rn0_Left:
                        orientation = SydaviaOrientation.R0_Left;
                        break;
                    case SydaviaOrientation.Rn1_Left:
                        orientation = SydaviaOrientation.R1_Left;
                        break;
                    case SydaviaOrientation.Rn2_Left:
                        orientation = SydaviaOrientation.R2_Left;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("orientation");
                }
            }

            if (InvalidImplants)
            {
                // Cancel is the default button. Cancelling throws, so the caller receives no
                // string and the flag stays set for the next attempt.
                if (MessageBox.Show(Resources.StringUnsupportedImplants, Resources.StringWarning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                    throw new ImplantException(ImplantException.Causes.SerializationCancelled, "Implant serialization cancelled!");
                InvalidImplants = false;
            }

            var rotS = new SizeF(_dio.ProcessedImage.Width / (float)_annotationScaleRatio, _dio.ProcessedImage.Height / (float)_annotationScaleRatio);
            var pt090 = Point.Round(new PointF(rotS.Width / 2 - (rotS.Width - rotS.Height) / 2, rotS.Height / 2));
            var rotS720 = new SizeF(_dio.ProcessedImage.Height / (float)_annotationScaleRatio, _dio.ProcessedImage.Width / (float)_annotationScaleRatio);
            var pt1800 = Point.Round(new PointF(rotS720.Width / 2 - (rotS720.Width - rotS720.Height) / 2, rotS720.Height / 2));

            // scan the list, 6 digit zero padded string LEN then string MSG
            var annotations = new List<string>();
            // Only annotations with KeepAnnotation set are written; the others are discarded from
            // the saved string.
            foreach (var annotation in _annotations.Where(a => a.KeepAnnotation))
            {
                // Transforms run on a clone so the live, on-screen annotations keep their current
                // coordinates.
                var ao = annotation.Clone();
                switch (orientation)
                {
                    case SydaviaOrientation.OK_Left:
                    case SydaviaOrientation.OK_Right:
                        break;
                    case SydaviaOrientation.R0_Left:
                        // Three quarter turns undo the single turn applied when a Reverse90 record
                        // was loaded.
                        ao.Rotate90(pt090);
                        ao.Rotate90(pt1800);
                        ao.Rotate90(pt090);
                        break;
                    case SydaviaOrientation.R1_Left:
                        ao.Rotate90(pt090);
                        ao.Rotate90(pt1800);
                        break;
                    case SydaviaOrientation.R2_Left:
                        // One quarter turn undoes the three applied when a Reverse270 record was
                        // loaded.
                        ao.Rotate90(pt090);
                        break;
                    case SydaviaOrientation.NOK_Right:
                        ao.Mirror((int)Math.Round(rotS.Width));
                        break;
                    case SydaviaOrientation.Rn0_Left:
                        ao.Mirror((int)Math.Round(rotS.Width));
                        goto case SydaviaOrientation.R0_Left;
                    case SydaviaOrientation.Rn1_Left:
                        ao.Mirror((int)Math.Round(rotS.Width));
                        goto case SydaviaOrientation.R1_Left;
                    case SydaviaOrientation.Rn2_Left:
                        ao.Mirror((int)Math.Round(rotS.Width));
                        goto case SydaviaOrientation.R2_Left;
                    default:
                        throw new ArgumentOutOfRangeException("orientation");
                }
                annotations.Add(ao.Serialize());
            }

            var calibrations = _dio.SerializeCalibrations();
            if (calibrations.Length > 0)
                annotations.Add(calibrations);
            var implants = _dio.SerializeImplants();
            if (implants.Length > 0)
                annotations.Add(implants);

            // Image.Get also adds a \r\n so we do not need an extra trailing Newline!
            return string.Join(DexisAnnotationDelimiter, annotations.ToArray());
        }

        /// <summary> Used by DicomManager.dll and internalized caller InsertAsDicomSecondaryCapture(JpgPath) that gets called from
        /// Imaging.dll. First call back calc's and OffScreenDC the save bitmap, which will then be saved to an actual file or
        /// sent to the DMWrapper call 'InsertAsDicomSecondaryCapture(BMPPath)'. The return is then used to calculate in and out values and
        /// other save parameters; the guts of these calls are accomodated via more PrePost callbacks to be added. For the sake of
        /// closing path/performance to the inteded ship state we will only have the DrawAnnotationsandImplants body, where the offscreen
        /// bitmap is the same size as original rather than the original bitmap used only for source data and resizing point masks etc.
        /// NEVER SIDE EFFECT ON THE ACTUAL DioViewer Surface! It is only a CallBody for dicom builder; the main OnPaint for user selection
        /// and in-process mouse operations is exactly the same but must include dib selection rect (which we are not even sure it will be impemented in nIDC).
        /// This definitely will not! It should be the split between what gets painted and what gets built for saving from the css.</summary>
        public Bitmap DrawAnnotationsAndImplants()
        {
            var image = new Bitmap(DIO.ProcessedImage.Width, DIO.ProcessedImage.Height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(image))
            {
                var rect = new Rectangle(Point.Empty, image.Size);
                g.DrawImage(DIO.ProcessedImage.CreateGdiPlusBitmap(), rect, rect, GraphicsUnit.Pixel);
                var pe = new PaintEventArgs(g, new Rectangle(Point.Empty, image.Size));
                AnnotationPaintFunction(pe);
                ImplantPaintFunction(pe);
            }
            return image;
        }

        ///<summary>
        /// CSS implements a 'rotate image' button, which simply rotates the image 90 degrees to the right, 
        /// as if the assistant used the rotate button on the returned image.   So, as an intergal part
        /// of the rotate image, we have to rotate the related annotations.
        ///</summary>
        public void RotateAnnotations90()
        {
            // Same centre as pt90 on load, based on the processed image, so repeated calls turn
            // annotations along with each quarter-turned image.
            var rotSize = new SizeF(DIO.ProcessedImage.Width / (float)_annotationScaleRatio, DIO.ProcessedImage.Height / (float)_annotationScaleRatio);
            var rotPt = new PointF(rotSize.Width / 2 - (rotSize.Width - rotSize.Height) / 2, rotSize.Height / 2);
            foreach (var ao in _annotations)
                ao.Rotate90(Point.Round(rotPt));
        }

        ///<summary>
        /// CSS implements a 'mirror image' button, which simply mirrors the image, 
        /// as if the assistant used the mirror button on the returned image.   So, as an intergal part
        /// of the mirror image, we have to mirror the related annotations.
        ///</summary>
        public void MirrorAnnotations()
        {
            var procSize = new SizeF(DIO.ProcessedImage.Width / (float)_annotationScaleRatio, DIO.ProcessedImage.Height / (float)_annotationScaleRatio);
            // Mirrors across the current processed width in annotation units.
            foreach (var ao in _annotations)
                ao.Mirror((int)Math.Round(procSize.Width));
        }

        public bool DeleteLastMeasurementPoint()
        {
            if (AnnotationSelected == null)
                return false;
            // The return value reports whether UndoLastAction actually removed a point. The
            // measurement events fire either way so listeners see the current points.
            var beforeCount = AnnotationSelected.Points.Count;
            AnnotationSelected.UndoLastAction();
            if (AnnotationTypeForEdit == AnnotationType.DistanceMeasurement)
                FireDistanceMeasurementComplete(AnnotationSelected.Points);
            if (AnnotationTypeForEdit == AnnotationType.AngleMeasurement)
                FireAngleMeasurementComplete(AnnotationSelected.Points);
            if (AnnotationTypeForEdit == AnnotationType.RootCanalMeasurement)
                FireRootCanalMeasurementComplete(AnnotationSelected.Points);

            return !(beforeCount == AnnotationSelected.Points.Count);
        }

        public bool MoveKeyboardCursor(Keys key)
        {
            // Only a lone Shift gives a 10 px step; Shift with Ctrl or Alt steps 1.
            var step = (key & Keys.Modifiers) == Keys.Shift ? 10 : 1;
            key &= Keys.KeyCode;
            if (key == Keys.Left)
                _pointKeyboardCursor.X -= step;
            else if (key == Keys.Right)
                _pointKeyboardCursor.X += step;
            else if (key == Keys.Up)
                _pointKeyboardCursor.Y -= step;
            else if (key == Keys.Down)
                _pointKeyboardCursor.Y += step;
            else
                return false;
            return true;
        }

        public bool AddMeasurementPoint()
        {
            var success = false;
            // With nothing selected, only the three measurement edit types start a new annotation;
            // any other type returns false and adds nothing.
            if (AnnotationSelected == null)
            {
                switch (AnnotationTypeForEdit)
                {
                    case AnnotationType.DistanceMeasurement:
                        // The annotation is selected and listed before its first point, so the
                        // point is added to an object that is already tracked.
                        AnnotationSelected = new MeasurementAnnotation(AnnotationType.DistanceMeasurement) {ForegroundColor = Color.Red, PenSize = 1};
                        AnnotationSelected.RequestPaintEvent += Annotation_OnRequestPaint;
                        _annotations.Add(AnnotationSelected);
                        AnnotationSelected.AddPoint(_pointKeyboardCursor);
                        success = true;
                        break;
                    case AnnotationType.AngleMeasurement:
                        AnnotationSelected = new MeasurementAnnotation(AnnotationType.AngleMeasurement) { ForegroundColor = Color.Red, PenSize = 1 };
                        AnnotationSelected.RequestPaintEvent += Annotation_OnRequestPaint;
                        _annotations.Add(AnnotationSelected);
                        AnnotationSelected.AddPoint(_pointKeyboardCursor);
                        success = true;
                        break;
                    case AnnotationType.RootCanalMeasurement:
                        AnnotationSelected = new RootCanalMeasurementAnnotation { ForegroundColor = Color.Red, PenSize = 1 };
                        AnnotationSelected.RequestPaintEvent += Annotation_OnRequestPaint;
                        _annotations.Add(AnnotationSelected);
                        AnnotationSelected.AddPoint(_pointKeyboardCursor);
                        success = true;
                        break;
                }
            }
            else
            {
                AnnotationSelected.AddPoint(_pointKeyboardCursor);
                success = true;
            }
            if (success)
            {
                if (AnnotationTypeForEdit == AnnotationType.DistanceMeasurement)
                    FireDistanceMeasurementComplete(AnnotationSelected.Points);
                if (AnnotationTypeForEdit == AnnotationType.AngleMeasurement)
                    FireAngleMeasurementComplete(AnnotationSelected.Points);
                if (AnnotationTypeForEdit == AnnotationType.RootCanalMeasurement)
                    FireRootCanalMeasurementComplete(AnnotationSelected.Points);

                return true;
            }
            return false;
        }

        public bool AnnotationObjHitTest(MouseEventArgs e)
        {
            // Searched from last to first so the most recently added annotation, drawn on top,
            // wins an overlap.
            for (var i = _annotations.Count - 1; i >= 0; i--)
            {
                if (_annotations[i].HitTest(ClientPointToImage(e.Location), new Size(DIO.ProcessedImage.Width, DIO.ProcessedImage.Height)))
                    return true;
            }
            return false;
        }

        public IAnnotation GetAnnotationFromHitTest(MouseEventArgs e)
        {
            for (var i = _annotations.Count - 1; i >= 0; i--)
            {
                if (_annotations[i].HitTest(ClientPointToImage(e.Location), new Size(DIO.ProcessedImage.Width, DIO.ProcessedImage.Height)))
                    return _annotations[i];
            }
            return null;
        }

        private static Cursor GetCursorFromAnnotationType(AnnotationType annotationType)
        {
            Cursor cursor;
            switch (annotationType)
            {
                case AnnotationType.None:
                    cursor = Cursors.Default;
                    break;
                case AnnotationType.Polygon:
                case AnnotationType.Alert:
                case AnnotationType.DistanceMeasurement:
                case AnnotationType.AngleMeasurement:
                case AnnotationType.RootCanalMeasurement:
                    cursor = GetCursor.CrossHair;
                    break;
                case AnnotationType.Draw:
                    cursor = GetCursor.Pen;
                    break;
                default:
                    // Types not listed throw instead of silently getting a default cursor.
                    throw new ArgumentOutOfRangeException();
            }
            return cursor;
        }
    }
}
