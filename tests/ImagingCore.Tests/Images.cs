/*
 * Builds 8-bit gray test pictures whose values can be computed for each pixel, reads single pixels
 * back, and points the preferences at a fresh temporary folder.
 */
using System;
using System.IO;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace ImagingCore.Tests
{
    /// <summary>
    /// Test pictures and fresh settings files, as the host program sets them.
    /// </summary>
    internal static unsafe class Images
    {
        /// <summary>
        /// 8-bit gray, value(x, y) = 10 * x + 100 * y + 20.
        /// </summary>
        public static RasterImage Gray(int width, int height)
        {
            var image = new RasterImage(width, height, 8, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    image.Scan[y * image.Stride + x] = (byte)(10 * x + 100 * y + 20);
            return image;
        }

        public static byte At(RasterImage image, int x, int y)
        {
            // x * BitsPerPixel / 8 is the pixel's byte offset in its row, so for 24 or 16 bits
            // only the pixel's first byte is read.
            return image.Scan[y * image.Stride + x * image.BitsPerPixel / 8];
        }

        public static string FreshSettings()
        {
            // A new GUID folder per call keeps each test's files apart; it is returned so callers
            // can place files under Data.
            string folder = Path.Combine(Path.GetTempPath(), "ImagingCoreTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Data"));
            DEXISPreferences.InitializeIniFilePaths(Path.Combine(folder, "DEXIS.ini"), Path.Combine(folder, "DEXIS_User.ini"));
            DEXISPreferences.Data.DataDirectory = Path.Combine(folder, "Data");
            return folder;
        }
    }
}
