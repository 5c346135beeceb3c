/*
 * Wraps an ImageBo for image display and storage. Per-image display settings live in the ImageBo
 * key/value Settings store and are exposed as typed properties with defaults, and stored URIs are
 * exposed as local file paths. Static queries wrap each ImageBo they return, and load methods turn
 * missing files or exceptions into a logged placeholder bitmap. SaveImage and UpdateImageValues
 * both read the current RawMin, RawMax and RawGamma, so these must be set before either call.
 */
using System;
using System.Linq;

namespace RalraTra.DexBusinessObjects {
    public class DexImage : DexCapture {
        /// <summary>
        /// Public so other code can read and write the same Settings entry that
        /// AcquisitionFilterTools uses.
        /// </summary>
        public const string AcquisitionFilterToolsKey = "AcqFilterTools";
        static readonly RalraTra.Logging_Core.ILog Log = RalraTra.Logging_Core.LogManager.GetLogger(typeof(DexImage));
        readonly RalraTra.BusinessObjects.ImageBo _image;
        /// <summary>
        /// Builds a new unsaved ImageBo, and CreateNewStudy runs only after the base constructor
        /// has bound it.
        /// </summary>
        public DexImage() : this(new RalraTra.BusinessObjects.ImageBo()) {
            CreateNewStudy();
        }
        public DexImage(RalraTra.BusinessObjects.ImageBo imgBo) : base(imgBo) {
            _image = imgBo;
        }
        public byte DexisLx {
            // The stored int is truncated to its low byte when read, e.g. a stored 300 reads as
            // 44.
            get { return (byte) _image.Settings.GetInt("Lx"); }
            set { _image.Settings.SetInt("Lx", value); }
        }
        public byte DexisLy {
            get { return (byte) _image.Settings.GetInt("Ly"); }
            set { _image.Settings.SetInt("Ly", value); }
        }
        public byte DexisUx {
            // Ux and Uy default to 255 when unset, so an unset upper bound sits at the top of the
            // byte range.
            get { return (byte) _image.Settings.GetInt("Ux", 255); }
            set { _image.Settings.SetInt("Ux", value); }
        }
        public byte DexisUy {
            get { return (byte) _image.Settings.GetInt("Uy", 255); }
            set { _image.Settings.SetInt("Uy", value); }
        }
        public byte DexisClearVuLx {
            get { return (byte) _image.Settings.GetInt("CvLx"); }
            set { _image.Settings.SetInt("CvLx", value); }
        }
        public byte DexisClearVuLy {
            get { return (byte) _image.Settings.GetInt("CvLy"); }
            set { _image.Settings.SetInt("CvLy", value); }
        }
        public byte DexisClearVuUx {
            get { return (byte) _image.Settings.GetInt("CvUx", 255); }
            set { _image.Settings.SetInt("CvUx", value); }
        }
        public byte DexisClearVuUy {
            get { return (byte) _image.Settings.GetInt("CvUy", 255); }
            set { _image.Settings.SetInt("CvUy", value); }
        }
        public byte DexisHue {
            // Hue and saturation default to the midpoint 128 when unset.
            get { return (byte) _image.Settings.GetInt("Hue", 128); }
            set { _image.Settings.SetInt("Hue", value); }
        }
        public byte DexisSat {
            get { return (byte) _image.Settings.GetInt("Sat", 128); }
            set { _image.Settings.SetInt("Sat", value); }
        }
        public byte DexisCvBlack {
            get { return (byte) _image.Settings.GetInt("CVBlack"); }
            set { _image.Settings.SetInt("CVBlack", value); }
        }
        public byte DexisCvWhite {
            // Unlike the ClearVu upper bounds, the white level has an explicit default of 0.
            get { return (byte) _image.Settings.GetInt("CVWhite", 0); }
            set { _image.Settings.SetInt("CVWhite", value); }
        }
        public string DexisCrownPosition {
            get { return _image.Settings.GetString("CrownPos"); }
            set { _image.Settings.SetString("CrownPos", value); }
        }
        public string AcquisitionFilterTools {
            get { return _image.Settings.GetString(AcquisitionFilterToolsKey); }
            set { _image.Settings.SetString(AcquisitionFilterToolsKey, value); }
        }
        public RalraTra.DataLayer.FileFormat? ImageFormat {
            // Null when the ImageBo has no format recorded.
            get { return _image.ImageFormat; }
        }
        public string ImageFilename {
		    get {
			    // LocalPath turns a file URI into a file-system path, and a missing URI gives null
			    // rather than an exception.
			    var uri = _image.ImageUri;
			    return uri != null ? uri.LocalPath : null;
		    }
	    }
	    public string ThumbnailImageFilename {
		    get {
			    var uri = _image.ThumbnailImageUri;
			    return uri != null ? uri.LocalPath : null;
		    }
	    }
        public string SecurityHash {
            get { return _image.SecurityHash; }
        }
        public string UID {
            get { return _image.UID; }
            set { _image.UID = value; }
        }
        public int ImageNum {
            get { return _image.ImageNum; }
            set { _image.ImageNum = value; }
        }
        public bool IsOriginal {
            get { return _image.IsOriginal; }
            set { _image.IsOriginal = value; }
        }
        public bool ImageFileExists {
            get { return _image.ImageFileExists; }
        }
        public bool ThumbnailImageFileExists {
            get { return _image.ThumbnailImageFileExists; }
        }
        public string AudioFilename {
            get { return _image.AudioFileUri == null ? null : _image.AudioFileUri.LocalPath; }
        }
        public bool AudioFileExists {
            get { return _image.AudioFileExists; }
        }
        public UInt16 RawMin {
            // RawMin and RawMax are read as ushort, and together with RawGamma they form the
            // ImageParams passed by SaveImage and UpdateImageValues.
            get { return (ushort) _image.Settings.GetInt("RawMin"); }
            set { _image.Settings.SetInt("RawMin", value); }
        }
        public UInt16 RawMax {
            get { return (ushort) _image.Settings.GetInt("RawMax"); }
            set { _image.Settings.SetInt("RawMax", value); }
        }
        public double RawGamma {
            get { return _image.Settings.GetDouble("RawGamma"); }
            set { _image.Settings.SetDouble("RawGamma", value); }
        }
        public bool IsVerified {
            // Only Verified counts as verified; HashNotPresent and every failure status give false.
            get {
                // Each read of IsVerified calls VerifyImage again and does not cache the result.
                var status = VerifyImage();
                return status != RalraTra.BusinessObjects.SecurityStatus.HashNotPresent &&
                       status == RalraTra.BusinessObjects.SecurityStatus.Verified;
            }
        }
        public static System.Collections.Generic.IEnumerable<DexImage> GetAllImages() {
            return CreateImageList(RalraTra.BusinessObjects.ImageBo.GetAllImages(DexLayer.DefaultFactory));
        }
        public static System.Collections.Generic.IEnumerable<DexImage> GetAllRemovedImages() {
            // An image counts as removed when its RemovedDate is set, and this filter runs over
            // the full image list.
            return CreateImageList(RalraTra.BusinessObjects.ImageBo.GetAllImages(DexLayer.DefaultFactory).Where(i => i.RemovedDate != null));
        }
        public static System.Collections.Generic.IEnumerable<DexImage> GetAllImagesForPatient(int patientId) {
            return CreateImageList(RalraTra.BusinessObjects.ImageBo.GetAllImagesForPatient(patientId, DexLayer.DefaultFactory));
        }
        public static System.Collections.Generic.IEnumerable<DexImage> GetNonRemovedImagesForPatient(int patientId) {
            return CreateImageList(RalraTra.BusinessObjects.ImageBo.GetNonRemovedImagesForPatient(patientId, DexLayer.DefaultFactory));
        }
        public static bool AreAnyImagesModifiedSinceDateForPatient(int patientId, DateTime modifiedDate) {
            return RalraTra.BusinessObjects.ImageBo.AreAnyImagesModifiedSinceDateForPatient(patientId, modifiedDate, DexLayer.DefaultFactory);
        }
        public static System.Collections.Generic.IEnumerable<DexImage> GetAllImagesForSeries(int seriesId) {
            return CreateImageList(RalraTra.BusinessObjects.ImageBo.GetAllImagesForSeries(seriesId, DexLayer.DefaultFactory));
        }
        public static DexImage GetImageByID(int visualId) {
            var imgBo = RalraTra.BusinessObjects.ImageBo.GetImageById(visualId, DexLayer.DefaultFactory);
            if (imgBo == null) {
                return null;
            }
            return new DexImage(imgBo);
        }
        public static DexImage GetImageByUID(string uid) {
            var imgBo = RalraTra.BusinessObjects.ImageBo.GetImageByUID(uid, DexLayer.DefaultFactory);
            if (imgBo == null) {
                return null;
            }
            return new DexImage(imgBo);
        }
        public static int CountForPatientInCategory(int patientId, RalraTra.DataLayer.ImageCategory category) {
            return RalraTra.BusinessObjects.ImageBo.CountForPatientInCategory(patientId, category, DexLayer.DefaultFactory);
        }
        public static bool AreAnyThumbnailsHidden() {
            // True as soon as at least one hidden thumbnail is counted.
            return RalraTra.BusinessObjects.ImageBo.GetHiddenCount(DexLayer.DefaultFactory) > 0;
        }
        public static void AddToDatastore(DexImage newImage) {
            // The image row is inserted only when AddSeriesToDatastore returns true, and
            // OnAddVisual runs only after that insert.
            if (AddSeriesToDatastore(newImage)) {
                RalraTra.BusinessObjects.ImageBo.AddToDatastore(DexLayer.DefaultFactory, newImage._image);
                newImage.OnAddVisual();
            }
        }
        public static void Delete(int imageId) {
            // The series ID is read before the image row is deleted, because the row can no longer
            // be looked up afterwards, and DeleteSeries needs that ID.
            var seriesId = RalraTra.BusinessObjects.ImageBo.GetImageById(imageId, DexLayer.DefaultFactory).SeriesId;
            RalraTra.BusinessObjects.ImageBo.Delete(DexLayer.DefaultFactory, imageId);
            DeleteSeries(seriesId);
        }
        public DexBitmapBase LoadImage() {
            // A null load result and any thrown exception both lead to a logged error and the
            // ImageDataNotFound placeholder, so callers get a bitmap instead of an exception.
            try {
                var bitmapImage = _image.LoadImage();
                if (bitmapImage == null) {
                    Log.Error("Image file not found: " + ImageFilename);
                    return DexBitmap.Create(Resource1.ImageDataNotFound);
                }
                return DexBitmap.Create(bitmapImage);
            }
            catch (Exception ex) {
                Log.Error(ex);
                return DexBitmap.Create(Resource1.ImageDataNotFound);
            }
        }
        public RalraTra.DataLayer.TwoDImageValues LoadImageValues() {
            return _image.LoadImageValues();
        }
        public void SaveImage(DexBitmapBase newImage, RalraTra.DataLayer.FileFormat format) {
            // The bitmap is saved with the current raw display parameters, the default factory and
            // the practice name.
            _image.SaveImage(newImage.ToBitmapSource(),
                             format,
                             new RalraTra.DataLayer.ImageParams(RawMin, RawMax, RawGamma),
                             DexLayer.DefaultFactory,
                             DexLayer.PracticeName);
        }
        public void DeleteImage() {
            _image.DeleteImage();
        }
        public bool CopyImageFromfile(string fileName) {
		    // new Uri needs an absolute path or URI, and a relative file name throws
		    // UriFormatException.
		    return _image.CopyImageFromUri(new Uri(fileName));
	    }
	    public RalraTra.BusinessObjects.SecurityStatus VerifyImage() {
            return _image.VerifyImage();
        }
        public void DeleteAudioFile() {
            _image.DeleteAudioFile();
        }
        public bool CopyAudioFile(string fileName) {
            return _image.CopyAudioFile(new Uri(fileName));
        }
        public DexBitmapBase LoadThumbnailImage() {
            // Uses the same placeholder-and-log fallback as LoadImage, but applied to the
            // thumbnail file.
            try {
                var bitmapImage = _image.LoadThumbnailImage();
                if (bitmapImage == null) {
                    Log.Error("Thumbnail file not found: " + ThumbnailImageFilename);
                    return DexBitmap.Create(Resource1.ImageDataNotFound);
                }
                return DexBitmap.Create(bitmapImage);
            }
            catch (Exception ex) {
                Log.Error(ex);
                return DexBitmap.Create(Resource1.ImageDataNotFound);
            }
        }
        public void SaveThumbnailImage(DexBitmapBase newImage) {
            // Thumbnails are always written in the Png format, whatever the format of the
            // main image.
            _image.SaveThumbnailImage(newImage.ToBitmapSource(), RalraTra.DataLayer.FileFormat.Png);
        }
        public void DeleteThumbnailImage() {
            _image.DeleteThumbnailImage();
        }
        public RalraTra.DataLayer.TwoDImageValues UpdateImageValues() {
            // Recomputes the values from the current RawMin, RawMax and RawGamma settings.
            return RalraTra.BusinessObjects.ImageBo.UpdateImageValues(_image, new RalraTra.DataLayer.ImageParams(RawMin, RawMax, RawGamma), DexLayer.DefaultFactory, DexLayer.PracticeName);
        }
        public void TryAssignImageParameters(RalraTra.DataLayer.TwoDImageValues values) {
            _image.TryAssignImageParameters(values);
        }
        protected override object CloneInternal() {
            // Persists pending changes first, so that the reload by ID returns the saved state as
            // a new instance, or null if the row is gone.
            Update();
            return GetImageByID(ID);
        }
        /// <summary>
        /// Iterator method, so the wrappers are created lazily and again on each enumeration.
        /// </summary>
        static System.Collections.Generic.IEnumerable<DexImage> CreateImageList(System.Collections.Generic.IEnumerable<RalraTra.BusinessObjects.ImageBo> imgs) {
            foreach (var i in imgs) {
                yield return new DexImage(i);
            }
        }
    }
}
