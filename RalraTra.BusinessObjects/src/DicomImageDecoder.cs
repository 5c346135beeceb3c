/*
 * Reads one DICOM file at a path into two results: a WPF BitmapSource built from the image pixel
 * module, and a TwoDImageValues filled from patient, study, equipment, exposure, tooth and private
 * tags. Each public entry opens its own CDataSet on _path and disposes it before returning. The
 * pixel module is cached in _imagePixels after the first successful read, so LoadImage and the
 * signature step of LoadImageValues on one instance share a single pixel read. LoadImageValues
 * runs a fixed series of reader steps, most of which only set a field when its tag exists with a
 * value. Private tag, teeth and signature failures are logged and swallowed, while pixel
 * conversion throws DicomException for layouts it cannot map.
 */
namespace RalraTra.BusinessObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using RalraTra.DataLayer;
    using RalraTra.Dicom;
    using RalraTra.Dicom.Dcmtk;
    using RalraTra.Dicom.Iod;
    using RalraTra.Logging_Core;
    using RalraTra.Dicom.VR;

    /// <summary>
    /// Decodes a DICOM file, returning the pixel data as a <see cref="BitmapSource"/>
    /// </summary>
    public class DicomImageDecoder : IImageDecoder, IDisposable
    {
        /// <summary>
        /// Kept for the whole lifetime of the decoder; every read reopens the file from this path
        /// rather than holding a dataset open.
        /// </summary>
        private readonly string _path;
        private static readonly ILog Log = LogManager.GetLogger(typeof(DicomImageDecoder));
        /// <summary>
        /// Null until the first successful read, then returned by both ReadImagePixelData overloads
        /// without reading the dataset again.
        /// </summary>
        private ImagePixel _imagePixels;

        /// <summary>
        /// Initializes a new instance of the <see cref="DicomImageDecoder"/> class.
        /// </summary>
        /// <param name="path">The dicom file path.</param>
        public DicomImageDecoder(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Read the image pixel module of the dicom file.  This will cache values,
        /// as the pixel module is needed both when loading the image and reading the image values.
        /// </summary>
        private ImagePixel ReadImagePixelData()
        {
            // The file is opened on every call; the cache in the overload below decides whether
            // anything is actually read from it.
            using (var dataset = new CDataSet(_path))
            {
                return ReadImagePixelData(dataset);
            }
        }

        private ImagePixel ReadImagePixelData(CDataSet dataset)
        {
            // Only a non-null result is stored, so if ReadImagePixels returns null the next call
            // reads the dataset again.
            return _imagePixels ?? (_imagePixels = ReadImagePixels(dataset));
        }

        /// <summary>
        /// Determines whether the specified filename can be decoded
        /// by the given image decoder
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>
        ///   <c>true</c> if this instance of <see cref="DicomImageDecoder"/>
        ///   can load the file; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDecode(string filename)
        {
            // Any exception while probing, such as an unreadable or malformed file, turns into
            // false instead of propagating to the caller.
            try
            {
                if (string.IsNullOrEmpty(filename)) return false;
                // The cheaper format probe runs first so non-DICOM files never reach a full
                // dataset parse.
                if (!CDataSet.IsDicomFile(filename)) return false;
                // Both the SOP Class UID in the dataset and the Transfer Syntax UID in the file
                // meta header must have values; a DICOM file lacking either is rejected.
                using (var dataset = new CDataSet(filename))
                    if ((dataset.ExistsWithValue(CStdTags.SOPClassUID) && dataset.MetaTagExistsWithValue(CStdTags.TransferSyntaxUID))) return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Loads an <see cref="BitmapSource"/> from the file
        /// </summary>
        /// <returns></returns>
        public BitmapSource LoadImage()
        {
            // Converts the cached pixel module if one exists, otherwise reads it first and caches
            // it.
            return ConvertPixelsToBitmap(ReadImagePixelData());
        }

        /// <summary>
        /// Loads a <see cref="DataLayer.TwoDImageValues"/> from the file
        /// </summary>
        public TwoDImageValues LoadImageValues()
        {
            using (var dataset = new CDataSet(_path))
            {
                return LoadImageValues(dataset);
            }
        }

        private TwoDImageValues LoadImageValues(CDataSet dataset)
        {
            // The Device, UnitSize, Exposure and Teeth steps below still create their sub-objects
            // when they find them null, so they do not depend on what CreateAll fills in.
            var imageValues = TwoDImageValues.CreateAll();
            ReadPatientInfo(dataset, imageValues);
            ReadDatesNumbersAndUids(dataset, imageValues);
            ReadTeeth(dataset, imageValues);
            ReadAcqDateTime(dataset, imageValues);
            ReadEquipment(dataset, imageValues);
            ComputeImageCategory(dataset, imageValues);
            ReadExposure(dataset, imageValues);
            ReadDexisPrivateTags(dataset, imageValues);
            // Runs last and reuses the pixel module cache, reading it from this dataset only on
            // first use; the check itself opens a second dataset on _path for the signature tag.
            CheckImageSignature(ReadImagePixelData(dataset), imageValues);

            return imageValues;
        }

        /// <summary>
        /// Maps the Detector Type enumerated value to display text, e.g. "STORAGE" becomes "Storage
        /// Phosphor"; any other value passes through unchanged and a missing tag gives null.
        /// </summary>
        private static string XrayDetectorType(CDataSet dataset)
        {
            var type = dataset.GetStringOrNull(CStdTags.DetectorType);
            if (type != null)
                switch (type)
                {
                    case "SCINTILLATOR":
                        return "Scintillator";
                    case "STORAGE":
                        return "Storage Phosphor";
                    case "FILM":
                        return "Scanned Film";
                    case "DIRECT":
                        return "Direct";
                    default:
                        return type;
                }
            return null;
        }

        private static void ReadEquipment(CDataSet dataset, TwoDImageValues imageValues)
        {
            if (imageValues.Device == null)
                imageValues.Device = new DBDevice();
            // Missing Station Name or Institution Name tags leave these fields null rather than
            // keeping any earlier value.
            imageValues.SourceSystem = dataset.GetStringOrNull(CStdTags.StationName);
            imageValues.PracticeName = dataset.GetStringOrNull(CStdTags.InstitutionName);
            imageValues.Device.SerialNumber = dataset.GetStringOrNull(CStdTags.DeviceSerialNumber);
            imageValues.Device.Manufacturer = dataset.GetStringOrNull(CStdTags.Manufacturer);
            imageValues.Device.ModelName = dataset.GetStringOrNull(CStdTags.ManufacturersModelName);
            imageValues.Device.Technology = XrayDetectorType(dataset);
            // DICOM gives Imager Pixel Spacing in millimetres, so scaling by 1000 stores
            // micrometres in UnitSize, e.g. 0.0185 mm becomes 18.5.
            if (dataset.ExistsWithValue(CStdTags.ImagerPixelSpacing))
            {
                var imagerPixelSpacing = dataset.GetDS(CStdTags.ImagerPixelSpacing);
                // Only a two-value pair is accepted; any other count leaves UnitSize as it was.
                if (imagerPixelSpacing.Values.Length == 2)
                {
                    if (imageValues.UnitSize == null)
                        imageValues.UnitSize = new DBUnitSize();
                    imageValues.UnitSize.X = imagerPixelSpacing.Values[0] * 1000.0;
                    imageValues.UnitSize.Y = imagerPixelSpacing.Values[1] * 1000.0;
                }
            }
        }

        private static void ReadExposure(CDataSet dataset, TwoDImageValues imageValues)
        {
            var exposureTags = new[]
                                       {
                                           CStdTags.ImageAndFluoroscopyAreaDoseProduct,
                                           CStdTags.KVP,
                                           CStdTags.XRayTubeCurrent,
                                           CStdTags.ExposureTime
                                       };

            // Exposure is created only when at least one of the four tags has a value; when none
            // do, every branch below is skipped, so a null Exposure is never dereferenced.
            if (exposureTags.Any(dataset.ExistsWithValue) && imageValues.Exposure == null)
                imageValues.Exposure = new DBExposure();
            // Decimal strings use a dot; files the encoder wrote under a comma culture hold a
            // comma, which is read as the same decimal point.
            if (dataset.ExistsWithValue(CStdTags.ImageAndFluoroscopyAreaDoseProduct))
                imageValues.Exposure.DAP = double.Parse(dataset.GetString(CStdTags.ImageAndFluoroscopyAreaDoseProduct).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

            // A value that is non-numeric or multi-valued makes double.Parse throw; nothing here
            // catches it, so it fails the whole LoadImageValues call.
            if (dataset.ExistsWithValue(CStdTags.KVP))
                imageValues.Exposure.PeakKilovoltage = double.Parse(dataset.GetString(CStdTags.KVP).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

            if (dataset.ExistsWithValue(CStdTags.XRayTubeCurrent))
                imageValues.Exposure.Milliamps = double.Parse(dataset.GetString(CStdTags.XRayTubeCurrent).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

            if (dataset.ExistsWithValue(CStdTags.ExposureTime))
                imageValues.Exposure.Milliseconds = double.Parse(dataset.GetString(CStdTags.ExposureTime).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checks run in order and the first match wins, e.g. Modality "PX" with MONOCHROME1 gives
        /// ExtraoralXray, and an RGB image with a DX_Teeth tag gives PhotoReferenceToracic; any
        /// other combination leaves ImageCategory unchanged.
        /// </summary>
        private static void ComputeImageCategory(CDataSet dataset, TwoDImageValues imageValues)
        {
            var modality = dataset.GetStringOrNull(CStdTags.Modality);
            var photometricInterpretation = dataset.GetStringOrNull(CStdTags.PhotometricInterpretation);
            // Both Modality and Photometric Interpretation are needed, so a missing one leaves the
            // category as CreateAll set it.
            if (photometricInterpretation == null || modality == null) return;

            if (modality == "IO" && (photometricInterpretation == "MONOCHROME2" || photometricInterpretation == "MONOCHROME1"))
                imageValues.ImageCategory = ImageCategory.Xray;
            else if ((modality == "DX" || modality == "PX" || modality == "CR") && (photometricInterpretation == "MONOCHROME2" || photometricInterpretation == "MONOCHROME1"))
                imageValues.ImageCategory = ImageCategory.ExtraoralXray;
            else if ((dataset.ExistsWithValue(CStdTags.PrimaryAnatomicStructureSequence) || dataset.ExistsWithValue((CTagID)"DX_Teeth"))
                     && photometricInterpretation == "RGB") imageValues.ImageCategory = ImageCategory.PhotoReferenceToracic;
            else if (photometricInterpretation == "RGB") imageValues.ImageCategory = ImageCategory.Photo;
        }

        
        private static void ReadPatientInfo(CDataSet dataset, TwoDImageValues imageValues)
        {
            // Patient ID and name are read with GetString without an existence check, unlike the
            // optional fields below, so a missing tag is handled however GetString handles it.
            imageValues.ExternalId = dataset.GetString(CStdTags.PatientID);
            imageValues.PatientName = dataset.GetString(CStdTags.PatientsName);

            DateTime date;
            // DateOfBirth is set only when the tag has a value and parses; an unparsable date is
            // silently skipped.
            if (dataset.ExistsWithValue(CStdTags.PatientsBirthDate) && DateTimeUtil.TryParseDate(dataset.GetString(CStdTags.PatientsBirthDate), out date))
                imageValues.DateOfBirth = new DBDate(date);
            if (dataset.ExistsWithValue(CStdTags.PerformingPhysiciansName))
                imageValues.ProviderName = dataset.GetString(CStdTags.PerformingPhysiciansName);
            if (dataset.ExistsWithValue(CStdTags.ReferringPhysiciansName))
                imageValues.ReferrerName = dataset.GetString(CStdTags.ReferringPhysiciansName);
        }

        private static void ReadDatesNumbersAndUids(CDataSet dataset, TwoDImageValues imageValues)
        {
            if (dataset.ExistsWithValue(CStdTags.SeriesNumber))
                imageValues.SeriesNumber = dataset.GetInteger(CStdTags.SeriesNumber);
            if (dataset.ExistsWithValue(CStdTags.InstanceNumber))
                imageValues.ImageNumber = dataset.GetInteger(CStdTags.InstanceNumber);
            if (dataset.ExistsWithValue(CStdTags.StudyID))
            {
                imageValues.StudyID = dataset.GetString(CStdTags.StudyID);
                // DICOM short strings hold at most 16 characters, so a longer Study ID is logged
                // and cut, e.g. a 20-character ID keeps its first 16.
                if (imageValues.StudyID.Length > 16)
                {
                    Log.Warn("studyID truncated to 16 characters, " + imageValues.StudyID);
                    imageValues.StudyID = imageValues.StudyID.Substring(0, 16);
                }
            }
            imageValues.StudyInstanceUID = dataset.GetString(CStdTags.StudyInstanceUID);
            imageValues.SeriesInstanceUID = dataset.GetString(CStdTags.SeriesInstanceUID);
            imageValues.ImageInstanceUID = dataset.GetString(CStdTags.SOPInstanceUID);
            DateTime? date;
            if (dataset.ExistsWithValue(CStdTags.StudyDate))
            {
                // The matching time tag may be absent and is passed as null; a date that cannot be
                // converted leaves StudyDate unchanged.
                date = DateString.FromDicomString(dataset.GetString(CStdTags.StudyDate), dataset.GetStringOrNull(CStdTags.StudyTime));
                if (date != null)
                    imageValues.StudyDate = date.Value;
            }
            if (dataset.ExistsWithValue(CStdTags.SeriesDate))
            {
                date = DateString.FromDicomString(dataset.GetString(CStdTags.SeriesDate), dataset.GetStringOrNull(CStdTags.SeriesTime));
                if (date != null)
                    imageValues.SeriesDate = date.Value;
            }
            if (dataset.ExistsWithValue(CStdTags.InstanceCreationDate))
            {
                date = DateString.FromDicomString(dataset.GetString(CStdTags.InstanceCreationDate), dataset.GetStringOrNull(CStdTags.InstanceCreationTime));
                if (date != null)
                    imageValues.ImageDate = date.Value;
            }
        }

        /// <summary>
        /// The private tags are parsed in a fixed order inside one try, so if the annotations parse
        /// but DX_Parameter1 throws, DX_Parameter3 is never read while the annotation results stay
        /// applied.
        /// </summary>
        private static void ReadDexisPrivateTags(CDataSet dataset, TwoDImageValues values)
        {
            try
            {
                if (dataset.ExistsWithValue((CTagID)"DX_Annotations"))
                    PrivateTags.ParseAnnotations(dataset.GetString((CTagID)"DX_Annotations"), values);
                if (dataset.ExistsWithValue((CTagID)"DX_Parameter1"))
                    PrivateTags.ParseImageParameters(dataset.GetString((CTagID)"DX_Parameter1"), values);
                if (dataset.ExistsWithValue((CTagID)"DX_Parameter3"))
                    PrivateTags.ParseImageSettings(dataset.GetString((CTagID)"DX_Parameter3"), values);
            }
            catch (Exception e)
            {
                // Swallowing the error keeps one malformed private tag from failing the whole
                // image load.
                Log.Error("Error reading DEXIS private tags", e);
            }
        }

        private void CheckImageSignature(ImagePixel pixels, TwoDImageValues imageValues)
        {
            try
            {
                using (var dataset = new CDataSet(_path))
                {
                    // The check runs only for byte-array pixel data; any other pixel type leaves
                    // IsOriginalImage untouched.
                    if (dataset.ExistsWithValue((CTagID)"DX_Signature") && pixels.PixelData is byte[])
                    {
                        // IsOriginalImage is only ever set to true here; a mismatch only logs, and
                        // a null pixel module throws inside the try and is logged as an error.
                        if (PrivateTags.MatchesCrcValue(pixels.PixelData as byte[], pixels.ComputePixelBytes(), dataset.GetString((CTagID)"DX_Signature")))
                            imageValues.IsOriginalImage = true;
                        else
                            Log.Info("Signature doesn't match: " + _path);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Error verifying image signature", e);
            }
        }


        private void ReadTeeth(CDataSet dataset, TwoDImageValues imageValues)
        {
            // The DX_Teeth private tag takes precedence; the Primary Anatomic Structure Sequence
            // is consulted only when that tag is absent.
            if (dataset.ExistsWithValue((CTagID)"DX_Teeth"))
            {
                try
                {
                    // Tooth numbers are space-separated, e.g. "11 12 21" gives [11, 12, 21]; a
                    // doubled space yields an empty entry, int.Parse throws, and the error is
                    // logged with Teeth left for the default below.
                    var toothStrings = dataset.GetString((CTagID)"DX_Teeth").Split(' ');
                    if (toothStrings.Length > 0)
                    {
                        var teeth = new int[toothStrings.Length];
                        for (int i = 0; i < toothStrings.Length; i++)
                        {
                            teeth[i] = int.Parse(toothStrings[i]);
                        }
                        imageValues.Teeth = new DBTeeth
                                                {
                                                    InternationalTeeth = teeth
                                                };
                    }

                }
                catch(Exception ex)
                {
                    Log.Error("Parsing DX_Teeth for " + _path, ex);
                }
            }
            else if (dataset.ExistsWithValue(CStdTags.PrimaryAnatomicStructureSequence))
            {
                try
                {
                    var count = dataset.GetSequenceCount(CStdTags.PrimaryAnatomicStructureSequence);
                    // Returning here for an empty sequence also skips the empty DBTeeth default at
                    // the end of the method.
                    if (count <= 0) return;
                    var teeth = new int[count];
                    var anatomy = new Cid4018IoPrimaryAnatomicStructure();

                    for (var toothIndex = 0; toothIndex < count; toothIndex++)
                    {
                        // Pushing the item makes GetNewModule read the Code from that sequence
                        // item, and the pop restores the root so the next iteration pushes from
                        // the same level.
                        dataset.PushSequenceItem(CStdTags.PrimaryAnatomicStructureSequence, toothIndex);
                        var code = dataset.GetNewModule<Code>();
                        teeth[toothIndex] = anatomy.GetIsoToothNumber(code);
                        dataset.PopSequenceItem();
                    }
                    imageValues.Teeth = new DBTeeth
                    {
                        InternationalTeeth = teeth
                    };
                }
                catch (Exception ex)
                {
                    Log.Error("Parsing anatomy for " + _path, ex);
                    // If a failure happens while an item is pushed, clearing the stack returns the
                    // dataset to its root so the later reader steps sharing this dataset read the
                    // right tags.
                    dataset.ClearSequenceStack();
                }
            }
            // Guarantees a non-null Teeth whenever neither source produced tooth numbers or
            // parsing failed.
            if (imageValues.Teeth == null)
                imageValues.Teeth = new DBTeeth();
        }

        private static void ReadAcqDateTime(CDataSet dataset, TwoDImageValues imageValues)
        {
            // Acquisition Date wins over Content Date; Content Date is used only when the
            // acquisition date is absent, not when it is present but fails to parse.
            var acqDate = dataset.ExistsWithValue(CStdTags.AcquisitionDate) ? dataset.GetString(CStdTags.AcquisitionDate) : null;
            // A missing time is passed as "00:00", so a date such as 20200115 without a time is
            // parsed together with that midnight value.
            var acqTime = dataset.ExistsWithValue(CStdTags.AcquisitionTime) ? dataset.GetString(CStdTags.AcquisitionTime) : "00:00";
            var contentDate = dataset.ExistsWithValue(CStdTags.ContentDate) ? dataset.GetString(CStdTags.ContentDate) : null;
            var contentTime = dataset.ExistsWithValue(CStdTags.ContentTime) ? dataset.GetString(CStdTags.ContentTime) : "00:00";
            DateTime acquisitionDate;
            if (acqDate != null)
            {
                if (DateTimeUtil.TryParseDateTime(acqDate, acqTime, out acquisitionDate))
                    imageValues.AcquisitionDate = new UtcDateTimeWithOffset(acquisitionDate);
            }
            else if (contentDate != null)
            {
                if (DateTimeUtil.TryParseDateTime(contentDate, contentTime, out acquisitionDate))
                    imageValues.AcquisitionDate = new UtcDateTimeWithOffset(acquisitionDate);
            }
        }

        private static ImagePixel ReadImagePixels(CDataSet dataset)
        {
            // Reads the image pixel module from the dataset's current level; ReadImagePixelData is
            // the caching entry point that calls this.
            return dataset.GetNewModule<ImagePixel>();
        }


        private BitmapSource ConvertPixelsToBitmap(ImagePixel imagePixels)
        {

            var supportedInterpretations = new HashSet<string> { "RGB", "YBR_FULL", "YBR_FULL_422", "YBR_PARTIAL_422", "YBR_PARTIAL_420", "YBR_RCT", "YBR_ICT", "MONOCHROME2", "MONOCHROME1" };
            // Any other interpretation, such as PALETTE COLOR, is refused before any pixel data is
            // touched.
            if (!supportedInterpretations.Contains(imagePixels.PhotometricInterpretation))
                throw new DicomException(string.Format("unsupported photometric interpretation {0}", _path));

            // BitsAllocated and SamplesPerPixel arrive as strings; a non-numeric value makes
            // int.Parse throw a FormatException rather than a DicomException.
            var bitsAllocated = int.Parse(imagePixels.BitsAllocated);
            var samplesPerPixel = int.Parse(imagePixels.SamplesPerPixel);
            System.Windows.Media.PixelFormat pixelFormat;
            byte[] pixelData;
            // Three layouts are mapped: one 8-bit sample to Gray8, three 8-bit samples to Bgr24,
            // and one sample wider than 8 bits to Gray16; anything else throws below.
            if (samplesPerPixel == 1 && bitsAllocated == 8)
            {
                pixelFormat = System.Windows.Media.PixelFormats.Gray8;
                // This is null when the pixel data is not a byte array, which the null check after
                // the branches turns into a DicomException.
                pixelData = imagePixels.PixelData as byte[];
                if (pixelData != null && imagePixels.PhotometricInterpretation == "MONOCHROME1")
                {
                    // MONOCHROME1 shows low values as bright, so each byte is inverted, e.g. 0
                    // becomes 255 and 200 becomes 55; working on a clone keeps the cached module's
                    // array intact so repeated LoadImage calls do not invert it twice.
                    pixelData = (byte[])pixelData.Clone();
                    for (var i = 0; i < pixelData.Length; i++)
                        pixelData[i] = (byte)(255 - pixelData[i]);
                }
            }
            else if (samplesPerPixel == 3 && bitsAllocated == 8)
            {
                pixelFormat = System.Windows.Media.PixelFormats.Bgr24;
                pixelData = imagePixels.GetPixelDataAsBgr();
            }
            else if (samplesPerPixel == 1 && bitsAllocated > 8)
            {
                pixelFormat = System.Windows.Media.PixelFormats.Gray16;
                pixelData = imagePixels.GetPixelDataAsStretched16Bits();
            }
            else
            {
                throw new DicomException(string.Format("unsupported DICOM pixel type in {0}", _path));
            }
            if (pixelData == null)
                throw new DicomException(string.Format("pixelData is null {0}", _path));

            var columns = int.Parse(imagePixels.Columns);
            var rows = int.Parse(imagePixels.Rows);
            // Bytes per row with no padding, e.g. 640 columns of 8-bit RGB (Bgr24) gives 640 * 3 =
            // 1920.
            var stride = (columns * (pixelFormat.BitsPerPixel / 8));



            // A fixed 96 DPI is used and no palette is passed because none of the three formats is
            // indexed; WPF throws if pixelData holds fewer than rows times stride bytes.
            return BitmapSource.Create(columns, rows, 96.0, 96.0, pixelFormat, null, pixelData, stride);
        }


        /// <summary>
        /// Nothing to release, since every method disposes the datasets it opens before returning.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
