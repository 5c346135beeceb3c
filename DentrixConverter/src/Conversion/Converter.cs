/*
 * Copies patients and their images from a Dentrix data source into a DEXIS database through native
 * Xpat, Xdb and Ximg calls, on a background thread. Start launches DoWork, which wraps DoConvert
 * and, in its finally block, writes statistics and reports completion. DoConvert fills the shared
 * Global.stPatInfo for each patient and calls TransferPatient to open a patient handle held in
 * _mPatHandle. It then pushes each image through AddDentrixImage, AddImage and TransferImage, and
 * afterwards closes the handle and clears the shared buffers. Per-image metadata travels in one
 * reused ImageInfo, and TransferImage reports back through the strImgId and _imageTransferred
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using DentrixConverter.DataProvider;
using DentrixConverter.Misc;
using DentrixConverter.DataProvider.DataObject;
using System.Threading;
using System.Linq;
using System.Drawing;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.Database;

using RalraTra.Unified_Core;

using System.Globalization;

namespace DentrixConverter.Conversion
{
    /// <summary>
    /// Holds one conversion run: settings copied at construction, the worker thread, and running
    /// counters that WriteConversionStatistics reports at the end.
    /// </summary>
    internal class Converter
    {
        /// <summary>
        /// Metadata for one image on its way to XpatTryAddImage. DoConvert creates a single
        /// instance and passes it by ref to every image, and AddImage resets each field after every
        /// image so no values leak into the next one.
        /// </summary>
        public struct ImageInfo
        {
            public string _mstrPath;
            public int _nToothNo;
            public int _nOrientataion;
            public string _strSourceSystem;
            public string _strDate;
            public string _strTime;
            public string _strComment;
            public int _nImgType;
        }
        
        /// <summary>
        /// Pixel description marshalled to native memory with Marshal.StructureToPtr. Its pointer
        /// is the image handle given to XpatTryAddImage, so the field order and types set the
        /// unmanaged layout.
        /// </summary>
        public struct ImgData
        {
            public int Width;

            public int Height;

            public int BitsPerPixel;

            public bool IsGray;

            /// <summary>
            /// Filled from the bitmap's Stride, that is, the bytes per scan line.
            /// </summary>
            public int WBys;

            /// <summary>
            /// Unmanaged copy of the scan lines from GetScanCopy. AddImage frees it with
            /// FreeHGlobal after the transfer.
            /// </summary>
            public IntPtr Data;
        }

        /// <summary>
        /// Handle of the patient record currently open in DEXIS. TransferPatient sets it, AddImage
        /// and AddAudioFile use it, and it is closed after each patient and again in ReleaseMemory.
        /// It is static, so every Converter instance shares it.
        /// </summary>
        private static IntPtr _mPatHandle = IntPtr.Zero;
        private readonly IConvertStatusUpdate _statusUpdate;
        private readonly DateTime _fromDate;
        private readonly DateTime _toDate;
        /// <summary>
        /// When true, the date range is ignored for images and no patient is skipped.
        /// </summary>
        private readonly Boolean _addAllImages;
        private readonly bool _skipPatientsWithNoImages;
        private readonly bool _dentrixUsesFlippedViewMode;
        private readonly ILogger _logger;
        /// <summary>
        /// Extensions tried in this order after the base image path. The first one that loads is
        /// the one used.
        /// </summary>
        private readonly string[] _supportedExtensions;
        private readonly string _dexisPath;
        private readonly string _dentrixAudioAnnotationsPath;
        private readonly string _dentrixImagesPath;
        private readonly string _dentrixMoviesPath;
        private readonly string _dentrixNotesPath;
        private readonly IPatientDataProvider _provider;
        private readonly IImageLoader _imageLoader;

        private ProgressTimeEstimator _progressEstimator;
        private Thread _worker;
        private bool _cancelWork;
        private int _totalAddedPatients;
        private int _totalAddedVisuals;
        /// <summary>
        /// Receives the DEXIS id of the image most recently added by TransferImage. AddAudioFile
        /// uses it to reopen that image.
        /// </summary>
        private StringBuilder strImgId;
        /// <summary>
        /// Set by TransferImage when the image was added or was already present. AddImage reads it
        /// right after the transfer to decide on audio, logging and its return value.
        /// </summary>
        private bool _imageTransferred;

        /// <summary>
        /// Rejects a null statusUpdate or logger with ArgumentNullException. The provider is stored
        /// unchecked, and settings is dereferenced at once, so a null settings throws
        /// NullReferenceException here.
        /// </summary>
        public Converter(IConvertStatusUpdate statusUpdate, ILogger logger, IPatientDataProvider provider, ConverterSettings settings)
        {
            if (statusUpdate == null)
                throw new ArgumentNullException("statusUpdate");
            if (logger == null)
                throw new ArgumentNullException("logger");

            _statusUpdate = statusUpdate;
            _logger = logger;
            _provider = provider;

            _dentrixImagesPath = settings.DentrixImagePath;
            _dentrixMoviesPath = settings.DentrixMoviePath;
            _dentrixAudioAnnotationsPath = settings.DentrixAudioPath;
            _dentrixNotesPath = settings.DentrixNotePath;
            _dexisPath = settings.SydaviaDataPath;
            _fromDate = settings.ImportFromDate;
            _toDate = settings.ImportToDate;
            _addAllImages = settings.ImportAllImages;
            _skipPatientsWithNoImages = settings.SkipPatientsWithNoImages;
            _dentrixUsesFlippedViewMode = settings.DentrixUsesFlippedViewMode;

            // No loader is injected, so the default ImageLoader is built on the same logger.
            if (_imageLoader == null)
                _imageLoader = new ImageLoader(_logger);

            _supportedExtensions = new[]{
                ".VNS",
                ".org",
                ".r16"
            };
        }


        /// <summary>
        /// True only while the worker thread exists and has not finished.
        /// </summary>
        public bool IsRunning
        {
            get { return _worker != null && _worker.IsAlive; } 
        }

        /// <summary>
        /// Starting an already running converter does nothing. The lock keeps two callers from both
        /// passing the IsRunning check and creating two workers.
        /// </summary>
        public void Start()
        {
            lock (this)
            {
                if (IsRunning)
                    return;

                _cancelWork = false;
                // A background thread does not keep the process alive on exit.
                _worker = new Thread(DoWork) {IsBackground = true};
                _worker.Start();
            }
        }

        /// <summary>
        /// Only raises _cancelWork. DoConvert checks it at the top of each patient, so the current
        /// patient's images are finished before the loop breaks.
        /// </summary>
        public void Stop()
        {
            lock (this)
            {
                if (!IsRunning)
                    return;

                _cancelWork = true;
            }
        }

        /// <summary>
        /// Thread entry. Any exception thrown out of DoConvert, including one raised outside its
        /// per-patient try, ends the whole run and is reported as a fatal error. The finally block
        /// always logs statistics and then calls ConversionComplete with true when the run was
        /// cancelled or failed.
        /// </summary>
        internal void DoWork()
        {
            var encounteredProblem = false;
            try
            {
                // Reading PatientCount here can throw before the estimator exists, which is why
                // the finally block checks it for null.
                _progressEstimator = new ProgressTimeEstimator(_provider.PatientCount);
                _progressEstimator.ProgressUpdate += _statusUpdate.ProgressUpdate;
                DoConvert();
            }
            catch (Exception ex)
            {
                UpdateFatalErrorImportStatus(ex);
                encounteredProblem = true;
            }
            finally
            {
                // _progressEstimator may not exist when reading PatientCount threw first.
                if (_progressEstimator != null)
                    _progressEstimator.ProgressUpdate -= _statusUpdate.ProgressUpdate;
                WriteConversionStatistics(encounteredProblem);
                _statusUpdate.ConversionComplete(_cancelWork || encounteredProblem);
            }
        }

        /// <summary>
        /// Skipped counts are derived by subtraction. For example, 120 patients from the provider
        /// with 100 added logs 20 skipped. For the result label, cancellation wins over an error.
        /// </summary>
        private void WriteConversionStatistics(bool aborted)
        {
            _logger.Log(LogType.Summary, "Ended:  " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            _logger.Log(LogType.Summary, "Result:  " + (_cancelWork || aborted ? (_cancelWork ? "Cancelled" : "Error") : "Completed"));
            _logger.Log(LogType.Summary, "Errors:  " + Logger.Instance.ErrorCount);
            _logger.Log(LogType.Summary, "Image errors:  " + Logger.Instance.ImageErrorCount);
            _logger.Log(LogType.Summary, "Missing images:  " + Logger.Instance.MissingImagesCount);
            _logger.Log(LogType.Summary, "Warnings:  " + Logger.Instance.WarningCount);
            _logger.Log(LogType.Summary, "Patients added:  " + _totalAddedPatients);
            _logger.Log(LogType.Summary, "Patients skipped:  " + (_provider.PatientCount - _totalAddedPatients));
            _logger.Log(LogType.Summary, "Images added:  " + _totalAddedVisuals);
            _logger.Log(LogType.Summary, "Images skipped:  " + (_provider.ImageCount - _totalAddedVisuals));
        }

        /// <summary>
        /// The range check compares calendar dates only and includes both ends, so an image taken
        /// late in the evening of _toDate still passes.
        /// </summary>
        private bool AllowAddImage(DateTime acquired)
        {
            bool allowAddImage;
            
            if (_addAllImages)
                allowAddImage = true;
            else
            {
                var imgAcquired = acquired.Date;
                allowAddImage = imgAcquired >= _fromDate.Date && imgAcquired <= _toDate.Date;
            }
            return allowAddImage;
        }

        /// <summary>
        /// Folds all readable tooth numbers into one value: 100 times the lowest plus the highest.
        /// Teeth 3 and 14 give 314, and a single tooth 8 gives 808. Values that Tooth maps to -1
        /// are ignored, and when none remain the result is 0.
        /// </summary>
        private static int GetTooth(IEnumerable<string> toothNumbers, ToothNumberingSchemeEnum toothNumberingScheme)
        {
            var toothNumber = -1;
            var min = 0;
            var max = 0;

            foreach (var toothNumberValue in toothNumbers)
            {
                var tooth = new Tooth(toothNumberValue, toothNumberingScheme);
                var singeNumber = tooth.ToothNumber;
                if (singeNumber > -1)
                {
                    // min starts at 0 as a "not set yet" marker, so the first valid number becomes
                    // the minimum.
                    if (min == 0)
                        min = singeNumber;
                    if (min > singeNumber)
                        min = singeNumber;
                    if (max < singeNumber)
                        max = singeNumber;
                }
            }

            if (min > 0 && max > 0)
                toothNumber = (100*min) + max;

            return toothNumber == -1 ? 0 : toothNumber;
        }


        /// <summary>
        /// Processes patients one at a time in provider order. The shared StringBuilders are
        /// created once and cleared at the end of each patient, so every field in Global.stPatInfo
        /// holds only the current patient's values when TransferPatient and LogSuccess read them.
        /// </summary>
        private void DoConvert()
        {
            UpdateSummaryImportStatus();
            _totalAddedPatients = _totalAddedVisuals = 0;

            var stImgInfo = new ImageInfo();

            Global.stPatInfo._mstrName = new StringBuilder(600);
            Global.stPatInfo._mstrProviderId = new StringBuilder(600);
            Global.stPatInfo._mstrReferrerId = new StringBuilder(600);
            Global.stPatInfo._mstrSsn = new StringBuilder(600);
            Global.stPatInfo._mstrDob = new StringBuilder(600);

            // Cancellation is checked only here, between patients.
            foreach (var patient in _provider.Patients)
            {
                if (_cancelWork)
                    break;

                int countImages = 0;

                // A patient skipped here is neither counted as added nor reported through
                // UpdatePostPatientImportStatus.
                if (!AllowAddPatient(patient))
                    continue;

                UpdatePatientImportStatus(patient.TotalImageCount, patient.FirstName, patient.LastName);

                var strName = string.Empty;
                Global.stPatInfo._mstrPatID = patient.PatientId;
                // DEXIS name format is Last^First^Middle. A null name part throws here, outside
                // the inner try, and ends the run through DoWork.
                strName = patient.LastName.ToString() + "^" + patient.FirstName.ToString() + "^" + patient.MiddleName.ToString();
                Global.stPatInfo._mstrName.Append(strName);
                // An unparseable birthday becomes null before DBDate.Convert is applied.
                Global.stPatInfo._mstrDob.Append(DBDate.Convert(ParseDentrixDate(patient.Birthday)));
                // An unknown gender value makes GetGender throw. The throw happens outside the
                // inner try, so it stops the whole conversion.
                Global.stPatInfo._nGender = (uint)GetGender(patient.Gender);
                Global.stPatInfo._mstrSsn.Append(patient.SocialSecurityNumber);

                // The provider list is rebuilt from the database for every patient. A provider
                // created for an earlier patient can therefore be found by name for later ones.
                Dictionary<int, StringBuilder> dexisProviders = GetDexisProviders();
                Global.stPatInfo._mstrProviderId.Append(GetDentrixPatientProviderId(dexisProviders, patient.ProviderName));
                dexisProviders = null;
                              
                // Must run before the image loop: AddImage transfers nothing unless this leaves a
                // non-zero _mPatHandle.
                TransferPatient();
                try
                {
                    foreach (DentrixConverter.DataProvider.DataObject.Study study in patient.Studies)
                    {
                        foreach (DentrixConverter.DataProvider.DataObject.Series series in study.Series)
                        {
                            // The per-position counts let GetInfo assign a default tooth value to
                            // images that carry no tooth numbers of their own.
                            var toothClassifier = new XrayToothClassifier(
                                series.NumberOfLeftMaxillaryXrays,
                                series.NumberOfLeftMandibularXrays,
                                series.NumberOfLeftBitewingXrays,
                                series.NumberOfCenterMaxillaryXrays,
                                series.NumberOfCenterMandibularXrays,
                                series.NumberOfRightMaxillaryXrays,
                                series.NumberOfRightMandibularXrays,
                                series.NumberOfRightBitewingXrays);

                            foreach (DentrixConverter.DataProvider.DataObject.DentalImage image in series.Images)
                            {
                                UpdateImageImportStatus(image);

                                var info = toothClassifier.GetInfo(image.PositionInSeries);

                                // countImages also counts images that AddDentrixImage deliberately
                                // skips, because it returns true for them.
                                if (AddDentrixImage(image, ref stImgInfo, info.DexTeeth))
                                    countImages++;

                                UpdatePostImageImportStatus();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Log(LogType.Error, "At DoConvert()-" + ex.ToString());
                }
                UpdatePostPatientImportStatus(patient, patient.TotalImageCount, countImages);

                // Closing the handle before the next patient keeps TransferPatient's new handle
                // from overwriting a still-open one.
                if (IntPtr.Zero != _mPatHandle)
                {
                    NativeMethods.XpatClose(_mPatHandle);
                    _mPatHandle = IntPtr.Zero;
                }
                Global.stPatInfo._mstrName.Remove(0, Global.stPatInfo._mstrName.Length);
                Global.stPatInfo._mstrProviderId.Remove(0, Global.stPatInfo._mstrProviderId.Length);
                Global.stPatInfo._mstrReferrerId.Remove(0, Global.stPatInfo._mstrReferrerId.Length);
                Global.stPatInfo._mstrSsn.Remove(0, Global.stPatInfo._mstrSsn.Length);
                Global.stPatInfo._mstrDob.Remove(0, Global.stPatInfo._mstrDob.Length);

                // Counts every patient that reaches this point, whether or not TransferPatient
                // obtained a handle.
                _totalAddedPatients++;
            }
            // Runs after the loop ends, whether it finished or was cancelled. It also closes the
            // shared database handle.
            ReleaseMemory();

        }

        /// <summary>
        /// Builds a map from DEXIS provider id to display name. The ids arrive as one tab-separated
        /// string, and each provider's info arrives as a caret-separated string. Returns null when
        /// XdbListProviderIds reports a non-zero result. A non-numeric or duplicate id makes
        /// Convert.ToInt32 or Dictionary.Add throw, and that exception reaches DoConvert.
        /// </summary>
        private Dictionary<int, StringBuilder> GetDexisProviders()
        {
            var strProviderId = new StringBuilder(600);
            Dictionary<int, StringBuilder> providers = new Dictionary<int, StringBuilder>();  

            var result = NativeMethods.XdbListProviderIds(Global._mDexisDb, strProviderId, 200);
            if (result == 0)
            {
                if (strProviderId != null)
                {
                    string sprovider = strProviderId.ToString(); 
                    string[] strArray = sprovider.Split('\t');

                    foreach (string s in strArray)
                    {
                        StringBuilder strDoctorNameInfo = new StringBuilder(600);

                        if (NativeMethods.XdbTryGetProviderInfo(Global._mDexisDb, s, strDoctorNameInfo, "", "", ""))
                        {
                            var strDoctorName = strDoctorNameInfo.ToString();
                            string[] split = strDoctorName.Split('^');
                            // Only info with more than three parts is shortened, to the first one
                            // to three parts. "Smith^John^^X" becomes "Smith^John", and
                            // "Smith^^A^X" becomes "Smith^^A". Shorter info is kept as returned.
                            // GetDentrixPatientProviderId compares names in this reduced form.
                            if (split.Length > 3)
                            {
                                strDoctorName = split[0];
                                if (split[1] != string.Empty || split[2] != string.Empty)
                                    strDoctorName = strDoctorName + "^" + split[1];
                                if (split[2] != string.Empty)
                                    strDoctorName = strDoctorName + "^" + split[2];
                            }

                            StringBuilder nameBuilder = new StringBuilder(strDoctorName);
                            providers.Add(Convert.ToInt32(s), nameBuilder); 
                        }
                    }

                    return providers;
                }
            }
            else
            {
                providers = null;
                return null;
            }
            return providers; 
        }

        /// <summary>
        /// Returns the DEXIS id of the provider whose name exactly equals the Dentrix provider
        /// name. When no name matches, or the map is null, a new provider is created through
        /// TransferPatProvider. An empty or null name returns null, and DoConvert then appends
        /// nothing, leaving the patient's provider id empty.
        /// </summary>
        private StringBuilder GetDentrixPatientProviderId(Dictionary<int, StringBuilder> dexproviders, string patProvider)
        {
            string dexprovider = patProvider;
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder providerbuilder = new StringBuilder();
            _logger.Log(LogType.Info, "Dentrix Doctor: " + dexprovider); 
            if (!string.IsNullOrEmpty(dexprovider))
            {
                if (dexproviders != null)
                {
                    foreach (KeyValuePair<int, StringBuilder> pair in dexproviders)
                    {
                        // The comparison is ordinal and case-sensitive, so a name that differs
                        // only in case or spacing creates a new provider.
                        if (pair.Value.ToString() == dexprovider)
                        {
                            return stringBuilder.Append(pair.Key);
                        }
                    }

                    return TransferPatProvider(providerbuilder.Append(dexprovider)); 
                }
                return TransferPatProvider(providerbuilder.Append(dexprovider)); 
            }
            return null; 
        }

        /// <summary>
        /// XdbAddProvider fills strProvider with the id of a new provider. An empty result means
        /// none was created, and null is returned. Otherwise the name is stored on that provider
        /// and the new id is returned. Exceptions are logged and also yield null.
        /// </summary>
        private StringBuilder TransferPatProvider(StringBuilder patProvider)
        {
            try
            {
                var strProvider = new StringBuilder();
                NativeMethods.XdbAddProvider(Global._mDexisDb, strProvider);
                if (strProvider.Length != 0)
                {
                    NativeMethods.XdbSetProviderInfo(Global._mDexisDb, strProvider, patProvider, "", "", "");
                    _logger.Log(LogType.Info, "Provider transferred"); 
                    return strProvider;
                }
                else
                {
                    _logger.Log(LogType.Info, "Provider not transferred"); 
                    return null;
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogType.Error, "At TransferPatProvider()-" + ex.ToString());
                return null; 
            }

        }

        /// <summary>
        /// Closes the open patient handle, if any, then the DEXIS database handle. Both globals are
        /// left at IntPtr.Zero afterwards.
        /// </summary>
        private void ReleaseMemory()
        {
            if (IntPtr.Zero != _mPatHandle)
            {
                NativeMethods.XpatClose(_mPatHandle);
                _mPatHandle = IntPtr.Zero;
            }

            if (IntPtr.Zero != Global._mDexisDb)
            {
                NativeMethods.XdbClose(Global._mDexisDb);
                Global._mDexisDb = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Opens or updates the DEXIS patient record from Global.stPatInfo, copying each field into
        /// fresh 600-character buffers so the native calls get their own StringBuilders. On success
        /// _mPatHandle holds the patient handle. Failures are only logged, so conversion continues
        /// with the next steps.
        /// </summary>
        private void TransferPatient()
        {
            try
            {
                uint result = 0;

                var patInfo = new Global.PatInfo
                {
                    _mstrPatID = Global.stPatInfo._mstrPatID,
                    _mstrName = new StringBuilder(600),
                    _mstrProviderId = new StringBuilder(600),
                    _mstrReferrerId = new StringBuilder(600),
                    _mstrSsn = new StringBuilder(600),
                    _mstrDob = new StringBuilder(600),
                    _nGender = Global.stPatInfo._nGender
                };

                int pID = 0;
                // A negative numeric id is reinterpreted as unsigned: -1 becomes 4294967295.
                // Non-numeric and non-negative ids pass through unchanged.
                if (Int32.TryParse(patInfo._mstrPatID, out pID) && pID < 0)
                {
                    uint newPatNumber = (uint)pID;
                    patInfo._mstrPatID = newPatNumber.ToString();
                }
                patInfo._mstrName.Append(Global.stPatInfo._mstrName.ToString());
                patInfo._mstrDob.Append(Global.stPatInfo._mstrDob.ToString());
                patInfo._mstrProviderId.Append(Global.stPatInfo._mstrProviderId.ToString());
                patInfo._mstrReferrerId.Append(Global.stPatInfo._mstrReferrerId.ToString());
                patInfo._mstrSsn.Append(Global.stPatInfo._mstrSsn.ToString());

                _mPatHandle = NativeMethods.XpatOpen(Global._mDexisDb, patInfo._mstrPatID, patInfo._mstrName, patInfo._mstrDob, ref patInfo._nGender, patInfo._mstrSsn, patInfo._mstrProviderId, patInfo._mstrReferrerId, ref result);


                // When XpatOpen reports a result of 0, the handle it returned is closed and
                // XpatUpdate is called with the same data. XpatUpdate's handle and result then
                // replace XpatOpen's.
                if (result == 0)
                {
                    NativeMethods.XpatClose(_mPatHandle);
                    _mPatHandle = IntPtr.Zero;
                    result = 0;

                    _mPatHandle = NativeMethods.XpatUpdate(Global._mDexisDb, patInfo._mstrPatID, patInfo._mstrName, patInfo._mstrDob, ref patInfo._nGender, patInfo._mstrSsn, patInfo._mstrProviderId, patInfo._mstrReferrerId, ref result);

                }

                // A zero handle here leaves _mPatHandle at IntPtr.Zero. AddImage then skips the
                // image transfer for this patient, and the image is not counted as added.
                if (IntPtr.Zero == _mPatHandle)
                {
                    _logger.Log(LogType.Error, patInfo._mstrPatID + " not added.");
                    return;
                }
                else
                    _logger.Log(LogType.Info, string.Format("{0} Patient Added.", Global.stPatInfo._mstrPatID));
            }

            catch (Exception ex)
            {
                _logger.Log(LogType.Error, "At TransferPatient()-" + ex.ToString());
            }
        }

        /// <summary>
        /// Sends one prepared image to DEXIS under the open patient. It first asks
        /// XpatWasImageAdded whether an image with the same date, time and source string exists,
        /// and counts such a duplicate as transferred without adding it again. Exceptions are
        /// logged and leave _imageTransferred as AddImage set it.
        /// </summary>
        private void TransferImage(ref ImageInfo stImgInfo, IntPtr _imageHandle, int nXsize, int nYsize)
        {
            try
            {
                // A new buffer per call, so strImgId never holds an id left over from a previous
                // image's successful add.
                strImgId = new StringBuilder(600);
                if (!NativeMethods.XpatWasImageAdded(_mPatHandle, stImgInfo._strDate, stImgInfo._strTime, stImgInfo._strSourceSystem))
                {
                    bool success = NativeMethods.XpatTryAddImage(_mPatHandle,
                        _imageHandle,
                        nXsize,
                        nYsize,
                        -1,
                        stImgInfo._nOrientataion,
                        stImgInfo._nImgType,
                        stImgInfo._nToothNo,
                        stImgInfo._strDate,
                        stImgInfo._strTime,
                        stImgInfo._strComment,
                        stImgInfo._strSourceSystem,
                        strImgId);

                    if (success)
                    {
                        _imageTransferred = true;
                        string successMessage = string.Format("{0} is transferred", stImgInfo._mstrPath);
                        _logger.Log(LogType.Success, successMessage);
                    }
                    else
                        _logger.Log(LogType.Info, string.Format("{0} is not transferred", stImgInfo._mstrPath));
                }
                else
                {
                    _imageTransferred = true;
                    _logger.Log(LogType.Info, string.Format("{0} already added.", stImgInfo._mstrPath));
                }

            }
            catch (Exception ex)
            {
                _logger.Log(LogType.Error, "At TransferImage()-" + ex.ToString());
            }
        }

        /// <summary>
        /// With _addAllImages on, every patient is added. Otherwise a patient is skipped only when
        /// _skipPatientsWithNoImages is on and none of its images across all studies and series
        /// falls in the date range. With the skip flag off, every patient passes.
        /// </summary>
        private bool AllowAddPatient(Patient patient)
        {
            if (_addAllImages)
                return true;

            // Flattens studies into series and series into images, then stops at the first image
            // inside the range.
            bool skip = _skipPatientsWithNoImages && !patient.Studies.SelectMany(dentrixStudy => dentrixStudy.Series, (dentrixStudy, dentrixSeries) => new { dentrixStudy, dentrixSeries }).SelectMany(c => c.dentrixSeries.Images, (c, images) => images).Any(image => AllowAddImage(image.Created));

            if (skip)
                _logger.Log(LogType.Info, GetPatientAddSkippedMessage(patient));

            return !skip;
        }

        /// <summary>
        /// Builds a failure message from the service's patient. The Reason slot is filled with a
        /// line break.
        /// </summary>
        private string GetPatientAddErrorMessage(IEditablePatientService patientService)
        {
            return string.Format("Add patient failed:  FirstName: {0} LastName:{1} ExternalId:{2} Reason: {3}", patientService.Patient.FirstName, patientService.Patient.LastName, patientService.Patient.ExternalID, Environment.NewLine);
        }

        private string GetPatientAddSkippedMessage(Patient dentrixPatient)
        {
            return string.Format("Add patient skipped:  FirstName: {0} LastName:{1} ExternalId:{2}", dentrixPatient.FirstName, dentrixPatient.LastName, dentrixPatient.ExternalId);
        }

        /// <summary>
        /// Parses with the current culture. Empty or unrecognised text gives null instead of
        /// throwing.
        /// </summary>
        private DateTime? ParseDentrixDate(string birthday)
        {
            DateTime output;
            return DateTime.TryParse(birthday, out output) ? (DateTime?) output : null;
        }

        /// <summary>
        /// Any value other than the three listed throws ArgumentOutOfRangeException.
        /// </summary>
        private SexEnum GetGender(SydaviaGenderType gender)
        {
            switch (gender)
            {
                case SydaviaGenderType.Unknown:
                    return SexEnum.Unspecified;
                case SydaviaGenderType.Male:
                    return SexEnum.Male;
                case SydaviaGenderType.Female:
                    return SexEnum.Female;
                default:
                    throw new ArgumentOutOfRangeException("gender");
            }
        }

        /// <summary>
        /// Filters an image before transfer. Images outside the date range, and movies, exam
        /// template x-rays and reference images, are logged and return true, so DoConvert counts
        /// them as read. Other types get a tooth value from their own tooth numbers, falling back
        /// to the series default when there are none.
        /// </summary>
        private bool AddDentrixImage(DentrixConverter.DataProvider.DataObject.DentalImage image, ref ImageInfo stImg, int defaultDexTeeth)
        {
            if (!AllowAddImage(image.Created))
            {
                _logger.Log(LogType.Info, "Image " + image.FileName + " of type(" + image.TypeId + ") not converted as it is not within the specified date range.");
                return true;
            }
            switch (image.TypeId)
            {
                case DentrixImageType.Movie:
                case DentrixImageType.ExamTemplateXray:
                case DentrixImageType.Reference:
                    _logger.Log(LogType.Warning, "Image " + image.FileName + " of type(" + image.TypeId + ") not converted.");
                    return true;
                default:
                    var dexTeeth = (image.ToothNumbers.Length == 0)
                                       ? defaultDexTeeth
                                       : GetTooth(image.ToothNumbers, _provider.ToothNumberingScheme);

                    return AddImage(image, ref stImg, dexTeeth);
            }
        }

        /// <summary>
        /// Tries each supported extension in order. Each attempt runs inside its own
        /// memory-pressure scope, and a load failure, such as a missing file, is logged and the
        /// next extension is tried. The first file that loads is processed and the loop breaks,
        /// whatever the transfer result. The return value is _imageTransferred from that attempt,
        /// or false when no extension loaded.
        /// </summary>
        private bool AddImage(DentrixConverter.DataProvider.DataObject.DentalImage image, ref ImageInfo stImgParam, int dexTeeth)
        {
            var success = false;
            var imageFilePath = _dentrixImagesPath + @"\" + image.FileName;
            var source = "DentrixConverter (" + image.FileName + ") - " + image.SourceSystem;

            foreach (string extension in _supportedExtensions)
            {
                using (var pressureApplier = new MemoryPressureApplier())
                {
                    try
                    {
                        using (var bitmap = LoadImage(imageFilePath + extension))
                        {
                            // Each AddPressure call reports the bytes of an image buffer, height
                            // times stride, so the garbage collector sees the unmanaged size.
                            // MemoryPressureApplier's Dispose ends each attempt's scope.
                            pressureApplier.AddPressure((int) bitmap.Height*bitmap.Stride);
                            _imageTransferred = false;

                            // Without an open patient handle, nothing is transferred. The reset
                            // below still runs, and the image is reported as not converted.
                            if (IntPtr.Zero != _mPatHandle)
                            {
                                stImgParam._nImgType = (int) GetImageCategory(image.TypeId, bitmap, dexTeeth);
                                stImgParam._nToothNo = dexTeeth;
                                stImgParam._mstrPath = imageFilePath;

                                // Round-trips through en-US text so the native call gets a
                                // yyyyMMdd date and a 24-hour HH:mm:ss time. For example, 2:07:09
                                // PM becomes 14:07:09. The single-letter parse pattern also
                                // accepts two-digit minutes and seconds.
                                var created = image.Created.ToString(new CultureInfo("en-US"));
                                if (!string.IsNullOrEmpty(created))
                                {
                                    var dt = DateTime.ParseExact(created, "M/d/yyyy h:m:s tt",
                                        new CultureInfo("en-US"));
                                    stImgParam._strDate = dt.Date.ToString("yyyyMMdd");
                                    stImgParam._strTime = dt.ToString("HH:mm:ss");
                                }
                                else
                                {
                                    stImgParam._strDate = string.Empty;
                                    stImgParam._strTime = string.Empty;
                                }

                                // Only x-ray categories get the flip orientation. Photos keep
                                // orientation 0 from the reset after the previous image.
                                if (_dentrixUsesFlippedViewMode)
                                {
                                    if(stImgParam._nImgType==(int)SydaviaImageType.IntraoralXray || stImgParam._nImgType==(int)SydaviaImageType.ExtraoralXray)
                                    {
                                       stImgParam._nOrientataion = (int)SydaviaOrientation.Flip;
                                    }
                                }

                                stImgParam._strSourceSystem = source;
                                // The comment sent to DEXIS is the note text, or empty when no
                                // note file exists.
                                stImgParam._strComment = GetNotes(image.NoteFile);
                                if (!String.IsNullOrEmpty(stImgParam._mstrPath))
                                {
                                    using (var leadRasterImage = new RasterImage(bitmap))
                                    {
                                        bitmap.Dispose();
                                        pressureApplier.AddPressure((int) leadRasterImage.Height*
                                                                    leadRasterImage.Stride);

                                        using (var process = new DynamicImageObject(leadRasterImage))
                                        {
                                            leadRasterImage.Dispose();
                                            pressureApplier.AddPressure((int) leadRasterImage.Height*
                                                                        leadRasterImage.Stride);

                                            // The DEXIS-normalised result, not the loaded bitmap,
                                            // is what gets marshalled and transferred.
                                            process.NormalizeImageForDEXIS();
                                            using (DexBitmapBase newBitMap = process.ProcessedImage.CreateDexBitmap())
                                            {
                                                pressureApplier.AddPressure((int) newBitMap.Height*newBitMap.Stride);

                                                var _imgData = new ImgData();
                                                _imgData.BitsPerPixel = newBitMap.BitsPerPixel;
                                                _imgData.Height = newBitMap.Height;
                                                _imgData.Width = newBitMap.Width;
                                                _imgData.IsGray = newBitMap.IsGray;
                                                _imgData.Data = newBitMap.GetScanCopy();
                                                _imgData.WBys = newBitMap.Stride;

                                                // The struct is copied into a freshly allocated
                                                // unmanaged block, and that pointer goes to
                                                // TransferImage as the image handle. The pixel copy
                                                // and the block are both freed once TransferImage
                                                // returns.
                                                IntPtr imPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(
                                                    System.Runtime.InteropServices.Marshal.SizeOf(_imgData));
                                                System.Runtime.InteropServices.Marshal.StructureToPtr(_imgData, imPtr,
                                                    true);
                                                TransferImage(ref stImgParam, imPtr, newBitMap.Width, newBitMap.Height);
                                                System.Runtime.InteropServices.Marshal.FreeHGlobal(_imgData.Data);
                                                System.Runtime.InteropServices.Marshal.FreeHGlobal(imPtr);
                                            }
                                        }
                                    }
                                }
                            }

                            // strImgId is whatever this image's TransferImage left.
                            if (_imageTransferred)
                            {
                                // Audio is attached only after a successful or duplicate transfer,
                                // using the id TransferImage wrote.
                                AddAudioFile(strImgId, image);
                                LogSuccess(imageFilePath, ref stImgParam, image);
                            }
                            
                            // Clears the shared ImageInfo so the next image, possibly for another
                            // patient, starts from zero values and empty strings.
                            stImgParam._nImgType = 0;
                            stImgParam._nOrientataion = 0;
                            stImgParam._nToothNo = 0;
                            stImgParam._strComment = string.Empty;
                            stImgParam._strDate = string.Empty;
                            stImgParam._strTime = string.Empty;
                            stImgParam._strSourceSystem = string.Empty;
                            stImgParam._mstrPath = string.Empty;

                            Thread.Sleep(1);
                            success = _imageTransferred;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Log(LogType.ImageError, "Error in AddImage for: " + imageFilePath + "! (" + ex.Message + ")");
                    }
                }
            }
            if (!success)
                _logger.Log(LogType.ImageError, "Image " + image.FileName + " not converted.");
           return success; 
        }
 
        /// <summary>
        /// Attaches the image's audio annotations by reopening the new image through its id. No
        /// annotations means nothing happens. Each opened image handle is closed on both result
        /// paths, and exceptions are logged without failing the image.
        /// </summary>
        private void AddAudioFile(StringBuilder newImageId, DentrixConverter.DataProvider.DataObject.DentalImage newimage)
        {
            try
            {
                string audioFile = GetMergedAudioFile(newimage.FileName, newimage.AudioAnnotationFiles);
                IntPtr hImage = IntPtr.Zero;
                if (!string.IsNullOrEmpty(audioFile))
                {
                    hImage = NativeMethods.XimgOpen(_mPatHandle, newImageId);
                    if (hImage != IntPtr.Zero)
                    {
                        if (NativeMethods.XimgTryAddAudioFile(hImage, audioFile))
                        {
                            _logger.Log(LogType.Info, string.Format("{0} AudioFile Added.", audioFile));
                            NativeMethods.XimgClose(hImage);
                        }
                        else
                        {
                            _logger.Log(LogType.Info, string.Format("{0} AudioFile Not Added.", audioFile));
                            NativeMethods.XimgClose(hImage);
                        }
                    }
                    else
                        _logger.Log(LogType.Info, "Image file" + newImageId + "not opened");

                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogType.Error, "At AddAudioFile()-" + ex.ToString());
            }
        }

        /// <summary>
        /// Maps the Dentrix type to a DEXIS category, defaulting to intraoral x-ray for unlisted
        /// types. An x-ray with no tooth value, 0 or -1, larger than 2000 pixels on either side
        /// becomes extraoral. A 2400x1200 image with no teeth turns extraoral, while a 1500x1000
        /// one stays intraoral.
        /// </summary>
        private SydaviaImageType GetImageCategory(DentrixImageType dentrixImageType, DexBitmapBase bitmap, int dexTeeth)
        {
            var dexImageType = SydaviaImageType.IntraoralXray;

            switch (dentrixImageType)
            {
                case DentrixImageType.IntraOral:
                    dexImageType = SydaviaImageType.IntraoralPhoto;
                    break;
                case DentrixImageType.Cosmetic:
                    dexImageType = SydaviaImageType.ExtraoralPhoto;
                    break;
                case DentrixImageType.NonExamXray:
                    dexImageType = SydaviaImageType.IntraoralXray;
                    break;
                case DentrixImageType.ExamTemplateXray:
                    dexImageType = SydaviaImageType.IntraoralXray;
                    break;
                case DentrixImageType.PhotoId:
                    dexImageType = SydaviaImageType.ExtraoralPhoto;
                    break;
                case DentrixImageType.Other:
                    dexImageType = SydaviaImageType.ExtraoralPhoto;
                    break;
                case DentrixImageType.ExamXray:
                    dexImageType = SydaviaImageType.IntraoralXray;
                    break;
                case DentrixImageType.Unassigned:
                    dexImageType = SydaviaImageType.IntraoralXray;
                    break;
                case DentrixImageType.Movie:
                    dexImageType = SydaviaImageType.IntraoralPhoto;
                    break;
            }

            if (dexImageType == SydaviaImageType.IntraoralXray)
            {
                if (dexTeeth == -1 || dexTeeth == 0)
                {
                    if (bitmap.Width > 2000 || bitmap.Height > 2000)
                    {
                        dexImageType = SydaviaImageType.ExtraoralXray;
                    }
                }
            }
            return dexImageType;
        }

        /// <summary>
        /// Loads the raw file, converts it through RasterImage and returns a new DexBitmapBase. The
        /// raw image and the RasterImage are disposed here, and the caller owns and disposes the
        /// returned bitmap.
        /// </summary>
        private DexBitmapBase LoadImage(string fileName)
        {
            using (var rawImg = _imageLoader.LoadImage(fileName))
            {
                using (RasterImage image = new RasterImage(rawImg))
                {
                    return image.CreateDexBitmap();
                }
            }
        }

        /// <summary>
        /// Returns the WAV path to attach. Several annotations are merged into one temp file named
        /// after the image, a single annotation is used directly from the audio folder, and none
        /// gives null. Merge errors are logged, not thrown.
        /// </summary>
        private string GetMergedAudioFile(string filename, IList<string> audioAnnotationFiles)
        {
            string activeAudioFile = null;

            try
            {
                if (audioAnnotationFiles.Count > 1)
                {
                    List<string> wavFiles = (from audioAnnotation in audioAnnotationFiles select _dentrixAudioAnnotationsPath + @"\" + audioAnnotation + ".wav").ToList();

                    activeAudioFile = Path.GetTempPath() + filename + ".wav";
                    WaveFile waveFile = new WaveFile();

                      waveFile.Merge(wavFiles, activeAudioFile);
                }
                else if (audioAnnotationFiles.Count == 1)
                    activeAudioFile = _dentrixAudioAnnotationsPath + @"\" + audioAnnotationFiles[0] + ".wav";
            }
            catch (Exception ex)
            {
                _logger.Log(LogType.Error, "Error in Audio Annotations! (" + ex.Message + ")");

            }

            return activeAudioFile;
        }

        /// <summary>
        /// Reads the note text file named after the image from the notes folder, when that folder
        /// setting is non-empty. A missing file or an empty setting gives an empty string, never
        /// null.
        /// </summary>
        private string GetNotes(string filename)
        {
            string notes = null;

            if (_dentrixNotesPath != string.Empty)
            {
                var noteFile = _dentrixNotesPath + @"\" + filename + ".txt";
                if (File.Exists(noteFile))
                {
                    notes = File.ReadAllText(noteFile);
                }
            }

            return notes ?? string.Empty;
        }

        private void UpdatePostImageImportStatus()
        {
            _statusUpdate.ProcessedPatientImage();
        }

        private void UpdatePatientStatusForSkippedPatient()
        {
            _statusUpdate.ProcessedPatient();
        }

        /// <summary>
        /// Advances the time estimate and logs a warning only when fewer images succeeded than the
        /// patient has. For example, 5 of 8 logs "3/8 images couldn't be read".
        /// </summary>
        private void UpdatePostPatientImportStatus(Patient patient, int countImages, int successCounter)
        {
            _progressEstimator.SampleProcessed();
            _statusUpdate.ProcessedPatient();
            _logger.Log(LogType.Info, successCounter + " images read successfully.");
            if (successCounter < countImages)
            {
                _logger.Log(LogType.Warning, patient.FirstName + " " + patient.LastName + ": " + (countImages - successCounter) + "/" + countImages + " images couldn't be read.");
            }
        }

        private void UpdateImageImportStatus(DentrixConverter.DataProvider.DataObject.DentalImage image)
        {
            _statusUpdate.ProcessingPatientImage("Importing Image " + image.FileName);
            _logger.Log(LogType.Info, "Importing Image " + image.FileName);
        }

        /// <summary>
        /// Reports the patient total to the UI, then logs a block of source, target and count
        /// details before the start marker.
        /// </summary>
        private void UpdateSummaryImportStatus()
        {
            _statusUpdate.PatientCount(_provider.PatientCount);
            var summaryText = string.Join(Environment.NewLine, new[]{
                "Practice management system:  " + _provider.PracticeManagementType,
                "Database:  " + _provider.ConnectionString,
                "Dentrix Data File:  " + _provider.DentrixDataFile,
                "Dentrix Images Path:  " + _dentrixImagesPath,
                "Dentrix Audio Path:  " + _dentrixAudioAnnotationsPath,
                "Dentrix Notes Path:  " + _dentrixNotesPath,
                "DEXIS Path:  " + _dexisPath,
                "Patient count:  " + _provider.PatientCount,
                "Study count:  " + _provider.StudyCount,
                "Series count:  " + _provider.SeriesCount,
                "Image count:  " + _provider.ImageCount,
                "Teeth count:  " + _provider.ToothNumberCount,
                "Tooth numbering scheme:  " + _provider.ToothNumberingScheme
            });
            _logger.Log(LogType.Summary, summaryText);
            _logger.Log(LogType.Summary, "Started:  " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            _logger.Log(LogType.Info, "-------------------------- Start Import ---------------------------");
        }

        /// <summary>
        /// Sends the current patient's name and expected image count to the UI and mirrors both in
        /// the log.
        /// </summary>
        private void UpdatePatientImportStatus(int countImages, string firstName, string lastName)
        {
            _statusUpdate.ProcessingPatient("Importing Patient " + firstName + " " + lastName);
            _statusUpdate.PatientImageCount(countImages);
            _logger.Log(LogType.Info, "Importing Patient " + firstName + " " + lastName);
            _logger.Log(LogType.Info, countImages + " images to read.");
        }

        /// <summary>
        /// Sends the message to the UI and logs the message with its stack trace. Called only from
        /// DoWork's catch.
        /// </summary>
        private void UpdateFatalErrorImportStatus(Exception ex)
        {
            _statusUpdate.FatalError("General Error while importing!\n" + ex.Message);
            _logger.Log(LogType.Error, "General Error: " + ex.Message + " ||| " + ex.StackTrace);
        }

        /// <summary>
        /// Counts the image as added, so only images that reach TransferImage's success or
        /// duplicate branch increase _totalAddedVisuals. Then it logs one line combining the
        /// Dentrix type, the DEXIS category, the patient details still in Global.stPatInfo and the
        /// tooth value. Unknown enum values appear as "???".
        /// </summary>
        private void LogSuccess(string imageFilePath, ref ImageInfo imageinfo, DentrixConverter.DataProvider.DataObject.DentalImage image)
        {
            _totalAddedVisuals++;
            var logStringBuilder = new StringBuilder();

            string imageType = string.Empty;
            string imageDate = string.Empty;
            string dexisType = string.Empty;

            switch (image.TypeId)
            {
                case DentrixImageType.IntraOral:
                    imageType = "IntraOral";
                    break;
                case DentrixImageType.Cosmetic:
                    imageType = "Cosmetic";
                    break;
                case DentrixImageType.NonExamXray:
                    imageType = "NonExamXray";
                    break;
                case DentrixImageType.ExamTemplateXray:
                    imageType = "ExamTemplateXray";
                    break;
                case DentrixImageType.PhotoId:
                    imageType = "PhotoId";
                    break;
                case DentrixImageType.Other:
                    imageType = "Other";
                    break;
                case DentrixImageType.ExamXray:
                    imageType = "ExamXray";
                    break;
                case DentrixImageType.Unassigned:
                    imageType = "Unassigned";
                    break;
                case DentrixImageType.Movie:
                    imageType = "Movie";
                    break;
                default:
                    imageType = "???";
                    break;
            }
            switch (imageinfo._nImgType)
            {
                case (int)SydaviaImageType.IntraoralXray:
                    dexisType = "IntraoralXray";
                    break;
                case (int)SydaviaImageType.ExtraoralXray:
                    dexisType = "ExtraoralXray";
                    break;
                case (int)SydaviaImageType.IntraoralPhoto:
                    dexisType = "IntraoralPhoto";
                    break;
                case (int)SydaviaImageType.ExtraoralPhoto:
                    dexisType = "ExtraoralPhoto";
                    break;
                default:
                    dexisType = "???";
                    break;
            }
            System.DateTime created = image.Created;
            // Uses the current culture, unlike the en-US formatting used for the transferred date.
            imageDate = created.ToString();

            logStringBuilder.AppendFormat(
                "Image {0} ({1} / {2}) imported to DEXIS as ({3}):  Patient Name ({4}), DOB ({5}), Gender ({6}),  Acquired ({7}), Teeth ({8})",
                imageFilePath,
                imageType,
                imageDate,
                dexisType,
                Global.stPatInfo._mstrName,
                Global.stPatInfo._mstrDob,
                Global.stPatInfo._nGender,
                imageinfo._strDate,
                imageinfo._nToothNo);

            _logger.Log(LogType.Success, logStringBuilder.ToString());
        }
    }
}
