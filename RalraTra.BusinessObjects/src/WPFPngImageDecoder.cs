/*
 * Decodes a PNG stream into its first frame with the pixel format kept; it supplies no
 * TwoDImageValues.
 */
using System;
using System.Windows;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using RalraTra.DataLayer;


namespace RalraTra.BusinessObjects
{
    class WPFPngImageDecoder : IImageDecoder
    {
        #region Constructor and Instance Data

        private readonly Stream _imageFile;

        public WPFPngImageDecoder(Stream imageFile)
        {
            _imageFile = imageFile;
        }

        #endregion

        #region IImageDecoder Implementation

        public BitmapSource LoadImage()
        {
            if (_imageFile == null) return null;

            // LoadImage disposes the stream when it returns, so it can be called only once;
            // BitmapCacheOption.OnLoad reads all the pixels first, so the frame stays usable after
            // the stream closes.
            using (_imageFile)
            {
                BitmapDecoder decoder = new PngBitmapDecoder(_imageFile, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                return decoder.Frames[0];
            }
        }

       

        public TwoDImageValues LoadImageValues()
        {
            // No values to load for displaying image on disk
            return null;
        }

        #endregion
        #region IDisposable
        public void Dispose()
        {
            // Stream allows repeated Dispose calls, so disposing after LoadImage is permitted.
            if (_imageFile != null)
                _imageFile.Dispose();
        }
        #endregion
    }
}
