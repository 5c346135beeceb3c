/*
 * Picks an image decoder for a file by format, either from a stored image record with a given
 * format or from a path whose format is worked out from its extension. For DICOM or unknown
 * extensions, the path overload also checks the file's content. Both GetDecoder overloads return
 * null when no case matches or construction throws, so callers must check for null.
 */
namespace RalraTra.BusinessObjects
{
    using System;
    using System.IO;
    using System.Windows.Interop;

    using RalraTra.DataLayer;
    using RalraTra.Dicom.Dcmtk;

    public static class WPFImageDecoderBase
    {
        internal static IImageDecoder GetDecoder(IAssociatedImage file, FileFormat? format)
        {
            IImageDecoder decoder = null;

            // Any exception while opening the file or building a decoder is caught, its type name
            // is written to the console, and null is returned.
            try
            {
                // A null or unlisted format matches no case and leaves decoder null.
                switch (format)
                {
                    case FileFormat.Dex:
                        // Dex and DICOM decoders take a local file path, while the Jpg, Tif, Png
                        // and Bmp decoders take the stream returned by Read.
                        decoder = new DexImageDecoder(file.GetURI().LocalPath);
                        break;

                    case FileFormat.Jpg:
                        decoder = new WPFJpegImageDecoder(file.Read());
                        break;

                    case FileFormat.Tif:
                        decoder = new WPFTiffImageDecoder(file.Read());
                        break;

                    case FileFormat.Png:
                        decoder = new WPFPngImageDecoder(file.Read());
                        break;

                    case FileFormat.Bmp:
                        decoder = new WPFBmpImageDecoder(file.Read());
                        break;

                    case FileFormat.Dicom:
                        // A DICOM file that fails CanDecode gets no decoder, so the method returns
                        // null.
                        if (DicomImageDecoder.CanDecode(file.GetURI().LocalPath))
                        {
                            decoder = new DicomImageDecoder(file.GetURI().LocalPath);
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name);
            }

            return decoder;
        }

        public static IImageDecoder GetDecoder(string imageFile)
        {
            IImageDecoder decoder = null;

            try
            {
                switch (DecodeFormat(imageFile))
                {
                    case FileFormat.Dex:
                        decoder = new DexImageDecoder(imageFile);
                        break;

                    case FileFormat.Jpg:
                        decoder = new WPFJpegImageDecoder(File.Open(imageFile, FileMode.Open, FileAccess.Read));
                        break;

                    case FileFormat.Tif:
                        // Unlike the record-based overload, Tif here uses the Xfile path-based
                        // decoder, and Bmp reads the whole file into memory before decoding.
                        decoder = new XfileTiffImageDecoder(imageFile);
                        break;

                    case FileFormat.Png:
                        decoder = new WPFPngImageDecoder(File.Open(imageFile, FileMode.Open, FileAccess.Read));
                        break;

                    case FileFormat.Bmp:
                        decoder = new WPFBmpImageDecoder(new MemoryStream(File.ReadAllBytes(imageFile)));
                        break;
                    case FileFormat.Dicom:
                        decoder = new DicomImageDecoder(imageFile);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name);
            }

            return decoder;
        }

        public static FileFormat DecodeFormat(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return FileFormat.Unknown;
            }

            FileFormat format = FileExtensions.GetFormat(fileName);

            // An extension that maps to Dicom or Unknown is accepted as Dicom only when CanDecode
            // agrees; for example, a .dcm file that fails the check becomes Unknown.
            if (FileFormat.Dicom == format || FileFormat.Unknown == format)
            {
                // Force a little more thorough checking, when we 
                // encounter a .dcm extension or an unspecified extension
                format = DicomImageDecoder.CanDecode(fileName) ? FileFormat.Dicom : FileFormat.Unknown;
            }

            return format;
        }
    }
}
