// Stand-in for the TWAIN device control library (DTI.ImageMan.Twain): there is no TWAIN source
// manager here. It lists one source, SourceName, whose ScanPage delivers a generated 24-bit colour
// picture (a tooth on a gum-coloured gradient). Only the members the code base calls.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DTI.ImageMan.Twain
{
    public enum TwainVersion
    {
        Twain_1x = 0,
        V2 = 1
    }

    public enum UserInterfaces
    {
        UseClientOnly = 0
    }

    /// <summary>
    /// Identifies a TWAIN source.
    /// </summary>
    public class Identity
    {
        public Identity(string productName)
        {
            ProductName = productName;
        }

        public string ProductName { get; private set; }
    }

    public class TwainControl : IDisposable
    {
        public const string SourceName = "Stand-in TWAIN Source";
        private const int PageWidth = 640;
        private const int PageHeight = 480;

        public TwainVersion UseTwainVersion { get; set; }

        public UserInterfaces UserInterface { get; set; }

        public Identity CurrentSource { get; set; }

        /// <summary>
        /// The sources installed on this machine: the stand-in source only.
        /// </summary>
        public Identity[] Sources
        {
            get { return new[] { new Identity(SourceName) }; }
        }

        /// <summary>
        /// Acquires one page from CurrentSource.
        /// </summary>
        public Image ScanPage()
        {
            if (CurrentSource == null || CurrentSource.ProductName != SourceName)
                throw new InvalidOperationException("No TWAIN source is selected.");
            return GeneratePicture(PageWidth, PageHeight);
        }

        public void Dispose()
        {
        }

        private static Bitmap GeneratePicture(int width, int height)
        {
            var stride = width * 3;
            var pixels = new byte[stride * height];
            for (var y = 0; y < height; y++)
            {
                var v = (double)y / height;
                for (var x = 0; x < width; x++)
                {
                    var u = (double)x / width;
                    // Gum-coloured gradient, then a tooth crown (rounded square) with a shaded edge.
                    double r = 150 + 60 * v, g = 70 + 30 * v, b = 80 + 30 * u;
                    var ex = (u - 0.5) / 0.2;
                    var ey = (v - 0.45) / 0.3;
                    var crown = ex * ex * ex * ex + ey * ey * ey * ey;
                    if (crown <= 1)
                    {
                        var shade = 1 - 0.25 * crown;
                        r = 245 * shade;
                        g = 240 * shade;
                        b = 220 * shade;
                    }
                    var i = y * stride + x * 3;
                    pixels[i] = (byte)b;
                    pixels[i + 1] = (byte)g;
                    pixels[i + 2] = (byte)r;
                }
            }
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            for (var y = 0; y < height; y++)
                Marshal.Copy(pixels, y * stride, data.Scan0 + y * data.Stride, stride);
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
