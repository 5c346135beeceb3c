/*
 * Turns a WPF bitmap and its TwoDImageValues into a DICOM file. SaveFile chooses a composite image
 * type from the image category and fills its modules through the Generate* helpers. It then sets
 * those modules into a dataset, adds private tags and saves the result to the path given to the
 * constructor. Intraoral and extraoral X-rays become gray X-ray images, photos and videos become
 * VL images, and a colour X-ray falls back to a secondary-capture image. All helpers read the
 * _imageValues and _image fields that SaveFile sets first, so none of them can run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalraTra.Dicom;
using RalraTra.Dicom.Dcmtk;
using RalraTra.Dicom.Iod;
using RalraTra.Dicom.VR;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;
using SystemWF = System.Windows.Forms;

namespace RalraTra.BusinessObjects
{

    /// <summary>
    /// One instance writes to one file path, and it can be called repeatedly. Each SaveFile call
    /// replaces the image values, but it only replaces the bitmap when a new one is passed.
    /// </summary>
    public class DicomImageEncoder : IImageEncoder
    {
        
        private static readonly ILog Log = LogManager.GetLogger(typeof(DicomImageEncoder));

        /// <summary>
        /// Static, so it is shared by every encoder. It is written as the Specific Character Set of
        /// each image this class builds.
        /// </summary>
        public static string CharacterEncoding { get; set; } = "ISO_IR 100";
        /// <summary>
        /// When true, panoramic extraoral images keep the DX modality instead of being relabelled
        /// PX in GenerateDXSeriesContext.
        /// </summary>
        public static bool AvoidPxModality { get; set; } = false;

        private readonly string _filePath;

        /// <summary>
        /// Set by SaveFile at the start of each call and read by every Generate* helper.
        /// </summary>
        private TwoDImageValues _imageValues = null;
        /// <summary>
        /// Kept across calls: SaveFile overwrites it only when a non-null bitmap is passed, so a
        /// later call with null reuses the previous bitmap.
        /// </summary>
        private BitmapSource _image = null;
        /// <summary>
        /// When set, SaveFile loads this file as the starting dataset, and the generated modules
        /// are then set into it.
        /// </summary>
        public string ExtraContextFile { get; set; } = null;
        /// <summary>
        /// True for the blue-first WPF formats, whose bytes must be reordered before they can be
        /// stored as DICOM RGB.
        /// </summary>
        private bool IsWindowsByteOrder => _image.Format == PixelFormats.Bgr24 || _image.Format == PixelFormats.Bgra32 || _image.Format == PixelFormats.Pbgra32;
        /// <summary>
        /// Rgb24 counts as colour but not as Windows byte order, so its bytes are stored unchanged.
        /// </summary>
        private bool IsColor => _image.Format == PixelFormats.Bgr24 || _image.Format == PixelFormats.Bgra32 || _image.Format == PixelFormats.Pbgra32 || _image.Format == PixelFormats.Rgb24;
        /// <summary>
        /// Only the 32-bit formats carry a fourth byte per pixel, which changes the copy size and
        /// the conversion call.
        /// </summary>
        private bool IncludesAlpha => _image.Format == PixelFormats.Bgra32 || _image.Format == PixelFormats.Pbgra32;
        private bool IsGray => _image.Format == PixelFormats.Gray16 || _image.Format == PixelFormats.Gray8;

        public DicomImageEncoder(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// Rewrites the private tags on an existing dataset without building an image. Unlike
        /// GenerateDexisPrivateTags, it sets no parameter-1 tag and no signature. Serialization
        /// errors are logged and swallowed, so any tags set before the failure stay in the dataset.
        /// </summary>
        public static void UpdateDexisPrivateTags(CDataSet dataset, TwoDImageValues imageValues)
        {
            try
            {
                dataset.Set((CTagID)"DX_PrivateRes", "2.16.840.1.114059.1.1.6.1.50.1");
                dataset.Set((CTagID)"DX_Annotations", PrivateTags.SerializeAnnotations(imageValues));
                dataset.Set((CTagID)"DX_Parameter3", PrivateTags.SerializeImageSettings(imageValues));
                // Teeth are written as space-separated international tooth numbers. For example,
                // teeth 11 and 21 give "11 21".
                dataset.Set((CTagID)"DX_Teeth", string.Join(" ", (imageValues.Teeth.InternationalTeeth).Select(x => x.ToString()).ToArray()));
            }
            catch (Exception e)
            {
                Log.Error("Error serializing DEXIS private tags", e);
            }
        }

        /// <summary>
        /// Rejects null image values, but not a null bitmap. The dataset is disposed by the using
        /// block after the save, and it is also disposed if building the image throws.
        /// </summary>
        public void SaveFile(BitmapSource image, TwoDImageValues imageValues)
        {
            if (imageValues == null)
                throw new ArgumentException($"{nameof(DicomImageEncoder)}.{nameof(SaveFile)}({_filePath}): {nameof(imageValues)} cannot be null.");

            _imageValues = imageValues;

            // A null image keeps the bitmap from an earlier call on this instance.
            if (image != null)
                _image = image;

            // With ExtraContextFile set, its content is the base that the generated modules and
            // private tags are set into. Otherwise the dataset starts empty.
            using (var context = ExtraContextFile == null ? new CDataSet() : new CDataSet(ExtraContextFile))
            {
                ICompositeImage generatedImage;
                // Photo and Video share the VL path. Xray and ExtraoralXray each build a gray
                // X-ray image, but switch to secondary capture when the bitmap is colour.
                switch (_imageValues.ImageCategory)
                {
                    case ImageCategory.Xray:
                        generatedImage = GenerateIOXrayImage();
                        break;
                    case ImageCategory.ExtraoralXray:
                        generatedImage = GenerateEOXrayImage();
                        break;
                    case ImageCategory.Photo:
                        generatedImage = GenerateVLImage();
                        break;
                    case ImageCategory.Video:
                        generatedImage = GenerateVLImage();
                        break;
                    default:
                        throw new DicomException($"{nameof(DicomImageEncoder)}.{nameof(SaveFile)}({_filePath}): unknown image category.");
                }

                context.SetModuleElements(generatedImage);
                // Runs after the modules are set, so the pixel data the signature is computed from
                // is the data that gets saved.
                GenerateDexisPrivateTags(context, generatedImage.ImagePixel);

                context.SaveAs(_filePath);
            }
        }

        /// <summary>
        /// Converts a fixed winter date (the first of January) to local time and formats the zone's
        /// offset as two-digit hours and minutes. For example, an offset of one hour gives "0100".
        /// </summary>
        private static string GenerateTimezoneOffsetFromUtc()
        {
            var timezone = TimeZone.CurrentTimeZone;
            var now = new DateTime(2000 /* DST=false */, 1 /* arbitrary day */, 1 /* arbitrary day */);
            var localTimestamp = timezone.ToLocalTime(now);
            var localOffset = timezone.GetUtcOffset(localTimestamp);
            return $"{localOffset.Hours:00}{localOffset.Minutes:00}";
        }

        // 16-bit gray color space uses 16 significant bits (though stored as 16-bit unsigned fields in memory).
        // By dividing by 256 only a very small loss of data, not likely discernible to the human eye.
        private BitmapSource ConvertTo8BitGray(BitmapSource image)
        {
            // Any format other than Gray16 is returned as it is, so Gray8 and colour images pass
            // through untouched.
            if (image.Format != PixelFormats.Gray16)
                return image;

            Log.InfoFormat("Converting image ({0}) from 16-bit to 8-bit.", _filePath);

            int numPixels = image.PixelWidth * image.PixelHeight;
            // Gray16 has 16 bits per pixel, so each row is two bytes per pixel. For example, a
            // width of 1000 gives a stride of 2000.
            int stride = image.PixelWidth * (image.Format.BitsPerPixel / 8);
            var pixels16 = new ushort[numPixels];
            image.CopyPixels(pixels16, stride, 0);
            var pixels8 = new byte[numPixels];
            for (var i = 0; i < pixels16.Length; i++)
                pixels8[i] = (byte)((pixels16[i] >> 8) & 0xff);

            // The new Gray8 bitmap has one byte per pixel, so its stride equals the pixel width.
            return BitmapSource.Create(image.PixelWidth, image.PixelHeight,
                                       image.DpiX, image.DpiY,
                                       PixelFormats.Gray8,
                                       image.Palette, pixels8,
                                       image.PixelWidth);
        }

        /// <summary>
        /// Adds the private tags to the dataset that is about to be saved, including a CRC
        /// signature when the conditions below hold. Any exception is logged and not rethrown, so
        /// the file is still saved, possibly with only some of these tags.
        /// </summary>
        private void GenerateDexisPrivateTags(CDataSet dataset, ImagePixel imagePixels)
        {
            try
            {
                dataset.Set((CTagID)"DX_PrivateRes", "2.16.840.1.114059.1.1.6.1.50.1");
                dataset.Set((CTagID)"DX_Annotations", PrivateTags.SerializeAnnotations(_imageValues));
                dataset.Set((CTagID)"DX_Parameter1", PrivateTags.SerializeImageParameters(_imageValues));
                dataset.Set((CTagID)"DX_Parameter3", PrivateTags.SerializeImageSettings(_imageValues));
                dataset.Set((CTagID)"DX_Teeth", string.Join(" ", (_imageValues.Teeth.InternationalTeeth).Select(x => x.ToString()).ToArray()));
                // The signature is computed only for original images whose pixel data is a byte
                // array, over the number of bytes given by ComputePixelBytes. Derived images, and
                // pixel data of other array types, get no signature.
                if (_imageValues.IsOriginalImage && imagePixels != null && imagePixels.PixelData is byte[])
                    dataset.Set((CTagID)"DX_Signature", PrivateTags.ComputeCrcValue(imagePixels.PixelData as byte[], imagePixels.ComputePixelBytes()));
            }
            catch (Exception e)
            {
                Log.Error("Error serializing DEXIS private tags", e);
            }
        }

        /// <summary>
        /// Fills the study module. A study UID and a study date or time are reused from the image
        /// values when present; otherwise a new UID or the current time is used.
        /// </summary>
        private void GenerateGeneralStudyContext(GeneralStudy study)
        {
            // Worklist file overrides derived or default values for these tags
            study.AccessionNumber = GetWorklistValue(CStdTags.AccessionNumber);
            // An empty or null UID is treated as missing, so each such save starts a new study.
            study.StudyInstanceUid = string.IsNullOrEmpty(_imageValues.StudyInstanceUID) ? CUidStrings.GenerateStudyUid() : _imageValues.StudyInstanceUID;
            study.StudyDate = DateString.ToDicomString(_imageValues.StudyDate != null ? _imageValues.StudyDate.Value : DateTime.Now);
            study.StudyTime = TimeString.ToDicomString(_imageValues.StudyDate != null ? _imageValues.StudyDate.Value : DateTime.Now);
            // StudyID precedence: an explicit StudyID, then the worklist value, then a value
            // derived from the patient ID and the date.
            if (_imageValues.StudyID == null)
            {
                // An eight-character DA value loses its first two characters, which leaves a
                // two-digit year followed by month and day (six characters). A shorter value is
                // used whole.
                var studyTime    = study.StudyDate.Length >= 8 ? study.StudyDate.Substring(2, 6) : study.StudyDate;
                // Cuts the patient ID to 10 characters, so a 10-character ID plus the six date
                // characters makes at most 16, the limit for an SH value.
                var orderNumber  = _imageValues.ExternalId.Length > 10 ? _imageValues.ExternalId.Substring(0, 10) : _imageValues.ExternalId;
                study.StudyID = GetWorklistValue(CStdTags.StudyID) ?? orderNumber + studyTime;
            }
            else
                study.StudyID = _imageValues.StudyID;
            // Here the image values win over the worklist, which is the reverse of the StudyID
            // order.
            study.ReferringPhysiciansName = _imageValues.ReferrerName ?? GetWorklistValue(CStdTags.ReferringPhysiciansName);
            var physicians = new List<string>();
            // The requesting physician and the result recipients, when present in the worklist,
            // are joined as a backslash-separated multi-value. For example, both present gives
            // "A\B". Neither present leaves PhysiciansOfRecord unset.
            if (!string.IsNullOrEmpty(GetWorklistValue(CStdTags.RequestingPhysician)))
                physicians.Add(GetWorklistValue(CStdTags.RequestingPhysician));
            if (!string.IsNullOrEmpty(GetWorklistValue(CStdTags.NamesOfIntendedRecipientsOfResults)))
                physicians.Add(GetWorklistValue(CStdTags.NamesOfIntendedRecipientsOfResults));
            if (physicians.Count > 0)
                study.PhysiciansOfRecord = string.Join("\\", physicians.ToArray());
        }

        /// <summary>
        /// False when the image values carry no worklist tags at all, so every worklist lookup then
        /// yields null.
        /// </summary>
        private bool WorklistValueExists(CTagID tag)
        {
            return _imageValues.DicomTags != null && _imageValues.DicomTags.Contains(tag.ToBridgeTag());
        }

        /// <summary>
        /// Returns null instead of throwing for an absent tag, which lets callers fall back with
        /// ??.
        /// </summary>
        private string GetWorklistValue(CTagID tag)
        {
            return WorklistValueExists(tag) ? _imageValues.DicomTags.GetString(tag.ToBridgeTag()) : null;
        }

        private void GeneratePatientContext(Patient patient, PatientStudy patientStudy)
        {
            patient.PatientsName = _imageValues.PatientName;
            patient.PatientID = _imageValues.ExternalId;
            // Unknown or unset sex is written as "O" rather than left empty.
            switch (_imageValues.Sex)
            {
                case SexEnum.Female:
                    patient.PatientsSex = "F";
                    break;
                case SexEnum.Male:
                    patient.PatientsSex = "M";
                    break;
                default:
                    patient.PatientsSex = "O";
                    break;
            }
            // A missing birth date is written as an empty string, so the attribute is present but
            // blank rather than omitted.
            if (_imageValues.DateOfBirth != null)
            {
                var year  = _imageValues.DateOfBirth.Value.Year;
                var month = _imageValues.DateOfBirth.Value.Month;
                var day   = _imageValues.DateOfBirth.Value.Day;
                patient.PatientsBirthDate = DateString.ToDicomString(year, month, day);
            }
            else
                patient.PatientsBirthDate = string.Empty;
            patient.OtherPatientIDs = GetWorklistValue(CStdTags.OtherPatientIDs);
        }

        /// <summary>
        /// Derives image laterality from the quadrant digit of each international tooth number. For
        /// example, tooth 36 has quadrant 3, which marks left. Teeth 11 and 36 together give "B".
        /// </summary>
        private string GenerateLaterality()
        {
            bool left = false;
            bool right = false;
            foreach (int tooth in _imageValues.Teeth.InternationalTeeth)
            {
                // Quadrants 1, 4, 5 and 8 count as right, and 2, 3, 6 and 7 count as left. Numbers
                // whose tens digit is none of these are ignored.
                switch (tooth / 10)
                {
                    // Right
                    case 1: case 4: case 5: case 8: right = true; break;
                    // Left
                    case 2: case 3: case 6: case 7: left = true; break;

                }
            }
            // A.11.1.3.1 Bilateral Exams partially includes tooth numbers:
            //   "Right and left sets of teeth in the same procedure are the base of defaulting a
            //    procedure laterality to the value B."
            if (right && left)
                return "B";
            else if (right)
                return "R";
            else if (left)
                return "L";
            return "B"; // no teeth specified, assume bilateral
        }

        private void GenerateEquipmentContext(GeneralEquipment generalEquipment)
        {
            // Falls back to the local machine name when the image values name no source system.
            generalEquipment.StationName = _imageValues.SourceSystem ?? Environment.MachineName;
            generalEquipment.InstitutionName = _imageValues.PracticeName;
            // Starts from the running application's name and version. A device software version is
            // then appended after a backslash as a second value.
            generalEquipment.SoftwareVersions = SystemWF.Application.ProductName + " " + SystemWF.Application.ProductVersion;

            if (_imageValues.Device != null)
            {
                // Missing device fields become empty strings rather than null.
                generalEquipment.DeviceSerialNumber = _imageValues.Device.SerialNumber ?? string.Empty;
                generalEquipment.Manufacturer = _imageValues.Device.Manufacturer ?? string.Empty;
                generalEquipment.ManufacturersModelName = _imageValues.Device.ModelName ?? string.Empty;
                if (!string.IsNullOrEmpty(_imageValues.Device.SoftwareVersion))
                    generalEquipment.SoftwareVersions += @"\" + _imageValues.Device.SoftwareVersion;
            }
        }

        /// <summary>
        /// Does nothing without a device, so the detector type and pixel spacing stay unset.
        /// </summary>
        private void GenerateDetectorContext(DXDetector detector)
        {
            if (_imageValues.Device != null)
            {
                detector.DetectorType = XrayDetectorType();

                // UnitSize is divided by 1000 for the ImagerPixelSpacing value, which DICOM gives
                // in millimetres. For example, a unit size of 20 becomes 0.02.
                var pixelSpacing = new DecimalString(_imageValues.UnitSize.X / 1000.0, _imageValues.UnitSize.Y / 1000.0);
                detector.ImagerPixelSpacing = pixelSpacing.ToString();
            }
        }

        /// <summary>
        /// Maps the device technology text to a DICOM detector type, or returns null when there is
        /// no device.
        /// </summary>
        private string XrayDetectorType()
        {
            if (_imageValues.Device != null)
            {
                // detectorType is a multi-valued enumerated field.
                //   SCINTILLATOR, DIRECT, IMAGE_INTENSIFIER, STORAGE, FILM, SOLID_STATE
                var tech = _imageValues.Device.Technology;
                // Four known technology strings map to fixed terms; any other text is upper-cased
                // as it is.
                if (tech == "Scintillator")
                    return "SCINTILLATOR";
                else if (tech == "Storage Phosphor")
                    return "STORAGE";
                else if (tech == "Scanned Film")
                    return "FILM";
                else if (tech == "Direct")
                    return "DIRECT";
                else
                    return tech.ToUpperInvariant();
            }
            return null;
        }

        /// <summary>
        /// Scanned film is a secondary capture of the original exposure; every other detector type
        /// counts as primary.
        /// </summary>
        private string XrayGeneration()
        {
            return "FILM" == XrayDetectorType() ? "SECONDARY" : "PRIMARY";
        }

        private string XrayImageType()
        {
            // Gives either "ORIGINAL\PRIMARY" or "ORIGINAL\SECONDARY" (the latter for film).
            return @"ORIGINAL\" + XrayGeneration();
        }

        /// <summary>
        /// A zero value means not recorded, so that dose attribute is left unset. No exposure
        /// object leaves all four unset.
        /// </summary>
        private void GenerateExposureContext(XRayAcquisitionDose dose)
        {
            if (_imageValues.Exposure != null)
            {
                // The invariant culture keeps a period as the decimal separator whatever the
                // machine's locale, as decimal string values require.
                if (_imageValues.Exposure.DAP != 0.0)               dose.ImageAndFluoroscopyAreaDoseProduct = _imageValues.Exposure.DAP.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (_imageValues.Exposure.Milliseconds != 0.0)      dose.ExposureTime                       = _imageValues.Exposure.Milliseconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (_imageValues.Exposure.PeakKilovoltage != 0.0)   dose.Kvp                                = _imageValues.Exposure.PeakKilovoltage.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (_imageValues.Exposure.Milliamps != 0.0)         dose.XRayTubeCurrent                    = _imageValues.Exposure.Milliamps.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Sets the image module for both X-ray paths: fixed intensity and rescale settings, plus
        /// content and acquisition timestamps that fall back to the current time.
        /// </summary>
        private void GenerateXrayImageContext(DXImage image)
        {
            image.InstanceNumber = _imageValues.ImageNumber.ToString();
            image.BurnedInAnnotation = "NO";
            image.ImageType = XrayImageType();

            // A.35.1.4.1 Derived Pixel Contrast
            image.PixelIntensityRelationship = "LIN";
            image.PresentationLutShape = "IDENTITY";

            // A.35.1.4
            // We store inverted image value data: 255 is white, 0 is black.
            // Save-as DICOM typically inverts grayscale again at time of export to 0 is white, 255 black.
            image.PixelIntensityRelationshipSign = "-1";
            // The rescale slope of 1 and intercept of 0 give an identity rescale, so stored values
            // are the output values.
            image.RescaleType = "US";
            image.RescaleSlope = "1";
            image.RescaleIntercept = "0";

            // "00" marks the pixel data as never lossy-compressed.
            image.LossyImageCompression = "00";
            // Two orientation values: rows run toward the patient's left and columns toward the
            // feet.
            image.PatientOrientation = "L\\F";
            image.ContentDate = DateString.ToDicomString(_imageValues.ImageDate != null ? _imageValues.ImageDate.Value : DateTime.Now);
            image.ContentTime = TimeString.ToDicomString(_imageValues.ImageDate != null ? _imageValues.ImageDate.Value : DateTime.Now);
            // Acquisition time comes from LocalDateTime, so it is written in the local zone of
            // this machine.
            image.AcquisitionDate = DateString.ToDicomString(_imageValues.AcquisitionDate != null ? _imageValues.AcquisitionDate.LocalDateTime : DateTime.Now);
            image.AcquisitionTime = TimeString.ToDicomString(_imageValues.AcquisitionDate != null ? _imageValues.AcquisitionDate.LocalDateTime : DateTime.Now);
        }

        /// <summary>
        /// Sets the VL image module. It matches the X-ray module but has no rescale or intensity
        /// settings, and its image type is fixed as secondary.
        /// </summary>
        private void GenerateVLImageContext(VLImage image)
        {
            image.InstanceNumber = _imageValues.ImageNumber.ToString();
            image.BurnedInAnnotation = "NO";
            // VL Photographic Image (B.5.1.6)
            //  Type 1 (Required) Derived pixels.
            image.ImageType = @"ORIGINAL\SECONDARY";
            image.PresentationLutShape = "IDENTITY";
            image.LossyImageCompression = "00";
            image.PatientOrientation = "L\\F";
            image.ContentDate = DateString.ToDicomString(_imageValues.ImageDate != null ? _imageValues.ImageDate.Value : DateTime.Now);
            image.ContentTime = TimeString.ToDicomString(_imageValues.ImageDate != null ? _imageValues.ImageDate.Value : DateTime.Now);
            image.AcquisitionDate = DateString.ToDicomString(_imageValues.AcquisitionDate != null ? _imageValues.AcquisitionDate.LocalDateTime : DateTime.Now);
            image.AcquisitionTime = TimeString.ToDicomString(_imageValues.AcquisitionDate != null ? _imageValues.AcquisitionDate.LocalDateTime : DateTime.Now);
        }

        /// <summary>
        /// Writes the pixel data as 8-bit interleaved RGB with three samples per pixel, whichever
        /// of the four colour formats the bitmap has.
        /// </summary>
        private void GenerateColorImagePixels(ImagePixel pixels)
        {
            if (!IsColor)
                throw new DicomException($"Unsupported pixel format {_image.Format} for {_filePath}");

            pixels.Rows = _image.PixelHeight.ToString();
            pixels.Columns = _image.PixelWidth.ToString();
            pixels.PhotometricInterpretation = "RGB";
            pixels.BitsAllocated = "8";
            pixels.BitsStored = "8";
            pixels.HighBit = "7";
            pixels.PixelRepresentation = "0";
            pixels.PlanarConfiguration = "0";
            pixels.SamplesPerPixel = "3";

            // Alpha formats are copied at four bytes per pixel and the others at three. For
            // example, a 100-pixel-wide Bgr24 row has a stride of 300.
            int bytesPerPixel = IncludesAlpha ? 4 : 3;
            int numPixels = _image.PixelWidth * _image.PixelHeight;
            int bytes = numPixels * bytesPerPixel;
            int stride = _image.PixelWidth * bytesPerPixel;
            var pixelData = new byte[bytes];
            _image.CopyPixels(pixelData, stride, 0);

            // Only the blue-first alpha formats can be converted. Any other alpha format is
            // rejected with the same exception as a non-colour format.
            if (IncludesAlpha)
            {
                if (IsWindowsByteOrder)
                    pixels.SetPixelDataAsBgra(pixelData);
                else
                    throw new DicomException($"Unsupported pixel format {_image.Format} for {_filePath}");
            }
            else
            {
                // Blue-first data goes through the BGR setter. Rgb24 is already in RGB order and
                // is stored directly.
                if (IsWindowsByteOrder)
                    pixels.SetPixelDataAsBgr(pixelData);
                else
                    pixels.PixelData = pixelData;
            }
        }

        /// <summary>
        /// Accepts only Gray8 and Gray16. It sets a VOI window that spans the whole range of the
        /// format and copies the pixels at the format's native depth.
        /// </summary>
        private void GenerateGrayImagePixels(ImagePixel pixels, Voi voi)
        {
            int bitsAllocated;
            int bitsStored;
            int highBit;
            // For example, for Gray8 a width of 255 centred at 128 maps the stored range 0 to 255
            // onto the full display range.
            if (_image.Format == PixelFormats.Gray8)
            {
                bitsAllocated = 8;
                bitsStored = 8;
                highBit = 7;
                voi.WindowWidth = byte.MaxValue.ToString();
                voi.WindowCenter = 128.ToString();
            }
            else if (_image.Format == PixelFormats.Gray16)
            {
                bitsAllocated = 16;
                bitsStored = 16;
                highBit = 15;
                // For Gray16 the window is 65535 wide and centred at 32768, covering the whole
                // 16-bit range.
                voi.WindowWidth = ushort.MaxValue.ToString();
                voi.WindowCenter = 32768.ToString();
            }
            else
                throw new DicomException($"Unsupported pixel format {_image.Format} for {_filePath}");

            pixels.Rows = _image.PixelHeight.ToString();
            pixels.Columns = _image.PixelWidth.ToString();
            pixels.PhotometricInterpretation = "MONOCHROME2";
            pixels.BitsAllocated = bitsAllocated.ToString();
            pixels.BitsStored = bitsStored.ToString();
            pixels.HighBit = highBit.ToString();
            pixels.PixelRepresentation = "0";
            pixels.SamplesPerPixel = "1";

            int numPixels = _image.PixelWidth * _image.PixelHeight;
            // Gray8 uses one byte per pixel and Gray16 uses two. For example, a 1000 by 800 Gray16
            // image needs 1,600,000 bytes with a stride of 2000.
            int bytes = numPixels * (_image.Format.BitsPerPixel / 8); // NOTE: (grayscale) bits == bytes
            int stride = _image.PixelWidth * (_image.Format.BitsPerPixel / 8);       // NOTE: (grayscale) bits == bytes
            pixels.PixelData = new byte[bytes];
            _image.CopyPixels(pixels.PixelData as Array, stride, 0);
        }

        /// <summary>
        /// Builds one primary anatomic structure code per tooth, in the order the teeth are listed.
        /// A repeated tooth number produces a repeated item.
        /// </summary>
        private Sequence<PrimaryAnatomicStructure> GenerateTeethContext()
        {
            var primaryStructures = DXAnatomyImaged.NewPrimaryAnatomicStructureSequence();
            var codes = new Cid4018IoPrimaryAnatomicStructure { DefaultDesignator = "SNM3" };

            foreach (int tooth in _imageValues.Teeth.InternationalTeeth)
                primaryStructures.Add(codes.NewCodeByIsoToothNumber<PrimaryAnatomicStructure>(tooth));

            return primaryStructures;
        }

        /// <summary>
        /// Fills the intraoral anatomy with a fixed jaw-region code, one structure per tooth and a
        /// laterality derived from the teeth.
        /// </summary>
        private void GenerateIoAnatomyContext(DXAnatomyImaged anatomyImaged)
        {
            // ANATOMIC REGION SEQUENCE
            anatomyImaged.AnatomicRegionSequence = DXAnatomyImaged.NewAnatomicRegionSequence();

            var codes = new Cid4016IoAnatomicRegion { DefaultDesignator = "SNM3" };
            anatomyImaged.AnatomicRegionSequence.Add(codes.NewCodeByMeaning<AnatomicRegion>("Jaw region"));

            // PRIMARY ANATOMIC STRUCTURE SEQUENCE
            anatomyImaged.PrimaryAnatomicStructureSequence = GenerateTeethContext();

            // IMAGE LATERALITY
            anatomyImaged.ImageLaterality = GenerateLaterality();
        }

        /// <summary>
        /// Without a device, the region sequence stays empty and laterality is not set.
        /// </summary>
        private void GenerateDXAnatomyContext(DXAnatomyImaged anatomyImaged)
        {
            // ANATOMIC REGION SEQUENCE
            anatomyImaged.AnatomicRegionSequence = DXAnatomyImaged.NewAnatomicRegionSequence();

            if (_imageValues.Device != null)
            {
                anatomyImaged.AnatomicRegionSequence = DXAnatomyImaged.NewAnatomicRegionSequence();
                Cid4009DXAnatomyImaged codes = new Cid4009DXAnatomyImaged { DefaultDesignator = "SNM3" };

                // Panoramic devices image both jaws. Every other device type is coded as skull.
                if (_imageValues.Device.Modality == DBDevice.Modalities.PANO)
                {
                    // 5.5.2 Maxilla and mandible
                    anatomyImaged.AnatomicRegionSequence.Add(codes.NewCodeByMeaning<AnatomicRegion>("Maxilla and mandible"));
                }
                else
                {
                    // 6.6.5 Skull
                    anatomyImaged.AnatomicRegionSequence.Add(codes.NewCodeByMeaning<AnatomicRegion>("Skull"));
                }

                // Extraoral images are always marked bilateral, whatever teeth are listed.
                anatomyImaged.ImageLaterality = "B"; // Bilateral
            }
        }

        /// <summary>
        /// Shared by every image type. The caller passes the modality, and GenerateDXSeriesContext
        /// can override it afterwards.
        /// </summary>
        private void GenerateGeneralSeriesContext(GeneralSeries series, string modality)
        {
            series.Modality = modality;
            // An empty or null series UID is treated as missing, so a new series UID is generated.
            series.SeriesInstanceUid = string.IsNullOrEmpty(_imageValues.SeriesInstanceUID) ? CUidStrings.GenerateSeriesUid() : _imageValues.SeriesInstanceUID;
            series.SeriesNumber = _imageValues.SeriesNumber.ToString();
            series.SeriesDate = DateString.ToDicomString(_imageValues.SeriesDate != null ? _imageValues.SeriesDate.Value : DateTime.Now);
            series.SeriesTime = TimeString.ToDicomString(_imageValues.SeriesDate != null ? _imageValues.SeriesDate.Value : DateTime.Now);
            // Omitted: ProtocolName
            series.PerformingPhysiciansName = _imageValues.ProviderName ?? GetWorklistValue(CStdTags.PerformingPhysiciansName);
            // series.BodyPartExamined conditions PerformedProcedureStepStartDate (0040,0244) and
            // PerformedProcedureStepStartTime (0040,0245) which makes them type 2.
            // Omitted: ProcedureCodeSequence, OperatorsName, PerformedProcedureStepID,
            //          PerformedProcedureStepDescription
        }

        /// <summary>
        /// Modality defaults to DX. A panoramic device switches it to PX unless AvoidPxModality is
        /// set.
        /// </summary>
        private void GenerateDXSeriesContext(DXSeries series)
        {
            GenerateGeneralSeriesContext(series, @"DX");
            if (_imageValues.Device != null)
                if (_imageValues.Device.Modality == DBDevice.Modalities.PANO && !AvoidPxModality)
                    series.Modality = "PX";
        }

        /// <summary>
        /// Builds an intraoral X-ray image. Colour bitmaps are diverted to secondary capture, and
        /// formats that are neither colour nor gray throw.
        /// </summary>
        private ICompositeImage GenerateIOXrayImage()
        {
            if (IsColor)
                return GenerateSecondaryCaptureImage();
            else if (!IsGray)
            {
                throw new DicomException($"Unsupported pixel format {_image.Format} for {_filePath}");
            }

            // Reuses the image instance UID when one is given; otherwise a new SOP instance UID is
            // generated.
            var generatedImage = new CompositeIOImage
            {
                Common =
                {
                    SopInstanceReference =
                    {
                        SopInstanceUid = string.IsNullOrEmpty(_imageValues.ImageInstanceUID) ? CUidStrings.GenerateSopInstanceUid() : _imageValues.ImageInstanceUID
                    },
                    SpecificCharacterSet = CharacterEncoding
                }
            };
            generatedImage.Common.SopInstanceReference.SopClassUid = CStdUids.DigitalIntraOralXRayImageStorageForPresentation;
            generatedImage.Series.PresentationIntentType = "FOR PRESENTATION";

            if (_image.Format != PixelFormats.Gray8 && _image.Format != PixelFormats.Gray16)
                throw new DicomException($"Unsupported pixel format {_image.Format} for {_filePath}");

            // Each helper fills its own module, and all of them read the shared image values. The
            // pixel step runs last and also sets the VOI window.
            GeneratePatientContext(generatedImage.Patient, generatedImage.PatientStudy);
            GenerateGeneralStudyContext(generatedImage.Study);
            GenerateGeneralSeriesContext(generatedImage.Series, "IO");
            GenerateIoAnatomyContext(generatedImage.AnatomyImaged);
            GenerateIoPositioningContext(generatedImage.Positioning);
            GenerateEquipmentContext(generatedImage.Equipment);
            GenerateDetectorContext(generatedImage.Detector);
            GenerateExposureContext(generatedImage.XRayAcquisitionDose);
            GenerateXrayImageContext(generatedImage.Image);
            GenerateGrayImagePixels(generatedImage.ImagePixel, generatedImage.Voi);

            return generatedImage;
        }

        /// <summary>
        /// Positioner type follows the device modality: PANO gives PANORAMIC, CEPHX gives
        /// CEPHALOSTAT and anything else gives NONE. With no device it stays unset.
        /// </summary>
        private void GenerateDXPositioningContext(DXPositioning positioning)
        {
            if (_imageValues.Device != null)
            {
                if (_imageValues.Device.Modality == DBDevice.Modalities.PANO)
                    positioning.PositionerType = "PANORAMIC";
                else if (_imageValues.Device.Modality == DBDevice.Modalities.CEPHX)
                    positioning.PositionerType = "CEPHALOSTAT";
                else
                    positioning.PositionerType = "NONE";
            }
        }

        /// <summary>
        /// Intraoral images always use NONE, whatever the device.
        /// </summary>
        private void GenerateIoPositioningContext(DXPositioning positioning)
        {
            positioning.PositionerType = "NONE";
        }

        /// <summary>
        /// Builds an extraoral X-ray image. It follows the intraoral steps but uses DX series,
        /// anatomy and positioning helpers that depend on the device modality.
        /// </summary>
        private ICompositeImage GenerateEOXrayImage()
        {
            if (IsColor)
                return GenerateSecondaryCaptureImage();
            else if (!IsGray)
            {
                throw new DicomException($"Unsupported pixel format {_image.Format} for {_filePath}");
            }

            var generatedImage = new CompositeDXImage()
            {
                Common =
                {
                    SopInstanceReference =
                    {
                        SopInstanceUid = string.IsNullOrEmpty(_imageValues.ImageInstanceUID) ? CUidStrings.GenerateSopInstanceUid() : _imageValues.ImageInstanceUID
                    },
                    SpecificCharacterSet = CharacterEncoding
                }
            };

            generatedImage.Common.SopInstanceReference.SopClassUid = CStdUids.DigitalXRayImageStorageForPresentation;
            generatedImage.Series.PresentationIntentType = "FOR PRESENTATION";

            if (_image.Format != PixelFormats.Gray8 && _image.Format != PixelFormats.Gray16)
                throw new DicomException($"Unsupported pixel format {_image.Format} for {_filePath}");

            GeneratePatientContext(generatedImage.Patient, generatedImage.PatientStudy);
            GenerateGeneralStudyContext(generatedImage.Study);
            GenerateDXSeriesContext(generatedImage.Series);
            GenerateDXAnatomyContext(generatedImage.AnatomyImaged);
            GenerateEquipmentContext(generatedImage.Equipment);
            GenerateDetectorContext(generatedImage.Detector);
            GenerateExposureContext(generatedImage.XRayAcquisitionDose);
            GenerateDXPositioningContext(generatedImage.Positioning);
            GenerateXrayImageContext(generatedImage.Image);
            GenerateGrayImagePixels(generatedImage.ImagePixel, generatedImage.Voi);

            return generatedImage;
        }

        /// <summary>
        /// Builds a VL photographic image for photos and video. There is no colour check up front:
        /// colour goes to the RGB writer and anything else to the gray writer, which throws for
        /// formats it does not support.
        /// </summary>
        private ICompositeImage GenerateVLImage()
        {
            var generatedImage = new CompositeVLImage
            {
                Common =
                {
                    SopInstanceReference =
                    {
                        SopInstanceUid = string.IsNullOrEmpty(_imageValues.ImageInstanceUID) ? CUidStrings.GenerateSopInstanceUid() : _imageValues.ImageInstanceUID
                    },
                    SpecificCharacterSet = CharacterEncoding
                }
            };
            generatedImage.Common.SopInstanceReference.SopClassUid = CStdUids.VLPhotographicImageStorage;

            GeneratePatientContext(generatedImage.Patient, generatedImage.PatientStudy);
            GenerateGeneralStudyContext(generatedImage.Study);
            GenerateGeneralSeriesContext(generatedImage.Series, "XC");
            GenerateEquipmentContext(generatedImage.Equipment);
            GenerateVLImageContext(generatedImage.Image);
            // Unlike the X-ray paths, a colour bitmap stays a VL image rather than becoming
            // secondary capture.
            if (IsColor)
                GenerateColorImagePixels(generatedImage.ImagePixel);
            else
                GenerateGrayImagePixels(generatedImage.ImagePixel, generatedImage.Voi);
            return generatedImage;
        }

        /// <summary>
        /// Adds the secondary-capture conversion fields to the general equipment values. "DI" is
        /// the conversion type code, and the device ID and model name are written empty.
        /// </summary>
        private void GenerateSCEquipmentContext(SCEquipment equipment)
        {
            GenerateEquipmentContext(equipment);
            equipment.ConversionType = "DI";
            equipment.SecondaryCaptureDeviceID = string.Empty;
            equipment.SecondaryCaptureDeviceManufacturers = "DEXIS";
            equipment.SecondaryCaptureDeviceManufacturersModelName = string.Empty;
        }

        /// <summary>
        /// The secondary capture date and time are copied from the series, so the series must be
        /// filled before this is called.
        /// </summary>
        private void GenerateSCImageContext(SCImage image, GeneralSeries series)
        {
            image.InstanceNumber = _imageValues.ImageNumber.ToString();
            image.ImageType = @"DERIVED\SECONDARY";
            image.LossyImageCompression = "00";
            image.ContentDate = DateString.ToDicomString(_imageValues.ImageDate != null ? _imageValues.ImageDate.Value : DateTime.Now);
            image.ContentTime = TimeString.ToDicomString(_imageValues.ImageDate != null ? _imageValues.ImageDate.Value : DateTime.Now);
            image.DateOfSecondaryCapture = series.SeriesDate;
            image.TimeOfSecondaryCapture = series.SeriesTime;
            image.AcquisitionDate = DateString.ToDicomString(_imageValues.AcquisitionDate != null ? _imageValues.AcquisitionDate.LocalDateTime : DateTime.Now);
            image.AcquisitionTime = TimeString.ToDicomString(_imageValues.AcquisitionDate != null ? _imageValues.AcquisitionDate.LocalDateTime : DateTime.Now);
        }

        /// <summary>
        /// Used only when an X-ray category arrives with a colour bitmap, so its pixels always go
        /// through the colour writer.
        /// </summary>
        private ICompositeImage GenerateSecondaryCaptureImage()
        {
            var generatedImage = new CompositeSCImage
            {
                Common =
                {
                    SopInstanceReference =
                    {
                        SopInstanceUid = string.IsNullOrEmpty(_imageValues.ImageInstanceUID) ? CUidStrings.GenerateSopInstanceUid() : _imageValues.ImageInstanceUID
                    },
                    SpecificCharacterSet = CharacterEncoding
                }
            };
            generatedImage.Common.SopInstanceReference.SopClassUid = CStdUids.SecondaryCaptureImageStorage;

            GeneratePatientContext(generatedImage.Patient, generatedImage.PatientStudy);
            GenerateGeneralStudyContext(generatedImage.Study);
            // Must run before GenerateSCImageContext, which copies the series date and time set
            // here.
            GenerateGeneralSeriesContext(generatedImage.Series, "SC");
            GenerateSCEquipmentContext(generatedImage.Equipment);
            GenerateSCImageContext(generatedImage.Image, generatedImage.Series);
            GenerateColorImagePixels(generatedImage.ImagePixel);
            return generatedImage;
        }
    }
}
