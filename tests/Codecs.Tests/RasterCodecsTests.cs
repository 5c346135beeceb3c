using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Leadtools;
using Leadtools.Codecs;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Codecs.Tests
{
    [TestClass]
    public class RasterCodecsTests
    {
        [TestMethod]
        public void LoadHandsAnMpegFileToTheMpgCodecAndRaisesItsError()
        {
            RasterCodecs.Startup();
            string mpeg = Path.GetTempFileName();
            File.WriteAllBytes(mpeg, new byte[] { 0, 0, 1, 0xBA, 0x44, 0, 4, 0, 4, 1, 0, 0x03 });
            try
            {
                using (RasterCodecs codecs = new RasterCodecs())
                {
                    Assert.AreEqual(RasterExceptionCode.FormatNotSupported,
                        Assert.ThrowsException<RasterException>(() => codecs.Load(mpeg)).Code);
                    Assert.AreEqual(RasterExceptionCode.FileNotFound,
                        Assert.ThrowsException<RasterException>(() => codecs.Load(mpeg + ".missing")).Code);
                }
            }
            finally { File.Delete(mpeg); }
        }

        [TestMethod]
        public void LoadDecodesPngPixelsInBgrRows()
        {
            RasterCodecs.Startup();
            string png = Path.GetTempFileName();
            using (Bitmap bitmap = new Bitmap(2, 2, PixelFormat.Format24bppRgb))
            {
                bitmap.SetPixel(0, 0, Color.FromArgb(255, 0, 0));
                bitmap.SetPixel(1, 0, Color.FromArgb(0, 255, 0));
                bitmap.SetPixel(0, 1, Color.FromArgb(0, 0, 255));
                bitmap.SetPixel(1, 1, Color.FromArgb(10, 20, 30));
                bitmap.Save(png, ImageFormat.Png);
            }
            try
            {
                using (RasterCodecs codecs = new RasterCodecs())
                using (RasterImage image = codecs.Load(png))
                {
                    Assert.AreEqual(2, image.Width);
                    Assert.AreEqual(2, image.Height);
                    Assert.AreEqual(24, image.BitsPerPixel);
                    Assert.AreEqual(RasterGrayscaleMode.None, image.GrayscaleMode);
                    byte[] rows = new byte[12];
                    IntPtr buffer = Marshal.AllocHGlobal(6);
                    for (int y = 0; y < 2; y++)
                    {
                        image.GetRow(y, buffer, 6);
                        Marshal.Copy(buffer, rows, y * 6, 6);
                    }
                    Marshal.FreeHGlobal(buffer);
                    CollectionAssert.AreEqual(new byte[] { 0, 0, 255, 0, 255, 0, 255, 0, 0, 30, 20, 10 }, rows);
                }
            }
            finally { File.Delete(png); }
        }
    }
}
