  /*
   * Writes one image to a file as DICOM, BMP, PNG or JPEG. ExportFile loads the pixels and image
   * values, and picks an encoder from OutputFileFormat. Depending on the format and options, it
   * burns the orientation, levels, flip and annotations into the pixels. ApplyToolsToImage and
   * ApplyDrawingsToImage each replace the bitmap passed by ref, dispose the old one and rewrite
   * fields of the shared TwoDImageValues. The tools step runs first; the drawings step then nulls
   * the annotation values.
   */
  using System;
using System.Windows.Media;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.Dicom.Dcmtk;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.DEXISSpecific;

namespace RalraTra.Unified_Core
{
    public class ImageExporter
    {
        #region Properties

        /// <summary>
        /// Chooses both the encoder and the branch in ExportFile; a value outside the four handled
        /// formats makes ExportFile throw ArgumentOutOfRangeException.
        /// </summary>
        private FileFormat _OutputFileFormat;

        /// <summary>
        /// True by default from the constructor; for DICOM it also decides whether pixels are
        /// re-rendered or the source dataset is copied.
        /// </summary>
        private bool _IncludeDrawingsAndImplants;

        /// <summary>
        /// Read only on the BMP, PNG and JPEG path, and takes effect only for grayscale images.
        /// </summary>
        private bool _ApplyClearVu;

        public FileFormat OutputFileFormat
        {
            get { return _OutputFileFormat; }
            set { _OutputFileFormat = value; }
        }

        public bool IncludeDrawingsAndImplants
        {
            get { return _IncludeDrawingsAndImplants; }
            set { _IncludeDrawingsAndImplants = value; }
        }

        public bool ApplyClearVu
        {
            get { return _ApplyClearVu; }
            set { _ApplyClearVu = value; }
        }

        #endregion

        #region Constructors

        public ImageExporter()
        {
            IncludeDrawingsAndImplants = true;
        }

        #endregion

        #region ExportFiles: DexImages to Multiple Format or a specific file name.

        /// <summary>
        /// The bitmap belongs to this method; the helpers may swap it through ref, and the finally
        /// block disposes whichever bitmap is current, including when an exception is thrown.
        /// </summary>
        public void ExportFile(DexImage dexImage, string filename)
        {
            DexBitmapBase bitmap = dexImage.LoadImage();
            try
            {
            // This object is changed in place by the helpers before it reaches the encoder.
            TwoDImageValues imageValues = dexImage.UpdateImageValues();

            // IF not verified then GeneratedXXXUids in DexImage are used and not ****FromDicomHeader** (can result in incomplete data sets for the dicom encoder)
            if (!dexImage.IsVerified)
                imageValues.IsOriginalImage = false;

            // The encoder is fetched before the switch, so a DICOM export that copies the source
            // dataset never uses it.
            IImageEncoder encoder = GetEncoder(filename);

            switch (OutputFileFormat)
            {
                case FileFormat.Dicom:
                    if (IncludeDrawingsAndImplants)
                    {
                        // ClearVu is passed as false, so it is never applied to a DICOM export
                        // regardless of ApplyClearVu.
                        ApplyToolsToImage(ref bitmap, dexImage, imageValues, false);
                        ApplyDrawingsToImage(ref bitmap, dexImage, imageValues);
                        // New SOP instance and series UIDs, both numbered 1, so the re-rendered
                        // file does not carry the source image's instance and series identity.
                        imageValues.ImageInstanceUID = CUidStrings.GenerateSopInstanceUid();
                        imageValues.ImageNumber = 1;
                        imageValues.SeriesInstanceUID = CUidStrings.GenerateSeriesUid();
                        imageValues.SeriesNumber = 1;
                        encoder.SaveFile(bitmap.ToBitmapSource(), imageValues);
                    }
                    else
                    {
                        // When the source file decodes as DICOM, its dataset is saved under the
                        // new name with only the private tags updated, and the loaded bitmap is
                        // not encoded; any other source is encoded from the bitmap.
                        if (WPFImageDecoderBase.GetDecoder(dexImage.ImageFilename) is DicomImageDecoder)
                        {
                            using (CDataSet dcm = new CDataSet(dexImage.ImageFilename))
                            {
                                DicomImageEncoder.UpdateDexisPrivateTags(dcm, imageValues);
                                dcm.SaveAs(filename);     
                            }
                        }
                        else
                          encoder.SaveFile(bitmap.ToBitmapSource(), imageValues);                       
                    }
                    break;

                case FileFormat.Bmp:
                case FileFormat.Png:
                case FileFormat.Jpg:
                    // BMP, PNG and JPEG always get orientation, levels and flip applied, since
                    // these formats carry no place for the viewing settings; ClearVu is optional
                    // here but never applied for DICOM.
                    ApplyToolsToImage(ref bitmap, dexImage, imageValues, ApplyClearVu);
                    if (IncludeDrawingsAndImplants)
                        ApplyDrawingsToImage(ref bitmap, dexImage, imageValues);
                    encoder.SaveFile(bitmap.ToBitmapSource(), imageValues);
                    break;

                default:
                    // Reached for a format GetEncoder also does not handle; the bitmap is still
                    // disposed by the finally block.
                    throw new ArgumentOutOfRangeException();
            }
            }
            finally
            {
                bitmap.Dispose();
            }
        }

     
        #endregion

