using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.Calibration;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.Implants;
using RalraTra.Unified_Core.Interfaces;

namespace RalraTra.Unified_Core
{
    /// <summary>
    /// An image being worked on: the original as loaded, the processed image that tools change,
    /// the undo and redo history of the processed image, and the overlays placed on it
    /// (calibration lines and ellipses, implants). Overlay coordinates are in presentation
    /// (rotated or mirrored) image coordinates; each overlay keeps the matrix from the unrotated
    /// image so that it is stored unrotated.
    /// </summary>
    public unsafe class DynamicImageObject : IDisposable, ICalibrationProvider
    {
        #region Fields

        private RasterImage _originalImage;
        private RasterImage _processedImage;
        private readonly List<RasterImage> _undo = new List<RasterImage>();
        private readonly List<RasterImage> _redo = new List<RasterImage>();
        private readonly List<CalibrationLine> _calibrationLines = new List<CalibrationLine>();
        private readonly List<CalibrationEllipse> _calibrationEllipses = new List<CalibrationEllipse>();
        private readonly List<ImplantInstance> _implants = new List<ImplantInstance>();

        #endregion

        #region Events

        /// <summary>
        /// Raised whenever ProcessedImage is set to another image; undo and redo raise Undo and
        /// Redo instead, so that a viewer keeps the state of its tools.
        /// </summary>
        public event EventHandler ImageReferenceChanged;
        public event EventHandler Undo;
        public event EventHandler Redo;
        public event EventHandler Restore;
        public event EventHandler<ImplantsEventArgs> ImplantsEvent;

        #endregion

        #region Constructors

        public DynamicImageObject(DexBitmapBase dexBitmap)
        {
            Initialize(new RasterImage(dexBitmap));
        }

        public DynamicImageObject(Bitmap bitmap)
        {
            Initialize(new RasterImage(bitmap));
        }

        /// <summary>
        /// Works on copies, so the caller may dispose rasterImage at once.
        /// </summary>
        public DynamicImageObject(RasterImage rasterImage)
        {
            Initialize(rasterImage.Clone());
        }

        private void Initialize(RasterImage image)
        {
            _originalImage = image;
            _processedImage = image.Clone();
        }

        public void Dispose()
        {
            ClearOverlays();
            ClearHistory();
            if (_processedImage != null) _processedImage.Dispose();
            if (_originalImage != null) _originalImage.Dispose();
            _processedImage = null;
            _originalImage = null;
        }

        #endregion

        #region Images and history

        public RasterImage OriginalImage
        {
            get { return _originalImage; }
        }

        /// <summary>
        /// Setting it takes ownership of the new image and frees the one it replaces.
        /// </summary>
        public RasterImage ProcessedImage
        {
            get { return _processedImage; }
            set
            {
                if (ReferenceEquals(value, _processedImage)) return;
                if (_processedImage != null) _processedImage.Dispose();
                _processedImage = value;
                Raise(ImageReferenceChanged);
            }
        }

        /// <summary>
        /// Records the processed image as it is now, so UndoTool returns to it; a new step drops
        /// the redo history.
        /// </summary>
        public void AddUndo()
        {
            _undo.Add(_processedImage.Clone());
            foreach (RasterImage image in _redo) image.Dispose();
            _redo.Clear();
        }

        public void UndoTool()
        {
            if (_undo.Count == 0) return;
            _redo.Add(_processedImage);
            _processedImage = _undo[_undo.Count - 1];
            _undo.RemoveAt(_undo.Count - 1);
            Raise(Undo);
        }

        public void RedoTool()
        {
            if (_redo.Count == 0) return;
            _undo.Add(_processedImage);
            _processedImage = _redo[_redo.Count - 1];
            _redo.RemoveAt(_redo.Count - 1);
            Raise(Redo);
        }

        /// <summary>
        /// Goes back to the original image and forgets the history.
        /// </summary>
        public void RestoreImage()
        {
            ClearHistory();
            ProcessedImage = _originalImage.Clone();
            Raise(Restore);
        }

        private void ClearHistory()
        {
            foreach (RasterImage image in _undo.Concat(_redo)) image.Dispose();
            _undo.Clear();
            _redo.Clear();
        }

