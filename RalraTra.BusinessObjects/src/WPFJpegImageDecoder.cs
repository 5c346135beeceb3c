namespace RalraTra.BusinessObjects
{
    using System;
    using System.IO;
    using System.Windows.Media.Imaging;

    using RalraTra.DataLayer;
    using RalraTra.Logging_Core;

    /// <summary>
    /// Decodes a JPEG stream with the WPF decoder. The decoder owns the stream it is given and
    /// disposes it after the first load.
    /// </summary>
    internal class WPFJpegImageDecoder : IImageDecoder
    {
        /// <summary>
        /// The static logging object, to log messages related to the image loading action
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(StudyBo));

        // The file we are loaded from
        private readonly Stream _imageFile;

        public WPFJpegImageDecoder(Stream imageFile)
        {
            _imageFile = imageFile;
        }

        /// <summary>
        /// Returns null when there is no stream or decoding fails. A second call after a load finds
        /// the stream already disposed.
        /// </summary>
        public BitmapSource LoadImage()
        {
            if (_imageFile == null)
            {
                return null;
            }

            // If we're loading a jpeg, then just use the wpf bitmap loading
            using (Stream jpegStream = _imageFile)
            {
                try
                {
                    // OnLoad caches the pixels before the stream is disposed at the end of the
                    // using block. Without it the returned frame would refer to a closed stream.
                    BitmapDecoder image = new JpegBitmapDecoder(_imageFile, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    return image.Frames[0];
                }
                catch (Exception e)
                {
                    Log.Error("Unable to load file.", e);
                    return null;
                }
            }
        }

        public TwoDImageValues LoadImageValues()
        {
            // Jpeg files don't have rescale values
            return null;
        }

        public void Dispose()
        {
            _imageFile.Dispose();
        }
    }
}
