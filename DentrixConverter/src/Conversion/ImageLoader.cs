/*
 * Loads raster images from disk with LEADTOOLS codecs, starting the library on first use and
 * logging missing files before rethrowing the error.
 */
using DentrixConverter.DataProvider;
using Leadtools;
using Leadtools.Codecs;


namespace DentrixConverter.Conversion
{
    public class ImageLoader : IImageLoader
    {
        private readonly ILogger _logger;
        private static bool initialized;

        public ImageLoader(ILogger logger)
        {
            _logger = logger;
        }

        public RasterImage LoadImage(string imageFilePath)
        {
            // The static flag means unlock and codec startup run once per process, on the first
            // load through any instance.
            if (!initialized)
            {
                RasterSupport.Unlock(RasterSupportType.Document, "YOUR_LEADTOOLS_UNLOCK_KEY");
                RasterCodecs.Startup();
                initialized = true;
            }

            try
            {
                using (RasterCodecs codec = new RasterCodecs())
                    return codec.Load(imageFilePath);
            }
            catch (RasterException e)
            {
                // Only a missing file is logged; every RasterException, logged or not, is rethrown
                // with its stack intact.
                if (e.Code == RasterExceptionCode.FileNotFound)
                    LogEntry(LogType.MissingImage, "Image " + imageFilePath + " not found.");
                throw;
            }
        }

        void LogEntry(LogType error, string msg)
        {
            // A null logger is accepted and simply turns logging off.
            if (_logger == null)
                return;
            _logger.Log(error, msg);
        }

    }
}