        /// <summary>
        /// A copy of the image at thumbnail size with the stored viewing settings of dexImage
        /// (orientation, levels and, as the preferences say, ClearVu) applied.
        /// </summary>
        public RasterImage CreateThumbnail(DexImage dexImage)
        {
            using (RasterImage small = _originalImage.Clone())
            {
                small.ResizeToMaxThumbnail();
                using (var thumbnail = new DynamicImageObject(small))
                {
                    SYDAVIATools.ApplyToolsToThumbnail(dexImage, thumbnail, DEXISPreferences.DEXIS.ClearVu);
                    return thumbnail.ProcessedImage.Clone();
                }
            }
        }

        #endregion

        #region Geometry

        /// <summary>Turns the processed image 90 degrees clockwise.</summary>
        public void Rotate90(bool addUndo)
        {
            Remap(addUndo, true, (x, y, w, h) => new Point(h - 1 - y, x));
        }

        public void Rotate180(bool addUndo)
        {
            Remap(addUndo, false, (x, y, w, h) => new Point(w - 1 - x, h - 1 - y));
        }

        /// <summary>Turns the processed image 270 degrees clockwise.</summary>
        public void Rotate270(bool addUndo)
        {
            Remap(addUndo, true, (x, y, w, h) => new Point(y, w - 1 - x));
        }

        /// <summary>Mirrors the processed image horizontally (left becomes right).</summary>
        public void Mirror(bool addUndo)
        {
            Remap(addUndo, false, (x, y, w, h) => new Point(w - 1 - x, y));
        }

        /// <summary>
        /// The matrix from unrotated image coordinates (the original image's frame) to the
        /// presentation turned clockwise by rotation degrees (0, 90, 180, 270) and mirrored
        /// horizontally, the mirror before the turn when mirrorFirst is set.
        /// </summary>
        public Matrix GetTransformation(float rotation, bool mirror, bool mirrorFirst)
        {
            float w = _originalImage.Width, h = _originalImage.Height;
            var matrix = new Matrix();
            if (mirror && mirrorFirst)
                Append(matrix, new Matrix(-1, 0, 0, 1, w, 0));
            switch ((int)Math.Round(rotation.Normalize(360)))
            {
                case 90:
                    Append(matrix, new Matrix(0, 1, -1, 0, h, 0));
                    break;
                case 180:
                    Append(matrix, new Matrix(-1, 0, 0, -1, w, h));
                    break;
                case 270:
                    Append(matrix, new Matrix(0, -1, 1, 0, 0, w));
                    break;
            }
            if (mirror && !mirrorFirst)
            {
                bool turned = (int)Math.Round(rotation.Normalize(360)) % 180 == 90;
                Append(matrix, new Matrix(-1, 0, 0, 1, turned ? h : w, 0));
            }
            return matrix;
        }

        private static void Append(Matrix matrix, Matrix next)
        {
            using (next)
                matrix.Multiply(next, MatrixOrder.Append);
        }

        private void Remap(bool addUndo, bool swapSides, Func<int, int, int, int, Point> map)
        {
            if (addUndo) AddUndo();
            RasterImage src = _processedImage;
            int bytes = src.BitsPerPixel / 8;
            var dst = new RasterImage(swapSides ? src.Height : src.Width, swapSides ? src.Width : src.Height, src.BitsPerPixel, src.IsGray);
            for (int y = 0; y < src.Height; y++)
            {
                byte* row = src.Scan + y * src.Stride;
                for (int x = 0; x < src.Width; x++)
                {
                    Point p = map(x, y, src.Width, src.Height);
                    byte* d = dst.Scan + p.Y * dst.Stride + p.X * bytes;
                    for (int b = 0; b < bytes; b++) d[b] = row[x * bytes + b];
                }
            }
            ProcessedImage = dst;
        }

        #endregion

        #region Tone and filters

