/*
 * Picks an image encoder for a target by format, either from a stored image record or from a plain
 * file path. Errors while building the encoder are caught and written to the console as the
 * exception type name. Null comes back in that case or when the format has no case.
 */
namespace RalraTra.BusinessObjects
{
    using System;
    using System.IO;

    using RalraTra.DataLayer;

    public static class WPFImageEncoderBase
    {
        internal static IImageEncoder GetEncoder(IAssociatedImage file, FileFormat format, string extn)
        {
            IImageEncoder encoder = null;

            try
            {
                switch (format)
                {
                    case FileFormat.Dex:
                        // Dex and Dicom encoders take the record's local path for the given
                        // extension, while the WPF encoders take the stream that Overwrite returns
                        // for the format.
                        encoder = new DexImageEncoder(file.GetURI(extn).LocalPath);
                        break;
                    case FileFormat.Dicom:
                        encoder = new DicomImageEncoder(file.GetURI(extn).LocalPath);
                        break;
                    
                    case FileFormat.Tif:
                        encoder = new WPFTiffImageEncoder(file.Overwrite(format));
                        break;
                    
                    case FileFormat.Jpg:
                        encoder = new WPFJpegImageEncoder(file.Overwrite(format));
                        break;

                    case FileFormat.Png:
                        encoder = new WPFPngImageEncoder(file.Overwrite(format));
                        break;
                    
                    case FileFormat.Bmp:
                        encoder = new WPFBmpImageEncoder(file.Overwrite(format));
                        break;
                }
            }
            catch (Exception e)
            {
                // Because the exception is swallowed here, a failed Overwrite or constructor shows
                // up to callers only as a null encoder.
                Console.WriteLine(e.GetType().Name);
            }

            return encoder;
        }

        public static IImageEncoder GetEncoder(string imageFile, FileFormat format)
        {
            IImageEncoder encoder = null;

            try
            {
                switch (format)
                {
                    case FileFormat.Dex:
                        encoder = new DexImageEncoder(imageFile);
                        break;
                    case FileFormat.Dicom:
                        encoder = new DicomImageEncoder(imageFile);
                        break;

                    case FileFormat.Tif:
                        // In this path-based overload, Tif shares the Dex encoder.
                        encoder = new DexImageEncoder(imageFile);
                        break;

                    case FileFormat.Jpg:
                        // File.Create creates or truncates the target file before the encoder
                        // writes, so an existing file's content is lost even if encoding later
                        // fails.
                        encoder = new WPFJpegImageEncoder(File.Create(imageFile));
                        break;

                    case FileFormat.Png:
                        encoder = new WPFPngImageEncoder(File.Create(imageFile));
                        break;

                    case FileFormat.Bmp:
                        encoder = new WPFBmpImageEncoder(File.Create(imageFile));
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name);
            }

            return encoder;
        }
    }
}