        /// <summary>
        /// Maps OutputFileFormat to an encoder for the given path; any unlisted format returns
        /// null.
        /// </summary>
        private IImageEncoder GetEncoder(string path)
        {
            IImageEncoder encoder = null;
            switch (OutputFileFormat)
            {
                case FileFormat.Jpg:
                    encoder = WPFImageEncoderBase.GetEncoder(path, FileFormat.Jpg);
                    break;
                case FileFormat.Png:
                    encoder = WPFImageEncoderBase.GetEncoder(path, FileFormat.Png);
                    break;
                case FileFormat.Bmp:
                    encoder = WPFImageEncoderBase.GetEncoder(path, FileFormat.Bmp);
                    break;
                case FileFormat.Dicom:
                    encoder = WPFImageEncoderBase.GetEncoder(path, FileFormat.Dicom);
                    break;
            }
            return encoder;
        }

        /// <summary>
        /// In place changing of the image data passed in to reflect the settings of the dexImage instance.
        /// </summary>
        /// <param name="dexBitmap">Bitmap that will be changed</param>
        /// <param name="dexImage">Base values passed into the drawing routines like ClearVu, OrientatBitmap etc..</param>
        /// <param name="twoDImageValues">The values to be updated..</param>
        private static void ApplyToolsToImage(ref DexBitmapBase dexBitmap, DexImage dexImage, TwoDImageValues twoDImageValues, bool clearVu)
        {
            // Wraps the bitmap in a processing object and a viewer, undoes the stored orientation,
            // loads annotations, levels the pixels and flips if needed. Both wrappers are disposed
            // on exit, but the result survives as a new bitmap.
            using (DynamicImageObject dio = new DynamicImageObject(dexBitmap))
            using (DIOViewer dioViewer = new DIOViewer { DIO = dio })
            {
                // Undo the orientation of the image...
                switch (dexImage.Orientation)
                {
                    case SydaviaOrientation.OK_Right:
                    case SydaviaOrientation.OK_Left:
                        // Do nothing
                        break;
                    // Each case reverses one stored orientation; for example, Rn0_Left is mirrored
                    // and then rotated by 90 with a false argument, while R0_Left is only rotated
                    // by 90 with true.
                    case SydaviaOrientation.NOK_Right:
                        dio.Mirror(true);
                        break;
                    case SydaviaOrientation.R0_Left:
                        dio.Rotate90(true);
                        break;
                    case SydaviaOrientation.Rn0_Left:
                        dio.Mirror(true);
                        dio.Rotate90(false);
                        break;
                    case SydaviaOrientation.R1_Left:
                        dio.Rotate180(true);
                        break;
                    case SydaviaOrientation.Rn1_Left:
                        dio.Mirror(true);
                        dio.Rotate180(false);
                        break;
                    case SydaviaOrientation.R2_Left:
                        dio.Rotate270(true);
                        break;
                    case SydaviaOrientation.Rn2_Left:
                        dio.Mirror(true);
                        dio.Rotate270(false);
                        break;
                    default:
                        // An orientation not listed here aborts the export before any pixels
                        // change.
                        throw new ArgumentOutOfRangeException();
                }

                // Annotations are loaded after the pixel reorientation, given the original
                // orientation, so they line up with the reoriented image.
                dioViewer.LoadAnnotations(dexImage.Annotations, dexImage.Orientation);

                // Only suits graysacle images. 
                if (dio.ProcessedImage.IsGray && clearVu)
                    SYDAVIATools.PerformClearVu(dexImage, dio);

                // Handles the inverted bit differently from the legacy since we save out gray along with lx,ly,ux,uy for ODS.
                dio.LevelsTwoPoint(dexImage.DexisLx, dexImage.DexisLy, dexImage.DexisUx, dexImage.DexisUy);

                // A category that needs a flipped view has both the pixels and the annotations
                // mirrored, keeping them aligned.
                if (DEXISSpecific.Preferences.DEXISPreferences.DEXIS.NeedsFlippedView(dexImage.ImageCategory))
                {
                    dio.Mirror(false); // do the actual flip to the image..
                    dioViewer.MirrorAnnotations(); // and to the annotations..
                }

                // The caller's bitmap is disposed and replaced, so the caller must use the ref
                // variable afterwards.
                dexBitmap.Dispose();
                dexBitmap = dio.ProcessedImage.CreateDexBitmap();
                // The pixels now sit in OK_Left, so the rotation and the serialized annotations
                // are both recorded in that frame, with the same flip decision as above.
                twoDImageValues.TotalRotation = SydaviaOrientation.OK_Left;
                twoDImageValues.Annotations = dioViewer.SerializeAnnotations(SydaviaOrientation.OK_Left,
                                                                          DEXISSpecific.Preferences.DEXISPreferences.DEXIS.NeedsFlippedView(dexImage.ImageCategory));
            }
        }

        /// <summary>
        /// Has the viewer draw the image's annotations and implants onto a System.Drawing bitmap,
        /// then turns that into a new bitmap that replaces and disposes the caller's one.
        /// </summary>
        private static void ApplyDrawingsToImage(ref DexBitmapBase dexBitmap, DexImage dexImage, TwoDImageValues twoDImageValues)
        {
            using (DynamicImageObject dio = new DynamicImageObject(dexBitmap))
            using (DIOViewer dioViewer = new DIOViewer { DexImage = dexImage, DIO = dio })
           
            using (System.Drawing.Bitmap wpfBmp = dioViewer.DrawAnnotationsAndImplants())
            using (RasterImage drawnOver = new RasterImage(wpfBmp))
            {
                dexBitmap.Dispose();
                dexBitmap = drawnOver.CreateDexBitmap();
            }
            twoDImageValues.Annotations = null; // Image already has annotations
        }
    }
}