        /// <summary>
        /// Brings the processed image to the forms the program works with: 32 bpp becomes 24 bpp,
        /// and a 24 bpp picture whose pixels are all gray becomes 8 bpp gray.
        /// </summary>
        public void NormalizeImageForDEXIS()
        {
            RasterImage src = _processedImage;
            if (src.BitsPerPixel == 32)
            {
                var dst = new RasterImage(src.Width, src.Height, 24, false);
                for (int y = 0; y < src.Height; y++)
                    for (int x = 0; x < src.Width; x++)
                        for (int c = 0; c < 3; c++)
                            dst.Scan[y * dst.Stride + x * 3 + c] = src.Scan[y * src.Stride + x * 4 + c];
                ProcessedImage = dst;
                src = dst;
            }
            if (src.BitsPerPixel == 24 && !src.IsGray)
            {
                for (int y = 0; y < src.Height; y++)
                {
                    byte* p = src.Scan + y * src.Stride;
                    for (int x = 0; x < src.Width; x++, p += 3)
                        if (p[0] != p[1] || p[1] != p[2]) return;
                }
                var gray = new RasterImage(src.Width, src.Height, 8, true);
                for (int y = 0; y < src.Height; y++)
                    for (int x = 0; x < src.Width; x++)
                        gray.Scan[y * gray.Stride + x] = src.Scan[y * src.Stride + x * 3];
                ProcessedImage = gray;
            }
        }

        /// <summary>
        /// Applies the tone curve through (lx, ly) and (ux, uy) built by SYDAVIATools.MakeSplineOp;
        /// a falling curve inverts the image. All zero leaves the image unchanged.
        /// </summary>
        public void LevelsTwoPoint(int lx, int ly, int ux, int uy)
        {
            var op = new int[256];
            SYDAVIATools.MakeSplineOp(ref op, lx, ly, ux, uy);
            ApplyLut(op);
        }

        /// <summary>
        /// ClearVu as it was first done: the gray range between black and white is stretched to
        /// the full range, then fine detail is sharpened. Black and white of zero are computed from
        /// the histogram and handed back.
        /// </summary>
        public void ClearVuClassic(ref byte black, ref byte white)
        {
            if (!_processedImage.IsGray) return;
            FindBlackWhite(ref black, ref white);
            Stretch(black, white);
            UnsharpMask(1, 0.8f);
        }

        /// <summary>
        /// ClearVu with local contrast: the stretch, then a wide unsharp mask that lifts structures
        /// the size of teeth, then a fine one.
        /// </summary>
        public void ClearVuAdvanced(ref byte black, ref byte white)
        {
            if (!_processedImage.IsGray) return;
            FindBlackWhite(ref black, ref white);
            Stretch(black, white);
            UnsharpMask(Math.Max(2, Math.Max(_processedImage.Width, _processedImage.Height) / 64), 0.6f);
            UnsharpMask(1, 0.4f);
        }

        /// <summary>
        /// The light ClearVu for thumbnails: stretch by the histogram and a light sharpening.
        /// </summary>
        public void ClearVuSimpleSmall()
        {
            if (!_processedImage.IsGray) return;
            byte black = 0, white = 0;
            FindBlackWhite(ref black, ref white);
            Stretch(black, white);
            UnsharpMask(1, 0.3f);
        }

        public void SharpenSlightly()
        {
            UnsharpMask(1, 0.5f);
        }

        /// <summary>
        /// Relief: each pixel gets the difference of its upper left and lower right neighbours
        /// added, so edges look lit from the upper left.
        /// </summary>
        public void Pseudo3D()
        {
            RasterImage image = _processedImage;
            foreach (int channel in Channels(image))
            {
                float[] plane = GetPlane(image, channel);
                var result = new float[plane.Length];
                int w = image.Width, h = image.Height;
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        int x0 = Math.Max(0, x - 1), y0 = Math.Max(0, y - 1), x1 = Math.Min(w - 1, x + 1), y1 = Math.Min(h - 1, y + 1);
                        result[y * w + x] = plane[y * w + x] + plane[y0 * w + x0] - plane[y1 * w + x1];
                    }
                SetPlane(image, channel, result);
            }
            Raise(ImageReferenceChanged);
        }

