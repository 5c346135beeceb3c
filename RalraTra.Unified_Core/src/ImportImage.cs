/*
 * Builds an importable image from one of three sources (an image file, an in-memory bitmap, or an
 * existing DexImage record), holding its displayable bitmap and its tag values in instance
 * properties. Constructors load the source at once, and a load that throws leaves ImageBitmap and
 * ImageTagValues null. Callers then use the name-matching and dialog methods to decide whether the
 * source's patient name agrees with the destination patient, and may blank the instance UIDs
 * before calling Import. Import either restores a deleted record or writes a new record, its image
 * and its thumbnail. The folder search methods reuse the same properties for each file they
 * examine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using AcquisitionType = RalraTra.BusinessObjects.AcquisitionType;

namespace RalraTra.Unified_Core
{
    public class ImportImage
    {
        /// <summary>
        /// Read once per instance from the preferences; an image counts as new, and its instance
        /// UID is cleared on import, whenever the source format differs from this value.
        /// </summary>
        private readonly FileFormat _nativeFormat = DEXISPreferences.DEXIS.ImageFormat;
        /// <summary>
        /// Shared by both folder search methods; the search body reads its WorkerReportsProgress
        /// and WorkerSupportsCancellation flags to decide what to do on each file.
        /// </summary>
        private readonly ProgressBackgroundWorker _progressBar = new ProgressBackgroundWorker();

        private readonly ImageCategory _toImageCategory;
        private readonly AcquisitionType _acqType;
        /// <summary>
        /// Icon shown in the overwrite question dialog raised by IgnorePatientName.
        /// </summary>
        private readonly Image _questionImage;
        private DexPatient _toPatient;
        private FileFormat _fileFormat;
        /// <summary>
        /// Decoder for the loaded file; it is set only when the file format is recognised.
        /// </summary>
        private IImageDecoder _decoder;
        private static readonly ILog Log = LogManager.GetLogger(typeof(ImportImage));

        /// <summary>
        /// The file is loaded at once, so _fileFormat, FileName, ImageBitmap and ImageTagValues are
        /// filled in before this constructor returns.
        /// </summary>
        public ImportImage(DexPatient toPatient, ImageCategory toImageCategory, AcquisitionType acqType, Image resourceImage, string fileName)
        {
            _toPatient = toPatient;
            _toImageCategory = toImageCategory;
            _acqType = acqType;
            _questionImage = resourceImage;
            DexVisualId = string.Empty;

            LoadFromFile(fileName);
        }

        /// <summary>
        /// FileName is left empty, so FromFile is false and ImportNewImage saves the bitmap itself
        /// instead of copying a file.
        /// </summary>
        public ImportImage(DexPatient toPatient, ImageCategory toImageCategory, AcquisitionType acqType, Image resourceImage, Bitmap data)
        {
            _toPatient = toPatient;
            _toImageCategory = toImageCategory;
            _acqType = acqType;
            _questionImage = resourceImage;
            _fileFormat = FileFormat.Unknown;
            FileName = string.Empty;
            _decoder = null;
            DexVisualId = string.Empty;

            LoadFromBitmap(data);
        }

        /// <summary>
        /// The record's ID is kept as DexVisualId, which makes Import restore that record rather
        /// than add a new one.
        /// </summary>
        public ImportImage(DexPatient toPatient, ImageCategory toImageCategory, AcquisitionType acqType, Image resourceImage, DexImage data)
        {
            _toPatient = toPatient;
            _toImageCategory = toImageCategory;
            _acqType = acqType;
            _questionImage = resourceImage;
            _fileFormat = FileFormat.Unknown;
            _decoder = null;
            DexVisualId = data.ID.ToString();
            LoadFromDexImage(data);
        }

        /// <summary>
        /// No category, acquisition type or question icon is given, so those fields keep their
        /// defaults.
        /// </summary>
        public ImportImage(DexPatient toPatient, string fileName)
        {
            _toPatient = toPatient;
            _fileFormat = FileFormat.Unknown;
            FileName = string.Empty;
            _decoder = null;
            DexVisualId = string.Empty;

            LoadFromFile(fileName);
        }

        public DexPatient Patient
        {
            // Write-only; it replaces the destination patient used by the name checks and by
            // ImportNewImage.
            set {_toPatient = value;}
        }

        public ProgressBackgroundWorker ProgressBar
        {
            get { return _progressBar; }
        }

        public System.Windows.Media.Imaging.BitmapSource ImageBitmap { get; private set; }

        public TwoDImageValues ImageTagValues { get; private set; }

        public DexImage ImageImported { get; private set; }

        public string FileName { get; private set; }

        public string DexVisualId { get; private set; }

        public bool FromFile
        {
            get
            {
                // True only for an instance built from a non-empty file name that does not come
                // from a DexImage record.
                return (string.Empty == DexVisualId) && (string.Empty != FileName);
            }
        }

        public bool NewImage
        {
            get
            {
                // New when no tags were loaded, when all three UIDs are empty, or when the file is
                // not in the native format; a tag set with any one UID filled and a native format
                // counts as existing.
                if ((null == ImageTagValues) ||
                    ((string.Empty == ImageTagValues.StudyInstanceUID) &&
                     (string.Empty == ImageTagValues.SeriesInstanceUID) &&
                     (string.Empty == ImageTagValues.ImageInstanceUID)) ||
                     (_fileFormat != _nativeFormat))
                    return true;
                return false;
            }
        }

        public bool TestFolderForPatient_NoDialog(bool mustMatch, string folderName)
        {
            // Cancellation is switched off here, which the search body reads as "keep scanning".
            _progressBar.WorkerReportsProgress = true;
            _progressBar.WorkerSupportsCancellation = false;

            _progressBar.DialogTitle = Properties.Resources.StringSearching + "...";
            _progressBar.DialogMessage = Path.GetFileName(folderName).ToUpper() + " " + Properties.Resources.StringFiles + "...";
            _progressBar.ReportProgress(0, _progressBar.DialogMessage);

            var arguments = new FolderSearch(mustMatch, folderName);
            var workerEvent = new DoWorkEventArgs(arguments);

            // Runs the search body directly on the calling thread with a null sender, so no dialog
            // is shown and the result is ready when the call returns.
            Background_TestFolderForPatient(null, workerEvent);
            return arguments.FoundMatch;
        }

        public bool TestFolderForPatient_WithDialog(bool mustMatch, string folderName)
        {
            _progressBar.WorkerReportsProgress = true;
            _progressBar.WorkerSupportsCancellation = false;

            _progressBar.DialogTitle = Properties.Resources.StringSearching + "...";
            _progressBar.DialogMessage = Path.GetFileName(folderName).ToUpper() + " " + Properties.Resources.StringFiles + "...";
            _progressBar.ReportProgress(0, _progressBar.DialogMessage);

            var arguments = new FolderSearch(mustMatch, folderName);
            // The worker runs the same search body as the no-dialog variant; the result is read
            // back from the FolderSearch object after the dialog closes.
            _progressBar.DoWork += Background_TestFolderForPatient;
            _progressBar.ShowDialogAndDoWork(arguments);
            return arguments.FoundMatch;
        }

        public bool DoesNameMatch(DexNarrowPatient patient)
        {
            bool retValue;
            // An empty name comes back when no tags or no patient name were loaded, and that case
            // always fails the match.
            var personName = GetContextDexPersonName();
            if (personName.IsEmpty())
            {
                Log.Info("ImportImage::DoesNameMatch _context.Tags.PatientName(Null) returning false");
                retValue = false;
            }
            else if ((personName.Given != patient.FirstName) ||
                     (personName.Family != patient.LastName))
                retValue = false;
            else
                retValue = true;
            return retValue;
        }

        public DexPersonName GetContextDexPersonName()
        {
            // Both checks return a new empty name; they differ only in the log text.
            if ((ImageTagValues == null) && (ImageBitmap == null)) 
            {
                Log.Info("ImportImage::GetContextDexPersonName ImageTagValues and ImageBitmap are null");
                return new DexPersonName();
            }

            if ((ImageTagValues == null) || (null == ImageTagValues.PatientName))
            {
                Log.Info("ImportImage::GetContextDexPersonName Tags(null || PatientNamme(null) returning true");
                return new DexPersonName();
            }

            return new DexPersonName(ImageTagValues.PatientName);
        }

        public bool DoesDestinationPatientNameMatch(bool mustMatch)
        {
            // Without a destination patient nothing can match, whatever mustMatch says.
            if (null == _toPatient)
                return false;

            bool retValue;
            var personName = GetContextDexPersonName();
            // An empty source name fails when a match is required and passes when it is not.
            if (mustMatch && personName.IsEmpty())
            {
                Log.Info("ImportImage::DoesDestinationPatientNameMatch _context.Tags.PatientName(Null) returning false");
                retValue = false;
            }
            else if (!mustMatch && personName.IsEmpty())
                retValue = true;
            else if ((string.Compare(personName.Given, _toPatient.FirstName, true) != 0) ||
                     (string.Compare(personName.Family, _toPatient.LastName, true) != 0))
                retValue = false;
            else
                retValue = true;
            return retValue;
        }

        public DialogResult IgnorePatientName()
        {
            var retValue = DialogResult.No;

            // No loaded data gives No without asking.
            if ((ImageTagValues == null) && (ImageBitmap == null))
            {
                Log.Info("ImportImage::IgnorePatientName ImageTagValues and ImageBitmap are null, returning false");
                return retValue;
            }
            
            DexPersonName personName;
            if ((ImageTagValues != null) && (null != ImageTagValues.PatientName))
            {
                personName = new DexPersonName(ImageTagValues.PatientName);
            }
            else
                personName = new DexPersonName();

            // With no destination patient the answer stays No and no dialog is shown.
            if (null == _toPatient)
                return retValue;

            // Passing false means a source without a patient name counts as a match and gets Yes
            // without asking.
            if (!DoesDestinationPatientNameMatch(false))
            {
                // The message shows the file name, then the source family, given and middle names,
                // then the destination last, first and middle names, in that order.
                var message = string.Format(Properties.Resources.StringImportOverwrite,
                                                    Path.GetFileName(FileName),
                                                    personName.Family,
                                                    personName.Given,
                                                    personName.Middle,
                                                    _toPatient.LastName,
                                                    _toPatient.FirstName,
                                                    _toPatient.MiddleName);
                // The dialog offers Yes, All and No, and its result is returned as is.
                var dlg = new MessageDialog(string.Format("{0}:", Properties.Resources.StringQuestion), message, _questionImage, MessageDialog.MessageBoxResponses.YesAllNo);
                retValue = dlg.ShowDialog();
            }
            else
                retValue = DialogResult.Yes;
            return retValue;
        }

        public void EmptyUids(DialogResult answer, bool mustMatch)
        {
            // UIDs are cleared only when the names do not match under mustMatch, tags exist, and
            // the answer was anything but No. With mustMatch true, an empty source name and an
            // answer of Yes, the three UIDs are blanked, so the import is stored under new
            // identifiers.
            if (!DoesDestinationPatientNameMatch(mustMatch))
            {
                if (null != ImageTagValues && DialogResult.No != answer)
                {
                    ImageTagValues.StudyInstanceUID = string.Empty;
                    ImageTagValues.SeriesInstanceUID = string.Empty;
                    ImageTagValues.ImageInstanceUID = string.Empty;
                }
            }
        }

        /// <summary>
        /// Requires ImageTagValues to be non-null; unlike EmptyUids it asks no question and checks
        /// no names.
        /// </summary>
        public void AlwaysEmptyUids()
        {
            ImageTagValues.StudyInstanceUID = string.Empty;
            ImageTagValues.SeriesInstanceUID = string.Empty;
            ImageTagValues.ImageInstanceUID = string.Empty;
        }

        public bool Import()
        {
            // A DexImage source whose record has no thumbnail file loads no bitmap and so cannot
            // be imported.
            if (null == ImageBitmap)
                return false;

            // A non-empty DexVisualId only comes from the DexImage constructor.
            return DexVisualId != string.Empty ? UndeleteImage() : ImportNewImage();
        }

        public ImageCategory GetImageCategory()
        {
            var retValue = ImageCategory.Photo;

            if (ImageTagValues == null)
            {
                Log.Info("ImportImage::GetImageCategory ImageTagValues is null returns default ImageCategory.Photo");
                return retValue;
            }
            // A category already stored in the tags wins over anything inferred from the pixels.
            if (Enum.IsDefined(typeof(ImageCategory), ImageTagValues.ImageCategory))
            {
                Log.Info("ImportImage::GetImageCategory ImageTagValues.ImageCategory already set");
                return ImageTagValues.ImageCategory;
            }

            if (null != ImageBitmap)
            {
                using (var bitmap = DexBitmap.Create(ImageBitmap))
                {
                    // A grey image with at least one tooth becomes Xray and one with none becomes
                    // ExtraoralXray; a colour image with teeth becomes PhotoReferenceToracic,
                    // otherwise Photo. With no bitmap the result stays Photo.
                    if (bitmap.IsGray)
                    {
                        // Set the ImageCategory based upon whether teeth are defined or not
                        retValue = ImageTagValues.Teeth.InternationalTeeth.Count() != 0 ? ImageCategory.Xray : ImageCategory.ExtraoralXray;
                    }
                    else
                    {
                        // Set the ImageCategory based upon whether teeth are defined or not
                        retValue = ImageTagValues.Teeth.InternationalTeeth.Count() != 0 ? ImageCategory.PhotoReferenceToracic : ImageCategory.Photo;
                    }
                }
            }
            return retValue;
        }

        // ------------------------------------------------------
        // Private operations
        // ------------------------------------------------------

        /// <summary>
        /// Saves the image info as a new image in the data store for the destination patient
        /// and creates its thumbnail.
        /// </summary>
        private bool ImportNewImage()
        {
            try
            {
                if ((ImageTagValues == null) && (ImageBitmap == null))
                {
                    Log.Info("ImportImage::ImportNewImage ImageTagValues and ImageBitmap are both null");
                    return false;
                }
                if (null == ImageBitmap)
                {
                    Log.Info("ImportImage::ImportNewImage _context.Bitmap(Null) returns false");
                    return false;
                }

                // When tags exist this is the same object as ImageTagValues, so the changes below
                // also alter the instance's own tags.
                var imageValues = ImageTagValues ?? new TwoDImageValues();

                // A null destination patient throws here, and the catch below turns that into
                // false.
                imageValues.ExternalId = _toPatient.ExternalID;
                imageValues.ImageCategory = _toImageCategory;

                // The instance UID is kept only when both the source format and the native format
                // are Dex; any other file is stored under a fresh UID.
                if ((DataLayer.FileFormat.Dex != _fileFormat) || (_nativeFormat != _fileFormat))
                    imageValues.ImageInstanceUID = string.Empty;

                // ImageTagValues.ImageCategory was just overwritten with the destination category,
                // so that category, not the file's, feeds the acquisition type calculation.
                var acqType = ImageTagValues != null ? AcquisitionTypeHelper.ComputeType(ImageTagValues.ImageCategory, ImageTagValues.Device, _acqType) : _acqType;
                var imageUID = DicomBo.AddImageToDataStore(imageValues, acqType, _toPatient.ID);

                // A missing UID is turned into an exception so that it goes through the same
                // logging and false result as any other failure.
                if (string.IsNullOrEmpty(imageUID))
                {
                    Log.Info("ImportImage::ImportNewImage add image to datastore failed");
                    throw new Exception("ImportImage::ImportNewImage add to datastore failed");
                }

                // Once the record exists, the pixel data is attached to it, either written from
                // the bitmap or copied from the source file.
                ImageImported = DexImage.GetImageByUID(imageUID);
                // An instance built from a bitmap has no file to copy, so its bitmap is written
                // into the record instead.
                if (string.Empty == FileName)
                    using (var bitmap = DexBitmap.Create(ImageBitmap))
                        ImageImported.SaveImage(bitmap, _nativeFormat);
                else if (!ImageImported.CopyImageFromfile(FileName))
                {
                    Log.Info("ImportImage::ImportNewImage copy image from file failed");
                    return false;
                }

                // The thumbnail is built from the image just stored in the record, not from
                // ImageBitmap, so it reflects what was actually saved.
                using (var dynamicBitmap = new DynamicImageObject(ImageImported.LoadImage()))
                using (var bitmap = dynamicBitmap.CreateThumbnail(ImageImported).CreateDexBitmap())
                    ImageImported.SaveThumbnailImage(bitmap);                
            }
            catch (Exception ex)
            {
                Log.Error("ImportImage::ImportNewImage exception occurred", ex);
                return false;
            }
            Log.Info("ImportImage::ImportNewImage sucessful");
            return true;
        }

        /// <summary>
        /// Undeletes a previously deleted image
        /// </summary>
        private bool UndeleteImage()
        {
            try
            {
                // DexVisualId holds the record ID as text; a value that is not a number throws and
                // ends in false.
                ImageImported = DexImage.GetImageByID(Convert.ToInt32(DexVisualId));
                if (null != ImageImported)
                {
                    // Restoring brings back the existing record; no tags, file or thumbnail are
                    // written.
                    ImageImported.Restore();
                    Log.Info("ImportImage::UndeleteImage sucessful");
                    return true;
                }
                Log.Info("ImportImage::UndeleteImage failed");
                return false;
            }
            catch (Exception ex)
            {
                Log.Error("ImportImage::UndeleteImage exception occurred", ex);
                return false;
            }
        }

        /// <summary>
        /// Loads the file and all tags/attributes found within the file. Note this information is
        /// loaded into the members of this instance.
        /// </summary>
        private void LoadFromFile(string fileName)
        {
            try
            {
                // FileName is set before decoding so the error log below can name the file.
                FileName = fileName;
                // An empty file name gives FileFormat.Unknown with no decoder and no log entry; the
                // bitmap and tags stay null.
                _fileFormat = string.Empty == FileName ? FileFormat.Unknown : WPFImageDecoderBase.DecodeFormat(FileName);
                if (FileFormat.Unknown != _fileFormat)
                {
                    _decoder = WPFImageDecoderBase.GetDecoder(FileName);
                    ImageBitmap = _decoder.LoadImage();
                    // A decoder that returns no tags yields a full default tag set, so
                    // ImageTagValues is never null after a successful load.
                    ImageTagValues = _decoder.LoadImageValues() ?? TwoDImageValues.CreateAll();
                    // Teeth and UnitSize are filled in so that later code, such as
                    // GetImageCategory's tooth count, can read them without null checks.
                    if (null == ImageTagValues.Teeth)
                        ImageTagValues.Teeth = new DBTeeth();
                    if (null == ImageTagValues.UnitSize)
                        ImageTagValues.UnitSize = new DBUnitSize();
                }
                else if (FileFormat.Unknown == _fileFormat && !string.IsNullOrEmpty(FileName))
                {
                    Log.Info("ImportImage::LoadFromFile Unknown file format '" + FileName + "'");
                    return;
                }

            }
            catch (Exception ex)
            {
                // Only the bitmap and tags are cleared; FileName and _fileFormat keep the values
                // they had reached.
                Log.Error("ImportImage::LoadFromFile exception occurred loading file '" + FileName + "'", ex);
                ImageBitmap = null;
                ImageTagValues = null;
            }
        }

        /// <summary>
        /// Loads the data image and all tags/attributes found within the image.
        /// </summary>
        private void LoadFromBitmap(Bitmap data)
        {
            try
            {
                // Tags start empty apart from Teeth and UnitSize, so the name checks see no
                // patient name for bitmap sources.
                ImageTagValues = new TwoDImageValues {Teeth = new DBTeeth(), UnitSize = new DBUnitSize()};

                // Convert Bitmap to BitMapSource
                using (var bitmap = data == null ? null : DexBitmap.Create(data))
                    ImageBitmap = bitmap == null ? null : bitmap.ToBitmapSource();

                // Set the pixel size of the data image
                if (null != data)
                {
                    // The unit size is the pixel dimension times 1,000,000; a 640 by 480 bitmap
                    // gives X = 640,000,000 and Y = 480,000,000.
                    ImageTagValues.UnitSize.X = (data.Size.Width * 1000000L);
                    ImageTagValues.UnitSize.Y = (data.Size.Height * 1000000L);
                }
            }
            catch (Exception ex)
            {
                Log.Error("ImportImage::LoadFromBitMap exception occurred", ex);
                ImageBitmap = null;
                ImageTagValues = null;
            }
        }

        /// <summary>
        /// Loads the passed in DexImage and all aspects of the associated tags/attributes found
        /// within the dex image database record. This info is copied out of the database and loaded
        /// into this instance.
        /// </summary>
        private void LoadFromDexImage(DexImage dexImage)
        {
            try
            {
                // Only the file name part is kept; the directory of the record's file is dropped.
                FileName = Path.GetFileName(dexImage.ImageFilename);
                ImageBitmap = null;

                // Only the thumbnail is loaded for display; without a thumbnail file the bitmap
                // stays null.
                if (dexImage.ThumbnailImageFileExists)
                    using (var thumbnail = dexImage.LoadThumbnailImage())
                    {
                        ImageBitmap = thumbnail.ToBitmapSource();
                    }

                ImageTagValues = new TwoDImageValues
                                     {
                                         Teeth = new DBTeeth(),
                                         UnitSize = new DBUnitSize()
                                     };

                // The name comes from the patient who owns the record; a patient that cannot be
                // found gives an empty patient and so empty name parts.
                var patient = DexPatient.GetPatientByID(dexImage.PatientID, PersonAccessType.None) ?? new DexPatient();
                var personName = new DexPersonName
                                     {
                                         Prefix = string.Empty,
                                         Given = patient.FirstName ?? string.Empty,
                                         Middle = patient.MiddleName ?? string.Empty,
                                         Family = patient.LastName ?? string.Empty,
                                         Suffix = string.Empty
                                     };

                ImageTagValues.PatientName = personName.ToString();
                DexTeeth.SetDexTeeth(ImageTagValues.Teeth, dexImage.DexTeeth);

                // A record without an acquisition date leaves the tag null.
                ImageTagValues.AcquisitionDate = dexImage.AcquisitionDate.HasValue ? new UtcDateTimeWithOffset(dexImage.AcquisitionDate.Value) : null;
                ImageTagValues.Description = dexImage.Description ?? string.Empty;
                ImageTagValues.UnitSize.X = dexImage.PixelSizeX;
                ImageTagValues.UnitSize.Y = dexImage.PixelSizeY;
            }
            catch (Exception ex)
            {
                // The bitmap and tags are cleared so a partly filled record is never used for the
                // name checks or import.
                Log.Error("ImportImage::LoadFromDexImage exception occurred loading [File:" + dexImage.ImageFilename + ", UID:" + dexImage.UID + "'", ex);

                ImageBitmap = null;
                ImageTagValues = null;
            }
        }

        private void Background_TestFolderForPatient(object sender, DoWorkEventArgs e)
        {
            try
            {
                var mustMatch = ((FolderSearch) e.Argument).MustMatch;
                var folderName = ((FolderSearch) e.Argument).FolderName;
                // Kept as a double so the percentage below is computed without integer division.
                var fileCount = 0.0;

                if (!string.IsNullOrEmpty(folderName) && Directory.Exists(folderName))
                {
                    var totalFiles = Directory.GetFiles(folderName).Count();
                    foreach (var imageName in Directory.GetFiles(folderName))
                    {
                        // A true value here ends the scan with no match and switches the flag back
                        // off.
                        if (_progressBar.WorkerSupportsCancellation == true)
                        {
                            ((FolderSearch) e.Argument).FoundMatch = false;
                            _progressBar.WorkerSupportsCancellation = false;
                            return;
                        }

                        // Each file costs at least 10 ms, which paces the progress dialog.
                        Thread.Sleep(10);

                        var percentDone = 0.0;
                        if (_progressBar.WorkerReportsProgress)
                        {
                            // The count is read before it is incremented, so with 4 files the bar
                            // shows 0, 25, 50 and 75 percent.
                            percentDone = ((fileCount++/totalFiles)*100.0);
                            string tmp = Path.GetFileName(folderName).ToUpper() + " " + Properties.Resources.StringFiles + "...";
                            _progressBar.ReportProgress((int) percentDone, tmp);
                        }

                        var decoder = WPFImageDecoderBase.GetDecoder(imageName);
                        // Files with no matching decoder are skipped without counting as a
                        // failure.
                        if (decoder == null)
                            continue;

                        if (decoder is DexImageDecoder)
                            ((XfileImageDecoder) (DexImageDecoder) decoder).LoadImageValues();
                        else if (decoder is DicomImageDecoder)
                            ((DicomImageDecoder) decoder).LoadImageValues();

                        // Each examined file replaces the instance's bitmap and tags, so after the
                        // scan the instance holds the tags of the last file looked at, not the
                        // ones loaded by the constructor.
                        ImageBitmap = null;
                        ImageTagValues = decoder.LoadImageValues();

                        // The same mustMatch rules as DoesDestinationPatientNameMatch apply, so
                        // with mustMatch false the first file without a patient name already
                        // counts as a match.
                        if (DoesDestinationPatientNameMatch(mustMatch))
                        {
                            Log.Info("ImportImage::Background_TestFolderForPatient found patient " + _toPatient.FullName);

                            // Only if we are very, very short in time, then give the user a chance to see we
                            // have found something before exiting
                            if (percentDone < 5)
                            {
                                _progressBar.ReportProgress(95, Path.GetFileName(folderName).ToUpper() + " " + Properties.Resources.StringFiles + "...");
                                Thread.Sleep(1000);
                            }

                            ((FolderSearch) e.Argument).FoundMatch = true;
                            return;
                        }
                    }

                    ((FolderSearch) e.Argument).FoundMatch = false;
                }
                else
                    ((FolderSearch) e.Argument).FoundMatch = false;
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable folder or file, ends the search with no
                // match.
                Log.Error("ImportImage::Background_TestFolderForPatient exception occurred", ex);
                ((FolderSearch) e.Argument).FoundMatch = false;
            }
        }
    }
}
