using System;
using System.IO;
using System.Windows.Media.Imaging;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// Decodes a TIFF stream into a BitmapSource. It owns the stream it is given and disposes it.
    /// </summary>
    public class WPFTiffImageDecoder : IImageDecoder, IDisposable
    {
        public WPFTiffImageDecoder(Stream imageFile)
        {
            _imageStream = imageFile;
        }

        private readonly Stream _imageStream;
        private static readonly ILog Log = LogManager.GetLogger(typeof(WPFTiffImageDecoder));

        #region IImageDecoder Members

        public BitmapSource LoadImage()
        {
            // The using block disposes the stream after one decode, so LoadImage works only once
            // per instance.
            using (_imageStream)
            {
                try
                {
                    //Seek the first byte then pass it to create a BitmapDecoder object.
                    _imageStream.Seek(0, SeekOrigin.Begin);

                    //Create BitMapDecode from the file input using tiff format
                    //and the specified settings and load the image frame creating the
                    //current image to be used in the image processor.
                    var bmpDecoder = new TiffBitmapDecoder(_imageStream,
                                                           BitmapCreateOptions.PreservePixelFormat,
                                                           BitmapCacheOption.OnLoad);

                    // Only the first frame is returned; any further pages in a multi-page TIFF are
                    // ignored.
                    return bmpDecoder.Frames[0];
                }
                catch (Exception e)
                {
                    Log.Error(e.GetType().Name, e);
                    // Decode errors are logged and turned into null, the same null result callers
                    // get for an unreadable file.
                    return null;
                }
            }
        }

        public TwoDImageValues LoadImageValues()
        {
            // This decoder reads no tag values and always returns null.
            return null;
        }

        public void Dispose()
        {
            _imageStream.Dispose();
        }
        #endregion
    }
}