        /// <summary>
        /// Turns a gray image into a 24 bpp colour image: dark tones become blue, middle tones
        /// red, light tones yellow to white.
        /// </summary>
        public void Colorize()
        {
            RasterImage src = _processedImage;
            if (!src.IsGray) return;
            Color[] keys = { Color.Black, Color.FromArgb(0, 0, 160), Color.FromArgb(160, 0, 160), Color.FromArgb(224, 0, 0), Color.FromArgb(255, 224, 0), Color.White };
            var palette = new Color[256];
            for (int i = 0; i < 256; i++)
            {
                float position = i / 255f * (keys.Length - 1);
                int k = Math.Min(keys.Length - 2, (int)position);
                float t = position - k;
                palette[i] = Color.FromArgb((int)(keys[k].R + t * (keys[k + 1].R - keys[k].R)),
                                            (int)(keys[k].G + t * (keys[k + 1].G - keys[k].G)),
                                            (int)(keys[k].B + t * (keys[k + 1].B - keys[k].B)));
            }
            float[] plane = GetPlane(src, 0);
            var dst = new RasterImage(src.Width, src.Height, 24, false);
            for (int i = 0; i < plane.Length; i++)
            {
                Color c = palette[Clamp(plane[i])];
                byte* d = dst.Scan + (i / src.Width) * dst.Stride + (i % src.Width) * 3;
                d[0] = c.B;
                d[1] = c.G;
                d[2] = c.R;
            }
            ProcessedImage = dst;
        }

        private void FindBlackWhite(ref byte black, ref byte white)
        {
            if (black != 0 && white != 0) return;
            float[] plane = GetPlane(_processedImage, 0);
            var histogram = new int[256];
            foreach (float v in plane) histogram[Clamp(v)]++;
            // 0.5 % of the pixels may lie below black and above white.
            int limit = plane.Length / 200, sum = 0, b = 0, w = 255;
            while (b < 255 && (sum += histogram[b]) <= limit) b++;
            sum = 0;
            while (w > 0 && (sum += histogram[w]) <= limit) w--;
            if (w <= b) { b = 0; w = 255; }
            black = (byte)Math.Max(1, b);
            white = (byte)Math.Max(black + 1, w);
        }

        private void Stretch(byte black, byte white)
        {
            var op = new int[256];
            for (int i = 0; i < 256; i++)
                op[i] = (i - black) * 255 / Math.Max(1, white - black);
            ApplyLut(op);
        }

        /// <summary>
        /// Adds amount times the difference from a box blur of the given radius.
        /// </summary>
        private void UnsharpMask(int radius, float amount)
        {
            RasterImage image = _processedImage;
            foreach (int channel in Channels(image))
            {
                float[] plane = GetPlane(image, channel);
                float[] blur = BoxBlur(plane, image.Width, image.Height, radius);
                for (int i = 0; i < plane.Length; i++)
                    plane[i] += amount * (plane[i] - blur[i]);
                SetPlane(image, channel, plane);
            }
            Raise(ImageReferenceChanged);
        }

        private static float[] BoxBlur(float[] plane, int w, int h, int radius)
        {
            var rows = new float[plane.Length];
            var result = new float[plane.Length];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    float sum = 0;
                    int n = 0;
                    for (int i = Math.Max(0, x - radius); i <= Math.Min(w - 1, x + radius); i++, n++) sum += plane[y * w + i];
                    rows[y * w + x] = sum / n;
                }
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    float sum = 0;
                    int n = 0;
                    for (int j = Math.Max(0, y - radius); j <= Math.Min(h - 1, y + radius); j++, n++) sum += rows[j * w + x];
                    result[y * w + x] = sum / n;
                }
            return result;
        }

        /// <summary>
        /// Maps each sample through a 256-entry table; 16-bit samples are interpolated between
        /// entries. Alpha stays as it is.
        /// </summary>
        private void ApplyLut(int[] op)
        {
            RasterImage image = _processedImage;
            foreach (int channel in Channels(image))
            {
                float[] plane = GetPlane(image, channel);
                for (int i = 0; i < plane.Length; i++)
                {
                    float v = Math.Max(0, Math.Min(255, plane[i]));
                    int k = Math.Min(254, (int)v);
                    plane[i] = op[k] + (v - k) * (op[k + 1] - op[k]);
                }
                SetPlane(image, channel, plane);
            }
            Raise(ImageReferenceChanged);
        }

        private static IEnumerable<int> Channels(RasterImage image)
        {
            return Enumerable.Range(0, image.BitsPerPixel >= 24 ? 3 : 1);
        }

        /// <summary>
        /// One channel as values on the 0..255 scale (16-bit gray divided by 257).
        /// </summary>
        private static float[] GetPlane(RasterImage image, int channel)
        {
            var plane = new float[image.Width * image.Height];
            int bytes = image.BitsPerPixel / 8;
            for (int y = 0; y < image.Height; y++)
            {
                byte* row = image.Scan + y * image.Stride;
                for (int x = 0; x < image.Width; x++)
                    plane[y * image.Width + x] = bytes == 2 ? ((ushort*)row)[x] / 257f : row[x * bytes + channel];
            }
            return plane;
        }

        private static void SetPlane(RasterImage image, int channel, float[] plane)
        {
            int bytes = image.BitsPerPixel / 8;
            for (int y = 0; y < image.Height; y++)
            {
                byte* row = image.Scan + y * image.Stride;
                for (int x = 0; x < image.Width; x++)
                {
                    float v = plane[y * image.Width + x];
                    if (bytes == 2)
                        ((ushort*)row)[x] = (ushort)Math.Max(0, Math.Min(65535, Math.Round(v * 257)));
                    else
                        row[x * bytes + channel] = Clamp(v);
                }
            }
        }

        private static byte Clamp(float v)
        {
            return (byte)Math.Max(0, Math.Min(255, Math.Round(v)));
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion

        #region Calibrations

        public void AddOverlay(CalibrationLine calibrationLine)
        {
            _calibrationLines.Add(calibrationLine);
        }

        public void AddOverlay(CalibrationEllipse calibrationEllipse)
        {
            _calibrationEllipses.Add(calibrationEllipse);
        }

        /// <summary>
        /// The calibration nearest to center gives the scale in the direction angle (radians, as
        /// LineF.Angle), the same along X and Y. False when the image has no calibration.
        /// </summary>
        public bool FindScales(out float scaleX, out float scaleY, PointF center, float angle)
        {
            return FindScales(out scaleX, out scaleY, center, (float?)angle);
        }

        /// <summary>
        /// Without a direction, scaleX is the scale along the image's X axis and scaleY along Y.
        /// </summary>
        public bool FindScales(out float scaleX, out float scaleY, PointF center)
        {
            return FindScales(out scaleX, out scaleY, center, null);
        }

        private bool FindScales(out float scaleX, out float scaleY, PointF center, float? angle)
        {
            scaleX = scaleY = 0;
            CalibrationLine line = _calibrationLines.OrderBy(l => l.GetDistance(center)).FirstOrDefault();
            CalibrationEllipse ellipse = _calibrationEllipses.OrderBy(e => e.GetDistance(center)).FirstOrDefault();
            if (line == null && ellipse == null) return false;
            if (ellipse == null || (line != null && line.GetDistance(center) <= ellipse.GetDistance(center)))
            {
                scaleX = scaleY = line.Scale;
                return true;
            }
            // Along the major axis the major scale holds, across it the minor one.
            double alpha = ellipse.MajorAxisAngle * Math.PI / 180;
            Func<double, float> scaleAt = phi => (float)Math.Sqrt(Math.Pow(ellipse.ScaleMajor * Math.Cos(phi - alpha), 2) + Math.Pow(ellipse.ScaleMinor * Math.Sin(phi - alpha), 2));
            scaleX = scaleAt(angle ?? 0);
            scaleY = angle.HasValue ? scaleX : scaleAt(Math.PI / 2);
            return true;
        }

        public string SerializeCalibrations()
        {
            return string.Join(DIOViewer.DexisAnnotationDelimiter, _calibrationLines.Select(l => l.Serialize()).Concat(_calibrationEllipses.Select(e => e.Serialize())).ToArray());
        }

        public void OnCalibrationPaint(PaintEventArgs e, Matrix transform)
        {
            foreach (CalibrationLine line in _calibrationLines) line.OnPaint(e, transform);
            foreach (CalibrationEllipse ellipse in _calibrationEllipses) ellipse.OnPaint(e, transform);
        }

        public bool CalibrationHitTest(PointF imagePoint)
        {
            return _calibrationLines.Any(l => l.HitTest(imagePoint) != CalibrationLine.DragModes.None) ||
                   _calibrationEllipses.Any(e => e.HitTest(imagePoint) != CalibrationEllipse.DragModes.None);
        }

        /// <summary>
        /// Returns true when a calibration was hit and is being edited.
        /// </summary>
        public bool OnCalibrationMouseDown(MouseEventArgs e, PointF imagePoint)
        {
            bool hit = false;
            foreach (CalibrationLine line in _calibrationLines) hit |= line.OnMouseDown(e, imagePoint);
            foreach (CalibrationEllipse ellipse in _calibrationEllipses) hit |= ellipse.OnMouseDown(e, imagePoint);
            return hit;
        }

        public void OnCalibrationMouseMove(MouseEventArgs e, PointF imagePoint)
        {
            foreach (CalibrationLine line in _calibrationLines) line.OnMouseMove(e, imagePoint);
            foreach (CalibrationEllipse ellipse in _calibrationEllipses) ellipse.OnMouseMove(e, imagePoint);
        }

        public void OnCalibrationMouseUp(MouseEventArgs e, PointF imagePoint)
        {
            foreach (CalibrationLine line in _calibrationLines) line.OnMouseUp(e, imagePoint);
            foreach (CalibrationEllipse ellipse in _calibrationEllipses) ellipse.OnMouseUp(e, imagePoint);
        }

        public bool DeleteSelectedCalibrations()
        {
            int count = _calibrationLines.RemoveAll(l => (l.SelectionMode & CalibrationLine.SelectionModes.Selected) != 0) +
                        _calibrationEllipses.RemoveAll(e => (e.SelectionMode & CalibrationEllipse.SelectionModes.Selected) != 0);
            return count > 0;
        }

        #endregion

        #region Implants

        public void AddOverlay(ImplantInstance implantInstance)
        {
            implantInstance.Implant.Instances++;
            _implants.Add(implantInstance);
        }

        /// <summary>
        /// Places an implant of the library at imagePoint (presentation coordinates, with
        /// transformation the matrix from the unrotated image). With replace, the implant under
        /// the point gives way to the new one, which takes its place and tilt.
        /// </summary>
        public void AddOverlay(Guid implantId, Guid familyId, PointF imagePoint, Matrix transformation, bool replace)
        {
            Implant implant = ImplantFactory.Instance.GetFamily(familyId).GetImplant(implantId);
            PointF center = imagePoint;
            float angle = 0;
            ImplantInstance replaced = replace ? _implants.LastOrDefault(i => i.HitTest(imagePoint) != ImplantInstance.HitAreaType.None) : null;
            if (replaced != null)
            {
                center = replaced.Center;
                angle = replaced.Angle;
                RemoveImplant(replaced);
            }
            var instance = new ImplantInstance(implant, this, center, angle) { PresentationTransformation = transformation.Elements };
            AddOverlay(instance);
            FireImplantsEvent(replaced != null ? ImplantsEventArgs.EventType.Replaced : ImplantsEventArgs.EventType.Added);
        }

        public bool Contains(ImplantInstance implantInstance)
        {
            return _implants.Contains(implantInstance);
        }

        public bool ImplantHitTest(PointF imagePoint)
        {
            return _implants.Any(i => i.HitTest(imagePoint) != ImplantInstance.HitAreaType.None);
        }

        /// <summary>
        /// Selects the topmost implant under the point and no other.
        /// </summary>
        public void SelectImplantFromHitTest(PointF imagePoint)
        {
            ImplantInstance hit = _implants.LastOrDefault(i => i.HitTest(imagePoint) != ImplantInstance.HitAreaType.None);
            foreach (ImplantInstance instance in _implants) instance.Select(instance == hit);
        }

        public void ResetImplantModes()
        {
            foreach (ImplantInstance instance in _implants) instance.Reset();
        }

        public void OnImplantPaint(PaintEventArgs e, Matrix transform)
        {
            foreach (ImplantInstance instance in _implants) instance.OnPaint(e, transform);
        }

        /// <summary>
        /// Only the topmost implant under the point takes the press; a left press elsewhere
        /// deselects the others. Returns true when an implant was hit.
        /// </summary>
        public bool OnImplantMouseDown(MouseEventArgs e, PointF imagePoint)
        {
            ImplantInstance hit = _implants.LastOrDefault(i => i.HitTest(imagePoint) != ImplantInstance.HitAreaType.None);
            foreach (ImplantInstance instance in _implants.Where(i => i != hit && e.Button == MouseButtons.Left))
                instance.Select(false);
            return hit != null && hit.OnMouseDown(e, imagePoint);
        }

        public void OnImplantMouseMove(MouseEventArgs e, PointF imagePoint)
        {
            foreach (ImplantInstance instance in _implants.ToArray()) instance.OnMouseMove(e, imagePoint);
        }

        public void OnImplantMouseUp(MouseEventArgs e, PointF imagePoint)
        {
            foreach (ImplantInstance instance in _implants.ToArray()) instance.OnMouseUp(e, imagePoint);
        }

        public bool DeleteDraggedImplants()
        {
            return DeleteImplants(i => (i.SelectionMode & ImplantInstance.SelectionModes.Dragging) != 0);
        }

        public void CancelImplantDragging()
        {
            foreach (ImplantInstance instance in _implants) instance.CancelDragging();
        }

        public bool DeleteSelectedImplants()
        {
            return DeleteImplants(i => (i.SelectionMode & ImplantInstance.SelectionModes.Selected) != 0);
        }

        public string SerializeImplants()
        {
            return string.Join(DIOViewer.DexisAnnotationDelimiter, _implants.Select(i => i.Serialize()).ToArray());
        }

        /// <summary>
        /// The arrow keys move the selected implants and calibrations by one image pixel. Returns
        /// false when nothing is selected or the key is no arrow.
        /// </summary>
        public bool ArrowKeyHandler(Keys key)
        {
            SizeF offset;
            switch (key)
            {
                case Keys.Left: offset = new SizeF(-1, 0); break;
                case Keys.Right: offset = new SizeF(1, 0); break;
                case Keys.Up: offset = new SizeF(0, -1); break;
                case Keys.Down: offset = new SizeF(0, 1); break;
                default: return false;
            }
            bool moved = false;
            foreach (ImplantInstance instance in _implants.Where(i => (i.SelectionMode & ImplantInstance.SelectionModes.Selected) != 0))
            {
                instance.Move(offset);
                moved = true;
            }
            foreach (CalibrationLine line in _calibrationLines.Where(l => (l.SelectionMode & CalibrationLine.SelectionModes.Selected) != 0))
            {
                line.Move(offset);
                moved = true;
            }
            foreach (CalibrationEllipse ellipse in _calibrationEllipses.Where(el => (el.SelectionMode & CalibrationEllipse.SelectionModes.Selected) != 0))
            {
                ellipse.Move(offset);
                moved = true;
            }
            return moved;
        }

        public void ClearOverlays()
        {
            _calibrationLines.Clear();
            _calibrationEllipses.Clear();
            foreach (ImplantInstance instance in _implants) instance.Implant.Instances--;
            _implants.Clear();
        }

        private bool DeleteImplants(Func<ImplantInstance, bool> predicate)
        {
            ImplantInstance[] doomed = _implants.Where(predicate).ToArray();
            foreach (ImplantInstance instance in doomed) RemoveImplant(instance);
            if (doomed.Length > 0)
                FireImplantsEvent(ImplantsEventArgs.EventType.Deleted);
            return doomed.Length > 0;
        }

        private void RemoveImplant(ImplantInstance instance)
        {
            instance.Implant.Instances--;
            _implants.Remove(instance);
        }

        private void FireImplantsEvent(ImplantsEventArgs.EventType type)
        {
            if (ImplantsEvent != null) ImplantsEvent(this, new ImplantsEventArgs(type));
        }

        #endregion
    }
}
